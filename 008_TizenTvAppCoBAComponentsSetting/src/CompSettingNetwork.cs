/*
 * Shows one network-status tile in a TV settings accelerator layer, keeps it current as the
 * connection changes, and offers two menu entries that launch the network setting app or the
 * network status page. CompSettingNetwork turns the current status into a UI type through a lookup
 * table and rebuilds its single NetworkElement at construction, on show, on connection and Wi-Fi
 * events, on WiredStatus config changes, and when the async online check reports a change. Run
 * registers the listeners and OnExit removes them. The online-state handler is attached only when
 * the BPI reports ENTERING, or when the link is up but the last check said offline. NetworkCommon
 * checks the shared enable checker before either launch and shows a disable message when the menu
 * is off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.TV.Service.CoBA.Common;

using BPI = Tizen.TV.Service.CoBA.BPI;
using Common = Tizen.TV.Service.CoBA.Common;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using ConfigAdapter = Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using ConnectionManager = Tizen.Network.Connection.ConnectionManager;
using Element = Tizen.TV.Service.CoBA.BPI.Element;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using FSNetworkUtil = Tizen.TV.Service.CoBA.Common.FSNetworkUtil;
using IConfigIntListener = Tizen.TV.Service.CoBA.Common.IConfigIntListener;
using IsOnlineAsyncStateChangedEventArgs = Tizen.TV.Network.TVConnection.IsOnlineAsyncStateChangedEventArgs;
using KPIManager = Tizen.TV.Service.CoBA.Core.KPIManager;
using NetworkAPIs = Tizen.TV.Network.TVConnection.NetworkAPIs;
using NotSupportedException = System.NotSupportedException;
using Util = Tizen.TV.Service.CoBA.Core.Util;
using Vdb = Tizen.TV.Service.CoBA.Core.Vdb;
using WiFiManager = Tizen.Network.WiFi.WiFiManager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingNetwork : CompSettingAcceleratorBase, IConfigIntListener, BPI.OnBPIListener, IEnableListener
    {
        /// <summary>
        /// Identifier passed to the base component; every instance shares it.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.network";

        /// <summary>
        /// Factory that returns a fresh instance; nothing is registered until Run is called.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetwork(parent, instanceId);
        }

        /// <summary>
        /// Maps each status to the tile's UI type. A status missing from this table falls back to
        /// ConnectedWire in UpdateCurrentItemInformation.
        /// </summary>
        private Dictionary<FSNetworkUtil.Status, ResourceNetwork.UIType> networkUiData =
            new Dictionary<FSNetworkUtil.Status, ResourceNetwork.UIType>();

        /// <summary>
        /// Starts true, so statuses are computed as online until the first async result arrives.
        /// Only OnGetOnlineState changes it.
        /// </summary>
        private bool flagOnline = true;

        public CompSettingNetwork(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Must run before the first update; with an empty table every status would hit the
            // ConnectedWire fallback.
            InitializeNetworkUiData();
            UpdateCurrentItemInformation();
        }

        ~CompSettingNetwork()
        {
            FSLogger.Debug("CompSearchLayer Destructor");
        }

        public override void OnExit()
        {
            FSLogger.Debug("CompSettingNetwork OnExit");
            base.OnExit();
            // Drops the connection, config and enable listeners that Run added through
            // RegisterUpdateHandler.
            UnregisterUpdateHandler();
            BPI.BPIFactory.GetInstance().UnregisterEvent(this);
            // Removing a handler that was never attached has no effect on a C# event, so this is
            // valid even if ENTERING never arrived.
            NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
        }

        public void OnBPIEvent(BPI.BPIEvent e)
        {
            if (BPI.BPIEvent.ENTERING == e)
            {
                FSLogger.Debug("GUI ShowFinished");
                // Removing before adding keeps exactly one subscription when ENTERING is reported
                // more than once.
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Subscriptions start here, not in the constructor, and are paired with the removals
            // in OnExit.
            RegisterUpdateHandler();
            BPI.BPIFactory.GetInstance().RegisterEvent(this);
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateCurrentItemInformation();
        }

        private void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            // A Result of 0 means online; any other value is treated as offline.
            bool result = (e.Result == 0);
            FSLogger.Debug($"OnGetOnlinState: {e.Result}, 0 is online");
            // The tile is rebuilt only when the online state actually flips, not on every repeated
            // result.
            if(this.flagOnline != result)
            {
                this.flagOnline = result;
                UpdateCurrentItemInformation();
            }
        }

        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);

            string appControl = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.Debug("AppControlData: " + appControl);

            // When opened from the menu app, the decision goes to CheckMenuReturnType with
            // "networkstatus", the same type that LaunchNetworkStatus sends.
            if (callerAppId == "org.tizen.menu")
            {
                return CheckMenuReturnType("networkstatus");
            }
            else if(callerAppId == "org.tizen.NetworkSetting-Tizen")
            {
                // Coming back from the network setting app keeps focus only when no meaningful app
                // control data came with it: null, empty or "{}".
                if ((null == appControl) || appControl == "" || appControl == "{}")
                    return true;
            }
            return false;
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_NETWORK";
        }

        public override void OnSelected(Element element)
        {
            // The base handling always runs. The KPI select is sent only when the menu is enabled;
            // otherwise the disable message is shown instead.
            base.OnSelected(element);
            if(NetworkCommon.ShowDisableInfomation())
            {
                return;
            }
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Reports link connectivity only; it does not use flagOnline.
            if (FSNetworkUtil.FlagNetworkConnected())
            {
                return "NW_Connected";
            }
            else
            {
                return "NW_Disconnected";
            }
        }

        private void InitializeNetworkUiData()
        {
            networkUiData.Add(FSNetworkUtil.Status.Checking, ResourceNetwork.UIType.Checking);
            networkUiData.Add(FSNetworkUtil.Status.WireConnected, ResourceNetwork.UIType.ConnectedWire);
            networkUiData.Add(FSNetworkUtil.Status.WireConnectedNoAccess, ResourceNetwork.UIType.ConnectedNoAccessWire);
            networkUiData.Add(FSNetworkUtil.Status.CellularConnected, ResourceNetwork.UIType.ConnectedCellular);
            networkUiData.Add(FSNetworkUtil.Status.Disconnected, ResourceNetwork.UIType.DisconnectedNormal);
            networkUiData.Add(FSNetworkUtil.Status.WifiVeryWeakConnected, ResourceNetwork.UIType.ConnectedWifiVeryWeak);
            networkUiData.Add(FSNetworkUtil.Status.WifiWeakConnected, ResourceNetwork.UIType.ConnectedWifiWeak);
            networkUiData.Add(FSNetworkUtil.Status.WifiMediumConnected, ResourceNetwork.UIType.ConnectedWifiMidium);
            networkUiData.Add(FSNetworkUtil.Status.WifiStrongConnected, ResourceNetwork.UIType.ConnectedWifiStrong);
            networkUiData.Add(FSNetworkUtil.Status.WifiVeryStrongConnected, ResourceNetwork.UIType.ConnectedWifiVeryStrong);
            networkUiData.Add(FSNetworkUtil.Status.WifiNoSignal, ResourceNetwork.UIType.DisconnectedWifiNoSignal);
            networkUiData.Add(FSNetworkUtil.Status.WifiVeryWeakNoAccess, ResourceNetwork.UIType.DisconnectedWifiVeryWeak);
            networkUiData.Add(FSNetworkUtil.Status.WifiWeakNoAccess, ResourceNetwork.UIType.DisconnectedWifiWeak);
            networkUiData.Add(FSNetworkUtil.Status.WifiMediumNoAccess, ResourceNetwork.UIType.DisconnectedWifiMidium);
            networkUiData.Add(FSNetworkUtil.Status.WifiStrongNoAccess, ResourceNetwork.UIType.DisconnectedWifiStrong);
            networkUiData.Add(FSNetworkUtil.Status.WifiVeryStrongNoAccess, ResourceNetwork.UIType.DisconnectedWifiVeryStrong);
        }

        private void UpdateCurrentItemInformation()
        {
            FSLogger.Debug("UpdateCurrentItemInformation start");
            // In standby the existing Elements and CurrentElement are kept unchanged, and
            // UpdateEnable is not called.
            if (IsStandByMode())
            {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }
            // The same link can map to a connected or a no-access status depending on flagOnline.
            FSNetworkUtil.Status status = FSNetworkUtil.CurrentNetworkStatus(this.flagOnline);
            Elements = null;
            FSLogger.Debug("UpdateCurrentItemInformation" + status);
            if (networkUiData.ContainsKey(status))
            {
                // Always a one-element array. settingEnable decides whether the new element starts
                // dimmed.
                Elements = new Element[1] { new NetworkElement(this, networkUiData[status], settingEnable) };
            }
            else
            {
                FSLogger.Debug("Wrong Network Mode: " + status);
                Elements = new Element[1] { new NetworkElement(this, ResourceNetwork.UIType.ConnectedWire, settingEnable) };
            }

            // The layer focuses its only element, so each rebuild also replaces the focused
            // element.
            CurrentElement = Elements[0];
            // Re-applies the enable state to the element that was just created.
            UpdateEnable();
        }

        private void RegisterUpdateHandler()
        {
            FSLogger.Debug("RegisterUpdateHandler start");
            // If one subscription throws, the remaining subscriptions in this block are skipped.
            // The config and enable registrations below still run.
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged += OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged += OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged += OnConnectionChangedCallback;
                WiFiManager.ConnectionStateChanged += OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged += OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged += OnConnectionChangedCallback;
            }
            catch (NotSupportedException e)
            {
                FSLogger.Debug("System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // WiredStatus changes arrive at OnChange(IntKey, int); enable changes arrive at
            // OnChange(string, bool).
            ConfigAdapter.GetInstance().RegisterConfigIntChanged(ConfigAdapter.IntKey.WiredStatus, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.NETWORK_MENU_ID, this);
            // Brings the tile's enabled state up to date as soon as listening starts.
            UpdateEnable();
            FSLogger.Debug("RegisterUpdateHandler end");
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.Debug("UnregisterUpdateHandler start");
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged -= OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnConnectionChangedCallback;
                WiFiManager.ConnectionStateChanged -= OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged -= OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged -= OnConnectionChangedCallback;
            }
            catch (NotSupportedException e)
            {
                FSLogger.Debug("System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            ConfigAdapter.GetInstance().UnregisterConfigIntChanged(ConfigAdapter.IntKey.WiredStatus, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.NETWORK_MENU_ID, this);
            FSLogger.Debug("UnregisterUpdateHandler end");
        }

        public void OnChange(ConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + key + " /changedValue: " + changedValue);
            // The changed value is ignored; any WiredStatus change triggers a full recompute.
            UpdateCurrentItemWithRecheckOnlineState();
        }

        private void OnConnectionChangedCallback(object sender, EventArgs e)
        {
            FSLogger.Debug("OnConnectionChangedCallback start");
            UpdateCurrentItemWithRecheckOnlineState();
        }

        private void UpdateCurrentItemWithRecheckOnlineState()
        {
            FSLogger.Debug($"UpdateCurrentItemWithRecheckOnlineState flagOnline: {this.flagOnline}");
            UpdateCurrentItemInformation();
            // If the link is up but the last check said offline, the online handler is attached
            // again so a later result can restore flagOnline. For example, flagOnline is false and
            // a cable is plugged in, so FlagNetworkConnected is true; a later Result of 0 sets
            // flagOnline to true and rebuilds the tile as connected.
            if(FSNetworkUtil.FlagNetworkConnected() && !this.flagOnline)
            {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            }
        }
        public override void UpdateEnable()
        {
            // The checker recomputes the state first, so the cached value read next is current
            // rather than stale.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.NETWORK_MENU_ID);
            bool flagEnable = false;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.NETWORK_MENU_ID, out flagEnable);
            SetEnableStatus(flagEnable);
        }
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            // Applies the pushed value directly, without querying the checker again.
            SetEnableStatus(changedValue);
        }
    }

    /// <summary>
    /// Single tile of the network layer. It holds the UI type and a dim flag and renders them as
    /// JSON in Update.
    /// </summary>
    internal sealed class NetworkElement : SettingAcceleratorElementBase
    {
        private ResourceNetwork.UIType uiType;
        private bool flagDim;

        public NetworkElement(Component parent, ResourceNetwork.UIType type, bool enable) : base(parent)
        {
            // Cleared before ChangeMenuVisibility runs, then set from enable after the menu is
            // built.
            flagDim = false;
            // The status entry comes first and the settings entry second; both start with the same
            // enabled state.
            Menu = new List<BPI.MenuItem>() { new NetworkStatusMenuItem(this, enable), new NetworkSettingsMenuItem(this, enable) };
            ChangeMenuVisibility();
            uiType = type;
            flagDim = !enable;
            FSLogger.Debug("EUIType: " + uiType);
        }

        public override void Update()
        {
            // The rendered JSON depends only on the UI type and the dim flag, so a status change
            // needs a new element.
            UIJson = ResourceNetwork.Data(uiType, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            // UIJson is not regenerated here; the new dim state shows only after Update runs
            // again.
            flagDim = !enable;
        }
    }

    /// <summary>
    /// Menu entry that opens the network setting app; parent is the tile that owns it.
    /// </summary>
    public sealed class NetworkSettingsMenuItem : CompSettingMenuBase
    {
        private Element parent;
        public NetworkSettingsMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "NetworkSetting";
            Enable = enable;
        }

        public override void Update()
        {
            Title = ResourceNetwork.Text(ResourceNetwork.TextType.NetworkSetting);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_NETWORK_SETTINGS";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The KPI is sent before the launch, so it is recorded even when the disable check
            // then blocks the launch.
            Tizen.TV.Service.CoBA.Core.KPIManager.SendMenuSelect(this, parent);
            NetworkCommon.LaunchNetworkSetting();
        }
    }

    /// <summary>
    /// Menu entry that opens the network status page in the menu app.
    /// </summary>
    public sealed class NetworkStatusMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public NetworkStatusMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "NetworkStatus";
            Enable = enable;
        }

        public override void Update()
        {
            Title = ResourceNetwork.Text(ResourceNetwork.TextType.NetworkStatus);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_NETWORK_STATUS";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // As with the settings entry, the KPI is sent even if LaunchNetworkStatus then refuses
            // because the menu is disabled.
            Tizen.TV.Service.CoBA.Core.KPIManager.SendMenuSelect(this, parent);
            NetworkCommon.LaunchNetworkStatus();
        }
    }

    public sealed class NetworkCommon
    {
        /// <summary>
        /// Returns true only when the checker answers and reports the menu disabled; in that case
        /// the message is already shown. When the query itself fails it returns false, so callers
        /// go ahead as if the menu were enabled.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool flagEnable;
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.NETWORK_MENU_ID, out flagEnable))
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flagEnable)
            {
                return false;
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
                return true;
            }
        }

        public static void LaunchNetworkSetting()
        {
            if(ShowDisableInfomation())
            {
                return;
            }
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Passes this package's name as caller_id to the launched app.
            param.Add("caller_id", Common.DB.PACKAGE_NAME);
            Util.AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", param, false);
        }

        public static void LaunchNetworkStatus()
        {
            if(ShowDisableInfomation())
            {
                return;
            }
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The "networkstatus" type is what WantToMaintainLastFocus checks for when the menu
            // app hands control back.
            param.Add("type", "networkstatus");
            Util.AppLauncher.LaunchApp("org.tizen.menu", param, false);
        }
    }
}

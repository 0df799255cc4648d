/*
 * Runs the always-on-display app layer: it handles display lifecycle events, voice commands and
 * focus changes, and keeps a JSON status string in configuration up to date. The constructor
 * registers for BPI events, power events and the Bixby listener, and OnExit undoes the BPI
 * registration and the focus subscription. A Display event subscribes to focus notifications and
 * marks the status "on". After that, each focus event goes through OnCompPreCondition into
 * SetLastFocus, which saves the focused launcher and preview items. Voice callbacks either move
 * focus and send a key press, or switch the stored overlaid_info flag.
 */
using System;

using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Application.Window;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Screen;
using Newtonsoft.Json.Linq;

using Com.Quavilor.TV.Aod.Voice;
using Tizen.Tv.App.Aod.Util;
using Tizen.Tv.App.Aod;

namespace Com.Quavilor.TV.Aod
{
    public class AodAppLayer : ComponentAppLayerBase, IComponentListener, OnBPIListener, IBixbyListener
    {
        /// <summary>
        /// AodCompFirstScreenCache lists this ID as one of the items of the first screen's control.
        /// </summary>
        public static readonly string CLASS_ID = "s/app.layer";
        /// <summary>
        /// Static, so all instances share one virtual key device; BixbyLauncherOpen creates it on
        /// first use and OnExit disposes it.
        /// </summary>
        private static VirtualKey virtualInputDevice = null;
        /// <summary>
        /// Set on the first Display event so that later Display events do not subscribe the focus
        /// listener again; OnExit unsubscribes only while it is set.
        /// </summary>
        private bool subscribeComponentObserver = false;
        /// <summary>
        /// Holds the reason from the latest background-standby event and stays Suspend until one
        /// arrives; SetLastFocus reads it to decide whether to record focus.
        /// </summary>
        private PowerOffReason powerOffReason = PowerOffReason.Suspend;
        /// <summary>
        /// Focus-only mask, used for both subscribe and unsubscribe so the two calls match.
        /// </summary>
        readonly uint mask = Mask.EventType.Focused;

        public AodAppLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompAodAppLayerCache(this));
            BPIFactory.GetInstance().RegisterEvent(this);

            // Keeps power-off reasons and power transitions up to date for the whole life of the
            // layer.
            Deviced.EnteredBackGroundStandby += OnPowerOffEntered;
            Deviced.StateChanged += OnPowerChanged;

            Singleton<BixbyManager>.GetInstance().SetListener(this);
        }

        private void OnPowerOffEntered(object sender, PowerOffEventArgs e)
        {
            powerOffReason = e.Reason;
            FSLogger.Debug($"powerOffReason: {powerOffReason}");
        }

        private void OnPowerChanged(object sender, PowerStateChangedEventArgs e)
        {
            // A launch counts as power-on only when the state becomes Screenoff from some state
            // other than Active or Screenoff; for example, Active to Screenoff does not count.
            if(e.PrevState != Tizen.TV.System.Manager.PowerState.Active && e.PrevState != Tizen.TV.System.Manager.PowerState.Screenoff &&
                e.CurState == Tizen.TV.System.Manager.PowerState.Screenoff)
            {
                Singleton<AodKPILogger>.GetInstance().SetLaunchedByPowerOn(true);
            }
            FSLogger.Info($"pre state : {e.PrevState}, cur state : {e.CurState}");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new AodAppLayer(parent, instanceId);
        }

        /// <summary>
        /// Releases what the constructor and OnBPIEvent set up; the static key device is disposed
        /// and nulled so that a later voice command can create it again.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            BPIFactory.GetInstance().UnregisterEvent(this);

            if (subscribeComponentObserver)
            {
                subscribeComponentObserver = false;
                Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
            }
            virtualInputDevice?.Dispose();
            virtualInputDevice = null;
        }

        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {

        }
        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }
        /// <summary>
        /// Returns false on every path, including after an exception, which is logged and not
        /// rethrown.
        /// </summary>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            try
            {
                FSLogger.Debug($"OnCompPreCondition eventType : {eventType}");
                switch (eventType)
                {
                    case CompEventType.EventFocused:
                        // The cast uses "as", so a payload that is not a JObject arrives as null
                        // and SetLastFocus returns early.
                        SetLastFocus(obj as JObject);
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        private void SetLastFocus(JObject jObj)
        {
            FSLogger.Debug($"powerOffReason: {powerOffReason}");
            // While standby was entered for low battery, focus changes are not saved and the
            // stored last focus keeps its earlier values.
            if (powerOffReason == PowerOffReason.LowBattery)
            {
                return;
            }

            // Both the launcher and the preview key must be present, because both are written
            // below.
            if (jObj == null || jObj["launcher"] == null || jObj["preview"] == null)
            {
                FSLogger.Debug("wrong jObj");
                return;
            }

            try
            {
                FSLogger.Debug($"launcher: {jObj["launcher"]}");
                FSLogger.Debug($"preview: {jObj["preview"]}");
                JObject json = null;
                AodUtil.GetAodStatusJson(out json);
                bool isUpdate = false;
                // Uses |= instead of || so that the second key is still updated when the first one
                // already changed.
                isUpdate |= AodUtil.UpdateJson(ref json, "lastFocus", jObj["launcher"].ToString());
                isUpdate |= AodUtil.UpdateJson(ref json, "lastPreviewFocus", jObj["preview"].ToString());
                // Writes config and reports a content change only when a value actually changed;
                // refocusing the same items writes nothing.
                if(isUpdate)
                {
                    FSLogger.Debug($"json: {json}");
                    Singleton<AodKPILogger>.GetInstance().OnChangeAodContent();
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AodCurrentStatus, json.ToString());
                }
                // Runs for every valid focus event, whether or not the stored status changed.
                Singleton<AodKPILogger>.GetInstance().SetAodContent(jObj["preview"].ToString());
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Reads the stored status, sets currentStatus, and writes back only when the value differs
        /// from the stored one.
        /// </summary>
        private void SetCurrentStatus(string status)
        {
            JObject json = null;
            AodUtil.GetAodStatusJson(out json);
            if (AodUtil.UpdateJson(ref json, "currentStatus", status))
            {
                FSLogger.Debug($"json: {json}");
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AodCurrentStatus, json.ToString());
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Error($"OnBPIEvent: {e}");
            switch(e)
            {
                case BPIEvent.Display:
                    // Subscribing here, and not in the constructor, means focus is tracked only
                    // once the display has started.
                    if(!subscribeComponentObserver)
                    {
                        subscribeComponentObserver = true;
                        Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);
                    }
                    SetCurrentStatus("on");
                    break;
                case BPIEvent.End:
                    SetCurrentStatus("off");
                    break;
            }
        }

        public bool BixbyLauncherOpen(string command)
        {
            FSLogger.Debug("command:" + command);
            if (virtualInputDevice == null)
            {
                virtualInputDevice = new VirtualKey("AodVirtualInputDevice");
            }

            // Searches exactly three levels below this layer; the first grandchild whose ID
            // contains the command gets focus, and the search stops there.
            foreach (Component root in this.ChildAll())
            {
                foreach (Component child in root.ChildAll())
                {
                    foreach (Component grand_child in child.ChildAll())
                    {
                        FSLogger.Debug($"{grand_child.CurrentElement.UIJson ?? ""}");
                        FSLogger.Debug("component [" + grand_child.ID + "] => Select");

                        string alias = "";
                        // Lets a spoken "soundWall" match a component whose ID contains
                        // "soundmirroring".
                        if (grand_child.ID.Contains("soundmirroring"))
                        {
                            alias = "soundWall";
                        }

                        if (grand_child.ID.Contains(command) || alias.Contains(command))
                        {
                            grand_child.SetFocus();
                            FSLogger.Error("send aod key");
                            // Sends a fixed key code press only after the matched component has
                            // taken focus, so that the key acts on it.
                            virtualInputDevice.Send(0x23A, ActionType.Press);
                            return true;
                        }
                    }
                }
            }
            // No grandchild matched; the key device may still have been created above.
            return false;
        }

        public bool BixbySettingsOpen(string command)
        {
            FSLogger.Info("BixbySettingsOpen");
            try
            {
                // Only "miniClock" is handled; any other command returns false before the stored
                // status is read.
                if (command != "miniClock")
                    return false;

                JObject json = null;
                AodUtil.GetAodStatusJson(out json);

                bool isUpdate = false;
                isUpdate |= AodUtil.UpdateJson(ref json, "overlaid_info", "Y");
                FSLogger.Debug($"isUpdate:{isUpdate}");
                if (isUpdate == true)
                {
                    FSLogger.Debug($"json: {json}");
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AodCurrentStatus, json.ToString());
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            // Also returns true when overlaid_info was already "Y" and nothing was written.
            return true;
        }

        public bool BixbySettingsClose(string command)
        {
            FSLogger.Info("BixbySettingsClose");
            try
            {
                JObject json = null;
                AodUtil.GetAodStatusJson(out json);

                bool isUpdate = false;
                // The flag is cleared for any command; the command is checked only further down.
                isUpdate |= AodUtil.UpdateJson(ref json, "overlaid_info", "N");
                FSLogger.Debug($"isUpdate:{isUpdate}");
                if (isUpdate == true)
                {
                    FSLogger.Debug($"json: {json}");
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AodCurrentStatus, json.ToString());
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            // Reached only when overlaid_info was already "N"; in that case only "miniClock"
            // returns true.
            if (command != "miniClock")
                return false;

            return true;
        }
    }

    /// <summary>
    /// Supplies two items for AodFirstScreen's control, the system layer class ID followed by this
    /// app layer's ID, and always reports success.
    /// </summary>
    public class AodCompFirstScreenCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] {
                ComponentSystemLayerBase.CLASS_ID,
                AodAppLayer.CLASS_ID
            };
            return true;
        }
    }
}

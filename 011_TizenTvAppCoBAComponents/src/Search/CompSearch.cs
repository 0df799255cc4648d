/*
 * Provides a search launcher component that opens an external search app when selected. It also
 * clears stored search data when setup, reset or disclaimer conditions call for it. The
 * constructor builds one launcher element and a child list whose contents depend on disclaimer
 * agreement. It then queues listener registration for the disclaimer, two config keys and two Vdb
 * keys, and OnExit removes those same five. Disclaimer changes restart a single timer, whose
 * OnTimer handler clears data when agreement is off and then reloads children.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Application;
using Resource = Tizen.Tv.App.CoBA.Components.Search.ResourceSearch;
using Tizen.TV.Service.CoBA.BPI.Library;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public class CompSearch : Component, ITimer, IConfigIntListener, IConfigStrListener, IChangeValue, IDisclaimerChangedListener
    {
        public static readonly string CLASS_ID = "s/search";
        /// <summary>
        /// Created on the first disclaimer change and reused afterwards, so each instance holds at
        /// most one timer.
        /// </summary>
        private CSTimer timer;
        /// <summary>
        /// Delay passed to GetTimer, and the value each disclaimer change restarts the countdown
        /// from.
        /// </summary>
        private static readonly uint TIMER_DELAY = 300;

        public CompSearch(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompSearch Constructor");

            Elements = new Element[] { new SearchLauncherElement(this) };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSearchList());

            // Registration runs as a queued event at normal priority rather than inline in the
            // constructor.
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PNPMODE, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FIRST_SCREEN_STATUS, this);
                Singleton<Vdb>.GetInstance().RegisterListener(Vdb.StringKey.AppControlData, this);
                Singleton<Vdb>.GetInstance().RegisterListener(Vdb.IntegerKey.TriggerSmartHubReset, this);
            }, null, FSEventManager.Priority.NORMAL);
        }

        /// <summary>
        /// Only logs. Listener removal happens in OnExit, not here.
        /// </summary>
        ~CompSearch()
        {
            FSLogger.Debug("CompSearch Destructor", "Finalize");
        }

        public override void OnExit()
        {
            FSLogger.Debug("CompSearch OnExit", "OnExit");

            base.OnExit();
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PNPMODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FIRST_SCREEN_STATUS, this);
            Singleton<Vdb>.GetInstance().UnregisterListener(Vdb.StringKey.AppControlData, this);
            Singleton<Vdb>.GetInstance().UnregisterListener(Vdb.IntegerKey.TriggerSmartHubReset, this);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            FSLogger.Debug("Run Start", "Run");
        }

        /// <summary>
        /// Only FIRST_SCREEN_STATUS is registered for int changes, and any other key throws.
        /// Registering a new key therefore needs a new case here.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch(key)
            {
                case FSConfigAdapter.IntKey.FIRST_SCREEN_STATUS:
                    OnFirstScreenReset(key, changedValue);
                    break;
                default:
                    throw new global::System.Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// Same rule for strings: only PNPMODE is handled, and any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.PNPMODE:
                    OnPnpModeChanged(key, changedValue);
                    break;
                default:
                    throw new global::System.Exception(string.Format("Unknown key:{0}", key));
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSearch(parent, instanceId);
        }

        public override bool WantToFocus(ref int priority)
        {
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// After base handling there are three outcomes. If Valsalin.ShowPopup() returns true,
        /// nothing more happens. Otherwise, if the search app is installed, a KPI select is sent
        /// and the app is launched with the arguments below. If neither holds, an information box
        /// asks the user to try again.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if(Valsalin.ShowPopup() == true)
            {
                return;
            }
            else if (AppManagerExtension.IsApplicationInstalled("com.quavilor.tv.searchall") == true)
            {
                KPIManager.SendSelect(this);

                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("Title", Resource.Text(Resource.TextType.Title));
                args.Add("enter_point", "firstscreen");
                args.Add("launcherType", "Volt");
                args.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                // Passes this package's name under the relocate key, alongside the localized title
                // and the fixed entry point, launcher type and splash values.
                args.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

                AppLauncher.LaunchApp("com.quavilor.tv.searchall", args);
            }
            else
            {
                ShowMsgSourceServiceNotReady();
            }
        }

        /// <summary>
        /// Single OK button with no handler, so pressing it only closes the box.
        /// </summary>
        private static void ShowMsgSourceServiceNotReady()
        {
            List<Button> buttons = new List<Button>()
            {
                new Button(Resource.Text(Resource.TextType.OK), null),
            };
            MessageBox messageBox = new MessageBox(Resource.Text(Resource.TextType.Information), Resource.Text(Resource.TextType.UpdatingTryAgain), buttons, 0, DimType.FULLSCREEN);
            messageBox.Show();
        }

        /// <summary>
        /// Returns the same application id that OnSelected checks and launches.
        /// </summary>
        public override string ContentInfo()
        {
            return "com.quavilor.tv.searchall";
        }

        public override string ContentType()
        {
            return "search";
        }

        /// <summary>
        /// The first call creates and starts the timer, and later calls stop and restart that same
        /// timer instead of creating another. Exceptions from getting or starting the timer are
        /// logged, not rethrown.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            try
            {
                if (null == timer)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    timer.SetHandler(this);
                    timer.Start("OnDisclaimerChanged");
                }
                else
                {
                    timer.Stop(true);
                    timer.Start("OnDisclaimerChanged");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, "OnDisclaimerChanged");
            }
        }

        /// <summary>
        /// Reads the default agreement state when the timer fires, not when the change arrived.
        /// When not agreed, all search data is removed before ReloadChild. ReloadChild runs in both
        /// cases, and CompSearchList picks its item by the same agreement check. Returns false to
        /// the timer.
        /// </summary>
        public bool OnTimer()
        {
            using (CheckTime elapsedTimer = new CheckTime("OnDisclaimerChanged", "OnTimer"))
            {
                bool agreeValue = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();

                FSLogger.Debug(string.Format("DefaultDisclaimerAgree: {0}", agreeValue), "OnTimer");

                if(agreeValue == false)
                {
                    FSLogger.Debug("Remove search data by IsDisclaimerAgree is false");
                    SearchManager.GetInstance().RemoveAllSearchData();
                }
                ReloadChild();
            }
            return false;
        }

        public override string VoiceName()
        {
            return Resource.VoiceName();
        }

        /// <summary>
        /// Clears search data only for "PNP_SETUP" or "INITIAL_SETUP". Any other mode value is only
        /// timed by the CheckTime scope.
        /// </summary>
        private void OnPnpModeChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            using (CheckTime elapsedTimer = new CheckTime("OnPnpModeChanged changedValue: " + changedValue, "OnPnpModeChanged"))
            {
                if (changedValue == "PNP_SETUP" || changedValue == "INITIAL_SETUP")
                {
                    SearchManager.GetInstance().RemoveAllSearchData();
                }
            }
        }

        /// <summary>
        /// Only logs the new value; the status change triggers no other action.
        /// </summary>
        private void OnFirstScreenReset(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("OnFirstScreenReset {0}", changedValue), "OnFirstScreenReset");
        }

        /// <summary>
        /// Unlike the config OnChange overloads, unhandled Vdb keys are ignored rather than thrown.
        /// </summary>
        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
            switch (key)
            {
                case Vdb.IntegerKey.TriggerSmartHubReset:
                    OnTriggerSmartHubReset(key, value);
                    break;
            }
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
            switch (key)
            {
                case Vdb.StringKey.AppControlData:
                    OnAppControlDataChanged(value);
                    break;
            }
        }

        /// <summary>
        /// Expects a JSON object of string values. For {"reset_cache":"search"} all search data is
        /// removed, while {"reset_cache":"all"} or a missing key does nothing. Null or empty input
        /// returns before parsing, and input that fails to deserialize is logged by the catch.
        /// </summary>
        private void OnAppControlDataChanged(string value)
        {
            FSLogger.Debug("Changed AppControlData: " + value, "OnAppControlDataChanged");

            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            try
            {
                Dictionary<string, string> dicValue = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);

                if (dicValue.ContainsKey("reset_cache"))
                {
                    if (dicValue["reset_cache"] == "search")
                    {
                        FSLogger.Debug("request reset_cache with search", "OnAppControlDataChanged");

                        SearchManager.GetInstance().RemoveAllSearchData();
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex, "OnAppControlDataChanged");
            }
        }

        /// <summary>
        /// Only value 1 clears search data; 0 or any other value is ignored.
        /// </summary>
        private void OnTriggerSmartHubReset(Vdb.IntegerKey key, int value)
        {
            if (value == 1)
            {
                using (CheckTime elapsedTimer = new CheckTime(string.Format("OnTriggerSmartHubReset value: {0}", value), "OnTriggerSmartHubReset"))
                {
                    SearchManager.GetInstance().RemoveAllSearchData();
                }
            }
        }

        public void OnChangeValue(string key, object value)
        {
        }
    }

    /// <summary>
    /// Chooses the launcher's single child. That is the search layer when the default disclaimer is
    /// agreed, otherwise the setup layer with instance "TnCAgree". Always returns true.
    /// </summary>
    public sealed class CompSearchList : ComponentCache
    {
        public static readonly string SETUP_LAYER_CLASS_ID = "s/setup.layer";

        public override bool GetItems(out string[] items)
        {
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                items = new string[]
                {
                    CompSearchLayer.CLASS_ID,
                };
            }
            else
            {
                items = new string[]
                {
                    Component.ComponentID(SETUP_LAYER_CLASS_ID, "TnCAgree"),
                };
            }
            return true;
        }
    }

    /// <summary>
    /// Builds the launcher UI JSON from the resource for the current FIRST_SCREEN_MODE value and
    /// marks it as a composition item.
    /// </summary>
    internal sealed class SearchLauncherElement : Element
    {
        public SearchLauncherElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            int firstScreenStatus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_MODE, out firstScreenStatus);
            UIJson = Resource.Data(Resource.UIType.Launcher, firstScreenStatus);

            // Parses the JSON, adds "composition_item": true inside "extension", then serializes
            // it back. If "extension" is missing or not an object, an exception is logged and the
            // JSON is written back without the flag. JObject.Add throws if the key already exists.
            var json = Newtonsoft.Json.Linq.JObject.Parse(UIJson);
            var extension = json["extension"] as Newtonsoft.Json.Linq.JObject;
            if (extension == null)
            {
                FSLogger.Exception(new global::System.Exception("extension should not be null"));
            }
            else
            {
                extension.Add("composition_item", true);
            }

            UIJson = json.ToString();
        }
    }
}

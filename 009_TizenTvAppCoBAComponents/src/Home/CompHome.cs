/*
 * Runs a home launcher tile that builds its UI JSON from resources, gets its child items from the
 * item manager, and refreshes those items from a server. Which children appear depends on
 * disclaimer agreement and an OS-upgrade flag. The constructor loads the section file and installs
 * the cache, then uses the event queue to register for disclaimer changes and, during an OS
 * upgrade, for migration-config changes. Run arms a delayed timer; the timer callback and a
 * disclaimer change both call Reload. Reload checks network, agreement and access token, then runs
 * CheckServer on a worker thread. When CheckServer adds items, it posts ReloadChild back to the
 * event queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompHome : Component, ITimer, IDisclaimerChangedListener, IConfigIntListener, IConfigStrListener
    {
        public class HomeElement : Element
        {
            public HomeElement(Entity parent, string json = null) : base(parent, json ) { FSLogger.Debug("."); }
            /// <summary>
            /// Rebuilds UIJson on every call from the launcher resource for the configured device
            /// type, then adds an "extension" object with composition_item set to false.
            /// JObject.Parse throws if the resource is not a JSON object, and Add throws if the
            /// resource already has an "extension" key.
            /// </summary>
            public override void Update()
            {
                FSLogger.Debug(".");
                int deviceType;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DEVICE_TYPE, out deviceType);
                UIJson = ResourceHome.Data(ResourceHome.UIType.Launcher, deviceType);

                JObject json = JObject.Parse(UIJson);
                var extensionObj = new JObject { { "composition_item", false } };
                json.Add("extension", extensionObj);
                UIJson = json.ToString();
                FSLogger.Debug("Home Json: " + UIJson);
            }
        }

        public class HomeComponentCache : ComponentCache
        {
            public static readonly string SETUP_LAYER_CLASS_ID = "s/setup.layer";

            /// <summary>
            /// Returns true with section item IDs when the default disclaimer is agreed and items
            /// exist. It returns false with null items when that list is empty or loading throws.
            /// When the disclaimer is not agreed it always returns true: with no items during an OS
            /// upgrade, otherwise with the single TnCAgree setup layer ID, so the unagreed home
            /// shows only that prompt.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                FSLogger.Debug("");
                if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() == true)
                {
                    try
                    {
                        List<string> itemList;
                        Singleton<ItemManager>.GetInstance().LoadItems(out itemList, ItemManager.ItemType.Section, null);
                        if (itemList == null || itemList.Count == 0)
                        {
                            FSLogger.Debug("List has no item");
                            items = null;
                        }
                        else
                        {
                            items = itemList.ToArray();
                            return true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Debug("Exception : " + e);
                        items = null;
                    }
                }
                else
                {
                    if (CompHome.osUpgrade == true)
                    {
                        FSLogger.Debug("Show nothing during osu");
                        items = null;
                        return true;
                    }
                    else
                    {
                        FSLogger.Debug("Not Agree");
                        items = new string[] { ComponentID(SETUP_LAYER_CLASS_ID, "TnCAgree") };
                        return true;
                    }
                }
                return false;
            }
        }

        public static readonly string CLASS_ID = "s/home";
        private static readonly uint UPDATE_DELAY = 15000;

        private CSTimer updateTimer = null;
        /// <summary>
        /// Evaluated once when the class is first used and shared by all instances. Only the
        /// migration callback in OnChange clears it, and after that GetItems returns the TnCAgree
        /// item instead of the empty OS-upgrade result.
        /// </summary>
        internal static bool osUpgrade = Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade();

        public CompHome(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompHome Constructor");

            LaunchAppOnSelect = false;

            //load section items
            Singleton<ItemManager>.GetInstance().LoadFile();

            Elements = new Element[]
            {
                new HomeElement(this),
            };

            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new HomeComponentCache());

            // Registration is posted to the event queue rather than done inline. These
            // registrations are what later deliver OnChange for the migration key and
            // OnDisclaimerChanged. The migration key is watched only while osUpgrade is true.
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                if (osUpgrade == true)
                {
                    // registering for typeMigration event & reload
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.OSU_TYPE_MIGRATION, this);
                }
                // registering for agree event & reload
                Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

            }, null, FSEventManager.Priority.NORMAL);

        }

        ~CompHome()
        {
            FSLogger.Debug("CompHome Destructor");
        }

        public override void OnExit()
        {
            FSLogger.Debug("CompHome OnExit");

            // Setting the timer to null makes the next Run create and register a new timer instead
            // of restarting this one.
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            updateTimer = null;

            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.Debug("Run Start");

            try
            {
                // The first Run creates the timer with this component as handler so that OnTimer
                // fires. Later Runs stop and restart it, so the delayed reload always counts from
                // the most recent Run.
                if (updateTimer == null)
                {
                    // Delay for main on slow booting
                    updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_DELAY);
                    updateTimer.SetHandler(this);
                    updateTimer.Start();
                }
                else
                {
                    // Relaunch case: restart the delayed reload
                    updateTimer.Stop(true);
                    updateTimer.Start();
                }
            }
            catch ( Exception e )
            {
                FSLogger.Error(e);
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompHome(parent, instanceId);
        }

        public override bool WantToFocus(ref int priority)
        {
            // Always asks for focus, with a fixed priority of 200.
            priority = 200;
            FSLogger.Debug(string.Format("WantToFocus : {0}", priority));
            return true;
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("");

            base.OnSelected(element);

            // The two message checks run in order: network disabled, then disclaimer warning. A
            // true result from either returns before the app is launched and before the KPI select
            // event is sent.
            if (Message.Show(Message.Type.NetworkDisable, "com.quavilor.tv.coba.home", true) == true)
            {
                FSLogger.Debug("NetworkDisable return");
                return;
            }
            else if (Message.Show(Message.Type.DisclaimerWarning, "com.quavilor.tv.coba.home", true) == true)
            {
                FSLogger.Debug("DisclaimerWarning return");
                return;
            }

            // Launches the DB package with contentbrowser set to "1", then records the selection
            // through KPIManager.
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("contentbrowser", "1");
            AppLauncher.LaunchApp(DB.PACKAGE_NAME, data);
            KPIManager.SendSelect(this);
        }

        public override string ContentInfo()
        {
            return "com.quavilor.tv.home";
        }
        public override string ContentType()
        {
            return "home";
        }
        public override string VoiceName()
        {
            return ResourceHome.VoiceName();
        }


        /// <summary>
        /// Stops any pending delayed reload because this call replaces it. It posts ReloadChild so
        /// the children query GetItems again under the new agreement state, then calls Reload to
        /// fetch server data.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            using (new CheckTime("OnDisclaimerChanged"))
            {
                if (updateTimer != null)
                {
                    updateTimer.Stop(true);
                }
                FSEventManager.Send<FSEventManager.Object>((o) =>
                {
                    ReloadChild();
                }, null, FSEventManager.Priority.NORMAL);
                Reload();
            }
        }

        /// <summary>
        /// Each expiry triggers Reload; the false return value is handed back to the timer library.
        /// </summary>
        public bool OnTimer()
        {
            Reload();
            return false;
        }

        /// <summary>
        /// Only OSU_TYPE_MIGRATION is expected here; any other key throws. A value of 0 ends the
        /// wait and unregisters the listener. If the disclaimer is still unagreed, osUpgrade is
        /// cleared and the children are reloaded so the TnCAgree prompt replaces the empty list.
        /// When the disclaimer is agreed, GetItems never reads osUpgrade, so no reload is needed.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.OSU_TYPE_MIGRATION:
                {
                    if (changedValue == 0)
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.OSU_TYPE_MIGRATION, this);
                        if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() == false)
                        {
                            osUpgrade = false;
                            ReloadChild();
                        }
                    }
                    break;
                }
                default :
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// Only IsAvailable registers for ATOKEN, and only when the token is missing. The first
        /// change unregisters the listener and runs CheckServer on a worker thread directly,
        /// without repeating the network and agreement checks.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.ATOKEN:
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.ATOKEN, this);
                    FSParallelThread.Task((o) => {
                        CheckServer();
                        return null;
                    }, null);
                    break;
                }
                default :
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }
        /// <summary>
        /// The checks run in order: network, agreement, then token. The token listener is
        /// registered before the token is read, so a token that arrives in between is not missed.
        /// The listener is unregistered only when a token is present; with no token it stays until
        /// OnChange fires.
        /// </summary>
        private bool IsAvailable()
        {
            if (FSNetworkUtil.FlagNetworkConnected() == false)
            {
                FSLogger.Error("Network not connected");
                return false;
            }

            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() == false)
            {
                FSLogger.Error("Not agree");
                return false;
            }

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.ATOKEN, this);
            string aTokenStr;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ATOKEN, out aTokenStr);
            if (String.IsNullOrEmpty(aTokenStr))
            {
                FSLogger.Error("No Atoken");
                return false;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.ATOKEN, this);

            return true;
        }

        /// <summary>
        /// When IsAvailable fails nothing is fetched; a missing token is retried later through the
        /// ATOKEN listener.
        /// </summary>
        private void Reload()
        {
            if (IsAvailable())
            {
                FSParallelThread.Task((o) => {
                    CheckServer();
                    return null;
                }, null);
            }
        }

        /// <summary>
        /// Because this method is async void, exceptions cannot reach the caller, so every
        /// exception is caught and logged here. It sends a GET to the discovery-home API with
        /// sorted countrycode and modelid parameters, plus a third argument formed by appending
        /// "/firstscreen/cachekey" to the API path.
        /// </summary>
        private async void CheckServer()
        {
            using (new CheckTime("CheckServer"))
            {
                try
                {
                    HttpRequest httpRequest = new HttpRequest();

                    string countrycode;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COUNTRYCODE, out countrycode);
                    string modelId;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODELID, out modelId);
                    SortedDictionary<string, string> param = new SortedDictionary<string, string>
                    {
                        {"countrycode", countrycode},
                        {"modelid", modelId}
                    };

                    var package = new RequestDataPackage
                    {
                        API = "/fso/firstscreen/v1/discoveryhome",
                        Parameter = param
                    };

                    string ret = await httpRequest.RequestData(package, RequestMethodType.GET, package.API + "/" + "firstscreen" + "/" + "cachekey");
                    // ParseJson reports whether new items were stored. The children are reloaded
                    // on the event queue only when it returns true.
                    bool isAdded = Singleton<ItemManager>.GetInstance().ParseJson(ret);

                    if (isAdded == true)
                    {
                        FSEventManager.Send<FSEventManager.Object>((o) =>
                        {
                            ReloadChild();
                        }, null, FSEventManager.Priority.NORMAL);
                    }
                }
                catch (ArgumentException e)
                {
                    FSLogger.Error(string.Format("ArgumentException: {0}", e));
                }
                catch (InvalidOperationException e)
                {
                    FSLogger.Error(string.Format("InvalidOperationException: {0}", e));
                }
                catch (TaskCanceledException e)
                {
                    FSLogger.Error(string.Format("TaskCanceledException: {0}", e));
                }
                catch (OperationCanceledException e)
                {
                    FSLogger.Error(string.Format("OperationCanceledException: {0}", e));
                }
                catch (UriFormatException e)
                {
                    FSLogger.Error(string.Format("UriFormatException: {0}", e));
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Env = Tizen.TV.Service.CoBA.Common.Env;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A light version of Tizen.Tv.UIFW.UIConfig.XwalkUI/Tizen.Tv.UIFW.UIConfig.XwalkTV class
    /// This version is cut many static part and remap to GUI it self.
    /// In fact, this is a GUI class not a UI controller class.
    /// And this class is the most GUI should be responsibled!
    /// </summary>
    class KeyRegistrant
    {
        private Window window;
        /// <summary>
        /// These navigation keys are always grabbed in shared mode, whatever the register_keylist
        /// setting holds.
        /// </summary>
        private readonly List<KeyValuePair<string, TVKeyGrabModes>> commonKeys = new List<KeyValuePair<string, TVKeyGrabModes>>()
        {
            new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.Shared),
            new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.Shared),
            new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.Shared),
            new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.Shared),
            new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.Shared),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListHome", TVKeyGrabModes.Shared),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListEnd", TVKeyGrabModes.Shared)
        };
        private List<KeyValuePair<string, TVKeyGrabModes>> supportKeys = new List<KeyValuePair<string, TVKeyGrabModes>>();

        private Timer CmTimer = null;

        /// <summary>
        /// Matches the JSON shape {"key_list": [...]} read from the register_keylist custom data.
        /// </summary>
        private class RegisterKeyList
        {
            public List<string> key_list { get; set; }
        }

        private RegisterKeyList regKeyList = null;
        private List<string> sharedKeyList = null;

        public KeyRegistrant(Window window)
        {
            this.window = window;
        }

        /// <summary>
        /// Splits the configured keys: XF86Exit is handled separately, and every other key is added
        /// to supportKeys for a shared grab in RegisterKey. Nothing happens if the setting is null.
        /// </summary>
        internal void GeneratorKeyList()
        {
            string tmp = (string)Singleton<Vdb>.GetInstance().DataCustomKey("register_keylist");

            FSLogger.Debug(tmp, "GeneratorKeyList");
            if (null != tmp)
            {
                Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(tmp);
                regKeyList = jObject.ToObject<RegisterKeyList>();

                sharedKeyList = new List<string>();
                // If the JSON has no key_list, the foreach throws; the ?. operator does not
                // prevent that.
                foreach (string key in regKeyList?.key_list)
                {
                    FSLogger.Debug("key=" + key, "GeneratorKeyList");
                    // While the context-mgr ready file is absent, the exit key is added to
                    // supportKeys and grabbed shared. A 500 ms timer then polls for the file.
                    if ("XF86Exit" == key && !File.Exists("/run/context-mgr_ready"))
                    {
                        FSLogger.Error("/run/context-mgr_ready is not ready -> grep exit key!", "GeneratorKeyList");
                        CmTimer = new Timer(500);
                        CmTimer.Tick += (object source, Timer.TickEventArgs e) =>
                        {
                            if (File.Exists("/run/context-mgr_ready"))
                            {
                                using (new CheckTime("UnGrapKey - Exit"))
                                {
                                    FSLogger.Error("/run/context-mgr_ready is ready -> ungrap exit key!");
                                    // Once the file exists, the shared grab is released. Only when
                                    // WINDOW_CONTROL_ENABLE is set is the key grabbed again as
                                    // topmost.
                                    TVWindow.UnGrabKey(window, "XF86Exit", TVKeyGrabModes.Shared);
                                    if (GUIDef.WINDOW_CONTROL_ENABLE)
                                    {
                                        sharedKeyList.Add("XF86Exit");
                                        TVWindow.GrabKey(window, "XF86Exit", TVKeyGrabModes.Topmost);
                                    }
                                }

                                // Returning false stops the timer; returning true keeps it
                                // polling.
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        };
                        CmTimer.Start();
                    }
                    else if ("XF86Exit" == key)
                    {
                        if (GUIDef.WINDOW_CONTROL_ENABLE)
                        {
                            sharedKeyList.Add("XF86Exit");
                            TVWindow.GrabKey(window, "XF86Exit", TVKeyGrabModes.Topmost);
                        }
                        // The continue means this exit key is never added to supportKeys, so it is
                        // never grabbed in shared mode.
                        continue;
                    }

                    supportKeys.Add(new KeyValuePair<string, TVKeyGrabModes>(key, TVKeyGrabModes.Shared));
                }
            }
        }

        /// <summary>
        /// True only for configured keys that were not moved into the topmost exit-key handling
        /// through sharedKeyList.
        /// </summary>
        internal bool IsRegisteredKey(string key)
        {
            if (null != regKeyList)
            {
                foreach (string iter in regKeyList.key_list)
                {
                    if (key == iter && !(sharedKeyList?.Contains(iter) ?? false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This is a private so called API to unite all the key register function
        /// from UIConfig.XwalkUI and UIConfig.XwalkTV classes in old version.
        /// The detail refer to the UIUpdater.cs in UIConfig.XwalkUI class.
        /// ##Note## Please be noticed the third remote key and more keys is the
        /// greedy part in context server. Which means the key will not send to
        /// subscriber but control by context server(launch apsso). If the GUI
        /// want to get the essentail key event from special action combine by the
        /// key. Please modify the context service go make the action not greedy.
        /// </summary>
        internal void RegisterKey()
        {
            // Grab common keys
            TVWindow.GrabKeyList(window, commonKeys.ToList());

            // Grab keys needed by support keywords
            TVWindow.GrabKeyList(window, supportKeys.ToList());
        }

        /// <summary>
        /// Similar to the RegisterKey(), this is a private so called API to unite all the egister function
        /// from UIConfig.XwalkUI and UIConfig.XwalkTV classes in old version.
        /// The detail refer to the UIUpdater.cs in UIConfig.XwalkUI class.
        /// ##Note## Please be noticed the third remote key and more keys is the
        /// greedy part in context server. Which means the key will not send to
        /// subscriber but control by context server(launch apsso). If the GUI
        /// want to get the essentail key event from special action combine by the
        /// key. Please modify the context service go make the action not greedy.
        /// </summary>
        internal void UnregisterKey()
        {
            // Ungrab common keys
            TVWindow.UnGrabKeyList(window, commonKeys.ToList());

            // Ungrab keys needed by support keywords
            TVWindow.UnGrabKeyList(window, supportKeys.ToList());

            // The keys register from GUI NUI
            if (GUIDef.WINDOW_CONTROL_ENABLE)
            {
                // Releases the topmost exit-key grab made in GeneratorKeyList, which supportKeys
                // does not cover.
                TVWindow.UnGrabKey(window, "XF86Exit", TVKeyGrabModes.Topmost);
            }
        }
    }
}

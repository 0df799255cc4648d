/*
 * Chooses which component receives focus when the screen is shown. SetFocusOnShow runs a fixed
 * chain of strategies and stops at the first one that returns true, which it does only after it
 * has focused something. If none succeeds, SetDefaultFocus walks from the first system-layer child
 * down to a preview. Most strategies read the caller app ID and the AppControlData JSON from Vdb
 * and look up children of componentSystemLayer, so they return false until LoadApp has set that
 * layer. Each focus call first runs its target through ComponentThreadPool, except the
 * AppControlData path, which calls Component.SetFocus directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AppListManagerST : FSLogger.IExceptionLog, IConfigIntListener
        , IChangeValue, IDisclaimerChangedListener
    {
        /// <summary>
        /// Order is priority. An explicit component or group tag in AppControlData beats the
        /// remembered focus, and the remembered focus beats the entry_point-driven choices.
        /// SetFocusOnCurrentSource is tried twice: first only for a matching entry_point, then
        /// unconditionally as the last strategy.
        /// </summary>
        public void SetFocusOnShow()
        {
            using (new CheckTime("SetFocusOnShow"))
            {
                if (SetFocusOnComponentViaAppControlData()) return;
                // 1. focus on new component via AppControlData
                if (SetFocusOnLastFocus()) return;
                // 2. set focus on last focused component in lifecycle
                if (SetFocusOnCurrentSource(true)) return;
                // 3. set focus on current source component by entry_point sourcelist_key
                if (SetFocusOnMultiview()) return;
                // 4. set focus on multiview related top component if it exists
                if (SetFocusOnVoiceCommand()) return;
                // 5. set focus on vui related component
                if (SetFocusOnBixby()) return;
                // 6. set focus on bixby related component
                if (SetFocusOnLauncher()) return;
                // 7. set focus on launcher component
                if (SetFocusOnCurrentSource(false)) return;
                // 8. set focus on current source component if not focus on any componet

                FSLogger.Error("Set Focus Componet does not exist");
                // Reached only when all eight attempts returned false. SetDefaultFocus can itself
                // end without focusing anything, because it stops silently at the first level it
                // cannot find.
                SetDefaultFocus();
            }
        }

        /// <summary>
        /// Walks from the system layer to its first child, then to that child's first layer, then
        /// to that layer's first preview. The first child and every one of its layers are run
        /// through the thread pool before the preview list is read. Example: system layer [S0,S1],
        /// S0 layers [L0,L1], L0 children [P0,P1]; S0, L0 and L1 are run and P0 is focused.
        /// </summary>
        private void SetDefaultFocus()
        {
            FSLogger.Debug("SetDefaultFocus");
            if (componentSystemLayer == null)
            {
                FSLogger.Debug("SystemLayer is not created yet");
                return;
            }

            var systemLayerChild = componentSystemLayer.ChildAll();
            if (systemLayerChild == null || systemLayerChild.Count <= 0)
            {
                FSLogger.Debug("systemLayerChild does not exist");
                return;
            }

            Component focusComponent = systemLayerChild[0];
            if (focusComponent == null)
            {
                FSLogger.Debug("focusComponent is null");
                return;
            }
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(focusComponent, false);

            var layerList = focusComponent?.ChildAll();
            if (layerList == null || layerList.Count <= 0)
            {
                FSLogger.Debug("layerList does not exist");
                return;
            }

            foreach (var layer in layerList)
            {
                // Every layer is run, not only layerList[0], even though only the first layer's
                // children are used afterwards.
                Singleton<ComponentThreadPool>.GetInstance().RunComponent(layer, false);
            }

            Component tmpLayer = layerList[0];
            List<Component> previewComponentList = tmpLayer.ChildAll();
            if (previewComponentList == null || previewComponentList.Count <= 0)
            {
                FSLogger.Debug("previewComponentList does not exist");
                return;
            }

            SetFocus(previewComponentList[0]);
            FSLogger.Debug("SetFocusOnCurrentSource !!!");
        }

        /// <summary>
        /// Handles explicit focus requests carried in AppControlData. It applies only when a caller
        /// app ID is recorded and the data parses as a flat string-to-string JSON object. The
        /// COBA_REQUEST_FOCUS_ON key is tried first. If it is absent or matches nothing, the
        /// group-tag key is tried next.
        /// </summary>
        private bool SetFocusOnComponentViaAppControlData()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            if (string.IsNullOrEmpty(callerAppId))
            {
                FSLogger.Debug("No callerAppID");
                return false;
            }

            var appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            var dic = Newtonsoft.Json.JsonConvert.DeserializeObject<
                        Dictionary<string, string>>(appControlData);
            if (dic == null)
            {
                return false;
            }

            /* Set focus specific component with componentID */
            List<Component> list = new List<Component>();
            if (dic.TryGetValue(COBA_REQUEST_FOCUS_ON, out string idStr))
            {
                // max 1 keeps at most the first match for idStr, searched through the whole tree
                // under the first screen.
                GetComponents(idStr, ref list, 1, 9999);
                if (list.Count != 0)
                {
                    FSLogger.Error(
                        "Caller:[" + callerAppId
                        + "] Target:[" + idStr + "]");
                    // Unlike the other strategies, this calls Component.SetFocus directly, without
                    // running the component through the thread pool first.
                    list[0].SetFocus();
                    return true;
                }
            }

            /* Set focus specific component with groupTag */
            if (dic.TryGetValue("__COBA_REQUEST_FOCUS_GROUPTAG__", out string groupTag))
            {
                //to avoid PreviewManagerAutoLock exception, put that part to outside of list search code
                string componentID = "";
                PreviewManager pm = new PreviewManager();
                // The group tag is mapped to a component ID through PreviewManager. Focus then
                // goes two levels below the first match, to its first child's first child. If
                // either level is empty, the method falls through and returns false.
                pm.Get(groupTag, "ComponentID", ref componentID);

                list = new List<Component>();
                GetComponents(componentID, ref list, 9999, 9999);
                if (list.Count != 0)
                {
                    Component comp = list[0];
                    List<Component> complist = comp.ChildAll();
                    if (complist?.Count > 0)
                    {
                        List<Component> previewComponentList = complist[0].ChildAll();
                        if (previewComponentList?.Count > 0)
                        {
                            previewComponentList[0].SetFocus();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>Set preset focus to last one</summary>
        private bool SetFocusOnLastFocus()
        {
            // ComponentObserver keeps the last focused component, and the component itself decides
            // through WantToMaintainLastFocus whether to take focus back. A null or unwilling
            // component lets the chain continue.
            var focusedComponent = Singleton<ComponentObserver>.GetInstance().LastFocusedComponent();
            FSLogger.Debug("LastFocusedComponent ID: " + focusedComponent?.ID);

            if (focusedComponent != null && focusedComponent.WantToMaintainLastFocus())
            {
                FSLogger.Debug("SetFocusOnLastFocus !!!");
                SetFocus(focusedComponent);
                return true;
            }
            return false;
        }

        /// <summary>Set preset focus to specific group key (set by AppControlData)</summary>
        private bool SetFocusOnMultiview()
        {
            var appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.Debug("AppControlData: " + appControlData);

            if (appControlData == null || appControlData == "")
            {
                //do nothing
                return false;
            }

            var dic = Newtonsoft.Json.JsonConvert.DeserializeObject<
                        Dictionary<string, string>>(appControlData);
            // Only an entry_point of exactly "multiview_key" selects this strategy; any other
            // AppControlData leaves it to later steps.
            if (!dic.ContainsKey("entry_point") ||
                dic["entry_point"] != "multiview_key")
            {
                return false;
            }

            //do next if entry_point is multiview_key
            if (componentSystemLayer == null)
            {
                FSLogger.Debug("SystemLayer is not created yet");
                return false;
            }

            Component multiview = componentSystemLayer.Child("d/multiscreen");
            if (multiview == null)
            {
                FSLogger.Debug("d/multiscreen does not exist");
                return false;
            }

            // The multiscreen container is run before its children are read.
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(multiview, false);

            // traverseComponent starts as d/multiscreen itself, so the container is focused when
            // no visible child is found. priority records the best tier found so far: 100 for the
            // apps layer, 10 for a source layer, and 1 for any other layer.
            var traverseComponent = multiview;
            int priority = 0;
            // Example: children in order [other layer with visible A, s/source.layer with visible
            // B, s/multiscreen.apps.layer with visible C]. The scan picks A (1), replaces it with
            // B (10), then takes C (100) and stops. If the apps layer had no visible item, B would
            // be kept. Within one layer, only its first visible item counts.
            foreach (var comp in multiview?.ChildAll())
            {
                if (comp?.ClassID == "s/multiscreen.apps.layer")
                {
                    foreach (var item in comp?.ChildAll())
                    {
                        if (item != null && item.Visible)
                        {
                            traverseComponent = item;
                            FSLogger.Debug("found item - " + traverseComponent.ClassID);
                            priority = 100;
                            break;
                        }
                    }
                }
                else if (comp?.ClassID == "s/source.layer" && priority < 10)
                {
                    foreach (var item in comp?.ChildAll())
                    {
                        if (item != null && item.Visible)
                        {
                            traverseComponent = item;
                            FSLogger.Debug("found item - " + traverseComponent.ClassID);
                            priority = 10;
                            break;
                        }
                    }
                }
                else if (priority < 1)
                {
                    foreach (var item in comp?.ChildAll())
                    {
                        if (item != null && item.Visible)
                        {
                            traverseComponent = item;
                            FSLogger.Debug("found item - " + traverseComponent.ClassID);
                            priority = 1;
                            break;
                        }
                    }
                }
                // Only the top tier ends the outer scan early. Lower tiers keep scanning in case a
                // better layer follows.
                if (priority == 100)
                {
                    break;
                }
            }

            SetFocus(traverseComponent);
            FSLogger.Debug(traverseComponent.ClassID + " - SetFocusOnMultiview !!!");
            // Returns true whenever d/multiscreen exists, even when only the container itself got
            // focus.
            return true;
        }

        /// <summary>Set preset focus to current source</summary>
        private bool SetFocusOnCurrentSource(bool checkEntryPoint)
        {
            FSLogger.Debug("checkEntryPoint: " + checkEntryPoint);
            // When checkEntryPoint is true, the strategy applies only for entry_point "source_key"
            // or "no_sign_popup". SetFocusOnShow passes false on its final attempt so that this
            // check is skipped.
            if(checkEntryPoint)
            {
                //do next if entry_point is source_key
                var appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
                FSLogger.Debug("AppControlData: " + appControlData);

                if (appControlData == null || appControlData == "")
                {
                    return false;
                }

                var dic = Newtonsoft.Json.JsonConvert.DeserializeObject<
                            Dictionary<string, string>>(appControlData);

                //entry_point is 'no_sign_popup' or 'source_key'
                if (!dic.ContainsKey("entry_point") ||
                    (dic["entry_point"] != "source_key" &&
                     dic["entry_point"] != "no_sign_popup"))
                {
                    return false;
                }
            }

            if (this.componentSystemLayer == null)
            {
                FSLogger.Debug("SystemLayer is not created yet");
                return false;
            }

            //find current source component
            Component sourceComponent = this.componentSystemLayer.Child("s/source");
            if (sourceComponent == null)
            {
                FSLogger.Debug("s/source does not exist");
                return false;
            }
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(sourceComponent, false);

            //find item should be focused
            List<Component> list = sourceComponent?.ChildAll()
                .FirstOrDefault(item => item.ClassID == "s/source.layer")?.ChildAll();
            if (list == null)
            {
                return false;
            }

            Component focusedComponent = sourceComponent;
            foreach (var item in list)
            {
                // priority is reset for each item and then ignored. The first item whose
                // WantToFocus returns true wins, not the one with the highest priority as in
                // FocusComponent.
                int priority = 0;
                FSLogger.Debug("item ID: " + item);
                if (item.WantToFocus(ref priority))
                {
                    focusedComponent = item;
                    break;
                }
            }
            SetFocus(focusedComponent);
            FSLogger.Debug("SetFocusOnCurrentSource !!!");
            return true;
        }

        /// <summary>Set preset focus to setting component for voice command</summary>
        private bool SetFocusOnVoiceCommand()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            // Applies only when the recorded caller is exactly this voice app ID and entry_point
            // is "settings".
            if (callerAppId != "org.tizen.voice-app")
            {
                return false;
            }

            var appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.Debug("AppControlData: " + appControlData);
            if (appControlData == null || appControlData == "")
            {
                return false;
            }

            var dic = Newtonsoft.Json.JsonConvert.DeserializeObject<
                        Dictionary<string, string>>(appControlData);
            if (!dic.ContainsKey("entry_point") ||
                 dic["entry_point"] != "settings")
            {
                return false;
            }

            // Like the other steps, this one checks whether the system layer is null.
            if (componentSystemLayer == null)
            {
                FSLogger.Debug("SystemLayer is not created yet");
                return false;
            }
            Component settingLayer = componentSystemLayer.Child("s/setting");
            if (settingLayer == null)
            {
                FSLogger.Debug("s/setting does not exist");
                return false;
            }

            // Focus goes to the first child of s/setting.layer under s/setting. A missing level or
            // an empty layer returns false, so later strategies still get a chance.
            var list = settingLayer?.Child("s/setting.layer")?.ChildAll();
            if (list == null || list.Count == 0)
            {
                return false;
            }

            // An empty setting layer list has returned above, so this index is in range.
            Component component = list[0];
            SetFocus(component);

            FSLogger.Debug("SetFocusOnVoiceCommand !!!");
            return true;
        }

        /// <summary>
        /// Applies only to the two caller IDs listed. The target comes from a component ID stored
        /// in Vdb, and it must name a direct child of the system layer.
        /// </summary>
        private bool SetFocusOnBixby()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);

            if (callerAppId != "org.tizen.voice-client" &&
                callerAppId != "org.example.bixby_client_emulator")
            {
                return false;
            }

            var setFocusCompID =
                    Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.BixbySetFocusCompID);
            FSLogger.Debug("SetFocusCompID: " + setFocusCompID);

            if (setFocusCompID == null || setFocusCompID == "")
            {
                return false;
            }

            if (componentSystemLayer == null)
            {
                FSLogger.Debug("SystemLayer is not created yet");
                return false;
            }
            Component fbComponent = componentSystemLayer.Child(setFocusCompID);
            if (fbComponent == null)
            {
                FSLogger.Debug(setFocusCompID + " does not exist");
                return false;
            }

            // After focusing, the stored ID is cleared so a later show does not repeat the
            // request. When the lookup fails, the ID is left in place.
            SetFocus(fbComponent);

            // reset focus component id
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.BixbySetFocusCompID, "");

            FSLogger.Debug("SetFocusOnBixby !!!");
            return true;
        }

        private bool SetFocusOnLauncher()
        {
            // Both layers are required because FocusComponent(null) enumerates the children of
            // each.
            if ((componentSystemLayer == null) || (componentAppLayer == null))
            {
                FSLogger.Error(
                    "componentSystemLayer and compoenntAppLayer are null");
                return false;
            }

            bool ret = false;
            using (new CheckTime("SetFocusOnLauncher"))
            {
                Component focusedComponent = FocusComponent(null);
                if (focusedComponent != null)
                {
                    SetFocus(focusedComponent);
                    FSLogger.Debug("SetFocusOnLauncher !!!");
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs the component through the thread pool, then hands its Node to the BPI focus call.
        /// Every strategy here except the AppControlData one focuses through this method.
        /// </summary>
        private void SetFocus(Component component)
        {
            Singleton<ComponentThreadPool>.GetInstance().RunComponent(component, false);
            FSLogger.Debug("SetFocus : " + component.Node + ", ID:" + component.ID);
            BPIFactory.GetInstance().SetFocus(component.Node);
        }

        /// <summary>
        /// Search focused component by search with priority.
        /// 1. If null is specified as list, search in systemlayer and applayer.
        /// 2. If not null is specified as list, search in specified list.
        /// </summary>
        /// <param name="list">List of present component, null for searching launcher
        /// or present component for see content</param>
        /// <returns>
        /// Component with the highest focus priority,
        /// null if no component wants focus.</returns>
        private Component FocusComponent(List<Component> list)
        {
            // priority starts at 0 and the comparison is strict. So only a positive priority can
            // be picked, and ties keep the earliest entry, with system-layer children ahead of
            // app-layer children. Example: A wants focus at 5, B at 5, C refuses at 8, D wants at
            // 0; the result is A.
            int priority = 0;
            Component focus = null;
            // Each CheckPriority constructor already calls WantToFocus, so every candidate is
            // asked before any comparison. Null entries in the list are kept but never win.
            List<CheckPriority> listChildren = new List<CheckPriority>();
            if (list != null)
            {
                foreach (Component comp in list)
                {
                    listChildren.Add(new CheckPriority(comp));
                }
            }
            else // find launcher for focus
            {
                foreach (Component comp in componentSystemLayer.ChildAll())
                {
                    listChildren.Add(new CheckPriority(comp));
                }
                foreach (Component comp in componentAppLayer.ChildAll())
                {
                    listChildren.Add(new CheckPriority(comp));
                }
            }

            foreach (CheckPriority item in listChildren)
            {
                if (item.ret)
                {
                    FSLogger.Debug(string.Format("  min:{0}, item.priority:{1}, ID:{2}",
                        priority, item.priority, item.component.ID));

                    if (priority < item.priority)
                    {
                        focus = item.component;
                        priority = item.priority;
                    }
                }
            }
            return focus;
        }
    }
}

/*
 * Rebuilds the component tree and sets the first focus when the app list loads. LoadApp stops and
 * empties the thread pool, runs the tree under the pool's lock, and reads componentSystemLayer and
 * componentAppLayer back from the first screen. WaitElementUpdate then joins the threads and
 * drains the pending updates recorded in Component's static lists. DetermineFocus picks the
 * component to focus, and PreloadPreview gives the pool an order that spreads outward from it. Two
 * queued events later restart the pool and publish the app list through UpdateNoti.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AppListManagerST : FSLogger.IExceptionLog, IConfigIntListener
        , IChangeValue, IDisclaimerChangedListener
    {
        /// <summary>
        /// Joins every thread in Component.listThread while holding that list's lock. It then polls
        /// Component.UpdateCount up to 100 times, sleeping 10 ms each time, for about one second,
        /// and logs an error if the count never reaches zero. In both cases it then calls
        /// UpdateItem on each entry of listUpdateComponent. listThread ends as null in every case.
        /// </summary>
        private void WaitElementUpdate()
        {
            if (Component.listThread != null)
            {
                FSLogger.Debug("Before WaitAll");
                lock (Component.listThread)
                {
                    Component.listThread.ForEach(action => action.Join());
                }

                FSLogger.Debug(String.Format("Before UpdateItem all : {0}", Component.UpdateCount()));
                int timeout = 100;
                while (Component.UpdateCount() != 0)
                {
                    FSLogger.Debug(".");
                    if (timeout == 0)
                    {
                        FSLogger.Error(String.Format("TimeOut for waiting Update {0}", Component.UpdateCount()));
                        break;
                    }

                    Thread.Sleep(10);
                    timeout--;
                }

                Component.listUpdateComponent.ForEach(comp => comp.UpdateItem());
            }

            Component.listThread = null;
        }

        /// <summary>
        /// Focus order: the first component found for initialFocusID, else the stored
        /// Component.focusComponent, else s/source in comps, else comps[0]. The result is null only
        /// when nothing is stored and comps is empty. initialFocusID is never cleared here, so it
        /// is applied again on every load.
        /// </summary>
        private Component DetermineFocus(List<Component> comps)
        {
            /*if focused component has set in booting time (e.g. LiveTV App Control, etc..),
            eden should not change it. It's not needed for My Eden and Setting 2.0 (above Tizen 5.0)*/
            if (!string.IsNullOrEmpty(initialFocusID))
            {
                FSLogger.Debug("initialFocusID : " + initialFocusID);
                List<Component> l = new List<Component>();
                GetComponents(initialFocusID, ref l);
                if (l != null && l.Count > 0)
                {
                    // The match overwrites the static Component.focusComponent, so it persists for
                    // later readers of that field. If the ID matches nothing, the stored value
                    // stays as it was.
                    Component.focusComponent = l[0];
                }
                FSLogger.Debug("focusComponent : " + Component.focusComponent?.ID);
            }

            var ret = Component.focusComponent;
            FSLogger.Debug(".");

            if (ret == null)
            {
                if (comps != null && comps.Count > 0)
                {
                    //search Source first. if no view matched, the first one is selected for focus.
                    ret = comps.Find(item => item.ID == "s/source");
                    if (ret == null)
                    {
                        ret = comps[0];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the preload order by alternating the right and left neighbours of sel in the
        /// pool's component list, leaving sel itself out. Example: comps [A,B,C,D,E] with sel C
        /// gives [D,B,E,A]. If sel is not in the pool, the pool's own order is used. If sel is
        /// null, an empty list is passed to Set.
        /// </summary>
        private void PreloadPreview(Component sel)
        {
            List<Component> list = new List<Component>();

            /* make a list to be preview thumbnail preloaded
           * order by
           *   Near focused component - left and right
           *   All views should be loaded(any)
           **/
            FSLogger.CheckTime("LoadApp - Prepare preview loading thread");

            if (sel != null)
            {
                List<Component> comps = new List<Component>();
                Singleton<ComponentThreadPool>.GetInstance().GetComponents(comps);

                foreach (Component c in comps)
                {
                    FSLogger.Debug("OLDCOMP: " + c.ID);
                }

                int index = comps.FindIndex(item => item == sel);
                if (index < 0)
                {
                    Singleton<ComponentThreadPool>.GetInstance().GetComponents(list);
                }
                else
                {
                    int maxCount = comps.Count;
                    if (maxCount < comps.Count - index - 1)
                    {
                        maxCount = comps.Count - index - 1;
                    }

                    FSLogger.Debug("   SEL COMP:" + sel.ID);
                    for (int offset = 1; offset <= maxCount; offset++)
                    {
                        if (index + offset < comps.Count)
                        {
                            list.Add(comps[index + offset]);
                        }
                        if (index - offset >= 0)
                        {
                            list.Add(comps[index - offset]);
                        }
                    }
                }

                foreach (Component c in list)
                {
                    FSLogger.Debug("NEWCOMP: " + c.ID);
                }
            }

            FSLogger.Debug("-----");
            Singleton<ComponentThreadPool>.GetInstance().Set(list);
        }

        public void LoadApp()
        {
            FSLogger.CheckTime("LoadApp - START");
            using (var timechk = new CheckTime("LoadApp"))
            {
                // The pool is stopped and cleared before the tree runs again. It is disabled again
                // after the run and only restarts when the queued event below fires.
                Singleton<ComponentThreadPool>.GetInstance().Stop();

                ComponentManager compMan = Singleton<ComponentManager>.GetInstance();

                Singleton<ComponentThreadPool>.GetInstance().RemoveAll();

                lock (Singleton<ComponentThreadPool>.GetInstance().AutoLock())
                {
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(true);
                    FSLogger.CheckTime("LoadApp - RunFirstScreen");
                    FSLogger.Debug("Process LoadApp, start componentSystemLayer !!! : " +
                    ((this.componentSystemLayer == null) ? "null" : "not null"));


                    // Fresh static lists are installed before running, and WaitElementUpdate later
                    // joins and drains whatever ends up in them.
                    Component.listThread = new List<Thread>();
                    Component.listUpdateComponent = new List<Component>();

                    // With no system layer yet, the whole first screen is run. Otherwise only the
                    // app layer is run again.
                    if (this.componentSystemLayer == null)
                    {
                        componentFirstScreen.Run(2);
                    }
                    else  //there is no profile & recovery case
                    {
                        this.componentAppLayer.Run(1);
                    }
                    FSLogger.Debug("Process LoadApp, start componentAppLayer ");
                    // The layer fields are read back from the first screen after the run. This is
                    // where componentSystemLayer first gets a value, which the focus strategies
                    // depend on.
                    componentSystemLayer = (ComponentSystemLayerBase)componentFirstScreen.Child(ComponentSystemLayerBase.CLASS_ID);
                    componentAppLayer = (ComponentAppLayerBase)componentFirstScreen.Child(ComponentAppLayerBase.CLASS_ID);
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(false);
                }
                FSLogger.CheckTime("LoadApp - WantToFocus");

                List<Component> comps = new List<Component>();
                Singleton<ComponentThreadPool>.GetInstance().GetComponents(comps);
                FSLogger.Debug(String.Format(" ThreadPool : {0}", comps.Count));

                // Pending element threads and updates are completed before the focus choice is
                // made.
                WaitElementUpdate();

                Component sel = DetermineFocus(comps);

                FSLogger.CheckTime("LoadApp - SetFocus");
                if (sel != null)
                {
                    Singleton<ComponentThreadPool>.GetInstance().RunComponent(sel, false);
                    FSLogger.Debug("SetFocus : " + sel.Node + "ID:" + sel.ID);
                    // A failure of the platform focus call is logged, and loading continues with
                    // preloading and event registration.
                    try
                    {
                        BPIFactory.GetInstance().SetFocus(sel.Node);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }

                PreloadPreview(sel);

                // Both callbacks are queued at Priority_1 instead of running here. The first
                // re-enables and starts the pool; the second registers voice commands and
                // publishes the app list.
                FSEventManager.Send(
            new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                Singleton<ComponentThreadPool>.GetInstance().SetEnable(true);
                Singleton<ComponentThreadPool>.GetInstance().Start();
            }),
            null,
            FSEventManager.Priority.Priority_1, "LoadApp");
                FSLogger.CheckTime("LoadApp - Register events");
                timechk.Check();
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(UpdateNoti), null,
                    FSEventManager.Priority.Priority_1, "LoadApp");
            }
            FSLogger.CheckTime("LoadApp - END");
        }
    }
}

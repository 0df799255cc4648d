/*
 * Cycles focus through the source tiles of a source layer when the source button is pressed and,
 * once focus rests on a tile, switches the TV input to it after about two seconds. A source-button
 * event enters OnBPIEvent, which finds the component ID of the current input, picks the visible
 * source tile after the focused one (wrapping to the first), and focuses it while remembering its
 * ID in toBeSetFocusedComponentID. SetAutoSourceChange starts a background timer thread only when
 * called with that remembered ID. ResetAutoSourceChange, a new key press or finalization clears
 * timerEnable and interrupts the thread. If the timer runs out with timerEnable still set and TTS
 * off, DoSourceChange is handed to FSEventManager.Send and asks the matching source component to
 * change input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Implements IChangeApp so it can be given to AppListManager as its listener, and
    /// OnBPIListener so it receives source-button events.
    /// </summary>
    public class SourceKeyEventHandler : IChangeApp, OnBPIListener
    {
        private Component sourceLayerComponent;
        private AppListManager alm;
        /// <summary>
        /// ID focused by the last source-key press; SetAutoSourceChange starts the timer only for
        /// this ID, and it is cleared on failure, when the current input is requested, or when the
        /// timer stops without keepID.
        /// </summary>
        private string toBeSetFocusedComponentID;
        public void OnBPIEvent(BPIEvent e)
        {
            if (e == BPIEvent.SOURCE_BUTTON_PRESSED)
            {
                // Key presses are ignored unless the source layer component is still valid.
                if (CompSourceCommon.IsValidComponent(sourceLayerComponent.ID, sourceLayerComponent))
                {
                    FSLogger.Info("Source key pressed");
                    OnProcessSourceKey();
                }
            }
        }
        /// <summary>
        /// Fills a list passed by ref with the IDs of the visible children of the layer in sorted
        /// order; that order is the cycling order.
        /// </summary>
        private DelegateGetSortedVisibleChildList delegateGetSortedVisibleChildList = null;
        private bool isSupportTVPlusTile = false;
        private Thread autoSourceChangeTimerThread = null;
        /// <summary>
        /// Shared with the timer thread, which rechecks it every DELAY_FOR_LOOP ms; setting it
        /// false makes the thread end without changing the input.
        /// </summary>
        private bool timerEnable = false;
        /// <summary>
        /// With the 10 ms step the loop times out when elapsedTime reaches 2010, on its 201st pass,
        /// because the test is strictly greater than.
        /// </summary>
        private static readonly int AUTO_SOURCE_CHANGE_ELAPSEDTIME = 2000;

        private static readonly int DELAY_FOR_LOOP = 10; /* 10ms */
        public SourceKeyEventHandler(Component sourceLayerComponent, DelegateGetSortedVisibleChildList getChildList, bool supportTVPlus)
        {
            using (CheckTime checkTime = new CheckTime("SourceKeyEventHandler:Constructor"))
            {
                this.sourceLayerComponent = sourceLayerComponent;
                this.delegateGetSortedVisibleChildList = getChildList;
                this.isSupportTVPlusTile = supportTVPlus;

                // The IChangeApp callbacks this manager may call are all empty in this class.
                this.alm = new AppListManager(this);

                timerEnable = false;
                // Registration is what routes source-button events to OnBPIEvent; the finalizer
                // unregisters.
                BPIFactory.GetInstance().RegisterEvent(this);
            }
        }

        ~SourceKeyEventHandler()
        {
            FSLogger.Debug();

            BPIFactory.GetInstance().UnregisterEvent(this);
            RequestStopTimer();

            this.alm = null;
            this.sourceLayerComponent = null;
        }

        private void OnProcessSourceKey()
        {
            using (CheckTime checkTime = new CheckTime("SourceKeyEventHandler:OnProcessSourceKey"))
            {
                try
                {
                    string currentSourceComponentID = CurrentSourceComponentID();

                    // When the current input cannot be read, the first sorted visible child not in
                    // Globals.defaultSourceList is used instead; with no such child this stays
                    // null.
                    if (currentSourceComponentID == null)
                    {
                        FSLogger.Info("currentSourceComponentID is null ---> Set To 1st source on Source Preview!!!");

                        List<string> childIDList = new List<string>();
                        delegateGetSortedVisibleChildList.Invoke(ref childIDList);

                        List<string> onlySourceList = childIDList.Except(Globals.defaultSourceList).ToList();

                        currentSourceComponentID = onlySourceList.FirstOrDefault();
                    }

                    // A null or empty ID here yields null, which makes SourceComponent fall back
                    // to the first "s/source" component.
                    string nextSourceComponentID = NextSourceComponentID(currentSourceComponentID);

                    Component nextComponent = SourceComponent(nextSourceComponentID);

                    // Any pending auto change is stopped and its ID cleared before focus moves;
                    // SetFocus then records the new target.
                    RequestStopTimer();

                    if (nextComponent == null)
                    {
                        // Thrown so that the catch below logs it and the key press ends with focus
                        // unchanged.
                        throw new NullReferenceException("Cannot find [" + nextSourceComponentID + "] Component");
                    }

                    SetFocus(nextComponent);
                }
                catch (Exception e)
                {
                    FSLogger.Info(string.Format("Exception: {0}", e));
                }
            }
        }

        /// <summary>
        /// Maps the current input to a component ID: with TV Plus tiles, the TV input maps to the
        /// TV class with TV_TVPLUS when the status is Selected_TVPlus and TV_TV otherwise; other
        /// inputs use the type reported by SourceManager. Returns null when no input ID is
        /// available.
        /// </summary>
        private string CurrentSourceComponentID()
        {
            string id; CurrentSourceInfo.Status status;
            CurrentSourceInfo.GetCurrentSource(out id, out status);
            if (id == null)
            {
                FSLogger.Info("Cannot get Current Source ID");

                return null;
            }

            string currentSourceComponentID;
            if (isSupportTVPlusTile && id == SourceType.TV.ToString())
            {
                currentSourceComponentID = Component.ComponentID(Globals.CLASS_ID_TV, status == CurrentSourceInfo.Status.Selected_TVPlus ? Globals.TV_TVPLUS : Globals.TV_TV);
            }
            else
            {
                SourceType sourceType = SourceManager.GetInstance().SourceType(id);
                currentSourceComponentID = CompSourceCommon.GenerateComponentID(sourceType, id);
            }

            FSLogger.Info("  current sourceID : " + currentSourceComponentID);

            return currentSourceComponentID;
        }

        private string NextSourceComponentID(string currentSourceComponentID)
        {
            if (string.IsNullOrEmpty(currentSourceComponentID))
            {
                FSLogger.Info("No current sourceID!");

                return null;
            }

            string idOfNextSource = null;
            List<string> childIDList = new List<string>();
            delegateGetSortedVisibleChildList.Invoke(ref childIDList);
            foreach (string componentID in childIDList)
            {
                FSLogger.Info("  source  : " + componentID);
            }

            // With nothing focused this throws and OnProcessSourceKey logs it, so focus is not
            // changed.
            if (Component.FocusedEntity() == null)
            {
                throw new Exception("Component.FocusedEntity() returns null ---> DO NOT SetFocus");
            }

            Component focusedComponent = Component.FocusedEntity() as Component;
            FSLogger.Info("focused component ID : " + focusedComponent?.ID);

            // The key advances only when focus is already on a non-default child of this source
            // layer; otherwise the next ID is the current input itself, so the first press moves
            // focus onto the tile of the active input.
            if (focusedComponent != null &&
                focusedComponent.Parent.ID == sourceLayerComponent.ID && !Globals.defaultSourceList.Contains(focusedComponent.ID))
            {
                List<string> onlySourceList = childIDList.Except(Globals.defaultSourceList).ToList();

                foreach (string componentID in onlySourceList)
                {
                    FSLogger.Info("  source only : " + componentID);
                }

                int total = onlySourceList.Count;
                int currentSourceIndex = onlySourceList.IndexOf(currentSourceComponentID);
                int focusedComponentIndex = onlySourceList.IndexOf(focusedComponent.ID);

                FSLogger.Info(string.Format("   total : {0}    current source index: {1}   focused component index: {2}"
                    , total, currentSourceIndex, focusedComponentIndex));

                // The focused tile takes precedence over the current input, so repeated presses
                // keep advancing even though the input has not changed yet.
                if (focusedComponentIndex >= 0)
                {
                    FSLogger.Info(string.Format("    valid focusedComponentIndex:[{0}]", focusedComponentIndex));

                    currentSourceIndex = focusedComponentIndex;
                }

                // Wraps around, e.g. with only-source list [A, B, C] and C focused (index 2 ==
                // total - 1) the next is A; with B focused it is C.
                if (currentSourceIndex == total - 1)
                {
                    idOfNextSource = onlySourceList[0];
                }
                else
                {
                    idOfNextSource = onlySourceList[currentSourceIndex + 1];
                }
            }
            else
            {
                idOfNextSource = currentSourceComponentID;
            }

            FSLogger.Info("    Next Source Component ID:[" + idOfNextSource + "]");

            return idOfNextSource;
        }

        /// <summary>
        /// With an empty ID, returns the first component of class "s/source" listed by the manager;
        /// otherwise the first candidate whose parent has the source-layer class ID. Returns null
        /// when nothing matches.
        /// </summary>
        private Component SourceComponent(string sourceComponentID)
        {
            List<Component> components = new List<Component>();

            Component component;
            if (string.IsNullOrEmpty(sourceComponentID))
            {
                alm.GetComponents("s/source", ref components);

                component =
                   components
                   .Where(comp => comp.ClassID == "s/source")
                   .FirstOrDefault();
            }
            else
            {
                alm.GetComponents(sourceComponentID, ref components);

                foreach (Component c in components)
                {
                    FSLogger.Info("  Source Candidates : " + c.ClassID);
                }

                component =
                   components
                   .Where(comp => comp.Parent.ClassID == Globals.CLASS_ID_SOURCE_LAYER)
                   .FirstOrDefault();
            }

            FSLogger.Info(string.Format("  Found:[{0}] Source Component : {1}", (component != null), sourceComponentID));
            return component;
        }

        private void SetFocus(Component component)
        {
            try
            {
                FSLogger.Info("SetFocus to " + component.ID);
                // Recorded before calling SetFocus so that a SetAutoSourceChange for this ID
                // arriving during or after the call matches it.
                toBeSetFocusedComponentID = component.ID;

                component.SetFocus();
            }
            catch (Exception e)
            {
                toBeSetFocusedComponentID = null;
                FSLogger.Error(string.Format("Cannot do SetFocus() - Exception : {0}", e));
            }
        }

        /// <summary>
        /// Returns true only when the timer thread was started. Asking for the current input,
        /// asking for any ID other than the one last focused by the source key, or an exception
        /// returns false and clears the remembered ID.
        /// </summary>
        public bool SetAutoSourceChange(string ID)
        {
            FSLogger.Info("SetAutoSourceChange --- ID:[" + ID + "]");
            try
            {
                string currentSourceComponentID = CurrentSourceComponentID();
                FSLogger.Info("Current Source:[" + currentSourceComponentID + "]  New ID:[" + ID + "]");

                if (currentSourceComponentID == ID)
                {
                    FSLogger.Info("  Current Source Component ID was requested... ID:[" + ID + "] ---> need to stop!!!");
                    toBeSetFocusedComponentID = null;
                    return false;
                }

                if (toBeSetFocusedComponentID == ID)
                {
                    autoSourceChangeTimerThread = null;
                    timerEnable = true;
                    autoSourceChangeTimerThread = new Thread(AutoSourceChangeTimerThread);
                    // The ID is passed as the thread argument, so the thread keeps its own target
                    // even if the field changes later.
                    autoSourceChangeTimerThread.Start(toBeSetFocusedComponentID);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("{0}", e));
            }

            toBeSetFocusedComponentID = null;
            return false;
        }

        /// <summary>
        /// Stops the timer but keeps the remembered ID, so a later SetAutoSourceChange for the same
        /// tile can start it again; the ID argument is only logged.
        /// </summary>
        public void ResetAutoSourceChange(string ID)
        {
            FSLogger.Info("ResetAutoSourceChange - Next:[" + toBeSetFocusedComponentID + "], Request:[" + ID + "]");

            RequestStopTimer(true);
        }

        private void AutoSourceChangeTimerThread(object obj)
        {
            try
            {
                FSThread.SetName("AutoSrcChange");

                string setFocusID = obj as string;
                if (string.IsNullOrEmpty(setFocusID))
                {
                    FSLogger.Info("setFocusID is null! --> Stop Thread");
                    return;
                }

                // With TTS on the thread exits at once and the input is never changed
                // automatically.
                if (FlagTtsEnable())
                {
                    FSLogger.Info("TTS is ON - Do Not Change Source : [" + setFocusID + "]");
                    return;
                }

                int elapsedTime = 0;
                bool isTimeout = false;
                while (timerEnable)
                {
                    Thread.Sleep(DELAY_FOR_LOOP);
                    elapsedTime += DELAY_FOR_LOOP;

                    if (elapsedTime > AUTO_SOURCE_CHANGE_ELAPSEDTIME)
                    {
                        isTimeout = true;
                        break;
                    }
                }

                // The loop ends either by timeout or because timerEnable was cleared; the change
                // is sent only when the timeout occurred and the flag is still set.
                if (timerEnable && isTimeout)
                {
                    FSLogger.Info("Time to Source Change : [" + setFocusID + "]");

                    FSEventManager.Send(DoSourceChange, new FSEventManager.Object(this, new object[] { setFocusID }));
                }

                FSLogger.Info("Timer is successfully stopped!!!");
            }
            catch (ThreadInterruptedException)
            {
                FSLogger.Debug(string.Format("Timer thread is interrupted! - [{0}]", obj));
            }
        }

        private void RequestStopTimer(bool keepID = false)
        {
            // Cleared before interrupting, so even if the interrupt misses the sleep the loop
            // exits at its next check.
            timerEnable = false;
            try
            {
                autoSourceChangeTimerThread?.Interrupt();
                FSLogger.Info("Timer is successfully stopped!!! -- [" + toBeSetFocusedComponentID + "]");

                autoSourceChangeTimerThread = null;
                if (keepID == false)
                {
                    toBeSetFocusedComponentID = null;
                }
            }
            catch(Exception e)
            {
            	FSLogger.Exception(e);
            }
        }

        private bool FlagTtsEnable()
        {
            bool isTtsEnable = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TTS, out isTtsEnable);
            return isTtsEnable;
        }

        /// <summary>
        /// Receives the handler as userdata and the target ID in the first element of param. Finds
        /// the source component and calls its DoSourceChange; a missing component is skipped, and a
        /// component that is not a CompSourceBase raises an exception that is caught and logged.
        /// </summary>
        private static void DoSourceChange(FSEventManager.Object context)
        {
            try
            {
                var eventHandler = context.userdata as SourceKeyEventHandler;
                if (eventHandler != null)
                {
                    string parentWithChildID = ((object[])context.param)[0].ToString();

                    string componentID;
                    string parentID;

                    Component.SeperateComponentID(parentWithChildID, out parentID, out componentID);

                    Component component = eventHandler.SourceComponent(parentWithChildID);

                    if (component == null)
                    {
                        FSLogger.Error("Not Exist:[" + parentWithChildID + "] ... SKIP!");
                        return;
                    }

                    CompSourceBase source = component as CompSourceBase;
                    if (source != null)
                    {
                        source.DoSourceChange();
                    }
                    else
                    {
                        throw new Exception("Invalid Source Component!");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
        }

        /// <summary>
        /// The AppListManager callbacks are deliberately empty; app list changes have no effect on
        /// source cycling.
        /// </summary>
        public void OnAddApp(string id)
        {

        }

        public void OnRemoveApp(string id)
        {

        }

        public void OnMoveApp(string id)
        {

        }

    }

}

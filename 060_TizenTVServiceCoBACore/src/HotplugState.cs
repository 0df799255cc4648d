/*
 * Tracks one hotplug detection cycle as a three-step state machine whose current step is held in
 * Handler.HotplugState, and each state moves on by assigning a new state built from itself.
 * InitialState waits for HandleVconf, snapshots the current source list and switches to
 * DetectingState. DetectingState waits until both HandleVconf and HandleSourceList have arrived,
 * in either order, then polls for detected names, builds the add-to-home list, notifies the
 * handler and switches to DetectedState. Only DetectedState hands that list out, and Reset from
 * either later state goes back to InitialState.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Base for the three states; each subclass's copy constructor carries over Handler and at most
    /// one of the two lists from the state it replaces.
    /// </summary>
    internal abstract class HotplugState
    {
        public AddToHomeHandler Handler { get; set; }
        protected Dictionary<string, SourceInfo> preSourceList;
        public Dictionary<string, SourceInfo> PreSourceList { get { return preSourceList; } set { preSourceList = value; } }
        protected Dictionary<string, AddToHomeHandler.AddToHomeMode> addToHomeSourceList;
        public Dictionary<string, AddToHomeHandler.AddToHomeMode> AddToHomeSourceList { get { return addToHomeSourceList; } set { addToHomeSourceList = value; } }

        public abstract void HandleVconf();
        public abstract void HandleSourceList(Dictionary<string, SourceInfo> sourceList);
        public abstract void Reset();
        public abstract void GetAddToHomeSourceList(out Dictionary<string, AddToHomeHandler.AddToHomeMode> sourceList);
    }

    internal class InitialState : HotplugState
    {
        /// <summary>
        /// Starting over keeps only the handler and clears both lists, so a reset drops any earlier
        /// snapshot or result.
        /// </summary>
        public InitialState(HotplugState state) : this(state.Handler) { }
        public InitialState(AddToHomeHandler handler)
        {
            Handler = handler;
            PreSourceList = null;
            AddToHomeSourceList = null;
        }

        public override void HandleVconf()
        {
            FSLogger.Error("HandleVconf - InitialState");
            // Writes straight into the protected field, which the DetectingState constructor then
            // reads through PreSourceList.
            AddToHomeHandler.GetCurrentSourceList(out preSourceList);
            Handler.HotplugState = new DetectingState(this);
        }

        public override void HandleSourceList(Dictionary<string, SourceInfo> sourceList)
        {
            FSLogger.Error("InitialState ==> Do Nothing!!!");
        }

        public override void Reset()
        {
            FSLogger.Error("InitialState ==> Do Nothing!!!");
        }

        public override void GetAddToHomeSourceList(out Dictionary<string, AddToHomeHandler.AddToHomeMode> sourceList)
        {
            FSLogger.Error("GetAddToHomeSourceList");
            sourceList = null;
        }
    }

    internal class DetectingState : HotplugState
    {
        /// <summary>
        /// Carries over the handler and the snapshot taken in InitialState; AddToHomeSourceList
        /// stays null until detection completes.
        /// </summary>
        public DetectingState(HotplugState state) : this(state.Handler, state.PreSourceList) { }

        /// <summary>
        /// Each flag records that one of the two events has arrived; processing starts only once
        /// both are true.
        /// </summary>
        private bool doneVconf = false;
        private bool doneSourceList = false;
        private Dictionary<string, SourceInfo> postSourceList;
        public DetectingState(AddToHomeHandler handler, Dictionary<string, SourceInfo> preSourceList)
        {
            Handler = handler;
            PreSourceList = preSourceList;
            AddToHomeSourceList = null;
        }

        public override void HandleVconf()
        {
            FSLogger.Error("HandleVconf - DetectingState");
            doneVconf = true;
            if (doneSourceList == true)
            {
                AddToHomeHandler.GetCurrentSourceList(out postSourceList);
            }
            StateChangeCheck();
        }

        public override void HandleSourceList(Dictionary<string, SourceInfo> sourceList)
        {
            FSLogger.Error("HandleSourceList - DetectingState");
            doneSourceList = true;
            StateChangeCheck();
        }

        public override void Reset()
        {
            FSLogger.Error("Reset - DetectingState");
            Handler.HotplugState = new InitialState(this);
        }

        public override void GetAddToHomeSourceList(out Dictionary<string, AddToHomeHandler.AddToHomeMode> sourceList)
        {
            FSLogger.Error("GetAddToHomeSourceList");
            sourceList = null;
        }

        /// <summary>
        /// Does nothing until both flags are set, and because the polling is awaited, the switch to
        /// DetectedState happens only after polling has finished.
        /// </summary>
        private async void StateChangeCheck()
        {
            FSLogger.Error("StateChangeCheck - DetectingState");
            if (doneVconf == true && doneSourceList == true)
            {
                await TryToCheckCandidates();
                // Taken after polling, so names that appeared during the wait are in the list
                // built next.
                AddToHomeHandler.GetCurrentSourceList(out postSourceList);
                CreateAddToHomeSourceList();
                Notify();

                Handler.HotplugState = new DetectedState(this);
            }
        }

        /// <summary>
        /// Waits 500 ms before each of at most six checks, so it gives up after about 3 seconds and
        /// the caller continues anyway. It stops early when no added or modified IDs are reported,
        /// or when every candidate has a non-empty DetectedName; for example, two candidates with
        /// only one name filled give count1 = 1, not 2, so it waits again.
        /// </summary>
        private async global::System.Threading.Tasks.Task TryToCheckCandidates()
        {
            for (int count = 0; count < 6; count++)
            {
                await global::System.Threading.Tasks.Task.Delay(500);
                Dictionary<string, SourceInfo> curSourceList;
                AddToHomeHandler.GetCurrentSourceList(out curSourceList);
		List<string> candidates;
                AddToHomeHandler.GetAddedAndModifiedSourceIDList(curSourceList, out candidates);
                if (candidates.Count == 0) break;
		int count1 = 0;
                FSLogger.Error(string.Format("Candidate Count:[{0}]", candidates.Count));
                foreach (string id in candidates)
                {
                    if (curSourceList[id].DetectedName != null && curSourceList[id].DetectedName.Length > 0)
                    {
                       FSLogger.Error("   candidates:[" + id + "]");
                       count1++;
                   }
                }
                if (count1 == candidates.Count)
                {
                    break;
                }
                else
                {
                    FSLogger.Error("Check Again!!!");
                }
            }
        }

        private void CreateAddToHomeSourceList()
        {
            FSLogger.Error("CreateAddToHomeSourceList - DetectingState");
            // Builds the result from Handler.InitSourceListFromHotplug and the post-polling list,
            // writing into the protected field that DetectedState later returns.
            AddToHomeHandler.GetAddToHomeSourceList(Handler.InitSourceListFromHotplug, postSourceList, out addToHomeSourceList);
        }

        private void Notify()
        {
            FSLogger.Error($"DetectingState - Notify - Count : [{AddToHomeSourceList?.Count}]");
            // A null list makes the lifted comparison false, so nothing is sent for a null or
            // empty result.
            if (AddToHomeSourceList?.Count > 0)
            {
                Handler.NotifyAddToHome(AddToHomeSourceList, AddToHomeHandler.AddToHomeFrom.Hotplug);
            }
        }
    }

    internal class DetectedState : HotplugState
    {
        /// <summary>
        /// Keeps only the handler and the computed list; the pre-hotplug snapshot is dropped.
        /// </summary>
        public DetectedState(HotplugState state) : this(state.Handler, state.AddToHomeSourceList) { }
        public DetectedState(AddToHomeHandler handler, Dictionary<string, AddToHomeHandler.AddToHomeMode> addToHomeSourceList)
        {
            Handler = handler;
            PreSourceList = null;
            AddToHomeSourceList = addToHomeSourceList;
        }

        /// <summary>
        /// Further events are ignored until Reset returns to InitialState.
        /// </summary>
        public override void HandleVconf()
        {
        }

        public override void HandleSourceList(Dictionary<string, SourceInfo> sourceList)
        {
        }

        public override void Reset()
        {
            FSLogger.Error("Reset - DetectedState");
            Handler.HotplugState = new InitialState(this);
        }

        public override void GetAddToHomeSourceList(out Dictionary<string, AddToHomeHandler.AddToHomeMode> sourceList)
        {
            FSLogger.Error("GetAddToHomeSourceList");
            sourceList = AddToHomeSourceList;
        }
    }
}

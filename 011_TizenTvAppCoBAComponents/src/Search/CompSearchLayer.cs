/*
 * Shows a layer of recent search entries, one child component per stored search item, and
 * refreshes it when search data or program lock settings change. The constructor registers with
 * SearchManager, builds a single layer element and a child list backed by CompSearchLayerList,
 * then subscribes to lock keys. OnExit undoes both registrations. Search data changes are queued
 * as an event that reloads the child list and then updates the layer.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Resource = Tizen.Tv.App.CoBA.Components.Search.ResourceSearch;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class CompSearchLayer : Component
    {
        public static readonly string CLASS_ID = "s/search.layer";

        private bool networkConnected = FSNetworkUtil.FlagNetworkConnected();

        public CompSearchLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Registered before the element and child list are built, so the handler is in place
            // from the start of construction.
            SearchManager.GetInstance().RegisterEventHandler(new SearchManager.ChangeSearchDataHandler(OnSearchDataChanged));

            Elements = new Element[] { new SearchLayerElement(this) };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSearchLayerList());
            RegisterProgramLockKey();
        }

        ~CompSearchLayer()
        {
            FSLogger.Debug("CompSearchLayer Destructor", "Finalize");
        }

        public override void OnExit()
        {
            FSLogger.Debug("CompSearchLayer OnExit", "OnExit");

            base.OnExit();
            SearchManager.GetInstance().UnregisterEventHandler(new SearchManager.ChangeSearchDataHandler(OnSearchDataChanged));
            UnregisterProgramLockKey();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSearchLayer(parent, instanceId);
        }

        /// <summary>
        /// The reload and update run later on the event queue, not inside the SearchManager
        /// callback. Load runs before UpdateAll so the update follows the new child list.
        /// </summary>
        private void OnSearchDataChanged(SearchManager.EventType eventType)
        {
            FSLogger.Debug("OnSearchDataChanged eventType: " + eventType.ToString(), "OnSearchDataChanged");

            FSEventManager.Send(delegate (FSEventManager.Object o) {
                m_control.Load();
                UpdateAll();
            }, null, FSEventManager.Priority.NORMAL);
        }

        /// <summary>
        /// Subscribes only on ATSC systems that are not KOR. Nine lock keys are watched (the
        /// overall lock, the TV ratings and the movie ratings), all routed to OnUpdateProgramLock.
        /// </summary>
        private void RegisterProgramLockKey()
        {
            if(TVSystemInfo.IsATSC == true && TVSystemInfo.IsKOR == false)
            {
                Vconf.NotifyKeyChanged(ProgramLockKey.PROGRAMLOCK, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.TV_Y, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.TV_Y7, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.TV_G, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.TV_PG, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.TV_14, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.TV_MA, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.MOVIE_RATING, OnUpdateProgramLock);
                Vconf.NotifyKeyChanged(ProgramLockKey.MOVIE_RATING_NR, OnUpdateProgramLock);
            }
        }

        /// <summary>
        /// Uses the same condition and key set as RegisterProgramLockKey, so each subscription made
        /// there is removed here.
        /// </summary>
        private void UnregisterProgramLockKey()
        {
            if (TVSystemInfo.IsATSC == true && TVSystemInfo.IsKOR == false)
            {
                Vconf.IgnoreKeyChanged(ProgramLockKey.PROGRAMLOCK, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.TV_Y, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.TV_Y7, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.TV_G, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.TV_PG, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.TV_14, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.TV_MA, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.MOVIE_RATING, OnUpdateProgramLock);
                Vconf.IgnoreKeyChanged(ProgramLockKey.MOVIE_RATING_NR, OnUpdateProgramLock);
            }
        }

        /// <summary>
        /// Ignores the node and user data arguments. Any change to a watched key refreshes the
        /// whole layer.
        /// </summary>
        private void OnUpdateProgramLock(nint node, nint userData)
        {
            UpdateAll();
        }
    }

    /// <summary>
    /// Maps search data, in list order, to child ids of CompSearchRecent. With two entries whose
    /// instance ids are "a" and "b", items holds two ids built from CompSearchRecent.CLASS_ID with
    /// "a" and "b". A null or empty list leaves items null, and true is still returned.
    /// </summary>
    public sealed class CompSearchLayerList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = null;

            global::System.Collections.Generic.List<SearchData> searchDataList = SearchManager.GetInstance().SearchDataList();

            if (searchDataList != null && searchDataList.Count > 0)
            {
                FSLogger.Debug("CompSearchLayerList searchDataList.Count: " + searchDataList.Count.ToString(), "GetItems");

                items = new string[searchDataList.Count];

                for (int i = 0; i < searchDataList.Count; ++i)
                {
                    items[i] = Component.ComponentID(CompSearchRecent.CLASS_ID, searchDataList[i].instanceId);

                    FSLogger.Debug("Index: " + i.ToString() + " /instanceId: " + searchDataList[i].instanceId, "GetItems");
                    FSLogger.Debug("URL: " + searchDataList[i].poster, "GetItems");
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Layer UI comes from the recent-preview resource with a fixed second argument of 0. The
    /// launcher, by contrast, passes the first-screen mode.
    /// </summary>
    sealed class SearchLayerElement : Element
    {
        public SearchLayerElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = Resource.Data(Resource.UIType.RecentPreviewLayer, 0);
        }
    }
}

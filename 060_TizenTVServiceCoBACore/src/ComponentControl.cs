/*
 * Keeps a component's child components in step with the ID list its ComponentCache returns. Load
 * and LoadAndUpdateAsync read the IDs, remove children whose IDs are gone, allocate missing ones
 * through ComponentManager (falling back to a CompDummy), refresh existing ones, and reorder
 * listComponent and its nodes to match the ID order. When there are no children yet,
 * RequestCreateSubComponents passes the whole list to the ComponentThreadPool, a new thread or
 * ThreadAlloc. ThreadAlloc can allocate in a parallel task and post the result back as an
 * FSEventManager event, and the adding then happens in the event handler. A counter that every
 * AddNewComponent increments lets a throttled add loop stop when another add slips in while it is
 * waiting.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentControl
    {
        /// <summary>
        /// Marks a cache entry that stands for another section. ReplaceSection replaces
        /// "extrasection&amp;abc" with the IDs that section "abc" lists.
        /// </summary>
        const string PREFIX_EXTRA_SECTIONS = "extrasection&";

        protected Component m_component = null;
        /// <summary>
        /// Children managed by this control, in the order last settled by Load or
        /// LoadAndUpdateAsync. Both compare it with a fresh ID list by Component.ID using string
        /// equality.
        /// </summary>
        public List<Component> listComponent = new List<Component>();
        /// <summary>
        /// Incremented by each AddNewComponent. ThreadAllocForMainThread compares the value it got
        /// back against this to notice that another add ran while it was awaiting.
        /// </summary>
        uint ticketToAddNewComponent = 0;

        ComponentCache m_list = null;
        /// <summary>
        /// Node of the parent component, captured once at construction; stays null for a component
        /// without a parent.
        /// </summary>
        object m_parentNode = null;

        /// <summary>
        /// Allocates one component on a dedicated thread through ComponentManager. The caller
        /// collects the result with Wait, which joins that thread.
        /// </summary>
        class AllocComponent
        {
            public Component comp;
            Component parent;
            string id;
            /// <summary>
            /// Runs on the worker thread. If the manager returns null, comp stays null and only an
            /// error is logged.
            /// </summary>
            void MAlloc()
            {
                FSThread.SetName("MAlloc." + id);
                using (new CheckTime("m_Alloc " + id))
                {                
                    comp = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
                    if(comp == null)
                    {
                        FSLogger.Error("            > Can not alloc id : " + id);
                    }                
                }
            }
            Thread th = null;
            /// <summary>
            /// A null parent throws before any thread starts, so every constructed instance has a
            /// started thread for Wait to join.
            /// </summary>
            public AllocComponent(string id, Component parent)
            {
                this.id = id;
                this.parent = parent;
                if(parent == null)
                {
                    throw new Exception("Component is null");
                }

                FSLogger.Debug("Before Wait : " + id);
                th = new Thread(unused => MAlloc());
                th.Start();
            }

            /// <summary>
            /// Blocks until MAlloc finishes. Read comp only after this returns, because it is
            /// written on the other thread.
            /// </summary>
            public void Wait()
            {
                if(parent == null)
                {
                    return;
                }
                th.Join();
                FSLogger.Debug("After Wait : " + comp?.ID);
            }
        }

        public ComponentControl(Component component, ComponentCache list)
        {
            m_component = component;
            m_list = list;
            if(component.Parent != null)
            {
                m_parentNode = component.Parent.Node;
            }
        }

        public void GenerateItem()
        {
            m_component.AddItem();
        }

        /// <summary>
        /// Acts only on children held in listComponent. The child is dropped from the list first
        /// and then told to clear its own children; a component not in the list is ignored.
        /// </summary>
        public void RemoveChild(Component child)
        {
            if (listComponent.Contains(child))
            {
                listComponent.Remove(child);
                child.RemoveChildAll();
            }
        }


        /// <summary>
        /// Picks one of three routes. On the main thread with the pool enabled, the pool receives
        /// the IDs. Otherwise, with useThread a new thread runs ThreadAlloc. Without it,
        /// ThreadAlloc runs in the caller: with sync=false off the main thread, so allocation goes
        /// to a parallel task, but with sync=true on the main thread, so allocation and adding
        /// finish before this returns.
        /// </summary>
        public void RequestCreateSubComponents(string[] ids, bool useThread)
        {
            if (global::System.Threading.Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID() &&
                Singleton<ComponentThreadPool>.GetInstance().Enable())
            {
                FSLogger.Debug("CASE1:" + m_component.ID);
                Singleton<ComponentThreadPool>.GetInstance().AddComponents(m_component, ids);
            }
            else
            {
                if (useThread)
                {
                    FSLogger.Debug("CASE2:" + m_component.ID);
                    if (m_component.ID == "s/source")
                    {
                        FSLogger.Debug("CHECK");
                    }
                    // newThread=true makes the thread name itself. Because sync is false,
                    // allocation moves on to a parallel task and the adds come back as an event.
                    new Thread(unused => ThreadAlloc(ids, false, true)).Start();
                    FSLogger.Debug("DEBUG");
                }
                else
                {
                    FSLogger.Debug("CASE3:" + m_component.ID);
                    if (global::System.Threading.Thread.CurrentThread.ManagedThreadId != BPIFactory.GetInstance().MainThreadID())
                    {
                        ThreadAlloc(ids, false);
                    }
                    else
                    {
                        ThreadAlloc(ids, true);
                    }
                }
            }
        }

        /// <summary>
        /// Works on a copy so that m_component.RemoveChild can run for each child without iterating
        /// listComponent itself. The final Clear empties the list whatever those calls left in it.
        /// </summary>
        private void RemoveAllChildComponents()
        {
            if (listComponent.Count > 0)
            {
                FSLogger.Debug("Remove All Component");
                List<Component> list = new List<Component>();
                foreach (var component in listComponent)
                {
                    list.Add(component);
                }

                foreach (var component in list)
                {
                    FSLogger.Debug("Remove Child:" + component.ID);
                    m_component.RemoveChild(component);
                }
                listComponent.Clear();
            }
        }

        /// <summary>
        /// Expands each prefixed ID, in place, into the cache list of the named section; plain IDs
        /// pass through in order. The section is looked up first in AppListManager (first match),
        /// then created through ComponentManager under this component's parent; if neither yields
        /// one, the entry is dropped. Example: ["a","extrasection&amp;s"] with s listing ["x","y"]
        /// becomes ["a","x","y"].
        /// </summary>
        private void ReplaceSection(ref string[] ids)
        {
            List<string> idList = new List<string>();
            foreach (var id in ids)
            {
                if (id.StartsWith(PREFIX_EXTRA_SECTIONS))
                {
                    string sectionId = id.Remove(0, PREFIX_EXTRA_SECTIONS.Length);

                    Component extraSection = null;
                    List<Component> listComp = new List<Component>();
                    AppListManager.GetInstance().GetComponents(sectionId, ref listComp);
                    extraSection = listComp.FirstOrDefault();

                    if (extraSection == null)
                    {
                        extraSection = Singleton<ComponentManager>.GetInstance().Instance(sectionId, m_component.Parent);
                        if (extraSection == null)
                        {
                            FSLogger.Error(sectionId + " not found");
                            continue;
                        }
                    }

                    // A null list means the prefixed entry contributes no IDs; it is only logged.
                    List<string> subsectionIds = extraSection.CacheList();
                    if (subsectionIds != null)
                    {
                        foreach (var subsectionId in subsectionIds)
                        {
                            idList.Add(subsectionId);
                            FSLogger.Debug("  Extra Section : [" + sectionId + "] ==>> [" + subsectionId + "]");
                        }
                    }
                    else
                    {
                        FSLogger.Error("  [" + sectionId + "] has No CacheList!");
                    }
                }
                else
                {
                    idList.Add(id);
                }
            }
            ids = idList.ToArray();
        }


        /// <summary>
        /// Hook called by AddNewComponent when notify is true, after the child joins listComponent
        /// and before its Run. The base version does nothing.
        /// </summary>
        public virtual void OnAddComponent(Component comp)
        {
        }

        /// <summary>
        /// Removes through m_component.RemoveChild every child whose ID is absent from ids, walking
        /// the collected children in reverse. ids itself is left unchanged.
        /// </summary>
        private void OrganizeRemovedComponents(ref string[] ids)
        {
            List<Component> removeComponents = new List<Component>();
            foreach (var comp in listComponent)
            {

                bool exist = false;
                foreach (var id in ids)
                {
                    if (comp.ID.Equals(id))
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    FSLogger.Debug("          remove");
                    removeComponents.Add(comp);
                }
            }

            // A failure while removing is logged and rethrown, so Load stops before any IDs are
            // added.
            try
            {
                for (int i = removeComponents.Count - 1; i >= 0; i--)
                {
                    FSLogger.Debug("          remove -> List idx :" + i.ToString());
                    this.m_component.RemoveChild(removeComponents[i]);
                }
                removeComponents.Clear();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }
            foreach (var com in listComponent)
            {
                FSLogger.Debug("QQQQQ1 : " + com.ID);
            }
        }

        /// <summary>
        /// For each ID, a child is allocated and appended if none has that ID; otherwise
        /// ReloadChild is posted through FSEventManager rather than run inline. A null allocation
        /// skips that ID. New children land at the end, so Load reorders afterwards.
        /// </summary>
        private void OrganizeAddComponents(ref string[] ids)
        {
            foreach (var id in ids)
            {
                Component comp = listComponent.Find(item => item.ID.Equals(id));
                if (comp == null)
                {
                    comp = Alloc(id, m_component);
                    if (comp == null)
                    {
                        FSLogger.Error("            > Can not alloc id : " + id);
                        continue;
                    }

                    FSLogger.Debug("                  new : " + id);
                    AddNewComponent(comp, true);
                }
                else
                {
                    FSLogger.Debug("               ReloadChild : " + id);
                    FSEventManager.Send(o => { comp.ReloadChild(); }, null);
                }
            }
        }

        /// <summary>
        /// Runs the same diff as Load, with these differences: extra sections are not expanded,
        /// existing children reload through their own control's LoadAndUpdateAsync, and every
        /// listed child gets UpdateElements and UpdateItem. The loop also yields with a 500 ms
        /// delay when a batch runs long. Being async void, it cannot be awaited, and everything
        /// after the first await runs as a continuation. With no current children, all IDs are
        /// allocated and added without throttling.
        /// </summary>
        public async void LoadAndUpdateAsync()
        {
            using (new CheckTime(string.Format("LoadAndUpdateAsync ID:{0} Count:{1}", m_component.ID, listComponent.Count)))
            {
                string[] ids = null;
                int delayCount = 0;
                if (!m_list.GetItems(out ids) || ids == null)
                {
                    FSLogger.Debug("no item");
                    RemoveAllChildComponents();
                    return;
                }
                FSLogger.Debug(string.Format("GetItem:ids:{0}, {1}", m_component.ID, ids.Length));

                if (listComponent.Count > 0)
                {
                    List<Component> removeComponentList = new List<Component>();
                    foreach (var comp in listComponent)
                    {
                        bool exist = false;
                        foreach (var id in ids)
                        {
                            if (comp.ID.Equals(id))
                            {
                                exist = true;
                                break;
                            }
                        }

                        if (!exist)
                        {
                            FSLogger.Debug("          remove");
                            removeComponentList.Add(comp);
                        }
                    }

                    try
                    {
                        for (int i = removeComponentList.Count - 1; i >= 0; i--)
                        {
                            FSLogger.Debug("          remove -> List idx :" + i.ToString());
                            this.m_component.RemoveChild(removeComponentList[i]);
                        }
                        removeComponentList.Clear();
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        throw e;
                    }

                    int prevcount = listComponent.Count();
                    long startTime = FSLogger.CurrentTime();
                    foreach (var id in ids)
                    {
                        Component comp = listComponent.Find(item => item.ID.Equals(id));
                        if (comp == null)
                        {
                            comp = Alloc(id, m_component);
                            if (comp == null)
                            {
                                FSLogger.Error("            > Can not alloc id : " + id);
                                continue;
                            }

                            FSLogger.Debug("                  new : " + id);
                            AddNewComponent(comp, true);
                        }
                        else
                        {
                            FSLogger.Debug("               ReloadChild : " + id);
                            // The nested reload is started but not awaited, so it can overlap with
                            // this loop.
                            comp.m_control?.LoadAndUpdateAsync();
                        }
                        comp.UpdateElements();
                        comp.UpdateItem();

                        long currentTime = FSLogger.CurrentTime();
                        FSLogger.Debug(string.Format("[{0}] currentTime: {1}, startTime: {2} [{3}] ", m_component.ID, currentTime, startTime, id));
                        // Budget per batch in FSLogger.CurrentTime units: 100,000 before the first
                        // delay and 50,000 after any delay. Example: at delayCount 0, once 100,000
                        // units have passed the loop waits 500 ms and sets delayCount to 1; later
                        // batches then yield after 50,000.
                        long allocPeriod = (long)50 * 1000;
                        if(delayCount == 0)
                        {
                            allocPeriod = (long)100 * 1000;
                        }

                        if (currentTime - startTime >= allocPeriod)
                        {

                            FSLogger.Debug("Execute await Task.Delay(500) - [" + m_component.ID + "|" + id + "]");
                            delayCount++;
                            await Task.Delay(500);
                            startTime = FSLogger.CurrentTime();
                        }
                    }
                    // prevcount is counted after the removals and before the adds. If every old
                    // child was removed, the new ones were already appended in ID order and no
                    // reorder is needed.
                    if (prevcount > 0)
                    {
                        // OrderBy is a stable sort by each child's index in ids; an ID missing
                        // from ids gets -1 and sorts first. Each adjacent pair of nodes then goes
                        // to MoveItem, front to back. Example: ids ["b","a","c"] and list [a,b,c]
                        // give [b,a,c], then MoveItem(b,a) and MoveItem(a,c).
                        listComponent = ((IEnumerable<Component>)listComponent).OrderBy(
                            component => Array.FindIndex(ids, id => component.ID.Equals(id))).ToList();
                        for (int i = 0; i < listComponent.Count - 1; i++)
                        {
                            BPIFactory.GetInstance().MoveItem(null, listComponent[i].Node, listComponent[i + 1].Node);
                        }
                    }
                }
                else
                {
                    foreach (var id in ids)
                    {
                        Component comp = Alloc(id, m_component);
                        if (comp == null)
                        {
                            FSLogger.Error("            > Can not alloc id : " + id);
                            continue;
                        }

                        FSLogger.Debug("                  new : " + id);
                        AddNewComponent(comp, true);
                    }
                }
            }// using
        }
        /// <summary>
        /// Returns false when there is no cache, or when the cache yields no IDs (the children are
        /// cleared in that case); otherwise returns true. With no children, a syncCount of 0 or
        /// less delegates to RequestCreateSubComponents; a positive value allocates inline and
        /// passes syncCount − 1 to each child's Run, so Load(2) runs children with 1.
        /// </summary>
        public virtual bool Load(int syncCount = 0)
        {
            if (m_list == null)
            {
                return false;
            }


            using (new CheckTime(string.Format("ComponentControl::Load:{0}, syncCount:{1}, listComp.Count:{2}", m_component.ID, syncCount, listComponent.Count)))
            {
                string[] ids = null;
                if (!m_list.GetItems(out ids) || ids == null)
                {
                    RemoveAllChildComponents();
                    return false;
                }
                FSLogger.Debug(string.Format("GetItem:ids:{0}, {1}", m_component.ID, ids.Length));

                ReplaceSection(ref ids);

                if (listComponent.Count == 0)
                {
                    if (syncCount <= 0)
                    {
                        RequestCreateSubComponents(ids, false);
                    }
                    else
                    {
                        foreach (var id in ids)
                        {
                            FSLogger.Debug("Load " + (m_component.Parent != null ? m_component.Parent.ID : "NULL") + " -> " + id);
                            Component comp = Alloc(id, m_component);
                            if (comp == null)
                            {
                                FSLogger.Error("            > Can not alloc id : " + id);
                                continue;
                            }
                            AddNewComponent(comp, true, syncCount - 1);
                        }
                    }
                }
                else
                {
                    OrganizeRemovedComponents(ref ids);
                    int prevcount = listComponent.Count();
                    OrganizeAddComponents(ref ids);

                    // Reconciles any remaining mismatch between the ID count and the child count
                    // after removing and adding.
                    CheckVarification(ref ids);

                    if (prevcount > 0)
                    {
                        foreach (var com in listComponent)
                        {
                            FSLogger.Debug("QQQQQ2 : " + com.ID);
                        }
                        listComponent = ((IEnumerable<Component>)listComponent).OrderBy(
                            component => Array.FindIndex(ids, id => component.ID.Equals(id))).ToList();
                        for (int i = 0; i < listComponent.Count - 1; i++)
                        {
                            BPIFactory.GetInstance().MoveItem(null, listComponent[i].Node, listComponent[i + 1].Node);
                        }

                        foreach (var com in listComponent)
                        {
                            FSLogger.Debug("QQQQQ3 : " + com.ID);
                        }
                    }
                }
                return true;
            }// using
        }

        /// <summary>
        /// An ID the manager cannot build still gets a placeholder: a CompDummy made from the class
        /// and instance parts that SeperateComponentID splits out. The dummy is parented to
        /// m_component, whatever parent was passed in.
        /// </summary>
        protected virtual Component Alloc(string id, Component parent)
        {
            Component comp = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
            if (comp == null)
            {
                FSLogger.Info("Create Dummy Component for " + id);
                Component.SeperateComponentID(id, out string classId, out string instanceId);
                comp = new CompDummy(m_component, classId, instanceId);
            }
            return comp;
        }

        /// <summary>
        /// Returns the cache's IDs as a new list, or null when there is no cache, GetItems fails or
        /// it yields null.
        /// </summary>
        internal List<string> CacheList()
        {
            if (m_list == null)
            {
                FSLogger.Debug("m_list is null");
                return null;
            }

            string[] ids = null;
            if (!m_list.GetItems(out ids))
            {
                FSLogger.Debug("GetItems return false");
                return null;
            }

            if (ids != null)
            {
                return ids.ToList();
            }
            return null;
        }

        /// <summary>
        /// Appends each allocated component to list in ID order and skips failures. It never
        /// touches listComponent and runs on whichever thread calls it.
        /// </summary>
        private void Alloc(string[] ids, List<Component> list)
        {
            using(new CheckTime("ThreadAlloc Child Component:"+ m_component.ID))
            {
                foreach (var id in ids)
                {
                    FSLogger.Debug("Load " + (m_component.Parent != null ? m_component.Parent.ID : "NULL") + " -> " + id);
                    Component comp = null;
                    comp = Alloc(id, m_component);

                    if (comp == null)
                    {
                        FSLogger.Error("            > Can not alloc id : " + id);
                        continue;
                    }
                    list.Add(comp);
                }
            }

        }

        /// <summary>
        /// With sync=false, allocation runs in an FSParallelThread task and the filled list is
        /// posted to CbThreadAllocForMainThread, at HIGH priority when PriorityLoad is set and LOW
        /// otherwise. With sync=true, allocation and adding run inline. The method contains no
        /// await, so it runs to completion before returning.
        /// </summary>
        private async void ThreadAlloc(string[] ids, bool sync = false, bool newThread = false)
        {
            if (newThread)
            {
                FSThread.SetName("ThAlloc." + m_component.ID);
            }
            List<Component> list = new List<Component>();
            using (new CheckTime(string.Format("ThreadAlloc {0}, sync:{1}", m_component.ID, sync)))
            {
                if (!sync)
                {
                    FSParallelThread.Task(o =>
                    {
                        Alloc(ids, list);

                        FSEventManager.Priority priority = FSEventManager.Priority.LOW;
                        if (m_component.PriorityLoad)
                        {
                            priority = FSEventManager.Priority.HIGH;
                        }
                        FSEventManager.Send(CbThreadAllocForMainThread, new FSEventManager.Object(this, new object[] { list }), priority);
                        return null;
                    });
                }
                else
                {
                    Alloc(ids, list);
                    CbThreadAllocForMainThread(new FSEventManager.Object(this, new object[] { list }));
                }
            }
        }
        /// <summary>
        /// Unpacks the event: userdata is the owning control and param[0] is the allocated list.
        /// </summary>
        private static void CbThreadAllocForMainThread(FSEventManager.Object obj)
        {
            ComponentControl c = (ComponentControl)obj.userdata;
            List<Component> list = (List<Component>)((object[])obj.param)[0];

            using (new CheckTime("CbThreadAllocForMainThread:" + c.m_component.ID))
            {
                c.ThreadAllocForMainThread(list);
            }
        }

        /// <summary>
        /// Adds the allocated components one by one and returns at once if children already exist.
        /// After each add it yields with Task.Delay(1) once the budget is spent: 100,000 units, or
        /// 50,000 on Tizen Lite. It also yields before an add when focus moved within the last
        /// 300,000 units (5*60*1000). It stops early on a ticket mismatch or when the list has been
        /// emptied meanwhile.
        /// </summary>
        private async void ThreadAllocForMainThread(List<Component> list)
        {
            long startTime = FSLogger.CurrentTime();
            long allocPeriod = (long)100 * 1000;
            if (FSSystemProperty.IsTizenLite)
            {
                allocPeriod = (long)50 * 1000;
            }

            using (new CheckTime(string.Format("ThreadAllocForMainThread {0}, cur_cnt:{1}, new_cnt:{2}", m_component.ID, listComponent.Count, list.Count)))
            {
                if (listComponent.Count > 0)
                {
                    return;
                }

                uint ticket = 0;
                foreach (var comp in list)
                {
                    FSLogger.Debug("listComp: " + comp.ID);

                    long currentTime = FSLogger.CurrentTime();
                    long focusFrom = currentTime - Component.LastFocuseTime;
                    FSLogger.Debug(string.Format("currentTime: {0}, lastFocus: {1}, focusFrom: {2}", currentTime, Component.LastFocuseTime, focusFrom));
                    if (focusFrom < 5 * 60 * 1000)
                    {
                        FSLogger.Debug("Execute await Task.Delay(1) - [" + m_component.ID + "|" + comp.ID + "] : Focus Moving");
                        await Task.Delay(1);
                    }

                    ticket = AddNewComponent(comp, true);

                    currentTime = FSLogger.CurrentTime();
                    FSLogger.Debug(string.Format("currentTime: {0}, startTime: {1}, endTime : {2}", currentTime, startTime, startTime + allocPeriod));
                    if (currentTime - startTime >= allocPeriod)
                    {
                        FSLogger.Debug("Execute await Task.Delay(1) - [" + m_component.ID + "|" + comp.ID + "]");
                        await Task.Delay(1);
                        startTime = FSLogger.CurrentTime();
                    }
                    // ticket is the counter value right after this add. A different value means
                    // another AddNewComponent, such as one from Load, ran during the delay that
                    // followed, so this stale batch stops.
                    if (ticket != ticketToAddNewComponent)
                    {
                        FSLogger.Error(string.Format("Ticket was chagned by Load({0})... [{1}:{2}]", m_component.ID, ticket, ticketToAddNewComponent));
                        break;
                    }

                    // An empty list here means the children were removed while this loop was
                    // waiting, so adding stops.
                    if (listComponent.Count == 0)
                    {
                        break;
                    }
                }
            }// using
        }

        /// <summary>
        /// Order matters: the child joins listComponent, the counter advances, the hook runs if
        /// notify is set, and then comp.Run(syncCount). The returned ticket is the counter value
        /// after this add.
        /// </summary>
        uint AddNewComponent(Component comp, bool notify = false, int syncCount = 0)
        {
            listComponent.Add(comp);
            uint ticket = ++ticketToAddNewComponent;
            if (notify)
            {
                OnAddComponent(comp);
            }
            comp.Run(syncCount);
            
            return ticket;
        }

        /// <summary>
        /// Acts only when the ID count and child count differ. With more children than IDs, it
        /// copies the list, strikes out the first child matching each ID, and removes the
        /// leftovers. For example, ids ["a"] with two children named a removes the second one. With
        /// fewer children, it only logs an exception and does not throw.
        /// </summary>
        private void CheckVarification(ref string[] ids)
        {
            if (ids.Length != listComponent.Count)
            {
                foreach (var id in ids)
                {
                    FSLogger.Debug("  ID1:" + id);
                }
                foreach (var comp in listComponent)
                {
                    FSLogger.Debug("  ID2:" + comp.ID);
                }

                if (ids.Length < listComponent.Count)
                {
                    List<Component> remarkComps = new List<Component>();
                    foreach (var comp in listComponent)
                    {
                          remarkComps.Add(comp);
                    }

                    foreach (var id in ids)
                    {
                        int idx = remarkComps.FindIndex(item => item.ID == id);
                        if (idx >= 0)
                        {
                            remarkComps.RemoveAt(idx);
                        }
                    }

                    foreach (var comp in remarkComps)
                    {
                        FSLogger.Debug( " RemoveComponent:" + comp.ID);
                        this.m_component.RemoveChild(comp);
                    }
                }
                else if(ids.Length == listComponent.Count)
                {
                    FSLogger.Error("If you look at this log, please check which component has been removed.");
                }
                else
                {
                    Exception e = new Exception(String.Format("Mismatch {0} vs. {1}", ids.Length, listComponent.Count));
                    FSLogger.Exception(e);
                }
            }
        }
    }

}//namespace

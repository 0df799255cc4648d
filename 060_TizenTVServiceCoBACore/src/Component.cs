/*
 * Builds a tree of UI components and mirrors it into GUI nodes created through BPIFactory. Each
 * component links to its Parent and keeps its children in a ComponentControl (m_control). Run
 * refreshes a component's elements, creates its node by appending or by inserting after a sibling,
 * then lets m_control load the children. Most node operations ask the ComponentObserver singleton
 * first and report to it afterwards. Static fields shared by all components switch element updates
 * to one thread per component and keep the highest-priority component that asks for focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.TV.ContextAware;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Derives from Entity, whose show, hide, focus and selection handlers are overridden below to
    /// add logging and bookkeeping.
    /// </summary>
    public abstract class Component : Entity
    {
        /// <summary>
        /// Starts at -1; OnFocused begins refreshing it only after the Vdb Idle flag has been seen
        /// as 1, and from then on refreshes it on every focus.
        /// </summary>
        internal static long       LastFocuseTime = -1;
        /// <summary>
        /// While null, UpdateElements updates elements on the calling thread; once set, each call
        /// starts a worker thread and adds it here under a lock on this list.
        /// </summary>
        internal static List<Thread> listThread = null;
        /// <summary>
        /// Collects components that took the threaded path in UpdateElements; this list instance is
        /// also the lock guarding focusComponent and minPriority.
        /// </summary>
        internal static List<Component> listUpdateComponent = null;
        /// <summary>
        /// Set by update threads to the component whose WantToFocus reported the largest priority
        /// so far; a priority must be strictly greater than minPriority, so with minPriority at 0 a
        /// priority of 0 never wins, and ties keep the earlier thread's choice.
        /// </summary>
        internal static Component focusComponent = null;
        internal static int minPriority = 0;
        /// <summary>
        /// Incremented under updateCountLock before a worker thread is created, and decremented as
        /// soon as that thread starts running, not when it finishes its updates.
        /// </summary>
        internal static int updateCount = 0;
        internal static object updateCountLock = new object();
        /// <summary>
        /// GUI node returned by BPIFactory; stays null until AddItem or InsertItem runs, and
        /// UpdateItem, SetFocus, IsVisible and ReloadChild all act on it.
        /// </summary>
        public object Node { get; protected set; } = null;
        public Component Parent { get; protected set; } = null;
        public SubMenu MenuOption { get; protected set; } = SubMenu.MoveAndRemove;
        public Status status = Status.Normal;
        /// <summary>
        /// Holds the children; null marks a leaf, which Run handles by creating only its own node
        /// and skipping child loading.
        /// </summary>
        protected internal ComponentControl m_control = null;
        /// <summary>
        /// When false, OnSelected skips writing the launched-app record for perf_bot.
        /// </summary>
        protected bool LaunchAppOnSelect = true;

        public enum Status
        {
            Normal,
            WaitingForUserResponse
        }

        public enum SubMenu
        {
            None, Move, MoveAndRemove, Remove
        };

        /// <summary>
        /// Opaque value stored by SetUserData and read back by subclasses through UserData().
        /// </summary>
        private object userdata = null;

        //AddChild flag
        private bool flagInsert = false;
        /// <summary>
        /// Together with flagInsert, set only for the duration of Run(Component), so Run(int)
        /// inserts this component's node after prevComponent's node instead of appending it.
        /// </summary>
        private Component prevComponent = null;
        public bool PriorityLoad = false;

        /////////////////////////////////
        // for perf_bot
        private class PerfJson
        {
            /// <summary>
            /// Serialized by JsonPerf into the perf config keys; position holds "index / count" as
            /// built from PositionIndex.
            /// </summary>
            public string id;
            public string title;
            public string position;
        }

        /// <summary>
        /// Only links the parent and IDs; no GUI node exists until Run, AddItem or InsertItem.
        /// </summary>
        protected Component(Component parent, string classId, string instanceId)
        {
            //Constructs child components.
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        /// <summary>
        /// Subclasses return true and set priority to compete for focus; only the threaded path of
        /// UpdateElements asks, and the largest priority above minPriority becomes focusComponent.
        /// </summary>
        public virtual bool WantToFocus(ref int priority)
        {
            return false;
        }

        public enum Preloading
        {
            Unknown,
            No,
            Always,
            Selected
        };

        public virtual Preloading WantToPreload()
        {
            return Preloading.No;
        }

        public void SetStatus(Component.Status status)
        {
            this.status = status;
        }

        public Component.Status GetStatus()
        {
            return this.status;
        }

        public virtual void SetUserData(object userdata)
        {
            this.userdata = userdata;
        }

        protected object UserData()
        {
            return userdata;
        }

        public virtual bool WantToMaintainLastFocus()
        {
            return false;
        }

        /// <summary>
        /// Each of these info getters returns the string "n" unless a subclass overrides it.
        /// </summary>
        public virtual string ContentType()
        {
            return "n";
        }

        public virtual string ContentInfo()
        {
            return "n";
        }
        public virtual string AcceleratorSectionInfo()
        {
            return "n";
        }

        public virtual string AcceleratorType()
        {
            return "n";
        }

        public virtual string AcceleratorInfo()
        {
            return "n";
        }

        /// <summary>
        /// Reports a count only when the parent's ClassID is the app-layer or system-layer base. It
        /// sums VisibleChildCount over each visible child of this component, so children with 2 and
        /// 3 visible items plus a hidden one give 5. In every other case the count stays 0.
        /// </summary>
        public void AcceleratorTileCount(out int acceleratorTileCount)
        {
            // To display the number of Accelerator Tiles
            acceleratorTileCount = 0;

            if (Parent != null)
            {
                FSLogger.Debug("CurrentID:" + ID + ", ParentID:" + Parent.ID + "/" + Parent.ClassID,
                    "AcceleratorTileCount", "", 0);
                if (Parent.ClassID == ComponentAppLayerBase.CLASS_ID ||
                    Parent.ClassID == ComponentSystemLayerBase.CLASS_ID)
                {
                    if (m_control?.listComponent != null)
                    {
                        foreach (Component appLayer in m_control.listComponent)
                        {
                            if (appLayer.Visible)
                            {
                                acceleratorTileCount = acceleratorTileCount + appLayer.VisibleChildCount(); // Get the number of app in app layer
                            }
                        }
                    }
                    FSLogger.Debug("COUNT : " + acceleratorTileCount.ToString(), "AcceleratorTileCount", "", 0);
                }
            }
        }

        /// <summary>
        /// Requires three ancestor levels with the great-grandparent being the app-layer or
        /// system-layer base; otherwise the result is -1.
        /// </summary>
        public void GetAcceleratorTilePositionIndex(out int positionIndex)
        {
            if ((Parent == null) || (Parent.Parent == null) || (Parent.Parent.Parent == null) ||
                (Parent.Parent.Parent == null))
            {
                positionIndex = -1;
                FSLogger.Error("It is not acclerator: " + ID, "GetAcceleratorTilePositionIndex", "", 0);
            }
            else
            {
                int acceleratorTileCount = 0;

                if (Parent.Parent.Parent?.ClassID == ComponentAppLayerBase.CLASS_ID ||
                    Parent.Parent.Parent.ClassID == ComponentSystemLayerBase.CLASS_ID)
                {

                    if (Parent.Parent.m_control?.listComponent == null)
                    {
                        positionIndex = -1;
                        FSLogger.Debug("Laucher's m_control is null", "GetAcceleratorTilePositionIndex", "", 0);
                        return;
                    }
                    // Walks the grandparent's visible layers in order, adding each layer's visible
                    // item count until the layer holding this component is reached. Position is
                    // called without checkVisible, so hidden items ahead of this one in its own
                    // layer still count. Example: a first layer with 4 visible items and this
                    // component at index 1 of the second layer gives 5.
                    foreach (Component appLayer in Parent.Parent.m_control.listComponent)
                    {
                        if (appLayer.Visible == false)
                            continue;
                        // desired tile index of PositionIndex
                        int pos = appLayer.Position(this);
                        if (pos != -1)
                        {
                            positionIndex = pos + acceleratorTileCount;
                            FSLogger.Debug("positionIndex: " + positionIndex.ToString() + " /acceleratorTileCount: " +
                                                      acceleratorTileCount.ToString(), "GetAcceleratorTilePositionIndex", "", 0);
                            return;
                        }

                        acceleratorTileCount += appLayer.VisibleChildCount(); // Get the number of app in app layer
                    }
                }
                positionIndex = -1;
                FSLogger.Debug("Does not found: " + ID, "GetAcceleratorTilePositionIndex", "", 0);
            }
        }

        /// <summary>
        /// Counts visible items across all layers under the grandparent: positionIndex is how many
        /// visible items come before this one, positionId is the last of them, and count is the
        /// total visible, this one included if visible. Example: layers [a visible, b hidden] and
        /// [this visible, c visible] give positionIndex 1, positionId "a", count 3.
        /// </summary>
        public bool PositionIndex(ref int positionIndex, ref string positionId, ref int count)
        {
            positionIndex = 0; //Invalid Value
            positionId = ""; //Invalid Value
            int flagAfter = 0;
            FSLogger.Debug("CurrentID:" + ID + ", ParentID:" + Parent?.ID + "/" + Parent?.ClassID, "PositionIndex",
                "", 0);
            // Without a grandparent nothing is counted, count keeps the caller's value and false
            // is returned; with one, true is returned even if this component is never met, and
            // then positionIndex equals count.
            if (Parent != null && Parent.Parent != null)
            {
                count = 0;
                if (Parent.Parent?.m_control?.listComponent != null)
                {
                    foreach (Component a_layer in Parent.Parent.m_control.listComponent)
                    {
                        FSLogger.Debug("LAYER ID:" + a_layer.ID, "PositionIndex", "", 0);
                        foreach (Component apps in a_layer.m_control.listComponent)
                        {
                            FSLogger.Debug("    COMP ID:" + apps.ID, "PositionIndex", "", 0);
                            // The flag is raised before the visibility test, so this component
                            // itself never adds to positionIndex.
                            if (apps == this)
                                flagAfter = 1; // After APP
                            if (apps.Visible)
                            {
                                if (flagAfter == 0)
                                {
                                    positionIndex = positionIndex + 1;
                                    positionId = apps.ID;
                                }
                                count = count + 1;
                            }
                        }
                    }
                }

                FSLogger.Debug("Current App/System Index : " + positionIndex.ToString(), "PositionIndex", "", 0);
                return true;
            }

            return false;
        }

        public virtual string VoiceName()
        {
            return null;
        }

        /// <summary>
        /// Produces an indented dump of this subtree: one line per component ID, one line per
        /// element with its index and UIJson, and one more leading space per level of depth.
        /// </summary>
        public string DebugInfo(int depth)
        {
            string indent = new string(' ', depth);
            string info = indent + ID + "\n";
            int elementIndex = 0;

            if (Elements != null)
            {
                foreach (BPI.Element element in Elements)
                {
                    info += indent + ">" + elementIndex.ToString() + ":" + element.UIJson + "\n";
                    elementIndex++;
                }
            }

            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    info += child.DebugInfo(depth + 1);
                }
            }

            return info;
        }

        [Obsolete("Deprecated API, Please do not use AppList", true)]
        public virtual string[] AppList()
        {
            return Components().ToArray();
        }

        /// <summary>
        /// Marked obsolete as an error, so callers cannot compile against it. The body logs and
        /// sleeps in 100 ms steps until FSLogger.CurrentTime has advanced by 1000000, then gathers
        /// the child IDs.
        /// </summary>
        [Obsolete("Deprecated API, Please do not use Components", true)]
        public virtual List<string> Components()
        {
            long startTime = FSLogger.CurrentTime();
            while (FSLogger.CurrentTime() - startTime < 1000000)
            {
                FSLogger.Debug("Deprecated API...", "Components", "", 0);
                Thread.Sleep(100);
            }

            List<string> ids = new List<string>();
            foreach (Component child in ChildAll())
            {
                ids.Add(child.ID);
            }

            return ids;
        }

        /// <summary>
        /// Depth-first search by ID over this subtree, testing this component before its children.
        /// Without a list it stops at the first match and returns true; with a list it appends
        /// matches until the list holds max items. depth limits recursion, so depth 0 tests only
        /// this component.
        /// </summary>
        internal bool GetComponents(string id, List<Component> list, int max, int depth)
        {
            bool found = false;
            if (this.ID == id)
            {
                if (list != null)
                {
                    list.Add(this);
                }
                found = true;
            }

            if (list == null)
            {
                if (found == true)
                    return true;
            }
            else
            {
                // A list that already holds max items, even before the search began, ends the
                // search here.
                if (list.Count >= max) return found;
            }

            if (depth <= 0) return found;

            // found child component
            if (m_control?.listComponent != null)
            {
                foreach (Component comp in m_control.listComponent)
                {
                    // OR-ing keeps found true once any branch has matched.
                    found |= comp.GetComponents(id, list, max, depth - 1);
                    if (list == null)
                    {
                        if (found == true) break;
                    }
                    else
                    {
                        if (list.Count >= max)
                            break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Passes 9999 as the depth, so the search reaches every level of any tree shallower than
        /// that.
        /// </summary>
        public bool GetComponents(string id, List<Component> list = null, int max = 9999)
        {
            return GetComponents(id, list, max, 9999);
        }

        public object AddItem()
        {
            // A true result from the observer means the add is skipped and null is returned
            // without touching Node.
            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.AddItem, this))
                return null;

            using (new CheckTime("AddItem ID:" + this.ID))
            {
                if (Parent == null)
                {
                    // A component without a parent gets a root node.
                    Node = BPIFactory.GetInstance().AddItem(null, this);
                }
                else
                {
                    Node = BPIFactory.GetInstance().AddItem(Parent.Node, this);
                }

                // Indents the log line by four spaces per ancestor.
                string space = new string(' ', Depth() * 4);

                FSLogger.Debug("AddItem : " + space + this.ID + ",      Parent " + ((Parent?.Node != null) ? "exist" : "null"), "AddItem", "", 0);
                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.AddItem, this);
                return Node;
            }
        }

        /// <summary>
        /// Inserts this component's node after previous's node under the parent's node. A null
        /// previous passes a null sibling node to BPIFactory, and a root component is added the
        /// same way as in AddItem.
        /// </summary>
        public object InsertItem(Component previous)
        {
            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.InsertItem, this))
                return null;
            if (Parent == null)
            {
                Node = BPIFactory.GetInstance().AddItem(null, this);
            }
            else
            {
                Node = BPIFactory.GetInstance().InsertItem(Parent.Node, previous?.Node, this);
            }

            string space = new string(' ', Depth() * 4);

            FSLogger.Debug("InsItem : " + space + this.ID, "InsertItem", "", 0);
            Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.InsertItem, this);
            return Node;
        }

        /// <summary>
        /// Returns comp only if it is a direct child, compared by reference; otherwise null, and
        /// null also when there are no children.
        /// </summary>
        public Component Child(Component comp)
        {
            return m_control?.listComponent?.Find(item => item == comp);
        }

        /// <summary>
        /// Returns the first direct child with the given ID, or null.
        /// </summary>
        public Component Child(string id)
        {
            return m_control?.listComponent?.Find(item => item.ID == id);
        }

        /// <summary>
        /// Returns m_control's own child list rather than a copy, so callers' changes affect it;
        /// null for a leaf.
        /// </summary>
        public List<Component> ChildAll()
        {
            return m_control?.listComponent;
        }

        public List<string> CacheList()
        {
            return m_control?.CacheList();
        }

        // checkVisible == true, return only the position of current visible children
        // checkVisible == false, return real position of all children
        public int Position(Component comp, bool checkVisible = false)
        {
            // Hidden children before comp are skipped only when checkVisible is true, but a hidden
            // comp is still found and its index returned. Example: children [x hidden, y, comp]
            // give 2 without the check and 1 with it; -1 means comp is not a direct child.
            int index = 0;
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    if (child == comp)
                    {
                        return index;
                    }
                    if (checkVisible == true && child.Visible == false)
                    {
                    }
                    else
                    {
                        index++;
                    }
                }
            }

            return -1;
        }

        public int VisibleChildCount()
        {
            int count = 0;

            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    if (child.Visible == true)
                        count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Refreshes this component's elements and GUI node, then recurses into each child, so a
        /// parent is updated before its children.
        /// </summary>
        public void UpdateAll()
        {
            //Updates UI elements as well as Data
            UpdateElements();
            UpdateItem();
            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    child.UpdateAll();
                }
            }
        }

        public void UpdateItem()
        {
            // The whole update runs inside CheckDeadlock, and the observer may veto it before
            // BPIFactory updates the node.
            using (new CheckDeadlock("UpdateItem : " + this.ID))
            {
                if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.UpdateItem, this))
                    return;

                BPIFactory.GetInstance().UpdateItem(Node, this);
                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.UpdateItem, this);
            }
        }

        public void SetFocus()
        {
            BPIFactory.GetInstance().SetFocus(Node);
            FSLogger.Debug("SetFocus : " + this.ID, "SetFocus", "", 0);
        }

        public bool IsVisible()
        {
            bool visible = BPIFactory.GetInstance().IsVisible(Node);
            FSLogger.Debug("IsVisible : " + this.ID + " = " + visible.ToString(), "IsVisible", "", 0);
            return visible;
        }

        /// <summary>
        /// The child's GUI node is removed before the list entry, so when this component has no
        /// ComponentControl only the node goes away. Any exception is logged and thrown again to
        /// the caller.
        /// </summary>
        public void RemoveChild(Component child)
        {
            try
            {
                BPIFactory.GetInstance().RemoveItem(child.Node);

                if (m_control == null)
                {
                    FSLogger.Debug("this component doesn't have any child!!!" + child.ID, "RemoveChild", "", 0);
                    return;
                }

                m_control.RemoveChild(child);
                FSLogger.Debug("RemoveChild Item : " + child.ID, "RemoveChild", "", 0);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex, "RemoveChild", "", 0);
                throw ex;
            }
        }

        /// <summary>
        /// Each child's GUI node is removed before recursing into that child, so nodes go top down,
        /// and the child list is cleared only after the loop. OnExit and the Exit notification then
        /// follow on every component reached, leaves included.
        /// </summary>
        public void RemoveChildAll()
        {
            FSLogger.Debug("RemoveChildAll Parent : " + ID, "RemoveChildAll", "", 0);

            if (m_control?.listComponent != null)
            {
                foreach (Component child in m_control.listComponent)
                {
                    FSLogger.Debug("RemoveChildAll Item : " + child.ID, "RemoveChildAll", "", 0);
                    BPIFactory.GetInstance().RemoveItem(child.Node);
                    child.RemoveChildAll();
                }

                m_control.listComponent.Clear();
                FSLogger.Debug("RemoveChildAll Item : Done.", "RemoveChildAll", "", 0);
            }

            OnExit();
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Exit, this);
        }

        /// <summary>
        /// Reloads children only once the GUI node exists; before that, the request is logged and
        /// dropped.
        /// </summary>
        public void ReloadChild()
        {
            FSLogger.Debug("Reload Children Components. => " + ID, "ReloadChild", "", 0);
            if (m_control == null)
            {
                FSLogger.Debug("m_control of " + ID + " is null", "ReloadChild", "", 0);
                return;
            }

            if (Node == null)
            {
                FSLogger.Debug("GUI Node isn't created yet. Skip this request.", "ReloadChild", "", 0);
            }
            else
            {
                m_control.Load(0);
            }
        }

        /// <summary>
        /// Joins the two parts with '@': "Apps" and "1" give "Apps@1", which SeperateComponentID
        /// splits back.
        /// </summary>
        public static string ComponentID(string classID, string instanceId)
        {
            return classID + "@" + instanceId;
        }

        public void RequestCreateSubComponents(string[] ids, bool useThread)
        {
            m_control?.RequestCreateSubComponents(ids, useThread);
        }

        /// <summary>
        /// The flags are set around Run(0), so the virtual Run, overrides included, inserts after
        /// prev; they are cleared once it returns.
        /// </summary>
        public void Run(Component prev)
        {
            flagInsert = true;
            prevComponent = prev;
            Run(0);
            prevComponent = null;
            flagInsert = false;
        }

        /// <summary>
        /// Meant for the main thread; a call from another thread is logged as an exception, but the
        /// run still proceeds.
        /// </summary>
        public virtual void Run(int syncCount = 0)
        {
            int mainThreadID = BPIFactory.GetInstance().MainThreadID();
            int currentThreadID = Thread.CurrentThread.ManagedThreadId;

            if (mainThreadID != currentThreadID)
            {
                FSLogger.Exception(new Exception(String.Format("Run() has been called by ThreadID[{0}]  (Main:[{1}])",
                    currentThreadID, mainThreadID)));
            }

            using (CheckTime time = new CheckTime(String.Format("CompRun:{0}, Depth:{1}", ID, Depth())))
            {
                // Elements are refreshed first so the node created below reflects current data.
                UpdateElements();

                if (flagInsert == true)
                {
                    // A leaf creates its node, notifies the observer and returns without loading
                    // children.
                    if (m_control == null)
                    {
                        FSLogger.Debug("m_control is null. leaf comp: " + this, "Run", "", 0);
                        InsertItem(prevComponent);
                        Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, this);
                        return;
                    }
                    else
                    {
                        InsertItem(prevComponent);
                    }

                }
                else
                {
                    if (m_control == null)
                    {
                        FSLogger.Debug("m_control is null. leaf comp: " + this, "Run", "", 0);
                        AddItem();
                        Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, this);
                        return;
                    }
                    else
                    {
                        // For a container in append mode, GenerateItem on m_control takes the
                        // place of AddItem.
                        m_control.GenerateItem();
                    }
                }

                time.Check();
                // Loads the children, passing syncCount through to m_control.
                m_control.Load(syncCount);
            }

            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, this);
        }

        public virtual void OnExit()
        {
        }

        /// <summary>
        /// Builds the path from the root down to this component, joined with '&gt;': root "R",
        /// child "P" and this "C" give "R&gt;P&gt;C".
        /// </summary>
        public string Address()
        {
            Component comp = this;
            string address = null;
            while (comp != null)
            {
                if (address == null)
                {
                    address = comp.ID;
                }
                else
                {
                    address = comp.ID + ">" + address;
                }

                comp = comp.Parent;
            }

            return address;
        }

        /// <summary>
        /// Counts ancestors: a root has depth 0 and its children 1.
        /// </summary>
        public int Depth()
        {
            int depth = 0;
            Component currentNode = Parent;
            while (currentNode != null)
            {
                depth++;
                currentNode = currentNode.Parent;
            }

            return depth;
        }

        /// <summary>
        /// Splits at the first '@', so "cls@a@b" gives "cls" and "a@b"; without '@' the whole ID
        /// becomes the class ID and the instance ID is empty.
        /// </summary>
        public static void SeperateComponentID(string id, out string classID, out string instanceID)
        {
            int find = id.IndexOf('@');
            if (find == -1)
            {
                classID = id;
                instanceID = "";
            }
            else
            {
                classID = id.Substring(0, find);
                instanceID = id.Substring(find + 1);
            }
        }

        public override void OnShow()
        {
            FSLogger.Debug("OnShow:" + ID, "OnShow", "", 0);
        }

        public override void OnHide()
        {
            FSLogger.Debug("OnHide:" + ID, "OnHide", "", 0);
        }

        public override void OnFocused(Element element)
        {
            using (new CheckTime("OnFocused:" + ID))
            {
                // LastFocuseTime stays at -1 until a focus arrives while the Vdb Idle flag is 1;
                // after that, every focus refreshes it.
                if (LastFocuseTime > 0)
                {
                    LastFocuseTime = FSLogger.CurrentTime();
                }
                else
                {
                    if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.Idle) == 1)
                    {
                        LastFocuseTime = FSLogger.CurrentTime();
                    }
                }

                // The config, Vdb and KPI updates run as a background task, so the focus handler
                // does not wait on them.
                FSParallelThread.Task(o =>
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURRENT_FOCUSED_COMP, JsonPerf(element)); // It is used for perf-bot
                    Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.FocusMove, 1);
                    Singleton<KPILogger>.GetInstance().SetCurFocusedComp(this);
                    return null;
                });

                // With the GuiLog flag on, two toasts are shown: the ID with the GC heap size,
                // then the element's UIJson.
                if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.GuiLog) == 1)
                {
                    BPIFactory.GetInstance().ShowToastDebugPopup(
                        new ToastPopup(string.Format("Focus : {0} / {1}", ID, GC.GetTotalMemory(false))));
                    BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup("  " + element.UIJson));
                }

                base.OnFocused(element);
                // Preloading is requested only for items two levels below a component whose ID
                // equals ComponentFirstScreen.CLASS_ID.
                if (Parent != null && Parent.Parent != null && Parent.Parent.ID == ComponentFirstScreen.CLASS_ID)
                {
                    FSLogger.Debug("OnFocused : " + ID, "OnFocused", "", 0);
                    AppListManager.GetInstance().Preloading(ID);
                }
            }
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
        }

        /// <summary>
        /// Returns "" when there is no UIJson. Otherwise it writes id, the UIJson "title" value and
        /// a position of "index / count" from PositionIndex, such as "1 / 3". JObject.Parse throws
        /// on text that is not a JSON object.
        /// </summary>
        private string JsonPerf(Element element)
        {
            if (element?.UIJson == null)
            {
                FSLogger.Debug("element.UIJson == NULL", "JsonPerf", "", 0);
                return "";
            }

            PerfJson json = new PerfJson();
            JObject jsonObj = JObject.Parse(element.UIJson);
            if (jsonObj != null)
            {
                int index = 0;
                string id = "";
                int count = 0;
                PositionIndex(ref index, ref id, ref count);
                json.position = String.Format("{0} / {1}", index, count);
                JToken title;
                jsonObj.TryGetValue("title", out title);
                json.id = ID;
                json.title = title?.ToString();
                return JsonConvert.SerializeObject(json);
            }

            return "";
        }

        public override void OnSelected(Element element)
        {
            using (CheckTime time = new CheckTime("OnSelected ID:" + ID))
            {
                // The launched-app record is written synchronously, before the logging and the
                // background task.
                if (LaunchAppOnSelect)
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LAUNCHED_APP,
                        JsonPerf(element)); // It is used for perf-bot
                }

                FSLogger.Debug("UIJson:" + element.UIJson, "OnSelected", "", 0);
                time.Check();

                // Records "click" as the hide reason with the KPI logger.
                Singleton<KPILogger>.GetInstance().SetHideReason("click", this);
                time.Check();
                // The context-aware action runs as a background task; element is captured by the
                // closure, so its UIJson is read when the task runs.
                FSParallelThread.Task(o =>
                {
                    using (new CheckDeadlock("ContextAwareManager.SetFirstscreenAction"))
                    {
                        ContextAwareManager.SetFirstscreenAction(ID, element.UIJson);
                    }

                    return null;
                });

                time.Check();

                // base.OnSelected runs last, after the records above are made.
                base.OnSelected(element);
            }
        }

        public virtual void OnVoiceCommand(string sid)
        {
        }
        /// <summary>
        /// Does nothing when Elements is null. With listThread null, all elements and their menu
        /// items are updated in order on the calling thread. Otherwise the component is queued, and
        /// a new thread does the same updates and then offers the component for focus; the call
        /// returns right after starting that thread.
        /// </summary>
        public void UpdateElements()
        {
            if (base.Elements == null)
                return;

            if (listThread == null)
            {
                using (CheckTime time = new CheckTime(String.Format("UpdateElements:{0}, {1}", ID, base.Elements?.Length)))
                {
                    foreach (BPI.Element element in Elements)
                    {
                        element.Update();
                        if (element.Menu != null)
                        {
                            foreach (MenuItem item in element.Menu)
                            {
                                item.Update();
                            }
                        }
                    }
                }
            }
            else
            {
                lock (updateCountLock)
                {
                    FSLogger.Debug(".", "UpdateElements");
                    // Counted before the thread exists, so UpdateCount stays nonzero until every
                    // started thread has begun running.
                    updateCount++;
                }

                listUpdateComponent.Add(this);
                Thread thread = new Thread(() =>
                {
                    FSThread.SetName("UpdateE." + ID);

                    lock (updateCountLock)
                    {
                        FSLogger.Debug(".", "UpdateElements");
                        updateCount--;
                    }

                    using (CheckTime time = new CheckTime("UpdateElement:" + ID))
                    {
                        foreach (BPI.Element element in Elements)
                        {
                            element.Update();
                            if (element.Menu != null)
                            {
                                time.Check();
                                foreach (MenuItem item in element.Menu)
                                {
                                    item.Update();
                                }
                            }
                        }

                        time.Check();

                        // The override can only raise this value through ref; a component that
                        // leaves it at 0 cannot beat minPriority's starting value.
                        int priority = 0;
                        FSLogger.Debug(".", "UpdateElements");
                        if (WantToFocus(ref priority) == true)
                        {
                            FSLogger.Debug(".", "UpdateElements");
                            // listUpdateComponent is the lock shared by all update threads while
                            // they compare priorities.
                            lock (listUpdateComponent)
                            {
                                if (minPriority < priority)
                                {
                                    focusComponent = this;
                                    minPriority = priority;
                                }
                            }
                        }

                        FSLogger.Debug(".", "UpdateElements");
                    }
                });

                //Begin to Update Components
                thread.Start();

                // Adding under listThread's own lock serializes the additions with other users of
                // the list.
                lock (listThread)
                {
                    listThread.Add(thread);
                    FSLogger.Debug(".", "UpdateElements");
                }
            }
        }

        /// <summary>
        /// Reads the count under the same lock that the update paths use.
        /// </summary>
        internal static int UpdateCount()
        {
            lock (updateCountLock)
            {
                return updateCount;
            }
        }

        /// <summary>
        /// Asks BPIFactory for the focused entity; any exception is logged and null is returned.
        /// </summary>
        public static Entity FocusedEntity()
        {
            Entity entity = null;

            try
            {
                entity = BPIFactory.GetInstance().FocusedEntity();
                FSLogger.Debug("FocusedCompoennt : " + entity, "FocusedEntity", "", 0);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex, "FocusedEntity", "", 0);
            }

            return entity;
        }
    }
}

/*
 * Wraps one shared AppListManagerST behind per-caller objects. Each constructed AppListManager
 * bumps a static reference count: the first one creates the shared store, and the finalizer drops
 * the count and releases the store at zero. Nearly every instance call takes lock(st) and forwards
 * to the store, so calls from all wrappers are serialized on that single object. Each wrapper can
 * own one app-change handle and one reset listener, which it swaps through its setters and
 * unregisters when finalized.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Application List wrapper for C# public
    /// </summary>
    public class AppListManager
    {
        internal static readonly int MAX_TILE = 40;

        /// <summary>
        /// Shared by every wrapper, and also the lock object for the forwarding calls, so it has to
        /// be set before any of them runs.
        /// </summary>
        private static AppListManagerST st = null;
        /// <summary>
        /// Number of live wrappers, guarded by autolock; the store is created on the step from 0 to
        /// 1 and released on the step from 1 to 0.
        /// </summary>
        private static int cnt = 0;
        private static readonly object autolock = new object();

        /// <summary>
        /// Per-wrapper registrations, kept so the setters can replace them and the finalizer can
        /// remove them.
        /// </summary>
        private IReset listenerReset = null;
        /// <summary>
        /// Handle returned by AddAppChangeListener; removal takes this handle rather than the
        /// listener itself.
        /// </summary>
        private AppListManagerST.ObjChangeApp obj = null;

        public AppListManager(IChangeApp listener = null)
        {
            lock (autolock)
            {
                cnt++;
                // Only the first wrapper builds the store. GetInstance runs inside this lock,
                // which the same thread may re-enter, so its nested construction raises cnt to 2
                // and skips this branch. If GetInstance was the first caller, the nested call
                // still sees instance as null and builds a second wrapper, and the outer
                // assignment then replaces it in the field.
                if (cnt == 1)
                {

                    FSLogger.Debug("default new AppListManagerST()");
                    st = new AppListManagerST();
                    GetInstance();
                }

                FSLogger.Debug("AppListManager Constructor:" + cnt.ToString());
                if (listener != null)
                {
                    // A listener passed here is registered at once and released in the finalizer.
                    obj = st.AddAppChangeListener(listener);
                }
            }
        }

        ~AppListManager()
        {
            // Listeners are removed under the store lock before the count drops, so st is still
            // set while they are unregistered.
            lock (st)
            {
                if (obj != null)
                {
                    st.RemoveAppChangeListener(obj);
                }

                if (listenerReset != null)
                {
                    st.RemoveResetListener(listenerReset);
                }
            }
            lock (autolock)
            {
                cnt--;
                FSLogger.Debug("AppListManager Destructor:" + cnt.ToString());
                // At zero the store reference is dropped, and the next constructed wrapper creates
                // a fresh one.
                if (cnt == 0)
                {
                  st = null;
                }
            }
        }

        /// <summary> 
        /// public enum for AppList Type
        /// </summary> 
        public enum Type
        {
            /// <summary> 
            /// All Application tile list type
            /// </summary>
            All = 0,
            /// <summary> 
            /// Sub application type  
            /// </summary>
            App = 1,
            /// <summary> 
            /// System application type  
            /// </summary>
            System = 2
        };

        /// <summary>
        /// Singloton GetInstance
        /// </summary>
        static private AppListManager instance = null;
        /// <summary>
        /// Singloton Object Interface
        /// </summary>
        public static AppListManager GetInstance()
        {
            // Not locked itself; the constructor calls it while holding autolock.
            if (instance == null)
            {
                instance = new AppListManager();
            }

            return instance;
        }

        /// <summary>
        /// Check current thread is main thread
        /// </summary>
        private void CheckMainThread()
        {
            // Compares the current managed thread ID with the one reported by BPIFactory and
            // leaves the mismatch to FSLogger.Assert.
            FSLogger.Assert(global::System.Threading.Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID(), "");
        }

        // For Sibling Component Module
        // the sequence of the procedure should be located before creating children
        public void SetInitialFocusID(string CompID)
        {
            lock (st)
            {
                FSLogger.Error("SetInitiailFocusID :" + CompID);
                st.SetInitialFocusID(CompID);
            }
        }

        /// <summary> 
        /// Add Component
        /// </summary> 
        /// <param name="id">Component ID("HTML-UI")</param>
        /// <param name="move">Move position after Time tile</param>
        public bool AddComponent(string id, bool move = true, object userdata =null)
        {
            lock (st)
            {
                FSLogger.Error(string.Format("AddComponents id{0}, move{1}", id, move));
                bool ret = st.AddComponent(id, move, userdata);
                FSLogger.Debug(string.Format("AddComponents ret:{0}", ret));
                return ret;
            }
        }

        /// <summary> 
        /// Insert Component
        /// </summary> 
        /// <param name="previous">the front of Component</param>
        /// <param name="id">Component ID("HTML-UI")</param>
        /// <param name="move">Move position after Time tile</param>
        /// <returns>Inserted Component</returns>
        public Component InsertComponent(string previous, string id, bool move = true, object userdata = null)
        {
            lock (st)
            {
                FSLogger.Error(string.Format("InsertComponent previons:{0}, id:{1}, move:{2}",
                    previous, id, move));
                Component ret = st.InsertComponent(previous, id, move, userdata);
                // The store may return null here, so the log reads the ID through ?. instead of
                // dereferencing it.
                FSLogger.Debug("InsertComponent Comp.ID:" + ret?.ID);
                return ret;
            }
        }

        /// <summary> 
        /// Remove Component
        /// </summary> 
        /// <param name="id">Component ID("HTML-UI")</param>
        public void RemoveComponent(string id)
        {
            lock (st)
            {
                FSLogger.Error("RemoveComponent:"+id);
                // Removal is attempted only for IDs the store reports as present; unknown IDs are
                // only logged.
                if(st.CheckComponent(id))
                {
                    st.RemoveComponent(id);
                }
                else
                {
                    FSLogger.Error("Can't find " + id);
                }
            }
        }

        /// <summary>
        /// Rename Component
        /// </summary>
        public void RenameComponent(string oldname, string newname)
        {
            lock (st)
            {
                FSLogger.Error("RenameComponent : " + oldname + " / " + newname);
                st.RenameComponent(oldname, newname);
            }
        }

        /// <summary>
        /// Return Component List
        /// </summary>
        public List<string> Components()
        {
            lock (st)
            {
                FSLogger.Debug("Components");
                return st.Components();
            }
        }

        /// <summary>
        /// Get List
        /// </summary>
        public bool GetComponents(string id, ref List<Component> list)
        {
            lock (st)
            {
                FSLogger.Debug("GetComponents");
                // The public form passes 9999 for both max and depth, while the internal overload
                // below lets callers choose them.
                return st.GetComponents(id, ref list, 9999, 9999);
            }
        }

        internal bool GetComponents(string id, ref List<Component> list, int max, int depth)
        {
            lock (st)
            {
                FSLogger.Debug("GetComponents");
                return st.GetComponents(id, ref list, max, depth);
            }
        }

        /// <summary>
        /// Return Whether ID is in the List
        /// </summary>
        public bool CheckComponent(string id)
        {
            lock (st)
            {
                FSLogger.Debug("CheckComponent");
                return st.CheckComponent(id);
            }
        }

        /// <summary>
        /// Set Focus On Show
        /// </summary>
        public void SetFocusOnShow()
        {
            lock (st)
            {
                st.SetFocusOnShow();
            }
        }

        /// <summary>
        /// Update All Component
        /// </summary>
        public void UpdateAll()
        {
            lock (st)
            {
                st.UpdateAll();
            }
        }

        /// <summary>
        /// Get Visible Child Component Count
        /// </summary>
        public int VisibleChildCount(Type type)
        {
            lock (st) {
                return st.VisibleChildCount(type);
            }
        }

        public Component CreateInstance(string id, Component parent)
        {
            // Runs without the store lock. parent must not be null, because its ID is read for
            // this log before the check.
            FSLogger.Error("CreateInstance " + id + ", parent : "+parent.ID);
            // Only a parent whose ID equals ComponentAppLayerBase.CLASS_ID is accepted; any other
            // parent gets null back and nothing is created.
            if(parent.ID!=ComponentAppLayerBase.CLASS_ID)
            {
                FSLogger.Error("Invalid Parent : " + parent.ID);
                return null;
            }

            // Creation is delegated to the ComponentManager singleton.
            return Singleton<ComponentManager>.GetInstance().Instance(id, parent);
        }

        public void Finish()
        {
            lock (st)
            {
                st.Finish();
            }
        }

        /// <summary>
        /// Static, so it reaches the store class directly, with no wrapper and no store lock.
        /// </summary>
        internal static void Clear()
        {
            AppListManagerST.Clear();
        }

        internal void MoveComponent(int from, int to)
        {
            lock (st)
            {
                FSLogger.Error(string.Format("MoveComponent from:{0}, to:{1}",
                    from, to));
                st.MoveComponent(from, to);
            }
        }

        internal void GetLauncherComponenetCount(ref int count)
        {
            lock (st)
            {
                FSLogger.Debug("GetLauncherComponenetCount");
                st.GetLauncherComponenetCount(ref count);
            }
        }

        internal void SetAppChangeListener(IChangeApp listener)
        {
            lock (st)
            {
                // Replaces rather than adds: the earlier handle is removed first, so each wrapper
                // holds at most one app-change registration.
                if (obj != null)
                {
                    st.RemoveAppChangeListener(obj);
                }

                obj = st.AddAppChangeListener(listener);
            }
        }

        internal void SetResetListener(IReset listener)
        {
            lock (st)
            {
                if (listenerReset != null)
                {
                    st.RemoveResetListener(listenerReset);
                }

                // The listener itself is kept, because RemoveResetListener takes the listener,
                // unlike the app-change path, which uses a handle.
                listenerReset = listener;
                st.AddResetListener(listener);
            }


        }

        internal void LoadApp()
        {
            lock(st)
            {
                st.LoadApp();
            }
        }

        internal void Preloading(string id)
        {
            lock(st)
            {
                st.Preloading(id);
            }
        }

        internal void UpdateEdenList()
        {
            lock(st)
            {
                st.UpdateEdenList();
            }
        }
    }
}

/*
 * Model changes pass up an observer chain: a model subclass raises FSModelEventArgs to its
 * IModelObserver list, and a view model, itself an IModelObserver holding a model reference, can
 * relay them as FSViewModelEventArgs to its IViewModelObserver views. Both notifiers walk a
 * snapshot of their observer list in reverse order, so the most recently added observer hears
 * first and callbacks may unsubscribe safely. A static type-keyed registry lets one shared
 * instance per type be stored and looked up.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI {
    internal class FSViewModelEventArgs : FSEventArgs {

        public TileViewModel Tile { get; private set; }
        public TileViewModel Parent { get; private set; }
        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }

        public FSViewModelEventArgs(FSEventType type,
            object param1 = null,
            object param2 = null,
            object param3 = null,
            TileViewModel tile = null,
            TileViewModel parent = null,
            int groupIndex = -1,
            int itemIndex = -1
            ) : base(type) {

            // Params always holds exactly three slots, unset ones null, so handlers can read
            // indexes 0 to 2 without length checks; GroupIndex and ItemIndex stay -1 when not
            // passed.
            Params = new object[] { param1, param2, param3 };
            Tile = tile;
            Parent = parent;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }
    }

    internal abstract class FSModelBase {

        abstract internal IReadOnlyList<Tile> GetChildren(Tile parent);

        abstract internal Tile AddItem(Tile parent, Entity entity);

        abstract internal Tile InsertItem(Tile parent, Tile previous, Entity entity);

        abstract internal bool UpdateItem(Tile curr, Entity entity);

        abstract internal bool RemoveItem(Tile curr);

        abstract internal bool MoveItem(Tile parent, Tile previous, Tile curr);

        abstract internal Entity MapEntity(Tile tileObj);
        abstract internal void NotifyDownloadDone(string url);

        public void AddObserver(IModelObserver observer) {
            observers.Add(observer);
        }

        public void RemoveObserver(IModelObserver observer) {
            observers.Remove(observer);
        }

        protected void Notify(FSModelEventArgs e) {
            // Iterating a copy lets an observer remove itself inside OnNotify without altering the
            // list being walked, which would otherwise throw. Reversing means observers added A,
            // B, C are called C, B, A.
            var observerList = new List<IModelObserver>(observers);
            observerList.Reverse();

            //note : some observer may be removed during notify
            observerList.ForEach(o => {
                // AddObserver here does not filter nulls, so a null entry can reach this point and
                // is skipped.
                if (o == null) return;
                o.OnNotify(e);
            });
        }

        protected List<IModelObserver> observers = new List<IModelObserver>();
    }

    internal abstract class FSViewBase : IViewModelObserver {

        abstract public void OnNotify(FSViewModelEventArgs e);

        internal abstract void CreateViews(object parent);
        internal abstract void OnShow(bool withAni);
        internal abstract void OnHide();
        internal abstract Tile GetFocusedTile();
    }

    internal class FSViewModelBase : IModelObserver {

        public FSViewModelBase(FSModelBase model) {
            refModel = model;
        }

        internal void AddObserver(IViewModelObserver observer) {
            // Nulls are rejected on add here, unlike the model side, though Notify still guards
            // against them.
            if (observer != null) {
                observers.Add(observer);
            }
        }

        internal void RemoveObserver(IViewModelObserver observer) {
            observers.Remove(observer);
        }

        protected void Notify(FSViewModelEventArgs e) {

            var observerList = new List<IViewModelObserver>(observers);
            observerList.Reverse();

            //note : some observer may be removed during notify
            observerList.ForEach(o => {
                if (o == null) return;
                o.OnNotify(e);
            });
        }

        /// <summary>
        /// The default ignores model events; subclasses override this to translate them and call
        /// Notify.
        /// </summary>
        public virtual void OnNotify(FSModelEventArgs args) { }

        protected FSModelBase refModel = null;
        protected List<IViewModelObserver> observers = new List<IViewModelObserver>();
    }

    internal static class Singleton {

        /// <summary>
        /// The key is the static type argument, not the object's runtime type, so
        /// Register&lt;FSModelBase&gt;(m) is found only by Resolve&lt;FSModelBase&gt;(). A second
        /// registration for the same key returns false and keeps the first object.
        /// </summary>
        internal static bool Register<T>(T obj) where T : class {
            var type = typeof(T);

            if (singletonMap.ContainsKey(type)) {
                FSLogger.Debug("Type is Already Registered. Type = " + type.Name);
                return false;
            }

            singletonMap[type] = obj;
            return true;
        }

        internal static T Resolve<T>() where T : class {
            object obj = null;

            if (!singletonMap.TryGetValue(typeof(T), out obj)) {
                FSLogger.Debug("No Instance Found. Type = " + typeof(T).Name);
            }

            // When nothing is registered obj stays null, so the caller receives null after the
            // debug log.
            return obj as T;
        }

        private static Dictionary<Type, object> singletonMap = new Dictionary<Type, object>();
    }
}

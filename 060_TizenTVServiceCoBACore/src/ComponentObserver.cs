/*
 * Holds one progress state (dim flag, percent and image) and passes it to the IAppSync listeners
 * that are still alive, and gives menu items a selection hook that reports to the shared
 * ComponentObserver. Both invoke methods lock the sync object passed in at construction, copy the
 * live listeners into a local list, and then call them after the lock is released. A selected
 * CommonMenuItem first runs the base handling and then sends a MenuSelected notification carrying
 * itself.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// CoBA Common Component<br />
    /// </summary>
    internal sealed class AppSyncData
    {
        /// <summary>
        /// The object locked while listListener is read; the snapshot is only consistent if code
        /// that changes listListener locks this same object.
        /// </summary>
        private object sync;
        internal bool dim = false;
        internal int progress = 0;
        internal string progress_img = "";


        internal AppSyncData(bool dim, int progress, string progress_img, object sync)
        {
            this.dim = dim;
            this.progress = progress;
            this.progress_img = progress_img;

            this.sync = sync;
        }


        internal void InvokeListener()
        {
            FSLogger.Debug();

            global::System.Collections.Generic.List<IAppSync> list = new global::System.Collections.Generic.List<IAppSync>();
            // The callbacks run outside this lock, so a listener that takes a while or touches the
            // list does not run while the lock is held.
            lock (sync)
            {
                foreach (global::System.WeakReference<IAppSync> item in listListener)
                {
                    IAppSync contentEvent = null;
                    // If the listener has been collected, contentEvent stays null and the entry is
                    // skipped, but it stays in listListener.
                    item.TryGetTarget(out contentEvent);
                    FSLogger.Debug(string.Format("listener:{0}", contentEvent));
                    
                    if (contentEvent != null)
                    {
                        list.Add(contentEvent);
                    }
                }
            }

            foreach (IAppSync contentEvent in list)
            {
                FSLogger.Debug(string.Format("dim:{0} progress:{1}", this.dim, this.progress));
                // Every live listener gets the same values, as they stand in the fields when this
                // loop runs.
                contentEvent.OnProgress(this.dim, this.progress, this.progress_img);
            }
        }

        internal void InvokeInstallcomplete()
        {
            FSLogger.Error();

            global::System.Collections.Generic.List<IAppSync> list = new global::System.Collections.Generic.List<IAppSync>();
            lock (sync)
            {
                foreach (global::System.WeakReference<IAppSync> item in listListener)
                {
                    IAppSync contentEvent = null;
                    item.TryGetTarget(out contentEvent);
                    FSLogger.Debug(string.Format("listener:{0}", contentEvent));

                    if (contentEvent != null)
                    {
                        list.Add(contentEvent);
                    }
                }
            }

            foreach (IAppSync contentEvent in list)
            {
                // Uses the same snapshot-then-call pattern as InvokeListener, but passes no
                // values.
                contentEvent.OnInstallcomplete();
            }
        }

        /// <summary>
        /// Weak references let a listener be collected even while it is still registered here.
        /// </summary>
        internal global::System.Collections.Generic.List<global::System.WeakReference<IAppSync>> listListener = new global::System.Collections.Generic.List<global::System.WeakReference<IAppSync>>();
    }

    /// <summary>
    /// CoBA Common Component<br />
    /// </summary>
    public abstract class CommonMenuItem : BPI.MenuItem
    {
        /// @copydoc Tizen.TV.Service.CoBA.BPI.MenuItem.OnSelected()
        public override void OnSelected()
        {
            base.OnSelected();
            // The notification is sent only after base.OnSelected returns, with this item passed
            // as the source.
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.MenuSelected, this);
        }

        /// @copydoc Tizen.TV.Service.CoBA.BPI.MenuItem.OnFocused()
        public override void OnFocused()
        {
            base.OnFocused();
        }


        /// @copydoc Tizen.TV.Service.CoBA.BPI.MenuItem.OnUnfocused()
        public override void OnUnfocused()
        {
            base.OnUnfocused();
        }
    }
}

using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Provides functions to manage the power states of Tizen TV.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    [Obsolete("PowerManager is deprecated, please use FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class PowerManager // Tizen.TV.Service.CoBA.Core.PowerManager
    {
        /// <summary>
        /// Set Listener of power state.
        /// </summary>
        /// <param name="listener">Instance of IListener interface</param>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("SetListener of PowerManager is deprecated, please use SetListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void SetListener(IListener listener)
        {
            st.AddListener(listener);
        }
        /// <summary>
        /// Remove Listener of power state.
        /// </summary>
        /// <param name="listener">Instance of IListener interface</param>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("RemoveListener of PowerManager is deprecated, please use RemoveListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void RemoveListener(IListener listener)
        {
            st.RemoveListener(listener);
        }
        /// <summary>
        /// Set Power State.
        /// </summary>
        /// <param name="state">This is PowerState.</param>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("SetPowerState of PowerManager is deprecated, please use SetPowerState of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void SetPowerState(State state)
        {
            st.SetPowerState(state);
        }
        /// <summary>
        /// Get current power state
        /// </summary>
        /// <returns>Return current power state.</returns>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("PowerState of PowerManager is deprecated, please use PowerState of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public State PowerState()
        {
            return st.PowerState();
        }
        /// <summary>
        /// Every instance shares one static PowerManagerST. The first constructor creates it, and
        /// the count tracks how many instances are alive.
        /// </summary>
        [Obsolete("PowerManager is deprecated, please use FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public PowerManager()
        {
            // The lock keeps the check, the create and the increment atomic when constructors run
            // on several threads at once.
            lock (autolock)
            {
                if (stCnt == 0)
                {
                    st = new PowerManagerST();
                }
                stCnt++;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread. The last live instance drops the shared reference, so the
        /// next constructor builds a fresh PowerManagerST. Listeners added before that are not
        /// carried over.
        /// </summary>
        ~PowerManager()
        {
            lock (autolock)
            {
                stCnt--;
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }

        /// <summary>
        /// Shared by every PowerManager instance. It is null while stCnt is zero.
        /// </summary>
        private static PowerManagerST st = null;
        private static int stCnt = 0;
        private static readonly object autolock = new object();

        /// <summary>
        /// Forwards FSPowerManager callbacks to the registered IListener list and converts each
        /// State value by cast.
        /// </summary>
        protected internal class PowerManagerST : FSPowerManager.IListener // Tizen.TV.Service.CoBA.Core.PowerManager.PowerManagerST
        {
            private FSPowerManager pm = new FSPowerManager();
            private List<IListener> listListener = new List<IListener>();

            #region "Constructor & Destructor"
            public PowerManagerST()
            {
                this.pm.SetListener(this);
            }
            /// <summary>
            /// On finalization it unregisters from FSPowerManager and drops all listeners.
            /// </summary>
            ~PowerManagerST()
            {
                this.pm.RemoveListener(this);
                lock (this.listListener)
                {
                    this.listListener.Clear();
                }
            }
            #endregion

            public void SetPowerState(State s)
            {
                this.pm.SetPowerState((FSPowerManager.State)s);
            }

            public State PowerState()
            {
                return (State)this.pm.PowerState();
            }

            /// <summary>
            /// The same listener can be added twice and is then called twice. RemoveListener
            /// removes one entry at a time.
            /// </summary>
            public void AddListener(IListener listener)
            {
                FSLogger.Debug("AddListener");
                lock (this.listListener) { this.listListener.Add(listener); }
            }

            public void RemoveListener(IListener listener)
            {
                FSLogger.Debug("RemoveListener");
                lock (this.listListener) { this.listListener.Remove(listener); }
            }

            public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
            {
                // Listeners are called on a snapshot taken under the lock. This lets a callback
                // add or remove listeners without changing the list being iterated and without
                // holding the lock.
                List<IListener> listListener = null;
                lock (this.listListener)
                {
                    listListener = new List<IListener>(this.listListener);
                }
                if (listListener != null)
                {
                    foreach (IListener listener in listListener)
                    {
                        FSLogger.Error("listener:BEGIN:" + listener.GetType().Name);
                        // The enum is cast by its numeric value, so this relies on both State
                        // enums having the same member order. An exception in one listener stops
                        // notification of the rest.
                        listener.OnPowerChange((State)current, (State)previous); // 상태 전이 이벤트 통지
                        FSLogger.Error("listener:END:" + listener.GetType().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Listener for power state.
        /// A client application needs to define a class inherited by IListener to receive callback from this CoBA API
        /// and set an instance of the class to PowerManager::SetListener() for receiving notification.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("IListener of PowerManager is deprecated, please use IListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public interface IListener
        {
            /// <summary>
            /// This function is called back in the case the ST system power state is transited.
            /// </summary>
            /// <param name="current">New (Current) ST system power state.</param>
            /// <param name="previous">Prevoious ST system power state.</param>
            /// <since_tizen> 5 </since_tizen>
            void OnPowerChange(State current, State previous);
        }

        /// <summary>
        /// ST System State
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("State of PowerManager is deprecated, please use State of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public enum State
        {
            /// <summary> All ST systems are on (Active) state.</summary>
            On,
            /// <summary> All ST systems are off, except Sound and AudioOut.</summary>
            Standby,
            /// <summary> All ST systems are off, including Sound and AudioOut.</summary>
            Off,
            /// <summary> The name TTS callers use for On.</summary>
            NORMAL = On
        }
    }
}

/*
 * Shares one cached power state and one listener list among all PowerManager objects, and tells
 * the listeners when the device power state changes. The first PowerManager constructed creates
 * the shared PowerManagerST, which reads the device state and registers for PmState config
 * changes. Each change posts a low-priority event, which reads the device state again and calls
 * every listener only if the mapped value differs from the cache. SetPowerState overwrites the
 * cache without notifying anyone.
 */
using CheckTime = Tizen.TV.Service.CoBA.Common.CheckTime;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Tv.App.FirstScreen.Common.Wrapper.Config;
using Tizen.TV.System.Manager;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public class PowerManager
    {

        /// <summary>
        /// st is shared by every instance and stCnt counts live instances; both change only under
        /// autolock.
        /// </summary>
        static PowerManagerST st = null;
        static int stCnt = 0;
        static readonly object autolock = new object();

        public PowerManager()
        {
            lock (autolock)
            {
                if (stCnt == 0)
                {
                    st = new PowerManagerST();
                }
                ++stCnt;
            }
        }
        /// <summary>
        /// Runs only when the garbage collector finalizes an instance, so the shared object is
        /// dropped after the last instance has been collected. A later constructor then builds a
        /// new one, which reads the device state again.
        /// </summary>
        ~PowerManager()
        {
            lock (autolock)
            {
                --stCnt;
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }
        /// <summary>
        /// The listener is stored on the shared object, so every PowerManager instance sees the
        /// same listeners.
        /// </summary>
        public void SetListener(IListener listener)
        {
            st.AddListener(listener);
        }
        public void RemoveListener(IListener listener)
        {
            st.RemoveListener(listener);
        }
        public enum State
        {
            On = 0,
            Standby,
            Off
        }
        public void SetPowerState(State state)
        {
            st.SetPowerState(state);
        }
        public State PowerState()
        {
            return st.PowerState();
        }
        protected class PowerManagerST : IConfigIntListener
        {
            /// <summary>
            /// Starts as On and is overwritten in the constructor from the device state.
            /// </summary>
            State state = State.On;
            List<IListener> listListener = new List<IListener>();

            public PowerManagerST()
            {
                using (new CheckTime("GetPowerState"))
                {
                    // Active maps to On, Sleep to Standby, and every other device state to Off;
                    // InvokePowerStateEvent applies the same mapping.
                    PowerState pstate = Deviced.DevicePowerGetState();
                    switch (pstate)
                    {
                        case Tizen.TV.System.Manager.PowerState.Active:
                            state = State.On;
                            break;
                        case Tizen.TV.System.Manager.PowerState.Sleep:
                            state = State.Standby;
                            break;
                        default:
                            state = State.Off;
                            break;
                    }
                }
                ConfigAdapter.GetInstance().RegisterConfigIntChanged(ConfigAdapter.EIntKey.PmState, this);
            }

            ~PowerManagerST()
            {
                ConfigAdapter.GetInstance().UnregisterConfigIntChanged(ConfigAdapter.EIntKey.PmState, this);
                listListener.Clear();
            }
            public void OnChange(ConfigAdapter.EIntKey key, int changedValue)
            {
                switch (key)
                {
                    case ConfigAdapter.EIntKey.PmState:
                        Logger.Error($"PmState {changedValue}");
                        // changedValue is only logged; the queued handler reads the device state
                        // itself, so it uses whatever deviced reports when the event runs.
                        EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>(this.InvokePowerStateEvent), new EventManager.Object(null), EventManager.Priority.Low);
                        break;
                }
            }
            void InvokePowerStateEvent(EventManager.Object obj)
            {
                var p = State.On;
                var pState = Deviced.DevicePowerGetState();
                switch (pState)
                {
                    case Tizen.TV.System.Manager.PowerState.Active:
                        p = State.On;
                        break;
                    case Tizen.TV.System.Manager.PowerState.Sleep:
                        p = State.Standby;
                        break;
                    default:
                        p = State.Off;
                        break;
                }
                Logger.Error($"devicedPowerState {pState} => PowerManager {state} -> {p}");

                // Listeners are called only on a change, and the cache is updated first, so a
                // listener calling PowerState sees the new value. Listeners should not add or
                // remove listeners during the call, because List throws if it changes while
                // foreach enumerates it.
                if (state != p)
                {
                    state = p;
                    foreach(var listener in listListener)
                    {
                        Logger.Error("listener:BEGIN:" + listener.GetType().Name);
                        listener.OnPowerChange(state);
                        Logger.Error("listener:END:" + listener.GetType().Name);
                    }
                }
            }
            /// <summary>
            /// No listener is notified; the next event compares the device state with this value,
            /// so setting Standby while the device reports Sleep suppresses that notification.
            /// </summary>
            public void SetPowerState(State s)
            {
                state = s;
            }
            public State PowerState()
            {
                return state;
            }
            public void AddListener(IListener listener)
            {
                Logger.Debug("AddListener");
                listListener.Add(listener);
            }
            public void RemoveListener(IListener listener)
            {
                Logger.Debug("RemoveListener");
                listListener.Remove(listener);
            }
        }
        public interface IListener
        {
            void OnPowerChange(State state);
        }
    }
}

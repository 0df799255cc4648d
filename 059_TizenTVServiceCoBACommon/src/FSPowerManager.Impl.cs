/*
 * Turns the device power state reported by Deviced into a three-value State and passes changes on
 * to registered listeners. Every FSPowerManager instance forwards to one static PowerManagerST.
 * The constructor creates it when the instance count is zero, and the finalizer drops it when the
 * count falls back to zero; both do this under autolock. PowerManagerST maps the raw state at
 * startup and on each Deviced.StateChanged event. It calls listeners only when the mapped state
 * differs from the cached one. SetPowerState changes the cached state without notifying anyone.
 */
using System.Collections.Generic;
using Tizen.TV.System.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class FSPowerManager
    {
        // public

        public void SetListener(FSPowerManager.IListener listener)
        {
            // st is shared, so a listener added through any instance goes into the one list that
            // every instance sees.
            st.AddListener(listener);
        }

        public void RemoveListener(FSPowerManager.IListener listener)
        {
            st.RemoveListener(listener);
        }

        public void SetPowerState(State state)
        {
            st.SetPowerState(state);
        }

        public State PowerState()
        {
            return st.PowerState();
        }

        public FSPowerManager()
        {
            // Reference count: only the first live instance creates the shared object, and later
            // instances reuse it.
            lock (autolock)
            {
                if (stCnt == 0)
                {
                    st = new PowerManagerST();
                }
              stCnt++;
            }
        }

        ~FSPowerManager()
        {
            lock (autolock)
            {
                // Runs at garbage collection, not when the caller stops using the instance, so the
                // shared object lives until the last counted instance is finalized.
                --stCnt;
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }

        // static member
        static private PowerManagerST st = null;
        static private int stCnt = 0;
        private static readonly object autolock = new object();

        /// <summary>
        /// Holds the cached current and previous state and the listener list; listListener also
        /// serves as the lock for that list.
        /// </summary>
        protected internal class PowerManagerST
        {
            private State curState = State.On;
            private State prevState = State.On;
            private List<IListener> listListener = new List<IListener>();

            public PowerManagerST()
            {
                // Subscribes before the initial read; the event handler compares each later raw
                // state against the curState set here.
                Tizen.TV.System.Manager.Deviced.StateChanged += InvokePowerStateEvent;
                using (var log = new CheckTime("GetPowerState"))
                {
                    // initialize
                    Tizen.TV.System.Manager.PowerState devicedPowerState = Deviced.DevicePowerGetState();
                    // NONE and NORMAL map to On, STANDBY to Standby, and every other value to Off;
                    // prevState starts equal to curState.
                    switch (devicedPowerState)
                    {
                        case Tizen.TV.System.Manager.PowerState.PMINFO_POWER_STATE_NONE:
                        case Tizen.TV.System.Manager.PowerState.PMINFO_POWER_STATE_NORMAL:
                            curState = State.On;
                            prevState = State.On;
                            break;
                        case Tizen.TV.System.Manager.PowerState.PMINFO_POWER_STATE_STANDBY:
                            curState = State.Standby;
                            prevState = State.Standby;
                            break;
                        default:
                            curState = State.Off;
                            prevState = State.Off;
                            break;
                    }
                    FSLogger.Error(string.Format("devicedPowerState {0}", devicedPowerState));
                }
            }

            ~PowerManagerST()
            {
                // Unsubscribing removes the Deviced reference to this object's handler.
                Tizen.TV.System.Manager.Deviced.StateChanged -= InvokePowerStateEvent;
                lock (listListener)
                {
                    listListener.Clear();
                }
            }

            private void InvokePowerStateEvent(object sender, Tizen.TV.System.Manager.PowerStateChangedEventArgs e)
            {
                using (var log = new CheckTime("InvokePowerStateEvent"))
                {
                    // Every branch below overwrites this initial On.
                    State state = State.On;
                    switch (e.CurState)
                    {
                        case Tizen.TV.System.Manager.PowerState.PMINFO_POWER_STATE_NONE:
                        case Tizen.TV.System.Manager.PowerState.PMINFO_POWER_STATE_NORMAL:
                            state = State.On;
                            break;
                        case Tizen.TV.System.Manager.PowerState.PMINFO_POWER_STATE_STANDBY:
                            state = State.Standby;
                            break;
                        default:
                            state = State.Off;
                            break;
                    }

                    FSLogger.Error(string.Format("PowerState {0} => PowerManager {1} -> {2}", e.CurState, curState, state));

                    List<IListener> listTmp = null;
                    lock (listListener)
                    {
                        // The copy lets listener callbacks run outside the lock, so adding or
                        // removing listeners during a callback does not change the loop.
                        listTmp = new List<IListener>(listListener);
                    }

                    if (listTmp != null)
                    {
                        // Example: with curState Standby, a NORMAL event maps to On, sets
                        // prevState to Standby, and each listener gets (On, Standby). A second
                        // NORMAL event then changes nothing and calls nobody.
                        if (curState != state)
                        {
                            prevState = curState;
                            curState = state;
                            // notify
                            foreach (var l in listTmp)
                            {
                                FSLogger.Error("listener:BEGIN:" + l.GetType().Name);
                                // Listeners run one after another on the event's thread, in the
                                // order they were added.
                                l.OnPowerChange(curState, prevState);
                                FSLogger.Error("listener:END:" + l.GetType().Name);
                            }
                        }
                    }
                }
            }

            public void SetPowerState(State s)
            {
                // No notification and no lock. The next event is compared against this value, so
                // after SetPowerState(Standby) a STANDBY event from Deviced calls no listener.
                prevState = curState;
                curState = s;
            }

            public State PowerState()
            {
                return curState;
            }

            public void AddListener(IListener listener)
            {
                FSLogger.Debug("AddListener");
                lock (listListener)
                {
                    // Duplicates are allowed; List.Remove takes out only the first match.
                    listListener.Add(listener);
                }
            }

            public void RemoveListener(IListener listener)
            {
                FSLogger.Debug("RemoveListener");
                lock (listListener)
                {
                    listListener.Remove(listener);
                }
            }
        }

        /// <summary>
        /// The aliases share numeric values, so State.SUSPEND == State.Standby, and ToString on
        /// such a value may print any of its names.
        /// </summary>
        public enum State
        {
            On = 0,
            Standby = 1,
            Off = 2,

            // The names listeners use for the same states.
            ON = On,
            Active = On,
            DEFAULT = On,
            DISPLAY_OFF = Standby,
            SUSPEND = Standby,
            SHUTDOWN = Off,
        }

        public interface IListener
        {
            void OnPowerChange(State current, State previous);
        }
    }
}

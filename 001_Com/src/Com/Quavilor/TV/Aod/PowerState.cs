/*
 * Holds one shared power flag, PowerOn or PowerOff, that callers set and read through the
 * Singleton instance, logging each change.
 */
using System.Diagnostics;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Logger;
using Tizen.TV.Network.Curl;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Application.Window;

namespace Com.Quavilor.TV.Aod
{
    public class PowerState : Singleton<PowerState>
    {
        public enum State { PowerOn, PowerOff};
        /// <summary>
        /// Starts as PowerOn until SetState is first called.
        /// </summary>
        private State state = State.PowerOn;

        public void SetState(State state)
        {
            FSLogger.Debug(string.Format("SetState : {0}", state));
            this.state = state; 
        }

        public State CurrentState()
        {
            return this.state;
        }
    }
}

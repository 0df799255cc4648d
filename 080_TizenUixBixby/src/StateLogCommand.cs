using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class requests state logging.
    /// </summary>
    public class StateLogCommand : CommandBase
    {
        /// <summary>
        /// This is the JSON payload sent as the Content of the state-log command.
        /// </summary>
        internal class StateLogCommandContent
        {
            /// <summary>
            /// The application name.
            /// </summary>
            [JsonProperty("appName")]
            internal string AppName { get; set; }

            /// <summary>
            /// The log type. There are two types.
            ///   state_enter, state_exit.
            /// </summary>
            [JsonProperty("logType")]
            internal string LogType { get; set; }

            /// <summary>
            /// Current state identifier.
            /// </summary>
            [JsonProperty("stateIds")]
            internal string StateIds { get; set; }
        }

        /// <summary>
        /// The constructor is private, so instances come only from the four factory methods below,
        /// each fixing logType to "state_enter" or "state_exit".
        /// </summary>
        private StateLogCommand(string logType, string stateId)
        {
            // The command name is the same for entry and exit. Only the logType in the content
            // tells them apart.
            Command = "esem_state_log";
            var content = new StateLogCommandContent()
            {
                AppName = BixbyInfo.AppName,
                LogType = logType,
                StateIds = stateId
            };
            Content = content;
        }

        /// <summary>
    	/// This method enter state.
        /// </summary>
        public static StateLogCommand EnterState(string stateId)
        {
            return new StateLogCommand("state_enter", stateId);
        }

        /// <summary>
    	/// This method enter states.
        /// </summary>
        public static StateLogCommand EnterStates(List<string> stateIds)
        {
            // Multiple ids travel as one comma-joined string in the same field a single id uses,
            // e.g. ["a","b"] becomes "a,b". An empty list sends an empty string.
            return new StateLogCommand("state_enter", string.Join(",", stateIds));
        }

        /// <summary>
    	/// This method exit state.
        /// </summary>
        public static StateLogCommand ExitState(string stateId)
        {
            return new StateLogCommand("state_exit", stateId);
        }

        /// <summary>
    	/// This method exit states.
        /// </summary>
        public static StateLogCommand ExitStates(List<string> stateIds)
        {
            // Exit mirrors EnterStates, with ids comma-joined into one string.
            return new StateLogCommand("state_exit", string.Join(",", stateIds));
        }
    }
}

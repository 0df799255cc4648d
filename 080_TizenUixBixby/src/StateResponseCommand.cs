using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class can notify Bixby of the landed state when the StateResult callback is done.
    /// In general, the StateResponse function declares that the landed state is complete at the StateResult callback.
    /// </summary>
    public class StateResponseCommand : CommandBase
    {
        private StateResult stateResult;
        /// <summary>
        /// The shared instance is captured at construction. The state itself is read only at send
        /// time.
        /// </summary>
        private PathRuleClientImpl pathRuleClientImpl = PathRuleClientImpl.Instance;

        /// <summary>
        /// Constructor for StateResponseCommand.
        /// </summary>
        /// <param name="stateResult">StateResult type value.</param>
        public StateResponseCommand(StateResult stateResult)
        {
            this.stateResult = stateResult;
        }

        internal class StateResponseContent
        {
            /// <summary>
            /// Result value indicates the processing result of the state.
            /// </summary>
            [JsonProperty("result")]
            public string Result;

            /// <summary>
            /// State information.
            /// </summary>
            [JsonProperty("state")]
            public State State;
        }

        /// <summary>
        /// Returning false cancels the send. The command name and content are built here rather
        /// than in the constructor, so they reflect the state current at send time.
        /// </summary>
        internal override bool OnBeforeSend()
        {
            base.OnBeforeSend();

            // LastState is null when no state is awaiting a response, for example after a previous
            // response cleared it.
            var state = pathRuleClientImpl.LastState;
            if (null == state)
            {
                Log.Warn(Configuration.LogTag, "State information not found. Pathrule may not be running.");
                return false;
            }

            if (false == pathRuleClientImpl.IsRuleRunning)
            {
                Log.Warn(Configuration.LogTag, "Pathrule is not running. Please call this function while pathrule is running");
                return false;
            }

            // A state carrying the cancel sequence number is answered with the cancel result
            // command instead of the normal one.
            if (Constant.SEQUENCE_NUMBER_RULE_CANCEL == state.SequenceNumber)
            {
                Command = "esem_state_cancel_result";
            }
            else
            {
                Command = "esem_state_result";
            }
            var content = new StateResponseContent()
            {
                Result = Converter.StateResultToString(stateResult),
                State = state
            };
            Content = content;

            return true;
        }

        /// <summary>
        /// This relies on LastState still being non-null, which holds only when OnBeforeSend
        /// returned true and nothing cleared it in between.
        /// </summary>
        internal override void OnAfterSend()
        {
            var state = pathRuleClientImpl.LastState;
            // The rule stops after its last state, after a cancel, or after any result other than
            // Success. Otherwise it stays running for the next state.
            if (state.IsLastState || Constant.SEQUENCE_NUMBER_RULE_CANCEL == state.SequenceNumber || StateResult.Success != stateResult)
            {
                Log.Warn(Configuration.LogTag, "IsRuleRunning = false");
                pathRuleClientImpl.IsRuleRunning = false;
            }

            // Clearing LastState means a second response for the same state fails OnBeforeSend's
            // null check.
            pathRuleClientImpl.LastState = null;
            pathRuleClientImpl.IsPartiallyLanded = false;
        }
    }
}

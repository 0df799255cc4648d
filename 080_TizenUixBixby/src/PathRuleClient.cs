using Tizen.Applications;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class provides PathRule client function.
    /// </summary>
    public class PathRuleClient
    {
        /// <summary>
        /// This property retrieves whether  the path rule is running or not.
        /// </summary>
        public static bool IsRuleRunning
        {
            // Every static member forwards to the single shared PathRuleClientImpl instance, so
            // all callers in the process see and change the same state.
            get { return PathRuleClientImpl.Instance.IsRuleRunning; }
        }

        /// <summary>
        /// This property retrieves whether  the method is partially landed or not.
        /// </summary>
        public static bool IsPartiallyLanded
        {
            get { return PathRuleClientImpl.Instance.IsPartiallyLanded; }
        }

        /// <summary>
        /// The Inter which processes when receiving PathRule.
        /// This callback will be called when user say utterance. It provides information of the pathrule.
        /// When developer set PathRuleCallback, you should notify Bixby when the one-shot StateResult is complete by using SendStateResponse() function.
        /// </summary>
        public static IPathRuleCallback PathRuleCallback
        {
            // Setter only, with no getter. Assigning again replaces the previous callback on the
            // shared instance.
            set { PathRuleClientImpl.Instance.PathRuleCallback = value; }
        }

        /// <summary>
        /// This property retrieves pathrule information.
        /// </summary>
        public static PathRuleInfo PathRuleInfo
        {
            get { return PathRuleClientImpl.Instance.PathRuleInfo; }
	    }
        /// <summary>
        /// The Inter for send Chat Text.
        /// This callback will be called when application declares chat text information.
        /// </summary>
        public static IChatTextCallback ChatTextCallback
        {
            set { PathRuleClientImpl.Instance.ChatTextCallback = value; }
        }

        /// <summary>
        /// The Inter for multi pathrule.
        /// This callback will be called when user say utterance. It provides information of the pathrule.
        /// When developer set MultiPathRuleCallback, you should notify Bixby when the one-shot StateResult is complete by using SendStateResponse() function.
        /// You need to set MultiPathRuleCallback before PathRuleCallback setting.
        /// If not, multi-pathrule interface does not work.
        /// </summary>
        public static IMultiPathRuleCallback MultiPathRuleCallback
        {
            // According to the property's own summary, this must be assigned before
            // PathRuleCallback or the multi-pathrule interface does not take effect.
            set { PathRuleClientImpl.Instance.MultiPathRuleCallback = value; }
        }

        /// <summary>
        /// The Inter for getting Tts Result.
        /// This callback will be called when TTS is finished.
        /// </summary>
        public static ITtsResultCallback TtsResultCallback
        {
            set { PathRuleClientImpl.Instance.TtsResultCallback = value; }
        }

        /// <summary>
        /// The Inter for get response end.
        /// This callback will be called when response end.
        /// </summary>
        public static INlgEndCallback NlgEndCallback
        {
            set { PathRuleClientImpl.Instance.NlgEndCallback = value; }
        }

        /// <summary>
        /// This method allows Bixby to proceed with the necessary preparations for the client.
        /// Allows the client to receive the request received from the Asce.
        /// </summary>
        public static void Initialize()
        {
            // Must run before any path rule can be received. Deinitialize undoes it on the same
            // shared instance.
            PathRuleClientImpl.Instance.Initialize();
        }

        /// <summary>
        /// This method relieves Bixby for the PathRuleClient.
        /// </summary>
        public static void Deinitialize()
        {
            PathRuleClientImpl.Instance.Deinitialize();
        }

        /// <summary>
        /// This method sends command to Bixby.
        /// Bixby creates a command structure (extended JSON) defined by the client and sends it to the Bixby.
        /// </summary>
        /// <param name="command">The object which has commands(extended JSON).</param>
        /// <returns>If this API returns true, the request succeeded. Otherwise the return is false if the request fails.</returns>
        public static bool SendCommand(CommandBase command)
        {
            // Returns false when the request fails. A command's OnBeforeSend can also reject it,
            // as StateResponseCommand does when no rule is running.
            return PathRuleClientImpl.Instance.SendCommand(command);
        }
    }
}

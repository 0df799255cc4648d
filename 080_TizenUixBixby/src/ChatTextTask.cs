/*
 * Passes a chat utterance, and whether to send it directly, to the registered chat text callback.
 * The callback's boolean outcome is then reported back as an "esem_chatty_mode_result" command,
 * with "success" or "failure".
 */
namespace Tizen.Uix.Bixby
{
	internal class ChatTextTask : TaskBase
	{
        public ChatTextTask(ObjectDictionary dict) : base(dict)
        {
        }

        protected override bool RunInternal()
        {
            bool result = false;

            PathRuleClientImpl pathRuleClientImpl = PathRuleClientImpl.Instance;
            
            // With no callback set, nothing is reported back and the task just returns false.
            if (pathRuleClientImpl.ChatTextCallback == null)
            {
                Log.Warn(Configuration.LogTag, "ChatTextCallback is not set !");
                return false;
            }

            ObjectDictionary dict = GetData() as ObjectDictionary;
            if (dict != null)
            {
                string utterance = (string)dict["utterance"];
                bool directSend = (bool)dict["directSend"];

                result = pathRuleClientImpl.ChatTextCallback.OnChatTextReceived(utterance, directSend);
            }

            // If the task data is not an ObjectDictionary, a result is still sent, and it is
            // "failure".
            return PathRuleClientImpl.Instance.SendCommand(new ExecutionResultCommand("esem_chatty_mode_result", 
                (result == true ? "success" : "failure")));
        }
	}
}

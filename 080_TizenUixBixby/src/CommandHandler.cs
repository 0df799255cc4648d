/*
 * Dispatches an incoming command by its name. It logs the raw fields, picks a task type for the
 * command, builds that task's data from the JSON content and runs the task synchronously. Unknown
 * command names go to an UnimplementedTask, which keeps the raw JSON.
 */
namespace Tizen.Uix.Bixby
{
	internal class CommandHandler
	{
		internal static bool Execute(string version, string command, string requestId, string jsonContent)
		{
			// The parser is built for every command, even those whose task ignores the content,
			// such as "emes_request_context" and "emes_nlg_end_result".
			ContentParser cParser = new ContentParser(jsonContent, command);

			TaskBase task = null;
            Log.Debug(Configuration.LogTag, "----------------------------------------------------------------------------");
			Log.Debug(Configuration.LogTag, "  @ version   : " + version);
			Log.Debug(Configuration.LogTag, "  @ command   : " + command);
			Log.Debug(Configuration.LogTag, "  @ requestId : " + requestId);
			Log.Debug(Configuration.LogTag, "  @ content   : " + jsonContent);
            Log.Debug(Configuration.LogTag, "----------------------------------------------------------------------------");
			switch (command)
			{
			case "emes_state":
				task = new StateChangeTask(cParser.Parse<State>());
				break;
			case "emes_request_param_filling":
				task = new ParameterFillingTask(cParser.Parse<ParameterFilling>("slotFillingResult"));
				break;
			case "emes_pathrule_info":
				task = new PathRuleInfoTask(cParser.Parse<PathRuleInfo>("pathRuleInfo"));
				break;
			case "emes_request_context":
				task = new RequestContextTask(null);
				break;
			case "emes_partial_landing_state":
				task = new PartialLandingStateTask(cParser.Parse<ObjectDictionary>());
				break;
			case "emes_split_state":
				task = new SplitStateTask(cParser.Parse<StringList>("stateIds"));
				break;
			case "emes_chatty_mode":
				task = new ChatTextTask(cParser.Parse<ObjectDictionary>());
				break;
			case "emes_user_confirm":
				task = new UserConfirmTask(cParser.Parse<ObjectDictionary>());
				break;
			case "emes_tts_result":
				task = new TtsResultTask(cParser.Parse<ObjectDictionary>());
				break;
			case "emes_nlg_end_result":
				task = new NlgEndTask();
				break;
			// Any command name not listed above, such as a misspelled one, ends up here instead of
			// failing.
			default:
				task = new UnimplementedTask(command, new RawJsonString(jsonContent));
				break;

			}

			Log.Debug(Configuration.LogTag, "task");
            if (task != null)
            {
                task.Run();
            }

            // Returns true whatever the command was, because the result of Run is never checked.
            return true;
		}
	}
}

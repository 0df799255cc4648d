using System;

namespace Tizen.TV.NUI
{
	internal class DlogLogger : ITNLog
	{
		private String tag;

		public DlogLogger(String tag)
		{
			this.tag = tag;
		}

		/// <summary>
		/// The time and thread id are ignored here, because the Tizen log adds them itself.
		/// </summary>
		public void Print(LogLevel level, String logLevelString,
						  String s, String memberName, String filePath,
						  int lineNumber, int threadId, long time)
		{

			String messageToPrint = String.Format("{0}: {1}", logLevelString, s);

			// When printing here to DLOG, we do not apply log format into the string because it is useless.
			// DLOG already prefixes each line with its own time, thread, file, member and line information.
			//
			// So, DLOG output starts with printing log format, but without printing separate string.

			String[] lines = messageToPrint.Split(new char[] { '\n' });
			foreach (String line in lines)
			{
				PrintLine(level, line, memberName, filePath, lineNumber);
			}
		}

		private void PrintLine(LogLevel level, String message, String member, String file, int line)
		{
			switch (level)
			{
				case LogLevel.Debug:
					Log.Debug(tag, message, file, member, line);
					break;

				case LogLevel.Error:
					Log.Error(tag, message, file, member, line);
					break;

				case LogLevel.Warning:
					Log.Warn(tag, message, file, member, line);
					break;

				case LogLevel.Information:
					Log.Info(tag, message, file, member, line) ;
					break;

				// Performance messages go to the error level so they still appear when the log is
				// filtered to high-priority output.
				case LogLevel.Performance:
					Log.Error(tag, message, file, member, line);
					break;

				// Unknown levels are logged at debug level.
				default:
					Log.Debug(tag, message, file, member, line);
					break;
			}
		}
	}

} // namespace Tizen.TV.NUI

/*
 * Static logging helpers that send text under the tag "SAF#" to InternalLog at debug, info, warn,
 * error or fatal level. Log writes at error level, the same as E.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SAF
{
	public class SAFLogger
	{
		static string TAG = "SAF#";
		/// <summary>
		/// The caller attributes let C# fill in the calling file, member and line, so callers pass
		/// only the text.
		/// </summary>
		public static void Log(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Error(TAG, text, file, member, line);

		}
		public static void D(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Debug(TAG, text, file, member, line);
		}
		public static void I(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Info(TAG, text, file, member, line);
		}
		public static void W(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Warn(TAG, text, file, member, line);
		}
		public static void E(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Error(TAG, text, file, member, line);
		}
		public static void F(string text,
			[CallerFilePath] string file = "",
			[CallerMemberName] string member = "",
			[CallerLineNumber] int line = 0)
		{
			InternalLog.Fatal(TAG, text, file, member, line);
		}
	}
}

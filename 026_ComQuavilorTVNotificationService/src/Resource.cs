/*
 * Builds the paths of the notification whitelist file: one under a shared-resource directory given
 * at runtime, the other under the application's own resource directory.
 */
using System.IO;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
	static class Resource
	{
		public static class Path
		{
			static string NotiResPath;
			private static readonly string WhiteList = "/data/whitelist";
			public static readonly string PACKAGE_ID = "com.quavilor.tv.notification-serviceapp";

			public static string IoTWhiteList
			{
				get
				{
					// Until SharedRes is set, NotiResPath is null and this returns just
					// "/data/whitelist".
					return NotiResPath + WhiteList;
				}
			}

			public static string DefaultWhiteList
			{
				get
				{
					return Application.Current.DirectoryInfo.Resource + WhiteList;
				}
			}

			public static string SharedRes
			{
				set
				{
					NotiResPath = value + "/.notification";
				}
				get
				{
					return NotiResPath;
				}
			}
		}
	}
}

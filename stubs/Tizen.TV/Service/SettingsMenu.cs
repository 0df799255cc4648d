// Stand-in for Tizen.TV.Service.Settings.Settings, the TV's settings menu as apps reach it: an app disables
// menu items while it runs and gives them back. The disabled items are kept in
// <TvRoot>/device/settings/disabled-items, one "<app name><TAB><item>" line each; the settings service is
// ready when that file is there, and a menu item is enabled while no app has disabled it.
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace Tizen.TV.Service.Settings
{
    public static class Settings
    {
        private static string FilePath => Path.Combine(AppHost.DeviceRoot, "settings", "disabled-items");

        private static string[] Lines() => File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];

        /// <summary>Disables the first count items of the list for the app; 0.</summary>
        public static int DisableItemsByList(string[] items, int count, string appName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var added = items.Take(count).Select(item => appName + "\t" + item);
            File.WriteAllLines(FilePath, Lines().Union(added));
            return 0;
        }

        public static bool FlagServiceReady() => File.Exists(FilePath);

        /// <summary>Whether no app has disabled the menu item; false when the service is not ready.</summary>
        public static bool GetMenuEnable(string item, out bool enable)
        {
            enable = !Lines().Any(line => line.Split('\t').ElementAtOrDefault(1) == item);
            return FlagServiceReady();
        }

        /// <summary>Gives back every item that the app disabled; 0.</summary>
        public static int RemoveDisabledItemsByAppname(string appName)
        {
            if (File.Exists(FilePath))
                File.WriteAllLines(FilePath, Lines().Where(line => !line.StartsWith(appName + "\t")));
            return 0;
        }
    }
}

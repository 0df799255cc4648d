// Stand-in for Tizen.System.PlatformConfig (tzplatform-config): the platform's folders by their names,
// each laid under the device's folder, <TvRoot>/device, where the TV has it under "/".
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;

namespace Tizen.System
{
    public static class PlatformConfig
    {
        private static readonly Dictionary<string, string> Folders = new Dictionary<string, string>
        {
            { "TZ_SYS_HOME", "opt/usr/home" },
            { "TZ_SYS_SHARE", "opt/share" },
            { "TZ_USER_SHARE", "opt/usr/home/owner/share" },
        };

        public static string GetEnv(string id)
        {
            if (id == null || !Folders.TryGetValue(id, out var folder))
                throw new ArgumentException("Invalid parameter: " + id);
            return Path.Combine(AppHost.DeviceRoot, folder);
        }
    }
}

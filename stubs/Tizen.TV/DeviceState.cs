// Shared by the stand-ins of this assembly that keep a TV service's state as the native stand-ins do:
// <TvRoot>/device/<service>/settings, one "name=value" a line, read at each call and rewritten at each change.
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;

namespace Tizen.TV
{
    internal sealed class DeviceState
    {
        private readonly string path;

        internal DeviceState(string service, string file = "settings")
        {
            path = Path.Combine(AppHost.DeviceRoot, service, file);
        }

        internal bool Exists => File.Exists(path);

        internal Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(path))
                return values;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("#"))
                    values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return values;
        }

        internal string Get(string name) => Load().TryGetValue(name, out string value) ? value : null;

        internal int GetInt(string name, int fallback) => int.TryParse(Get(name), out int value) ? value : fallback;

        /// <summary>Stores the value; whether it differs from the one kept before.</summary>
        internal bool Set(string name, string value)
        {
            lock (this)
            {
                Dictionary<string, string> values = Load();
                bool changed = !values.TryGetValue(name, out string old) || old != value;
                values[name] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var lines = new List<string>();
                foreach (var item in values)
                    lines.Add(item.Key + "=" + item.Value);
                File.WriteAllLines(path, lines);
                return changed;
            }
        }
    }
}

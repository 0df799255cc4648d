// Stand-in for Tizen.Applications.AppControl, ReceivedAppControl and Bundle: requests and their extra data.
// A launch also stands for the app framework and the launched TV viewer or My Contents in vconf (Shown).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications
{
    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string Main = "http://tizen.org/appcontrol/operation/main";
        public const string View = "http://tizen.org/appcontrol/operation/view";
    }

    public enum AppControlReplyResult
    {
        AppStarted = 1,
        Succeeded = 0,
        Failed = -1,
        Canceled = -2,
    }

    public delegate void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result);

    public sealed class SafeAppControlHandle : global::System.Runtime.InteropServices.SafeHandle
    {
        public SafeAppControlHandle() : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => true;
    }

    public class AppControl
    {
        public AppControl()
        {
        }

        /// <summary>
        /// The flag is ignored here, so the reply callback gets AppStarted whether or not it was
        /// asked for; in Tizen that result is sent only when this flag is set.
        /// </summary>
        public AppControl(bool enableAppStartedResultEvent)
        {
        }

        /// <summary>Wraps a native app control handle; this platform's requests carry no native state.</summary>
        public AppControl(SafeAppControlHandle handle)
        {
        }

        public string Operation { get; set; }
        public string ApplicationId { get; set; }
        public string Uri { get; set; }
        public string Mime { get; set; }
        public string Category { get; set; }
        public ExtraDataCollection ExtraData { get; } = new ExtraDataCollection();

        /// <summary>The request as a native app control, for the native services that take one (NativeAppControl).</summary>
        public SafeAppControlHandle SafeAppControlHandle => NativeAppControl.Create(this);

        /// <summary>The launch request, printed as one line; the app host hands it to a handler if one is set.</summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            SendLaunchRequest(launchRequest, null);
        }

        public static void SendLaunchRequest(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            if (launchRequest == null)
                throw new ArgumentNullException(nameof(launchRequest));
            string extra = string.Concat(launchRequest.ExtraData.GetKeys().Select(k =>
                " " + k + "=" + (launchRequest.ExtraData.IsCollection(k) ? string.Join(",", launchRequest.ExtraData.Get<IEnumerable<string>>(k)) : launchRequest.ExtraData.Get<string>(k))));
            Console.WriteLine("launch request: operation=" + launchRequest.Operation + " app=" + launchRequest.ApplicationId +
                (launchRequest.Uri != null ? " uri=" + launchRequest.Uri : "") + (launchRequest.Mime != null ? " mime=" + launchRequest.Mime : "") + extra);
            Shown(launchRequest);
            LaunchRequested?.Invoke(launchRequest);
            // A launch of the running app reaches it as an app control, on its main loop.
            if (Application.Current is CoreApplication app && launchRequest.ApplicationId == app.ApplicationInfo.ApplicationId)
                AppHost.Post(() => app.ReceiveAppControl(launchRequest, launchRequest.ApplicationId));
            // The reply always comes at once, as AppStarted, with the launch request passed as the
            // reply too, and no Succeeded, Failed or Canceled ever follows; Tizen calls back when
            // the launched app answers.
            replyAfterLaunching?.Invoke(launchRequest, launchRequest, AppControlReplyResult.AppStarted);
        }

        /// <summary>Stand-in only: who is told of each launch request (the tests).</summary>
        public static event Action<AppControl> LaunchRequested;

        [global::System.Runtime.InteropServices.DllImport("libvconf.so.0")]
        private static extern int vconf_set_str(string key, string value);

        /// <summary>The inputs that the TV viewer switches to: the source type names of their numbers.</summary>
        private static readonly Dictionary<string, string> SourceNames = new Dictionary<string, string>
        {
            ["0"] = "TV", ["1"] = "AV1", ["2"] = "AV2", ["3"] = "AV3", ["7"] = "COMP1", ["8"] = "COMP2", ["9"] = "COMP3",
            ["13"] = "HDMI1", ["14"] = "HDMI2", ["15"] = "HDMI3", ["16"] = "HDMI4", ["38"] = "HDMI5", ["39"] = "HDMI6",
        };

        /// <summary>
        /// What the launched app's hosts keep in vconf: the TV viewer the input of change_source (and it tunes
        /// to change_source_with_svcid), My Contents the USB device of device_path (its unique key in the
        /// source service's USB list) as the current source; the app framework the UI app (one that no
        /// installed manifest declares a service, nor a system popup) shown full screen.
        /// </summary>
        internal static void Shown(AppControl request)
        {
            string app = request.ApplicationId;
            if (string.IsNullOrEmpty(app) || AppHost.InstalledPackages().Any(m => new Package(m).GetApplications(ApplicationType.Service).Any(a => a.ApplicationId == app)))
                return;
            if (app == "org.tizen.tv-viewer" && request.ExtraData.TryGet("change_source", out string number) && SourceNames.TryGetValue(number, out string name))
                vconf_set_str("memory/eden/source/current_source", global::System.Text.Json.JsonSerializer.Serialize(new { source_type = "tv-service", uuid = "SOURCE_TYPE_" + name }));
            if (app == "org.tizen.tv-viewer" && request.ExtraData.TryGet("change_source_with_svcid", out string service))
                Tune(service);
            if (app == "com.quavilor.tv.mycontents" && request.ExtraData.TryGet("device_path", out string path))
            {
                var usb = global::System.IO.File.ReadLines(global::System.IO.Path.Combine(AppHost.DeviceRoot, "source", "usb")).Select(l => l.Split('\t'))
                    .FirstOrDefault(f => f.Length >= 6 && (f[5] == path || f[0] == path));
                if (usb != null)
                    vconf_set_str("memory/eden/source/current_source", global::System.Text.Json.JsonSerializer.Serialize(new { source_type = "usb", uuid = usb[0] }));
            }
            // A system popup (<name>-syspopup) shows over the full-screen app and leaves it as it is.
            if (!app.EndsWith("-syspopup"))
                vconf_set_str("memory/appfw/current_fullscreen_appid", app);
        }

        /// <summary>The TV viewer tunes the TV service to a service that it has: the daemon keeps it as
        /// service=&lt;id&gt; in device/tv/state.</summary>
        private static void Tune(string service)
        {
            string tv = global::System.IO.Path.Combine(AppHost.DeviceRoot, "tv"), state = global::System.IO.Path.Combine(tv, "state");
            if (!global::System.IO.File.ReadLines(global::System.IO.Path.Combine(tv, "tvservice.conf")).Any(l => l.StartsWith("service " + service + " ")))
                return;
            var lines = global::System.IO.File.Exists(state) ? global::System.IO.File.ReadLines(state).Where(l => !l.StartsWith("service=")).ToList() : new List<string>();
            global::System.IO.File.WriteAllLines(state + "." + Environment.ProcessId, lines.Append("service=" + service));
            global::System.IO.File.Move(state + "." + Environment.ProcessId, state, true);
        }

        public class ExtraDataCollection : IEnumerable<KeyValuePair<string, object>>
        {
            private readonly Dictionary<string, object> items = new Dictionary<string, object>();

            public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => items.ToList().GetEnumerator();

            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

            public int Count => items.Count;

            public void Add(string key, string value) => items[key] = value;

            public void Add(string key, IEnumerable<string> value) => items[key] = value.ToList();

            public T Get<T>(string key) => (T)Get(key);

            public object Get(string key)
            {
                if (!items.TryGetValue(key, out var value))
                    throw new KeyNotFoundException(key);
                return value;
            }

            public bool TryGet(string key, out string value)
            {
                value = items.TryGetValue(key, out var v) ? v as string : null;
                return value != null;
            }

            public bool TryGet(string key, out IEnumerable<string> value)
            {
                value = items.TryGetValue(key, out var v) ? v as IEnumerable<string> : null;
                return value != null;
            }

            public IEnumerable<string> GetKeys() => items.Keys.ToList();

            public bool IsCollection(string key) => items.TryGetValue(key, out var v) && !(v is string);

            public bool Remove(string key) => items.Remove(key);
        }
    }

    public class ReceivedAppControl : AppControl
    {
        internal ReceivedAppControl(AppControl request, string callerApplicationId)
        {
            Operation = request.Operation;
            ApplicationId = request.ApplicationId;
            Uri = request.Uri;
            Mime = request.Mime;
            Category = request.Category;
            CallerApplicationId = callerApplicationId;
            foreach (var key in request.ExtraData.GetKeys())
            {
                if (request.ExtraData.IsCollection(key))
                    ExtraData.Add(key, request.ExtraData.Get<IEnumerable<string>>(key));
                else
                    ExtraData.Add(key, request.ExtraData.Get<string>(key));
            }
        }

        public string CallerApplicationId { get; }

        public bool IsReplyRequest => false;
    }

    public enum BundleType
    {
        None = -1,
        String = 1,
        StringArray = 3,
        Byte = 2,
    }

    public class Bundle : IDisposable
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public int Count => items.Count;

        public IEnumerable<string> Keys => items.Keys.ToList();

        public bool Contains(string key) => items.ContainsKey(key);

        public void AddItem(string key, string value) => items.Add(key, value);

        public void AddItem(string key, byte[] value) => items.Add(key, value);

        public void AddItem(string key, IEnumerable<string> value) => items.Add(key, value.ToArray());

        public object GetItem(string key)
        {
            if (!items.TryGetValue(key, out var value))
                throw new ArgumentException("no item with key " + key);
            return value;
        }

        public T GetItem<T>(string key) => (T)GetItem(key);

        public bool TryGetItem(string key, out string value)
        {
            value = items.TryGetValue(key, out var v) ? v as string : null;
            return value != null;
        }

        public bool TryGetItem(string key, out byte[] value)
        {
            value = items.TryGetValue(key, out var v) ? v as byte[] : null;
            return value != null;
        }

        public bool TryGetItem(string key, out IEnumerable<string> value)
        {
            value = items.TryGetValue(key, out var v) ? v as string[] : null;
            return value != null;
        }

        public BundleType GetItemType(string key)
        {
            if (!items.TryGetValue(key, out var v))
                return BundleType.None;
            return v is string ? BundleType.String : v is byte[] ? BundleType.Byte : BundleType.StringArray;
        }

        public bool RemoveItem(string key) => items.Remove(key);

        /// <summary>The bundle as text that Decode reads back: a line an item, type, key and value in base64.</summary>
        public string Encode()
        {
            // The format is this stub's own (tab-separated type, base64 key and value, with arrays
            // joined by commas), not Tizen's native bundle encoding, so only this Decode reads it
            // back.
            static string B64(string text) => Convert.ToBase64String(global::System.Text.Encoding.UTF8.GetBytes(text));
            return string.Join("\n", items.Select(i => (int)GetItemType(i.Key) + "\t" + B64(i.Key) + "\t" + (i.Value switch
            {
                string s => B64(s),
                byte[] b => Convert.ToBase64String(b),
                _ => string.Join(",", ((string[])i.Value).Select(B64)),
            })));
        }

        public static Bundle Decode(string bundleRaw)
        {
            static string Text(string b64) => global::System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(b64));
            if (bundleRaw == null)
                throw new ArgumentException("Invalid bundle raw", nameof(bundleRaw));
            var bundle = new Bundle();
            foreach (var line in bundleRaw.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                var f = line.Split('\t');
                if (f.Length != 3 || !int.TryParse(f[0], out int type))
                    throw new ArgumentException("Invalid bundle raw", nameof(bundleRaw));
                if (type == (int)BundleType.String)
                    bundle.AddItem(Text(f[1]), Text(f[2]));
                else if (type == (int)BundleType.Byte)
                    bundle.AddItem(Text(f[1]), Convert.FromBase64String(f[2]));
                else
                    bundle.AddItem(Text(f[1]), f[2].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Text));
            }
            return bundle;
        }

        public void Dispose()
        {
        }
    }
}

// Stand-in for the TV's app host: the launcher (package identity, security label, app folders) and the
// main loop, with the commands read from standard input (see the README, "Programs").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;

namespace Tizen.Applications
{
    /// <summary>A package's manifest in its plainest form: package and app ids, metadata, privileges.</summary>
    public class PackageManifest
    {
        public string PackageId { get; private set; }
        public string Version { get; private set; }
        public string Path { get; private set; }
        public List<string> ApplicationIds { get; } = new List<string>();
        public Dictionary<string, string> Metadata { get; } = new Dictionary<string, string>();
        public List<string> Privileges { get; } = new List<string>();

        public static PackageManifest Load(string path)
        {
            if (!File.Exists(path))
                return null;
            var root = XDocument.Load(path).Root;
            var m = new PackageManifest { Path = path, PackageId = (string)root.Attribute("package"), Version = (string)root.Attribute("version") ?? "1.0.0" };
            foreach (var e in root.Descendants())
            {
                if (e.Attribute("appid") != null)
                    m.ApplicationIds.Add((string)e.Attribute("appid"));
                else if (e.Name.LocalName == "metadata")
                    m.Metadata[(string)e.Attribute("key")] = (string)e.Attribute("value") ?? "";
                else if (e.Name.LocalName == "privilege")
                    m.Privileges.Add(e.Value.Trim());
            }
            return m;
        }
    }

    public static class AppHost
    {
        public static readonly string TvRoot = Environment.GetEnvironmentVariable("TV_ROOT") ??
            typeof(AppHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "TvRoot").Value;
        public static string AppsRoot => global::System.IO.Path.Combine(TvRoot, "apps");
        public static string DeviceRoot => global::System.IO.Path.Combine(TvRoot, "device");

        /// <summary>The manifest of the program that runs (beside its binaries), or null.</summary>
        public static readonly PackageManifest Current = PackageManifest.Load(global::System.IO.Path.Combine(AppContext.BaseDirectory, "tizen-manifest.xml"));

        static AppHost()
        {
            if (Current != null)
                SetProcessLabel(Current.PackageId);
        }

        public static string PackageRoot(string packageId) => global::System.IO.Path.Combine(AppsRoot, packageId);

        public static IEnumerable<PackageManifest> InstalledPackages()
        {
            if (!Directory.Exists(AppsRoot))
                yield break;
            foreach (var dir in Directory.GetDirectories(AppsRoot).OrderBy(d => d))
            {
                var m = PackageManifest.Load(global::System.IO.Path.Combine(dir, "tizen-manifest.xml"));
                if (m != null)
                    yield return m;
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int mount(string source, string target, string fstype, ulong flags, IntPtr data);
        private const ulong MS_BIND = 4096;
        private static string labelFile;

        /// <summary>
        /// What the TV's launcher does when it starts a package's process: it gives the process the
        /// package's security label ("User::Pkg::&lt;package id&gt;"), which the code reads from
        /// /proc/self/attr/current. A kernel without that security module answers nothing there, so the
        /// label is a file bound over that path for this process alone (as root).
        /// </summary>
        public static void SetProcessLabel(string packageId)
        {
            lock (typeof(AppHost))
            {
                string label = "User::Pkg::" + packageId;
                if (labelFile == null)
                {
                    int pid = Environment.ProcessId;
                    string dir = global::System.IO.Path.Combine(DeviceRoot, "smack");
                    Directory.CreateDirectory(dir);
                    labelFile = global::System.IO.Path.Combine(dir, pid.ToString());
                    File.WriteAllText(labelFile, label);
                    if (mount(labelFile, "/proc/" + pid + "/attr/current", null, MS_BIND, IntPtr.Zero) != 0)
                        Log.Warn("APPHOST", "cannot give the process its label (errno " + Marshal.GetLastWin32Error() + ")");
                    return;
                }
                using (var f = new FileStream(labelFile, FileMode.Truncate, FileAccess.Write))
                {
                    var bytes = global::System.Text.Encoding.UTF8.GetBytes(label);
                    f.Write(bytes, 0, bytes.Length);
                }
            }
        }

        // ---- the main loop ----
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static readonly List<(DateTime due, int id, Action act)> timers = new List<(DateTime, int, Action)>();
        private static readonly Dictionary<string, Action<string[]>> commands = new Dictionary<string, Action<string[]>>();
        private static int timerSeq, loopRun;
        private static volatile bool running;
        private static Thread loopThread;

        public static bool IsMainThread => Thread.CurrentThread == loopThread;

        /// <summary>Runs work on the main loop.</summary>
        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the main loop once, after the delay; returns an id for CancelTimer.</summary>
        public static int AddTimer(int delayMs, Action action)
        {
            lock (timers)
            {
                int id = ++timerSeq;
                timers.Add((DateTime.UtcNow.AddMilliseconds(delayMs), id, action));
                queue.Add(() => { });
                return id;
            }
        }

        public static void CancelTimer(int id)
        {
            lock (timers)
                timers.RemoveAll(t => t.id == id);
        }

        /// <summary>Lets the time pass for the main loop's timers: each comes that much sooner.</summary>
        internal static void PassTime(TimeSpan time)
        {
            lock (timers)
                for (int i = 0; i < timers.Count; i++)
                    timers[i] = (timers[i].due - time, timers[i].id, timers[i].act);
        }

        /// <summary>A command of standard input ("name arg ..."), acted on in the main loop.</summary>
        public static void AddCommand(string name, Action<string[]> handler) => commands[name] = handler;

        /// <summary>Raised when the program's window is shown, or hidden or lowered (the UI toolkit's window tells it).</summary>
        public static event Action WindowShown, WindowHidden;

        public static void OnWindowShown() => WindowShown?.Invoke();
        public static void OnWindowHidden() => WindowHidden?.Invoke();

        /// <summary>Ends the loop that runs when it is asked; one asked of a loop that has ended ends no later loop.</summary>
        public static void Quit()
        {
            int run = loopRun;
            queue.Add(() => running &= run != loopRun);
        }

        /// <summary>Runs the loop on the calling thread until Quit, reading commands from standard input.</summary>
        public static void RunLoop(Action started)
        {
            loopThread = Thread.CurrentThread;
            loopRun++;
            SynchronizationContext.SetSynchronizationContext(new HostSynchronizationContext());
            running = true;
            var input = Console.In;
            var reader = new Thread(() => ReadCommands(input)) { IsBackground = true, Name = "apphost-stdin" };
            started?.Invoke();
            reader.Start();
            while (running)
            {
                RunDueTimers();
                int wait;
                lock (timers)
                    wait = timers.Count == 0 ? 1000 : (int)Math.Clamp((timers.Min(t => t.due) - DateTime.UtcNow).TotalMilliseconds, 0, 1000);
                if (queue.TryTake(out var action, wait))
                    RunSafely(action);
            }
            running = false;
        }

        private static void RunDueTimers()
        {
            while (true)
            {
                Action act = null;
                lock (timers)
                {
                    int i = timers.FindIndex(t => t.due <= DateTime.UtcNow);
                    if (i < 0)
                        return;
                    act = timers[i].act;
                    timers.RemoveAt(i);
                }
                RunSafely(act);
                if (!running)
                    return;
            }
        }

        private static void RunSafely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log.Error("APPHOST", "unhandled exception in the main loop: " + e);
            }
        }

        private static void ReadCommands(TextReader input)
        {
            string line;
            while (running && (line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "wait" && words.Length > 1 && int.TryParse(words[1], out int ms))
                {
                    Thread.Sleep(ms);
                    continue;
                }
                if (words[0] == "quit")
                {
                    Quit();
                    return;
                }
                if (!commands.TryGetValue(words[0], out var handler))
                {
                    Log.Error("APPHOST", "unknown command: " + words[0]);
                    continue;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Post(() => { try { handler(words.Skip(1).ToArray()); } finally { done.Set(); } });
                    while (running && !done.Wait(100)) { }
                }
            }
        }

        /// <summary>Parses "key=value" words into an AppControl's extra data.</summary>
        internal static void AddExtraData(AppControl appControl, IEnumerable<string> words)
        {
            foreach (var w in words)
            {
                int eq = w.IndexOf('=');
                if (eq <= 0)
                    continue;
                string key = w.Substring(0, eq), value = w.Substring(eq + 1);
                if (key == "app")
                    appControl.ApplicationId = value;
                else if (key == "uri")
                    appControl.Uri = value;
                else
                    appControl.ExtraData.Add(key, value);
            }
        }
    }

    internal class HostSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => AppHost.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (AppHost.IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                AppHost.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}

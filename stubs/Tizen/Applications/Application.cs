// Stand-in for Tizen.Applications' application classes: Run(args) goes through the app host (AppHost):
// OnCreate, the launch AppControl to OnAppControlReceived, OnResume (UI apps: OnPause while the window is
// hidden or lowered, OnResume when it is shown on top again), the main loop, OnTerminate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tizen.Applications
{
    public class ApplicationInfo : IDisposable
    {
        /// <summary>The installed application with the id (its package found in the apps folder).</summary>
        public ApplicationInfo(string applicationId)
            : this(applicationId, AppHost.InstalledPackages().FirstOrDefault(m => m.ApplicationIds.Contains(applicationId))?.PackageId ?? applicationId)
        {
        }

        internal ApplicationInfo(string applicationId, string packageId)
        {
            ApplicationId = applicationId;
            PackageId = packageId;
            var manifest = PackageManifest.Load(global::System.IO.Path.Combine(AppHost.PackageRoot(packageId), "tizen-manifest.xml"));
            if (manifest != null)
                Metadata = manifest.Metadata;
        }

        public string ApplicationId { get; }
        public string PackageId { get; }
        public IDictionary<string, string> Metadata { get; } = new Dictionary<string, string>();
        public string ExecutablePath => AppHost.PackageRoot(PackageId) + "/bin/";
        public string SharedResourcePath => AppHost.PackageRoot(PackageId) + "/shared/res/";

        public void Dispose()
        {
        }
    }

    /// <summary>The package's folders in the apps folder, each ending in '/', as the TV gives them.</summary>
    public class DirectoryInfo
    {
        private readonly string root;

        internal DirectoryInfo(string packageId)
        {
            root = AppHost.PackageRoot(packageId) + "/";
        }

        private string Sub(string name)
        {
            string path = root + name + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        public string Root => root;
        public string Data => Sub("data");
        public string Cache => Sub("cache");
        public string Resource => Sub("res");
        public string SharedData => Sub("shared/data");
        public string SharedResource => Sub("shared/res");
        public string SharedTrusted => Sub("shared/trusted");
    }

    public abstract class Application : IDisposable
    {
        private DirectoryInfo directoryInfo;
        private ApplicationInfo applicationInfo;

        static Application()
        {
            _ = AppHost.Current;
        }

        public static Application Current { get; private set; }

        public DirectoryInfo DirectoryInfo => directoryInfo ??= new DirectoryInfo(PackageId);

        public ApplicationInfo ApplicationInfo => applicationInfo ??= new ApplicationInfo(AppHost.Current?.ApplicationIds.FirstOrDefault() ?? PackageId, PackageId);

        private static string PackageId => AppHost.Current?.PackageId ?? AppDomain.CurrentDomain.FriendlyName;

        public virtual void Run(string[] args)
        {
            Current = this;
        }

        public virtual void Exit()
        {
            AppHost.Quit();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class CoreApplication : Application
    {
        public event EventHandler Created;
        public event EventHandler Terminated;
        public event EventHandler<AppControlReceivedEventArgs> AppControlReceived;

        public override void Run(string[] args)
        {
            base.Run(args);
            AppHost.AddCommand("appcontrol", words =>
            {
                var request = new AppControl { Operation = words.Length > 0 ? words[0] : AppControlOperations.Default };
                // caller=<app id> names the app that sends it (the host by default).
                string caller = words.Skip(1).LastOrDefault(w => w.StartsWith("caller="))?.Substring(7) ?? "host";
                AppHost.AddExtraData(request, words.Skip(1).Where(w => !w.StartsWith("caller=")));
                OnAppControlReceived(new AppControlReceivedEventArgs(new ReceivedAppControl(request, caller)));
            });
            AppHost.RunLoop(() =>
            {
                OnCreate();
                var launch = new AppControl { Operation = AppControlOperations.Default, ApplicationId = ApplicationInfo.ApplicationId };
                AppHost.AddExtraData(launch, args ?? new string[0]);
                OnAppControlReceived(new AppControlReceivedEventArgs(new ReceivedAppControl(launch, ApplicationInfo.ApplicationId)));
                OnStarted();
            });
            OnTerminate();
            EndProcessAfterMain();
        }

        /// <summary>
        /// As the TV's launcher does, a program's process ends when its Main returns, whatever threads the
        /// program left running. Only where the app runs on the process's main thread (a program, not a
        /// test): the runtime marks that thread background once Main has returned.
        /// </summary>
        private static void EndProcessAfterMain()
        {
            var main = global::System.Threading.Thread.CurrentThread;
            if (main.ManagedThreadId != 1)
                return;
            new global::System.Threading.Thread(() =>
            {
                while (main.IsAlive && !main.IsBackground)
                    global::System.Threading.Thread.Sleep(100);
                Environment.Exit(Environment.ExitCode);
            }) { IsBackground = true, Name = "app-host-exit" }.Start();
        }

        internal virtual void OnStarted()
        {
        }

        protected virtual void OnCreate()
        {
            Created?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnTerminate()
        {
            Terminated?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            AppControlReceived?.Invoke(this, e);
        }

        protected virtual void OnLowMemory(LowMemoryEventArgs e)
        {
        }

        protected virtual void OnLocaleChanged(LocaleChangedEventArgs e)
        {
        }

        /// <summary>A request that the platform (not standard input) hands to the running app.</summary>
        internal void ReceiveAppControl(AppControl request, string callerApplicationId)
        {
            OnAppControlReceived(new AppControlReceivedEventArgs(new ReceivedAppControl(request, callerApplicationId)));
        }
    }

    public class ServiceApplication : CoreApplication
    {
    }

    public class CoreUIApplication : CoreApplication
    {
        public event EventHandler Resumed;
        public event EventHandler Paused;

        private bool paused, ended;

        /// <summary>The program's start is its launch: the app framework shows it full screen.</summary>
        public override void Run(string[] args)
        {
            AppControl.Shown(new AppControl { ApplicationId = ApplicationInfo.ApplicationId });
            base.Run(args);
            // Ended: the window's later changes, and a pause still queued, are no longer this app's.
            ended = true;
        }

        /// <summary>
        /// The platform pauses the app when its window is hidden or lowered (or on "pause"), and resumes
        /// a paused app once its window is shown again.
        /// </summary>
        internal override void OnStarted()
        {
            AppHost.AddCommand("pause", words => Pause());
            AppHost.WindowHidden += () => AppHost.Post(Pause);
            AppHost.WindowShown += () => AppHost.Post(() =>
            {
                if (paused && !ended)
                {
                    paused = false;
                    OnResume();
                }
            });
            OnResume();
        }

        private void Pause()
        {
            if (paused || ended)
                return;
            paused = true;
            OnPause();
        }

        protected virtual void OnResume()
        {
            Resumed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPause()
        {
            Paused?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl)
        {
            ReceivedAppControl = appControl;
        }

        public ReceivedAppControl ReceivedAppControl { get; }
    }

    public enum LowMemoryStatus
    {
        None = 0,
        Normal = 1,
        SoftWarning = 2,
        HardWarning = 4,
    }

    public class LowMemoryEventArgs : EventArgs
    {
        public LowMemoryEventArgs() { }
        public LowMemoryEventArgs(LowMemoryStatus status) { LowMemoryStatus = status; }
        public LowMemoryStatus LowMemoryStatus { get; } = LowMemoryStatus.Normal;
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(string locale)
        {
            Locale = locale;
        }

        public string Locale { get; }
    }
}

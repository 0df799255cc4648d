// Stand-in for Tizen.Applications' view of running applications. The app host runs one program per
// process: the running application is this process's own (its manifest's first app id), in the
// foreground while it runs; the recent applications are the installed ones this process asked to launch
// (AppControl.SendLaunchRequest), newest first. Other processes are not seen, so ApplicationTerminated
// is never raised here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Tizen.Applications
{
    public class RecentApplicationInfo : ApplicationInfo
    {
        internal RecentApplicationInfo(string applicationId, string packageId) : base(applicationId, packageId)
        {
        }
    }

    public class ApplicationTerminatedEventArgs : EventArgs
    {
        internal ApplicationTerminatedEventArgs(ApplicationRunningContext context)
        {
            ApplicationRunningContext = context;
        }

        public ApplicationRunningContext ApplicationRunningContext { get; }
    }

    public class ApplicationRunningContext : IDisposable
    {
        public enum AppState
        {
            Undefined = 0,
            Foreground,
            Background,
            Service,
            Terminated,
        }

        /// <summary>The running application with the id; throws when it does not run.</summary>
        public ApplicationRunningContext(string applicationId)
        {
            if (!ApplicationManager.IsRunning(applicationId))
                throw new ArgumentException("application " + applicationId + " is not running");
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }
        public string PackageId => AppHost.Current?.PackageId;
        public int ProcessId => Environment.ProcessId;
        public AppState State => AppState.Foreground;

        public void Dispose()
        {
        }
    }

    public static partial class ApplicationManager
    {
        private static readonly List<string> launched = LaunchHistory();

        private static List<string> LaunchHistory()
        {
            var list = new List<string>();
            AppControl.LaunchRequested += request =>
            {
                if (string.IsNullOrEmpty(request.ApplicationId))
                    return;
                lock (list)
                {
                    list.Remove(request.ApplicationId);
                    list.Insert(0, request.ApplicationId);
                }
            };
            return list;
        }

        private static string OwnAppId => AppHost.Current?.ApplicationIds.FirstOrDefault();

        public static event EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminated;

        public static bool IsRunning(string applicationId) => applicationId != null && (applicationId == OwnAppId || (applicationId == AmbientApp.AppId && AmbientApp.Running));

        /// <summary>The application id of the process, which must be this one.</summary>
        public static string GetAppId(int processId)
        {
            if (processId != Environment.ProcessId || OwnAppId == null)
                throw new ArgumentException("no application runs as process " + processId);
            return OwnAppId;
        }

        public static IEnumerable<RecentApplicationInfo> GetRecentApplications()
        {
            List<string> ids;
            lock (launched)
                ids = launched.ToList();
            var installed = AppHost.InstalledPackages().ToList();
            return ids.Select(id => (id, pkg: installed.FirstOrDefault(m => m.ApplicationIds.Contains(id))))
                      .Where(p => p.pkg != null)
                      .Select(p => new RecentApplicationInfo(p.id, p.pkg.PackageId))
                      .ToList();
        }
    }
}

/*
 * Drives the web app service through install, update, uninstall and account sync, and AppLaunch
 * through launch and termination, against a store entry made for each test. xUnit builds a new
 * instance for every test, so each test gets its own store id, package name and version 1.0.0
 * entry under the device's was folder. Dispose removes that entry and uninstalls whatever is still
 * installed. Run turns the callback-based requests into a blocking call that returns every event
 * up to a terminal one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Xunit;
using static Tizen.TV.DownloadableApplications.AppManager;

namespace FrontEnd.Tests
{
    public class DownloadableApplicationsTests : IDisposable
    {
        private static readonly string Was = Path.Combine(AppHost.DeviceRoot, "was");
        /// <summary>
        /// Made once per test instance, so tests never share an app in the store, the DB or the
        /// package root.
        /// </summary>
        private readonly string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
        private readonly string package;
        private readonly AppManager manager = new AppManager();

        public DownloadableApplicationsTests()
        {
            package = "W" + storeId.Substring(4);
            // Each test starts with version 1.0.0 in the store. The update test raises it later
            // with its own call.
            PutInStore("1.0.0");
        }

        public void Dispose()
        {
            Directory.Delete(Path.Combine(Was, "store", storeId), true);
            // The app is uninstalled only while its package directory is still there, so tests
            // that already uninstalled it skip this step.
            if (Directory.Exists(AppHost.PackageRoot(package)))
                Run(cb => manager.Uninstall(new InstallControl(storeId), cb));
        }

        /// <summary>
        /// This id goes into config.xml as the tizen:application id.
        /// </summary>
        private string AppId => package + ".Weather";

        /// <summary>The web app package as the store server holds it.</summary>
        private void PutInStore(string version)
        {
            string dir = Path.Combine(Was, "store", storeId);
            Directory.CreateDirectory(dir);
            // The version written here is what Update compares against the installed one.
            File.WriteAllText(Path.Combine(dir, "config.xml"),
                "<widget xmlns=\"http://www.w3.org/ns/widgets\" xmlns:tizen=\"http://tizen.org/ns/widgets\" version=\"" + version + "\">" +
                "<tizen:application id=\"" + AppId + "\" package=\"" + package + "\"/><name>Weather</name><icon src=\"icon.png\"/></widget>");
            File.WriteAllText(Path.Combine(dir, "index.html"), "<html><body>" + new string('x', 4000) + "</body></html>");
        }

        /// <summary>Starts a request and collects its events up to the last one.</summary>
        private static List<(CallBackEventType type, int progress, ErrorCodeEnum error)> Run(Action<InstallEventHandler> start)
        {
            // Callbacks may come on another thread than the waiting one, so every access to the
            // list is locked.
            var events = new List<(CallBackEventType, int, ErrorCodeEnum)>();
            using (var done = new ManualResetEventSlim())
            {
                start((id, type, progress, error, userData) =>
                {
                    lock (events)
                        events.Add((type, progress, error));
                    // Only these types end a request. Start and progress events are collected but
                    // keep the wait going.
                    if (type == CallBackEventType.WAS_EVENT_INSTALL_SUCCESS || type == CallBackEventType.WAS_EVENT_INSTALL_FALIED ||
                        type == CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED || type == CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS ||
                        type == CallBackEventType.WAS_EVENT_UNINSTALL_FAILED)
                        done.Set();
                });
                // A request that never reaches a terminal event fails the test after 10 s instead
                // of blocking it.
                Assert.True(done.Wait(10000), "the web app service did not finish");
            }
            // A copy is returned, so a callback that arrives late cannot change the list the test
            // checks.
            lock (events)
                return events.ToList();
        }

        [Fact]
        public void WebAppIsInstalledWithProgressFoundInTheDbThenUninstalled()
        {
            var installed = Run(cb => manager.Install(new InstallControl(storeId), cb));
            Assert.Equal(CallBackEventType.WAS_EVENT_INSTALL_START, installed.First().type);
            // Somewhere in the run the download has to reach 100 percent, before the success event
            // that carries 100 and no error.
            Assert.Contains(installed, e => e.type == CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS && e.progress == 100);
            Assert.Equal((CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, 100, ErrorCodeEnum.ErrNone), installed.Last());

            var db = new AppDB();
            DownloadableApp app = db.GetDownloadableApp(storeId);
            // A TV web app has one id, its package's: the app's id and the package name the home screen reads.
            Assert.Equal((package, package, "Weather", "1.0.0"), (app.AppId, app.PackageName, app.Title, app.Version));
            Assert.Contains(db.GetAppList(), a => a.StoreId == storeId);
            Assert.True(AppManagerExtension.IsApplicationInstalled(package));

            var uninstalled = Run(cb => manager.Uninstall(new InstallControl(storeId), cb));
            Assert.Equal(CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS, uninstalled.Last().type);
            // A store id that is not in the DB makes the lookup throw; it does not return null.
            Assert.Throws<DownLoadableAppException>(() => db.GetDownloadableApp(storeId));
            Assert.False(AppManagerExtension.IsApplicationInstalled(package));

            // UNINSTALL_FAILED is terminal, so Run returns with the not-installed error and does
            // not time out.
            var again = Run(cb => manager.Uninstall(new InstallControl(storeId), cb));
            Assert.Equal((CallBackEventType.WAS_EVENT_UNINSTALL_FAILED, ErrorCodeEnum.ErrAppIsNotInstalled), (again.Last().type, again.Last().error));
        }

        [Fact]
        public void UpdateInstallsOnlyANewerVersion()
        {
            Run(cb => manager.Install(new InstallControl(storeId), cb));

            var same = Run(cb => manager.Update(new InstallControl(storeId), cb));
            // The store still holds 1.0.0, so Update refuses with a version-not-changed error.
            Assert.Equal((CallBackEventType.WAS_EVENT_INSTALL_FALIED, ErrorCodeEnum.ErrAppVersionNotChanged), (same.Last().type, same.Last().error));

            // The config is rewritten in place, so the store now offers a newer version.
            PutInStore("1.1.0");
            var newer = Run(cb => manager.Update(new InstallControl(storeId), cb));
            Assert.Equal(CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, newer.Last().type);
            Assert.Equal("1.1.0", new AppDB().GetDownloadableApp(storeId).Version);
        }

        [Fact]
        public void SyncInstallsTheAppsOfTheAccount()
        {
            // The sync list names the account's store ids one per line; here it names only this
            // test's id.
            string syncList = Path.Combine(Was, "sync.list"), syncStatus = Path.Combine(Was, "sync_status");
            // The TV's apps were not in sync before: that state comes back after the test.
            string statusBefore = File.Exists(syncStatus) ? File.ReadAllText(syncStatus) : null;
            File.WriteAllText(syncList, storeId + "\n");
            var results = new List<SyncResultEventArgs>();
            List<MgrAppInfo> toInstall = null;
            // The state is declared out here so it can be checked after the finally block has
            // cleaned up.
            WASDBSyncState state;
            using (var done = new ManualResetEventSlim())
            {
                SyncListEventHandler onList = (s, e) => toInstall = e.AppsList;
                SyncEventHandler onResult = (s, e) =>
                {
                    lock (results)
                        results.Add(e);
                    // Per-app results such as SyncInstallSuccess arrive first and do not end the
                    // wait; only the overall success or failure does.
                    if (e.Result == SyncResult.SyncSuccess || e.Result == SyncResult.SyncFail)
                        done.Set();
                };
                manager.SyncListNotify += onList;
                manager.SyncResultNotify += onResult;
                try
                {
                    manager.AppSync(IntPtr.Zero);
                    Assert.True(done.Wait(10000), "the sync did not finish");
                    // The state is read before the finally block puts the sync status file back.
                    new AppDB().GetDBSyncStatus(out state);
                }
                finally
                {
                    manager.SyncListNotify -= onList;
                    manager.SyncResultNotify -= onResult;
                    File.Delete(syncList);
                    // If there was no status file before, it is deleted; otherwise its earlier
                    // contents are written back.
                    if (statusBefore == null)
                        File.Delete(syncStatus);
                    else
                        File.WriteAllText(syncStatus, statusBefore);
                }
            }

            // toInstall is set by the SyncListNotify handler and must list exactly this test's
            // app.
            Assert.Equal(new[] { storeId }, toInstall.Select(a => a.StoreId));
            Assert.Contains(results, e => e.Result == SyncResult.SyncInstallSuccess && e.StoreId == storeId);
            Assert.Equal(SyncResult.SyncSuccess, results.Last().Result);
            Assert.Equal(WASDBSyncState.WAS_TV_SYNC_DONE, state);
            // After the sync, the DB maps the store id to the package, as a direct install would.
            Assert.Equal(package, new AppDB().GetAppId(storeId));
        }

        [Fact]
        public void LaunchedWebAppRunsUntilTerminated()
        {
            Run(cb => manager.Install(new InstallControl(storeId), cb));
            var launcher = new AppLaunch();
            var states = new List<(string id, AppLaunch.LanchedState state)>();
            using (var shown = new ManualResetEventSlim())
            {
                // LaunchStatusChanged is static, so the handler is removed in finally; otherwise
                // it would keep firing into this test's closure during later tests.
                AppLaunch.LaunchStatusChangedEventHandler onStatus = e =>
                {
                    lock (states)
                        states.Add((e.StoreId, e.State));
                    // Either Showed or Fail ends the wait; the check that follows tells them
                    // apart.
                    if (e.State == AppLaunch.LanchedState.Showed || e.State == AppLaunch.LanchedState.Fail)
                        shown.Set();
                };
                AppLaunch.LaunchStatusChanged += onStatus;
                try
                {
                    // The launch names the app by its store id.
                    launcher.SendLaunchRequest(new AppControl { ApplicationId = storeId });
                    Assert.True(shown.Wait(10000), "the launch did not finish");
                    Assert.Equal((storeId, AppLaunch.LanchedState.Showed), states.Last());

                    launcher.GetAppStatus(storeId, out AppLaunch.AppRunningStatus status);
                    Assert.Equal(AppLaunch.AppRunningStatus.RUNNING, status);
                    launcher.TerminateApp(storeId);
                    launcher.GetAppStatus(storeId, out status);
                    Assert.Equal(AppLaunch.AppRunningStatus.STOPPED, status);
                    // Once the app is stopped, terminating it again throws.
                    Assert.Throws<DownLoadableAppException>(() => launcher.TerminateApp(storeId));
                }
                finally
                {
                    AppLaunch.LaunchStatusChanged -= onStatus;
                }
            }
        }

        [Fact]
        public void EachLaunchStatusArrivesOnceHoweverManyLaunchersWereMade()
        {
            Run(cb => manager.Install(new InstallControl(storeId), cb));
            // The home screen makes a new AppLaunch for every launch.
            new AppLaunch();
            var launcher = new AppLaunch();
            int showed = 0;
            using (var shown = new ManualResetEventSlim())
            {
                AppLaunch.LaunchStatusChangedEventHandler onStatus = e =>
                {
                    if (e.StoreId == storeId && e.State == AppLaunch.LanchedState.Showed)
                    {
                        // The handler may run on another thread, so the count is raised
                        // atomically.
                        Interlocked.Increment(ref showed);
                        shown.Set();
                    }
                };
                AppLaunch.LaunchStatusChanged += onStatus;
                try
                {
                    launcher.SendLaunchRequest(new AppControl { ApplicationId = storeId });
                    Assert.True(shown.Wait(10000), "the launch did not finish");
                    // Any duplicate delivery gets half a second to arrive before the count is
                    // checked.
                    Thread.Sleep(500);
                    Assert.Equal(1, showed);
                    // The app is terminated so no running instance is left for later tests.
                    launcher.TerminateApp(storeId);
                }
                finally
                {
                    AppLaunch.LaunchStatusChanged -= onStatus;
                }
            }
        }
    }
}

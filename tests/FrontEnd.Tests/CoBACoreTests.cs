using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ContentService;
using Xunit;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using SourceListApi = Tizen.TV.Service.SourceList.SourceList;
using SourceType = Tizen.TV.Service.CoBA.Core.Manager.SourceType;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The presentation layer that the framework's program hands in (BPIFactory loads it from the
    /// presentation package by its static Alloc): it shows nothing and keeps the message boxes it is
    /// asked to show. The home screen's own presentation (024) comes with the programs.
    /// </summary>
    public class TestPresentation : BPIBase
    {
        public const string PackageId = "org.tizen.frontend.tests.presentation";
        public static readonly ConcurrentQueue<MessageBox> MessageBoxes = new ConcurrentQueue<MessageBox>();

        /// <summary>While false, the package gives no presentation (Alloc answers null).</summary>
        private static bool available;

        public static BPIBase Alloc() => available ? new TestPresentation() : null;

        /// <summary>Installs the presentation package (this test assembly in its shared/res) and loads it.</summary>
        public static BPIBase Load()
        {
            if (BPIFactory.GetInstance() is TestPresentation)
                return BPIFactory.GetInstance();
            string root = AppHost.PackageRoot(PackageId);
            Directory.CreateDirectory(Path.Combine(root, "shared", "res"));
            File.WriteAllText(Path.Combine(root, "tizen-manifest.xml"),
                "<manifest package=\"" + PackageId + "\"><ui-application appid=\"" + PackageId + "\"/></manifest>");
            File.Copy(typeof(TestPresentation).Assembly.Location, Path.Combine(root, "shared", "res", "TestPresentation.dll"), true);
            BPIFactory.SetPackageName(PackageId);
            available = true;
            return BPIFactory.AllocInstance("TestPresentation.dll");
        }

        /// <summary>Leaves the factory as it was before: no presentation loaded.</summary>
        public static void Unload()
        {
            if (!(BPIFactory.GetInstance() is TestPresentation))
                return;
            available = false;
            BPIFactory.SetPackageName(PackageId);
            BPIFactory.AllocInstance("TestPresentation.dll");
        }

        private class Timer : CSTimer
        {
            private readonly uint ms;
            private ITimer handler;
            private int id = -1;

            public Timer(uint ms) => this.ms = ms;
            public override void Start(string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
            {
                Stop();
                id = AppHost.AddTimer((int)ms, () =>
                {
                    id = -1;
                    if (handler != null && handler.OnTimer())
                        Start();
                });
            }
            public override void Stop(bool sync = true)
            {
                if (id >= 0)
                    AppHost.CancelTimer(id);
                id = -1;
            }
            public override void SetHandler(ITimer timer) => handler = timer;
            public override void Delete() => Stop();
        }

        private class Library : LibraryBase
        {
            public override CSTimer GetTimer(uint ms) => new Timer(ms);
        }

        public void RegisterEvent(OnBPIListener listener) { }
        public void UnregisterEvent(OnBPIListener listener) { }
        public object AddItem(object parent, Entity entity) => entity;
        public object InsertItem(object parent, object previous, Entity entity) => entity;
        public bool UpdateItem(object curr, Entity entity) => true;
        public bool RemoveItem(object curr) => true;
        public bool MoveItem(object parentObj, object previous, object curr) => true;
        public bool RequestMove(object obj, bool timeout = false) => false;
        public bool SetFocus(object curr) => true;
        public bool IsOnScreen(object curr) => false;
        public bool IsVisible(object curr) => false;
        public bool ShowMenu() => false;
        public Entity FocusedEntity() => null;
        public void Create() { }
        public void Destroy() { }
        public void Start() { }
        public void Stop() { }
        public void Pause() { }
        public void SetWindowVisible(bool visible, bool keepVisible = false) { }
        public Tizen.Applications.DirectoryInfo DirInfo() => Application.Current.DirectoryInfo;
        public ApplicationInfo AppInfo() => null;
        public void SetResourceRootDir(string dir) { }
        public void SetGetURLHandler(GetPathHandler handler) { }
        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler) { }
        public void SetUseDoneImageHandler(UseDoneImageHandler handler) { }
        public void NotifyDownloadDone(string url) { }
        public void RegisterApp(BPIMain app) { }
        public void RunApplication(string[] args) { }
        public void ShowMessageBox(MessageBox msgBox) => MessageBoxes.Enqueue(msgBox);
        public void ShowToastPopup(ToastPopup toastPopup) { }
        public void ShowToastDebugPopup(ToastPopup toastPopup) { }
        public void RegisterWidget(ExternalWidget widget) { }
        public void UnregisterWidget(ExternalWidget widget) { }
        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Gray, bool keepVisible = false) { }
        public bool IsMenuVisible() => false;
        public bool IsMessageBoxVisible() => false;
        public bool IsMovingMode() => false;
        public bool RegisterViewFactory(object viewFactory) => false;
        public bool UnregisterViewFactory(object viewFactory) => false;
        public IDisposable NewBulkOperation() => new MemoryStream();
        public RemoteType RemoteType() => default(RemoteType);
        public int MainThreadID() => CoBAHost.LoopThreadId;
        public LibraryBase GetLibrary() => new Library();
        public void Show(VisibleType type) { }
        public void Hide(VisibleType type) { }
        public int WindowID() => 0;
    }

    public class CoBACoreTests : IDisposable
    {
        public void Dispose()
        {
            TestPresentation.Unload();
            CoBAHost.Stop();
        }

        private class Service : IHandleService, IServiceReady
        {
            public readonly BlockingCollection<(string command, Dictionary<string, string> values)> Commands = new BlockingCollection<(string, Dictionary<string, string>)>();
            public readonly BlockingCollection<string> Ready = new BlockingCollection<string>();

            public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
            {
                Commands.Add((command, values));
                callback?.Invoke("done:" + values["key"]);
            }

            public void OnServiceReady(string command) => Ready.Add(command);
        }

        [Fact]
        public void ServiceCommandIsRegisteredInvokedAndReportedReady()
        {
            CoBAHost.Start();
            var services = Singleton<ServiceManager>.GetInstance();
            string command = "coba_core_test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var service = new Service();

            Assert.False(services.IsServiceReady(command));
            Assert.False(services.InvokeService(command, new Dictionary<string, string> { { "key", "value" } }));
            // A waiter registered before the command is told once a handler registers.
            Assert.NotNull(services.RegisterServiceReady(command, service));

            object token = services.RegisterCommand(command, "<p>test command</p>", service);
            Assert.True(services.IsServiceReady(command));
            Assert.True(service.Ready.TryTake(out string ready, 5000));
            Assert.Equal(command, ready);

            object reply = null;
            Assert.True(services.InvokeService(command, new Dictionary<string, string> { { "key", "value" } }, o => reply = o));
            Assert.True(service.Commands.TryTake(out var invoked, 0));
            Assert.Equal(command, invoked.command);
            Assert.Equal("value", invoked.values["key"]);
            Assert.Equal("done:value", reply);

            // With its only handler gone the command stays known but nothing runs it.
            Assert.True(services.UnregisterCommand(token));
            Assert.True(services.IsServiceReady(command));
            Assert.False(services.InvokeService(command, new Dictionary<string, string> { { "key", "again" } }));
            Assert.Equal(0, service.Commands.Count);
            GC.KeepAlive(service);
        }

        [Fact]
        public void AppIsLaunchedThroughAppControlAndRefusedWithItsMessageWithoutTheDisclaimer()
        {
            CoBAHost.Start();
            TestPresentation.Load();
            // The terms are not agreed (as the setting was before the disclaimer was first read).
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "{\"tnc\":\"false\",\"pp\":\"false\"}");
            var requests = new BlockingCollection<AppControl>();
            Action<AppControl> onLaunch = request => requests.Add(request);
            AppControl.LaunchRequested += onLaunch;
            try
            {
                // An app that needs no agreement is launched with the payload.
                AppLauncher.LaunchApp("org.tizen.frontend.tests.target", new Dictionary<string, string> { { "caller_id", "home" } });
                Assert.True(requests.TryTake(out AppControl launched, 5000));
                Assert.Equal("org.tizen.frontend.tests.target", launched.ApplicationId);
                Assert.Equal("home", launched.ExtraData.Get<string>("caller_id"));

                // One that does is refused, and the terms' message is shown instead.
                while (TestPresentation.MessageBoxes.TryDequeue(out _)) { }
                AppLauncher.LaunchApp("org.tizen.ambientapp");
                Assert.False(requests.TryTake(out _, 500));
                Assert.True(TestPresentation.MessageBoxes.TryDequeue(out MessageBox shown));
                Assert.Equal("Terms and Conditions", shown.Title());
                Assert.Equal("Agree to the terms and conditions to use this feature now.", shown.Contents());
                Assert.Equal(new[] { "Setup", "Cancel" }, shown.ListButtons().Select(b => b.Text()).ToArray());
            }
            finally
            {
                AppControl.LaunchRequested -= onLaunch;
            }
        }

        private class ContentListener : IContentStatusListener
        {
            public readonly BlockingCollection<string> Updates = new BlockingCollection<string>();
            public void OnUpdate(string id) => Updates.Add(id);
        }

        [Fact]
        public void PreviewFromAContentDBChangeIsHandedToItsListeners()
        {
            CoBAHost.Start();
            TestPresentation.Load();
            // The previews follow the content DB.
            PreviewManager.EnableSync();

            // The content DB numbers sections and tiles across all packages.
            int id = new Random().Next(100000, 999999);
            string package = "org.tizen.preview" + id;
            string section = "section@" + id, tile = "tile@" + (id + 1);
            Func<int, string> metadata = version => "{\"app_pkg_name\":\"" + package + "\",\"sections\":[{\"_id\":" + id + ",\"title\":\"Continue watching\"," +
                "\"tiles\":[{\"_id\":" + (id + 1) + ",\"title\":\"Episode 3\",\"subtitle\":\"" + version + " min left\",\"action_play_url\":\"play://ep3\"}]}]}";
            var pm = PreviewManager.GetInstance();
            var listener = new ContentListener();
            pm.RegisterContentStatusListener(listener, package);

            // The preview manager starts listening once the content service and the presentation are
            // up: the package's previews change again until the manager has taken a change.
            string updated = null;
            for (int i = 0; i < 20 && updated == null; i++)
            {
                Assert.True(ContentDBAPI.SetPreviewMetadata(metadata(i), package));
                listener.Updates.TryTake(out updated, 1000);
            }
            Assert.Equal(package, updated);
            // (A change written just before may still be rebuilding the package's tree.)
            Assert.True(CoBAHost.WaitFor(() => pm.Childs(package)?.Length == 1));
            Assert.Equal(new[] { section }, pm.Childs(package));
            Assert.Equal(new[] { tile }, pm.Childs(section));
            string data = pm.Data(tile);
            Assert.Contains("\"title\":\"Episode 3\"", data);
            Assert.Contains("\"action_play_url\":\"play://ep3\"", data);
            Assert.Contains("\"section_title\":\"Continue watching\"", data);
            GC.KeepAlive(listener);
        }

        [Fact]
        public void SourceListIsBuiltFromTheSourceServiceAndAChangeIsReported()
        {
            CoBAHost.Start();
            // The source service is up (its ready mark).
            Directory.CreateDirectory("/run/user/5001");
            File.WriteAllText("/run/user/5001/source_service_ready", "");
            var changes = new BlockingCollection<SourceListChangedEventArgs>();
            SourceManager.SourceListChangedEvent handler = (sender, e) => changes.Add(e);
            var sources = SourceManager.GetInstance();
            sources.RegisterEventHandler(handler);

            // The list as the source service has it: the connected inputs (the tuner, HDMI 1 with its
            // detected device, the USB drive); HDMI 2, with nothing connected, is left out.
            Dictionary<string, SourceInfo> list = null;
            Assert.True(CoBAHost.WaitFor(() =>
            {
                sources.GetCurrentSourceInfoList(out list);
                return list.Count > 0;
            }));
            Assert.Equal(new[] { SourceType.TV, SourceType.HDMI1, SourceType.USB }, list.Values.Select(s => s.SourceType).OrderBy(s => s).ToArray());
            var hdmi1 = list.Single(s => s.Value.SourceType == SourceType.HDMI1);
            Assert.Equal("Game Console", hdmi1.Value.DetectedName);

            // The user names HDMI 1: the service reports the change, and the manager hands it on. (The
            // name it had is given back after the test: later tests find the source list as the device has it.)
            string name = "Console " + Guid.NewGuid().ToString("N").Substring(0, 4);
            SourceListApi.GetSourceEditName((int)SourceType.HDMI1, out string before, -1);
            try
            {
                SourceListApi.SetSourceEditName((int)SourceType.HDMI1, name, -1);
                SourceListChangedEventArgs change = null;
                Assert.True(CoBAHost.WaitFor(() => changes.TryTake(out change) && change.modifiedList.Contains(hdmi1.Key) &&
                    change.sourceInfoList[hdmi1.Key].EditName == name));
                Assert.Empty(change.addedList);
                Assert.True(sources.GetSourceInfo(hdmi1.Key, out SourceInfo info));
                Assert.Equal(name, info.EditName);
            }
            finally
            {
                SourceListApi.SetSourceEditName((int)SourceType.HDMI1, before, -1);
            }
            GC.KeepAlive(handler);
        }
    }
}

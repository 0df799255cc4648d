using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using AvocPictureModee = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.ContentService;
using Xunit;
using SourceListApi = Tizen.TV.Service.SourceList.SourceList;
using SourceType = Tizen.TV.Service.CoBA.Core.Manager.SourceType;

namespace FrontEnd.Tests
{
    public class CoBACoreTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        /// <summary>
        /// Loads the home screen's presentation (024's ImplNUI) from its package on the main loop, as the
        /// first screen's CoBA.Initialize does; once a process.
        /// </summary>
        private static void LoadPresentation()
        {
            if (BPIFactory.GetInstance()?.GetType().Name == "ImplNUI")
                return;
            var loaded = new BlockingCollection<Exception>();
            AppHost.Post(() =>
            {
                try
                {
                    BPIFactory.SetPackageName("com.quavilor.tv.coba.edenview");
                    BPIFactory.AllocInstance("ImplNUI.dll", "com.quavilor.tv.coba.edenview");
                    loaded.Add(null);
                }
                catch (Exception e)
                {
                    loaded.Add(e);
                }
            });
            Assert.True(loaded.TryTake(out Exception error, 10000));
            Assert.Null(error);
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
        public void AppLaunchIsRefusedWithoutTheDisclaimerAndItsMessageBoxSetupButtonLaunchesTheSetup()
        {
            // The first screen with its home layout (two web apps in the app row); the first web app is
            // no longer installed, and the TV has its app store.
            using (var screen = new FirstScreenTests())
            {
                string storeId = screen.storeIds[0];
                using (var uninstalled = new ManualResetEventSlim())
                {
                    new AppManager().Uninstall(new InstallControl(storeId), (id, type, progress, error, userData) =>
                    {
                        if (type == AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS)
                            uninstalled.Set();
                    });
                    Assert.True(uninstalled.Wait(10000));
                }
                string store = AppHost.PackageRoot("com.quavilor.tv.store");
                Directory.CreateDirectory(store);
                File.WriteAllText(Path.Combine(store, "tizen-manifest.xml"),
                    "<manifest package=\"com.quavilor.tv.store\"><ui-application appid=\"com.quavilor.tv.store\"/></manifest>");
                // The terms are not agreed (as the setting was before the disclaimer was first read).
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "{\"tnc\":\"false\",\"pp\":\"false\"}");
                try
                {
                    using (var run = FirstScreenTests.Start())
                    {
                        run.Send("wait 4000");
                        FirstScreenTests.FocusTile(run, "d/webapp@" + storeId);
                        // Return on the tile of the app that is not installed launches the store at its
                        // page, which needs the terms: the launch is refused, and the presentation's
                        // message box asks for them instead.
                        run.Send("key Return");
                        run.Send("wait 1000");
                        var box = FirstScreenTests.Subtree(FirstScreenTests.Dump(run), "PopupBottom 'EdenMessage'");
                        Assert.EndsWith("shown", box[0]);
                        Assert.Contains(box, l => l.EndsWith("text=\"Terms and Conditions\""));
                        Assert.Contains(box, l => l.EndsWith("text=\"Agree to the terms and conditions to use this feature now.\""));
                        // Its buttons, Setup (focused) and Cancel.
                        var setup = FirstScreenTests.Subtree(box, "ButtonBasicText '1-2-4-1'");
                        Assert.EndsWith(" focused", setup[0]);
                        Assert.EndsWith("text=\"Setup\"", setup.Last());
                        Assert.EndsWith("text=\"Cancel\"", FirstScreenTests.Subtree(box, "ButtonBasicText '1-2-4-2'").Last());
                        Assert.DoesNotContain(run.Seen, l => l.Contains("launch request: ") && l.Contains(" app=com.quavilor.tv.store"));
                        // Return: Setup launches the setup at its terms page (an app that needs no
                        // agreement), with its payload.
                        run.Send("key Return");
                        run.Expect("launch request: operation= app=org.tizen.wizard type=SMARTHUB_SETUP start_page=wizard-terms __K_RELOCATE_BELOW=com.quavilor.tv.daldatra");
                    }
                }
                finally
                {
                    Directory.Delete(store, true);
                }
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
            LoadPresentation();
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

            // The preview manager starts listening once the content service (whose ready mark it waits
            // for 30 s at most) and the presentation are up: the package's previews change again until
            // the manager has taken a change.
            string updated = null;
            for (int i = 0; i < 40 && updated == null; i++)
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

        [Fact]
        public void TheComponentCacheOfTheFirstStartNamesTheComponentsOfEveryPackage()
        {
            // The first screen's start with no component cache: the component packages load on worker threads, and
            // the cache is written once they all have, so the next start finds their components in it.
            using (new ComponentScreen())
            using (ComponentScreen.Start())
            {
                Assert.True(CoBAHost.WaitFor(() =>
                {
                    var ids = ComponentScreen.Cached("components.cache").Split('\n').Select(l => l.Trim()).ToList();
                    return new[] { "s/apps", "s/home", "s/livetv" }.All(ids.Contains);
                }, 60000), "the component cache lacks the components of the packages");
            }
        }

        [Fact]
        public void StoreMoviePictureModesAreNamedMovie()
        {
            Assert.True(Picture.GetPictureMode(AvocPictureModee.MODE_PICTURE_MOVIE, out string movie));
            Assert.True(Picture.GetPictureMode(AvocPictureModee.MODE_PICTURE_GAME, out string game));
            Assert.NotEqual(game, movie);
            foreach (var mode in new[] { AvocPictureModee.MODE_PICTURE_STORE_MOVIE, AvocPictureModee.MODE_PICTURE_STORE_SDRCINEMA })
            {
                Assert.True(Picture.GetPictureMode(mode, out string text));
                Assert.Equal(movie, text);
            }
        }
    }
}

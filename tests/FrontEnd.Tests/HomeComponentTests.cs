using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>The Home tile (009 with its resources 032, the package com.quavilor.tv.coba.home) on the first screen.</summary>
    public class HomeComponentTests : IDisposable
    {
        private readonly ComponentScreen screen = new ComponentScreen(agreed: false);
        private readonly string token;

        public HomeComponentTests()
        {
            // The TV's access token to its servers (ComSS keeps it).
            token = Vconf.GetString("db/comss/atoken");
            Vconf.SetString("db/comss/atoken", "token-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            screen.Dispose();
            Vconf.SetString("db/comss/atoken", token ?? "");
        }

        [Fact]
        public void TermsLayerShowsUntilAgreedThenTheSectionsComeFromTheServer()
        {
            string app = screen.Install("Weather");
            screen.Serve(path => path == "/fso/firstscreen/v1/discoveryhome"
                ? "{\"rsp\":{\"HOME_PREVIEW\":{\"SECTIONS\":[{\"COBA_ID\":\"s/home.layer@apps\",\"ITEMS\":[{\"COBA_ID\":\"d/webapp@" + app + "\"}]}," +
                  "{\"COBA_ID\":\"s/home.layer@later\"}]}}}"
                : null, "fso");
            using (var run = ComponentScreen.Start())
            {
                run.Send("wait 6000");
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=s/setup.layer@TnCAgree to parent=s/home"));
                // The installed app is added to home (an app control with its store id): its tile has its title and icons.
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default appId=" + app);
                FirstScreenTests.Dump(run);
                // The added tile is left moving: Back ends the move.
                ComponentScreen.Keys(run, "XF86Back");

                // The viewer agrees to the terms: the sections of the home server replace the terms layer.
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "{\"tnc\":\"true\",\"pp\":\"true\"}");
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1);
                Assert.True(CoBAHost.WaitFor(() => ComponentScreen.Cached(".homeCache").Contains("s/home.layer@apps"), 30000));
                Assert.Contains("/fso/firstscreen/v1/discoveryhome", screen.Asked);
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=s/home.layer@later to parent=s/home"));
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.RemoveItem ID=s/setup.layer@TnCAgree"));

                // The Home page shows the section with the app's tile; Return on it: the web app service launches the app.
                ComponentScreen.Focus(run, "s/home");
                ComponentScreen.Keys(run, "Up");
                var page = HomePage(FirstScreenTests.Dump(run));
                Assert.Equal(new[] { "ItemView0-0" }, page.Where(l => l.Contains("'ItemView")).Select(l => l.Split('\'')[1]));
                Assert.Equal("ItemView0-0", ComponentScreen.Focused(page));
                ComponentScreen.Keys(run, "Return");
                Assert.True(CoBAHost.WaitFor(() => ComponentScreen.Running().Contains(app)));

                // Return on the Home tile opens the contents browser.
                ComponentScreen.Focus(run, "s/home");
                ComponentScreen.Keys(run, "Return");
                run.Expect("app=" + ComponentScreen.AppId + " contentbrowser=1");
            }

            // The next start, with no home server, shows the sections from the cache.
            Vconf.SetString("rtc/db/comss/gpmurl/fso", "");
            using (var run = ComponentScreen.Start())
            {
                run.Send("wait 6000");
                FirstScreenTests.Dump(run);
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=d/webapp@" + app + " to parent=s/home.layer@apps"));
                Assert.False(run.Logged("ImplNUI.AddItem entity=s/setup.layer@TnCAgree"));
            }
        }

        /// <summary>The page of the Home tile (the accelerator page that holds the focus): its view lines.</summary>
        private static List<string> HomePage(List<string> dump)
        {
            int focused = dump.FindIndex(l => l.EndsWith(" focused"));
            string page = dump.Take(focused).Last(l => l.TrimStart().StartsWith("ListH 'AcceleratorPageView["));
            return FirstScreenTests.Subtree(dump, page.Trim());
        }
    }
}

/*
 * Starts the app as an opaque-window TV application and ties the two view singletons to its
 * lifecycle. On create, it obtains RootView before ClockView, because ClockView's constructor adds
 * its background to RootView's view. It then turns the window to inverse portrait. On terminate,
 * it destroys the views in the reverse order. Pausing exits the application instead of resuming
 * later.
 */
using System.Diagnostics;    
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.PortlandClock
{
    class AppMain : TVUIApplication
    {
        public AppMain() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            FSLogger.Debug();
            base.OnCreate();
            Singleton<RootView>.GetInstance();
            Singleton<ClockView>.GetInstance();
            global::Tizen.NUI.Window.Instance.SetPreferredOrientation(Window.WindowOrientation.PortraitInverse);
        }

        protected override void OnTerminate()
        {
            FSLogger.Debug();
            Singleton<ClockView>.GetInstance().Destroy();
            Singleton<RootView>.GetInstance().Destroy();
            base.OnTerminate();
        }

        protected override void OnResume()
        {
            FSLogger.Debug();
            base.OnResume();
        }

        protected override void OnPause()
        {
            FSLogger.Debug();
            // The app exits here instead of calling base.OnPause, so a paused clock never comes
            // back through OnResume.
            Application.Current.Exit();
        }
    }
}

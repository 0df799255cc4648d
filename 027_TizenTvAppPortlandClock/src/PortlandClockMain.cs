/*
 * Process entry point. Main initializes logging and the helper services, then runs AppMain until
 * the application exits. After that it disposes the app and calls FSDebug.Finish.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.Applications;
using System.Diagnostics;

namespace Tizen.Tv.App.PortlandClock
{
    internal sealed class PortlandClockMain
    {
        static readonly string PACKAGE_NAME = "com.quavilor.tv.portlandclock";

        static void Main(string[] args)
        {
            FSLogger.Debug ("App Main Start");

            InitializeForDotnetApplication();

            AppMain app = new AppMain();
            app.Run(args);

            app.Dispose();
            FSDebug.Finish();
        }

        static void InitializeForDotnetApplication()
        {
            FSLogger.Debug("InitializeForDotnetApplication");

            // FSEventManager.Initialize runs outside the try, so its exception stops startup. A
            // failure in the later initializers is only logged.
            FSEventManager.Initialize ();
            try {
                FSLogger.Initialize(PACKAGE_NAME, "PortlandClock", "/run/user/5001/PortlandClock.log", "");
                FSDebug.Initialize();
                FSLazyThread.Initialize();
            } catch (Exception e){
                FSLogger.Exception(e);
            }
        }
    }
}

using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The base of the FLUX programs: a NUI application (run through the app host: OnCreate, the launch
    /// AppControl, OnResume, the main loop, OnTerminate) on the TV's window.
    /// </summary>
    public class FluxApplication : NUIApplication
    {
        public FluxApplication() : base()
        {
        }

        public FluxApplication(WindowMode windowMode) : base("", windowMode)
        {
        }
    }
}

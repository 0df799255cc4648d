using Tizen.NUI;

namespace Tizen.TV.NUI.Component
{
    /// <summary>
    /// The TV's UI application: an NUIApplication whose window is opaque or transparent (over the
    /// broadcast or another application).
    /// </summary>
    public class TVUIApplication : NUIApplication
    {
        public TVUIApplication(WindowMode windowMode = WindowMode.Opaque) : base("", windowMode)
        {
        }
    }
}

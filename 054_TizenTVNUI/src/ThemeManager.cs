namespace Tizen.TV.NUI
{
    /// <summary>
    /// The controls' theme. The controls that import it take their theme from their styles
    /// (StyleSet) and the system's settings (SystemProperty); nothing is asked of it yet.
    /// </summary>
    public static class ThemeManager
    {
    }
}

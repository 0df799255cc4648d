/*
 * Fixed screen size constants: 1920 by 1080 pixels, width then height.
 */
namespace com.quavilor.tv.safLaunchBridge
{
    class OSDDefines
    {
        public OSDDefines()
        { }

        public static readonly int SCREEN_W = 1920;
        public static readonly int SCREEN_H = 1080;
    }
}

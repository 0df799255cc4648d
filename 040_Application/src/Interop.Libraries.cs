internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// These are file names handed to DllImport. Each Interop class picks one, and the runtime
        /// loads that shared object on the first call of a bound function.
        /// </summary>
        public const string AulExtension = "libaul-extension.so.0.1.0";
        public const string AppOperation = "libcapi-appfw-app-operation-tv.so.0";
        public const string Aul = "libaul.so.0";
        public const string AppControl = "libcapi-appfw-app-control.so.0";
        public const string Screensaver = "libscreensaver.so.0";
        public const string VirtualKey = "libvirtual-key.so";
        public const string ScreenController = "libscreen-controller.so";
    }
}

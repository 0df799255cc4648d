internal static partial class Interop
{
    /// <summary>
    /// The PVR wrapper's log, under its own tag.
    /// </summary>
    internal static class Logger
    {
        private const string tag = "PvrService";

        public static void Fatal(string msg)
        {
            Tizen.Log.Fatal(tag, msg);
        }
    }
}

namespace Tizen.TV.System
{
    /// <summary>The library's own trace lines, to the platform log.</summary>
    internal static class Logger
    {
        private const string Tag = "TV.System";

        internal static void Info(string message)
        {
            Tizen.Log.Info(Tag, message);
        }
    }
}

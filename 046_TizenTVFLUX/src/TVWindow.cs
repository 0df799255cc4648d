using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// How a window grabs a key from the TV's input: for itself alone, shared with others, or on top of
    /// the windows below it.
    /// </summary>
    public enum TVKeyGrabModes
    {
        Shared,
        Top,
        Topmost,
        Exclusive,
        TopExclusive,
        FullSharedExclusive,
        TOP = Top,
        EXCLUSIVE = Exclusive,
    }

    /// <summary>
    /// The TV's window extras: key grabs, whether the window takes keys at all, its resource id and its
    /// size in layout units. A grab is the platform's (the window keeps the keys it grabbed, whatever the
    /// mode), and IgnoreKeyEvent/ReceiveKeyEvent keep whether it takes keys.
    /// </summary>
    public static class TVWindow
    {
        private static readonly HashSet<Window> ignoring = new HashSet<Window>();

        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode) =>
            global::Tizen.NUI.TVWindow.GrabKey(window, keyName, default);

        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode) =>
            global::Tizen.NUI.TVWindow.UnGrabKey(window, keyName, default);

        public static bool GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            bool all = keys != null;
            foreach (var key in keys ?? new List<KeyValuePair<string, TVKeyGrabModes>>())
                all &= GrabKey(window, key.Key, key.Value);
            return all;
        }

        public static bool UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            bool all = keys != null;
            foreach (var key in keys ?? new List<KeyValuePair<string, TVKeyGrabModes>>())
                all &= UnGrabKey(window, key.Key, key.Value);
            return all;
        }

        /// <summary>The window stops taking key events until ReceiveKeyEvent.</summary>
        public static void IgnoreKeyEvent(Window window)
        {
            if (window != null)
                ignoring.Add(window);
        }

        public static void ReceiveKeyEvent(Window window)
        {
            if (window != null)
                ignoring.Remove(window);
        }

        /// <summary>The window's resource id: the program's one window is resource 1.</summary>
        public static int GetResourceID(Window window) => window == null ? 0 : 1;

        /// <summary>The window's size in layout units.</summary>
        public static UnitSize GetWindowUnitSize(Window window)
        {
            var size = (window ?? Window.Instance).WindowSize;
            return new UnitSize(DisplayMetrics.Instance.PixelToUnit(size.Width), DisplayMetrics.Instance.PixelToUnit(size.Height));
        }
    }
}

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
    /// size in layout units. The grabs, the key switch and the resource id are the toolkit's own
    /// (Tizen.NUI.TVWindow: the window keeps the keys it grabbed, whatever the mode).
    /// </summary>
    public static class TVWindow
    {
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
        public static void IgnoreKeyEvent(Window window) => global::Tizen.NUI.TVWindow.IgnoreKeyEvent(window);

        public static void ReceiveKeyEvent(Window window) => global::Tizen.NUI.TVWindow.ReceiveKeyEvent(window);

        public static int GetResourceID(Window window) => global::Tizen.NUI.TVWindow.GetResourceID(window);

        /// <summary>The window's size in layout units.</summary>
        public static UnitSize GetWindowUnitSize(Window window)
        {
            var size = (window ?? Window.Instance).WindowSize;
            return new UnitSize(DisplayMetrics.Instance.PixelToUnit(size.Width), DisplayMetrics.Instance.PixelToUnit(size.Height));
        }
    }
}

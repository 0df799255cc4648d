// Stand-in for the TV's key grab on a window (TVWindow, TVKeyGrabModes). There is one window and one
// input here: a grab is kept on the window as a record that the program asked for the key.
using System.Collections.Generic;
using System;

namespace Tizen.NUI
{
    [Flags]
    public enum TVKeyGrabModes
    {
        TopPosition = 1 << 0,
        TopmostPosition = 1 << 1,
        Topmost = TopmostPosition,
        Exclusive = 1 << 3,
    }

    public static class TVWindow
    {
        private static readonly Dictionary<Window, IntPtr> handles = new Dictionary<Window, IntPtr>();

        /// <summary>The native handle of the window (one per window, for a player's video window).</summary>
        public static IntPtr GetWindowHandle(Window window)
        {
            if (window == null)
                return IntPtr.Zero;
            lock (handles)
            {
                if (!handles.TryGetValue(window, out var handle))
                    handles[window] = handle = new IntPtr(0x1000 + handles.Count);
                return handle;
            }
        }

        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            if (window == null || string.IsNullOrEmpty(keyName))
                return false;
            window.GrabKey(keyName);
            return true;
        }

        /// <summary>The window stops getting keys until ReceiveKeyEvent.</summary>
        public static void IgnoreKeyEvent(Window window) => window.ReceivesKeys = false;

        public static void ReceiveKeyEvent(Window window) => window.ReceivesKeys = true;

        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            if (window == null || string.IsNullOrEmpty(keyName))
                return false;
            return window.UnGrabKey(keyName);
        }
    }
}

/*
 * Holds helpers shared by SAFContentRow. Two disposal helpers stop or detach an object before
 * disposing it and then clear the caller's reference. A restart helper replays a single-property
 * animation. The file also holds the row's layout constants and shared title colors, and a lookup
 * of a shared resource directory that is cached after the first call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    // Util class for SAFContentRow
    class SAFContentRowUtil
    {
        // Object disposal & erasement
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            // The view is hidden and removed from its parent before disposal. The ref parameter
            // then clears the caller's field.
            if (view != null)
            {
                view.Hide();
                Container parent = view.GetParent();
                if (parent != null)
                {
                    parent.Remove(view);
                }
                view.Dispose();
                view = null;
            }
        }

        // Animation disposal & erasement
        public static void DisposeAndEraseAni<T>(ref T animation) where T : Animation
        {
            if (animation != null)
            {
                // The animation is stopped and emptied before disposal, and the caller's reference
                // is set to null through ref.
                animation.Stop();
                animation.Reset();
                animation.Clear();
                animation.Dispose();
                animation = null;
            }
        }

        // Restart Animation
        // Object Pointer, Focused UI, property name, destination, startTime, endTime
        public static void RestartAnimation(Animation ani, View target, string property, object destination, int startTime, int endTime)
        {
            if (ani != null && target != null)
            {
                // Nothing happens if either argument is null. Otherwise the running animation is
                // stopped and cleared, so only the new AnimateTo plays.
                ani.Stop();
                ani.Clear();
                ani.AnimateTo(target, property, destination, startTime, endTime);
                ani.Play();
            }
        }
    }

    // The declaration of constants
    class SAFContentRowOSD
    {
        /// <summary>
        /// These values agree with the hard-coded offsets in SAFContentRow: 81 + 1758 + 81 = 1920,
        /// the screen width used there.
        /// </summary>
        public const int SHOW_ALL_WIDTH_AWAY = 81;
        public const int SHOW_ALL_WIDTH_CLOSE = 81;
        public const int TITLE_HEIGHT = 44;
        public const int TITLE_HEIGHT_ENLARGE = 55;
        public const int TITLE_MARGIN_BOTTOM = 4;
        public const int SCROLL_BAR_WIDTH = 1758;
        public const int SCROLL_BAR_HEIGHT = 3;
        public const string FONT_FAMILY = "QuavilorOneUI_600";
        /// <summary>
        /// These colors are static and shared by every row, so no single row may dispose or change
        /// them.
        /// </summary>
        public static Color R_BLACKTEXT_TITLE2_COLOR = new Color(0.149f,0.149f,0.149f,1.0f);
        public static Color R_WHITETEXT_TITLE2_COLOR = new Color(1.0f,1.0f,1.0f,1.0f);
    }

     class ResourcePath
    {
        /// <summary>
        /// _path stays null until the first lookup. After that, every call returns the cached
        /// value.
        /// </summary>
        static string _path = null;
        public static string GetPath()
        {
            if (_path == null)
            {
                ApplicationInfo info = new ApplicationInfo("com.quavilor.tv.safLaunchBridge");
                if (info != null)
                {
                    _path = info.SharedResourcePath;
                    // The first package's shared path is kept only if it has a content
                    // subdirectory, otherwise the second package's path replaces it. The check
                    // joins the strings with no separator, so the path must already end with one.
                    if (!System.IO.Directory.Exists(_path + "content"))
                    {
                        info = new ApplicationInfo("com.quavilor.tv.UniversalBrowse");
                        if (info != null)
                            _path = info.SharedResourcePath;
                    }

                    SAFLogger.Log("_path is " + _path);
                    return _path;
                }
                return "";
            }
            else
                return _path;
        }
    }
}

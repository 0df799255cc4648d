/*
 * Holds the constants shared by the PAM classes: the log tag, full-HD and UHD pixel sizes, a
 * period value, and the ids passed to frame-presented callbacks.
 */
using Tizen.Applications;
using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.Multimedia.Unipicture;
using Tizen.TV.Security;
using Tizen.TV.System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.System.PAM
{
    internal class Define
    {
        public static readonly string LogTag = "PAM";
        public static readonly int SizeFHDHeight = 1080;
        public static readonly int SizeFHDWidth = 1920;
        public static readonly int SizeUHDHeight = 2160;
        public static readonly int SizeUHDWidth = 3840;
        public static readonly uint Period = 16;

        /// <summary>
        /// These ids let one presented-frame callback tell a finished show from a finished hide.
        /// </summary>
        public enum FrameId:int
        {
            ShowFinished = 0,     /**< ShowFinished Id*/
            HideFinished = 1,     /**< HideFinished Id*/
        }
    }
}

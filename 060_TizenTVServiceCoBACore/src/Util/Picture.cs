/*
 * Reads the current picture mode from the AVOC service and turns it into a localized display
 * label. The string overload of GetCurrentPictureMode first calls the enum overload, then passes
 * that result to GetPictureMode, which groups many raw modes into a few labels. All three methods
 * report success as a bool and still hand back a value on failure: either the default enum or the
 * Unknown text.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using LibavocEnum = Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// Holds only static members, so it keeps no state between calls.
    /// </summary>
    public sealed class Picture
    {
        /// <summary>
        ///     현재 PictureMode Type 얻기
        ///     Get current PictureMode Type
        /// </summary>
        /// <returns>결과/Result</returns>
        /// <param name="pictureModeType">얻은 PictureMode Type/Aquired PictureMode Type</param>
        public static bool GetCurrentPictureMode(out LibavocEnum.AvocPictureModee pictureModeType)
        {
            // The whole query runs inside the using scope, so the check object is disposed on
            // every return path, including the ones in the catch.
            using (var check = new CheckDeadlock(nameof(GetCurrentPictureMode)))
            {
                // The out parameter is set up front because the catch path returns before the
                // library call could assign it.
                pictureModeType = default(LibavocEnum.AvocPictureModee);

                try
                {
                    // Asks for the mode under the current save type and gets a status code back.
                    int ret = Avocd.AvocGetPictureMode(out pictureModeType, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT);
                    FSLogger.Debug("AvocGetPictureMode return: " + ret + " /pictureMode: " + pictureModeType);

                    // Any code other than AVOC_SYSTEM_ERROR_NONE counts as failure, even though
                    // pictureModeType may already hold what the call wrote.
                    if(ret != (int)LibavocEnum.AvocSystemErrorType.AVOC_SYSTEM_ERROR_NONE)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the library are logged and turned into a false result rather
                    // than passed on.
                    FSLogger.Exception(e);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        ///     현재 PictureMode 얻기
        ///     Get current PictureMode
        /// </summary>
        /// <returns>결과/Result</returns>
        /// <param name="pictureModeText">얻은 PictureMode/Acquired PictureMode</param>
        public static bool GetCurrentPictureMode(out string pictureModeText)
        {
            // The enum lookup has to succeed before any mapping happens; if it fails, no label is
            // chosen and the Unknown text is returned with false.
            if (GetCurrentPictureMode(out LibavocEnum.AvocPictureModee pictureModeType) == false)
            {
                pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Unknown);
                return false;
            }

            // On success, the result of GetPictureMode becomes the result here, so a mode that was
            // read but not mapped also gives false.
            return GetPictureMode(pictureModeType, out pictureModeText);
        }

        /// <summary>
        ///     Picture Mode Type으로 PictureMode 얻기
        ///     Acquire PictureMode from Picture Mode Type
        /// </summary>
        /// <returns>결과/Result</returns>
        /// <param name="pictureModeType">Picture Mode Type</param>
        /// <param name="pictureModeText">얻은 PictureMode/Acquired PictureMode</param>
        public static bool GetPictureMode(LibavocEnum.AvocPictureModee pictureModeType, out string pictureModeText)
        {
            FSLogger.Debug("pictureModeType: " + pictureModeType);

            // Several raw modes share one label. For example, MODE_PICTURE_HDRGAME and
            // MODE_PICTURE_GAMEALLM both give the Game text and true.
            switch (pictureModeType)
            {
                // Dynamic
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_DYNAMIC:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_DYNAMICONE:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_DYNAMIC:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Dynamic);
                    return true;
                 // Standard
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STANDARD:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_AUTOSTORE:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_STANDARD:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_BRIGHTSTANDARD:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Standard);
                    return true;
                // Natural
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_NATURAL:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Natural);
                    return true;
                // Movie
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_MOVIE:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_HDRMOVIE:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_MOVIE:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_SDRCINEMA:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Movie);
                    return true;
                // Game
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_GAME:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_HDRGAME:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_GAMEVRR:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_GAMEALLM:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Game);
                    return true;
                // HDR+
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_HDR10PLUS:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_HDR10PLUS_OFF:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.HdrPlus);
                    return true;
                // FilmMaker
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_FILMMAKERMODE:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_FILMMAKERMODE_PREDEFINED:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.FilmMaker);
                    return true;
                // Intelligent
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_INTELLIGENT:
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_INTELLIGENT_WCG:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Intelligent);
                    return true;
                // Retail Bright
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_RETAIL_BRIGHT:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.RetailBright);
                    return true;
                // Retail Dark
                case LibavocEnum.AvocPictureModee.MODE_PICTURE_STORE_RETAIL_DARK:
                    pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.RetailDark);
                    return true;
            }

            // Any mode not listed above falls through to here, so callers get a displayable
            // Unknown label together with false.
            pictureModeText = ResourceCommon.Text(ResourceCommon.TextType.Unknown);
            return false;
        }
    }
}

/*
 * Decides whether picture mode changes are allowed and shows a message box explaining why when
 * they are not. The reason comes from the current picture mode read through the CoBA picture
 * utility: game, see-colors and adaptive modes each fill one shared template with their own texts,
 * and any other mode falls back to the menu enable checker. It also probes the AVOC daemon for
 * picture mode support and reads the energy regulation flag from system info once, caching it in a
 * static field.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using LibavocEnum = Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Static helpers shared by the picture mode element and menu item; there is no instance state.
    /// </summary>
    public sealed class PictureModeCommon
    {
        public enum PictureMode
        {
            Dynamic = 65536,
            Entertain = 65541,
            DynamicPcHdr = 458755,
            Standard = 65537,
            StandardHdr = 393216,
            PcStandard = 458753,
            PcStandardHdr = 458756,
            Natural = 65542,
            Movie = 65538,
            MovieHdr = 393217,
            CalNight = 65539,
            CalDay = 65540,
            CalNightHdr = 393218,
            CalDayHdr = 393219,
            RetailBright = 327689,
            RetailDark = 327690,
            Game = 65547,
            GameHdr = 393222,
            PcGame = 458754,
            PcGameHdr = 458757,
            GameBoost = 524288,
            GameBoostHdr = 524289,
            SeeColors = 327687,
            AdativePicture = 589824,
            AdativePictureHdr = 589825,
            FilmMaker = 655360,
            FilmMakerHdr = 655361,
        }

        /// <summary>
        /// Cache for FlagEnergyRegulation: null means not read yet, or that the last read threw.
        /// </summary>
        static bool? isEnergyRegulation = null;

        /// <summary>
        /// Returns true when a message box was shown. A non-empty forceMessage is shown as is and
        /// skips the mode checks; otherwise a box appears only if GetDisableMessage finds a reason.
        /// </summary>
        public static bool ShowDisableInfomation(string forceMessage = null)
        {
            if (String.IsNullOrEmpty(forceMessage))
            {
                if (GetDisableMessage(out string message))
                {
                    ShowMessageBox(message);
                    return true;
                }
            }
            else
            {
                ShowMessageBox(forceMessage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Falls back to Dynamic when the current mode cannot be read, so callers always get a
        /// value.
        /// </summary>
        public static PictureMode CurrentPictureMode()
        {
            LibavocEnum.AvocPictureModee avocPictureMode;
            if (Tizen.TV.Service.CoBA.Core.Util.Picture.GetCurrentPictureMode(out avocPictureMode) == false)
            {
                return PictureMode.Dynamic;
            }
            // A plain numeric cast, so it depends on the enum numbers above matching the AVOC
            // values; an unlisted value gives an unnamed PictureMode that hits no case in
            // GetDisableMessage's switch.
            PictureMode pictureMode = (PictureMode)avocPictureMode;
            FSLogger.Debug("AvocGetPictureMode: " + avocPictureMode + " /pictureMode: " + pictureMode);
            return pictureMode;
        }

        private static void ShowMessageBox(string message)
        {
            // Single OK button with a null handler, so pressing it only closes the box.
            var buttons = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Ok), null)
            };
            var messageBox = new MessageBox(ResourcePictureMode.Text(ResourcePictureMode.TextType.Game), message, buttons, 0, DimType.Dim);
            messageBox.Show();
        }

        /// <summary>
        /// Returns true with a filled message when the change must be blocked; message starts as
        /// the ChangeMode template and is overwritten or formatted below.
        /// </summary>
        private static bool GetDisableMessage(out string message)
        {
            message = ResourcePictureMode.Text(ResourcePictureMode.TextType.ChangeMode);

            PictureMode pictureMode = CurrentPictureMode();
            // Each group passes three arguments to the template: the Game text first, then the
            // mode's own texts (SeeColors passes its text twice).
            switch (pictureMode)
            {
                case PictureMode.Game:
                case PictureMode.GameHdr:
                case PictureMode.PcGame:
                case PictureMode.PcGameHdr:
                case PictureMode.GameBoost:
                case PictureMode.GameBoostHdr:
                    message = string.Format(message, ResourcePictureMode.Text(ResourcePictureMode.TextType.Game), ResourcePictureMode.Text(ResourcePictureMode.TextType.General), ResourcePictureMode.Text(ResourcePictureMode.TextType.ExternalDeviceManager));
                    return true;
                case PictureMode.SeeColors:
                    message = string.Format(message, ResourcePictureMode.Text(ResourcePictureMode.TextType.Game), ResourcePictureMode.Text(ResourcePictureMode.TextType.SeeColors), ResourcePictureMode.Text(ResourcePictureMode.TextType.SeeColors));
                    return true;
                case PictureMode.AdativePicture:
                case PictureMode.AdativePictureHdr:
                    message = string.Format(message, ResourcePictureMode.Text(ResourcePictureMode.TextType.Game), ResourcePictureMode.Text(ResourcePictureMode.TextType.AdaptivePicture), ResourcePictureMode.Text(ResourcePictureMode.TextType.ExternalDeviceManager));
                    return true;
            }

            bool flagMenuEnable;
            // If the checker itself fails, no reason is reported, so ShowDisableInfomation shows
            // nothing and returns false.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out flagMenuEnable) == false)
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }
            // Only a menu the checker reports as disabled gives the generic not-available text.
            if (flagMenuEnable == false)
            {
                message = ResourcePictureMode.Text(ResourcePictureMode.TextType.FunctionNotAvailable);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Probes support by asking AVOC about the Dynamic mode. Only AvocExitNoSupport returns
        /// false; success, any other error code, or an exception all return true.
        /// </summary>
        public static bool FlagSupportPictureMode()
        {
            using (new CheckDeadlock("AvocCheckPictureModeByMode"))
            {
                try
                {
                    LibavocEnum.AvocErrore avocError = Avocd.AvocCheckPictureModeByMode(LibavocEnum.AvocPictureModee.AvocPictureModeDynamic);
                    FSLogger.Error($"avocError: {avocError}, AvocExitNoSupport means OS Licensing");
                    if (avocError == LibavocEnum.AvocErrore.AvocExitNoSupport)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return true;
            }
        }

        public static bool FlagEnergyRegulation
        {
            get
            {
                try
                {
                    // The system info lookup runs only until it first succeeds. If it throws, the
                    // cache stays null, false is returned, and the next access tries again.
                    if (isEnergyRegulation == null)
                    {
                        isEnergyRegulation = system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
                        FSLogger.Debug($"EnergyRegulation? : {isEnergyRegulation}");
                    }
                    return (bool)isEnergyRegulation;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }
        }
    }
}

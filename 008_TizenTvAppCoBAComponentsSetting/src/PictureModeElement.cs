/*
 * Builds the picture mode accelerator element: it holds one PictureModeMenuItem and produces UI
 * JSON from the UI type, the dim flag, an HDR badge and a game badge. Update asks HdrType and
 * GameType for the badges and passes them to ResourcePictureMode.Data. HdrType needs the HDR
 * support config, an active HDR status and a known AVOC HDR type. GameType reads a vconf bit
 * field, but only for game UI types on HDMI-family sources. Any failed call or exception gives
 * None.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Avoc;
using LibavocEnum = Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PictureModeElement : SettingAcceleratorElementBase
    {
        ResourcePictureMode.UIType uiType;
        /// <summary>
        /// True when the element should be drawn dimmed; set from !enable and read only by Update.
        /// </summary>
        bool flagDim;

        public PictureModeElement(Component parent, ResourcePictureMode.UIType type, bool enable) : base(parent)
        {
            // uiType is assigned only after the menu is built and ChangeMenuVisibility has run, so
            // those steps still see the default uiType.
            flagDim = false;
            Menu = new List<MenuItem> { new PictureModeMenuItem(this, enable) };
            ChangeMenuVisibility();
            uiType = type;
            flagDim = !enable;
        }

        /// <summary>
        /// Called after UpdateEnable to turn a new flagDim into UIJson; UpdateEnable does not call
        /// it itself.
        /// </summary>
        public override void Update()
        {
            var hdrType = HdrType();
            var gameType = GameType();
            UIJson = ResourcePictureMode.Data(uiType, hdrType, flagDim, gameType);
        }

        /// <summary>
        /// Each check that fails returns None before the next one runs, so AVOC is asked for the
        /// HDR type only when HDR is both supported and on.
        /// </summary>
        private ResourcePictureMode.HdrType HdrType()
        {
            if (HdrSupport() == false)
                return ResourcePictureMode.HdrType.None;

            if (HdrStatus() == false)
                return ResourcePictureMode.HdrType.None;

            using (new CheckDeadlock("AvocGetHdrType"))
            {
                try
                {
                    LibavocEnum.AvocHDRTypee hdrType;
                    if (Avocd.AvocGetHdrType(out hdrType) != LibavocEnum.AvocErrore.AvocExitSuccess)
                    {
                        FSLogger.Error("AvocGetHdrType failed");
                        return ResourcePictureMode.HdrType.None;
                    }
                    FSLogger.Debug($"AvocGetHdrType: {hdrType}");

                    // auto and hdr10 both map to the plain HDR badge; other types give no badge.
                    switch (hdrType)
                    {
                        case LibavocEnum.AvocHDRTypee.AvocHDRTypeauto:
                        case LibavocEnum.AvocHDRTypee.AvocHDRTypehdr10:
                            return ResourcePictureMode.HdrType.HDR;
                        case LibavocEnum.AvocHDRTypee.AvocHDRTypehdr10plus:
                            return ResourcePictureMode.HdrType.HDR10Plus;
                        default:
                            return ResourcePictureMode.HdrType.None;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return ResourcePictureMode.HdrType.None;
                }
            }
        }

        private ResourcePictureMode.GameType GameType()
        {
            FSLogger.Debug($"uiType: {uiType}");
            // Non-game UI types never query vconf.
            if (uiType != ResourcePictureMode.UIType.Game && uiType != ResourcePictureMode.UIType.GameHdr)
                return ResourcePictureMode.GameType.None;

            try
            {
                int gameMode;
                if (Tizen.TV.System.Vconf.GetInt("memory/detection/game", out gameMode) != 0)
                {
                    FSLogger.Error("memory/detection/game get failed");
                    return ResourcePictureMode.GameType.None;
                }

                // A failing source lookup is logged and treated like an HDMI source, so the bit
                // checks still run.
                try
                {
                    switch (CompSettingCommon.CurrentSource())
                    {
                        case Source.HdmiUsb:
                        case Source.HdmiUsb2:
                        case Source.HdmiUsb3:
                        case Source.HdmiUsb4:
                        case Source.HDMI:
                        case Source.HDMI_1:
                            break;
                        default:
                            return ResourcePictureMode.GameType.None;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                FSLogger.Info($"gameMode: {gameMode}");

                // Bit 0x8 wins over bit 0x4. For example, gameMode 12 (0x8 | 0x4) gives Vrr,
                // gameMode 4 gives FreeSync, and gameMode 3 gives None.
                if ((gameMode & 0x0008) >= 0x8)
                    return ResourcePictureMode.GameType.Vrr;
                else if ((gameMode & 0x0004) >= 0x4)
                    return ResourcePictureMode.GameType.FreeSync;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return ResourcePictureMode.GameType.None;
        }

        /// <summary>
        /// Refreshes each menu item's title and stores the dim state; the JSON changes on the next
        /// Update.
        /// </summary>
        public override void UpdateEnable(bool enable)
        {
            if (Menu != null)
            {
                foreach (MenuItem item in Menu)
                {
                    item.Update();
                }
            }
            flagDim = !enable;
        }

        private bool HdrSupport()
        {
            // The return value of GetConfigBool is not checked, so whatever the out value holds
            // after the call is used.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HdrSupport, out bool flagHdrSupport);
            FSLogger.Debug($"HdrSupport: " + flagHdrSupport);
            return flagHdrSupport;
        }

        private bool HdrStatus()
        {
            using (new CheckDeadlock("HdrStatus"))
            {
                // Starts as Off, so an early exit leaves HDR treated as inactive.
                LibavocEnum.AvocSettingOnOffe onOffMode = LibavocEnum.AvocSettingOnOffe.AvocSettingOff;
                try
                {
                    if (Avocd.AvocGetHdrStatus(out onOffMode) != LibavocEnum.AvocErrore.AvocExitSuccess)
                    {
                        FSLogger.Error("AvocGetHdrStatus failed");
                        return false;
                    }
                    FSLogger.Debug("AvocGetHdrStatus: " + onOffMode);

                    return onOffMode == LibavocEnum.AvocSettingOnOffe.AvocSettingOn;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
            }
        }
    }
}

using System;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// TV Device Common Resource file.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    internal class ResourceCommon {

        /// <summary>
        /// Common Resource Type Enumeration. 
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public enum TextType {

            #region Pre-defined

            /// <summary>
            /// Dynamic
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Dynamic,
            /// <summary>
            ///  Standard
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Standard,
            /// <summary>
            /// Natural
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Natural,
            /// <summary>
            /// Movie
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Movie,
            /// <summary>
            /// Game
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Game,
            /// <summary>
            /// HDR+
            /// </summary>
            HdrPlus,
            /// <summary>
            /// FilmMaker
            /// </summary>
            FilmMaker,
            /// <summary>
            /// Adaptive (Intelligent)
            /// </summary>
            Intelligent,
            /// <summary>
            /// Retail Bright
            /// </summary>
            RetailBright,
            /// <summary>
            /// Retail Dark
            /// </summary>
            RetailDark,

            /// <summary>
            /// Unknown
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Unknown,
            /// <summary>
            /// Error
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Error,
            /// <summary>
            /// Network Warning
            /// </summary>
            NetworkWarning,
            /// <summary>
            /// Troubleshoot
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            TroubleShoot,
            /// <summary>
            /// Cancel
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Cancel,
            /// <summary>
            /// Information
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Information,
            /// <summary>
            /// Digital Rights Management(DRM) warning
            /// </summary>
            DrmWarning,
            /// <summary>
            /// OK
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Ok,
            /// <summary>
            /// Term And Polish
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            TermAndPolish,
            /// <summary>
            /// Agree Tearms
            /// </summary>
            AgreeTerms,
            /// <summary>
            /// No Longer Available Mix
            /// </summary>
            NoLongerAvailableMix,
            /// <summary>
            /// Confirm Delete
            /// </summary>
            ConfirmDelete,
            /// <summary>
            /// Yes
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Yes,
            /// <summary>
            /// No
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            No,
            /// <summary>
            /// Updateing Try Again
            /// </summary>
            UpdateingTryAgain,
            /// <summary>
            /// Update
            /// </summary>
            COM_SID_UPDATE,
            /// <summary>
            /// Term And Service Updated Ok
            /// </summary>
            COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE,
            /// <summary>
            /// Term Updated
            /// </summary>
            TV_SID_EDEN_1_TERM_BEEN_UPDATED,
            /// <summary>
            /// Term Mix Terms Updated
            /// </summary>
            TV_SID_EDEN_MIX_TERMS_UPDATED,

            /// <summary>
            /// Clear all
            /// </summary>
            ClearAll,
            /// <summary>
            /// Remove
            /// </summary>
            Remove,
            /// <summary>
            /// Popup Remove
            /// </summary>
            PopupRemove,
            /// <summary>
            /// Remove Message
            /// </summary>
            RemoveMessage,
            /// <summary>
            /// Remove All Title
            /// </summary>
            RemoveAllTitle,
            /// <summary>
            /// Remove All Message
            /// </summary>
            RemoveAllMessage,
            /// <summary>
            /// Channel Separator Dash
            /// </summary>
            ChannelSeparatorDash,
            /// <summary>
            /// Channel Separator Dot
            /// </summary>
            ChannelSeparatorDot,
            #endregion
        }

        /// <summary>
        /// Get Common Resource String.
        /// </summary>
        /// <param name="type"> Resource Type.</param>
        /// <returns> Common Resource String.</returns>
        /// <since_tizen> 4 </since_tizen>
        public static string Text(TextType type) {
            // Each case maps one TextType to one resource key. A TextType with no case below falls
            // to the default branch and yields a "Wrong Type:" text rather than an exception, so
            // adding an enum member without a case shows that marker on screen.
            switch (type) {
                #region Pre-defined
                // FilmMaker is the only case that returns a fixed literal instead of a resource
                // lookup, so this text stays the same in every menu language.
                case TextType.FilmMaker:
                    return "FILMMAKER MODE"; //Film Maker Mode
                case TextType.Intelligent:
                    // ResourceHelper.Text can return null when the key is missing or the lookup
                    // throws, so every case that returns its result may return null to the caller.
                    return ResourceHelper.Text("TV_SID_SETTINGS_ADAPTIVE_PIC");
                case TextType.RetailBright:
                    return ResourceHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT");
                case TextType.RetailDark:
                    return ResourceHelper.Text("TV_SID_SETTINGS_RETAILE_DARK");

                case TextType.Dynamic:
                    return ResourceHelper.Text("COM_SID_DYNAMIC");
                case TextType.Standard:
                    return ResourceHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID");
                case TextType.Natural:
                    return ResourceHelper.Text("COM_SID_NATURAL");
                case TextType.Movie:
                    return ResourceHelper.Text("COM_SID_MOVIE");
                case TextType.Game:
                    return ResourceHelper.Text("COM_SID_GAME");
                case TextType.HdrPlus:
                    return ResourceHelper.Text("TV_SID_HDR_PLUS");

                case TextType.Unknown:
                    return ResourceHelper.Text("SID_UNKNOWN");
                case TextType.Error:
                    return ResourceHelper.Text("COM_SID_ERROR");
                case TextType.NetworkWarning:
                    return GetNetWorkWarning();
                case TextType.TroubleShoot:
                    return ResourceHelper.Text("TV_SID_TROUBLESHOOT");
                case TextType.Cancel:
                    return ResourceHelper.Text("UID_CANCEL");
                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION");
                case TextType.DrmWarning:
                    // The resource text is used as a format pattern with "Smart Hub" as argument
                    // {0}. A pattern without a {0} placeholder drops the argument. A malformed
                    // pattern throws FormatException here, and nothing catches it.
                    return string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_UPDATING_WAIT_UNTIL"), "Smart Hub");

                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.TermAndPolish:
                    return ResourceHelper.Text("COM_TV_TERMS_AND_CONDITIONS");
                case TextType.AgreeTerms:
                    return ResourceHelper.Text("TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW");

                case TextType.NoLongerAvailableMix:
                    return ResourceHelper.Text("TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL");
                case TextType.ConfirmDelete:
                    return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");

                case TextType.Yes:
                    return ResourceHelper.Text("COM_TV_SID_YES");
                case TextType.No:
                    return ResourceHelper.Text("COM_TV_SID_NO");

                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.COM_SID_UPDATE:
                    return ResourceHelper.Text("COM_SID_UPDATE");
                case TextType.COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE:
                    return ResourceHelper.Text("COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE");
                case TextType.TV_SID_EDEN_1_TERM_BEEN_UPDATED:
                    return ResourceHelper.Text("TV_SID_EDEN_1_TERM_BEEN_UPDATED");
                case TextType.TV_SID_EDEN_MIX_TERMS_UPDATED:
                    return ResourceHelper.Text("TV_SID_EDEN_MIX_TERMS_UPDATED");

                case TextType.ClearAll:
                    return ResourceHelper.Text("COM_IDWS_MOIP_CLEAR_ALL");
                case TextType.Remove:
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");
                case TextType.PopupRemove:
                    return ResourceHelper.Text("UID_REMOVE");
                case TextType.RemoveMessage:
                    return ResourceHelper.Text("TV_SID_MIX_REMOVE_FROM_THIS_LIST_KR_16");
                case TextType.RemoveAllTitle:
                    return ResourceHelper.Text("COM_IDS_3D_DELETE_ALL_FILE_V2");
                case TextType.RemoveAllMessage:
                    return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_REMOVE_ALL_ITEMS_FROM_THIS_LIST");
                case TextType.ChannelSeparatorDash:
                    return ResourceHelper.Text("TV_SID_DASH_TTS");
                case TextType.ChannelSeparatorDot:
                    return ResourceHelper.Text("TV_SID_DOT_TTS");
                default:
                    // Every value the enum defines has a case above, so this is reached only for a
                    // value cast from an integer that is out of range.
                    return "Wrong Type:" + type.ToString();
                    #endregion
            }
        }

        /// <summary>
        /// Get Network Wanr String
        /// </summary>
        /// <returns>Network Wanr String.</returns>
        /// <since_tizen> 6 </since_tizen>
        private static string GetNetWorkWarning() {
            // The default device word is SID_TV. The checks below replace it in order, so the
            // first true flag wins. For example, a device that reports both IsTheWall and IsMLED
            // gets the The Wall text.
            string tvDevice = ResourceHelper.Text("SID_TV");
            if (FSSystemProperty.IsTheWall) {
                tvDevice = ResourceHelper.Text("COM_SID_THE_WALL");
            } else if (FSSystemProperty.IsProjector) {
                tvDevice = ResourceHelper.Text("PJT_SID_TV");
            } else if (FSSystemProperty.IsSmartMonitor) {
                tvDevice = ResourceHelper.Text("COM_SID_SMNT_CAAUG_MNT");
            } else if (FSSystemProperty.IsMLED) {
                tvDevice = ResourceHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED");
            }

            //"This %s is not connected to the network." => "This TV is ~", "This The Way  is ~", "This Monitor is ~" string do not support in S8 resource,
            //so use "This Projector is ~" as reference resource. 
            return string.Format(ResourceHelper.Text("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG"), tvDevice);
        }
    }//ResourceCommon
}

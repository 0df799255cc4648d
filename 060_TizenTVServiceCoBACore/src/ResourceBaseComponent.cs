/*
 * Maps UI enum values to localized strings through ResourceHelper.Text and to image paths through
 * ResourceUtility.GetResourcePath. Each method is a switch with no shared state. Values a method
 * does not handle return a "Wrong Type" text naming the value instead of throwing, so a missing
 * case shows up on screen rather than as an exception. The three-argument MessageBoxContent builds
 * a localized format string per app type and substitutes the tile title into it.
 */
using System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceBaseComponent
    {
        public enum TextType
        {
            MenuMove,

            MenuRemove,

            BtnOk,

            BtnRemove,

            BtnCancel,

            BtnDisable
        }

        /// <summary>
        /// Not every method handles every value: MessageBoxTitle has no DisableTile case,
        /// ToastPopupMessage has none for TooManyItems, and the message-box content methods handle
        /// one value each.
        /// </summary>
        public enum MessageType
        {
            TooManyItems,

            RemoveTile,

            DisableTile
        }

        /// <summary>
        /// Tv and TvPlus share one removal image and differ only in the message-box text.
        /// </summary>
        public enum AppType
        {
            FSWebApp,

            Tv,

            TvPlus
        }

        public static string Text(TextType type)
        {
            switch (type) {
                case TextType.BtnOk:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.BtnRemove:
                    return ResourceHelper.Text("UID_REMOVE");
                case TextType.BtnCancel:
                    return ResourceHelper.Text("UID_CANCEL");
                case TextType.MenuMove:
                    return ResourceHelper.Text("COM_SID_MOVE");
                case TextType.MenuRemove:
                    return ResourceHelper.Text(
                        "IDWS_MOIP_SKYPE_REMOVE_KR_LIST");
                case TextType.BtnDisable:
                    return ResourceHelper.Text("COM_SID_DISABLE");
                // All six TextType members have cases, so this branch is reached only for an
                // integer cast outside the enum.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "Wrong Type:" + type.ToString();
            }
        }

        public static string MessageBoxTitle(MessageType type)
        {
            switch (type) {
                case MessageType.TooManyItems:
                    return ResourceHelper.Text("COM_SID_TOO_MANY_ITEMS");
                case MessageType.RemoveTile:
                    return ResourceHelper.Text("UID_REMOVE");
                default:
                    // Logged as an error, unlike in Text; DisableTile lands here.
                    FSLogger.Error("Wrong Type" + type.ToString());
                    return "ResourceBaseComponents.cs:type:" + type.ToString();
            }
        }

        public static string ImagePath(AppType appType)
        {
            string path = null;

            switch (appType) {
                case AppType.FSWebApp:
                    // Both images come from the same named package's resources.
                    path = ResourceUtility.GetResourcePath(
                        "com.quavilor.tv.coba.edenview",
                        "eden_remove_img_01.png");
                    break;
                case AppType.Tv:
                case AppType.TvPlus:
                    path = ResourceUtility.GetResourcePath(
                        "com.quavilor.tv.coba.edenview",
                        "eden_remove_img_02.png");
                    break;
                default:
                    // The result here is diagnostic text rather than a path.
                    path = "Wrong Type : " + appType.ToString();
                    break;
            }

            return path;
        }

        public static string ToastPopupMessage(MessageType messageType,
                                               string title)
        {
            switch (messageType) {
                case MessageType.RemoveTile:
                    return ResourceHelper.Text(
                        "COM_REMOVED_SUCCESSFULLY_KR_REMOVE");
                case MessageType.DisableTile:
                    return ResourceHelper.Text(
                        "COM_TV_SID_DELETED_SUCCESSFULLY");
                // TooManyItems and any unlisted value land here.
                default:
                    return "Wrong Type:" + messageType.ToString();
            }
        }

        public static string MessageBoxContent(MessageType messageType)
        {
            // Both branches assign content, so the null start value is never returned.
            string content = null;

            switch (messageType) {
                case MessageType.TooManyItems:
                    content =
                        ResourceHelper.Text(
                            "TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                    break;
                default:
                    content = "Wrong Type:" + messageType.ToString();
                    break;
            }

            return content;
        }

        /// <summary>
        /// Only RemoveTile is handled; the chosen text is used as a format string whose {0}
        /// receives titleForFormat.
        /// </summary>
        public static string MessageBoxContent(AppType appType,
                                               MessageType messageType,
                                               string title)
        {
            string titleForFormat = null;
            string contnetForFormat = null;

            switch (messageType) {
                case MessageType.RemoveTile:
                    switch (appType) {
                        case AppType.FSWebApp:
                            contnetForFormat =
                                ResourceHelper.Text(
                                    "TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN")
                                + "\n" +
                                ResourceHelper.Text(
                                    "TV_SID_EDEN_ADD_IT_AGAIN_LATER_APPS");
                            // The FSWebApp title is passed through even when null, and
                            // String.Format renders a null argument as empty text.
                            titleForFormat = title;
                            break;
                        case AppType.Tv:
                            contnetForFormat =
                                ResourceHelper.Text(
                                    "TV_SID_MIX_REMOVE_FROM_HOJME_ADD_AGAIN_SCOURCES");
                            // A null title on Tv falls back to the localized unknown text.
                            titleForFormat = title ??
                                             ResourceHelper.Text("SID_UNKNOWN");
                            break;
                        case AppType.TvPlus:
                            // The title is resolved first. It is substituted into the first
                            // line by the final String.Format.
                            titleForFormat = title ??
                                             ResourceHelper.Text("SID_UNKNOWN");
                            contnetForFormat =
                                ResourceHelper.Text(
                                    "TV_SID_EDEN_MIX_SELECT_DISABLE_DELETE_ALL_CHANNELS")
                                + "\n" +
                                ResourceHelper.Text(
                                    "TV_SID_EDEN_ADD_IT_AGAIN_SOURCES_MENU");
                            break;
                        default:
                            // Enum names contain no braces, so this diagnostic passes through
                            // String.Format unchanged, for example "[RemoveTile] Wrong App Type:
                            // [7]" for an appType cast from 7.
                            contnetForFormat = "[" + messageType.ToString() +
                                               "] " +
                                               "Wrong App Type: [" +
                                               appType.ToString()
                                               + "]";
                            break;
                    }

                    break;
                default:
                    contnetForFormat = "Wrong Message Type: [" +
                                       messageType.ToString() + "]";
                    break;
            }

            // The localized texts serve as format strings: a {0} is replaced with the title, so
            // "Remove {0}?" with "News" gives "Remove News?", and any unmatched brace or higher
            // index in a translation makes String.Format throw FormatException.
            return String.Format(contnetForFormat,
                                 titleForFormat);
        }
    }
}

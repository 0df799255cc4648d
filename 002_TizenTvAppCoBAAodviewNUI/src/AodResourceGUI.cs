/*
 * Resolves display strings and image paths for the ambient view. Text first makes sure the text
 * resource assembly for the current system language is loaded, then maps a TextType to a resource
 * ID and looks it up for the current culture. The static dllCultures list records languages whose
 * assembly is already loaded, so each call after the first for a language skips the load.
 * ImagePath builds file paths under Globals.SHARED_LIB_PATH without loading anything.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.Tv.App.CoBA.Text.Aodview;
using System;

namespace  Tizen.Tv.App.CoBA.Aodview.NUI
{

    public sealed class ResourceAod
    {
        public enum TextType
        {
            Item = 0,
            OneItem,
            MixOf,
            MixItems,

            Title,
            UpdateContentTitle,
            UpdateContentDescription,
            ModeNotSupported,
            NotiTitle,
            NotiContent1Minute,
            NotiButtonYes,
            NotiButtonNo
        }

        public enum ImageType
        {
            Background = 0,
            LoadingBg,
            PrefixLoading
        }

        //For Text resource
        private static List<string> dllCultures = new List<string>();

        /// <summary>
        /// Returns null if the lookup throws; the exception is logged rather than rethrown.
        /// </summary>
        public static string Text(TextType type) {
            // Runs before the lookup so a language change is picked up on the next call.
            LoadTextResourceByCultureInfo();
            FSLogger.Debug(string.Format("TextType: {0}",type));
            string resIdString = null;
            switch (type)
            {
                case TextType.Item:
                    resIdString = "COM_ITEM";
                    break;
                case TextType.OneItem:
                    resIdString = "COM_SID_1_ITEM";
                    break;
                case TextType.MixOf:
                    resIdString = "COM_TV_SID_MIX_OF";
                    break;
                case TextType.MixItems:
                    resIdString = "COM_TV_SID_MIX_ITEMS";
                    break;

                case ResourceAod.TextType.Title:
                    resIdString = "COM_SID_PORTLAND_P_AMBIENT_MODE";
                    break;
                case ResourceAod.TextType.UpdateContentTitle:
                    resIdString = "COM_DOWNLOADING_CONTENT_KR_WALL";
                    break;
                case ResourceAod.TextType.UpdateContentDescription:
                    resIdString = "TV_SID_AMBIENT_TAKE_WHILE_DEPEDNING_CONTENT";
                    break;
                case ResourceAod.TextType.ModeNotSupported:
                    resIdString = "COM_SID_MODE_NOT_SUPPORTED";
                    break;

                case ResourceAod.TextType.NotiTitle:
                    resIdString = "COM_SID_PORTLAND_THE_PORTLAND";
                    break;
                case ResourceAod.TextType.NotiContent1Minute:
                    resIdString = "TV_SID_AMBIENT_SCREEN_OFF_1_MINUTE_SCREEN";
                    break;
                case ResourceAod.TextType.NotiButtonYes:
                    resIdString = "COM_TV_SID_YES";
                    break;
                case ResourceAod.TextType.NotiButtonNo:
                    resIdString = "COM_TV_SID_NO";
                    break;
                // Reached only for values outside the enum, such as an integer cast to TextType.
                default:
                    FSLogger.Debug("Wrong type !!! : "+type.ToString());
                    resIdString = "SID_UNDEFINED_MALEID";
                    break;
            }

            string text = null;
            try {
                // The lookup uses CultureInfo.CurrentCulture, not the language read in
                // LoadTextResourceByCultureInfo.
                text = Resources.ResourceManager.GetString(resIdString, CultureInfo.CurrentCulture);
                FSLogger.Debug("  "+ resIdString + " : " + text);
            } catch (global::System.Exception e){
                FSLogger.Exception(e);
            }
            return text;
        }

        public static string ImagePath(ImageType type)
        {
            FSLogger.Debug(string.Format("ImageType: {0}", type));
            switch (type)
            {
                case ImageType.Background:
                    return Globals.SHARED_LIB_PATH + "portland_common_bg.png";

                case ImageType.LoadingBg:
                    return Globals.SHARED_LIB_PATH + "apploading_normal.png";

                case ImageType.PrefixLoading:
                    // Returns a prefix ending in an underscore rather than a full file name, and
                    // adds its own leading slash.
                    return Globals.SHARED_LIB_PATH + "/ic_apploading/ic_apploading_";

            }

            // Reached for any ImageType value not matched above.
            return Globals.SHARED_LIB_PATH + "bad.png";
        }

        /// <summary>
        /// Loads the text resource assembly for the system language into the default load context,
        /// at most once per language that loads successfully.
        /// </summary>
        private static void LoadTextResourceByCultureInfo()
        {
            try
            {
                // The language comes from the system configuration in Tizen locale form and is
                // converted to a .NET culture name.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_SYSTEM_INFOMATION_CURRENT_LANGUAGE, out string currentLang);
                string lang = LanguageUtil.ConvertTizenLocaleToDotnetLocale(currentLang);

                if (dllCultures.Contains(lang)) //Need this show condition [already loaded resource]  
                {
                    FSLogger.Debug("[" + lang + "] resource already loaded");
                    return;
                }

                // Example: if lang is "en-US", the assembly is read from SHARED_LIB_PATH +
                // "/en-US/" + TEXT_RESOURCE_LOCAL_DLL.
                string LangPath = Globals.SHARED_LIB_PATH + "/" +  lang + "/";

                FSLogger.Debug("Load dll path : "+LangPath);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(LangPath + Globals.TEXT_RESOURCE_LOCAL_DLL);      // load text resource dll
                // Added only after the load succeeds, so a failed load is retried on the next Text
                // call.
                dllCultures.Add(lang);

            }
            catch (global::System.Exception e)
            {
                // Errors are logged and swallowed, so Text still does the lookup with whatever
                // resources are already loaded.
                FSLogger.Error(e);
            }
        }

    }
}

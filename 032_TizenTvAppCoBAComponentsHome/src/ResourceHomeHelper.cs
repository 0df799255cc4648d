/*
 * Provides localized text for the Home content. Text reads the menu language from config, converts
 * it to a culture, makes sure that culture's text resource DLL has been loaded, and then looks the
 * key up through the generated Resources class. BASE_PATH is built from the package install path
 * on first use and then cached. dllCultures remembers which cultures have loaded, so each DLL is
 * loaded once per process. Load errors are logged and not rethrown, so the lookup still runs
 * against whatever resources are already available.
 */
using System;
using System.IO;

using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public partial class ResourceHome
    {
        /// <summary>
        /// Reading BASE_PATH here is what makes the package path get resolved and cached.
        /// </summary>
        public static void Prepare(){
            FSLogger.Debug("ResourceHome BasePath: " + ResourceHelper.BASE_PATH);
        }

        private static class ResourceHelper
        {
            private static string basePath = null;
            public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.home"; // packagename for Home Content 

            private static readonly string TEXT_RESOURCE_LOCAL_DLL =  "TextResourceHome.resources.dll";
            private static List<string> dllCultures = new List<string>();

            public static string BASE_PATH
            {
                get
                {
                    if (null == basePath)
                    {
                        // The result has the form "<package path>/shared/res/", with a trailing
                        // slash.
                        basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                        FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                    }

                    return basePath;
                }

            }

            public static string Text(string propertyName)
            {
                FSLogger.Debug("Ver.2");

                if (propertyName == null)
                {
                    FSLogger.Debug("No Property Name ==> return...");
                    // A null key returns null without reading config or loading anything.
                    return null;
                }
                //  default resource init 
                string language;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FS_CONFIG_MENU_LANGUAGE, out language);
                CultureInfo cultureSys = LanguageUtil.ConvertTizenLocaleToCultureInfo(language);
                // This load has to run before GetString so the satellite assembly for cultureSys
                // can be found.
                LoadTextResourceByCultureInfo(language);
                string _str = null;
                try
                {
                    _str = Tizen.Tv.App.CoBA.Text.Home.Resources.ResourceManager.GetString(propertyName, cultureSys);
                    FSLogger.Debug(String.Format(" {0} - {1} : {2}", cultureSys, propertyName, _str));
                }
                catch (System.Exception ex)
                {
                    FSLogger.Exception(ex);
                }


                // Null when GetString throws.
                return _str;
            }

            private static void LoadTextResourceByCultureInfo(string menuLanguage)
            {
                try
                {
                    string culture = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                    if (dllCultures.Contains(culture) == true)
                    {
                        FSLogger.Debug("[" + culture + "] resource already loaded");
                        return;
                    }
                    // The folder is named by the converted .NET locale, not by the raw menu
                    // language.
                    string resPath = BASE_PATH + "/" + culture + "/";
                    FSLogger.Debug("Load dll path : " + resPath);
                    System.Reflection.Assembly assembly = System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(resPath + TEXT_RESOURCE_LOCAL_DLL);
                    if (assembly == null)
                    {
                        FSLogger.Error("Failed LoadFromAssemblyPath");
                        return;
                    }
                    else
                    {
                        FSLogger.Error(assembly.FullName?? "");
                    }
                    // A culture is recorded only after a successful load, so a failed load is
                    // tried again on the next call.
                    dllCultures.Add(culture);

                }
                catch (System.Exception ex)
                {
                    FSLogger.Error(ex);
                }
            }
        }
    }
}

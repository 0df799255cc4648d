/*
 * Looks up localized strings for the search component. Each Text call reads the current menu
 * language and converts it to a CultureInfo. It then makes sure the resource assembly for that
 * culture has been loaded from the package's shared resource folder, and only after that asks the
 * resource manager for the string. BASE_PATH and the list of loaded cultures are static, so they
 * are shared by every call for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.Tv.App.CoBA.Components.Search
{
    static class ResourceHelper
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.search";

        /// <summary>
        /// Cache for BASE_PATH; it stays null until the first read computes it, and it is never
        /// recomputed after that.
        /// </summary>
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                if (null == basePath)
                {
                    // For a package path P this gives "P/shared/res/", so callers append a culture
                    // folder directly.
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Returns null when the name is null or when the lookup throws. It can also return null
        /// when the resource manager has no entry for the name.
        /// </summary>
        public static string Text(string propertyName)
        {
            FSLogger.Debug("Ver.2");
            if (propertyName == null ) {
                FSLogger.Debug("No Property Name ==> return...");
                return null;
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // This must run before GetString so that the culture's resource assembly is already in
            // the default load context when the resource manager searches for it.
            LoadTextResourceByCultureInfo(menuLanguage);

            string retText = null;
            try{
                retText = Tizen.Tv.App.CoBA.Text.Search.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug(string.Format(" {0} - {1} : {2}", cultureInfo, propertyName, retText));
            } catch ( Exception e ) {
                FSLogger.Exception(e);
            }
            return retText;
        }

        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSearch.resources.dll";
        /// <summary>
        /// A culture is added only after its assembly loads, so a culture that failed to load is
        /// tried again on the next Text call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetCultureName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if ( dllCultures.Contains(dotnetCultureName) == true )
                {
                    FSLogger.Debug("[" + dotnetCultureName + "] resource already loaded");
                    return;
                }

                string dllPath = BASE_PATH + @"/" + dotnetCultureName + @"/";
                FSLogger.Debug("Load dll path : " + dllPath);

                Assembly textResource = AssemblyLoadContext.Default.LoadFromAssemblyPath( dllPath + TEXT_RESOURCE_LOCAL_DLL );
                if (textResource == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }

                FSLogger.Error(textResource.FullName ?? "");

                dllCultures.Add(dotnetCultureName);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}

/*
 * Resolves resource file paths and looks up localized text strings for the live TV components.
 * GetResourcePath chooses between the common resource location and a package-scoped one based on
 * the requested path prefix. Text reads the current menu language, makes sure the satellite
 * resource assembly for that language is loaded, then asks the resource manager for the string in
 * the matching culture. The list of loaded cultures is shared static state, so each language's
 * assembly is loaded at most once after it succeeds. Errors are logged rather than thrown.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;
using System.Globalization;

using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

using Tizen.Tv.App.CoBA.Text.LiveTV;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class ResourceHelper
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";
        static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceLiveTV.resources.dll";
        /// <summary>
        /// Locales whose resource assembly has loaded; a locale is added only after a non-null
        /// load, so a failed load is tried again on the next Text call.
        /// </summary>
        static List<string> dllCultures = new List<string>();

        public static string GetResourcePath(string fileName, string resourcePath)
        {
            string strFile = "";
            try
            {
                // Other prefixes are joined straight onto fileName, so they need their trailing
                // slash, e.g. LIVE_TV_PATH + "logo.png" gives "LIVE_TV/logo.png".
                if (resourcePath == ResourcePath.PRINCIPLE_PATH)
                {
                    strFile = ResourceUtility.GetCommonResourcePath(fileName);
                }
                else
                {
                    strFile = ResourceUtility.GetResourcePath(PACKAGE_ID, resourcePath + fileName);
                }
                FSLogger.Debug($"[{fileName}] -> [{strFile}]");
            }
            catch (System.Exception e)
            {
                FSLogger.Error(e);
            }
            // If the lookup throws, the initial value of strFile is returned.
            return strFile;
        }

        public static string Text(string propertyName)
        {
            if (propertyName == null)
            {
                FSLogger.Debug($"No Property Name ==> return...");
                return null;
            }
            string locale = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(locale);
            // Runs before GetString so the culture's satellite assembly is already in the default
            // load context when the resource manager looks for it.
            LoadTextResourceByCultureInfo(locale);
            string text = null;
            try
            {
                // Any failure is logged and null is returned to the caller.
                text = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {text}");
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return text;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string locale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                if (dllCultures.Contains(locale))
                {
                    FSLogger.Debug($"[{locale}] resource already loaded");
                    return;
                }
                // For a converted locale L the loaded file is
                // RESOURCE_BASE_PATH/L/TextResourceLiveTV.resources.dll.
                string path = ResourceLiveTV.RESOURCE_BASE_PATH + "/" + locale + "/";
                FSLogger.Debug("Load dll path : " + path);

                Assembly _assemb = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);
                if (_assemb == null)
                {
                    FSLogger.Error($"Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error($"{_assemb.FullName}");
                dllCultures.Add(locale);
            }
            catch (System.Exception e)
            {
                FSLogger.Error(e);
            }
        }

    }
}

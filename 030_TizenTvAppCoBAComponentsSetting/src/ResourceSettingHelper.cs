/*
 * Resolves localized text and resource file paths for the setting components. Text reads the
 * current menu language and makes sure the satellite resource assembly for that culture is loaded
 * from the package's shared/res folder. It then looks the id up through the Resources class.
 * Loaded cultures are remembered in a static list, so each assembly is loaded once per process.
 * Both package base paths are computed on first use and then cached, and image paths are delegated
 * to ResourceUtility with this package id or "PRINCIPLE".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Text.Setting;
using System.Runtime.Loader;
using System.Globalization;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// ResourceSettingHelper
    /// </summary>
    public static class ResourceSettingHelper
    {
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSetting.resources.dll";
        /// <summary>
        /// Holds the .NET culture names whose resource assembly loaded without an exception. A
        /// failed load adds nothing, so the next Text call tries that culture again.
        /// </summary>
        static List<string> dllCultures = new List<string>();
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting";
        private static string basePath = null;
        /// <summary>
        /// Base path for loading JsonResources Dll
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                // Resolved once through the package manager and then reused for the rest of the
                // process.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Load Text Resources
        /// </summary>
        public static void Prepare()
        {
            // Reading BASE_PATH here makes the lazy package lookup happen up front instead of on
            // the first text request.
            FSLogger.Debug("ResourceSetting BasePath: " + BASE_PATH);
        }

        /// <summary>
        /// Load text resources using TextResourceLoader
        /// </summary>
        /// <param name="propertyName">SID_PROPERTY</param>
        /// <returns>Loaded text resource</returns>
        public static string Text(string propertyName)
        {
            FSLogger.Debug("Ver.2");
            // An empty id throws before any language lookup is made.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            FSLogger.Debug("menuLanguage: " + menuLanguage);

            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            FSLogger.Debug($"cultureInfo: {cultureInfo}");

            // Loading has to come before the lookup so the ResourceManager can find the satellite
            // assembly for this culture. If loading fails, the lookup still runs and may fall back
            // to neutral resources or return null.
            LoadTextResourceByCultureInfo(menuLanguage);

            string result = "";

            // Lookup exceptions are logged and swallowed, so the single empty-result check below
            // turns every failure into one thrown exception.
            try
            {
                result = Tizen.Tv.App.CoBA.Text.Setting.Resources.ResourceManager.GetString(propertyName,
                    cultureInfo);
                FSLogger.Debug(
                    $" {cultureInfo} - {propertyName} : {result}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // A missing translation therefore reaches the caller as an exception and never as an
            // empty string.
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("result should not null or empty");
            }

            return result;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                // The .NET culture name serves both as the cache key and as the subfolder name; a
                // name x loads BASE_PATH + "/x/" + TEXT_RESOURCE_LOCAL_DLL.
                var cultureInfo = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(cultureInfo))
                {
                    FSLogger.Debug("[" + cultureInfo + "] resource already loaded");
                    return;
                }

                var dllPath = BASE_PATH + "/" + cultureInfo + "/";
                FSLogger.Debug("Load dll path : " + dllPath);
                var assemoly = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + TEXT_RESOURCE_LOCAL_DLL);

                if (assemoly == null)
                {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                else
                {
                    FSLogger.Error(assemoly.FullName ?? "");
                }
                dllCultures.Add(cultureInfo);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Get Image Resource Path In Layer App
        /// </summary>
        /// <param name="image">Image name under 'FLUX/' without extension</param>
        /// <returns>The path of the PRINCIPLE resource ('FLUX/' + image + '.png' or '.svg')</returns>
        public static string GetPrincipleFluxPath(string image)
        {
            // Tizen Lite gets a PNG and other builds get an SVG. For image "arrow" this asks the
            // PRINCIPLE resources for "FLUX/arrow.png" or "FLUX/arrow.svg".
            if (FSSystemProperty.IsTizenLite)
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".png");
            }
            else
            {
                return ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/" + image + ".svg");
            }
        }

        /// <summary>
        ///  ResourcePath
        /// </summary>
        private static string resourceePath = null;

        /// <summary>
        /// Resources Path
        /// </summary>
        public static string RESOURCE_PATH
        {
            get
            {
                // Resolved once, like BASE_PATH, but from the companion package whose id is
                // PACKAGE_ID plus ".res.normal".
                if (resourceePath == null)
                {
                    var packageId = PACKAGE_ID + ".res.normal";
                    resourceePath = PackageManagerAgent.GetInstance().Path(packageId) + "/shared/res/";
                    FSLogger.Debug("[" + packageId + "] Resource Path : [" + resourceePath + "]");
                }

                return resourceePath;
            }
        }

        /// <summary>
        /// Get Image Resource Path
        /// </summary>
        /// <param name="image">image path</param>
        /// <returns>ResourcePath with image</returns>
        public static string GetResourcePath(string image)
        {
            // image is a path relative to this package's resources, for example "Eden
            // QuickSetting/50_pip_On.json" as the preview classes pass it.
            return ResourceUtility.GetResourcePath(PACKAGE_ID, image);
        }
    }
}

/*
 * A singleton that resolves the text resource directory, loads the primary text assembly into a
 * ResourceManager, and serves localized strings by key. Each Text call reads the current menu
 * language, converts it to a CultureInfo, and loads that language's satellite assembly into the
 * default load context the first time it is seen. It then asks the ResourceManager for the string.
 * A null key, a missing key or a lookup error yields null.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// Collection of static methods to solve resouce I/O issue.
    /// number of const strings could be used to classify
    /// the resources.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    internal class ResourceHelper : Singleton<ResourceHelper> {
        #region Private fields
        /// <summary>
        /// Menu languages whose satellite assembly loaded. A failed load is not added, so it is
        /// retried on the next Text call.
        /// </summary>
        private List<string> dllCultures = new List<string>();
        private global::System.Resources.ResourceManager resourceManager = null;


        private static readonly string TEXT_RESOURCE_NAMESPACE = "Tizen.TV.Service.CoBA.Core.Text.Resources";
        private static readonly string BASE_PATH = "/usr/share/dotnet.tizen/tvappapi";
        private static readonly string TEXT_RESOURCE_PRIMARY_DLL = "Tizen.TV.Service.CoBA.Core.Text.dll";
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "Tizen.TV.Service.CoBA.Core.Text.resources.dll";

        /// <summary>
        /// Cached base directory. It is resolved again on any access while it is still null or
        /// empty.
        /// </summary>
        private static string basePath = null;
        private static string BasePath {
            get {
                if (string.IsNullOrEmpty(basePath)) {
                    // The fixed directory wins only if the primary assembly exists there;
                    // otherwise the configured API path is used.
                    if (File.Exists(BASE_PATH + "/" + TEXT_RESOURCE_PRIMARY_DLL)) {
                        basePath = BASE_PATH;
                    } else {
                        if (!FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TizenApiPath, out basePath)) {
                            // A failed lookup is logged, not thrown, and whatever basePath then
                            // holds is returned.
                            FSLogger.Exception(new Exception("Cannot get [db/dotnet-tv/tizen_api_path]"));
                        }
                    }
                    FSLogger.Debug("CoBA Resource Path: [" + basePath + "]");
                }
                return basePath;
            }
        }
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// The ResourceManager reads the neutral strings from the primary assembly. Per-culture
        /// strings depend on the satellite assemblies that LoadTextResource puts into the same load
        /// context.
        /// </summary>
        private ResourceHelper() {
            using (new CheckTime("Create ResourceHelper")) {
                string primaryDll = BasePath + "/" + TEXT_RESOURCE_PRIMARY_DLL;
                Assembly dll = AssemblyLoadContext.Default.LoadFromAssemblyPath(primaryDll);
                if (dll == null) {
                    throw new Exception("primaryDll is not null!");
                }

                resourceManager = new global::System.Resources.ResourceManager(TEXT_RESOURCE_NAMESPACE, dll);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Get String video resources. case sensitive.
        /// </summary>
        /// <param name="propertyName">Resource Property Name.</param>
        /// <returns>Resource File String.</returns>
        /// <since_tizen> 4 </since_tizen>
        public static string Text(string propertyName) {
            if (propertyName == null) {
                FSLogger.Debug("No Property Name ==> return...");
                return null;
            }

            string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            // The satellite must be loaded before GetString so the requested culture can be found.
            // Without it, lookups fall back to the neutral resources.
            ResourceHelper.GetInstance().LoadTextResource(menuLanguage);

            string strRequested = null;
            try {
                // ResourceManager.GetString returns null for an unknown key; exceptions are logged
                // and also end in null.
                strRequested = ResourceHelper.GetInstance().resourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug(string.Format("  {0} - {1} : {2}", cultureInfo, propertyName, strRequested));
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
            return strRequested;
        }
        #endregion

        #region Internal Methods
        private void LoadTextResource(string menuLanguage) {
            try {
                if (dllCultures.Contains(menuLanguage)) {
                    FSLogger.Debug("[" + menuLanguage + "] resource already loaded");
                    return;
                }

                string dotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                // For example, if the locale converts to "ko-KR", the path is BasePath +
                // "/ko-KR/Tizen.TV.Service.CoBA.Core.Text.resources.dll".
                string localDll = BasePath + "/" + dotnetLocale + "/" + TEXT_RESOURCE_LOCAL_DLL;

                Assembly dll = AssemblyLoadContext.Default.LoadFromAssemblyPath(localDll);
                FSLogger.Debug("Load dll: " + localDll);

                if (dll == null) {
                    FSLogger.Error("Failed LoadFromAssemblyPath");
                    return;
                }
                FSLogger.Error(dll.FullName ?? "");
                // Recorded only after the assembly loaded, so later calls for this language return
                // early.
                dllCultures.Add(menuLanguage);
            } catch (Exception e) {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
        }
        #endregion
    }//ResourceHelper
}

/*
 * Resolves localized strings for ResourceApps from a per-culture resource assembly kept under the
 * package's shared resource folder. Each Text call reads the current menu language and converts it
 * to a culture. It then makes sure that culture's assembly is loaded into the default load
 * context, and asks the Resources class for the key in that culture. The base folder is resolved
 * lazily on first use, and a culture whose assembly loaded successfully is not loaded again.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Text.Apps;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public partial class ResourceApps : ResourceCommon
    {
        private static class ResourceHelper
        {
            public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.apps";
            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceApps.resources.dll";
            /// <summary>
            /// Holds the cached result of the first BASE_PATH read; null means it has not been
            /// resolved yet.
            /// </summary>
            static string basePath = null;
            public static string BASE_PATH
            {
                get
                {
                    if (basePath == null)
                    {
                        // Package install path followed by /shared/res/, so the value ends in a
                        // slash.
                        basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                        FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                    }

                    return basePath;
                }
            }

            /// <summary>
            /// Returns null for a null key, when GetString throws, and when the key has no string
            /// for the culture.
            /// </summary>
            public static string Text(string propertyName)
            {
                FSLogger.Debug("Ver.2");

                if (propertyName == null)
                {
                    FSLogger.Debug("No Property Name ==> return...");
                    return null;
                }

                String menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
                System.Globalization.CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

                // The load runs before GetString so that the culture's assembly is already in the
                // process when the lookup happens.
                LoadTextResourceByCultureInfo(menuLanguage);

                string res = null;

                try
                {
                    res = Resources.ResourceManager.GetString(propertyName, cultureInfo);

                    FSLogger.Debug(string.Format(" {0} - {1} : {2}", cultureInfo, propertyName, res));
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return res;
            }

            /// <summary>
            /// Dotnet locale names whose assembly has loaded. Only successful loads are added, so a
            /// culture that fails is attempted again on every Text call.
            /// </summary>
            private static List<string> dllCultures = new List<string>();
            private static void LoadTextResourceByCultureInfo(string menuLanguage)
            {
                try
                {
                    string cultureInfoName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                    if (dllCultures.Contains(cultureInfoName))
                    {
                        FSLogger.Debug($"[{cultureInfoName}] resource already loaded");
                        return;
                    }
                    // Example: locale en-US resolves the assembly as
                    // <base>/shared/res//en-US/TextResourceApps.resources.dll once the file name
                    // is appended below.
                    string tempPath = BASE_PATH + "/" + cultureInfoName + "/";
                    FSLogger.Debug("Load dll path : " + tempPath);

                    var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(tempPath + TEXT_RESOURCE_LOCAL_DLL);

                    if (assembly == null)
                    {
                        FSLogger.Error("Failed LoadFromAssemblyPath");
                        return;
                    }
                    FSLogger.Error(assembly.FullName ?? "");

                    dllCultures.Add(cultureInfoName);
                }
                catch (Exception e)
                {
                    // Any load error is logged and swallowed, so Text still goes on to call
                    // GetString with whatever resources are available.
                    FSLogger.Error(e);
                }
            }
        }
    }
}

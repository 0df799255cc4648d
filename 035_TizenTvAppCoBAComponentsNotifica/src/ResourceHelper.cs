/*
 * Looks up a localized string for the TV's current menu language. Text reads the menu language
 * from the config adapter and converts it to a CultureInfo. It makes sure the satellite resource
 * assembly for that culture is loaded from ResourceNotification.BASE_PATH, then queries the
 * ResourceManager. BASE_PATH must be set before the first call; ResourceNotification.SystemLayer
 * does this.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Text.Notification;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;

namespace Tizen.Tv.App.CoBA.Components.Notification
{
    static class ResourceHelper
    {
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceNotification.resources.dll";
        /// <summary>
        /// Culture names whose resource assembly has been loaded. A failed load is not recorded, so
        /// it is tried again on the next call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();
        public static string Text(string propertyName)
        {
            FSLogger.Debug("Ver.2");
            if (propertyName == null)
            {
                FSLogger.Debug("No Property Name ==> return...");
                // Text returns null here, and also when the lookup below throws.
                return null;
            }

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MENU_LANGUAGE, out string menuLanguage);
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
            // This runs before GetString so the satellite assembly for this culture is already in
            // the default load context when the lookup happens.
            LoadTextResourceByCultureInfo(menuLanguage);
            string resourceValue = null;
            try
            {
                resourceValue = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                FSLogger.Debug($" {cultureInfo} - {propertyName} : {resourceValue}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return resourceValue;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string cultureName = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                if (dllCultures.Contains(cultureName))
                {
                    FSLogger.Debug($"[{cultureName}] resource already loaded");
                    return;
                }
                else
                {
                    // For a converted culture name C, the assembly loaded is
                    // BASE_PATH/C/TextResourceNotification.resources.dll.
                    string path = ResourceNotification.BASE_PATH + "/" + cultureName + "/";
                    FSLogger.Debug($"Load dll path : {path}");
                    Assembly resourceAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);
                    if (resourceAssembly == null)
                    {
                        FSLogger.Error($"Failed LoadFromAssemblyPath");
                        return;
                    }
                    else
                    {
                        FSLogger.Error($"{resourceAssembly.FullName}");
                    }
                    // The culture is added only after a non-null assembly, so a later call with
                    // the same language skips the load.
                    dllCultures.Add(cultureName);
                }
            }
            catch (Exception e)
            {
                // A load failure, such as a missing file, is only logged. Text still goes on to
                // call GetString.
                FSLogger.Error(e);
            }
        }
    }
}

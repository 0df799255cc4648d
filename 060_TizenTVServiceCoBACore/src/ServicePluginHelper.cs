/*
 * Finds an installed application by store id, reads a metadata value that names a plugin assembly
 * under the package's "/shared/res/" folder, loads a class named "ServicePlugin" from it and
 * caches its public methods by name. The constructor runs this sequence, and Load then calls the
 * plugin's Load method through reflection. The static GetPluginFileTime checks the same metadata
 * and file on its own and returns the file's creation time as a long. Failures at every step are
 * logged and reported through return values or HasServicePlugin, not thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ServicePluginHelper
    {
        /// <summary>
        /// The metadata key whose value is the plugin file name relative to DLL_NAME_PREFIX.
        /// </summary>
        private static readonly string SERVICE_PLUGIN_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-service-plugin";

        /// <summary>
        /// Inserted between the package root path and the plugin file name.
        /// </summary>
        private static readonly string DLL_NAME_PREFIX = "/shared/res/";

        private string storeId;

        /// <summary>
        /// Set only when LoadComponent succeeds; otherwise it keeps the default DateTime.
        /// </summary>
        public DateTime PluginFileTime { get; private set; }

        /// <summary>
        /// Set to true by CheckComponentMetadata and then overwritten by the result of
        /// LoadComponent, so after construction it is true only if the plugin actually loaded.
        /// </summary>
        public bool HasServicePlugin { get; private set; } = false;

        private string metadataValue = null;
        private string servicePluginPkgRootPath = null;

        private readonly string CLASSNAME = "ServicePlugin";

        /// <summary>
        /// Default file name, replaced by the metadata value when CheckComponentMetadata finds one.
        /// </summary>
        private string DLL_NAME = DLL_NAME_PREFIX + "FSServicePlugin.dll";

        private readonly string METHOD_LOAD = "Load";

        /// <summary>
        /// Public methods of the plugin object, keyed by name; null when no plugin is loaded.
        /// </summary>
        private Dictionary<string, MethodInfo> methods = null;

        private object realObject = null;

        ~ServicePluginHelper()
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// CheckComponentMetadata must run before LoadComponent, because it fills in metadataValue,
        /// DLL_NAME and servicePluginPkgRootPath, which the load depends on.
        /// </summary>
        public ServicePluginHelper(string id)
        {
            using (CheckTime check = new CheckTime("ServicePluginHelper:" + id))
            {
                this.storeId = id;

                CheckComponentMetadata(storeId);

                HasServicePlugin = LoadComponent();
            }
        }

        /// <summary>
        /// Returns false with filetime 0 when the app is not installed, has no metadata value or
        /// has no file at the path. Otherwise it returns the creation time of pkg.RootPath +
        /// "/shared/res/" + value, converted with ToFileTime.
        /// </summary>
        public static bool GetPluginFileTime(string storeId, out long filetime)
        {
            filetime = 0;
            var info = WebAppCommon.GetInstance().GetInstalledApplicationByStoreId(storeId);

            string metadataValue = "";

            if (info != null) {
                if (info.Metadata.ContainsKey(SERVICE_PLUGIN_METADATA_KEY))
                {
                    metadataValue = info.Metadata[SERVICE_PLUGIN_METADATA_KEY];
                }
            }

            FSLogger.Debug("metadataValue : " + metadataValue);

            // An app that is not installed also ends here, because metadataValue stays empty, so
            // info.PackageId below is reached only when info is non-null.
            if (string.IsNullOrEmpty(metadataValue))
            {
                FSLogger.Error(storeId + " do not have service plugin metadata");
                return false;
            }

            Package pkg = PackageManager.GetPackage(info.PackageId);
            string path = pkg.RootPath + DLL_NAME_PREFIX + metadataValue;

            FSLogger.Debug("Plugin File for " + storeId + " is " + path);

            FileInfo fi = new FileInfo(path);
            if (fi.Exists == false)
            {
                FSLogger.Error(path + " not exist");
                return false;
            }

            filetime = global::System.IO.File.GetCreationTime(path).ToFileTime();
            return true;
        }

        private void CheckComponentMetadata(string storeId)
        {
            try
            {
                var info = WebAppCommon.GetInstance().GetInstalledApplicationByStoreId(storeId);

                // If the key is missing, the indexer throws and the catch logs it at debug level,
                // leaving the plugin marked as absent.
                metadataValue = info?.Metadata[SERVICE_PLUGIN_METADATA_KEY];

                FSLogger.Debug("metadataValue : " + metadataValue);

                if (!string.IsNullOrEmpty(metadataValue))
                {
                    DLL_NAME = DLL_NAME_PREFIX + metadataValue;

                    HasServicePlugin = true;
                    FSLogger.Debug("[" + storeId + "] includes [" + metadataValue + "]");

                    // This root path comes from PackageManagerAgent, whereas GetPluginFileTime
                    // uses PackageManager.GetPackage.
                    servicePluginPkgRootPath = PackageManagerAgent.GetInstance().Path(info.PackageId);
                    FSLogger.Debug("ROOT path: " + servicePluginPkgRootPath);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Debug("no data this service " + storeId + ": " + ex.Message);
            }
        }

        private bool LoadComponent()
        {
            // Goes on only when the metadata was found and a package root path is known.
            if (!(HasServicePlugin && !string.IsNullOrEmpty(metadataValue)) || string.IsNullOrEmpty(servicePluginPkgRootPath))
            {
                return false;
            }

            try
            {
                var dll_path = servicePluginPkgRootPath + DLL_NAME;

                methods = new Dictionary<string, MethodInfo>();

                // Creates the object named by CLASSNAME from the assembly at dll_path.
                realObject = AssemblyLoader.CreateByName(dll_path, CLASSNAME);
                
                foreach (var method in realObject.GetType().GetMethods())
                {
                    // Only the first method with a given name is kept; later ones with the same
                    // name, such as overloads, are skipped.
                    if (!methods.ContainsKey(method.Name))
                    {
                        methods.Add(method.Name, method);
                    }
                }

                // The creation time is read from the same path that was just loaded.
                PluginFileTime = global::System.IO.File.GetCreationTime(dll_path);
                FSLogger.Error(dll_path + " loaded");
                return true;
            }
            catch (Exception ex)
            {
                FSLogger.Error(string.Format("Exception  {0}: {1}", storeId, ex));
                // Both fields are reset, so Load afterwards reports that there is no method info
                // and does not invoke anything.
                methods = null;
                realObject = null;
                return false;
            }
        }

        /// <summary>
        /// Calls the plugin's parameterless Load. A missing plugin, a missing Load method or an
        /// exception thrown by the plugin is logged and not rethrown.
        /// </summary>
        public void Load()
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("  " + storeId + " no method info");
                }

                FSLogger.Error(METHOD_LOAD + " : " + storeId);
                // Passing null as the argument array fits only a Load method that takes no
                // parameters.
                methods[METHOD_LOAD].Invoke(realObject, null);
            }
            catch (Exception ex)
            {
                FSLogger.Error("MESSAGE  " + storeId + ":" + ex.Message);
            }
        }
    }
}

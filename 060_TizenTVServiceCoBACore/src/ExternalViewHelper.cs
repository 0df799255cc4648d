/*
 * Keeps a registry of view factories, one per store id, loaded from installed packages. Load finds
 * the installed app by store id and reads a metadata flag. When the flag is exactly "true", it
 * creates an object by type name from SharedViews.dll under the package path and registers it with
 * BPIFactory. Only factories that register successfully are recorded, so each store id can be
 * loaded once until Unload unregisters that same instance and drops the entry.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ExternalViewHelper : Singleton<ExternalViewHelper>
    {
        private readonly string EXTERNAL_VIEW_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-external-view";
        private readonly string EXTERNAL_VIEW_TYPE = "BPIViewFactory";
        /// <summary>
        /// Maps each store id to the factory object given to BPIFactory, so Unload can hand back
        /// the same instance.
        /// </summary>
        private Dictionary<string, object> factoryList = new Dictionary<string, object>();

        public bool Load(string storeId)
        {

            // A repeated Load returns false, the same result as a failure, so callers cannot tell
            // the two apart by the return value.
            if (factoryList.ContainsKey(storeId))
            {
                FSLogger.Debug(storeId + " is already loaded.");
                return false;
            }

            try
            {
                FSLogger.Debug("storeId:" + storeId);
                ApplicationInfo info = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeId);
                string metadataValue = string.Empty;
                // If no app is found, the lookup is skipped and metadataValue stays empty. If the
                // key is missing, the value is not "true". In both cases Load returns false
                // without logging an error.
                info?.Metadata.TryGetValue(EXTERNAL_VIEW_METADATA_KEY, out metadataValue);

                FSLogger.Debug("metadataValue:" + metadataValue);

                if (metadataValue == "true")
                {
                    // A null or empty package path also ends in false, with no error logged.
                    String path = PackageManagerAgent.GetInstance().Path(info.PackageId);
                    if (!string.IsNullOrEmpty(path))
                    {
                        FSLogger.Info(storeId + " Path = " + path);
                        object factory = AssemblyLoader.CreateByName(path + "/shared/res/SharedViews.dll", EXTERNAL_VIEW_TYPE);
                        if (BPIFactory.GetInstance().RegisterViewFactory(factory))
                        {
                            FSLogger.Debug("Inserted " + storeId);
                            factoryList.Add(storeId, factory);
                            return true;
                        }
                        else
                        {
                            // A refused registration is thrown so that the catch below logs it
                            // together with load failures; the factory is never recorded.
                            throw new InvalidOperationException("Cannot register view for " + storeId);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Couldn't initialize {0} views: {1}", storeId, e));
            }
            return false;
        }

        public bool Unload(string storeId)
        {
            try
            {
                if (factoryList.ContainsKey(storeId))
                {
                    // If unregistering throws, Remove is not reached, the entry stays in
                    // factoryList and false is returned.
                    BPIFactory.GetInstance().UnregisterViewFactory(factoryList[storeId]);
                    factoryList.Remove(storeId);
                    return true;
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Couldn't unregister {0} views: {1}", storeId, e));
            }
            return false;
        }

    }

}

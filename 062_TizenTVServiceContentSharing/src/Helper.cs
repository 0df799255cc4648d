/*
 * Supplies the static callbacks that providers use for data paths, local cache paths, request IDs,
 * cache access and event registration, bundled into one lazily created ProviderHelper. GetDataPath
 * and GetLocalCacheInfo build paths under the package's data or cache locations and create the
 * directory before returning. GetCache and SetCache go to the CacheManager instance obtained for
 * Share mode.
 */
using System;
using System.IO;
using PackageInfo = Tizen.TV.Service.ContentSharing.PackageInfo;

namespace Tizen.TV.Service.ContentSharing
{
    using B = CoBA.Common;
    using Log = CoBA.Common.FSLogger;

    internal static class Helper
    {
        static global::Tizen.TV.Service.ContentSharing.Provider.ProviderHelper _instance = null;

        public static Provider.ProviderHelper Instance
        {
            get
            {
                // Built on first access and reused afterwards; its delegates point at the static
                // methods below and at EventManager.
                if (null == _instance)
                {
                    _instance = new Provider.ProviderHelper
                    {
                        Basic = new Provider.ProviderHelper.BasicHelper
                        {
                            GetDataPath = GetDataPath,
                            GetLocalCacheInfo = GetLocalCacheInfo
                        },
                        Event = new Provider.ProviderHelper.EventHelper
                        {
                            Register = Event.EventManager.Register,
                            Unregister = Event.EventManager.Unregister
                        },
                        Request = new Provider.ProviderHelper.RequestHelper
                        {
                            RequestID = RequestID
                        },
                        Cache = new Provider.ProviderHelper.CacheHelper
                        {
                            Get = GetCache,
                            Set = SetCache
                        }
                    };
                }
                return _instance;
            }
        }

        public static bool GetDataPath(string contentProviderID, out string dataPath)
        {
            if (null == contentProviderID)
            {
                throw new ArgumentNullException("[CoSS] contentProviderID cannot be null!");
            }

            // Path.GetFullPath normalises the joined path; the result is whether
            // SimpleDirectoryIO.Create succeeded, while dataPath is set in either case.
            dataPath = Path.GetFullPath(PackageInfo.DataPath + "/" + contentProviderID);

            return SimpleDirectoryIO.Create(dataPath);
        }


        public static bool GetLocalCacheInfo(string contentProviderID, UserConfigurationInfo userConfigurationInfo,
                                                out string localCachePath, out long availSize,
                                                string providerCachePath = null)
        {
            availSize = 0;
            localCachePath = null;
            bool isCreated = false;
            string path = null;
            CacheMode cacheMode = userConfigurationInfo.CacheMode;
            // A provider-specific cache path overrides the configured one.
            string cachePath = providerCachePath ?? userConfigurationInfo.CachePath;
            // A custom sub-path applies only in standalone mode. The default per-provider folder
            // is used in service mode or when the configuration asks for it, and both can apply
            // together.
            bool useCustomCachePath = !string.IsNullOrEmpty(cachePath) && (PackageInfo.RuntimeMode == RuntimeMode.Standalone);
            bool useDefaultCachePath = (PackageInfo.RuntimeMode == RuntimeMode.Service) || userConfigurationInfo.UseDefaultCachePath;

            // Private and Share ask CacheManager for a base path and free size. PrivateNone and
            // ShareNone use the package data or shared data folder with availSize left at 0. None
            // and unknown modes go straight to the fallback.
            switch (cacheMode)
            {
                case CacheMode.Private:
                case CacheMode.Share:
                    isCreated = Cache.CacheManager.GetPathInfo(out path, out availSize);
                    break;
                case CacheMode.PrivateNone:
                    isCreated = true;
                    path = PackageInfo.DataPath;
                    break;
                case CacheMode.ShareNone:
                    isCreated = true;
                    path = PackageInfo.ShareDataPath;
                    break;
                case CacheMode.None:
                default:
                    isCreated = false;
                    break;
            }

            if (isCreated)
            {
                // Example: base B, standalone mode with cachePath "img", UseDefaultCachePath set
                // and provider "p1" gives B/img/coss/p1.
                if (useCustomCachePath)
                {
                    path = path + "/" + cachePath;
                }

                if (useDefaultCachePath)
                {
                    path = path + "/coss/" + contentProviderID;
                }

                localCachePath = Path.GetFullPath(path);
                isCreated = SimpleDirectoryIO.Create(localCachePath);
            }

            // On any failure the caller still gets a temporary cache path, with availSize 0, and
            // false as the result.
            if (!isCreated)
            {
                localCachePath = Path.GetFullPath(Cache.CacheManager.TempCachePath);
                availSize = 0;
            }

            return isCreated;
        }

        public static string RequestID(object userData)
        {
            string requestID = null;

            // userData must be a Request; anything else is logged and yields null rather than
            // throwing.
            Request request = userData as Request;
            if (null != request)
            {
                requestID = request.ID;
            }
            else
            {
                Log.Exception(new ArgumentException("[CoSS] Invalid UserData - Cannot get RequestID"));
            }

            return requestID;
        }

        public static bool GetCache(string contentProviderID, string contentID, string contentKeyInfo, out string value)
        {
            // Both cache callbacks use the CacheManager instance returned for Share mode, passing
            // contentID and contentKeyInfo through.
            return global::Tizen.TV.Service.ContentSharing.Cache.CacheManager.GetInstance(false, CacheMode.Share, 0).Get(contentID, out value, contentKeyInfo);
        }

        public static bool SetCache(string contentProviderID, string contentID, string contentKeyInfo, string value)
        {
            return global::Tizen.TV.Service.ContentSharing.Cache.CacheManager.GetInstance(false, CacheMode.Share, 0).Set(contentID, value, contentKeyInfo);
        }
    }
}

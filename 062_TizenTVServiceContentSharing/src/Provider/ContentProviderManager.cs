/*
 * Keeps a single manager that maps content provider IDs to plugin factories and hands provider
 * instances to sessions. Instance reuses an existing instance of a shareable provider when the
 * user configuration matches, and otherwise creates one through NewInstance. ReleaseInstance drops
 * a session's reference and disposes instances that no session holds. The registry, the active
 * instance map and the cache are guarded by the static autolock. listenerList has its own lock, so
 * delivering events does not wait on provider creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoSS;
using Newtonsoft.Json;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.ContentSharing.ContentProvider;
using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    internal sealed partial class ContentProviderManager : Singleton<ContentProviderManager>, IContentProviderListener
    {
        /// <summary>
        /// This one static lock guards cpvm, activeContentProviderList and contentProviderCache
        /// across every partial file of the class.
        /// </summary>
        private readonly static object autolock = new object();
        private readonly static string CONTENT_PROVIDER_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-coss-content-provider";
        private readonly static string CONTENT_PROVIDER_METADATA_KEY_TMP = "http://developer.quavilor.com/tizen/metadata/support-csfw-content-provider";
        private readonly static string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
        private readonly static string CONTENT_PROVIDER_PLUGIN_DLL = "c???.provider.*.dll";

        private ContentProviderVersionManager cpvm = new ContentProviderVersionManager();
        private ContentProviderManagerCache contentProviderCache = new ContentProviderManagerCache();
        /// <summary>
        /// Maps a provider ID to its live instances. Each entry records the instance, the
        /// configuration it was created with and the session IDs that hold it.
        /// </summary>
        private Dictionary<string, List<ContentProviderReferenceInfo>> activeContentProviderList = null;
        /// <summary>
        /// Weak references let message listeners be collected without unregistering. Dead ones are
        /// skipped during event delivery but stay in the list.
        /// </summary>
        private List<WeakReference<IMessageListener>> listenerList = null;

        private ContentProviderManager()
        {
            listenerList = new List<WeakReference<IMessageListener>>();
            activeContentProviderList = new Dictionary<string, List<ContentProviderReferenceInfo>>();
            // Plugins are loaded during construction, so the first access to the singleton scans
            // installed packages before any lookup can run.
            LoadDllContentProvider();
        }

        public void SetListener(IMessageListener listener)
        {
            lock (this.listenerList)
            {
                listenerList.Add(new WeakReference<IMessageListener>(listener));
            }
        }

        public IContentProvider Instance(string contentProviderID, UserConfigurationInfo userConfigurationInfo, string sessionID)
        {
            using (new CheckTime("[CoSS] Instance:" + contentProviderID))
            {
                try
                {
                    lock (autolock)
                    {
                        IContentProvider instance = null;
                        // An unknown ID returns null before any map entry is created for it.
                        if (cpvm.hashs.ContainsKey(contentProviderID) == false)
                        {
                            FSLogger.Info("[CoSS] Can't find the key:" + contentProviderID + ", CNT:" + cpvm.hashs.Count);
                            return null;
                        }

                        ContentProviderReferenceInfo info = null;
                        activeContentProviderList.TryGetValue(contentProviderID, out List<ContentProviderReferenceInfo> infoList);
                        if (infoList != null)
                        {
                            if (cpvm.hashs[contentProviderID].info.Shareable == true)
                            {
                                FSLogger.Info("[CoSS] Shareable [" + contentProviderID + "|" + sessionID + "]");
                                // For a shareable provider, an existing instance is reused only
                                // when its configuration is equal and has the same hash code, and
                                // the session is then added to its reference list. Example:
                                // sessions A and B with equal configurations share one instance
                                // whose RefSessionList is [A, B].
                                info = infoList.Where(refInfo => (refInfo.UserConfiguration.Equals(userConfigurationInfo) && (refInfo.UserConfiguration.GetHashCode() == userConfigurationInfo.GetHashCode()))).FirstOrDefault();
                                if (info != null)
                                {
                                    FSLogger.Info("[CoSS] Found RefInfo");
                                    info.RefSessionList.Add(sessionID);
                                    instance = info.Provider;
                                    return instance;
                                }
                                else
                                {
                                    FSLogger.Info("[CoSS] There is no matched RefInfo");
                                }
                            }
                            else
                            {
                                // Non-shareable providers fall through and get a new instance even
                                // when one already exists with the same configuration.
                                FSLogger.Info("[CoSS] Non-Shareable [" + contentProviderID + "|" + sessionID + "]");
                            }
                        }
                        else
                        {
                            // The list for an ID is added on the first request, before NewInstance
                            // runs. If creation then fails, the empty list stays in the map.
                            infoList = new List<ContentProviderReferenceInfo>();
                            activeContentProviderList.Add(contentProviderID, infoList);
                        }

                        instance = NewInstance(contentProviderID, userConfigurationInfo);
                        info = new ContentProviderReferenceInfo
                        {
                            Provider = instance,
                            UserConfiguration = userConfigurationInfo,
                            RefSessionList = new List<string> { sessionID },
                        };
                        activeContentProviderList[contentProviderID].Add(info);
                        return instance;
                    }
                }
                catch( NotExistException ne )
                {
                    FSLogger.Error("[CoSS] Exception: " + ne.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                finally
                {
                    // The finally block logs the active map on every path, including the early
                    // null return and the shared-instance return.
                    PrintActiveContentProviderList();
                }

                return null;
            }
        }

        public void ReleaseInstance(IContentProvider cpInstance, UserConfigurationInfo userConfigurationInfo, string sessionID)
        {
            if (cpInstance == null)
            {
                FSLogger.Error("[CoSS] cpInstance is null!!!");
                return;
            }

            try
            {
                List<ContentProviderReferenceInfo> removeList = new List<ContentProviderReferenceInfo>();
                lock (autolock)
                {
                    // The entry is found through the configuration's ContentProviderID. Matches
                    // need the same configuration hash code and the same instance reference.
                    int hashCode = userConfigurationInfo.GetHashCode();
                    var contentProviderID = userConfigurationInfo.ContentProviderID;
                    activeContentProviderList.TryGetValue(contentProviderID, out List<ContentProviderReferenceInfo> infoList);
                    if (infoList != null)
                    {
                        IEnumerable<ContentProviderReferenceInfo> list = infoList.Where(info => (info.UserConfiguration.GetHashCode() == hashCode && info.Provider == cpInstance));
                        if (list != null)
                        {
                            FSLogger.Info("[CoSS] Found [" + contentProviderID + "|" + sessionID + "]");
                            // 1. 
                            foreach (ContentProviderReferenceInfo info in list)
                            {
                                // A shareable instance is removed only when its last session
                                // leaves. A non-shareable one is removed at once.
                                if (cpvm.hashs[contentProviderID].info.Shareable == true)
                                {
                                    info.RefSessionList.Remove(sessionID);
                                    if (info.RefSessionList.Count == 0)
                                    {
                                        removeList.Add(info);
                                    }
                                }
                                else
                                {
                                    removeList.Add(info);
                                }
                            }

                            // 2.
                            foreach (ContentProviderReferenceInfo info  in removeList)
                            {
                                FSLogger.Info("[CoSS] Remove [" + contentProviderID + "|" + sessionID + "]");
                                // Entries leave infoList only in this second pass, after the lazy
                                // Where query has been fully enumerated, so the list is not
                                // changed while that query reads it. Each removed provider is then
                                // disposed.
                                infoList.Remove(info);

                                info.Provider.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged, and the active map is still printed afterwards.
                FSLogger.Error($"[CoSS] Exception: {e}");
            }

            PrintActiveContentProviderList();
        }

        public List<ContentProviderInfo> AllContentProviderInfo()
        {
            lock (autolock)
            {
                // Returns a new list, so callers can enumerate it outside the lock.
                return cpvm.hashs.Select(kvp => kvp.Value.info).ToList();
            }
        }

        public ContentProviderInfo ContentProviderInfo(string id)
        {
            lock (autolock)
            {
                if (cpvm.hashs.ContainsKey(id))
                {
                    return cpvm.hashs[id].info;
                }
            }

            // Unknown IDs throw NotExistException instead of returning null.
            throw new NotExistException("[CoSS] Cannot find ContentProvider [" + id + "]");
        }

        public void Reset()
        {
            FSLogger.Info("[CoSS] ");
            lock (autolock)
            {
                // Only the cache is cleared. Registered factories and live instances stay as they
                // are.
                contentProviderCache.Reset();
            }
        }

        /// <summary>
        /// One live provider instance, with the configuration it was built for and the sessions
        /// using it.
        /// </summary>
        class ContentProviderReferenceInfo
        {
            private int? hashCode;
            public IContentProvider Provider { get; set; }
            public UserConfigurationInfo UserConfiguration { get; set; }
            public List<string> RefSessionList { get; set; }

            public override bool Equals(object obj)
            {
                ContentProviderReferenceInfo infoB = obj as ContentProviderReferenceInfo;
                if (infoB != null)
                {
                    // Equality uses the == operator on the configurations, while GetHashCode
                    // delegates to the configuration's own GetHashCode.
                    return this.UserConfiguration == infoB.UserConfiguration;
                }
                return false;
            }

            public override int GetHashCode()
            {
                // The hash is recomputed and logged on each call, and the stored field is
                // overwritten every time.
                hashCode = UserConfiguration.GetHashCode();
                FSLogger.Info(string.Format("[CoSS] HashCode:[{0}]", hashCode));
                return hashCode.GetValueOrDefault();
            }
        }
    }
}

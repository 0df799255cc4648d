/*
 * Builds content provider instances from the factories that plugin loading registers, and logs
 * which sessions hold each active instance. Both helpers take autolock, and C# lets the same
 * thread take it again, so they can run inside the locked sections of Instance and
 * ReleaseInstance.
 */
using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    internal partial class ContentProviderManager 
    {

        // @@ 반드시 autolock 으로 감싸줘야 한다.
        private IContentProvider NewInstance(string contentProviderID, UserConfigurationInfo userConfigurationInfo)
        {
            DelegateFork d = null;
            lock (autolock)
            {
                d = cpvm.Data(contentProviderID);
            }

            // An ID with no registered factory raises NotExistException. Instance catches it and
            // returns null.
            if (d == null)
            {
                throw new NotExistException("Can't find [" + contentProviderID + "]");
            }

            FSLogger.Info("[CoSS] Create New Instance - [" + contentProviderID + "]");
            // The factory delegate builds the provider. Setting this manager as its listener lets
            // the provider's events reach OnContentProviderChanged.
            IContentProvider instance = d(Helper.Instance);
            instance.SetListener(this);
            instance.SetUserConfigurationInfo(userConfigurationInfo);
            return instance;
        }

        private void PrintActiveContentProviderList()
        {
            lock (autolock)
            {
                if(activeContentProviderList != null)
                {
                    foreach (var key in activeContentProviderList)
                    {
                        FSLogger.Info("[CoSS] --ContentProviderID: [" + key.Key + "]");
                        foreach (var session in key.Value)
                        {
                            foreach (var r in session.RefSessionList)
                            {
                                FSLogger.Info("[CoSS]     [" + r + "]");
                            }
                        }
                    }
                }
            }
        }
    }
}

using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// @class CacheChLayerContextAware
    ///
    /// @brief Component class for Cache Layer of Channel Context Aware
    ///
    /// LayerContextAware
    public class CacheChLayerContextAware : ComponentCache
    {
        /// @brief Maximum number of channels in the layer
        private const int MAX_COUNT_CHANNEL = 13;

        /// @brief CacheChLayerContextAware Constructor
        /// @param component delegate component of this component cache
		public CacheChLayerContextAware(CompChLayerContextAware component) : base(component)
        {
        }

        /// @fn bool GetItems(out string[] items)
        /// Update items for component preview id
        /// @param items array out parameter, will be append items
        /// @return true if success, others if failed
        public override bool GetItems(out string[] items)
        {
            // The cache is only built for a CompChLayerContextAware owner; any other owner yields
            // no items and a false result, so the layer keeps its previous children.
            CompChLayerContextAware compChLayer = m_component as CompChLayerContextAware;
            if (compChLayer == null)
            {
                items = null;
                return false;
            }
            
            Dictionary<string, ParamDefChType> channelList = new Dictionary<string, ParamDefChType>();

            // The type picked here labels every context-aware channel below. With viewing consent
            // they are tagged MostWatched, otherwise Recent, and UpdateTitleText reads the same
            // consent to choose the matching title.
            ParamDefChType defaultChType = ParamDefChType.Recent;


            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeViewing())
            {
                defaultChType = ParamDefChType.MostWatched;
            }
            else
            {
                defaultChType = ParamDefChType.Recent;
            }

            //Add Context aware channel
            List<ContextAwareChannel> list = Singleton<ContextAwareChManager>.GetInstance().GetContextAwareChannelList(compChLayer.Param.SourceType);
            if (list != null)
            {
                foreach (ContextAwareChannel iterChannel in list)
                {                    
                    // Only the TV source is checked against the tuner's service list. Other
                    // sources add their channels without that lookup.
                    if (compChLayer.Param.SourceType == SourceType.TV)
                    {
                        ServiceData serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(iterChannel.ServiceID);
                        if (serviceData == null)
                        {
                            FSLogger.Error(string.Format("Skip {0} - {1} becase of NOT exist service ID", defaultChType, iterChannel.ServiceID));
                            continue;
                        }
                    }

                    // Duplicates are dropped by key inside AddToChannelList, so a channel seen
                    // twice keeps the type of its first insertion.
                    AddToChannelList(ref channelList, defaultChType, iterChannel.ChMajor, iterChannel.ChMinor, iterChannel.ServiceID);
                }
            }

            // Add default channel by TVService
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                // Defaults come from the tuner only for the RF source. Other sources take defaults
                // from the provider list, and only when they are the provider's source.
                if (compChLayer.Param.Source == ParamSource.RF)
                {
                    FSLogger.Debug("Add default channel by TVService");

                    List<ServiceData> tvServices = Singleton<TVServiceManager>.GetInstance().GetAllServiceData();

                    foreach (ServiceData serviceData in tvServices)
                    {
                        // The cap is checked before each add, and a skipped duplicate does not
                        // grow the count. Example: with 10 context-aware channels, at most 3 tuner
                        // services are added.
                        if (channelList.Count >= MAX_COUNT_CHANNEL)
                        {
                            break;
                        }

                        // Data services are not offered as default channels.
                        if (serviceData.GetChannelType() == ChannelType.Data)
                        {
                            continue;
                        }

                        AddToChannelList(ref channelList, ParamDefChType.Default, serviceData.GetMajor(), serviceData.GetMinor(), serviceData.GetServiceId().ToString());
                    }
                }
                else
                {

                    // If this source is not the provider's source, no default channels are added
                    // for it.
                    SourceType providerSourceType;
                    SourceManager.GetInstance().GetProviderSourceType(out providerSourceType);

                    FSLogger.Debug(string.Format("Check this source ({0}) is MSO Source ({1})", providerSourceType, compChLayer.Param.SourceType));
                    if (providerSourceType == compChLayer.Param.SourceType)
                    {
                        FSLogger.Debug("Add default channel by SLive-Provider");
                        List<string> msoChannelList = Singleton<SLiveManager>.GetInstance().GetMsoChannelList(compChLayer.Param.SourceType);
                        if (msoChannelList != null)
                        {
                            foreach (string strCh in msoChannelList)
                            {
                                // This is the same cap as the tuner branch, written as "count is
                                // not below 13".
                                if (false == (channelList.Count < MAX_COUNT_CHANNEL))
                                {
                                    break;
                                }

                                int iMajor;
                                int iMinor;
                                LiveTVUtil.DecodeChToMajorMinor(strCh, out iMajor, out iMinor);

                                // No service ID is passed, so the key is built from the decoded
                                // major and minor numbers.
                                AddToChannelList(ref channelList, ParamDefChType.Default, iMajor, iMinor, null);
                            }
                        }
                    }
                }
            }


            //generate new component ID
            List<string> retIDs = new List<string>();
            // Each child ID is "<layer instance>.<type>.<key>". For example,
            // "…MostWatched.0-0.1234" or "…Default.7-1.". UpdateTitleText later searches these IDs
            // for the type name.
            foreach (KeyValuePair<string, ParamDefChType> iter in channelList)
            {
                string instanceId = string.Format("{0}.{1}.{2}", compChLayer.InstanceID, iter.Value, iter.Key);               
                retIDs.Add(Component.ComponentID("s/livetv.default_ch", instanceId));
                FSLogger.Debug("[CA Child] " + instanceId);
            }

            items = retIDs.ToArray();
            // An empty result still returns true, so the layer is cleared rather than left stale.
            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (string item in items)
            {
                FSLogger.Debug("Child: " + item);
            }

            return true;
        }

        /// @fn private int AddToChannelList(ref Dictionary<string, ParamDefChType> channelList, ParamDefChType chType, int major, int minor, string serviceID)
        /// Add to Channel list for MostWatched, Recent, Default
        /// @param channelList channel list makes key as "Type.MAJOR.MINOR.serviceID" and this method manages as "SLive.CoBA"
        /// @param chType it can be Most Watced or Recent or Default
        /// @param major which has major channel number
        /// @param minor which has minor channel number
        /// @param serviceID which has service ID
        private int AddToChannelList(ref Dictionary<string, ParamDefChType> channelList, ParamDefChType chType, int major, int minor, string serviceID)
        {
            bool bAdd = true;
            string key = null;

            // With no service ID, the key is "major-minor." and the trailing part is empty, for
            // example "7-1.". With a service ID, the key is "0-0.<id>", so channel numbers play no
            // part in it.
            if (string.IsNullOrEmpty(serviceID))
            {
                key = string.Format("{0}-{1}.{2}", major, minor, serviceID);
            }
            else
            {
                key = "0-0." + serviceID;
            }

            FSLogger.Debug("    [ID] " + key);

            // An existing key keeps its first type. Later sources never overwrite an earlier
            // entry.
            if (channelList.ContainsKey(key))
            {
                bAdd = false;
            }

            if (bAdd)
            {
                channelList.Add(key, chType);
                FSLogger.Info(string.Format("    [Add Child]  {0}.{1}", chType, key));
            }
            else
            {
                FSLogger.Info(string.Format("    [Skip Child] {0}.{1}", chType, key));
            }

            // Returns the list size after the call, whether or not an entry was added.
            return channelList.Count;
        }
    }
}

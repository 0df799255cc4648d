/*
 * Lists the child function cards under an MBR function layer for AV, COMP or HDMI sources. The
 * supported-key map comes from the MBR manager: AV and COMP are queried as AV1 and COMP1, and HDMI
 * uses the layer's own source type. A key list is picked from the configured MBR country, or, for
 * other countries, from the current DTV type. The keys are walked in list order, keeping those the
 * map supports that also have a function name, up to MAX_COUNT cards. Each kept key becomes a
 * component ID under the MBR function class.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheFuncLayerMbr : ComponentCache
    {
        /// <summary>
        /// List order sets both the card order and which keys survive the MAX_COUNT cap.
        /// </summary>
        private MbrKeyIndex[] supportedKeyListForUS =
        {
            MbrKeyIndex.KEY_HOME,
            MbrKeyIndex.KEY_GUIDE,
            MbrKeyIndex.KEY_RECORD,

            MbrKeyIndex.KEY_MUTE,
            MbrKeyIndex.KEY_RETURN,
            MbrKeyIndex.KEY_EXIT,

            MbrKeyIndex.KEY_LIVETV_CHANNEL_DOWN,
            MbrKeyIndex.KEY_LIVETV_CHANNEL_UP,
            MbrKeyIndex.KEY_LIVETV_SIMPLE_GUIDE
        };

        /// <summary>
        /// Same keys and order as the US list.
        /// </summary>
        private MbrKeyIndex[] supportedKeyListForKOR =
        {
            MbrKeyIndex.KEY_HOME,
            MbrKeyIndex.KEY_GUIDE,
            MbrKeyIndex.KEY_RECORD,

            MbrKeyIndex.KEY_MUTE,
            MbrKeyIndex.KEY_RETURN,
            MbrKeyIndex.KEY_EXIT,

            MbrKeyIndex.KEY_LIVETV_CHANNEL_DOWN,
            MbrKeyIndex.KEY_LIVETV_CHANNEL_UP,
            MbrKeyIndex.KEY_LIVETV_SIMPLE_GUIDE,
        };

        /// <summary>
        /// Ten keys in its own order. If all ten are supported and have a function name, the cap
        /// keeps the first eight and drops KEY_LIVETV_TV_RADIO and KEY_LIVETV_SIMPLE_GUIDE.
        /// </summary>
        private MbrKeyIndex[] supportedKeyListForEU =
        {
            MbrKeyIndex.KEY_HOME,
            MbrKeyIndex.KEY_GUIDE,
            MbrKeyIndex.KEY_RECORD,

            MbrKeyIndex.KEY_MUTE,
            MbrKeyIndex.KEY_LIVETV_CHANNEL_UP,
            MbrKeyIndex.KEY_LIVETV_CHANNEL_DOWN,

            MbrKeyIndex.KEY_EXIT,
            MbrKeyIndex.KEY_RETURN,
            MbrKeyIndex.KEY_LIVETV_TV_RADIO,

            MbrKeyIndex.KEY_LIVETV_SIMPLE_GUIDE,
        };

        /// <summary>
        /// Has exactly MAX_COUNT keys, so the cap never cuts this list.
        /// </summary>
        private MbrKeyIndex[] supportedKeyListForOther =
        {
            MbrKeyIndex.KEY_HOME,
            MbrKeyIndex.KEY_GUIDE,
            MbrKeyIndex.KEY_RECORD,

            MbrKeyIndex.KEY_MUTE,
            MbrKeyIndex.KEY_RETURN,
            MbrKeyIndex.KEY_EXIT,

            MbrKeyIndex.KEY_LIVETV_CHANNEL_DOWN,
            MbrKeyIndex.KEY_LIVETV_CHANNEL_UP,
        };

        /// <summary>
        /// The US and KOR lists have nine keys, so the cap can drop only their last key, the simple
        /// guide, and only when the first eight all produced cards.
        /// </summary>
        private const int MAX_COUNT = 8;

        public CacheFuncLayerMbr(CompFuncLayerMbr component) : base(component) { }

        /// <summary>
        /// Returns false with null items when the component is not an MBR layer or no key map is
        /// available. Otherwise it returns true even if no key produced a card, in which case items
        /// is empty.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            CompFuncLayerMbr mbr = m_component as CompFuncLayerMbr;

            items = null;
            if (mbr == null)
            {
                return false;
            }

            bool[] supportedKeyMap = null;

            // ASYNC_API (getSupportedKeyMap)
            if (!GetMbrSupportedKeyMap(mbr, ref supportedKeyMap))
            {
                return false;
            }

            List<string> childIDList = new List<string>();
            AddMbrFunctions(supportedKeyMap, mbr.InstanceID, ref childIDList);

            items = childIDList.ToArray();

            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (string child in items)
            {
                FSLogger.Debug("Child: " + child);
            }
            return true;
        }

        /// <summary>
        /// Fills the map by source and returns whether one was obtained. Any other source leaves
        /// the map null, so the layer reports no children.
        /// </summary>
        private bool GetMbrSupportedKeyMap(CompFuncLayerMbr comp, ref bool[] supportedKeyMap)
        {
            switch (comp.Param.Source)
            {
                case ParamSource.AV:
                    // ASYNC_API (getSupportedKeyMap)
                    supportedKeyMap = Singleton<MbrManager>.GetInstance().GetSupportedKeyMap(SourceType.AV1, comp.Param.MbrIndex);
                    break;
                case ParamSource.COMP:
                    // ASYNC_API (getSupportedKeyMap)
                    supportedKeyMap = Singleton<MbrManager>.GetInstance().GetSupportedKeyMap(SourceType.COMP1, comp.Param.MbrIndex);
                    break;
                case ParamSource.HDMI:
                    // ASYNC_API (getSupportedKeyMap)
                    supportedKeyMap = Singleton<MbrManager>.GetInstance().GetSupportedKeyMap(comp.Param.SourceType, comp.Param.MbrIndex);
                    break;
                default:
                    break;
            }

            if (supportedKeyMap == null)
            {
                return false;
            }

            return true;
        }

        private void AddMbrFunctions(bool[] supportedKeyMap, string instanceID, ref List<string> funcIDs)
        {
            int getCountryCode;
            // The config int is cast directly to the country enum. Any value other than US or
            // KOREA falls through to the DTV-type check.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MBR_COUNTRY_INT, out getCountryCode);
            SystemInfoCountryE countryCode = (SystemInfoCountryE)getCountryCode;

            MbrKeyIndex[] supportedKeyList = null;
            switch (countryCode)
            {
                case SystemInfoCountryE.US:
                    supportedKeyList = supportedKeyListForUS;
                    break;
                case SystemInfoCountryE.KOREA:
                    supportedKeyList = supportedKeyListForKOR;
                    break;
                default:
                    int getDtvType;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EPG_DTV_TYPE_CUR_INT, out getDtvType);
                    SystemInfoDtvTypeE dtvType = (SystemInfoDtvTypeE)getDtvType;

                    // Outside US and Korea, only a DVB-T/T2 DTV type selects the EU list; every
                    // other type gets the shorter list.
                    if (dtvType == SystemInfoDtvTypeE.DVB_T_T2)
                    {
                        supportedKeyList = supportedKeyListForEU;
                    }
                    else
                    {
                        supportedKeyList = supportedKeyListForOther;
                    }
                    break;
            }

            foreach (MbrKeyIndex keyIndex in supportedKeyList)
            {
                // Checked before each key, so the list never grows past eight. GetItems passes in
                // an empty list.
                if (funcIDs.Count == MAX_COUNT)
                {
                    /* Currently, Limit 8 cards */
                    break;
                }

                // Only the keys that have a function card (MbrFunctionKeyList) get one.
                if (supportedKeyMap[(int)keyIndex] && LiveTVFunctions.MbrFunctionKeyList.ContainsKey(keyIndex))
                {
                    funcIDs.Add(Component.ComponentID(LiveTVComponents.ID_LIVETV_FUNC_MBR, instanceID + "." + LiveTVFunctions.MbrFunctionKeyList[keyIndex]));
                    FSLogger.Debug("[Child ID] " + LiveTVFunctions.MbrFunctionKeyList[keyIndex]);
                }
            }
        }
    }
}

/*
 * Lists the child function IDs under an HTTP function layer, and only an HDMI source gets any. On
 * TizenLite a fixed Home, EPG and Recording set is used. Otherwise the MBR manager's supported-key
 * map is checked for each of the three keys in supportedKeyList, and each supported key is mapped
 * to its function name. Each name is then made into a full component ID under the HTTP function
 * class, prefixed by the layer's instance ID.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheFuncLayerHttp : ComponentCache
    {
        /// <summary>
        /// These keys are checked against the supported-key map in this order, which is also the
        /// order of the children. The map is indexed by each key's enum value.
        /// </summary>
        private MbrKeyIndex[] supportedKeyList =
        {
            MbrKeyIndex.KEY_HOME,
            MbrKeyIndex.KEY_GUIDE,
            MbrKeyIndex.KEY_RECORD
        };

        public CacheFuncLayerHttp(CompFuncLayerHttp component) : base(component) {}

        public override bool GetItems(out string[] items)
        {
            CompFuncLayerHttp http = m_component as CompFuncLayerHttp;
            items = null;
            if (http == null)
            {
                return false;
            }

            /* Only HDMI support MBR commands  */
            if (http.Param.Source != ParamSource.HDMI)
            {
                return false;
            }

            string[] childIDs;
            if (FSSystemProperty.IsTizenLite)
            {
                /* TizenLite: show only HOME/EPG/RECORD */
                FSLogger.Info("(TizenLite Case), But Show STB Function Preview (HTTP, IP Control MVPD)");
                childIDs = new string[]
                {
                    "Home",
                    "EPG",
                    "Recording"
                };
            }
            else
            {
                FSLogger.Info("(Normal Case) Show STB Function Preview (HTTP, IP Control MVPD)");
                // ASYNC_API (getSupportedKeyMap)
                bool[] supportedKeyMap = Singleton<MbrManager>.GetInstance().GetSupportedKeyMap(http.Param.SourceType, http.Param.MbrIndex);
                // With no map there are no children, and the false result leaves items null.
                if (supportedKeyMap == null)
                {
                    return false;
                }

                List<string> childIDList = new List<string>();
                foreach (MbrKeyIndex keyIndex in supportedKeyList)
                {
                    if (supportedKeyMap[(int)keyIndex])
                    {
                        childIDList.Add(LiveTVFunctions.MbrFunctionKeyList[keyIndex]);
                        FSLogger.Debug("[Child ID] " + LiveTVFunctions.MbrFunctionKeyList[keyIndex]);
                    }
                }
                childIDs = childIDList.ToArray();
            }

            // This is reached on the non-TizenLite path when none of the three keys is supported.
            if (childIDs == null || childIDs.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < childIDs.Length; i++)
            {
                // The array is rewritten in place. For example, instance ID "X" and name "Home"
                // become ComponentID(ID_LIVETV_FUNC_HTTP, "X.Home").
                childIDs[i] = Component.ComponentID(LiveTVComponents.ID_LIVETV_FUNC_HTTP, http.InstanceID + "." + childIDs[i]);
                FSLogger.Debug("[Child ID] " + childIDs[i]);
            }

            items = childIDs;

            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (string child in items)
            {
                FSLogger.Debug("Child: " + child);
            }

            return true;
        }
    }
}

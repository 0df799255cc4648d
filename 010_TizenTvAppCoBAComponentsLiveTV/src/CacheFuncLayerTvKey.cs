/*
 * Builds the child component ID list for the TV-key function layer. For Home, Guide and
 * ChannelList, it adds a tv_key function child when TVKeyManager reports support for that key app.
 * When Guide is unsupported, FunctionList supplies an EPG entry instead. When ChannelList is
 * unsupported, a tv_app child keyed by the source takes its place. Antenna type and recording
 * entries from FunctionList are appended last.
 */
using Tizen.TV.Service.CoBA.BPI;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheFuncLayerTvKey : ComponentCache
    {
        private const string TV_KEY_FUNC_CLASS_ID = "s/livetv.func.tv_key";
        private const string TV_APP_FUNC_CLASS_ID = "s/livetv.func.tv_app";

        public CacheFuncLayerTvKey(CompFuncLayerTvKey component) : base(component)
        {
        }

        /// <summary>
        /// Returns false with null items when the owner is not a CompFuncLayerTvKey, and false when
        /// nothing was added. The order of the Add calls is the order of the children.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            CompFuncLayerTvKey comp = m_component as CompFuncLayerTvKey;
            if (comp == null)
            {
                items = null;
                return false;
            }

            List<string> temp = new List<string>();

            if (Singleton<TVKeyManager>.GetInstance().CheckTVKeyAppSupport(TVKeyManager.TVKeyApp.Home))
            {
                // The instance part is "<instance>.<function>", so an instance "X" gives "X.Home".
                temp.Add(Component.ComponentID(TV_KEY_FUNC_CLASS_ID, string.Format("{0}.{1}", m_component.InstanceID, ParamFunction.Home)));
            }

            if (Singleton<TVKeyManager>.GetInstance().CheckTVKeyAppSupport(TVKeyManager.TVKeyApp.Guide))
            {
                temp.Add(Component.ComponentID(TV_KEY_FUNC_CLASS_ID, string.Format("{0}.{1}", m_component.InstanceID, ParamFunction.EPG)));
            }
            else
            {
                FunctionList.AddEPGFunction(comp.Param, ref temp);
            }

            if (Singleton<TVKeyManager>.GetInstance().CheckTVKeyAppSupport(TVKeyManager.TVKeyApp.ChannelList))
            {
                temp.Add(Component.ComponentID(TV_KEY_FUNC_CLASS_ID, string.Format("{0}.{1}", m_component.InstanceID, ParamFunction.ChannelList)));
            }
            else
            {
                // This fallback is keyed by the source (comp.Param.Source), not by this layer's
                // instance ID.
                temp.Add(Component.ComponentID(TV_APP_FUNC_CLASS_ID, string.Format("{0}.{1}", comp.Param.Source, ParamFunction.ChannelList)));
            }

            FunctionList.AddAntennaType(comp.Param, ref temp);
            FunctionList.AddRecordingOrSM(comp.Param, ref temp);

            items = temp.ToArray();
            return (temp.Count > 0);
        }
    }
}

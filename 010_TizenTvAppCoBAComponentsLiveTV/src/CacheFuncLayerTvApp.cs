/*
 * Builds the children of a TV app function layer. It adds the EPG card when its conditions hold,
 * then the channel list for every source. It then adds source-specific cards: TV Plus store and My
 * TV Plus for TVPlus, and antenna type plus recording or schedule manager for RF. Each
 * FunctionList helper appends to the shared list, so call order fixes card order.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheFuncLayerTvApp : ComponentCache
    {
        public CacheFuncLayerTvApp(CompFuncLayerTvApp component) : base(component) { }

        public override bool GetItems(out string[] items)
        {
            CompFuncLayerTvApp tvApp = m_component as CompFuncLayerTvApp;
            if (tvApp == null)
            {
                items = null;
                return false;
            }

            List<string> childIDList = new List<string>();

            FunctionList.AddEPGFunction(tvApp.Param, ref childIDList);
            FunctionList.AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", tvApp.Param.Source, ParamFunction.ChannelList), ref childIDList);

            switch (tvApp.Param.Source)
            {
                case ParamSource.TVPlus:
                    FunctionList.AddTVPlusStore(tvApp.Param, ref childIDList);
                    FunctionList.AddMyTVPlus(tvApp.Param, ref childIDList);
                    break;
                case ParamSource.RF:
                    FunctionList.AddAntennaType(tvApp.Param, ref childIDList);
                    FunctionList.AddRecordingOrSM(tvApp.Param, ref childIDList);
                    break;
                default:
                    break;
            }

            items = childIDList.ToArray();

            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (string child in items)
            {
                FSLogger.Debug("Child: " + child);
            }
            // The channel list is always added, so for a valid layer this returns true.
            return (childIDList.Count == 0 ? false : true);
        }
    }
}

/*
 * Builds the child ID list for a data-service function layer. Only a TVPlus source yields a child:
 * a TV app function whose instance is "<source>.DataServiceList". Every other source yields an
 * empty list and a false result.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheFuncLayerDataService : ComponentCache
    {
        public CacheFuncLayerDataService(CompFuncLayerDataService component) : base(component) { }

        public override bool GetItems(out string[] items)
        {
            CompFuncLayerDataService data = m_component as CompFuncLayerDataService;
            if (data == null)
            {
                items = null;
                return false;
            }

            List<string> idList = new List<string>();

            switch (data.Param.Source)
            {
                case ParamSource.TVPlus:
                        FunctionList.AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", data.Param.Source, ParamFunction.DataServiceList), ref idList);
                    break;
                default:
                        break;
            }

            items = idList.ToArray();
            // The result is false when nothing was added, so a source other than TVPlus reports no
            // children even though items is an empty array rather than null.
            return (idList.Count == 0 ? false : true);
        }
    }
}

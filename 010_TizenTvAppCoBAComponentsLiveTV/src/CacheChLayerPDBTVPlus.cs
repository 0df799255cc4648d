/*
 * Builds the child list for a TV Plus preview channel layer. It reads the section ID from the
 * owning component's parameters and asks a PreviewManager for that section's children. Each child
 * whose play URL names a channel known to TVServiceManager becomes a component ID. Children are
 * taken in order, stop at Param.Num unless it is -1, and are skipped when their data is missing or
 * unparsable or when the channel is in neither service list.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheChLayerPDBTVPlus : ComponentCache
    {
        public CacheChLayerPDBTVPlus(CompChLayerPDBTVPlus component) : base(component)
        {
        }

        /// <summary>
        /// Returns false with items left null only when the section is null or empty; otherwise it
        /// returns true, with an empty array when the section has no children or none of them pass.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            CompChLayerPDBTVPlus comp = m_component as CompChLayerPDBTVPlus;

            string section = comp?.Param.SectionID;
            items = null;

            if (section == null || section.Length == 0)
            {
                FSLogger.Error("Section is null");
                return false;
            }

            PreviewManager manager = new PreviewManager();
            string[] childs = manager.Childs(section);

            FSLogger.Info($"# of children on {section}: {childs?.Length}");

            List<string> itemList = new List<string>();

            if (null != childs)
            {
                // The extra-data string is built once from Param, and every accepted child's ID
                // carries the same suffix.
                string extraData = LiveTVParameter.MakeExtraDataString(comp.Param);

                foreach (string child in childs)
                {
                    // A Num of -1 means no limit. Only added children count, so with Num 3 the
                    // loop stops before a fourth accepted child, however many were skipped in
                    // between.
                    if (comp.Param.Num != -1 && itemList.Count >= comp.Param.Num)
                    {
                        FSLogger.Debug("Don't add more child");
                        break;
                    }

                    string data = manager.Data(child);
                    if (data == null)
                    {
                        FSLogger.Error("pm.Data is null " + child);
                        continue;
                    }

                    FSLogger.Debug(data);
                    UIDataPreviewCh ui = LiveTVUtil.DeserializeJson<UIDataPreviewCh>(data);

                    if (ui == null || string.IsNullOrEmpty(ui.action_play_url))
                    {
                        FSLogger.Error("Invalid service ID");
                        continue;
                    }

                    if (CheckChannelIsExist(ui.action_play_url))
                    {
                        // Each ID joins "TVPlus.", the child key and the shared extra-data string
                        // under the preview channel class ID.
                        itemList.Add(Component.ComponentID("s/livetv.preview_ch.tvplus", "TVPlus." + child + extraData));
                        FSLogger.Info("Add Child: " + child);
                    }
                    else
                    {
                        FSLogger.Info("Skip Child: " + child + " because of service data (" + ui.action_play_url + ") isn't found.");
                    }
                }
            }

            FSLogger.Info("Total Children : " + itemList.Count);

            items = itemList.ToArray();
            return true;
        }

        /// <summary>
        /// Looks first in the current TV mode's service data and then falls back to FindService
        /// with false as the second argument; a hit in either counts as existing.
        /// </summary>
        private bool CheckChannelIsExist(string serviceID)
        {
            TVServiceManager manager = Singleton<TVServiceManager>.GetInstance();

            if (manager.GetServiceData(serviceID) != null)
            {
                FSLogger.Debug($"[{serviceID}] is exist in current tvmode");
                return true;
            }

            if (manager.FindService(serviceID, false) != null)
            {
                FSLogger.Debug($"[{serviceID}] is exist in full scanned service list");
                return true;
            }

            FSLogger.Debug($"[{serviceID}] is not exist");
            return false;
        }
    }
}

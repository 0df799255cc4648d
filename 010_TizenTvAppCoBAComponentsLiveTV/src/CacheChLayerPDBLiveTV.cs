/*
 * Builds the child component IDs for a live TV preview layer from the entries of a preview
 * section. GetItems resolves the section ID from the owning layer's parameters, refreshing them
 * only for a multiview request. It then reads each child's JSON data through PreviewManager and
 * keeps the children whose display window covers the current time, up to the requested count. Kept
 * children become "s/livetv.preview_ch.livetv" component IDs that carry the layer's source ID and
 * extra parameter data.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// @class CacheChLayerPDBLiveTV
    ///
    /// LayerPDB
    public class CacheChLayerPDBLiveTV : ComponentCache
    {
        ///@brief Constructor Function
		public CacheChLayerPDBLiveTV(CompChLayerPDBLiveTV component) : base(component)
        {
        }

        /// @fn bool GetItems(out string[] items)
        /// Update items for component preview id (Inherits from ComponentCache)
        /// @param items array out parameter, will be append items
        /// @return true on success, on failure false
        public override bool GetItems(out string[] items)
        {
            // If the owner is not a CompChLayerPDBLiveTV, the method fails with items set to null.
            CompChLayerPDBLiveTV compChLayer = m_component as CompChLayerPDBLiveTV;
            if (compChLayer == null)
            {
                items = null;
                return false;
            }

            string sectionID = compChLayer.Param.SectionID;
            // Assigned here so that the early return below still leaves the out parameter set, to
            // null.
            items = null;

            // An empty section ID is recovered only when the extra action is a multiview request
            // and UpdateLiveTVParam succeeds; in any other case the method returns false.
            if (string.IsNullOrEmpty(sectionID))
            {
                // update sectionID
                if (compChLayer.Param.GetExtraActionType() == ActionType.MultiviewRequest
                    && compChLayer != null && compChLayer.UpdateLiveTVParam())
                {
                    FSLogger.Debug("SectionID is updated[" + compChLayer.Param.SectionID + "]");
                    sectionID = compChLayer.Param.SectionID;
                }
                else
                {
                    FSLogger.Debug("SectionID is not updated");
                    return false;
                }
            }

            PreviewManager previewMgr = new PreviewManager();
            // Childs may return null, so the log uses ?. and the loop below is skipped, which
            // gives an empty but successful result.
            string[] originalChildren = previewMgr.Childs(sectionID);
            FSLogger.Debug(string.Format("# of children on {0}: {1}", sectionID, originalChildren?.Length));

            List<string> retIDs = new List<string>();
            string liveTVSourceID = LiveTVUtil.GetLiveTVSourceID(compChLayer.Param.Source, compChLayer.Param.HdmiPort, compChLayer.Param.MbrIndex);
            int currentTimestamp = LiveTVUtil.GetCurrentTimeStamp();

            FSLogger.Info("[Check children by Time] Current UTC Time : " + currentTimestamp);

            if (originalChildren != null)
            {
                // Built once and appended to every child ID, so all children share the layer's
                // extra parameters.
                string strExtraData = LiveTVParameter.MakeExtraDataString(compChLayer.Param);

                foreach (string ch in originalChildren)
                {
                    //exit routine if we got enough children
                    if (compChLayer.Param.Num != -1 && retIDs.Count >= compChLayer.Param.Num)
                    {
                        FSLogger.Debug("Don't add more child");
                        break;
                    }

                    //parse children's meta and check whether they should be children's
                    UIDataPreviewCh chData = LiveTVUtil.DeserializeJson<UIDataPreviewCh>(previewMgr.Data(ch));
                    // Entries whose data does not deserialize are dropped without logging.
                    if (chData == null)
                    {
                        continue;
                    }

                    // A missing value counts as 0. A non-numeric value skips the entry.
                    int utcFrom, utcUntil;
                    if (!int.TryParse(chData.extension?.display_from ?? "0", out utcFrom)
                        || !int.TryParse(chData.extension?.display_until ?? "0", out utcUntil))
                    {
                        continue;
                    }
                    FSLogger.Debug(string.Format("    [utcFrom]    {0}", utcFrom));
                    FSLogger.Debug(string.Format("    [utcCurrent] {0}", currentTimestamp));
                    FSLogger.Debug(string.Format("    [utcUntil]   {0}", utcUntil));

                    // The bounds are strict and an until of 0 means no end. With the current time
                    // 1000, a window of 900–1100 is added, while from 1000 is skipped. An entry
                    // with until 0 is added whatever its from value, including an entry with both
                    // values missing.
                    if ((currentTimestamp > utcFrom && currentTimestamp<utcUntil) || utcUntil==0)
                    {
                        FSLogger.Info("    [Add  Child] " + ch + " (title: " + chData.title + ", is_progress: " + chData.extension?.is_progress
                            + string.Format(", display_from: {0}, display_until: {1}, remain: {2})", chData.extension?.display_from, chData.extension?.display_until, (utcUntil - currentTimestamp)));
                        // The instance part is the source ID, a dot, the child ID and the extra
                        // data string, with no separator before the extra data.
                        retIDs.Add(Component.ComponentID("s/livetv.preview_ch.livetv", liveTVSourceID + "." + ch + strExtraData));
                    }
                    else
                    {
                        FSLogger.Info("    [Skip Child] " + ch + " (title: " + chData.title + ", is_progress: " + chData.extension?.is_progress
                            + string.Format(", display_from: {0}, display_until: {1}, remain: {2})", chData.extension?.display_from, chData.extension?.display_until, (utcUntil - currentTimestamp)));
                    }
                }
            }

            FSLogger.Debug("Total Children : " + retIDs.Count.ToString());
            items = retIDs.ToArray();
            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (string item in items)
            {
                FSLogger.Debug("Child: " + item);
            }

            // Returns true even when no child passed the filter.
            return true;
        }
    }
}

/*
 * Builds the system layer's component list in code and sets the file name that the inherited
 * LayerCache save and load methods use. Reset assembles the list in a fixed order: six fixed ids,
 * then ambient, art and aod entries depending on device config, then three more fixed ids. For
 * example, a frame TV without ambient support or Portland gets 6 + 1 + 3 = 10 entries. A device
 * with all three options gets 12, and one with none gets 9.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class SystemLayerCache : LayerCache
    {
        private ComponentSystemLayerBase parent = null;

        private static readonly string FILENAME = ".systemLayerCache";

        public SystemLayerCache(ComponentSystemLayerBase parent)
        {
            this.parent = parent;
            // The constructor resets without force, so no file is deleted and the list is built
            // only in memory.
            Reset();
        }

        public void Reset(bool force = false)
        {
            if (force)
            {
                // With force set, the existing cache file is deleted first. Its path uses the
                // filename set by an earlier Reset. A failed delete is logged, and the list is
                // still rebuilt.
                try
                {
                    FileInfo info = new FileInfo(DB.PATH_DATA + filename);
                    info.Delete();
                }
                catch (Exception e)
                {
                    FSLogger.Error("ERROR:" + e.Message);
                }
            }
            try
            {
                filename = FILENAME;
                // A local list that hides the inherited field. It replaces that field only at the
                // end, so if an exception is thrown before then, the field keeps its previous
                // content.
                List<string> applist = new List<string>();
                applist.Add("s/setting");
                applist.Add("s/source");
                applist.Add("s/digitalbutler");
                applist.Add("s/search");
                applist.Add("s/apps");
                applist.Add("d/multiscreen");

                bool isFrameTV;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_FRAMETV, out isFrameTV);
                bool isAmbientTVSupport;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_AMBIENT_TV_SUPPORT, out isAmbientTVSupport);
                FSLogger.Debug(String.Format("FrameTV:{0}, Ambient:{1}",isFrameTV, isAmbientTVSupport));
                if(isAmbientTVSupport)
                {
                    applist.Add("s/ambient");
                }
                if (isFrameTV)
                {
                    // Unlike the other entries, the art entry is built through
                    // Component.ComponentID from the "s/art" service and the art app id.
                    applist.Add(Component.ComponentID("s/art", "org.tizen.art-app"));
                }
                if(FSSystemProperty.IsPortland)
                {
                    applist.Add("s/aod");
                }

                applist.Add("s/mled.multiview");
                applist.Add("s/ads");
                applist.Add("s/home");
                this.applist = applist;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}

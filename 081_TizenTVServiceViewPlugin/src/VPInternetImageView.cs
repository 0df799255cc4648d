/*
 * Shows an internet preview tile that behaves exactly like VPImageTileOverlay03, changing only its
 * class id and Doxygen text, so it keeps the default HighlightedOnly title and subtitle behaviour.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPInternetImageView : VPImageTileOverlay03
    {
        public static readonly string CLASS_ID = "InternetPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display internet preivew in EdenView. " +
                                                "InternetPreview is the Subclass of VPAdvancedImageView\n" +
                                                "@Required Item : focused_icon. Unfosuced_icon\n" +
                                                "@Extension : isLock, dim";

        public VPInternetImageView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }

        /// <summary>
        /// Hides the base factory so that this class id yields a VPInternetImageView instance.
        /// </summary>
        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPInternetImageView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

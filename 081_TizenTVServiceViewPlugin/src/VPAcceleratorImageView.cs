/*
 * A view plugin with class id "ImagePreview" that keeps the image tile overlay behaviour of its
 * base and changes only focus handling. After the base focus or unfocus logic has run, the
 * "TextTile" element of imageTile is hidden again, so the text tile stays hidden in both states.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPAcceleratorImageView : VPImageTileOverlay03
    {
        public static readonly string CLASS_ID = "ImagePreview";
        public static readonly string DOXYGEN =
            @"This ViewPlugin is used to display Image Preview in EdneView. ImagePreview is a subclass of VPAcceleratorIndicatorView.
@Required Item : focused_icon. Unfosuced_icon
@Extension : isLock, dim ";

        public VPAcceleratorImageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// The new modifier hides the base Alloc, so only a call made through this type creates
        /// this subclass.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPAcceleratorImageView(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            // Hiding after the base call leaves the text tile hidden whatever the base handling
            // did to it; the as-cast with ?. does nothing when no TextTileBase named "TextTile"
            // exists.
            base.OnFocused(notifyEvent);
            (imageTile.GetElement("TextTile") as TextTileBase)?.Hide();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");

            base.OnUnfocused(selected, notifyEvent);
            (imageTile.GetElement("TextTile") as TextTileBase)?.Hide();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

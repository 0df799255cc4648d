/*
 * Writes an attributes object onto a live view, field by field, so a partial style touches only
 * what it names. The common view properties go first. The text or image part follows, chosen only
 * when both the view's type and the attributes' type match. Text colour goes through ThemeHelper,
 * so a colour chip and an explicit colour never both stay bound to the label.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>Applies attributes to views.</summary>
    public static class AttributesHelper
    {
        /// <summary>
        /// Sets the view's properties from what the attributes hold (null fields leave the view as it
        /// is): geometry and looks for any view, text properties for a TextLabel, the image for an
        /// ImageView. A text colour chip maps the label's colour to the chip (ThemeHelper), unless a
        /// colour is given.
        /// </summary>
        public static void ApplyAttributes(View view, ViewAttributes attrs)
        {
            // A null view or null attributes is a no-op, not an error.
            if (view == null || attrs == null)
            {
                return;
            }
            if (attrs.Size != null)
            {
                // Size and Position are rebuilt before they are handed to the view, while
                // ParentOrigin, AnchorPoint and BackgroundColor pass the attributes' own objects.
                view.Size = new Size(attrs.Size.Width, attrs.Size.Height, attrs.Size.Depth);
            }
            // Origin, anchor and the anchor flag are set before Position, so the position is the
            // last geometry change, made once the frame given in the same attributes is in place.
            if (attrs.ParentOrigin != null)
            {
                view.ParentOrigin = attrs.ParentOrigin;
            }
            if (attrs.AnchorPoint != null)
            {
                view.AnchorPoint = attrs.AnchorPoint;
            }
            if (attrs.PositionUsesAnchorPoint != null)
            {
                view.PositionUsesAnchorPoint = attrs.PositionUsesAnchorPoint.Value;
            }
            if (attrs.Position != null)
            {
                view.Position = new Position(attrs.Position.X, attrs.Position.Y, attrs.Position.Z);
            }
            if (attrs.Opacity != null)
            {
                view.Opacity = attrs.Opacity.Value;
            }
            if (attrs.BackgroundColor != null)
            {
                view.BackgroundColor = attrs.BackgroundColor;
            }

            // Both types must match: TextAttributes on a plain View, or ImageAttributes on a
            // TextLabel, applies only the common part above and skips both branches.
            if (view is TextLabel label && attrs is TextAttributes text)
            {
                if (text.Text != null)
                {
                    label.Text = text.Text;
                }
                if (text.TextColor != null)
                {
                    // The chip mapping for TextColor is dropped before the colour is set, so only
                    // one of the two drives the label. When both a colour and a chip are given,
                    // the colour wins and the chip is ignored.
                    ThemeHelper.Instance.UnMapColorChip(label, "TextColor");
                    label.TextColor = text.TextColor;
                }
                else if (text.ColorChip != null)
                {
                    // Reached only when no colour is given. With neither a colour nor a chip, the
                    // label's colour and any existing mapping stay as they are.
                    ThemeHelper.Instance.MapColorChip(label, "TextColor", text.ColorChip);
                }
                if (text.PointSize != null)
                {
                    label.PointSize = text.PointSize.Value;
                }
                if (text.FontFamily != null)
                {
                    label.FontFamily = text.FontFamily;
                }
                if (text.HorizontalAlignment != null)
                {
                    label.HorizontalAlignment = text.HorizontalAlignment.Value;
                }
                if (text.VerticalAlignment != null)
                {
                    label.VerticalAlignment = text.VerticalAlignment.Value;
                }
                if (text.MultiLine != null)
                {
                    label.MultiLine = text.MultiLine.Value;
                }
                if (text.EnableAutoScroll != null)
                {
                    label.EnableAutoScroll = text.EnableAutoScroll.Value;
                }
                if (text.AutoScrollSpeed != null)
                {
                    label.AutoScrollSpeed = text.AutoScrollSpeed.Value;
                }
                if (text.AutoScrollLoopCount != null)
                {
                    label.AutoScrollLoopCount = text.AutoScrollLoopCount.Value;
                }
                if (text.AutoScrollGap != null)
                {
                    label.AutoScrollGap = text.AutoScrollGap.Value;
                }
                if (text.AutoScrollLoopDelay != null)
                {
                    label.AutoScrollLoopDelay = text.AutoScrollLoopDelay.Value;
                }
                if (text.AutoScrollStopMode != null)
                {
                    label.AutoScrollStopMode = text.AutoScrollStopMode.Value;
                }
            }
            else if (view is ImageView image && attrs is ImageAttributes img)
            {
                if (img.ResourceURL != null)
                {
                    // A null url keeps the current image, so the border alone can be changed on an
                    // image that is already loaded.
                    image.ResourceUrl = img.ResourceURL;
                }
                if (img.Border != null)
                {
                    image.Border = img.Border;
                }
            }
        }
    }
}

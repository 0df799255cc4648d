/*
 * Holds the looks a control hands to its views: the common geometry and colour, plus text or image
 * settings. Every field can be null, which means not set. The copy constructors build new NUI
 * value objects (sizes, positions, colours, rectangles), so a clone can be changed without
 * touching the style it came from. Strings and nullable values are copied as they are. Clone is
 * virtual, so a copy taken through a ViewAttributes reference keeps its subclass and that
 * subclass's fields.
 */
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The look of one view inside a control, as a style or a caller gives it. Only what is set (not
    /// null) is applied to the view (AttributesHelper.ApplyAttributes).
    /// </summary>
    public class ViewAttributes
    {
        public Size Size;
        public Position Position;
        public Position ParentOrigin;
        public Position AnchorPoint;
        /// <summary>
        /// Nullable so that null means not set; false is a real value and is applied to the view.
        /// </summary>
        public bool? PositionUsesAnchorPoint;
        public float? Opacity;
        public Color BackgroundColor;

        public ViewAttributes()
        {
        }

        public ViewAttributes(ViewAttributes attrs)
        {
            // A null source leaves every field null, so applying the copy changes nothing.
            if (attrs == null)
            {
                return;
            }
            Size = attrs.Size == null ? null : new Size(attrs.Size.Width, attrs.Size.Height, attrs.Size.Depth);
            Position = attrs.Position == null ? null : new Position(attrs.Position.X, attrs.Position.Y, attrs.Position.Z);
            ParentOrigin = attrs.ParentOrigin == null ? null : new Position(attrs.ParentOrigin.X, attrs.ParentOrigin.Y, attrs.ParentOrigin.Z);
            AnchorPoint = attrs.AnchorPoint == null ? null : new Position(attrs.AnchorPoint.X, attrs.AnchorPoint.Y, attrs.AnchorPoint.Z);
            PositionUsesAnchorPoint = attrs.PositionUsesAnchorPoint;
            Opacity = attrs.Opacity;
            BackgroundColor = attrs.BackgroundColor == null ? null : new Color(attrs.BackgroundColor);
        }

        public virtual ViewAttributes Clone()
        {
            return new ViewAttributes(this);
        }
    }

    /// <summary>The look of a text: the text, its font, size and colour (or colour chip), alignment and scrolling.</summary>
    public class TextAttributes : ViewAttributes
    {
        /// <summary>
        /// Null leaves the label's text as it is, while an empty string is applied and clears it.
        /// </summary>
        public string Text;
        public Color TextColor;
        /// <summary>The colour chip of the text: the text colour follows the colour theme.</summary>
        public string ColorChip;
        public float? PointSize;
        public string FontFamily;
        public HorizontalAlignment? HorizontalAlignment;
        public VerticalAlignment? VerticalAlignment;
        public bool? MultiLine;
        public bool? EnableAutoScroll;
        public int? AutoScrollSpeed;
        public int? AutoScrollLoopCount;
        public float? AutoScrollGap;
        public float? AutoScrollLoopDelay;
        public AutoScrollStopMode? AutoScrollStopMode;

        public TextAttributes()
        {
        }

        /// <summary>
        /// The base constructor has already copied the common fields, null source included, so only
        /// the text fields are copied here.
        /// </summary>
        public TextAttributes(TextAttributes attrs) : base(attrs)
        {
            if (attrs == null)
            {
                return;
            }
            Text = attrs.Text;
            TextColor = attrs.TextColor == null ? null : new Color(attrs.TextColor);
            ColorChip = attrs.ColorChip;
            PointSize = attrs.PointSize;
            FontFamily = attrs.FontFamily;
            HorizontalAlignment = attrs.HorizontalAlignment;
            VerticalAlignment = attrs.VerticalAlignment;
            MultiLine = attrs.MultiLine;
            EnableAutoScroll = attrs.EnableAutoScroll;
            AutoScrollSpeed = attrs.AutoScrollSpeed;
            AutoScrollLoopCount = attrs.AutoScrollLoopCount;
            AutoScrollGap = attrs.AutoScrollGap;
            AutoScrollLoopDelay = attrs.AutoScrollLoopDelay;
            AutoScrollStopMode = attrs.AutoScrollStopMode;
        }

        /// <summary>
        /// Overridden so that a copy taken through a ViewAttributes reference is still a
        /// TextAttributes; a subclass without its own override would clone only the base fields.
        /// </summary>
        public override ViewAttributes Clone()
        {
            return new TextAttributes(this);
        }
    }

    /// <summary>The look of an image: its url and its nine-patch border.</summary>
    public class ImageAttributes : ViewAttributes
    {
        public string ResourceURL;
        public Rectangle Border;

        public ImageAttributes()
        {
        }

        public ImageAttributes(ImageAttributes attrs) : base(attrs)
        {
            if (attrs == null)
            {
                return;
            }
            ResourceURL = attrs.ResourceURL;
            // Rebuilt from its four values, so the clone's border is a separate object from the
            // source's.
            Border = attrs.Border == null ? null : new Rectangle(attrs.Border.X, attrs.Border.Y, attrs.Border.Width, attrs.Border.Height);
        }

        public override ViewAttributes Clone()
        {
            return new ImageAttributes(this);
        }
    }
}

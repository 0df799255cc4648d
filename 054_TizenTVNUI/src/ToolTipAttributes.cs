/*
 * Defines the arrow placements a Tooltip can use and the attribute set it is styled from:
 * background, text, arrow and icon sub-attributes, plus a text width cap and a minimum height. The
 * copy constructor copies each sub-attribute that is present through that sub-attribute's own
 * Clone. Clone builds a new Attributes through the copy constructor.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public partial class Tooltip : Control
    {
        // Define the Tooltip's Arrow Image position
        public enum ArrowImagePosition
        {
            /// <summary>
            /// Top and Bottom values place the arrow along the top or bottom edge. LeftCenter and
            /// RightCenter place it on a side, and UpdateArrowPosition swaps the arrow's width and
            /// height for them.
            /// </summary>
            TopCenter = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomCenter = 3,
            BottomLeft = 4,
            BottomRight = 5,
            LeftCenter = 6,
            RightCenter = 7
        }

        public new class Attributes : Control.Attributes
        {
            public ImageAttributes BackgroundAttrs = null;
            public TextAttributes TextAttrs = null;
            public ArrowAttributes ArrowAttrs = null;
            public ImageAttributes IconAttrs = null;

            /// <summary>
            /// NaturalWidth caps the text width at TextMaxLength and wraps longer text. MinHeight
            /// is the background height used when no explicit height was given.
            /// </summary>
            public float TextMaxLength = 902; /**< The maximum size of the text. */
            public float MinHeight = 116; /**< The Minimum height of the Tooltips. */
            public Attributes() : base()
            {
            }

            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source keeps every default.
                if (attrs == null) return;
                if (attrs.BackgroundAttrs != null)
                {
                    BackgroundAttrs = attrs.BackgroundAttrs.Clone() as ImageAttributes;
                }
                if (attrs.TextAttrs != null)
                {
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
                if (attrs.ArrowAttrs != null)
                {
                    ArrowAttrs = attrs.ArrowAttrs.Clone();
                }
                if (attrs.IconAttrs != null)
                {
                    IconAttrs = attrs.IconAttrs.Clone() as ImageAttributes;
                }
                TextMaxLength = attrs.TextMaxLength;
                MinHeight = attrs.MinHeight;
            }

            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }

            public class ArrowAttributes
            {
                public Size Size = null;
                /// <summary>
                /// Four image slots. Slot 0 is used for bottom arrows, slot 1 for top arrows, and
                /// slots 2 and 3 for side arrows.
                /// </summary>
                public string[] ResourceUrl = new string[4];
                public ArrowImagePosition? ArrowPosition = null;
                /// <summary>
                /// XOffset moves corner arrows in from the left or right edge. YOffset moves top
                /// and bottom arrows vertically, and moves side arrows horizontally.
                /// </summary>
                public float XOffset = 0;
                public float YOffset = 0;

                public ArrowAttributes() { }
                public ArrowAttributes(ArrowAttributes attrs)
                {
                    if (attrs == null) return;
                    if (attrs.Size != null)
                    {
                        // A new Size is built, so the copy has its own size object.
                        Size = new Size(attrs.Size.Width, attrs.Size.Height, attrs.Size.Depth);
                    }
                    if (attrs.ResourceUrl != null)
                    {
                        // Cloning the array gives the copy its own array of slots.
                        ResourceUrl = attrs.ResourceUrl.Clone() as string[];
                    }
                    ArrowPosition = attrs.ArrowPosition;
                    XOffset = attrs.XOffset;
                    YOffset = attrs.YOffset;
                }

                public ArrowAttributes Clone()
                {
                    return new ArrowAttributes(this);
                }
            }
        }
    }
}

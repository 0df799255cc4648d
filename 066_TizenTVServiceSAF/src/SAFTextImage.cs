/*
 * Builds a horizontal row of text: a title label at the left, then one level per AddLevelTitle
 * call, each made of a divider (an arrow image or a "|" label) followed by a subtitle label. Every
 * X position is derived from the right edge of the element before it, with gap pixels on each side
 * of a divider. divideLine and subTitle are parallel lists indexed by level, and levelCount tracks
 * how many levels exist. UpdateIndexOf and DeleteLevelTitle change one level and then re-position
 * every element after it.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.SAF
{
    public class SAFTextImage : Control
    {
        /// <summary>
        /// Read only when an arrow divider is created, so SetDivideImageURL must run before
        /// AddLevelTitle to take effect; existing arrows keep their image. When null or empty, a
        /// fixed default path is used.
        /// </summary>
        private string divideImageURL;
        /// <summary>
        /// Pixels placed on each side of every divider, so two consecutive text labels are
        /// separated by 2 * gap plus the divider width.
        /// </summary>
        private int gap;
        private SAFTextLabel title = null;
        private List<SAFTextLabel> subTitle = new List<SAFTextLabel>();
        /// <summary>
        /// Typed as View so it can hold both image dividers and "|" labels; entry i is the divider
        /// to the left of subTitle[i].
        /// </summary>
        private List<View> divideLine = new List<View>();
        private DivideLineType type = DivideLineType.IMAGE_ARROW;
        /// <summary>
        /// After each AddLevelTitle or DeleteLevelTitle it matches the number of subtitles added
        /// and not yet deleted.
        /// </summary>
        private int levelCount = 0;

        /// <summary>
        /// The main title is created here from the attributes' text and style, empty without
        /// attributes. Levels are added later through AddLevelTitle.
        /// </summary>
        public SAFTextImage(DivideLineType Type = DivideLineType.IMAGE_ARROW, int Gap = 0, TextImageAttributes attributes = null)
        {
            this.type = Type;
            this.gap = Gap;

            RenderTitle(attributes);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFToastPopup dispose function in");
            if (disposed)
            {
                return;
            }

            // Child views are detached and disposed only for explicit disposal; the base disposal
            // runs in both cases.
            if (type == DisposeTypes.Explicit)
            {
                SAFLogger.Log("dispose SAFTextImage func in");

                //Resource clean up
                for (int i = 0; i < divideLine.Count; i++)
                {
                    this.Remove(divideLine[i]);
                    divideLine[i].Dispose();
                    divideLine[i] = null;
                    divideLine.RemoveAt(i);
                }

                for (int i = 0; i < subTitle.Count; i++)
                {
                    this.Remove(subTitle[i]);
                    subTitle[i].Dispose();
                    subTitle[i] = null;
                    subTitle.RemoveAt(i);
                }
                // Both lists end as null, so no method that indexes them can be called after
                // explicit disposal.
                divideLine.Clear();
                divideLine = null;

                subTitle.Clear();
                subTitle = null;

                this.Remove(title);
                title.Dispose();
                title = null;
            }
            base.Dispose(type);
            SAFLogger.Log("SAFTextImage dispose function out");
        }

        public int LevelCount
        {
            get
            {
                return levelCount;
            }
        }

        public void SetDivideImageURL(string url)
        {
            SAFLogger.Log("");
            divideImageURL = url;
        }

        public void UpdateIndexOf(TextImageAttributes attributes, int index)
        {
            SAFLogger.Log("");
            // Valid indexes run from 0 to levelCount - 1, so every index is rejected while no
            // level exists.
            if (index < 0 || index >= levelCount)
            {
                SAFLogger.Log("index is out of array, return");
                return;
            }

            if (attributes == null)
            {
                SAFLogger.Log("attribute is null, return");
                return;
            }

            // The changed subtitle keeps its X, and only its width may differ, so just the
            // elements after it are moved.
            subTitle[index].Text = attributes.Text;
            subTitle[index].ApplyTextAttrsByStyle(attributes.TextStyle, "Normal");

            // Each step places divider i after subtitle i-1, then subtitle i after divider i.
            // Example: gap 10, subtitle 0 at X 100 grows to width 80; divider 1 moves to 190 and,
            // if 20 wide, subtitle 1 moves to 220.
            while (index < levelCount - 1)
            {
                index++;
                divideLine[index].PositionX = subTitle[index - 1].PositionX + gap + subTitle[index - 1].NaturalSize2D.Width;
                subTitle[index].PositionX = divideLine[index].PositionX + gap + divideLine[index].NaturalSize2D.Width;
            }
        }

        public void AddLevelTitle(TextImageAttributes attributes)
        {
            SAFLogger.Log("");
            if (attributes == null)
            {
                SAFLogger.Log("attribute is null, please check");
                return;
            }

            // The divider must be added before the subtitle, because renderSubTitle positions
            // itself from divideLine[levelCount].
            if (type == DivideLineType.IMAGE_ARROW)
            {
                //Render Divide image
                renderDivideImage();
            }
            else if (type == DivideLineType.TEXT_LINE)
            {
                //Render Divide |
                renderDivideLine(attributes);
            }
            else
            {
                SAFLogger.Log("type = " + type);
            }

            renderSubTitle(attributes);
            // Incremented last, so while rendering, levelCount is the index of the level being
            // built.
            levelCount++;
        }

        private void renderDivideImage()
        {
            SAFLogger.Log("levelCount = " + levelCount);

            SAFImageView divideImage = new SAFImageView();

            divideImage.ParentOrigin = ParentOrigin.TopLeft;
            divideImage.WidthResizePolicy = ResizePolicyType.UseNaturalSize;
            divideImage.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
            SAFLogger.Log("");

            if (type == DivideLineType.IMAGE_ARROW)
            {
                SAFLogger.Log("image type = TextImageType.IMAGE_ARROW");
                if (string.IsNullOrEmpty(divideImageURL))
                {
                    divideImage.ResourceUrl = "/usr/share/resources/image/icon/r_icon_arrow/r_icon_m_arrow_r.png";
                }
                else
                {
                    divideImage.ResourceUrl = divideImageURL;
                }
            }
            else
            {
                SAFLogger.Log("");
            }
            SAFLogger.Log("level count =" + levelCount + "this.height = " + this.SizeHeight);
            // Level 0 follows the title and later levels follow the previous subtitle. Example:
            // title at X 0 with width 120 and gap 8 puts this divider at X 128.
            if (levelCount == 0)
            {
                // Centred vertically: Y = (control height - image natural height) / 2, so heights
                // 60 and 24 give Y 18. The control height is read once, when the divider is
                // created.
                divideImage.Position2D = new Position2D((int)title.PositionX + gap + title.NaturalSize2D.Width, (this.Size2D.Height - divideImage.NaturalSize2D.Height) / 2);
            }
            else
            {
                divideImage.Position2D = new Position2D((int)subTitle[levelCount - 1].PositionX + gap + subTitle[levelCount - 1].NaturalSize2D.Width, (this.Size2D.Height - divideImage.NaturalSize2D.Height)/2);
            }

            divideLine.Add(divideImage);
            this.Add(divideImage);
        }

        private void renderDivideLine(TextImageAttributes attributes)
        {
            SAFLogger.Log("");
            // Uses the level's own text style so the "|" matches the subtitle's font. Its height
            // fills the parent with centred text, so its Y stays 0.
            SAFTextLabel divideLabel = new SAFTextLabel(attributes.TextStyle);
            divideLabel.Text = "|";
            divideLabel.ParentOrigin = ParentOrigin.TopLeft;
            divideLabel.WidthResizePolicy = ResizePolicyType.UseNaturalSize;
            divideLabel.HeightResizePolicy = ResizePolicyType.FillToParent;
            divideLabel.HorizontalAlignment = HorizontalAlignment.Begin;
            divideLabel.VerticalAlignment = VerticalAlignment.Center;

            if (levelCount == 0)
            {
                divideLabel.Position2D = new Position2D((int)title.PositionX + gap + title.NaturalSize2D.Width, 0);
            }
            else
            {
                divideLabel.Position2D = new Position2D((int)subTitle[levelCount - 1].PositionX + gap + subTitle[levelCount - 1].NaturalSize2D.Width, 0);
            }

            divideLine.Add(divideLabel);
            this.Add(divideLabel);
        }

        private void renderSubTitle(TextImageAttributes attributes)
        {
            SAFLogger.Log("render subtitle index = " + levelCount);
            SAFTextLabel subTitleLabl = new SAFTextLabel(attributes.TextStyle);
            subTitleLabl.Text = attributes.Text;
            subTitleLabl.ParentOrigin = ParentOrigin.TopLeft;
            subTitleLabl.WidthResizePolicy = ResizePolicyType.UseNaturalSize;
            subTitleLabl.HeightResizePolicy = ResizePolicyType.FillToParent;
            subTitleLabl.HorizontalAlignment = HorizontalAlignment.Begin;
            subTitleLabl.VerticalAlignment = VerticalAlignment.Center;

            // X = divider X + gap + divider width. Example: a divider at 128 that is 20 wide, with
            // gap 8, puts the subtitle at 156.
            subTitleLabl.Position2D = new Position2D((int)divideLine[levelCount].PositionX + gap + divideLine[levelCount].NaturalSize2D.Width, 0);
            subTitle.Add(subTitleLabl);
            this.Add(subTitleLabl);
        }

        public void DeleteLevelTitle(int index)
        {
            SAFLogger.Log("");
            if (index < 0 || index >= levelCount)
            {
                SAFLogger.Log("index is out of list size, return");
                return;
            }

            // The divider and subtitle at the same index are removed together to keep the lists
            // parallel; later entries shift down by one.
            this.Remove(divideLine[index]);
            divideLine[index].Dispose();
            divideLine[index] = null;
            divideLine.RemoveAt(index);

            this.Remove(subTitle[index]);
            subTitle[index].Dispose();
            subTitle[index] = null;
            subTitle.RemoveAt(index);

            levelCount--;

            // Re-positions from the removed index onward. For index 0 the left edge is the title's
            // right edge, otherwise the previous subtitle's right edge.
            for (int i = index; i < levelCount; i++)
            {
                float left = (i == 0) ? title.PositionX + title.NaturalSize2D.Width : subTitle[i - 1].PositionX + subTitle[i - 1].NaturalSize2D.Width;
                divideLine[i].PositionX = left + gap;
                subTitle[i].PositionX = divideLine[i].PositionX + gap + divideLine[i].NaturalSize2D.Width;
            }
        }

        private void RenderTitle(TextImageAttributes attributes)
        {
            // Without attributes the title is a default label with empty text, and levels are
            // still placed after it.
            title = (attributes == null) ? new SAFTextLabel() : new SAFTextLabel(attributes.TextStyle);
            title.Text = (attributes == null) ? "" : attributes.Text;
            title.ParentOrigin = ParentOrigin.TopLeft;
            title.Position2D = new Position2D(0, 0);
            SAFLogger.Log("natural size width = " + title.NaturalSize2D.Width);
            title.WidthResizePolicy = ResizePolicyType.UseNaturalSize;
            title.HeightResizePolicy = ResizePolicyType.FillToParent;
            title.HorizontalAlignment = HorizontalAlignment.Begin;
            title.VerticalAlignment = VerticalAlignment.Center;

            // The title sits at X 0 and is the anchor that all level positions are measured from.
            this.Add(title);
        }
    }
}

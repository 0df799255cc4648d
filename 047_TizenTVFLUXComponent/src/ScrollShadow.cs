/*
 * Builds a thin shadow along one edge of a scrollable area. The constructor picks the side from a
 * direction string and sizes an image two display units thick. It stretches the image along that
 * side of the parent, pins it there and loads the matching shadow image. Dispose tears the image
 * down.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    internal class ScrollShadow : Component
    {
        private ImageView shadowImage;

        /// <summary>
        /// ScrollShadow Constructor
        /// </summary>
        public ScrollShadow(string direction)
        {
            shadowImage = new ImageView()
            {
                Name = "ShadowImage",
            };

            // Matching is exact and case-sensitive. Any other string, including null, leaves the
            // image with no size, anchor or resource, but it is still added as a child below.
            if (direction == "Left")
            {
                // Left and right shadows get a fixed width and fill the parent's height. The top
                // and bottom branches swap these roles, with a fixed height and the parent's full
                // width.
                shadowImage.SizeWidth = DisplayMetrics.Instance.UnitToPixel(2);
                shadowImage.HeightResizePolicy = ResizePolicyType.FillToParent;
                shadowImage.PivotPoint = NUI.PivotPoint.CenterLeft;
                shadowImage.ParentOrigin = NUI.ParentOrigin.CenterLeft;
                // Pivot point and parent origin are set to the same edge point, so the image sits
                // flush against that edge of the parent.
                shadowImage.PositionUsesPivotPoint = true;
                shadowImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_scrollshadow_left.9.png");
            }
            else if (direction == "Right")
            {
                shadowImage.SizeWidth = DisplayMetrics.Instance.UnitToPixel(2);
                shadowImage.HeightResizePolicy = ResizePolicyType.FillToParent;
                shadowImage.PivotPoint = NUI.PivotPoint.CenterRight;
                shadowImage.ParentOrigin = NUI.ParentOrigin.CenterRight;
                shadowImage.PositionUsesPivotPoint = true;
                shadowImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_scrollshadow_right.9.png");
            }
            else if (direction == "Top")
            {
                shadowImage.SizeHeight = DisplayMetrics.Instance.UnitToPixel(2);
                shadowImage.WidthResizePolicy = ResizePolicyType.FillToParent;
                shadowImage.PivotPoint = NUI.PivotPoint.TopCenter;
                shadowImage.ParentOrigin = NUI.ParentOrigin.TopCenter;
                shadowImage.PositionUsesPivotPoint = true;
                shadowImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_scrollshadow_top.9.png");
            }
            else if (direction == "Bottom")
            {
                shadowImage.SizeHeight = DisplayMetrics.Instance.UnitToPixel(2);
                shadowImage.WidthResizePolicy = ResizePolicyType.FillToParent;
                shadowImage.PivotPoint = NUI.PivotPoint.BottomCenter;
                shadowImage.ParentOrigin = NUI.ParentOrigin.BottomCenter;
                shadowImage.PositionUsesPivotPoint = true;
                shadowImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_scrollshadow_bottom.9.png");
            }

            Add(shadowImage);
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // Repeat calls return at once, so the child image is torn down at most once.
            if (disposed)
            {
                return;
            }

            // Only an explicit dispose destroys the child view. Other dispose types go straight to
            // the base class.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView(ref shadowImage);
            }

            base.Dispose(type);
        }
    }
}

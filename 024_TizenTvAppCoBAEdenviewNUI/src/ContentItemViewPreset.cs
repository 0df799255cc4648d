/*
 * Assembles a content card from four elements: a full-size main image, a small lock icon in the
 * top-right corner that starts hidden, a full-size dim overlay, and a centered progress circle.
 * Each element is added to the preset under a dash-separated path key and a name, and the keys of
 * the lock icon and progress circle extend those of the image and the dim.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class ContentItemViewPreset : CardPresetBase
    {
        public ContentItemViewPreset()
        {
            //Media Item Element
            ImageBox image = new ImageBox()
            {
                HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
                WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
                Focusable = false,
            };
            AddToElementTree("1-2", image, "mainImage");

            //lock_icon
            ImageBox lockIcon = new ImageBox()
            {
                UnitSize = new UnitSize(4, 4),
                UnitPosition = new UnitPosition(-1, 1),
                ResourceUrl = GUIDef.CONTENT_TILE_LOCK,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopRight,
                PivotPoint = Tizen.NUI.PivotPoint.TopRight,
                PositionUsesPivotPoint = true,
                Focusable = false,
            };
            // The lock icon is created hidden and has to be shown explicitly. Its -1 x offset with
            // a top-right origin keeps it just inside the corner.
            lockIcon.Hide();
            AddToElementTree("1-2-1", lockIcon, "lockIcon");//Card setlect UI

            //Dim
            ImageBox dim = new ImageBox()
            {
                ThemeBackgroundColorChip = "CC_Dim50",
                HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
                WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent,
                Focusable = false,
            };
            // The dim overlay uses the CC_Dim50 chip and fills the card over the main image.
            AddToElementTree("1-3", dim, "dim");//Card setlect UI

            //progress
            ProgressCircle progress = new ProgressCircle("C_ProgressCircle_01")
            {
                UnitSize = new UnitSize(11, 11),
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                Focusable = false,
            };
            // The progress circle is 11 by 11 and centered on its parent by origin and pivot.
            AddToElementTree("1-3-1", progress, "progress");//progress
        }
    }
}

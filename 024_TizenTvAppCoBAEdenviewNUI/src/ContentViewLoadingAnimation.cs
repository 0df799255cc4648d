/*
 * Owns a full-window loading animation: a vertical linear layout holding one frame-image box whose
 * animation file depends on the window unit width. The constructor builds only the layout, and
 * CreateLoadingImageBox adds the box. ChangeLoadingAnimationStatus moves the layout under a
 * caller's background and plays or pauses it, but only after the caller has set PlayLoadingImage.
 * Relayout and resize calls re-apply the window unit size. A relayout replaces the box when the
 * width crosses the threshold in GetLoadingImagePath.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentViewLoadingAnimation
    {
        private Layout loadingFrame = null;
        private FrameImageBox loadingImageBox = null;

        public bool PlayLoadingImage { get; set; } = false;

        public ContentViewLoadingAnimation()
        {
            CreateLoadingImageLayout();
        }

        public void OnRelayoutLoadingAnimation()
        {
            if (loadingFrame != null)
            {
                loadingFrame.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            }

            if (loadingImageBox != null)
            {
                loadingImageBox.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
                // A different path means the width crossed the 135-unit boundary, e.g. going from
                // 140 to 120 switches from CONTENT_LOADING_H to CONTENT_LOADING_V. In that case
                // the box is rebuilt rather than just given a new file.
                if (loadingImageBox.JsonFilePath != GetLoadingImagePath())
                {
                    loadingImageBox.Stop();
                    // The rebuild relies on this leaving loadingImageBox null, because
                    // CreateLoadingImageBox only constructs a new box when the field is null.
                    EraseUtil.DisposeAndEraseComponent<FrameImageBox>(ref loadingImageBox);
                    CreateLoadingImageBox();
                    // Uses the same frame index as the pause branch of
                    // ChangeLoadingAnimationStatus.
                    loadingImageBox.CurrentFrameIndex = 150;
                }
            }
        }

        /// <summary>
        /// Creates and attaches the box only on the first call; later calls just reassign
        /// JsonFilePath. It adds to loadingFrame, so it must not run after DisposeLoadingImage or
        /// Destory.
        /// </summary>
        public void CreateLoadingImageBox()
        {
            if (loadingImageBox == null)
            {
                loadingImageBox = new FrameImageBox()
                {
                    Name = "mainImage",
                    UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT),
                    LoopCount = -1,
                    LiteAnimationOff = false
                };
                loadingImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseCurrentAndChildAndSiblings;
                loadingImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseCurrent;
                loadingFrame.Add(loadingImageBox);
                // Keeps the image above any other child of the frame.
                loadingImageBox.RaiseToTop();
            }
            loadingImageBox.JsonFilePath = GetLoadingImagePath();
        }

        private string GetLoadingImagePath()
        {
            // Widths up to and including 135 select CONTENT_LOADING_V, so 135 gives _V and 136
            // gives _H.
            if (GUIDef.WINDOW_UNIT_WIDTH <= 135)
            {
                return GUIDef.CONTENT_LOADING_V;
            } else {
                return GUIDef.CONTENT_LOADING_H;
            }
        }

        private void CreateLoadingImageLayout()
        {
            loadingFrame = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "loadingFrame",
                UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT)
            };
            loadingFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseCurrentAndChildAndSiblings;
            loadingFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseCurrent;
            loadingFrame.LayoutParam.Align = Aligns.CenterMiddle;
            loadingFrame.LayoutParam.ItemGap = 0;
            loadingFrame.UpdateLayout();
        }

        /// <summary>
        /// Clears PlayLoadingImage so later ChangeLoadingAnimationStatus and ResizeLoadingAnimation
        /// calls do nothing. It stops playback, then disposes the box before the frame that
        /// contains it.
        /// </summary>
        public void DisposeLoadingImage()
        {
            FSLogger.Info();
            PlayLoadingImage = false;
            loadingImageBox?.Stop();
            EraseUtil.DisposeAndEraseComponent(ref loadingImageBox);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref loadingFrame);
        }

        public void ChangeLoadingAnimationStatus(bool play, Layout bg)
        {
            FSLogger.Info($"PlayLoadingImage : {PlayLoadingImage}, startPlay : {play}, bg : {bg}");
            // All three conditions must hold, otherwise the call only logs. The frame is detached
            // from any earlier parent before being added to bg, so calling again with another
            // background moves it there.
            if (PlayLoadingImage && loadingImageBox != null && bg != null)
            {
                loadingFrame.Unparent();
                bg.Add(loadingFrame);
                loadingFrame.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
                loadingImageBox.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
                if (play)
                {
                    FSLogger.Info("Play animation");
                    loadingImageBox.Play();
                } else {
                    FSLogger.Info("Pause animation");
                    loadingImageBox.Pause();
                    loadingImageBox.CurrentFrameIndex = 150;
                }
            }
        }

        /// <summary>
        /// Unlike OnRelayoutLoadingAnimation, this only resizes and never swaps the animation file.
        /// </summary>
        public void ResizeLoadingAnimation()
        {
            if (PlayLoadingImage && loadingImageBox != null)
            {
                loadingFrame.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
                loadingImageBox.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            }
        }

        /// <summary>
        /// Disposes both parts without stopping playback or clearing PlayLoadingImage, unlike
        /// DisposeLoadingImage.
        /// </summary>
        public void Destory()
        {
            EraseUtil.DisposeAndEraseComponent(ref loadingImageBox);
            EraseUtil.DisposeAndEraseLayout(ref loadingFrame);
        }
    }
}

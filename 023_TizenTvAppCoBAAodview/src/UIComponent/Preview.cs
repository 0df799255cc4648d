/*
 * Keeps the three stacked preview images for the focused tile and decides how they change on each
 * focus move. Update creates the views under the given parent if needed, reads the focused indices
 * from the LinearView and looks up the current tile. A vertical move also looks up the
 * neighbouring tile and hands both images to PreviewAnmator for a slide. Any other move redraws
 * the current image in place and hides all three views. ShowCurrentPreview, HideAll and Bounce
 * control visibility and edge feedback, and Bounce gives way to a slide that is still running.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Aodview.NUI;
using static Tizen.Tv.App.CoBA.Aodview.NUI.ViewController;
using Tizen.Tv.App.CoBA.Aodview.UIComponent.ImageControl;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    public class Preview : Singleton<Preview>
    {
        /// <summary>
        /// nui
        /// </summary>
        private ImageView previewImage = null;
        /// <summary>
        /// Black overlay that sits between the two preview images; its opacity is set by the
        /// animator's fade and by Bounce.
        /// </summary>
        private ImageView previousDimImage = null;
        private ImageView previousPreviewImage = null; //이전 화면 캡쳐
        /// <summary>
        /// Shared cropper; when IsProcessCrop returns false, the caller sets a full PixelArea and
        /// the plain icon itself.
        /// </summary>
        private SmartCropSimple smartCrop = new SmartCropSimple();

        internal void Update(FocusMoveDirection direction, AcceleratorPageViewModel vm, LinearView linearView, View parentView)
        {
            FSLogger.Debug($"direction: {direction}");

            // All three arguments are required; if any is null, no view is created or changed and
            // only an error is logged.
            if (vm != null && linearView != null && parentView != null)
            {
                CreateImageViews(parentView);
                linearView.GetFocusItemIndex(out int parentindex, out int childindex);
                var curTile = vm.GetTileViewModel(parentindex, childindex)?.Tile;
                Tile prevTile = null;

                // For Down the outgoing tile is read from childindex - 1, for Up from childindex +
                // 1. If that lookup yields no tile, the animator's null check skips the slide and
                // only logs.
                switch (direction)
                {
                    case FocusMoveDirection.Down: // Move UP
                        prevTile = vm.GetTileViewModel(parentindex, childindex - 1)?.Tile;
                        break;
                    case FocusMoveDirection.Up: // Move DOWN
                        prevTile = vm.GetTileViewModel(parentindex, childindex + 1)?.Tile;
                        break;
                    // Left, Right and any other direction repaint the current image in place,
                    // without animation.
                    default:
                        FSLogger.Debug("Update Current Preview");
                        UpdatePreview(previewImage, curTile, direction);
                        return;
                }

                // Move UP or DOWN
                Singleton<PreviewAnmator>.GetInstance().Play(direction, previousPreviewImage, previewImage, previousDimImage, curTile, prevTile);
            }
            else
            {
                FSLogger.Error("params is null");
            }
        }

        /// <summary>
        /// On success the image goes back to the origin and all three views are hidden, so nothing
        /// appears until ShowCurrentPreview is called.
        /// </summary>
        private void UpdatePreview(ImageView previewImage, Tile tile, FocusMoveDirection direction)
        {
            if (previewImage == null || tile == null)
            {
                FSLogger.Error("Param is null");
            }
            else if (tile.CurrentElement == null || string.IsNullOrEmpty(tile.CurrentElement.FocusedIcon))
            {
                FSLogger.Error("No info");
            }
            else
            {
                FSLogger.Debug("tile:" + tile.InstanceID);
                var isSmartCrop = smartCrop.IsProcessCrop(tile.InstanceID, previewImage, tile.CurrentElement.FocusedIcon);
                if (!isSmartCrop)
                {
                    // Reset to the whole texture (0,0 to 1,1) so a crop area left on the view by
                    // an earlier smart-cropped tile does not carry over to this plain icon.
                    previewImage.PixelArea = new RelativeVector4(0, 0, 1f, 1f);
                    previewImage.SetImage(tile.CurrentElement.FocusedIcon);
                }

                previewImage.Position2D = new Position2D(0, 0);
                previewImage.Hide();
                previousDimImage?.Hide();
                previousPreviewImage?.Hide();
            }
        }

        /// <summary>
        /// Each view is created once and added to the parent in this order: previous image, dim,
        /// then current image, so the current image is the last child. Later calls with another
        /// parent reuse the existing views. Every view is 1080 × 1920 scaled by 0.49 around its
        /// centre, about 529 × 941.
        /// </summary>
        private void CreateImageViews(View parentView)
        {
            if (previousPreviewImage == null)
            {
                previousPreviewImage = new ImageView();
                previousPreviewImage.Size2D = new Size2D(1080, 1920);
                previousPreviewImage.PivotPoint = PivotPoint.Center;
                previousPreviewImage.Position2D = new Position2D(0, 0);
                previousPreviewImage.Scale = new Vector3(0.49f, 0.49f, 1f);
                
                parentView.Add(previousPreviewImage);
            }

            if (previousDimImage == null)
            {
                previousDimImage = new ImageView();
                previousDimImage.Size2D = new Size2D(1080, 1920);
                previousDimImage.PivotPoint = PivotPoint.Center;
                previousDimImage.Position2D = new Position2D(0, 0);
                previousDimImage.BackgroundColor = Color.Black;
                previousDimImage.Opacity = 0.0f;
                previousDimImage.Scale = new Vector3(0.49f, 0.49f, 1f);

                parentView.Add(previousDimImage);
            }

            if (previewImage == null)
            {
                previewImage = new ImageView();
                previewImage.Size2D = new Size2D(1080, 1920);
                previewImage.PivotPoint = PivotPoint.Center;
                previewImage.Position2D = new Position2D(0, 0);
                previewImage.Scale = new Vector3(0.49f, 0.49f, 1f);

                parentView.Add(previewImage);
            }
        }

        /// <summary>
        /// Shows the current image and the dim overlay; the previous image keeps its current
        /// visibility.
        /// </summary>
        internal void ShowCurrentPreview()
        {
            previewImage?.Show();
            previousDimImage?.Show();
        }

        /// <summary>
        /// UI Thread
        /// </summary>
        internal void HideAll()
        {
            previewImage?.Hide();
            previousDimImage?.Hide();

            HidePreviousPreview();
        }

        internal void HidePreviousPreview()
        {
            previousPreviewImage?.Hide();
        }

        /// <summary>
        /// UI Thread
        /// </summary>
        /// <param name="direction"></param>
        internal void Bounce(FocusMoveDirection direction)
        {
            FSLogger.Debug(String.Format("GUIDef.PREVIEW_DISABLE, {0}", GUIDef.PREVIEW_DISABLE));
            FSLogger.Debug(String.Format("direction: {0}", direction));

            // Bounce needs an image created by an earlier Update; before that it does nothing.
            if (previewImage == null)
            {
                FSLogger.Debug("previewImage == null");
                return;
            }

            // A slide or bounce that is still running is not interrupted, and this bounce is
            // dropped.
            if (Singleton<PreviewAnmator>.GetInstance().IsPlaying())
            {
                FSLogger.Debug("PreviewAnmator is playing ignore");
                return;
            }

            if (previousDimImage != null)
            {
                // The dim is set fully opaque at once here, while the slide fades it from 0 to 1.
                previousDimImage.Opacity = 1.0f;
                previousDimImage.Show();
            }

            Singleton<Indicator>.GetInstance().HideFocusIndicator(); //하단 인디케이터 깜박임 삭제

            Singleton<PreviewAnmator>.GetInstance().Play(direction, previewImage);
        }
    }

}

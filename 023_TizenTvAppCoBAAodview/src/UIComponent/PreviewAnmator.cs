/*
 * Runs the preview animations on two reusable 833 ms AnimationExtension objects, one for positions
 * and one for the dim opacity. The six-argument Play slides the outgoing and incoming images
 * vertically while fading in the dim view. The two-argument Play nudges a single image 80 units
 * away and back as edge feedback. Each Play first calls InitializeAnimator, which tears down a
 * playing position animation and clears old keyframes. When the position animation finishes, the
 * previous image and the focus indicator are hidden through the Preview and Indicator singletons,
 * and Stop can do the same hiding on request.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Aodview.NUI.ViewController;
using Tizen.Tv.App.CoBA.Aodview.NUI;
using System;
using Tizen.Tv.App.CoBA.Aodview.UIComponent.ImageControl;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    public class PreviewAnmator : Singleton<PreviewAnmator>
    {
        /// <summary>
        /// Carries the OnPositionAnimationFinished handler; IsPlaying checks only this animation.
        /// </summary>
        private AnimationExtension positionAnimation = null;
        /// <summary>
        /// Has no Finished handler; Stop disposes it together with positionAnimation.
        /// </summary>
        private AnimationExtension alphaAnimation = null;
        internal void Play(FocusMoveDirection direction, ImageView previousPreviewImage, ImageView previewImage, ImageView previousDimImage, Tile currentTile, Tile previousTile)
        {
            FSLogger.Debug($"direction: {direction}");

            // Any null image or tile, including a missing neighbour tile from Preview.Update,
            // skips the whole slide and only logs an error.
            if (previousPreviewImage != null && previewImage != null && previousDimImage != null && currentTile != null && previousTile != null)
            {
                switch (direction)
                {
                    case FocusMoveDirection.Up:
                    case FocusMoveDirection.Down:
                        break;
                    default:
                        return; // dim management not here
                }

                InitializeAnimator();

                // The outgoing image starts at the origin, where the current preview was, and
                // shows the previous tile's icon.
                previousPreviewImage.Position2D = new Position2D(0, 0);

                var smartCrop = new SmartCropSimple();
                var isSmartCrop = smartCrop.IsProcessCrop(previousTile.InstanceID, previousPreviewImage, previousTile.CurrentElement.FocusedIcon);
                if (!isSmartCrop)
                {
                    previousPreviewImage.PixelArea = new RelativeVector4(0, 0, 1f, 1f);
                    previousPreviewImage.ResourceUrl = previousTile.CurrentElement.FocusedIcon;
                }

                previousPreviewImage.SynchronosLoading = true;
                previousPreviewImage.Show();

                // Up: the incoming image starts at y = -950, about one scaled height (1920 × 0.49
                // ≈ 941) away, and slides to 0 while the outgoing image moves to 270. Down mirrors
                // this with 950 and -270. Both moves use the 0 to 833 window and the same alpha
                // function.
                if (direction == FocusMoveDirection.Up) // Move to Upside
                {
                    previewImage.Position2D = new Position2D(0, -950);
                    
                    isSmartCrop = smartCrop.IsProcessCrop(currentTile.InstanceID, previewImage, currentTile.CurrentElement.FocusedIcon);
                    if (!isSmartCrop)
                    {
                        previewImage.PixelArea = new RelativeVector4(0, 0, 1f, 1f);
                        previewImage.ResourceUrl = currentTile.CurrentElement.FocusedIcon;
                    }

                    previewImage.SynchronosLoading = true;

                    positionAnimation.AnimationToExtension(previewImage, "PositionY", 0, 
                        0, 833, GUIDef.PORTLAND_BASIC);

                    positionAnimation.AnimationToExtension(previousPreviewImage, "PositionY", 270,
                        0, 833, GUIDef.PORTLAND_BASIC);

                }
                else if (direction == FocusMoveDirection.Down) // Move to Downside
                {
                    previewImage.Position2D = new Position2D(0, 950);
                    
                    isSmartCrop = smartCrop.IsProcessCrop(currentTile.InstanceID, previewImage, currentTile.CurrentElement.FocusedIcon);
                    if (!isSmartCrop)
                    {
                        previewImage.PixelArea = new RelativeVector4(0, 0, 1f, 1f);
                        previewImage.ResourceUrl = currentTile.CurrentElement.FocusedIcon;
                    }
                    previewImage.SynchronosLoading = true;
                    positionAnimation.AnimationToExtension(previewImage, "PositionY", 0,
                        0, 833, GUIDef.PORTLAND_BASIC);

                    positionAnimation.AnimationToExtension(previousPreviewImage, "PositionY", -270,
                        0, 833, GUIDef.PORTLAND_BASIC);

                }
                // Both position moves belong to one animation, so they start and end together.
                positionAnimation.Play();


                // Opacity is reset to 0 first so the fade always runs from 0 to 1, even after
                // Bounce left it at 1.
                previousDimImage.Opacity = 0.0f;
                alphaAnimation.AnimationToExtension(previousDimImage, "Opacity", 1.0f,
                    0, 833, GUIDef.PORTLAND_BASIC);
                alphaAnimation.Play();
            }
            else
            {
                FSLogger.Error("params is null");
            }
        }
        /// <summary>
        /// Stops, clears and disposes both animations and nulls the fields, so the next
        /// InitializeAnimator builds new ones. The Finished handler is detached before disposal.
        /// Pass true to hide the previous image directly; this is the step
        /// OnPositionAnimationFinished performs after a completed slide.
        /// </summary>
        internal void Stop(bool hidePreviousView = false)
        {
            FSLogger.Debug($"Stop: {hidePreviousView}");

            if (positionAnimation != null)
            {
                positionAnimation.Finished -= OnPositionAnimationFinished;
                positionAnimation.Stop();
                positionAnimation.Clear();
                positionAnimation.Dispose();
                positionAnimation = null;
            }

            if (alphaAnimation != null)
            {
                alphaAnimation.Stop();
                alphaAnimation.Clear();
                alphaAnimation.Dispose();
                alphaAnimation = null;
            }
            if (hidePreviousView)
            {
                //위치 애니 종료후 강제로 hide
                Singleton<Preview>.GetInstance().HidePreviousPreview();
            }
        }
        /// <summary>
        /// A playing position animation is torn down with Stop(), which also disposes
        /// alphaAnimation, and both are recreated below. An idle animation is kept and only
        /// cleared, so keyframes from the previous Play do not pile up.
        /// </summary>
        private void InitializeAnimator()
        {
            FSLogger.Debug("InitializeAnimator");
            if (positionAnimation?.State == Animation.States.Playing)
            {
                Stop();
            }

            if (positionAnimation == null)
            {
                positionAnimation = new AnimationExtension(833);
                positionAnimation.Finished += OnPositionAnimationFinished;
                // StopFinal makes a stopped animation leave its properties at their final values.
                positionAnimation.EndAction = Animation.EndActions.StopFinal;
            }
            positionAnimation.Clear();

            if (alphaAnimation == null)
            {
                alphaAnimation = new AnimationExtension(833);
                alphaAnimation.EndAction = Animation.EndActions.StopFinal;
            }
            alphaAnimation.Clear();
        }

        /// <summary>
        /// Runs after a slide and after a bounce, because both use positionAnimation.
        /// </summary>
        private void OnPositionAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.Debug("Finished !!!");
            Singleton<Preview>.GetInstance().HidePreviousPreview();
            Singleton<Indicator>.GetInstance().HideFocusIndicator(); //하단 인디케이터 깜박임 삭제
        }

        /// <summary>
        /// Edge bounce on one image: it is placed at the origin, shown, pushed 80 up or down, then
        /// brought back to 0.
        /// </summary>
        internal void Play(FocusMoveDirection direction, ImageView previewImage)
        {
            FSLogger.Debug($"direction: {direction}");

            if (previewImage != null)
            {
                switch (direction)
                {
                    case FocusMoveDirection.Up:
                    case FocusMoveDirection.Down:
                        break;
                    default:
                        return; // dim management not here
                }

                InitializeAnimator();

                previewImage.Position2D = new Position2D(0, 0);
                previewImage.Show();

                if (direction == FocusMoveDirection.Up) // Move to Upside
                {
                    // The first keyframe moves the image to 80 (Up) or -80 (Down) in the 0 to 333
                    // window; the second, starting at 333, returns it to 0 within the same 833 ms
                    // animation.
                    positionAnimation.AnimationToExtension(previewImage, "PositionY", 80,
                        0, 333, GUIDef.PORTLAND_BASIC);

                    positionAnimation.AnimationToExtension(previewImage, "PositionY", 0,
                        333, 666, GUIDef.PORTLAND_BASIC);

                }
                else if (direction == FocusMoveDirection.Down) // Move to Downside
                {
                    positionAnimation.AnimationToExtension(previewImage, "PositionY", -80,
                        0, 333, GUIDef.PORTLAND_BASIC);

                    positionAnimation.AnimationToExtension(previewImage, "PositionY", 0,
                        333, 666, GUIDef.PORTLAND_BASIC);
                }
                positionAnimation.Play();
            }
            else
            {
                FSLogger.Error("previewImage is null");
            }
        }
        /// <summary>
        /// Only positionAnimation counts, so a dim fade running alone reports false.
        /// </summary>
        internal bool IsPlaying()
        {
            if (positionAnimation?.State == Animation.States.Playing)
            {
                return true;
            }
            return false;
        }
    }


}

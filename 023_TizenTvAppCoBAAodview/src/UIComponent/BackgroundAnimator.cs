/*
 * Slides four background panels sideways when focus moves between tile groups, and plays a short
 * bounce on the centre panel for the other Play overload. Before a slide, overlays (dim, preview
 * image, title, subtitle) are built from the previously focused tile on the centre panel and from
 * the newly focused tile on the panel that is entering; then every visible panel's X moves by 812
 * px in one shared AnimationExtension. The animation and the eight overlay views are kept in
 * fields between calls. When the animation finishes, the Indicator, Preview, Titles and PreviewDim
 * singletons are shown again and the overlays are disposed. Each Play first stops a running
 * animation with Stop(false), which skips that finish step.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Aodview.NUI;
using Tizen.Tv.App.CoBA.Aodview.UIComponent.ImageControl;
using static Tizen.Tv.App.CoBA.Aodview.NUI.ViewController;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    /// <summary>
    /// Panel slots are fixed X positions: -678 (left), 134 (centre), 946 (right), with a fourth
    /// panel parked off screen at -1490 or 1758. Each pair of neighbouring slots is 812 px apart,
    /// which is the slide distance.
    /// </summary>
    public class BackgroundAnimator : Singleton<BackgroundAnimator>
    {
        /// <summary>
        /// Duration in milliseconds for the group slide and for a newly created animation.
        /// </summary>
        private const int ANIMATION_TIME = 833;
        /// <summary>
        /// Returns false when no animation exists, because the null-conditional gives null, which
        /// never equals Playing.
        /// </summary>
        internal  bool IsPlaying()
        {
            if (positionAnimation?.State == Tizen.NUI.Animation.States.Playing)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// backgroundContainer must hold at least four panels, because indices 0 to 3 are used
        /// directly. With Left, everything moves right by 812, so panel 0 (current tile) lands at
        /// the centre slot 134 and panel 1 (previous tile) moves to 946. With Right, everything
        /// moves left, so panel 2 reaches 134 and panel 1 goes to -678.
        /// </summary>
        internal void Play(Tile currentTile, Tile previousTile, int currentGroup, int totalGroup,
            ref View[] backgroundContainer, FocusMoveDirection direction)
        {
            FSLogger.Debug($"direction: {direction}");

            if (backgroundContainer == null || currentTile == null || previousTile == null)
            {
                FSLogger.Error($"param is null");
                return;
            }

            FSLogger.Debug($"currentGroup: {currentGroup}, totalGroup: {totalGroup} ");

            int delta;
            bool prevExist = true;
            bool currentExist = true;
            bool nextExist = true;
            // Builds the overlays and clears the animation before the switch, so the overlays are
            // already in place when the targets are added below.
            InitializeAnimator(currentTile, previousTile, backgroundContainer, direction);

            switch (direction)
            {
                case FocusMoveDirection.Left:
                    // Left moves views right: for example, panel 1 goes from 134 to 946, and panel
                    // 0 goes from -678 to 134.
                    delta = 812;
                    // Panel 3 starts one slot beyond the left panel (-678 - 812 = -1490), so it
                    // slides into the left slot.
                    backgroundContainer[3].Position2D = new Position2D(-1490, 0);
                    if (currentGroup == 0)
                    {
                        prevExist = false;
                    }

                    // Hides panel 2 instead of sliding it out when the current group is the second
                    // to last.
                    if (currentGroup == totalGroup - 2)
                    {
                        nextExist = false;
                    }

                    break;
                case FocusMoveDirection.Right:
                    delta = -812;
                    // Panel 3 starts one slot beyond the right panel (946 + 812 = 1758), so a
                    // delta of -812 brings it to 946.
                    backgroundContainer[3].Position2D = new Position2D(1758, 0);
                    // On the last group, panel 3 is hidden and not animated, so no panel fills the
                    // right slot.
                    if (currentGroup == totalGroup - 1)
                    {
                        prevExist = false;
                    }

                    // When the current group is 1, panel 0 is hidden and is not animated out of
                    // view.
                    if (currentGroup == 1)
                    {
                        currentExist = false;
                    }

                    break;
                default:
                    FSLogger.Debug("Not Supported Direction");
                    return;
            }

            if (prevExist)
            {
                // Panels are raised in the order 3, 0, 1, 2. The last one raised is drawn on top,
                // so panel 2 ends uppermost when all are shown.
                backgroundContainer[3].RaiseToTop();
                backgroundContainer[3].Show();
                // Uses panel 3's current X, which the switch has just set to -1490 or 1758. The
                // other panels are first snapped to their fixed slot and then animated from there.
                positionAnimation.AnimationToExtension(backgroundContainer[3], "PositionX",
                    backgroundContainer[3].Position2D.X + delta,
                    0, ANIMATION_TIME, GUIDef.PORTLAND_BASIC);
            }
            else
            {
                backgroundContainer[3].Hide();
            }

            if (currentExist)
            {
                backgroundContainer[0].Position2D = new Position2D(-678, 0);
                backgroundContainer[0].RaiseToTop();
                backgroundContainer[0].Show();
                positionAnimation.AnimationToExtension(backgroundContainer[0], "PositionX", -678 + delta,
                    0, ANIMATION_TIME, GUIDef.PORTLAND_BASIC);
            }
            else
            {
                backgroundContainer[0].Hide();
            }

            // The centre panel always slides, whatever the group counts are.
            backgroundContainer[1].Position2D = new Position2D(134, 0);
            backgroundContainer[1].RaiseToTop();
            backgroundContainer[1].Show();
            positionAnimation.AnimationToExtension(backgroundContainer[1], "PositionX", 134 + delta,
                0, ANIMATION_TIME, GUIDef.PORTLAND_BASIC);

            if (nextExist)
            {
                backgroundContainer[2].Position2D = new Position2D(946, 0);
                backgroundContainer[2].RaiseToTop();
                backgroundContainer[2].Show();
                positionAnimation.AnimationToExtension(backgroundContainer[2], "PositionX", 946 + delta,
                    0, ANIMATION_TIME, GUIDef.PORTLAND_BASIC);
            }
            else
            {
                backgroundContainer[2].Hide();
            }

            // All slides share one timeline, so they start together and raise one Finished event.
            positionAnimation.Play();
        }

        /// <summary>
        /// Bounce feedback: the panel currently at X 134 is nudged 80 px and returned. Its
        /// neighbour by array index is pushed 80 px the same way and returned. Only the strings
        /// "Left" and "Right" animate; any other non-empty string builds the overlays and plays an
        /// empty animation.
        /// </summary>
        internal void Play(Tile focusTile, ref View[] backgroundContainer, string direction)
        {
            bool isPlaying = positionAnimation?.State == Tizen.NUI.Animation.States.Playing;
            if (isPlaying)
            {
                // Stop(false) disposes the running animation without running the finish handler,
                // so a new one is created below.
                Stop(false);
            }

            if (focusTile == null || backgroundContainer == null || string.IsNullOrEmpty(direction))
            {
                FSLogger.Error($"params is null");
                return;
            }

            // Falls back to panel 0 when no panel sits exactly at the centre X of 134. The loop
            // reads four entries whatever the array length is.
            int currentIndex = 0;
            for (int i = 0; i < 4; i++)
            {
                if (backgroundContainer[i]?.Position2D.X == 134)
                {
                    currentIndex = i;
                    FSLogger.Debug($"Current BG Index: {currentIndex}");
                    break;
                }
            }

            CreateDim(ref currentDim, focusTile, ref backgroundContainer[currentIndex]);
            CreatePreview(ref currentPreview, focusTile, ref backgroundContainer[currentIndex], true);
            int height = CreateTitle(ref currentTitleText, ref backgroundContainer[currentIndex],
                focusTile?.CurrentElement?.Title);
            CreateSubtitle(ref currentSubtitleText, height, ref backgroundContainer[currentIndex],
                focusTile?.CurrentElement?.Subtitle);

            // Stop nulls the field, so after an interrupted animation this creates a new instance.
            if (positionAnimation == null)
            {
                positionAnimation = new AnimationExtension(ANIMATION_TIME);
                positionAnimation.EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
            }

            // Removing before adding keeps exactly one subscription, whether the animation is new
            // or reused.
            positionAnimation.Finished -= OnPositionAnimationFinished;
            positionAnimation.Finished += OnPositionAnimationFinished;

            // Drops targets left from an earlier run before the new keyframes are added.
            positionAnimation.Clear();
            FSLogger.Debug($"currentIndex: {currentIndex}");

            if (direction == "Left")
            {
                // Centre panel goes to 214 (80 px right) and then back to 134.
                if (0 <= currentIndex && currentIndex < backgroundContainer.Length)
                {
                    FSLogger.Debug("AnimationToExtension 1st");
                    positionAnimation.AnimationToExtension(backgroundContainer[currentIndex], "PositionX", 214,
                        0, 333,
                        GUIDef.PORTLAND_BASIC);
                    positionAnimation.AnimationToExtension(backgroundContainer[currentIndex], "PositionX", 134,
                        333, 666,
                        GUIDef.PORTLAND_BASIC);
                }

                // The next-index panel, which after a left slide sits in the right slot, goes to
                // 1026 and back to 946. It is skipped when currentIndex is the last index.
                if (0 <= currentIndex + 1 && currentIndex + 1 < backgroundContainer.Length)
                {
                    FSLogger.Debug("AnimationToExtension 2nd");
                    positionAnimation.AnimationToExtension(backgroundContainer[currentIndex + 1], "PositionX",
                        1026, 0,
                        366, GUIDef.PORTLAND_BASIC);
                    positionAnimation.AnimationToExtension(backgroundContainer[currentIndex + 1], "PositionX",
                        946, 333,
                        699, GUIDef.PORTLAND_BASIC);
                }
            }
            else if (direction == "Right")
            {
                if (0 <= currentIndex && currentIndex < backgroundContainer.Length)
                {
                    FSLogger.Debug("AnimationToExtension 1st");
                    // Centre panel goes to 54 (80 px left) and then back to 134.
                    positionAnimation.AnimationToExtension(backgroundContainer[currentIndex], "PositionX", 54,
                        0, 333,
                        GUIDef.PORTLAND_BASIC);
                    positionAnimation.AnimationToExtension(backgroundContainer[currentIndex], "PositionX", 134,
                        333, 666,
                        GUIDef.PORTLAND_BASIC);
                }

                // The previous-index panel, the left slot after a right slide, goes to -758 and
                // back to -678. It is skipped when currentIndex is 0.
                if (0 <= currentIndex - 1 && currentIndex - 1 < backgroundContainer.Length)
                {
                    FSLogger.Debug("AnimationToExtension 2nd");
                    positionAnimation.AnimationToExtension(
                        backgroundContainer[currentIndex - 1], "PositionX", -758, 0,
                        366, GUIDef.PORTLAND_BASIC);
                    positionAnimation.AnimationToExtension(
                        backgroundContainer[currentIndex - 1], "PositionX", -678, 333,
                        699, GUIDef.PORTLAND_BASIC);
                }
            }

            positionAnimation.Play();
        }

        #region PrivateField

        /// <summary>
        /// Overlays for the tile losing focus. They are attached to panel 1 by the group slide.
        /// </summary>
        private ImageView previousPreview = null;
        private TextLabel previousTitleText = null;
        private TextLabel previousSubtitleText = null;
        private ImageView previousDim = null;

        /// <summary>
        /// Overlays for the focused tile. They are attached to the entering panel, or to the centre
        /// panel in the bounce.
        /// </summary>
        private ImageView currentPreview = null;
        private TextLabel currentTitleText = null;
        private TextLabel currentSubtitleText = null;
        private ImageView currentDim = null;

        /// <summary>
        /// Shared by both Play overloads. It is null until first needed and again after Stop.
        /// </summary>
        private AnimationExtension positionAnimation = null;

        #endregion

        #region PrivateMethod

        /// <summary>
        /// The previous tile's preview loads synchronously because its panel is on screen when the
        /// slide starts. The entering tile's preview loads asynchronously.
        /// </summary>
        private void InitializeAnimator(Tile currentTile, Tile previousTile, View[] backgroundContainer,
            FocusMoveDirection direction)
        {
            bool isPlaying = positionAnimation?.State == Tizen.NUI.Animation.States.Playing;
            if (isPlaying)
            {
                Stop(false);
            }

            CreateDim(ref previousDim, previousTile, ref backgroundContainer[1]);
            CreatePreview(ref previousPreview, previousTile, ref backgroundContainer[1], true);
            int height = CreateTitle(ref previousTitleText, ref backgroundContainer[1], previousTile?.CurrentElement?.Title);
            CreateSubtitle(ref previousSubtitleText, height, ref backgroundContainer[1],
                previousTile?.CurrentElement?.Subtitle);

            if (direction == FocusMoveDirection.Left)
            {
                CreateDim(ref currentDim, currentTile, ref backgroundContainer[0]);
                CreatePreview(ref currentPreview, currentTile, ref backgroundContainer[0], false);

                height = CreateTitle(ref currentTitleText, ref backgroundContainer[0], currentTile?.CurrentElement?.Title);
                CreateSubtitle(ref currentSubtitleText, height, ref backgroundContainer[0],
                    currentTile?.CurrentElement?.Subtitle);
            }
            else
            {
                CreateDim(ref currentDim, currentTile, ref backgroundContainer[2]);
                CreatePreview(ref currentPreview, currentTile, ref backgroundContainer[2], false);

                height = CreateTitle(ref currentTitleText, ref backgroundContainer[2], currentTile?.CurrentElement?.Title);
                CreateSubtitle(ref currentSubtitleText, height, ref backgroundContainer[2],
                    currentTile?.CurrentElement?.Subtitle);
            }

            // The Finished handler is attached only on creation. Stop removes it and nulls the
            // field, so each new instance gets one subscription.
            if (positionAnimation == null)
            {
                positionAnimation = new AnimationExtension(ANIMATION_TIME);
                positionAnimation.Finished += OnPositionAnimationFinished;
                positionAnimation.EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
            }

            positionAnimation.Clear();
        }


        /// <summary>
        /// A null tile returns before the old dim is disposed, so an earlier dim stays attached.
        /// </summary>
        private void CreateDim(ref ImageView dimImage, Tile previousTile, ref View parentView)
        {
            if (previousTile == null)
            {
                FSLogger.Debug("previousTile == null");
                return;
            }
            
            EraseUtil.DisposeAndErase(ref dimImage);
            dimImage = new ImageView();
            // The view is 1080x1920 scaled by 0.49 about its centre, which gives roughly 529x941
            // on screen, offset -134 inside the panel. CreatePreview uses the same geometry so the
            // dim covers the preview.
            dimImage.Size2D = new Size2D(1080, 1920);
            dimImage.PivotPoint = PivotPoint.Center;
            dimImage.Position2D = new Position2D(-134, 0);
            dimImage.Scale = new Vector3(0.49f, 0.49f, 1f);

            parentView.Add(dimImage);

            // An opacity of exactly 0 is replaced by 0.1, so the dim is never fully transparent.
            if (previousTile.CurrentElement.FocusedIconOpacity == 0f)
            {
                dimImage.BackgroundColor = Utility.Hex2Color(0x463B54, 0.1f);
            }
            else
            {
                dimImage.BackgroundColor = Utility.Hex2Color(0x463B54, previousTile.CurrentElement.FocusedIconOpacity);
            }

            dimImage.Show();
        }

        /// <summary>
        /// titleHeight comes from CreateTitle, where 0 means no title was created.
        /// </summary>
        private void CreateSubtitle(ref TextLabel subtitleTextLabel, int titleHeight,
            ref View parentView, string subtitle)
        {
            // The old label is disposed before the checks, so an empty subtitle or a null parent
            // leaves no subtitle at all.
            EraseUtil.DisposeAndErase(ref subtitleTextLabel);

            if (parentView == null)
            {
                FSLogger.Debug("parentView == null");
                return;
            }

            FSLogger.Debug($"subtitle : {subtitle}, titleHeight: {titleHeight}");
            if (string.IsNullOrEmpty(subtitle))
            {
                return;
            }

            subtitleTextLabel = new TextLabel();
            subtitleTextLabel.PositionUsesPivotPoint = true;
            subtitleTextLabel.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            subtitleTextLabel.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            subtitleTextLabel.Position2D = new Position2D(172, 1610);
            subtitleTextLabel.SizeWidth = 468;
            subtitleTextLabel.MultiLine = true;
            subtitleTextLabel.LineSpacing = 6.0f;
            subtitleTextLabel.FontFamily = "QuavilorOneUI_700";
            subtitleTextLabel.PixelSize = 28.0f;
            subtitleTextLabel.TextColor = Utility.Hex2Color(0x7B7282, 0.6f);
            subtitleTextLabel.ShadowColor = Utility.Hex2Color(0x1C1919, 1.0f);
            subtitleTextLabel.ShadowOffset = new Vector2(0.0f, 1.0f);
            subtitleTextLabel.VerticalAlignment = VerticalAlignment.Center;
            subtitleTextLabel.HorizontalAlignment = HorizontalAlignment.Center;
            parentView.Add(subtitleTextLabel);

            // Places the subtitle 6 px below the title, which starts at Y 1558. A height up to 46
            // keeps 1610 (1558 + 46 + 6). For a wrapped title 90 px high, the subtitle moves to
            // 1558 + 90 + 6 = 1654.
            if (titleHeight > 46)
            {
                subtitleTextLabel.Position2D = new Position2D(172, 1558 + titleHeight + 6);
            }
            else
            {
                subtitleTextLabel.Position2D = new Position2D(172, 1610);
            }

            subtitleTextLabel.Text = subtitle;
            subtitleTextLabel.RaiseToTop();
            subtitleTextLabel.Show();
        }

        /// <summary>
        /// Returns the laid-out height of the title at its 468 px width, or 0 when no label is
        /// created.
        /// </summary>
        private int CreateTitle(ref TextLabel titleLabel, ref View parentView, string title)
        {
            // The previous label is disposed even when the method returns early.
            EraseUtil.DisposeAndErase(ref titleLabel);

            if (parentView == null)
            {
                FSLogger.Debug("parentView == null");
                return 0;
            }

            FSLogger.Debug("title : " + title);
            if (string.IsNullOrEmpty(title))
            {
                return 0;
            }

            titleLabel = new TextLabel();
            titleLabel.PositionUsesPivotPoint = true;
            titleLabel.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            titleLabel.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            titleLabel.Position2D = new Position2D(172, 1558);
            titleLabel.SizeWidth = 468;
            titleLabel.MultiLine = true;
            titleLabel.LineSpacing = 6.0f;
            titleLabel.FontFamily = "QuavilorOneUI_700";
            titleLabel.PixelSize = 36.0f;
            titleLabel.TextColor = Utility.Hex2Color(0x7B7282, 0.8f);
            titleLabel.ShadowColor = Utility.Hex2Color(0x1C1919, 1.0f);
            titleLabel.ShadowOffset = new Vector2(0.0f, 1.0f);
            titleLabel.VerticalAlignment = VerticalAlignment.Center;
            titleLabel.HorizontalAlignment = HorizontalAlignment.Center;
            parentView.Add(titleLabel);

            titleLabel.Text = title;
            titleLabel.RaiseToTop();
            titleLabel.Show();

            // Height is measured after the text is set, so a multi-line wrap is included.
            return (int)titleLabel.GetHeightForWidth(titleLabel.SizeWidth);
        }

        /// <summary>
        /// syncLoading is copied to SynchronosLoading, so a centre-panel preview is decoded before
        /// drawing.
        /// </summary>
        private void CreatePreview(ref ImageView preview, Tile tile, ref View parentView, bool syncLoading)
        {
            if (tile == null)
            {
                FSLogger.Debug("tile == null");
                return;
            }

            EraseUtil.DisposeAndErase(ref preview);
            preview = new ImageView();
            preview.Size2D = new Size2D(1080, 1920);
            preview.PivotPoint = PivotPoint.Center;
            preview.Position2D = new Position2D(-134, 0);
            preview.Scale = new Vector3(0.49f, 0.49f, 1f);

            SmartCropSimple cropTool = new SmartCropSimple();
            // When the crop helper does not handle the image, the full image is shown from the
            // tile's focused icon.
            bool result = cropTool.IsProcessCrop(tile.InstanceID, preview, tile.CurrentElement?.FocusedIcon);

            if (!result)
            {
                preview.PixelArea = new RelativeVector4(0, 0, 1f, 1f);
                preview.ResourceUrl = tile.CurrentElement?.FocusedIcon;
            }

            preview.SynchronosLoading = syncLoading;
            parentView.Add(preview);

            // Sends the preview behind the dim and text that share its parent panel.
            preview.LowerToBottom();
            preview.Show();
        }

        /// <summary>
        /// Only the eight overlay views are released; the panels passed in by callers are left
        /// alone.
        /// </summary>
        private void Destroy()
        {
            EraseUtil.DisposeAndErase(ref previousDim);
            EraseUtil.DisposeAndErase(ref previousPreview);
            EraseUtil.DisposeAndErase(ref previousTitleText);
            EraseUtil.DisposeAndErase(ref previousSubtitleText);

            EraseUtil.DisposeAndErase(ref currentDim);
            EraseUtil.DisposeAndErase(ref currentPreview);
            EraseUtil.DisposeAndErase(ref currentTitleText);
            EraseUtil.DisposeAndErase(ref currentSubtitleText);
        }

        /// <summary>
        /// The handler is detached before stopping, so it runs only through the explicit call
        /// below. After this the field is null and IsPlaying returns false.
        /// </summary>
        internal void Stop(bool animationFinish = false)
        {
            if (positionAnimation != null)
            {
                positionAnimation.Finished -= OnPositionAnimationFinished;
                positionAnimation.Stop();
                positionAnimation.Clear();
                positionAnimation.Dispose();
                positionAnimation = null;
            }

            if (animationFinish)
            {
                // Runs the finish step at once with null arguments, restoring the other views and
                // disposing the overlays.
                OnPositionAnimationFinished(null, null);
            }
        }

        /// <summary>
        /// Restores the normal preview, titles, dim and indicator, then disposes the overlays,
        /// which are no longer needed after the slide or bounce.
        /// </summary>
        private void OnPositionAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.Debug("Finished !!!");
            Indicator indicator = Indicator.GetInstance();
            indicator.Show();
            Preview preview = Preview.GetInstance();
            preview.ShowCurrentPreview();
            Titles titles = Titles.GetInstance();
            titles.Show();
            PreviewDim previewDim = PreviewDim.GetInstance();
            previewDim.Show();

            Destroy();
        }

        #endregion
    }
}

/*
 * Manages a singleton set of four full-height background panels, laid out side by side, that move
 * when focus changes between tile groups. UpdateBackground creates the containers and their images
 * under a parent view on its first call. After that it either resets the panels to fixed positions
 * and shows them by group, or hands the container array to BackgroundAnimator for an animated
 * move. Show and hide act on whichever container sits at the center X, and Bounce hides overlay
 * components before asking the animator for a bounce. UpdateForHighContrast reads the image array,
 * so it relies on an earlier UpdateBackground call.
 */
using System;
using System.Text;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.UIComponents;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.Tv.App.CoBA.Aodview.NUI;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    public class Background : Singleton<Background>
    {
        /// <summary>
        /// Holds the four panels indexed by BackgroundType and is passed by ref to
        /// BackgroundAnimator for animations.
        /// </summary>
        View[] backgroundContainer = null;
        ImageView[] backgroundImages = null;

        /// <summary>
        /// Indexes both arrays; Reserve is the fourth panel, parked off-screen at X -1080 by
        /// SetDefaultPosition.
        /// </summary>
        private enum BackgroundType
        {
            Left,
            Center,
            Right,
            Reserve
        }

        /// <summary>
        /// Matches on X 134, the Center default, so it finds whichever panel occupies the center
        /// slot rather than a fixed index; it does nothing before the first UpdateBackground.
        /// </summary>
        internal void ShowCurrentBackground()
        {
            if (backgroundContainer != null)
            {
                foreach (View view in backgroundContainer)
                {
                    if (view.Position2D.X == 134)
                    {
                        view.Show();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the first panel found at the center X of 134, with the same matching as
        /// ShowCurrentBackground.
        /// </summary>
        internal void HideCurrentBackground()
        {
            if (backgroundContainer != null)
            {
                foreach (View view in backgroundContainer)
                {
                    if (view.Position2D.X == 134)
                    {
                        view.Hide();
                        break;
                    }
                }
            }
        }

        internal void UpdateBackground(View parentView, Tile currentTile, Tile previousTile, ViewController.FocusMoveDirection direction)
        {
            if (parentView == null || currentTile == null)
            {
                FSLogger.Error("param is null");
                return;
            }

            // The group position decides the side panels: with currentGroup 0 the left panel is
            // hidden, and with currentGroup equal to totalGroup minus 1 the right one is hidden.
            ViewController viewController = Singleton.Resolve<ViewController>();

            int currentGroup, totalGroup;
            viewController.GetGroupPosition(currentTile, out currentGroup, out totalGroup);
            FSLogger.Debug(string.Format("currentGroup: {0}, totalGroup: {1}", currentGroup, totalGroup));

            // Created only once, so later calls reuse the same four views under the parent given
            // on the first call.
            if (backgroundContainer == null)
            {
                backgroundContainer = new View[4];
                for (int i = 0; i < 4; i++)
                {
                    backgroundContainer[i] = new View();
                    backgroundContainer[i].Size2D = new Size2D(812, 1920);
                    parentView.Add(backgroundContainer[i]);
                }
                SetDefaultPosition();
            }

            if (backgroundImages == null)
            {
                // create view for background
                backgroundImages = new ImageView[4];
                for (int i = 0; i < 4; i++)
                {
                    backgroundImages[i] = new ImageView();
                    backgroundImages[i].Size2D = new Size2D(812, 1920);
                    backgroundImages[i].SetImage(GUIPath.Convert(GUIDef.PREVIEW_BG_IMAGE));
                    // Each image goes into the container with the same index, so it moves with its
                    // panel.
                    backgroundContainer[i].Add(backgroundImages[i]);
                }
            }


            // With no move direction, the layout snaps back to the defaults without animation.
            if (direction == ViewController.FocusMoveDirection.None)
            {
                SetDefaultPosition();

                // Left
                if(currentGroup == 0)
                    backgroundContainer[(int)BackgroundType.Left].Hide();
                else
                {
                    // Raising left, then right, then center puts the center panel above both side
                    // panels.
                    backgroundContainer[(int)BackgroundType.Left].RaiseToTop();
                    backgroundContainer[(int)BackgroundType.Left].Show();
                }
                // Right
                if (currentGroup == (totalGroup - 1))
                    backgroundContainer[(int)BackgroundType.Right].Hide();
                else
                {
                    backgroundContainer[(int)BackgroundType.Right].RaiseToTop();
                    backgroundContainer[(int)BackgroundType.Right].Show();
                }
                // Center
                backgroundContainer[(int)BackgroundType.Center].RaiseToTop();
                backgroundContainer[(int)BackgroundType.Center].Show();
            }
            else
            {
                // Any other direction is animated, with the group position and the shared
                // container array passed to BackgroundAnimator.
                Singleton<BackgroundAnimator>.GetInstance().Play(currentTile, previousTile, currentGroup, totalGroup, ref backgroundContainer, direction);
            }
        }

        private void SetDefaultPosition()
        {
            // Each panel is 812 wide, so the defaults tile edge to edge: left covers -678 to 134,
            // center 134 to 946, and right 946 to 1758.
            for (int i = 0; i < 4; ++i)
            {
                switch ((BackgroundType)i)
                {
                    case BackgroundType.Left:
                        backgroundContainer[i].Position2D = new Position2D(-678, 0);
                        break;
                    case BackgroundType.Center:
                        backgroundContainer[i].Position2D = new Position2D(134, 0);
                        break;
                    case BackgroundType.Right:
                        backgroundContainer[i].Position2D = new Position2D(946, 0);
                        break;
                    default:
                        backgroundContainer[i].Position2D = new Position2D(-1080, 0);
                        break;
                }
            }
        }

        internal void Bounce(Tile focusTile, string direction)
        {
            if (focusTile == null || string.IsNullOrEmpty(direction))
            {
                FSLogger.Error("params is null");
            }

            // A bounce is skipped while a background animation is still playing, so requests do
            // not overlap.
            if (Singleton<BackgroundAnimator>.GetInstance().IsPlaying())
            {
                FSLogger.Debug("BackgroundAnimator is playing");
                return;
            }

            FSLogger.Debug("direction: " + direction);

            // The indicator, previews, titles and dim layer are hidden before the bounce plays.
            Singleton<Indicator>.GetInstance().Hide();
            Singleton<Preview>.GetInstance().HideAll();
            Singleton<Titles>.GetInstance().Hide();
            Singleton<PreviewDim>.GetInstance().Hide();

            Singleton<BackgroundAnimator>.GetInstance().Play(focusTile, ref backgroundContainer, direction);
        }
        
        /// <summary>
        /// Loads GUIDef.PREVIEW_BG_IMAGE through GUIPath.Convert again for every image, exactly as
        /// at creation.
        /// </summary>
        internal void UpdateForHighContrast()
        {
            FSLogger.Debug(string.Format("backgroundImages.Length: {0}", backgroundImages.Length));

            for (int i = 0; i < backgroundImages.Length; i++)
            {
                backgroundImages[i].SetImage(GUIPath.Convert(GUIDef.PREVIEW_BG_IMAGE));
                FSLogger.Debug(string.Format("backgroundImages[{0}] updated", i));
            }
        }
    }
}

/*
 * Keeps six arrow images over the preview list: left and right for moving between groups, up and
 * down for moving between items, and a larger focus image for the vertical direction just moved.
 * UpdateIndicators works out from the view controller's group position and the list's focused item
 * which arrows apply, stores that in the show flags, creates any missing image on the given
 * parent, then either shows them for an Up or Down move or hides all six for any other direction.
 * Show applies the stored flags, Hide and HideFocusIndicator only hide, Destroy disposes all six,
 * and UpdateForHighContrast reloads the images that exist.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    /// <summary>
    /// Show indicator on PreviewList 
    /// </summary>
    public class Indicator : Singleton<Indicator>
    {
        private ImageView leftIndicator = null;
        private ImageView rightIndicator = null;
        /// <summary>
        /// Set by UpdateIndicators and read by Show; they start false, and Show does nothing for an
        /// arrow whose image has not been created yet.
        /// </summary>
        private bool showLeftIndicator = false;
        private bool showRightIndicator = false;
        private ImageView upIndicator = null;
        private ImageView downIndicator = null;
        /// <summary>
        /// Larger images shown only for the direction of the last Up or Down move, at most one at a
        /// time.
        /// </summary>
        private ImageView focusUpIndicator = null;
        private ImageView focusDownIndicator = null;
        private bool showUpIndicator = false;
        private bool showDownIndicator = false;


        /// <summary>
        /// Passes each image field by ref to DisposeAndErase; UpdateIndicators creates a new image
        /// for any field that is null.
        /// </summary>
        public void Destroy()
        {
            NUI.EraseUtil.DisposeAndErase(ref leftIndicator);
            NUI.EraseUtil.DisposeAndErase(ref rightIndicator);
            NUI.EraseUtil.DisposeAndErase(ref upIndicator);
            NUI.EraseUtil.DisposeAndErase(ref downIndicator);
            NUI.EraseUtil.DisposeAndErase(ref focusUpIndicator);
            NUI.EraseUtil.DisposeAndErase(ref focusDownIndicator);
        }

        internal void UpdateIndicators(View parentView, NUI.Tile currentTile, LinearView previewList, Tv.App.CoBA.Aodview.NUI.ViewController.FocusMoveDirection direction)
        {
            // Group
            Tv.App.CoBA.Aodview.NUI.Singleton.Resolve<Tv.App.CoBA.Aodview.NUI.ViewController>().GetGroupPosition(currentTile, out int currentGroup, out int totalGroup);
            FSLogger.Debug($"currentGroup: {currentGroup}, totalGroup: {totalGroup}");

            // Left shows unless on the first group and right unless on the last: with totalGroup
            // 4, group 0 gives right only, group 3 left only, groups 1 and 2 both, and with a
            // single group neither shows.
            if (currentGroup == 0)
            {
                showLeftIndicator = false;
            }
            else
            {
                showLeftIndicator = true;
            }

            if (currentGroup == totalGroup - 1)
            {
                showRightIndicator = false;
            }
            else
            {
                showRightIndicator = true;
            }

            // Item
            int itemCount = previewList.GetItemCount(0);
            FSLogger.Debug($"Count: {itemCount}");

            // With at most one item this hides the up, down and both focus images straight away;
            // the up and down flags are still recomputed below from the focused index.
            if (itemCount <= 1)
            {
                showUpIndicator = false;
                showDownIndicator = false;

                focusUpIndicator?.Hide();
                focusDownIndicator?.Hide();
                upIndicator?.Hide();
                downIndicator?.Hide();
            }

            // 위 아래 인디케이터
            previewList.GetFocusItemIndex(out int groupIndex, out int itemIndex);
            FSLogger.Debug($"itemIndex: {itemIndex}");

            // Up shows for any item after the first and down for any item but the last: with 3
            // items, index 0 gives down only, index 1 both, index 2 up only.
            showUpIndicator = false;
            if (itemIndex > 0)
            {
                showUpIndicator = true;
            }

            showDownIndicator = true;
            if (itemIndex == itemCount - 1)
            {
                showDownIndicator = false;
            }

            // left focus //////////////////////////////////////////////////
            UpdateLeftIndicator(parentView);

            // right foucs /////////////////////////////////////////////////
            UpdateRightIndicator(parentView);

            // Up //////////////////////////////////////////////////////////
            UpdateUpIndicator(parentView);

            // Down ////////////////////////////////////////////////////////
            UpdateDownIndicator(parentView);

            // Focus Up ////////////////////////////////////////////////////
            UpdateFocusUpIndicator(parentView);

            // Focus Down  /////////////////////////////////////////////////
            UpdateFocusDownIndicator(parentView);

            // All six images exist by now; only a vertical move shows the arrows and the matching
            // focus image, while any other direction hides all six.
            switch (direction)
            {
                case NUI.ViewController.FocusMoveDirection.Up:
                case NUI.ViewController.FocusMoveDirection.Down:
                    Show();
                    ShowFocusIndicator(direction);
                    break;
                default:
                    Hide();
                    break;
            }
        }

        private void ShowFocusIndicator(NUI.ViewController.FocusMoveDirection direction)
        {
            // Hiding both first leaves at most one focus image visible; RaiseToTop puts the chosen
            // one above its siblings in the parent.
            HideFocusIndicator();

            switch (direction)
            {
                case NUI.ViewController.FocusMoveDirection.Up:
                    focusUpIndicator?.RaiseToTop();
                    focusUpIndicator?.Show();
                    break;
                case NUI.ViewController.FocusMoveDirection.Down:
                    focusDownIndicator?.RaiseToTop();
                    focusDownIndicator?.Show();
                    break;
            }
        }


        /// <summary>
        /// Applies the stored flags to the four arrows without recomputing them and leaves the
        /// focus images as they are.
        /// </summary>
        internal void Show()
        {
            FSLogger.Debug($"showUpIndicator: {showUpIndicator}");
            // Up
            if (showUpIndicator)
            {
                upIndicator?.RaiseToTop();
                upIndicator?.Show();
            }
            else
            {
                upIndicator?.Hide();
            }

            FSLogger.Debug($"showDownIndicator: {showDownIndicator}");
            // Down
            if (showDownIndicator)
            {
                downIndicator?.RaiseToTop();
                downIndicator?.Show();
            }
            else
            {
                downIndicator?.Hide();
            }

            // Left
            FSLogger.Debug($"showLeftIndicator: {showLeftIndicator}");
            if (showLeftIndicator)
            {
                leftIndicator?.RaiseToTop();
                leftIndicator?.Show();
            }
            else
            {
                leftIndicator?.Hide();
            }

            // Right
            FSLogger.Debug($"showRightIndicator: {showRightIndicator}");
            if (showRightIndicator)
            {
                rightIndicator?.RaiseToTop();
                rightIndicator?.Show();
            }
            else
            {
                rightIndicator?.Hide();
            }
        }

        /// <summary>
        /// Hides all six images but keeps them and the flags, so a later Show restores the arrows
        /// as last computed.
        /// </summary>
        internal void Hide()
        {
            leftIndicator?.Hide();
            rightIndicator?.Hide();
            upIndicator?.Hide();
            downIndicator?.Hide();
            focusUpIndicator?.Hide();
            focusDownIndicator?.Hide();
        }

        /// <summary>
        /// Each Update*Indicator method creates its image only once, at a fixed size and position,
        /// and adds it to the parentView passed on that first call; later calls leave it unchanged
        /// even if the parent differs.
        /// </summary>
        private void UpdateLeftIndicator(View parentView)
        {
            if (leftIndicator == null)
            {
                leftIndicator = new ImageView();
                leftIndicator.Size2D = new Size2D(34, 34);
                leftIndicator.Position2D = new Position2D(136, 943);
                leftIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.LEFT_INDICATOR));
                parentView.Add(leftIndicator);
            }
        }

        private void UpdateRightIndicator(View parentView)
        {
            if (rightIndicator == null)
            {
                rightIndicator = new ImageView();
                rightIndicator.Size2D = new Size2D(34, 34);
                rightIndicator.Position2D = new Position2D(910, 943);
                rightIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.RIGHT_INDICATOR));
                parentView.Add(rightIndicator);
            }
        }

        private void UpdateFocusDownIndicator(View parentView)
        {
            if (focusDownIndicator == null)
            {
                focusDownIndicator = new ImageView();
                // The 240 by 210 focus images at x 420 share the centre line x 540 with the 100 by
                // 60 arrows at x 490 (420 + 120 and 490 + 50).
                focusDownIndicator.Size2D = new Size2D(240, 210);
                focusDownIndicator.Position2D = new Position2D(420, 1418);
                focusDownIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.FOCUS_DOWN_INDICATOR));
                parentView.Add(focusDownIndicator);
            }
        }

        private void UpdateFocusUpIndicator(View parentView)
        {
            if (focusUpIndicator == null)
            {
                focusUpIndicator = new ImageView();
                focusUpIndicator.Size2D = new Size2D(240, 210);
                focusUpIndicator.Position2D = new Position2D(420, 284);
                focusUpIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.FOCUS_UP_INDICATOR));
                parentView.Add(focusUpIndicator);
            }
        }

        private void UpdateUpIndicator(View parentView)
        {
            // Only logs the flag; creation does not depend on it, and visibility is applied later
            // by Show.
            FSLogger.Debug($"showUpIndicator: {showUpIndicator}");
            if (upIndicator == null)
            {
                upIndicator = new ImageView();
                upIndicator.Size2D = new Size2D(100, 60);
                upIndicator.Position2D = new Position2D(490, 394);
                upIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.UP_INDICATOR));
                parentView.Add(upIndicator);
            }
        }

        /// <summary>
        /// Hides only the two focus images, leaving the arrows and flags untouched.
        /// </summary>
        internal void HideFocusIndicator()
        {
            focusUpIndicator?.Hide();
            focusDownIndicator?.Hide();
        }

        private void UpdateDownIndicator(View parentView)
        {
            FSLogger.Debug($"showDownIndicator: {showDownIndicator}");
            if (downIndicator == null)
            {
                downIndicator = new ImageView();
                downIndicator.Size2D = new Size2D(100, 60);
                downIndicator.Position2D = new Position2D(490, 1458);
                downIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.DOWN_INDICATOR));
                parentView.Add(downIndicator);
            }
        }

        /// <summary>
        /// Reloads each existing image through GUIPath.Convert so it takes the path Convert returns
        /// now; images not yet created are skipped and get the current path when UpdateIndicators
        /// creates them.
        /// </summary>
        internal void UpdateForHighContrast()
        {
            FSLogger.Info("UpdateForHighContrast");

            // Each handle is tested through NUI's implicit bool conversion, which is false for a
            // null or empty handle.
            if (leftIndicator)
            {
                leftIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.LEFT_INDICATOR));
                FSLogger.Debug("leftIndicator updated");
            }
            if (rightIndicator)
            {
                rightIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.RIGHT_INDICATOR));
                FSLogger.Debug("rightIndicator updated");
            }
            if (upIndicator)
            {
                upIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.UP_INDICATOR));
                FSLogger.Debug("upIndicator updated");
            }
            if (downIndicator)
            {
                downIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.DOWN_INDICATOR));
                FSLogger.Debug("downIndicator updated");
            }
            if (focusUpIndicator)
            {
                focusUpIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.FOCUS_UP_INDICATOR));
                FSLogger.Debug("focusUpIndicator updated");
            }
            if (focusDownIndicator)
            {
                focusDownIndicator.SetImage(NUI.GUIPath.Convert(NUI.GUIDef.FOCUS_DOWN_INDICATOR));
                FSLogger.Debug("focusDownIndicator updated");
            }
        }
    }
}

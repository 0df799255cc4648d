/*
 * Shows a title and subtitle for the focused tile, as two text labels shared through a singleton.
 * The labels are created on the first Update that has a parent view and are attached to that view.
 * Each Update sets the label texts and places the subtitle under the title's measured height. It
 * then hides or shows both labels depending on the direction in which focus moved.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.CoBA.Aodview.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    public class Titles : Singleton<Titles>
    {
        private TextLabel titleText = null;
        private TextLabel subtitleText = null;

        /// <summary>
        /// Disposes both labels. Any later Update creates new labels if the fields are null.
        /// </summary>
        public void Destroy()
        {
            EraseUtil.DisposeAndErase(ref titleText);
            EraseUtil.DisposeAndErase(ref subtitleText);
        }

        /// <summary>
        /// A null focusedElement gives null text for both labels. The title has to be updated
        /// first, because its wrapped height positions the subtitle.
        /// </summary>
        internal void Update(View parentView, TileElement focusedElement, ViewController.FocusMoveDirection direction)
        {
            int titleHeight = UpdateTitle(parentView, focusedElement?.Title);
            UpdateSubtitle(titleHeight, parentView, focusedElement?.Subtitle);
            FSLogger.Debug($"direction: {direction}");

            // Horizontal moves, or no move, hide the titles even though UpdateTitle and
            // UpdateSubtitle have just shown them. Any other direction keeps them visible.
            switch (direction)
            {
                case ViewController.FocusMoveDirection.Right:
                case ViewController.FocusMoveDirection.Left:
                case ViewController.FocusMoveDirection.None:
                    Hide();
                    break;

                default:
                    Show();
                    break;
            }
        }

        internal void Show()
        {
            FSLogger.Debug("Show");
            titleText?.Show();
            subtitleText?.Show();
        }

        internal void Hide()
        {
            FSLogger.Debug("Hide");
            titleText?.Hide();
            subtitleText?.Hide();
        }

        /// <summary>
        /// Returns the title's rendered height at its fixed 468-pixel width, or 0 when there is no
        /// parent view.
        /// </summary>
        private int UpdateTitle(View parentView, string title)
        {
            if (parentView == null)
            {
                FSLogger.Debug("parentView == null");
                titleText?.Hide();
                return 0;
            }

            FSLogger.Debug("title : " + title);
            // The label is built and added to a parent only once. Later calls with another
            // parentView still update this same label, which stays in its first parent.
            if (titleText == null)
            {
                titleText = new TextLabel();
                titleText.PositionUsesPivotPoint = true;
                titleText.ParentOrigin = ParentOrigin.TopLeft;
                titleText.PivotPoint = PivotPoint.TopLeft;
                titleText.Position2D = new Position2D(306, 1558);
                titleText.SizeWidth = 468;
                titleText.MultiLine = true;
                titleText.LineSpacing = 6f;
                titleText.FontFamily = "QuavilorOneUI_700";
                titleText.PixelSize = 36;
                titleText.TextColor = Utility.Hex2Color(0x7b7282, 0.8f);
                titleText.ShadowColor = Utility.Hex2Color(0x1c1919, 1f);
                titleText.ShadowOffset = new Vector2(0, 1);
                titleText.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                titleText.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                parentView.Add(titleText);
            }
            // The label is raised to the top so that views added to the parent after it do not
            // cover the text.
            titleText.Text = title;
            titleText.RaiseToTop();
            titleText.Show();
            // The height grows with the number of wrapped lines, and UpdateSubtitle uses it to
            // decide where the subtitle goes.
            return (int)titleText.GetHeightForWidth(titleText.SizeWidth);
        }

        /// <summary>
        /// Positions and fills the subtitle label, creating it on first use. Its font size and
        /// opacity are smaller than the title's.
        /// </summary>
        private void UpdateSubtitle(int titleHeight, View parentView, string subtitle)
        {
            if (parentView == null)
            {
                FSLogger.Debug("parentView == null");
                subtitleText?.Hide();
                return;
            }

            FSLogger.Debug($"subtitle : {subtitle}, titleHeight: {titleHeight}");
            if (subtitleText == null)
            {
                subtitleText = new TextLabel();
                subtitleText.PositionUsesPivotPoint = true;
                subtitleText.ParentOrigin = ParentOrigin.TopLeft;
                subtitleText.PivotPoint = PivotPoint.TopLeft;
                subtitleText.Position2D = new Position2D(306, 1558 + 52);
                subtitleText.SizeWidth = 468;
                subtitleText.MultiLine = true;
                subtitleText.LineSpacing = 6f;
                subtitleText.FontFamily = "QuavilorOneUI_700";
                subtitleText.PixelSize = 28;
                subtitleText.TextColor = Utility.Hex2Color(0x7b7282, 0.6f);
                subtitleText.ShadowColor = Utility.Hex2Color(0x1c1919, 1f);
                subtitleText.ShadowOffset = new Vector2(0, 1);
                subtitleText.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                subtitleText.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                parentView.Add(subtitleText);
            }

            // A height above 46 means the title needs more than the default slot. The subtitle
            // then goes 6 pixels below the title's bottom; for example, a height of 84 places it
            // at y = 1558 + 84 + 6 = 1648. Otherwise it stays at the fixed y = 1610.
            if (titleHeight > 46)
            {
                subtitleText.Position2D = new Position2D(306, 1558 + titleHeight + 6);
            }
            else
            {
                subtitleText.Position2D = new Position2D(306, 1558 + 52);
            }

            subtitleText.Text = subtitle;
            subtitleText.RaiseToTop();
            subtitleText.Show();
        }
    }
}

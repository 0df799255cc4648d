/*
 * Keeps one dim overlay over the preview area, tinted according to the focused element's
 * FocusedIconOpacity. UpdateDim creates the view under the given parent if needed, sets its
 * colour, then hides it for horizontal moves and raises and shows it for any other direction.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Aodview.NUI.ViewController;
using Tizen.Tv.App.CoBA.Aodview.NUI;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    public class PreviewDim : Singleton<PreviewDim>
    {
        private ImageView dimImage = null;

        internal void UpdateDim(View parentView, TileElement focusedElement, FocusMoveDirection direction)
        {
            // A null parent or element leaves the overlay untouched and only logs an error.
            if (parentView != null && focusedElement != null)
            {
                FSLogger.Debug($"focusedElement.FocusedIconOpacity: {focusedElement.FocusedIconOpacity}");
                // Created once, with the same 1080 × 1920 size and 0.49 scale as the Preview
                // images; a different parent passed later is not used.
                if (dimImage == null)
                {
                    dimImage = new ImageView();
                    dimImage.Size2D = new Size2D(1080, 1920);
                    dimImage.PivotPoint = PivotPoint.Center;
                    dimImage.Position2D = new Position2D(0, 0);
                    dimImage.Scale = new Vector3(0.49f, 0.49f, 1f);

                    parentView.Add(dimImage);
                }
                // An opacity of exactly 0 is replaced by 0.1, so the tint never disappears; any
                // other value, such as 0.4, is used as given.
                if(focusedElement.FocusedIconOpacity == 0.0f)
                {
                    dimImage.BackgroundColor = Utility.Hex2Color(0x463B54u, 0.1f);
                }
                else
                {
                    dimImage.BackgroundColor = Utility.Hex2Color(0x463B54u, focusedElement.FocusedIconOpacity);

                }

                switch (direction)
                {
                    case FocusMoveDirection.Left:
                    case FocusMoveDirection.Right:
                        dimImage.Hide();
                        break;
                    default:
                        Show();
                        break;
                }
            }
            else
            {
                FSLogger.Error("parentView == null || focusedElement == null");
            }
        }
        internal void Show()
        {
            // RaiseToTop places the overlay above its siblings before it is made visible.
            dimImage?.RaiseToTop();
            dimImage?.Show();
        }
        internal void Hide()
        {
            dimImage?.Hide();
        }
    }
}

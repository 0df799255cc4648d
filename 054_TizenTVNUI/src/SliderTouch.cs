/*
 * Turns input into slider changes. A touch-down on the background track jumps the value to the
 * touched point, and pan results computed elsewhere are forwarded to PanGestureEvent subscribers.
 * ChangeValueByTouch uses the same length and rounding as CalculateCurrentValue, so a touched
 * offset and a dragged one yield the same value.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    public partial class Slider
    {
        /// <summary>
        /// Raises PanGestureEvent; with no subscribers the null-conditional call does nothing.
        /// </summary>
        private void OnPanGestureEvent(object sender, PanGestureEventArgs e)
        {
            TNLog.I("on pan gesture move event");
            panGestureEventHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Registered on bgTrack only, and acts only on the first point's Down state. Returning
        /// false leaves the touch unconsumed.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            PointStateType state = e.Touch.GetState(0);
            if (state == PointStateType.Down)
            {
                Vector2 siteVec2 = e.Touch.GetLocalPosition(0);
                ChangeValueByTouch(siteVec2);
            }
            return false;
        }

        /// <summary>
        /// Maps a point local to bgTrack onto the value and moves the thumb, slided track and
        /// tooltip to it, but raises no event. A 1000-wide slider with 60-wide indicators and space
        /// 20 leaves 840 of track. A touch at x 210 on a 0 to 100 slider gives 210/840×100 + 0.5 =
        /// 25.5, truncated to 25, and moves the tooltip to x 230. Vertically the offset is measured
        /// up from the bottom, so y 630 on an 840-high track is also 210. The offset is not clamped
        /// here.
        /// </summary>
        private void ChangeValueByTouch(Vector2 pos)
        {
            DirectionType curDirection = CurrentDirection();
            float spaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            Size2D indicatorSize = CurrentIndicatorSize();
            TNLog.I("pos.X = " + pos.X + ", pos.Y = " + pos.Y + ", direction = " + curDirection.ToString());
            if (curDirection == DirectionType.Horizontal)
            {
                float thumbWidth = thumbImage.Size2D.Width / 2f;
                currentSlidedOffset = pos.X;
                thumbImage.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator - thumbWidth;
                slidedTrack.SizeWidth = (int)currentSlidedOffset;
                float slidedTrackWidth = Size2D.Width - indicatorSize.Width * 2 - spaceBetweenTrackAndIndicator * 2;
                curValue = (int)(((currentSlidedOffset / slidedTrackWidth) * ((int)maxValue - (int)minValue)) + 0.5f + (int)minValue);

                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled == false)
                    {
                        tooltip.Text = curValue.ToString();
                    }
                    else
                    {
                        if (tooltipText != null)
                        {
                            tooltip.Text = tooltipText;
                        }
                        else
                        {
                            tooltip.Text = string.Empty;
                        }
                    }

                    tooltip.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator;
                }
            }
            else
            {
                float thumbHeight = thumbImage.Size2D.Height / 2f;
                float slidedTrackHeight = Size2D.Height - indicatorSize.Height * 2 - spaceBetweenTrackAndIndicator * 2;
                currentSlidedOffset = slidedTrackHeight - pos.Y;
                thumbImage.PositionY = -(currentSlidedOffset - thumbHeight + spaceBetweenTrackAndIndicator);
                slidedTrack.SizeHeight = (int)currentSlidedOffset;
                curValue = (int)(((currentSlidedOffset / slidedTrackHeight) * ((int)maxValue - (int)minValue)) + 0.5f + (int)minValue);

                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled == false)
                    {
                        tooltip.Text = curValue.ToString();
                    }
                    else
                    {
                        if (tooltipText != null)
                        {
                            tooltip.Text = tooltipText;
                        }
                        else
                        {
                            tooltip.Text = string.Empty;
                        }
                    }
                    tooltip.PositionY = -(currentSlidedOffset + spaceBetweenTrackAndIndicator);
                }
            }
        }
    }
}

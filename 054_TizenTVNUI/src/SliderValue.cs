/*
 * Converts the slider's value into geometry and back. UpdateValue maps the current and loading
 * values onto the usable track length and places the slided track, loading track, thumb and
 * tooltip. CalculateCurrentValue works the other way during a drag, turning an accumulated pixel
 * offset into a clamped value and moving the same views. Both measure the usable length as the
 * slider size minus two indicator boxes minus twice the track-to-indicator space, and both keep
 * currentSlidedOffset in step with the drawn thumb.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    public partial class Slider
    {
        /// <summary>
        /// Returns without change unless current, minimum and maximum are all set, minimum is below
        /// maximum, and the current value is in range. The loading value defaults to 0 when unset.
        /// If it falls outside the range, only the loading track is skipped; everything else still
        /// updates. With range 10 to 100 and no loading value, 0 is out of range and the loading
        /// track keeps its old length.
        /// </summary>
        private void UpdateValue()
        {
            TNLog.D("update value");
            if (curValue == null || minValue == null || maxValue == null)
            {
                TNLog.E("Error! value is null.");
                return;
            }
            int intCurVal = (int)curValue;
            int intMinVal = (int)minValue;
            int intMaxVal = (int)maxValue;
            int intLoadingVal = 0;
            if (loadingValue != null)
            {
                intLoadingVal = (int)loadingValue;
            }
            TNLog.D("maxVal = " + intMaxVal + ", minVal = " + intMinVal);
            TNLog.D("curVal = " + intCurVal + ", loadingVal = " + intLoadingVal);
            if (intMinVal >= intMaxVal)
            {
                TNLog.E("Error! min/max value is wrong.");
                return;
            }
            if (intCurVal < intMinVal || intCurVal > intMaxVal)
            {
                TNLog.E("Error! current value is wrong.");
                return;
            }

            if (sliderAttrs == null)
            {
                TNLog.D("slider attributes is null.");
                return;
            }

            bool enableLoading = false;
            if (intLoadingVal < intMinVal || intLoadingVal > intMaxVal)
            {
                TNLog.E("Error! loading value is wrong.");
            }
            else
            {
                enableLoading = true;
            }

            Size2D indicatorSize = CurrentIndicatorSize();
            Size2D thumbSize = CurrentThumbSize();
            float spaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            float spaceBetweenThumbAndTooltip = CurrentSpaceBetweenThumbAndTooltip();
            float curTrackThick = CurrentTrackThick();
            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                // The usable length here is 1000 − 2×60 − 2×20 = 840. Endpoints map exactly and
                // values in between round to whole pixels: 25 on 0 to 100 gives 0.25 × 840 + 0.5 =
                // 210.5, truncated to 210.
                float slideTrackWidth = Size2D.Width - indicatorSize.Width * 2 - spaceBetweenTrackAndIndicator * 2;
                float preciseCurVal;
                if (intCurVal == intMinVal)
                {
                    preciseCurVal = 0;
                }
                else if (intCurVal == intMaxVal)
                {
                    preciseCurVal = slideTrackWidth;
                }
                else
                {
                    //(p-min)/(max-min) = (s-0)/(Size-0)
                    //p: current input value, min: min value, max: max value, s: current slide track width, Size: the width of slide track.
                    //==> s = Math.Abs((p-min)/(max-min))*Size
                    float ratio = Math.Abs((float)(intCurVal - intMinVal) / (float)(intMaxVal - intMinVal));
                    preciseCurVal = (int)((ratio * slideTrackWidth) + 0.5f);
                }
                // Keeps the drag offset equal to the drawn position.
                currentSlidedOffset = preciseCurVal;
                if (slidedTrack != null)
                {
                    TNLog.D("slidedTrack, width = " + preciseCurVal + ", height = " + curTrackThick);
                    slidedTrack.Size2D = new Size2D((int)preciseCurVal, (int)curTrackThick);
                }
                if (thumbImage != null)
                {
                    // Subtracting half the thumb width centres the thumb on the end of the slided
                    // track; a 40-wide thumb at offset 210 with space 20 is placed at x 210.
                    thumbImage.Position = new Position(preciseCurVal - (thumbSize.Width / 2f) + spaceBetweenTrackAndIndicator, 0, 0);
                }
                // The tooltip shows the value; with customised text enabled it shows the stored
                // TooltipText, or nothing when none is stored.
                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled == false)
                    {
                        tooltip.Text = intCurVal.ToString();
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

                    TooltipPosition curTooltipVal = CurrentTooltipPosition();
                    float curTooltipWidth = tooltip.SizeWidth;
                    float curTooltipHeight = tooltip.SizeHeight;
                    TNLog.D("tooltipWidth = " + curTooltipWidth + ", tooltipHeight = " + curTooltipHeight);
                    // The centre-pivoted tooltip sits over the thumb's centre, x 230 in the
                    // example. Bottom places it below; Top, Left and Right place it above. It
                    // clears half its own height, the thumb-tooltip gap and half the thumb: a
                    // 50-high tooltip, gap 10 and 40-high thumb give y −55. The tooltip's size is
                    // read as it stands at this moment.
                    float posX = preciseCurVal + spaceBetweenTrackAndIndicator;
                    float posY = 0;
                    if (curTooltipVal == TooltipPosition.Bottom)
                    {
                        posY = (curTooltipHeight / 2) + spaceBetweenThumbAndTooltip + (thumbSize.Height / 2f);
                    }
                    else
                    {
                        posY = -(curTooltipHeight / 2) - spaceBetweenThumbAndTooltip - (thumbSize.Height / 2f);
                    }
                    tooltip.Position = new Position((int)posX, (int)posY, 0);
                }
                // The loading track uses the same mapping; a loading value of 50 on 0 to 100 gives
                // 420 pixels in the example.
                if (enableLoading == true)
                {
                    // Just calculate the precise value of enable loading bar depends on the width of track.
                    float preciseLoadingVal;
                    if (intLoadingVal == intMinVal)
                    {
                        preciseLoadingVal = 0;
                    }
                    else if (intLoadingVal == intMaxVal)
                    {
                        preciseLoadingVal = slideTrackWidth;
                    }
                    else
                    {
                        //(p-min)/(max-min) = (s-0)/(Size-0)
                        //p: current input value, min: min value, max: max value, s: current slide track width, Size: the width of slide track.
                        //==> s = Math.Abs((p-min)/(max-min))*Size
                        float ratio = Math.Abs((float)(intLoadingVal - intMinVal) / (float)(intMaxVal - intMinVal));
                        preciseLoadingVal = (int)((ratio * slideTrackWidth) + 0.5f);
                    }
                    if (loadingTrack != null)
                    {
                        loadingTrack.Size2D = new Size2D((int)preciseLoadingVal, (int)curTrackThick);
                    }
                }
            }
            else if (curDirection == DirectionType.Vertical)
            {
                // calculate the precise value of current bar depends on the height of track.
                float slideTrackHeight = Size2D.Height - indicatorSize.Height * 2 - spaceBetweenTrackAndIndicator * 2;
                // Vertical mode measures along the height and grows upward, so y positions are
                // negated. At offset 210 with space 20, a 40-high thumb gets y −210, which centres
                // it on the slided track's end 230 above the track root's bottom.
                float preciseCurVal;
                if (intCurVal == intMinVal)
                {
                    preciseCurVal = 0;
                }
                else if (intCurVal == intMaxVal)
                {
                    preciseCurVal = slideTrackHeight;
                }
                else
                {
                    //(p-min)/(max-min) = (s-0)/(Size-0)
                    //p: current input value, min: min value, max: max value, s: current slide track height, Size: the height of slide track.
                    //==> s = Math.Abs((p-min)/(max-min))*Size
                    float ratio = Math.Abs((float)(intCurVal - intMinVal) / (float)(intMaxVal - intMinVal));
                    preciseCurVal = (int)((ratio * slideTrackHeight) + 0.5f);
                }
                currentSlidedOffset = preciseCurVal;
                if (slidedTrack != null)
                {
                    TNLog.D("slidedTrack, width = " + curTrackThick + ", height = " + preciseCurVal);
                    slidedTrack.Size2D = new Size2D((int)curTrackThick, (int)preciseCurVal);
                }
                if (thumbImage != null)
                {
                    thumbImage.Position = new Position(0, -(preciseCurVal - (thumbSize.Height / 2f) + spaceBetweenTrackAndIndicator), 0);
                }
                if (tooltip != null)
                {
                    if (stateTooltipTextCustomizedEnabled == false)
                    {
                        tooltip.Text = intCurVal.ToString();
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

                    TooltipPosition curTooltipVal = CurrentTooltipPosition();
                    float curTooltipWidth = tooltip.SizeWidth;
                    float curTooltipHeight = tooltip.SizeHeight;
                    TNLog.D("tooltipWidth = " + curTooltipWidth + ", tooltipHeight = " + curTooltipHeight);
                    // The tooltip is level with the slided track's end and goes left for Left,
                    // right otherwise. An 80-wide tooltip, gap 10 and 40-wide thumb give x ±70. In
                    // RTL the side is mirrored, so Right ends up at −70.
                    float posY = -(preciseCurVal + spaceBetweenTrackAndIndicator);
                    float posX = 0;
                    if (curTooltipVal == TooltipPosition.Left)
                    {
                        posX = -(curTooltipWidth / 2) - spaceBetweenThumbAndTooltip - (thumbSize.Width / 2f);
                    }
                    else
                    {
                        posX = (curTooltipWidth / 2) + spaceBetweenThumbAndTooltip + (thumbSize.Width / 2f);
                    }
                    // set position to tooltip which is determined by uiDirection
                    if (uiDirection == UIDirection.RTL)
                    {
                        TNLog.D("uiDirection == UIDirection.RTL, tooltip posX should reverse");
                        posX = -posX; //just reverse!
                    }
                    tooltip.Position = new Position((int)posX, (int)posY, 0);
                }
                if (enableLoading == true)
                {
                    // Just calculate the precise value of enable loading bar depends on the height of track.
                    float preciseLoadingVal;
                    if (intLoadingVal == intMinVal)
                    {
                        preciseLoadingVal = 0;
                    }
                    else if (intLoadingVal == intMaxVal)
                    {
                        preciseLoadingVal = slideTrackHeight;
                    }
                    else
                    {
                        //(p-min)/(max-min) = (s-0)/(Size-0)
                        //p: current input value, min: min value, max: max value, s: current slide track height, Size: the height of slide track.
                        //==> s = Math.Abs((p-min)/(max-min))*Size
                        float ratio = Math.Abs((float)(intLoadingVal - intMinVal) / (float)(intMaxVal - intMinVal));
                        preciseLoadingVal = (int)((ratio * slideTrackHeight) + 0.5f);
                    }
                    if (loadingTrack != null)
                    {
                        loadingTrack.Size2D = new Size2D((int)curTrackThick, (int)preciseLoadingVal);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the drag displacement along the track axis to currentSlidedOffset and converts it
        /// to a value. Offsets below 0 or past the usable length pin thumb, track and value to the
        /// minimum or maximum. The offset keeps its overshoot, so a drag 30 past the end must come
        /// back 30 before the value changes. In range the value rounds to nearest: 840 pixels over
        /// 0 to 100 and offset 220 give 26.19 + 0.5, truncated to 26.
        /// </summary>
        private int CalculateCurrentValue(float offsetX)
        {
            float spaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            Size2D indicatorSize = CurrentIndicatorSize();
            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                currentSlidedOffset += offsetX;
                float slidedTrackWidth = Size2D.Width - indicatorSize.Width * 2 - spaceBetweenTrackAndIndicator * 2;
                float thumbWidth = thumbImage.Size2D.Width / 2f;
                if (currentSlidedOffset < 0)
                {
                    thumbImage.PositionX = spaceBetweenTrackAndIndicator - thumbWidth;
                    slidedTrack.SizeWidth = 0;
                    curValue = minValue;
                }
                else if (currentSlidedOffset > slidedTrackWidth)
                {
                    thumbImage.PositionX = slidedTrackWidth + spaceBetweenTrackAndIndicator - thumbWidth;
                    slidedTrack.SizeWidth = slidedTrackWidth;
                    curValue = maxValue;
                }
                else
                {
                    thumbImage.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator - thumbWidth;
                    slidedTrack.SizeWidth = (int)currentSlidedOffset;
                    curValue = (int)(((currentSlidedOffset / slidedTrackWidth) * ((int)maxValue - (int)minValue)) + 0.5f + (int)minValue);
                }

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
                    // The tooltip follows the thumb: at the track start, at the track end, or over
                    // the unclamped offset.
                    if (currentSlidedOffset < 0)
                    {
                        tooltip.PositionX = spaceBetweenTrackAndIndicator;
                    }
                    else if (currentSlidedOffset > slidedTrackWidth)
                    {
                        tooltip.PositionX = slidedTrackWidth + spaceBetweenTrackAndIndicator;
                    }
                    else
                    {
                        tooltip.PositionX = currentSlidedOffset + spaceBetweenTrackAndIndicator;
                    }
                }
            }
            else
            {
                // Screen y grows downward while the vertical track grows upward, so the
                // displacement is subtracted. A drag 15 pixels up arrives as −15 and lengthens the
                // slided track by 15.
                currentSlidedOffset -= offsetX;
                float slidedTrackHeight = Size2D.Height - indicatorSize.Height * 2 - spaceBetweenTrackAndIndicator * 2;
                float thumbHeight = thumbImage.Size2D.Height / 2f;
                if (currentSlidedOffset < 0)
                {
                    thumbImage.PositionY = -(spaceBetweenTrackAndIndicator - thumbHeight);
                    slidedTrack.SizeHeight = 0;
                    curValue = minValue;
                }
                else if (currentSlidedOffset > slidedTrackHeight)
                {
                    thumbImage.PositionY = -(slidedTrackHeight + spaceBetweenTrackAndIndicator - thumbHeight);
                    slidedTrack.SizeHeight = slidedTrackHeight;
                    curValue = maxValue;
                }
                else
                {
                    thumbImage.PositionY = -(currentSlidedOffset - thumbHeight + spaceBetweenTrackAndIndicator);
                    slidedTrack.SizeHeight = (int)currentSlidedOffset;
                    curValue = (int)(((currentSlidedOffset / slidedTrackHeight) * ((int)maxValue - (int)minValue)) + 0.5f + (int)minValue);
                }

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
                    // Same three cases as the thumb, with y negated because the vertical track
                    // grows upward from its bottom anchor.
                    if (currentSlidedOffset < 0)
                    {
                        tooltip.PositionY = -spaceBetweenTrackAndIndicator;
                    }
                    else if (currentSlidedOffset > slidedTrackHeight)
                    {
                        tooltip.PositionY = -slidedTrackHeight - spaceBetweenTrackAndIndicator;
                    }
                    else
                    {
                        tooltip.PositionY = -currentSlidedOffset - spaceBetweenTrackAndIndicator;
                    }
                }
            }

            return (int)curValue;
        }
    }
}

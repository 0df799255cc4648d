/*
 * Handles the slider's lifetime and its input hooks. Attribute updates are merged into sliderAttrs
 * and every child view is rebuilt from them. Explicit disposal tears the view tree down. Focus
 * changes swap or animate the thumb image, and a pan gesture on the thumb moves the value. The pan
 * detector is attached to thumbImage, so Initialize must create the thumb before
 * InitializePanGestureDetector runs. A pan Started event seeds currentSlidedOffset from the slided
 * track's current length. Each Started or Continuing event then passes its displacement to
 * CalculateCurrentValue, which moves the thumb, track and tooltip and returns the value handed to
 * PanGestureEvent subscribers.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    public partial class Slider
    {
        /// <summary>
        /// Created once in InitializePanGestureDetector and attached to thumbImage only, so drags
        /// that start elsewhere on the slider never reach OnPanGestureDetected. Dispose detaches
        /// and disposes it on explicit disposal.
        /// </summary>
        private PanGestureDetector panGestureDetector;

        /// <summary>
        /// Event handler for pan gesture's direction.
        /// </summary>
        private EventHandler<PanGestureEventArgs> panGestureEventHandler;

        /// <summary>
        /// Representing how far the thumb has been slided since the gesture began.
        /// </summary>
        private float currentSlidedOffset;

        /// <summary>
        /// PanGestureEvent
        /// </summary>
        public event EventHandler<PanGestureEventArgs> PanGestureEvent
        {
            // Subscribers are combined into panGestureEventHandler, which OnPanGestureEvent
            // invokes with the value computed for each Started or Continuing pan event. A
            // touch-down on the track changes the value without raising this event.
            add
            {
                panGestureEventHandler += value;
            }
            remove
            {
                panGestureEventHandler -= value;
            }
        }

        /// <summary>
        /// Passes a typed null so the overload taking Attributes is chosen; a bare null would match
        /// both the Attributes and the string constructor.
        /// </summary>
        private static Slider CreateInstance()
        {
            return new Slider((Attributes)null);
        }

        static Slider()
        {
        }

        /// <summary>
        /// Updates the slider with the given attributes.
        /// </summary>
        /// <param name="attrs">The attributes to apply.</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            // Does nothing unless the argument is a Slider.Attributes. The order matters:
            // UpdateAttributes merges the non-null fields into sliderAttrs, and ApplyComponents
            // re-lays out and restyles every child from that merged state. Only then does
            // UpdateValue size the tracks and place the thumb and tooltip, reading the sizes and
            // direction the first two steps have just applied.
            Attributes sliderAttributes = attrs as Attributes;
            if (sliderAttributes != null)
            {
                TNLog.D("update with attributes");
                UpdateAttributes(sliderAttributes);
                ApplyComponents();
                UpdateValue();
            }
        }

        /// <summary>
        /// Releases the resources of the slider.
        /// </summary>
        /// <param name="type">The dispose type.</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Returns at once when the disposed flag is already set, so a repeated call does no
            // work here.
            if (disposed)
            {
                return;
            }
            // Explicit disposal releases children before their parents. Track children leave
            // trackRootView before it leaves the slider, and the indicator image and text views
            // leave their root views before the roots are removed. Each view field is nulled, so
            // later methods that null-check these fields skip them.
            if (type == DisposeTypes.Explicit)
            {
                // The detector is detached from the thumb while thumbImage still exists; the thumb
                // itself is disposed further down.
                if (thumbImage != null)
                {
                    panGestureDetector.Detach(thumbImage);
                }
                panGestureDetector.Detected -= OnPanGestureDetected;
                panGestureDetector.Dispose();

                // The frame animation is stopped with Cancel and detached before the thumb it
                // drives is disposed.
                if (thumbAni != null)
                {
                    thumbAni.Stop(Animation.EndActions.Cancel);
                    thumbAni.Detach();
                    thumbAni = null;
                }
                if (bgTrack != null)
                {
                    // Removes the touch handler that Initialize added, before the track view is
                    // disposed.
                    bgTrack.TouchEvent -= OnTouchEvent;
                    trackRootView.Remove(bgTrack);
                    bgTrack.Dispose();
                    bgTrack = null;
                }
                if (loadingTrack != null)
                {
                    trackRootView.Remove(loadingTrack);
                    loadingTrack.Dispose();
                    loadingTrack = null;
                }
                if (slidedTrack != null)
                {
                    trackRootView.Remove(slidedTrack);
                    slidedTrack.Dispose();
                    slidedTrack = null;
                }
                if (thumbImage != null)
                {
                    trackRootView.Remove(thumbImage);
                    thumbImage.Dispose();
                    thumbImage = null;
                }
                if (tooltip != null)
                {
                    trackRootView.Remove(tooltip);
                    tooltip.Dispose();
                    tooltip = null;
                }
                if (textTopLeft != null)
                {
                    trackRootView.Remove(textTopLeft);
                    textTopLeft.Dispose();
                    textTopLeft = null;
                }
                if (textTopRight != null)
                {
                    trackRootView.Remove(textTopRight);
                    textTopRight.Dispose();
                    textTopRight = null;
                }
                if (textBottomLeft != null)
                {
                    trackRootView.Remove(textBottomLeft);
                    textBottomLeft.Dispose();
                    textBottomLeft = null;
                }
                if (textBottomRight != null)
                {
                    trackRootView.Remove(textBottomRight);
                    textBottomRight.Dispose();
                    textBottomRight = null;
                }
                if (trackRootView != null)
                {
                    this.Remove(trackRootView);
                    trackRootView.Dispose();
                    trackRootView = null;
                }
                if (lowIndicatorImageView != null)
                {
                    lowIndicatorRootView.Remove(lowIndicatorImageView);
                    lowIndicatorImageView.Dispose();
                    lowIndicatorImageView = null;
                }
                if (lowIndicatorTextView != null)
                {
                    lowIndicatorRootView.Remove(lowIndicatorTextView);
                    lowIndicatorTextView.Dispose();
                    lowIndicatorTextView = null;
                }
                if (lowIndicatorRootView != null)
                {
                    this.Remove(lowIndicatorRootView);
                    lowIndicatorRootView.Dispose();
                    lowIndicatorRootView = null;
                }
                if (highIndicatorImageView != null)
                {
                    highIndicatorRootView.Remove(highIndicatorImageView);
                    highIndicatorImageView.Dispose();
                    highIndicatorImageView = null;
                }
                if (highIndicatorTextView != null)
                {
                    highIndicatorRootView.Remove(highIndicatorTextView);
                    highIndicatorTextView.Dispose();
                    highIndicatorTextView = null;
                }
                if (highIndicatorRootView != null)
                {
                    this.Remove(highIndicatorRootView);
                    highIndicatorRootView.Dispose();
                    highIndicatorRootView = null;
                }

                // Unhooks the three handlers subscribed in Initialize.
                FocusGained -= OnFocusGained;
                FocusLost -= OnFocusLost;
                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Records the parent's UI direction when it changes, and redraws nothing. UpdateValue
        /// reads uiDirection the next time it runs and, for a vertical slider only, mirrors the
        /// tooltip's horizontal offset when the direction is RTL.
        /// </summary>
        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            if (uiDirection == e.ParentUIDirection)
            {
                return;
            }

            uiDirection = e.ParentUIDirection;

            TNLog.D("UIDirection callback, uiDirection = " + uiDirection.ToString());
        }

        /// <summary>
        /// Plays the thumb's focus-in frame animation. Under the Slider_WhiteH_Expand style, a set
        /// thumbImageURL means a static thumb and no animation, and FocusInImageArray wins over the
        /// attribute list. Every other style uses only sliderAttrs.FocusInImagePathList. A null or
        /// empty list plays nothing and leaves the current image. The animation is detached before
        /// its frame list is replaced and attached to the thumb again before Play.
        /// </summary>
        private void PlayFocusGainedAnimation()
        {
            if (sliderAttrs == null || thumbAni == null || thumbImage == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    return;
                }
                if (focusInImageArray != null)
                {
                    if (focusInImageArray.Count() > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = focusInImageArray;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
                else
                {
                    if (sliderAttrs.FocusInImagePathList != null)
                    {
                        if (sliderAttrs.FocusInImagePathList.Count() > 0)
                        {
                            thumbAni.Detach();
                            thumbAni.ImageArray = sliderAttrs.FocusInImagePathList;
                            thumbAni.Attach(thumbImage);
                            thumbAni.Play();
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusInImagePathList != null)
                {
                    if (sliderAttrs.FocusInImagePathList.Count() > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = sliderAttrs.FocusInImagePathList;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Focus-loss counterpart of PlayFocusGainedAnimation. It chooses between
        /// FocusOutImageArray and sliderAttrs.FocusOutImagePathList by the same style and
        /// thumbImageURL rules.
        /// </summary>
        private void PlayFocusLostAnimation()
        {
            if (sliderAttrs == null || thumbAni == null || thumbImage == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    return;
                }
                if (focusOutImageArray != null)
                {
                    if (focusOutImageArray.Count() > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = focusOutImageArray;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
                else
                {
                    if (sliderAttrs.FocusOutImagePathList != null)
                    {
                        if (sliderAttrs.FocusOutImagePathList.Count() > 0)
                        {
                            thumbAni.Detach();
                            thumbAni.ImageArray = sliderAttrs.FocusOutImagePathList;
                            thumbAni.Attach(thumbImage);
                            thumbAni.Play();
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusOutImagePathList != null)
                {
                    if (sliderAttrs.FocusOutImagePathList.Count() > 0)
                    {
                        thumbAni.Detach();
                        thumbAni.ImageArray = sliderAttrs.FocusOutImagePathList;
                        thumbAni.Attach(thumbImage);
                        thumbAni.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Sets a still thumb image for the focused state without animating. It takes the last
        /// entry of whichever list PlayFocusGainedAnimation would play, so the still image equals
        /// that animation's final frame; for a three-entry list that is index 2. Under
        /// Slider_WhiteH_Expand, a non-null thumbImageURL takes precedence over both lists. An
        /// empty or missing list leaves the thumb image unchanged.
        /// </summary>
        private void UpdateFocusGainedImage()
        {
            if (sliderAttrs == null || thumbImage == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    thumbImage.ResourceUrl = thumbImageURL;
                }
                else
                {
                    if (focusInImageArray != null)
                    {
                        int length = focusInImageArray.Length;
                        TNLog.D("focusInImageArray, length = " + length);
                        if (length > 0)
                        {
                            thumbImage.ResourceUrl = focusInImageArray[length - 1];
                        }
                    }
                    else
                    {
                        if (sliderAttrs.FocusInImagePathList != null)
                        {
                            int length = sliderAttrs.FocusInImagePathList.Length;
                            TNLog.D("sliderAttrs.FocusInImagePathList, length = " + length);
                            if (length > 0)
                            {
                                thumbImage.ResourceUrl = sliderAttrs.FocusInImagePathList[length - 1];
                            }
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusInImagePathList != null)
                {
                    int length = sliderAttrs.FocusInImagePathList.Length;
                    TNLog.D("sliderAttrs.FocusInImagePathList, length = " + length);
                    if (length > 0)
                    {
                        thumbImage.ResourceUrl = sliderAttrs.FocusInImagePathList[length - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Unfocused counterpart of UpdateFocusGainedImage. It takes the last entry of the
        /// focus-out list chosen by the same precedence as PlayFocusLostAnimation.
        /// </summary>
        private void UpdateFocusLostImage()
        {
            if (sliderAttrs == null || thumbImage == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (thumbImageURL != null)
                {
                    thumbImage.ResourceUrl = thumbImageURL;
                }
                else
                {
                    if (focusOutImageArray != null)
                    {
                        int length = focusOutImageArray.Length;
                        TNLog.D("focusOutImageArray, length = " + length);
                        if (length > 0)
                        {
                            thumbImage.ResourceUrl = focusOutImageArray[length - 1];
                        }
                    }
                    else
                    {
                        if (sliderAttrs.FocusOutImagePathList != null)
                        {
                            int length = sliderAttrs.FocusOutImagePathList.Length;
                            TNLog.D("sliderAttrs.FocusOutImagePathList, length = " + length);
                            if (length > 0)
                            {
                                thumbImage.ResourceUrl = sliderAttrs.FocusOutImagePathList[length - 1];
                            }
                        }
                    }
                }
            }
            else
            {
                if (sliderAttrs.FocusOutImagePathList != null)
                {
                    int length = sliderAttrs.FocusOutImagePathList.Length;
                    TNLog.D("sliderAttrs.FocusOutImagePathList, length = " + length);
                    if (length > 0)
                    {
                        thumbImage.ResourceUrl = sliderAttrs.FocusOutImagePathList[length - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Called at the end of Initialize, after thumbImage exists, because the detector attaches
        /// to it. The drag offset starts at zero here and is reseeded whenever a pan starts.
        /// </summary>
        private void InitializePanGestureDetector()
        {
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Attach(thumbImage);
            panGestureDetector.Detected += OnPanGestureDetected;
            currentSlidedOffset = 0;
        }

        /// <summary>
        /// Restricts the detector to the track's axis, read from sliderAttrs.Direction with
        /// Horizontal as the default. It runs from ApplyComponents, so each OnUpdate adds the
        /// current direction again. It returns early if the detector has not been created.
        /// </summary>
        private void ApplyPanGestureDetectorDirection()
        {
            if (panGestureDetector == null)
            {
                return;
            }
            DirectionType curDirection = CurrentDirection();
            TNLog.I("panGestureDetector.AddDirection = " + curDirection.ToString());
            if (curDirection == DirectionType.Horizontal)
            {
                panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            }
            else
            {
                panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
            }
        }

        /// <summary>
        /// Only the Started and Continuing states are processed; other states such as Finished fall
        /// through with no effect. A single event carries one state, so at most one of the two
        /// branches runs.
        /// </summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            DirectionType curDirection = CurrentDirection();
            // During an ongoing drag, CalculateCurrentValue adds the displacement along the track
            // axis (X when horizontal, Y when vertical) to the running offset. That call also
            // moves the thumb, resizes slidedTrack, sets curValue and updates the tooltip, and its
            // return value is what subscribers receive.
            if (e.PanGesture.State == Gesture.StateType.Continuing)
            {
                PanGestureEventArgs args = null;
                args = new PanGestureEventArgs();
                if (curDirection == DirectionType.Horizontal)
                {
                    args.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.X);
                }
                else
                {
                    args.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.Y);
                }

                OnPanGestureEvent(this, args);
            }
            // At the start of a drag, the running offset is reset to slidedTrack's current length,
            // which UpdateValue, a touch or an earlier drag left at the thumb's place on the
            // track. The drag therefore continues from where the thumb is. For example, with
            // slidedTrack 210 long and a first displacement of 10, CalculateCurrentValue works
            // from an offset of 220.
            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                PanGestureEventArgs args = null;
                args = new PanGestureEventArgs();
                if (curDirection == DirectionType.Horizontal)
                {
                    currentSlidedOffset = slidedTrack.SizeWidth;
                    args.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.X);
                }
                else
                {
                    currentSlidedOffset = slidedTrack.SizeHeight;
                    args.currentValue = CalculateCurrentValue(e.PanGesture.Displacement.Y);
                }

                OnPanGestureEvent(this, args);
            }
        }
    }
}

/*
 * Makes an image toggle button that moves to the next image in ResourceURLList on each Return
 * press. It shows the tooltip text with the same index and raises IndexChangedEvent. One index
 * field is shared by the image list, the tooltip text list and the event. An attached Tooltip is
 * shown when the button gains focus or its text changes. A one-shot Timer of TimerTime
 * milliseconds then hides it again. Losing focus hides the tooltip and cancels the timer.
 * CreateTimer and DisposeTimer keep at most one timer alive at a time.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// ButtonToggleIcon class is toggle button which is constructed by image.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class ButtonToggleIcon : ButtonBase
    {
        /// <summary>
        /// Gets or sets TimerTime.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public uint TimerTime { get; set; } = 2000;

        /// <summary>
        /// IndexChangedEvent
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<IndexChangedArgs> IndexChangedEvent
        {
            // Handlers go into a private delegate, which AddIndexChangedEvent invokes after each
            // accepted Return press.
            add
            {
                indexChangedHandler += value;
            }
            remove
            {
                indexChangedHandler -= value;
            }
        }

        /// <summary>
        /// IndexChangedArgs payload class for IndexChangedEvent.
        /// </summary>
        public class IndexChangedArgs : EventArgs
        {
            /// <summary>
            /// Gets or Sets Index.
            /// </summary>
            public int Index;
        }

        /// <summary>
        /// ResourceURLList
        /// </summary>
        public global::System.Collections.Generic.List<string> ResourceURLList
        {
            get
            {
                return resourceURLList;
            }
            set
            {
                // Items are added to the existing list rather than replacing it: setting [a,b] and
                // then [c] leaves [a,b,c]. The assigned value must not be null, or the foreach
                // throws.
                foreach (var item in value)
                {
                    resourceURLList.Add(item);
                }
                // Shows the image for the current index right away; while the list is still empty
                // this does nothing.
                UpdateResourceURL();
            }
        }

        /// <summary>
        /// TooltipTextStringList
        /// </summary>
        public global::System.Collections.Generic.List<string> TooltipTextStringList
        {
            get
            {
                return tooltipTextStringList;
            }
            set
            {
                // Like ResourceURLList, this appends to the stored list instead of replacing it.
                foreach (var item in value)
                {
                    tooltipTextStringList.Add(item);
                }
                // Sets the label for the current index if a tooltip is attached, which also
                // restarts the hide timer.
                UpdateTooltipText();
            }
        }

        /// <summary>
        /// ButtonTooltip
        /// </summary>
        public Tooltip ButtonTooltip
        {
            get
            {
                // Null until AttachTooltip succeeds, and null again after DettachTooltip or
                // explicit disposal.
                return tooltipControl;
            }
        }

        private EventHandler<IndexChangedArgs> indexChangedHandler;
        /// <summary>
        /// The current position shared by images, tooltip texts and the event. It wraps on the
        /// image list's length, not the text list's.
        /// </summary>
        private int index = 0;
        private global::System.Collections.Generic.List<string> resourceURLList = new global::System.Collections.Generic.List<string>();
        private global::System.Collections.Generic.List<string> tooltipTextStringList = new global::System.Collections.Generic.List<string>();
        private Tooltip tooltipControl = null;
        /// <summary>
        /// The pending hide timer, or null when no countdown is running.
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ButtonToggleIcon(string preset = "C_ButtonToggleIcon_01", string name = null) : base(preset, name)
        {
        }

        /// <summary>
        /// AttachTooltip
        /// </summary>
        /// <param name="tooltip">tooltip</param>
        /// <param name="arrowPosition">arrowPosition</param>
        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition arrowPosition = Tooltip.ArrowImagePosition.BottomCenter)
        {
            // if tooltip has not been added to parent
            if (tooltip != null && tooltip.GetParent() != this)
            {
                // add tooltip as child of this(focusable Ui object).
                this.Add(tooltip);

                // Set tooltip arrow position.
                tooltip.ArrowPosition = arrowPosition;
                // A bottom arrow puts the tooltip above the button and a top arrow puts it below,
                // each moved 2 units away from the edge. Any other arrow position keeps the
                // tooltip's default placement.
                switch (arrowPosition)
                {
                    case Tooltip.ArrowImagePosition.BottomCenter:
                        tooltip.ParentOrigin = ParentOrigin.TopCenter;
                        tooltip.PivotPoint = PivotPoint.BottomCenter;
                        tooltip.PositionUsesPivotPoint = true;
                        tooltip.UnitPosition = new UnitPosition(0, -2);
                        break;
                    case Tooltip.ArrowImagePosition.TopCenter:
                        tooltip.ParentOrigin = ParentOrigin.BottomCenter;
                        tooltip.PivotPoint = PivotPoint.TopCenter;
                        tooltip.PositionUsesPivotPoint = true;
                        tooltip.UnitPosition = new UnitPosition(0, 2);
                        break;
                }

                // Initial state of tooltip should be Hide => will Show when get focus
                tooltip.Hide();

                // The label follows the current index only if text exists for it: with index 2 and
                // two strings, the label keeps its earlier text.
                tooltipControl = tooltip;
                if (index < tooltipTextStringList.Count)
                {
                    tooltipControl.Label = tooltipTextStringList[index];
                }
            }
        }

        /// <summary>
        /// DettachTooltip
        /// </summary>
        /// <param name="tooltip">tooltip</param>
        public void DettachTooltip(Tooltip tooltip)
        {
            // Only a tooltip that is a child of this button is detached; any other tooltip is
            // ignored.
            if (tooltip != null && tooltip.GetParent() == this)
            {
                tooltipControl = null;
                this.Remove(tooltip);
            }
        }

        /// <summary>
        /// OnFocusGained
        /// </summary>
        public override void OnFocusGained()
        {
            // Focus shows the tooltip and starts a hide countdown of TimerTime milliseconds, 2000
            // by default.
            CreateTimer(TimerTime);
        }

        /// <summary>
        /// OnFocusLost
        /// </summary>
        public override void OnFocusLost()
        {
            // Hides the tooltip and cancels the pending timer so its tick cannot fire after focus
            // has moved away.
            if (tooltipControl != null)
            {
                tooltipControl.HideWithDisappearAnimation();
            }
            DisposeTimer();
        }

        /// <summary>
        /// ApplyStateColor
        /// </summary>
        /// <param name="currentState">currentState</param>
        internal override void ApplyStateColor(string currentState)
        {
            base.ApplyStateColor(currentState);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Skips all work once the object is already marked as disposed.
            if (disposed)
            {
                return;
            }
            // Lists and references are released only on explicit disposal, and the timer is
            // stopped so it cannot tick on this button again.
            if (type == DisposeTypes.Explicit)
            {
                resourceURLList?.Clear();
                resourceURLList = null;
                tooltipTextStringList?.Clear();
                tooltipTextStringList = null;
                tooltipControl = null;
                DisposeTimer();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// OnKeyEvent
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="e">KeyEventArgs</param>
        /// <returns> The key event is consumed or propagated to the parent. </returns>
        protected override bool OnKeyEvent(object source, KeyEventArgs e)
        {
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName == "Return")
                        {
                            // Sound and press animation play even on a disabled button; a disabled
                            // button then leaves the key unconsumed.
                            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                            // Press effect
                            PlayPressFeedbackAnimation();

                            if (Disabled)
                            {
                                return false;
                            }

                            // Advances with wraparound on the image count: with three images the
                            // index runs 0, 1, 2, 0. With no images it stays at 0.
                            index++;
                            if (index >= resourceURLList.Count)
                            {
                                index = 0;
                            }

                            // Update image depend on index
                            UpdateResourceURL();
                            // A tooltip text update also restarts the timer, so the new label
                            // stays visible for another full TimerTime.
                            UpdateTooltipText();
                            // Listeners are notified only after both the image and the label have
                            // changed.
                            AddIndexChangedEvent();
                            return true;
                        }
                        break;
                    }
                default:
                    break;
            }
            // Key-up events and keys other than Return go on to the parent.
            return false;
        }

        /// <summary>
        /// CreateTimer
        /// </summary>
        /// <param name="millisecond"> millisecond </param>
        /// <since_tizen> 6 </since_tizen>
        private void CreateTimer(uint millisecond = 2000)
        {
            // Clearing any earlier timer first keeps repeated focus or presses from stacking
            // several hide timers.
            DisposeTimer();

            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            if (tooltipControl != null)
            {
                // The tooltip is shown before the countdown starts, so it is visible for the whole
                // period.
                tooltipControl.ShowWithAppearAnimation();
            }
            timer.Start();
        }

        /// <summary>
        /// DisposeTimer
        /// </summary>
        private void DisposeTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// TimerTick
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="e">EventArgs</param>
        /// <returns> The callee tells if the timer repeats or not when period is elapsed. </returns>
        private bool TimerTick(object source, EventArgs e)
        {
            // Tears the timer down inside its own tick and returns false, so each timer fires
            // once.
            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;

            if (tooltipControl != null)
            {
                tooltipControl.HideWithDisappearAnimation();
            }
            return false;
        }

        /// <summary>
        /// AddIndexChangedEvent
        /// </summary>
        private void AddIndexChangedEvent()
        {
            var events = new IndexChangedArgs()
            {
                Index = index,
            };
            // Each notification gets a new args object carrying the index after the change.
            indexChangedHandler?.Invoke(this, events);
        }

        /// <summary>
        /// UpdateResourceURL
        /// </summary>
        private void UpdateResourceURL()
        {
            // With no image list the icon keeps whatever image the preset gave it.
            if (resourceURLList.Count == 0)
            {
                return;
            }

            // The URL is applied only when the preset's Icon element is an ImageBox.
            if (elements["Icon"] as ImageBox != null)
            {
                (elements["Icon"] as ImageBox).ResourceUrl = resourceURLList[index];
            }
        }

        /// <summary>
        /// UpdateTooltipText
        /// </summary>
        private void UpdateTooltipText()
        {
            // Skips when there is no text for the current index, so the timer is not restarted.
            // For example, three images and two strings leave the label unchanged at index 2.
            if (tooltipTextStringList.Count == 0 || index >= tooltipTextStringList.Count)
            {
                return;
            }

            // Without an attached tooltip the text is only kept in the list until AttachTooltip
            // uses it.
            if (tooltipControl != null)
            {
                tooltipControl.Label = tooltipTextStringList[index];

                // Start timer again with tooltipControl
                CreateTimer(TimerTime);
            }
        }
    }
}

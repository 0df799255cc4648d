/*
 * Handles the attribute and state half of Button. OnUpdate stores the attributes, and
 * SetAttributes spreads them into one background, text and icon entry per state. UpdateState
 * applies the entry for the target state to the background, text and icon views. It then plays the
 * motion that stateActionTable lists for the transition and raises StateChangedEvent. The tooltip
 * helpers check the isShowTooltip flag, which ShowTooltip and HideTooltip set. The selected and
 * dim motions are virtual hooks that subclasses can replace.
 */
using Tizen.System;
using Animation = Tizen.NUI.Animation;
using Size = Tizen.NUI.Size;

namespace Tizen.TV.NUI
{  
    public partial class Button
    {
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I($"[{Name}] "+ "enter into button  OnUpdate");
            // On the first call the attributes are stored and expanded, and dim opacity is applied
            // straight away if the button is already disabled. Later calls expand again only when
            // a non-null Attributes object that compares unequal to the stored one arrives.
            if (this.attrs == null)
            {
                TNLog.I($"[{Name}] "+"this.attrs == null");
                this.attrs = attrs;
                SetAttributes(attrs as Attributes);

                EnsureDim();
            }
            else
            {
                TNLog.I($"[{Name}] "+"this.attrs != null");
                var oldStyle = this.attrs as Attributes;
                var newStyle = attrs as Attributes;
                if (newStyle!=null && oldStyle != newStyle)
                {
                    this.attrs = attrs;
                    SetAttributes(newStyle);
                }
            }

            // Reapplies the current state so that new attributes show at once. Because the source
            // and target states are equal, PlayMotion finds no table entry and plays nothing, but
            // StateChangedEvent still fires with PreviousState equal to CurrentState.
            UpdateState(currentState);
            TNLog.I($"[{Name}] "+"enter into button  OnUpdate finished!");
        }

        protected virtual void UpdateState(States targetState)
        {
            TNLog.I($"[{Name}][{ID}] " + "enter into UpdateState  targetState : " + targetState);
            States srcState = this.currentState;
            // This must be assigned before UpdateTextAttrsArry runs, because that method reads
            // currentState to choose whether auto-scroll is allowed.
            this.currentState = targetState;

            if (this.bgAttrsArry[(int)targetState] != null)
            {
                var ba = this.bgAttrsArry[(int)targetState];
                if (ba != null)
                {
                    TNLog.I($"[{Name}]" +"UpdateState BackgroundInfo  bgImage.ResourceUrl : " + bgImage.ResourceUrl);;
                    ApplyAttributes(bgImage, ba);
                }
            }

            UpdateTextAttrsArry(targetState);

            if (this.iconAttrsArry[(int)targetState] != null)
            {
                TNLog.I($"[{Name}] " + "UpdateState IconAttr");;
                var ta = iconAttrsArry[(int)targetState];
                if (ta != null)
                {
                    // A URL or size set through IconURL or IconSize is written back into the
                    // state's attributes, so ApplyAttributes does not reset it. The entry may be
                    // the shared IconAttrs object, so the write reaches every state that falls
                    // back to it.
                    if (btnIcon.ResourceUrl != null && btnIcon.ResourceUrl != "")
                    {
                        TNLog.I($"[{Name}] " + "btnIcon.ResourceUrl  : " + btnIcon.ResourceUrl);;
                        ta.ResourceURL = btnIcon.ResourceUrl;
                    }

                    if (btnIcon.Size != null && btnIcon.SizeHeight != 0 && btnIcon.SizeWidth != 0)
                    {
                        TNLog.I($"[{Name}] " + string.Format("btnIcon.SizeHeigh : {0}, btnIcon.SizeWidth : {1}", btnIcon.SizeHeight, btnIcon.SizeWidth));;
                        ta.Size = new Size(btnIcon.SizeWidth, btnIcon.SizeHeight);
                    }

                    ApplyAttributes(btnIcon, ta);
                    btnIcon.PositionX = GetViewPositionX(btnIcon, btnIcon.PositionX);
                }
            }

            // Keeps the icon above the background and text siblings after their attributes have
            // been reapplied.
            btnIcon.RaiseToTop();

            // PlayMotion looks up the (source, target) pair. For example, Normal to Focused plays
            // the focus-in motion, while a pair the table does not list, such as Normal to
            // Selected, plays nothing.
            PlayMotion(srcState, targetState);
            TNLog.I($"[{Name}] " + "end button  UpdateState!");;

            TNLog.I($"[{Name}] "+"StateChangedEvent before");;
            var e = new StatesChangeEventArgs
            {
                PreviousState = srcState,
                CurrentState = targetState,
            };
            StatesChangeHandler(this, e);
            TNLog.I($"[{Name}] "+"StateChangedEvent end!!");;
        }

        protected void SetAttributes(Attributes attrs)
        {
            TNLog.I($"[{Name}] "+"enter into button SetAttribute");;
            // For each of the five states, the per-state entry wins and the shared attribute is
            // the fallback. For example, if only BGAttrsArry[1] is set, Focused uses it and the
            // other four states use BGAttrs, which may be null. Entries are stored by reference,
            // not copied. With null attrs, every state gets empty attributes.
            for (int i = 0; i < (int)States.StateAll; i++)
            {
                this.bgAttrsArry[i] = new ImageAttributes();
                if (attrs != null)
                {
                    if (attrs.BGAttrsArry.Length > i && attrs.BGAttrsArry[i] != null)
                    {
                        this.bgAttrsArry[i] = attrs.BGAttrsArry[i];
                    }
                    else
                    {
                        this.bgAttrsArry[i] = attrs.BGAttrs;
                    }
                }

                this.textAttrsArry[i] = new TextAttributes();
                if (attrs != null)
                {
                    if (attrs.TextAttrsArry.Length > i && attrs.TextAttrsArry[i] != null)
                    {
                        this.textAttrsArry[i] = attrs.TextAttrsArry[i];
                    }
                    else
                    {
                        this.textAttrsArry[i] = attrs.TextAttrs;
                    }
                }

                this.iconAttrsArry[i] = new ImageAttributes();
                if (attrs != null)
                {
                    if (attrs.IconAttrsArry.Length > i && attrs.IconAttrsArry[i] != null)
                    {
                        this.iconAttrsArry[i] = attrs.IconAttrsArry[i];
                    }
                    else
                    {
                        this.iconAttrsArry[i] = attrs.IconAttrs;
                    }
                }
            }

            if (attrs != null && attrs.TooltipAttrs != null)
            {
                // The tooltip is created only once TooltipsText gets a non-empty value. Tooltip
                // attributes passed before that point are not applied here.
                if (toolTip != null)
                {
                    toolTip.Update(attrs.TooltipAttrs);
                    toolTip.RaiseToTop();
                }
            }

            if (attrs != null)
            {
                // The gap changes only when a value is given, so an earlier gap survives
                // attributes that leave it null.
                if (attrs.TooltipGapToButton != null)
                {
                    tooltipGapToBtn = attrs.TooltipGapToButton.Value;
                    TNLog.I($"[{Name}] "+ string.Format("enter into button BottomCenter tooltipGapToBtn : {0}", tooltipGapToBtn));;
                }
            }

            if (toolTip != null)
            {
                SetTooltipPosition(tooltipPosition);
            }
            TNLog.I($"[{Name}] " + "enter into button SetAttribute end");;
        }

        protected virtual void OnEnterKey(States currentState)
        {
            TNLog.I($"[{Name}] "+"enter into button OnEnterKey");;
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
            PlayPressFeedbackMotion();
        }

        protected void HideTooltips()
        {
            TNLog.I($"[{Name}] "+"enter into button HideTooltips");;
            // While ShowTooltip has pinned the tooltip, losing focus leaves it visible. Only
            // HideTooltip clears the pin.
            if (!isShowTooltip)
            {
                if (toolTip != null)
                {
                    toolTip.Hide(true);
                }
            }
        }

        protected void ShowTooltips()
        {
            TNLog.I($"[{Name}] "+"enter into button ShowTooltips");;
            if (toolTip != null)
            {
                if (!isShowTooltip)
                {
                    // Uses tooltipDuration as the delay before showing. This is skipped while the
                    // tooltip is pinned, since it is already visible.
                    toolTip.Show(tooltipDuration, false, 34);
                }
            }
        }

        protected void StopFocusInMotion(Animation.EndActions action = Animation.EndActions.Cancel)
        {
            if (focusInAniPlayer != null && focusInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                focusInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        protected void StopFocusOutMotion(Animation.EndActions action = Animation.EndActions.Cancel)
        {
            if (focusOutAniPlayer != null && focusOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                focusOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        internal virtual void EnsureDim()
        {
            // Sets opacity directly, with no animation, so that a button built disabled starts
            // dimmed. The dim motions handle later changes.
            if (!isEnable)
            {
                btnIcon.Opacity = Constants.OPACITY_DIM;
                btnText.Opacity = Constants.OPACITY_DIM;
            }
        }

        protected virtual void PlaySelectedInMotion()
        {
            TNLog.I($"[{Name}] "+"enter into button PlaySelectedInMotion");;
        }

        /// <summary>
        /// PlayFocusInMotion and PlayFocusOutMotion call this empty hook before they play.
        /// </summary>
        protected virtual void StopSelectedMotion(Animation.EndActions action = Animation.EndActions.Cancel) { }

        protected virtual void PlaySelectedOutMotion()
        {
            TNLog.I($"[{Name}] "+"enter into button PlaySelectedOutMotion");;
        }

        protected virtual void PlayDimInMotion()
        {
            TNLog.I($"[{Name}] "+"enter into button PlayDimInMotion");;
            // Dim-in serves Normal to Disabled, Selected to Disabled and Focused to
            // Disabled_focused. Stopping dim-out first keeps the two players from animating the
            // same text and icon views at once.
            StopPlayer(dimOutAniPlayer);

            dimInAniPlayer.Play();
        }

        protected virtual void PlayDimOutMotion()
        {
            TNLog.I($"[{Name}] "+"enter into button PlayDimOutMotion");;
            // Dim-out serves Disabled to Normal and Disabled_focused to Focused. It first cancels
            // a running dim-in on the text and icon.
            StopPlayer(dimInAniPlayer);

            dimOutAniPlayer.Play();
        }
    }
}

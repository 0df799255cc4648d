/*
 * Keeps the spin control's shown text, arrow images and animations in step with its attributes and
 * current value. OnUpdate takes the attribute object, and ApplyAttributes pushes it onto three
 * text labels and two arrow images made by Initialize. Values set through the public properties
 * before any attributes exist are held in private fields and copied in later by OnUpdate and
 * UpdateTextValue. OnKey moves the value with Up and Down, switches between Focused and Selected
 * with Return, and edits the text with digit keys and "d". After each value change,
 * UpdateTextValue rewrites the label and UpDownEnable decides which arrows are active and dims the
 * others.
 */
using System;
using System.Collections.Generic;
namespace Tizen.TV.NUI
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    public partial class SpinControl : Button
    {
        //SpinControl's private data, only components can access it.
        
        private string previousTextValue;
        /// <summary>
        /// Set by OnUpdate and null until then. While it is null, UpdateTextValue, ApplyAttributes
        /// and the property setters skip their work, and the property getters that read it would
        /// throw.
        /// </summary>
        private SpinControl.Attributes spinControlAttrs = null;
        /// <summary>
        /// Pending values from the public setters. They are kept here so that OnUpdate and
        /// UpdateTextValue can copy them into spinControlAttrs even when they were set before the
        /// attributes arrived.
        /// </summary>
        private int? minValue = null;
        private int? maxValue = null;
        private int? currentValue = null;
        private int? stepValue = null;
        /// <summary>
        /// The text now shown in textContent. OnKey edits it directly with digit keys and "d". It
        /// starts empty, so OnFocusLost and the Return key fall back to the stored value until text
        /// is entered.
        /// </summary>
        private string textValue = "";
        private string[] textArray = null;
        private ImageView upImage = null;
        private ImageView downImage = null;
        /// <summary>
        /// textContent shows the current text and previousTextContent shows the old one during the
        /// scroll animation. Both are children of maskTextContent, whose clipping hides whatever
        /// slides outside it.
        /// </summary>
        private TextLabel textContent = null;
        private TextLabel previousTextContent = null;
        private TextLabel maskTextContent = null;
        /// <summary>
        /// Whether Up and Down may change the value. UpDownEnable recomputes both flags, and they
        /// also decide whether each arrow is dimmed.
        /// </summary>
        private bool upEnable = true;
        private bool downEnable = true;
        private bool isEnable = true;
        /// <summary>
        /// Animation players. The select and dim ones are made in Initialize, and the four press
        /// players are made on first use. Dispose stops and releases every one of them.
        /// </summary>
        private AnimationPlayer selectInAniPlayer;
        private AnimationPlayer selectOutAniPlayer;
        private AnimationPlayer dimInAniPlayer;
        private AnimationPlayer dimOutAniPlayer;
        private AnimationPlayer arrowDimInAniPlayer;
        private AnimationPlayer arrowDimOutAniPlayer;
        private AnimationPlayer upPressArrowAniPlayer;
        private AnimationPlayer downPressArrowAniPlayer;
        private AnimationPlayer upPressTextAniPlayer;
        private AnimationPlayer downPressTextAniPlayer;
        /// <summary>
        /// When true, the next digit key replaces the text instead of appending to it. It is set on
        /// focus gain, on entering Selected, and after a full-length entry has been checked.
        /// </summary>
        private bool firstInsert;

        /// <summary>
        /// Update control attributes.
        /// </summary>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D("OnUpdate();");
            // The cast yields null for attributes of another type. In that case base.OnUpdate and
            // ApplyAttributes are both skipped, so nothing is drawn from them.
            spinControlAttrs = attrs as SpinControl.Attributes;
            if (spinControlAttrs == null)
            {
                TNLog.D("spinControlAttrs is null! ");
                return;
            }
            // Values set through properties before this call win over those in the incoming
            // attributes. Only the ones that hold a value overwrite.
            if (minValue.HasValue)
            {
                spinControlAttrs.MinValue = minValue;
            }
            if (maxValue.HasValue)
            {
                spinControlAttrs.MaxValue = maxValue;
            }
            if (currentValue.HasValue)
            {
                spinControlAttrs.CurrentValue = currentValue;
            }
            if (stepValue.HasValue)
            {
                spinControlAttrs.Step = stepValue;
            }
            // The base update runs first, and ApplyAttributes then lays the spin-specific parts
            // over it.
            base.OnUpdate(spinControlAttrs);
            //Apply contentAttrs to spincontrol
            ApplyAttributes();
        }

        /// <summary>
        /// Update control state.
        /// </summary>
        protected override void UpdateState(States targetState)
        {
            TNLog.D("targetState is " + targetState);
            if (spinControlAttrs == null)
            {
                TNLog.D("spinControlAttrs is null.");
                base.UpdateState(targetState);
                return;
            }
            // TextAttrs is indexed by the state's integer value. The arrays have five slots, so
            // the state passed in must map to 0 to 4.
            if (spinControlAttrs.TextAttrs != null)
            {
                Control.ApplyAttributes(textContent, spinControlAttrs.TextAttrs[(int)targetState]);
                Control.ApplyAttributes(previousTextContent, spinControlAttrs.TextAttrs[(int)targetState]);
            }
            // Places previousTextContent one text height above the visible slot, using the size
            // from the CurrentState entry. For example, a height of 45 gives PositionY -45, which
            // the mask clips out of view.
            if (spinControlAttrs.TextAttrs?[(int)CurrentState]?.Size != null )
            {
                previousTextContent.PositionY = -spinControlAttrs.TextAttrs[(int)CurrentState].Size.Height;
            }
            // Refreshing the arrows here lets their images follow the new state as well as the
            // value limits.
            UpDownEnable();
            base.UpdateState(targetState);
        }

        private void UpdateUpImageAttrs(States targetState)
        {
            // Skips the update when there are no attributes yet or no image attributes for this
            // state. The arrow then keeps its last look.
            if (spinControlAttrs?.UpImageAttrs[(int)targetState] != null)
            {
                Control.ApplyAttributes(upImage, spinControlAttrs.UpImageAttrs[(int)targetState]);
            }
        }

        private void UpdateDownImageAttrs(States targetState)
        {
            if (spinControlAttrs?.DownImageAttrs[(int)targetState] != null)
            {
                Control.ApplyAttributes(downImage, spinControlAttrs.DownImageAttrs[(int)targetState]);
            }
        }

        /// <summary>
        /// Animations for selecting in effect.
        /// </summary>
        protected override void PlaySelectedInMotion()
        {
            TNLog.D(" [------enter into SpinCpntrol playSelectInMotion ------]");
            // A running select-out is cancelled first so the two opposite animations never drive
            // the control at the same time.
            if (selectOutAniPlayer != null && selectOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                TNLog.D(" [------enter into SpinCpntrol selectOutAniPlayer ------]");
                selectOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
            // selectInAniPlayer is created in Initialize, and only Dispose sets it to null.
            selectInAniPlayer.Play();
            TNLog.D(" [------enter into SpinCpntrol playSelectInMotion selectInAniPlayer Play end ------]");
        }

        /// <summary>
        /// Animations for selecting out effect.
        /// </summary>
        protected override void PlaySelectedOutMotion()
        {
            TNLog.D(" [------enter into SpinCpntrol playSelectOutMotion ------]");
            if (selectInAniPlayer != null && selectInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                TNLog.D(" [------enter into SpinCpntrol playSelectOutMotion ------]");
                selectInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }
            selectOutAniPlayer.Play();
            TNLog.D(" [------enter into SpinCpntrol playSelectOutMotion selectOutAniPlayer Play ------]");
        }

        /// <summary>
        /// Stops the selecting animations.
        /// </summary>
        protected override void StopSelectedMotion(Tizen.NUI.Animation.EndActions action = Tizen.NUI.Animation.EndActions.Cancel)
        {
            // Only a player that is playing is stopped, with the caller's end action, and then
            // cleared.
            if (selectInAniPlayer != null && selectInAniPlayer.State == AnimationPlayer.States.Playing)
            {
                selectInAniPlayer.Stop(action);
                selectInAniPlayer.Clear();
            }

            if (selectOutAniPlayer != null && selectOutAniPlayer.State == AnimationPlayer.States.Playing)
            {
                selectOutAniPlayer.Stop(action);
                selectOutAniPlayer.Clear();
            }
        }

        /// <summary>
        /// Animations for disappear in effect.
        /// </summary>
        protected override void PlayDimInMotion()
        {
            TNLog.D(" [------enter into spinControl PlayDimInMotion ------]");
            // StopPlayer ends any running dim-out at its final frame before the dim-in starts.
            StopPlayer(dimOutAniPlayer);
            dimInAniPlayer.Play();
        }

        /// <summary>
        /// Animations for disappear out effect.
        /// </summary>
        protected override void PlayDimOutMotion()
        {
            TNLog.D(" [------enter into spinControl PlayDimOutMotion ------]");
            StopPlayer(dimInAniPlayer);
            dimOutAniPlayer.Play();
        }

        private void ApplyAttributes()
        {
            if (spinControlAttrs == null)
            {
                TNLog.D("spinControlAttrs is null");
                return;
            }

            if (spinControlAttrs.TextAttrs != null)
            {
                // Auto-scroll is turned on only when the text's natural width is wider than the
                // label. The choice is written back into the shared attribute entry for
                // CurrentState before that entry is applied to both labels.
                if (textContent.NaturalSize.Width <= textContent.Size.Width)
                {
                    spinControlAttrs.TextAttrs[(int)CurrentState].EnableAutoScroll = false;
                }
                else
                {
                    spinControlAttrs.TextAttrs[(int)CurrentState].EnableAutoScroll = true;
                }
                Control.ApplyAttributes(textContent, spinControlAttrs.TextAttrs[(int)CurrentState]);
                Control.ApplyAttributes(previousTextContent, spinControlAttrs.TextAttrs[(int)CurrentState]);
                if (spinControlAttrs.TextAttrs != null && spinControlAttrs.TextAttrs[(int)CurrentState]?.Size != null)
                {
                    previousTextContent.PositionY = -spinControlAttrs.TextAttrs[(int)CurrentState].Size.Height;
                }
            }
            if (spinControlAttrs.MaskTextAttrs != null)
            {
                if (textContent.NaturalSize.Width <= textContent.Size.Width)
                {
                    spinControlAttrs.MaskTextAttrs.EnableAutoScroll = false;
                }
                else
                {
                    spinControlAttrs.MaskTextAttrs.EnableAutoScroll = true;
                }
                Control.ApplyAttributes(maskTextContent, spinControlAttrs.MaskTextAttrs);
            }

            // Label width is the control width minus the margin. For example, a 400-wide control
            // with TextMargin 40 gives labels 360 wide.
            if (spinControlAttrs.TextMargin.HasValue)
            {
                textContent.Size.Width = this.Size.Width - spinControlAttrs.TextMargin.Value;
                previousTextContent.Size.Width = this.Size.Width - spinControlAttrs.TextMargin.Value;
            }
            if(spinControlAttrs.MaskTextMargin.HasValue){
                maskTextContent.Size.Width = this.Size.Width - spinControlAttrs.MaskTextMargin.Value;
            }
            // Text given in the attributes is shown first. It is then overwritten by the
            // CurrentValue setter, which calls UpdateTextValue, whenever a current value exists.
            if (spinControlAttrs.TextAttrs != null && spinControlAttrs.TextAttrs[(int)CurrentState]?.Text != null)
            {
                TextValue = spinControlAttrs.TextAttrs[(int)CurrentState].Text;
            }

            if (spinControlAttrs.CurrentValue.HasValue)
            {
                CurrentValue = spinControlAttrs.CurrentValue;
            }
            else
            {
                // With no current value, the matching default text is shown for the spin type. For
                // SpinTypes.NONE the text is left unchanged.
                if (spinType == SpinTypes.Text && spinControlAttrs.DefaultTextValue != null)
                {
                    TextValue = spinControlAttrs.DefaultTextValue;
                }
                else if (spinType == SpinTypes.Number && spinControlAttrs.DefaultNumberValue != null)
                {
                    TextValue = spinControlAttrs.DefaultNumberValue;
                }
                TNLog.D(" TextValue is " + TextValue);
            }
            // Reapplies the state so the new attributes reach labels and arrows. The RaiseToTop
            // calls that follow leave the arrows above the text.
            UpdateState(CurrentState);
            maskTextContent.RaiseToTop();
            // textContent is a child of maskTextContent, so this raises it above
            // previousTextContent inside the mask.
            textContent.RaiseToTop();
            upImage.RaiseToTop();
            downImage.RaiseToTop();
        }
        private void CreateUpImage()
        {
            // The arrows get no look or position here. They receive their images from UpImageAttrs
            // and DownImageAttrs when UpDownEnable runs.
            upImage = new ImageView
            {
                Name = "spinControl upImage",
            };
            Add(upImage);
        }

        private void CreateDownImage()
        {
            downImage = new ImageView
            {
                Name = "spinControl downImage",
            };
            Add(downImage);
        }

        private void CreateTextContent()
        {
            maskTextContent =  new TextLabel
            {
                MatchSystemLanguageDirection = true,
            };
            textContent = new TextLabel
            {
                MatchSystemLanguageDirection = true,
            }; 
            previousTextContent = new TextLabel
            {
                MatchSystemLanguageDirection = true,
            };             
            maskTextContent.Name = "spinControl maskTextContent";
            textContent.Name = "spinControl textContent";
            previousTextContent.Name = "spincontrol previousTextContent";
            maskTextContent.Add(textContent);
            maskTextContent.Add(previousTextContent);
            // Clipping to the mask's box is what hides the label sliding in or out during
            // PlayUpTextMotion and PlayDownTextMotion.
            maskTextContent.ClippingMode = ClippingModeType.ClipToBoundingBox;
            Add(maskTextContent);
        }

        /// <summary>
        /// OnKey event of spin control.
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.OnKey(key);
        /// </example>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            // spinType stays null until the SpinType setter runs, so a control whose type was
            // never set passes every key on.
            if (isEnable && spinType != null)
            {
                if (key.State == Key.StateType.Down)
                {
                    // Up and Down act only in Focused. They return true even when the arrow is
                    // disabled, so the key is used up either way. If Step or CurrentValue is null,
                    // the lifted arithmetic gives null.
                    if (key.KeyPressedName == "Down" && CurrentState == States.Focused)
                    {
                        if (downEnable)
                        {
                            // The setter clamps through UpdateTextValue in Number mode. For
                            // example, current 5, Step 2 and MinValue 4 give 3, and the stored
                            // value is then raised to 4.
                            CurrentValue = CurrentValue - Step;
                            PlayDownImageMotion();
                            PlayDownTextMotion();
                            UpDownEnable();
                        }
                        return true;
                    }
                    else if (key.KeyPressedName == "Up" && CurrentState == States.Focused)
                    {
                        if (upEnable)
                        {
                            CurrentValue = CurrentValue + Step;
                            PlayUpImageMotion();
                            PlayUpTextMotion();
                            UpDownEnable();
                        }
                        return true;
                    }
                    else if (key.KeyPressedName == "Return")
                    {
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                        if (CurrentState == States.Focused)
                        {
                            UpdateState(States.Selected);
                            firstInsert = true;
                        }
                        else if(CurrentState == States.Selected){
                            UpdateState(States.Focused);
                            if(textValue != "" && spinType == SpinTypes.Number){
                            // Text that fails int.Parse throws, and the catch shows the stored
                            // value again. Empty text skips parsing and restores it directly.
                            try
                            {
                                CurrentValue = int.Parse(textValue);
                            }
                            catch
                            {
                                CurrentValue = spinControlAttrs.CurrentValue;
                            }
                        }
                        else
                        {
                            CurrentValue = spinControlAttrs.CurrentValue;
                        }
                        }
                        return true;
                    }
                    else if (key.KeyPressedName == "d")
                    {
                        // "d" removes the last character, but only while Selected and after at
                        // least one digit has been typed. Clearing the final character sets
                        // firstInsert, so the next digit starts a new entry.
                        if (CurrentState == States.Selected)
                        {
                            if(!firstInsert){
                                if(textValue.Length == 1){
                                    TextValue = "";
                                firstInsert = true;
                                }else{
                                    TextValue = textValue.Substring(0,textValue.Length-1); 
                                }
                            }
                        }
                        return true;
                    }
                    else if (key.KeyPressedName != null && key.KeyPressedName.Length == 1 && key.KeyPressedName.CompareTo("0")>=0 && key.KeyPressedName.CompareTo("9")<=0)
                    {
                        int tmpNumber = Int32.Parse(key.KeyPressedName);
                        if(firstInsert){
                            TextValue = tmpNumber.ToString();
                            firstInsert = false;
                        }else{
                            // In Number mode the text may grow only to the digit count of
                            // MaxValue. For example, MaxValue 100 allows 3 characters.
                            if(spinType != SpinTypes.Number || textValue.Length < MaxValue.ToString().Length){
                                TextValue = textValue + tmpNumber.ToString();
                            }
                            // Once the text reaches full length it is checked. For example, with
                            // MaxValue 100, typing 1, 5 and 0 gives 150 > 100, so assigning
                            // CurrentValue to itself shows the stored value again. A value in
                            // range is stored instead.
                            if( TextValue.Length == MaxValue.ToString().Length ){
                                int tmpCurrentValue;
                                if(!Int32.TryParse(TextValue, out tmpCurrentValue)){
                                    CurrentValue = CurrentValue;
                                }else if(tmpCurrentValue > MaxValue){
                                    CurrentValue = CurrentValue;
                                }else if(tmpCurrentValue < MinValue){
                                    CurrentValue = CurrentValue;
                                }else {
                                    CurrentValue = tmpCurrentValue;
                                    // When AutoJumpEnable is true, a valid full entry also calls
                                    // UpdateState(States.Selected).
                                    if(AutoJumpEnable == true){
                                        UpdateState(States.Selected);
                                    }
                                }
                                firstInsert = true;
                            }
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both arrows start enabled and stay so when there is no current value. Otherwise Up is
        /// disabled when MaxValue is missing or CurrentValue &gt;= MaxValue, and Down is disabled
        /// when MinValue is missing or CurrentValue &lt;= MinValue. For example, min 0, max 3 and
        /// current 3 disable only Up.
        /// </summary>
        private void UpDownEnable()
        {
            upEnable = true;
            downEnable = true;
            if (spinControlAttrs?.CurrentValue != null)
            {
                if (spinControlAttrs?.MaxValue != null)
                {
                    if (CurrentValue >= MaxValue)
                    {
                        upEnable = false;
                    }
                    else
                    {
                        upEnable = true;
                    }
                }
                else
                {
                    upEnable = false;
                }

                if (spinControlAttrs?.MinValue != null)
                {
                    if (CurrentValue <= MinValue)
                    {
                        downEnable = false;
                    }
                    else
                    {
                        downEnable = true;
                    }
                }
                else
                {
                    downEnable = false;
                }
            }
            UpdateArrowImageAttrs(upImage);
            UpdateArrowImageAttrs(downImage);
        }

       private void UpdateArrowImageAttrs(ImageView arrowImage)
        {
            // Applies the arrow's image for CurrentState. It then dims the arrow if it is disabled
            // or restores its opacity if enabled, and keeps it on top of the other children.
            if (arrowImage != null && arrowImage == upImage)
            {
                UpdateUpImageAttrs(CurrentState);
                if (upEnable)
                {
                    PlayArrowImageDimOutMotion(upImage);
                }
                else
                {
                    PlayArrowImageDimInMotion(upImage);
                }
                upImage.RaiseToTop();
            }
            else if (arrowImage != null && arrowImage == downImage)
            {
                UpdateDownImageAttrs(CurrentState);
                if (downEnable)
                {
                    PlayArrowImageDimOutMotion(downImage);
                }
                else
                {
                    PlayArrowImageDimInMotion(downImage);
                }
                downImage.RaiseToTop();
            }

        }

        /// <summary>
        /// Null-safe. Only a playing player is stopped, and it jumps to its final frame so later
        /// animations start from the end pose.
        /// </summary>
        private void StopPlayer(AnimationPlayer player)
        {
            if (player != null)
            {
                if (player.State == AnimationPlayer.States.Playing)
                {
                    player.Stop(AnimationPlayer.EndActions.StopFinal);
                }
            }
        }

        private void PlayUpImageMotion()
        { 
            TNLog.D(" [------enter into SpinControl PlayUpImageMotion ------]");
            // The press animation is built once and reused. It moves the arrow to (-14, -7) and
            // then back to (-14, -4), with the second segment starting at
            // DURATION_SPINCONTROL_PRESS.
            if(upPressArrowAniPlayer == null){
            upPressArrowAniPlayer = new AnimationPlayer(AnimatorType.NUIAnimator);
             upPressArrowAniPlayer.AnimateTo(upImage, "position", new Vector3((-14), (-7), 0), 0, Constants.DURATION_SPINCONTROL_PRESS, AnimationCurve.Linear);
            upPressArrowAniPlayer.AnimateTo(upImage, "position", new Vector3((-14), (-4), 0), Constants.DURATION_SPINCONTROL_PRESS, Constants.DURATION_SPINCONTROL_RELEASE, AnimationCurve.Linear);
            }
            // Stopping first lets a quick repeated key press restart the motion from its final
            // pose instead of stacking a second playback.
            StopPlayer(upPressArrowAniPlayer);
            upPressArrowAniPlayer.Play();
        }

        private void PlayDownImageMotion()
        {
            TNLog.D(" [------enter into SpinControl PlayDownImageMotion ------]");
            if(downPressArrowAniPlayer == null){
            // Mirrors the up-arrow motion downward, to y 7 and then y 4, but is built with the
            // downImage and UserDefine constructor.
            downPressArrowAniPlayer = new AnimationPlayer(downImage,TVMotionType.UserDefine,AnimatorType.NUIAnimator);
            downPressArrowAniPlayer.AnimateTo(downImage, "position", new Vector3((-14), 7, 0), 0, Constants.DURATION_SPINCONTROL_PRESS, AnimationCurve.Linear);
            downPressArrowAniPlayer.AnimateTo(downImage, "position", new Vector3((-14), 4, 0), Constants.DURATION_SPINCONTROL_PRESS, Constants.DURATION_SPINCONTROL_RELEASE, AnimationCurve.Linear);
            }
            StopPlayer(downPressArrowAniPlayer);
            downPressArrowAniPlayer.Play();
        }
        

        private void PlayUpTextMotion()
        {
            TNLog.D(" [------enter into SpinControl PlayUpTextMotion ------]");
            // Start positions are reset on every call, while the animation targets are set only
            // once at creation. The old text starts in the slot, the new text starts 45 above it,
            // and both slide. previousTextValue holds the text from before the last TextValue
            // assignment.
            previousTextContent.PositionY = 0;
            previousTextContent.Text = previousTextValue;
            textContent.PositionY = -45;
            StopPlayer(upPressTextAniPlayer);
            if(upPressTextAniPlayer == null){
                upPressTextAniPlayer = new AnimationPlayer(Constants.DURATION_20FRAME, AnimatorType.NUIAnimator);
            upPressTextAniPlayer.AnimateTo(textContent, "PositionY", Constants.ORIGIN_POSITIONY, AnimationCurve.Basic);
            upPressTextAniPlayer.AnimateTo(previousTextContent, "PositionY", Constants.SPINCONTROL_POSITIONY_OFFSET, AnimationCurve.Basic);
            }
            upPressTextAniPlayer.Play();
        }

        private void PlayDownTextMotion()
        {
            TNLog.D(" [------enter into SpinControl PlayDownTextMotion ------]");
            // Same as PlayUpTextMotion but mirrored: the new text enters from 45 below, and the
            // old text moves to the negative offset.
            previousTextContent.PositionY = 0;
            previousTextContent.Text = previousTextValue;
            textContent.PositionY = 45;
            StopPlayer(downPressTextAniPlayer);
            if(downPressTextAniPlayer == null){
                downPressTextAniPlayer = new AnimationPlayer(Constants.DURATION_20FRAME, AnimatorType.NUIAnimator);
            downPressTextAniPlayer.AnimateTo(textContent, "PositionY", Constants.ORIGIN_POSITIONY, AnimationCurve.Basic);
            downPressTextAniPlayer.AnimateTo(previousTextContent, "PositionY", -Constants.SPINCONTROL_POSITIONY_OFFSET, AnimationCurve.Basic);
            }
            downPressTextAniPlayer.Play();
        }

        private void PlayArrowImageDimInMotion(ImageView image)
        {
            // The shared player is cleared and given a single opacity animation for the given
            // arrow on each call. The opposite dim-out is stopped first so the two do not fight.
            StopPlayer(arrowDimOutAniPlayer);
            arrowDimInAniPlayer.Clear();
            arrowDimInAniPlayer.AnimateTo(image, "Opacity", Constants.OPACITY_DIM, 0, Constants.DURATION_DIM_IN, AnimationCurve.Basic);
            arrowDimInAniPlayer.Play();
        }

        private void PlayArrowImageDimOutMotion(ImageView image)
        {
            // Restores the arrow to Constants.OPACITY_ORIGINAL. Any running dim-in is stopped
            // first.
            StopPlayer(arrowDimInAniPlayer);
            arrowDimOutAniPlayer.Clear();
            arrowDimOutAniPlayer.AnimateTo(image, "Opacity", Constants.OPACITY_ORIGINAL, 0, Constants.DURATION_DIM_OUT, AnimationCurve.Basic);
            arrowDimOutAniPlayer.Play();
        }

        private void Initialize()
        {
            previousTextValue = textValue;
            // Both arrows start disabled, but the first UpDownEnable call sets both flags to true
            // before it checks the limits.
            upEnable = false;//defult is invailed
            downEnable = false;//defult is invailed
            // The down arrow, up arrow and text mask are added in that order. ApplyAttributes
            // later fixes the drawing order with RaiseToTop.
            CreateDownImage();
            CreateUpImage();
            CreateTextContent();
            selectInAniPlayer = new AnimationPlayer(this, TVMotionType.SelectIn, AnimatorType.NUIAnimator);
            selectOutAniPlayer = new AnimationPlayer(this, TVMotionType.SelectOut, AnimatorType.NUIAnimator);
            // One list is used for two jobs. The full dim players get the text and both arrows,
            // and the list is then cleared and refilled with only the arrows for the arrow dim
            // players.
            List<View> subView = new List<View>() { textContent, upImage, downImage};
            dimInAniPlayer = new AnimationPlayer(subView,TVMotionType.DimIn, AnimatorType.NUIAnimator);
            dimOutAniPlayer = new AnimationPlayer(subView,TVMotionType.DimOut, AnimatorType.NUIAnimator);
            subView.Clear();
            subView.Add(upImage);
            subView.Add(downImage);
            arrowDimInAniPlayer = new AnimationPlayer(subView, TVMotionType.DimIn, AnimatorType.NUIAnimator);
            arrowDimOutAniPlayer = new AnimationPlayer(subView, TVMotionType.DimOut, AnimatorType.NUIAnimator);
            subView.Clear();
        }

        private void UpdateTextValue()
        {
            if (spinControlAttrs == null)
            {
                TNLog.D("spinControlAttrs is null.");
                return;
            }
            // Pending min, max and step are copied in first, so the clamping below sees the latest
            // limits.
            if (minValue.HasValue)
            {
                spinControlAttrs.MinValue = minValue;
            }
            if (maxValue.HasValue)
            {
                spinControlAttrs.MaxValue = maxValue;
            }
            if (stepValue.HasValue)
            {
                spinControlAttrs.Step = stepValue;
            }
            switch (spinType)
            {
                case SpinTypes.Number:
                    // With no current value, a placeholder is built from DefaultNumberValue. The
                    // modulo leaves a value below 10, so the loop runs at most once. For example,
                    // MaxValue 100 and "-" give "--", while MaxValue 7 gives "-".
                    if (spinControlAttrs.CurrentValue == null)
                    {
                        string tmpDefaultNumberValue = spinControlAttrs.DefaultNumberValue;
                        if (spinControlAttrs.MaxValue != null)
                        {
                            int tmpCurrOfMaxValue = spinControlAttrs.MaxValue.Value;
                            while (tmpCurrOfMaxValue / 10 > 0)
                            {
                                tmpDefaultNumberValue += spinControlAttrs.DefaultNumberValue;
                                tmpCurrOfMaxValue = tmpCurrOfMaxValue % 10;
                            }
                        }
                        TNLog.D("DefaultNumberValue is " + tmpDefaultNumberValue);
                        TextValue = tmpDefaultNumberValue;
                    }
                    else
                    {
                        // The current value is clamped into the range and stored back. A missing
                        // bound makes its comparison false, so that side is not clamped.
                        if (spinControlAttrs.CurrentValue < MinValue)
                        {
                            spinControlAttrs.CurrentValue = MinValue;
                        }
                        else if (spinControlAttrs.CurrentValue > MaxValue)
                        {
                            spinControlAttrs.CurrentValue = MaxValue;
                        }
                        // Formatted with TextFormat. For example, 5 with "00" shows "05", and a
                        // null format gives the plain number.
                        TextValue = spinControlAttrs.CurrentValue.Value.ToString(TextFormat);
                    }
                    break;
                case SpinTypes.Text:
                    // In Text mode the current value is used as an index into textArray. A missing
                    // value, a missing array, or an index at or past the array's length shows
                    // DefaultTextValue instead.
                    if (spinControlAttrs.CurrentValue != null && textArray != null && spinControlAttrs.CurrentValue.Value < textArray.Length)
                    {
                        TextValue = textArray[spinControlAttrs.CurrentValue.Value];
                    }
                    else
                    {
                        TextValue = spinControlAttrs.DefaultTextValue;
                    }
                    break;
            }
        }
    }
}

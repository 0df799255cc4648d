using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    ///A Spin control is a TV NUI UI component which allows selecting a value from a list of available values,
    ///it consists of a button group and a content display area.
    ///The content display area can display three kinds of content, these conents include a icon, a text string, and a number. 
    /// </summary>
    public partial class SpinControl : Button
    {
        /// <summary>
        /// Attribute of SpinControl for setting its style
        /// </summary>
        new public class Attributes : Button.Attributes
        {
            /// <summary>
            /// Minimun value for number type
            /// </summary>
            public int? MinValue = null;

            /// <summary>
            /// Maximum value for number type
            /// </summary>
            public int? MaxValue = null;

            /// <summary>
            ///  Current value
            /// </summary>
            public int? CurrentValue = null;

            /// <summary>
            /// Value increase or decrease
            /// </summary>
            public int? Step = null;

            /// <summary>
            /// Margin
            /// </summary>
            public float? TextMargin = null;
            
            /// <summary>
            /// MaskText Margin 
            /// </summary>
            public float? MaskTextMargin = null;
            
            /// <summary>
            /// Default TextValue for text type
            /// </summary>
            public string DefaultTextValue = null;
            
            /// <summary>
            /// Default TextValue  for number type
            /// </summary>
            public string DefaultNumberValue = null;

            /// <summary>
            /// UpImage state attributes
            /// </summary>
            public ImageAttributes[] UpImageAttrs = new ImageAttributes[5];

            /// <summary>
            /// DownImage state attributes
            /// </summary>
            public ImageAttributes[] DownImageAttrs = new ImageAttributes[5];

            /// <summary>
            /// TextMask state attributes
            /// </summary>
            public TextAttributes MaskTextAttrs = null;

            /// <summary>
            /// Text state attributes
            /// </summary>
            public TextAttributes[] TextAttrs = new TextAttributes[5];

            ///<summary>
            ///Default constructor.
            ///</summary>
            public Attributes()
            {
            }

            ///<summary>
            ///Copy constructor.
            ///</summary>
            ///<param name="attrs">The Attributes.</param>
            public Attributes(SpinControl.Attributes attrs) : base(attrs)
            {
                // Logging only; the copy happens below when attrs is not null.
                TNLog.D("Initialize SpinControl by Attributes!");
                if (attrs != null)
                {
                    TNLog.D("Initialize SpinControl by Attributes!");
                    //copy properties
                    for ( int i = 0 ; i < 5 ; i++){
                        // The state arrays have five slots, one per States value cast to int; each
                        // slot is cloned on its own so the copy never shares a state object with
                        // the source.
                        if(attrs.UpImageAttrs[i] != null)
                            this.UpImageAttrs[i] = attrs.UpImageAttrs[i].Clone() as ImageAttributes;
                        if(attrs.DownImageAttrs[i] != null)
                            this.DownImageAttrs[i] = attrs.DownImageAttrs[i].Clone() as ImageAttributes;
                        // TextAttrs is checked for null here while the image arrays are not, so a
                        // source with a null TextAttrs array still copies its image states.
                        if(attrs.TextAttrs != null && attrs.TextAttrs[i] != null)
                            this.TextAttrs[i] = attrs.TextAttrs[i].Clone() as TextAttributes;
                    }
                    if (attrs.MaskTextAttrs != null)
                        this.MaskTextAttrs = attrs.MaskTextAttrs.Clone() as TextAttributes;

                    // Only values that are set are copied, so a null in the source leaves this
                    // copy's own null untouched rather than overwriting it.
                    if (attrs.MinValue.HasValue) this.MinValue = attrs.MinValue;
                    if (attrs.MaxValue.HasValue) this.MaxValue = attrs.MaxValue;
                    if (attrs.CurrentValue.HasValue) this.CurrentValue = attrs.CurrentValue;
                    if (attrs.Step.HasValue) this.Step = attrs.Step;
                    if (attrs.TextMargin.HasValue) this.TextMargin = attrs.TextMargin;
                    if (attrs.MaskTextMargin.HasValue) this.MaskTextMargin = attrs.MaskTextMargin;
                    if (attrs.DefaultTextValue != null) this.DefaultTextValue = attrs.DefaultTextValue;
                    if (attrs.DefaultNumberValue != null) this.DefaultNumberValue = attrs.DefaultNumberValue;
                    TNLog.D("Initialize SpinControl by Attributes!");

                }
            }

            ///<inheritdoc/>
            override public Control.Attributes Clone()
            {
                // Clone goes through the copy constructor, so the state attributes come back as
                // fresh clones, not shared references.
                return new SpinControl.Attributes(this);
            }
        }//Attributes

        /// <summary>
        /// The constructor of SpinControl.
        /// </summary>
        /// <param name="style">Name of style.</param>
        public SpinControl( string style ) : base(style)
        {
            TNLog.D("Initialize SpinControl by style!");
            // Initialize creates the arrows, text labels and animation players; every other member
            // assumes they exist.
            Initialize();
        }

        /// <summary>
        /// The constructor of SpinControl.
        /// </summary>
        /// <param name="attributes">Attributes assigned to initialize SpinControl</param>
        public SpinControl( SpinControl.Attributes attributes = null ) : base( (Button.Attributes)attributes )
        {
            TNLog.D("Initialize SpinControl by Attributes!");
            Initialize();
        }

        /// <summary>
        /// TextFormat string is a number format for example:00 00.00 0,0.00 and so on. 
        /// </summary>
        public string TextFormat{ get; set; }

        /// <summary>
        /// Spin control type define the data of spin control displayed.
        /// </summary>
        public enum SpinTypes
        {
            /// <summary>
            /// Not be used.
            /// </summary>
            NONE,
            /// <summary>
            /// Contents of spin control is text.
            /// </summary>
            Text,
            /// <summary>
            /// Contents of spin control is number.
            /// </summary>
            Number,
        }

        /// <summary>
        /// SpinControl type property.Default value is SpinTypes.NONE.
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// 1.If set SpinType to SpinTypes.TEXT,must also set TextArray and TextValue.
        /// 2.If set SpinType to SpinTypes.NUMBER,must also set MinValue,MaxValue,CurrentValue,TextValue.
        /// </example>
        public SpinTypes SpinType
        {
            set
            {
                // The type is stored before UpdateTextValue so the switch in that method sees the
                // new type.
                spinType = value;
                UpdateTextValue();
                // The local limits are cleared after the text is refreshed, so a following
                // TextArray or MinValue/MaxValue/Step call sets them again for the new type.
                minValue = null;
                maxValue = null;
                stepValue = null;
                UpDownEnable();
            }
            get
            {
                // An unset type reads as NONE, but OnKey tests the nullable field, so keys are
                // still handled once any type, NONE included, has been assigned.
                return spinType ?? SpinTypes.NONE;
            }
        }
        private SpinTypes? spinType = null;

        /// <summary>
        /// TextArray property of SpinControl to get or set text content. 
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.TextArray = {"PAL","NTSC","AUTO","SECAM"};
        /// </example>
        public string[] TextArray
        {
            set
            {
                textArray = value;
                // A text list is indexed like a number range: 0 to Length - 1 in steps of 1. For
                // four entries that gives 0..3; for a null array maxValue becomes null.
                minValue = 0;
                maxValue = textArray?.Length - 1;
                stepValue = 1;
                UpdateTextValue();
            }
            get
            {
                // The getter returns a copy so callers cannot change the list behind the control;
                // it throws if no list was set.
                return (string[])textArray.Clone();
            }
        }

        /// <summary>
        /// TextValue property of SpinControl to get or set text content. 
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.TextValue = "Confirm";
        /// </example>
        public string TextValue
        {
            set
            {
                // The old value is kept so the up/down text animation can slide it out while the
                // new one slides in.
                previousTextValue = textValue;
                textValue = value;
                // A null value is stored but not pushed to the label, which keeps its last text.
                if (textValue != null)
                {
                    textContent.Text = textValue;
                }
            }
            get
            {
                return textValue;
            }
        }

        /// <summary>
        /// MinValue property of SpinControl it's the minimum number of spin control. 
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.MinValue = 1;
        /// </example>
        public int? MinValue
        {
            set
            {
                minValue = value;
                // The limit reaches the attributes only for the Number type; for Text, TextArray
                // has already set the range and this value waits in minValue until OnUpdate or
                // UpdateTextValue copies it.
                if(spinType == SpinTypes.Number &&  spinControlAttrs != null){
                    spinControlAttrs.MinValue = value;
                    UpDownEnable();
                }
            }
            get
            {
                 // The getters read the attributes, not the local field, so they throw before
                 // attributes have been applied and can differ from the last value set.
                 return spinControlAttrs.MinValue;
            }
        }

        /// <summary>
        /// MaxValue property of SpinControl it's the maximum number of spin control. 
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.MaxValue = 100;
        /// </example>
        public int? MaxValue
        {
            set
            {
                maxValue = value;
                if(spinType == SpinTypes.Number && spinControlAttrs != null){
                    spinControlAttrs.MaxValue = value;
                    UpDownEnable();
                }
            }
            get
            {
                 return spinControlAttrs.MaxValue;
            }
        }

        /// <summary>
        /// CurrentValue property of SpinControl it's current value of spin control. 
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1. CurrentValue = 2;
        /// </example>
        public int? CurrentValue
        {
            set
            {
                // The value is kept locally so OnUpdate can push it into attributes that arrive
                // later.
                currentValue = value;
                if (spinControlAttrs != null)
                {
                    spinControlAttrs.CurrentValue = value;
                    // UpdateTextValue clamps the value into MinValue..MaxValue and reformats the
                    // text, so reading CurrentValue back may give the clamped number.
                    UpdateTextValue();
                    UpDownEnable();
                }
            }
            get
            {
                return spinControlAttrs.CurrentValue;
            }
        }

        /// <summary>
        /// Step property of SpinControl it's increased and decreased value of spin control. 
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.StepValue = 1;
        /// </example>
        public int? Step
        {
            set
            {
                stepValue = value;
                if(spinType == SpinTypes.Number && spinControlAttrs != null){
                    spinControlAttrs.Step = value;
                }
            }
            get
            {
                 return spinControlAttrs.Step;
            }
        }

        /// <summary>
        /// StateEnable is Sate of enable for SpinCotrol.
        /// If set enable false, SpinControl can't Get current focusused when navigator read.  
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.StateEnable = true;
        /// </example>
        public bool StateEnable
        {
            set
            {
                isEnable = value;
                // The local flag is what OnKey and the focus handlers test; the base state is set
                // too so the base class styles the control.
                base.StateEnable = value;
                UpDownEnable();
            }
            get
            {
                return isEnable;
            }
        }

        /// <summary>
        ///  OnFocusGained event of SpinControl.
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.OnFocusGained();
        /// </example>
        public override void OnFocusGained()
        {
            TNLog.D("OnFocusGained enable flag is " + isEnable);
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            if (isEnable)
            { 
                UpdateState(States.Focused);
            }
            else
            { 
                UpdateState(States.Disabled_focused);
            }
            // After focus the next digit replaces the whole text instead of appending to it.
            firstInsert = true;
            UpDownEnable();
        }


        /// <summary>
        ///  OnFocusLost event of SpinControl.
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.OnFocusLost();
        /// </example>
        public override void OnFocusLost()
        {
            TNLog.D("OnFocusLost enable flag is " + isEnable);
            if (isEnable)
            {
                UpdateState(States.Normal);
            }
            else
            {
                UpdateState(States.Disabled);
            }
            // Leaving focus commits typed digits; text that does not parse falls back to the
            // stored value, which also redraws the old text.
            if (textValue != "" && spinType == SpinTypes.Number)
            {
                try
                {
                    CurrentValue = int.Parse(textValue);
                }
                catch
                {
                    CurrentValue = spinControlAttrs?.CurrentValue;
                }
            }
            else
            {
                // For Text type, or empty text, the stored value is reapplied, discarding any
                // half-typed entry.
                CurrentValue = spinControlAttrs?.CurrentValue;
            }
        }

        /// <summary>
        /// Releases any unmanaged resources used by this.
        /// You do not have to call this method if you use Tizen.NUI.NUIApplication.Run().
        /// </summary>
        /// <param name="type">The Dispose implict type.</param>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Players are stopped with Cancel before disposal so no animation keeps writing to a
            // view that is being released.
            if (type == DisposeTypes.Explicit)
            {
                if (selectInAniPlayer != null)
                {
                    selectInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    selectInAniPlayer.Clear();
                    selectInAniPlayer.Dispose();
                    selectInAniPlayer = null;
                }
                if (selectOutAniPlayer != null)
                {
                    selectOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    selectOutAniPlayer.Clear();
                    selectOutAniPlayer.Dispose();
                    selectOutAniPlayer = null;
                }
                if (arrowDimInAniPlayer != null)
                {
                    arrowDimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    arrowDimInAniPlayer.Clear();
                    arrowDimInAniPlayer.Dispose();
                    arrowDimInAniPlayer = null;
                }
                if (arrowDimOutAniPlayer != null)
                {
                    arrowDimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    arrowDimOutAniPlayer.Clear();
                    arrowDimOutAniPlayer.Dispose();
                    arrowDimOutAniPlayer = null;
                }
                if (dimInAniPlayer != null)
                {
                    dimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimInAniPlayer.Clear();
                    dimInAniPlayer.Dispose();
                    dimInAniPlayer= null;
                }
                if (dimOutAniPlayer != null)
                {
                    dimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimOutAniPlayer.Clear();
                    dimOutAniPlayer.Dispose();
                    dimOutAniPlayer = null;
                }
                if (upPressArrowAniPlayer != null)
                {
                    upPressArrowAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    upPressArrowAniPlayer.Clear();
                    upPressArrowAniPlayer.Dispose();
                    upPressArrowAniPlayer = null;
                }
                if (downPressArrowAniPlayer != null)
                {
                    downPressArrowAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    downPressArrowAniPlayer.Clear();
                    downPressArrowAniPlayer.Dispose();
                    downPressArrowAniPlayer = null;
                }
                if (upPressTextAniPlayer != null)
                {
                    upPressTextAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    upPressTextAniPlayer.Clear();
                    upPressTextAniPlayer.Dispose();
                    upPressTextAniPlayer = null;
                }
                if (downPressTextAniPlayer != null)
                {
                    downPressTextAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    downPressTextAniPlayer.Clear();
                    downPressTextAniPlayer.Dispose();
                    downPressTextAniPlayer = null;
                }
                if (upImage != null)
                {
                    Remove(upImage);
                    upImage.Dispose();
                    upImage = null;
                }
                if (downImage != null)
                {
                    Remove(downImage);
                    downImage.Dispose();
                    downImage = null;
                }
                if (textContent != null)
                {
                    // The two text labels are children of the mask label, so they are removed from
                    // it before the mask itself is removed and disposed.
                    maskTextContent.Remove(textContent);
                    textContent.Dispose();
                    textContent = null;
                }
                if(previousTextContent != null){
                    maskTextContent.Remove(previousTextContent);
                    previousTextContent.Dispose();
                    previousTextContent = null;
                }
                if (maskTextContent != null)
                {
                    Remove(maskTextContent);
                    maskTextContent.Dispose();
                    maskTextContent = null;
                }
            }
            // The base class runs last because the children above are detached from this view
            // first.
            base.Dispose(type);
        }

        /// <summary>
        /// Enable auto jump to next spin control.
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.AutoJumpEnable = true;
        /// </example>
        public bool AutoJumpEnable { set; get; }

        /// <summary>
        /// Verify input data.
        /// </summary>
        /// <code>Code example as followed</code>
        /// <example>
        /// SpinControl S1 = new SpinControl();
        /// S1.VerifyData()
        /// </example>
        public bool VerifyData()
        {
            // For Number type the typed text must parse and fall within MinValue..MaxValue; on
            // failure the stored value is restored and the text redrawn.
            if (spinType == SpinTypes.Number)
            {
                // Text that is empty or not a number restores the stored value.
                int tmpCurrentValue;
                if (!int.TryParse(TextValue, out tmpCurrentValue))
                {
                    CurrentValue = spinControlAttrs.CurrentValue;
                    return false;
                }
                // A null MaxValue or MinValue makes the comparison false, so that side is not
                // checked.
                if(tmpCurrentValue > MaxValue){
                    CurrentValue = spinControlAttrs.CurrentValue;
                    return false;
                }else if(tmpCurrentValue < MinValue){
                    CurrentValue = spinControlAttrs.CurrentValue;
                    return false;
                }else {
                    CurrentValue = tmpCurrentValue;
                    return true;
                }
            }else{
                return true;
            }
        }
    }
}

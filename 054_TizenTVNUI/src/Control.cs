using System;
using Tizen.NUI;

using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The base view of the controls: it tells of layout direction changes.
    /// </summary>
    public class ControlBase : View
    {
        public class DirectionChangedEventArgs : EventArgs
        {
            /// <summary>The direction of the parent (the system's).</summary>
            public UIDirection ParentUIDirection;

            /// <summary>The direction of the control itself.</summary>
            public UIDirection OwnUIDirection;
        }

        /// <summary>Raised when the layout direction changes.</summary>
        public event EventHandler<DirectionChangedEventArgs> UIDirectionChangedEvent;

        /// <summary>The layout direction the control follows: the system's.</summary>
        public UIDirection UIDirection => SystemProperty.Instance.UIDirection;

        protected void OnUIDirectionChanged(UIDirection direction)
        {
            UIDirectionChangedEvent?.Invoke(this, new DirectionChangedEventArgs { ParentUIDirection = direction, OwnUIDirection = direction });
        }
    }

    /// <summary>Where a control stands for the voice control: the control that handles it and its indices there.</summary>
    public class VoiceIndex
    {
        public Control TargetControl;
        public int IndexOfXAxis;
        public int IndexOfYAxis;
    }

    /// <summary>
    /// The base of the TV controls. A control is made from a style name (its look comes from the style
    /// of that name, for the control's size) or from attributes. Whenever the control is laid out on
    /// the window (when it joins the window, when its size changes there, and when the magnifier is
    /// switched), OnUpdate gets the attributes to apply. Focus and keys reach the control through
    /// OnFocusGained, OnFocusLost and OnKey; a control that holds other controls hands the focus on to
    /// one of them through FocusedControl.
    /// </summary>
    public partial class Control : ControlBase
    {
        /// <summary>
        /// The attributes of a control's look; each control has its own kind, derived from this.
        /// </summary>
        public class Attributes
        {
            public Attributes()
            {
            }

            public Attributes(Attributes attrs)
            {
            }

            public virtual Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>The attributes the control applied last (set by the control in OnUpdate).</summary>
        protected Attributes attrs;

        /// <summary>The name of the style the control was made from, or null.</summary>
        protected string style;

        private readonly Attributes givenAttrs;
        private Control focusedControl;

        public Control() : this((Attributes)null, null)
        {
        }

        public Control(Attributes attrs, string name = null)
        {
            givenAttrs = attrs;
            Setup(name);
        }

        public Control(string style, string name = null)
        {
            this.style = style;
            Setup(name);
        }

        private void Setup(string name)
        {
            if (name != null)
            {
                Name = name;
            }
            Focusable = true;
            FocusGained += (s, e) => GainFocus();
            FocusLost += (s, e) => LoseFocus();
            KeyEvent += (s, e) => OnKey(e.Key);
            Relayout += (s, e) => Update(GetLayoutAttributes());
            AccessibilityManager.Instance.EnlargeChanged += OnEnlargeChanged;
        }

        /// <summary>The attributes for the control's current size and settings: its style's, or those it was given.</summary>
        private Attributes GetLayoutAttributes()
        {
            if (style == null)
            {
                return givenAttrs;
            }
            bool enlargeState = EnlargeEnable && AccessibilityManager.Instance.Enlarge;
            return StyleSet.GetAttribute(style, Size, enlargeState, EnlargeType, SystemProperty.Instance.HighContrast);
        }

        /// <summary>Applies the attributes to the control.</summary>
        public void Update(Attributes attrs)
        {
            if (disposed)
            {
                return;
            }
            OnUpdate(attrs);
        }

        /// <summary>Applies the attributes to the control's views.</summary>
        protected virtual void OnUpdate(Attributes attrs)
        {
        }

        /// <summary>Sets the view's properties from the attributes (those the attributes hold).</summary>
        public static void ApplyAttributes(View view, ViewAttributes attrs)
        {
            AttributesHelper.ApplyAttributes(view, attrs);
        }

        // ---- focus and keys ----

        /// <summary>Whether the control has the focus (its own, or handed on by the control that holds it).</summary>
        public bool IsFocused { get; private set; }

        /// <summary>
        /// The control inside this one that has the focus. Setting it takes the focus from the one
        /// before and gives it to the new one.
        /// </summary>
        public Control FocusedControl
        {
            get => focusedControl;
            set
            {
                if (focusedControl == value)
                {
                    return;
                }
                var old = focusedControl;
                focusedControl = value;
                old?.LoseFocus();
                value?.GainFocus();
            }
        }

        private void GainFocus()
        {
            if (IsFocused)
            {
                return;
            }
            IsFocused = true;
            OnFocusGained();
        }

        private void LoseFocus()
        {
            if (!IsFocused)
            {
                return;
            }
            IsFocused = false;
            OnFocusLost();
        }

        /// <summary>Called when the control gets the focus.</summary>
        public virtual void OnFocusGained()
        {
        }

        /// <summary>Called when the control loses the focus.</summary>
        public virtual void OnFocusLost()
        {
        }

        /// <summary>Called with each key the control gets; true when the control took the key.</summary>
        public virtual bool OnKey(Key key)
        {
            return false;
        }

        /// <summary>A modal control keeps the keys to itself while it is shown.</summary>
        public bool StateModalEnable { get; set; }

        /// <summary>Whether a touch may give the control the focus.</summary>
        public bool StateFocusableOnTouchMode { get; set; } = true;

        /// <summary>Whether a touch on the control selects the item of the LinearView that holds it.</summary>
        public bool StateLinearViewSelect { get; set; }

        // ---- magnifier ----

        /// <summary>Whether the control follows the magnifier setting.</summary>
        public bool EnlargeEnable { get; set; } = true;

        /// <summary>What the magnifier enlarges in the control: all of it or its text only.</summary>
        public EnlargeType EnlargeType { get; set; } = EnlargeType.TextOnly;

        /// <summary>Called when the magnifier setting changes: the control is laid out again.</summary>
        protected virtual void OnEnlargeChanged(object sender, EventArgs e)
        {
            if (IsOnWindowNow && EnlargeEnable)
            {
                Update(GetLayoutAttributes());
            }
        }

        private bool IsOnWindowNow => Layer != null && Layer.Window != null;

        // ---- voice control ----

        /// <summary>Where the control stands for the voice control.</summary>
        public VoiceIndex VoiceIndex { get; } = new VoiceIndex();

        /// <summary>The words that select the control by voice.</summary>
        public string[] VoiceTexts { get; set; }

        /// <summary>The ids of translated words that select the control by voice.</summary>
        public string[] TranslatableVoiceTexts { get; set; }

        /// <summary>Whether the control answers voice and touch selection.</summary>
        public bool StateVoiceTouchEnable { get; set; } = true;

        // ---- show and hide ----

        /// <summary>Shows the control, fading its opacity and scaling it from the start to the end values.</summary>
        public virtual void ShowWithAnimation(string opacityMotionCurve = "Basic", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 0, float opacityEnd = 1, string scaleMotionCurve = "Elastic", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 0.96f, float scaleEnd = 1)
        {
            StopShowHide();
            showing = true;
            Opacity = opacityStart;
            Scale = new Vector3(scaleStart, scaleStart, 1);
            Show();
            showHideAni = new AnimationPlayer(AnimatorType.NUIAnimator);
            showHideAni.AnimateTo(this, "Opacity", opacityEnd, opacityStartTime, opacityStartTime + opacityDuration, AnimationStyle.GetAnimationCurve(opacityMotionCurve));
            showHideAni.AnimateTo(this, "Scale", new Vector3(scaleEnd, scaleEnd, 1), scaleStartTime, scaleStartTime + scaleDuration, AnimationStyle.GetAnimationCurve(scaleMotionCurve));
            showHideAni.Play();
        }

        /// <summary>
        /// Fades and scales the control to the end values, then hides it (and with autoDestroy,
        /// takes it off its parent and disposes it).
        /// </summary>
        public virtual void HideWithAnimation(string opacityMotionCurve = "Basic", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 1, float opacityEnd = 0, string scaleMotionCurve = "Out", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 1, float scaleEnd = 0.96f, bool autoDestroy = false)
        {
            StopShowHide();
            showing = false;
            Opacity = opacityStart;
            Scale = new Vector3(scaleStart, scaleStart, 1);
            showHideAni = new AnimationPlayer(AnimatorType.NUIAnimator);
            showHideAni.AnimateTo(this, "Opacity", opacityEnd, opacityStartTime, opacityStartTime + opacityDuration, AnimationStyle.GetAnimationCurve(opacityMotionCurve));
            showHideAni.AnimateTo(this, "Scale", new Vector3(scaleEnd, scaleEnd, 1), scaleStartTime, scaleStartTime + scaleDuration, AnimationStyle.GetAnimationCurve(scaleMotionCurve));
            showHideAni.Finished += (s, e) =>
            {
                Hide();
                if (autoDestroy)
                {
                    Unparent();
                    Dispose();
                }
            };
            showHideAni.Play();
        }

        private AnimationPlayer showHideAni;
        private bool showing;

        /// <summary>Whether a ShowWithAnimation is playing.</summary>
        protected bool IsShowAnimationPlaying() => showing && showHideAni != null && showHideAni.State == AnimationPlayer.States.Playing;

        /// <summary>Whether a HideWithAnimation is playing.</summary>
        protected bool IsHideAnimationPlaying() => !showing && showHideAni != null && showHideAni.State == AnimationPlayer.States.Playing;

        private void StopShowHide()
        {
            if (showHideAni != null)
            {
                showHideAni.Stop(AnimationPlayer.EndActions.Cancel);
                showHideAni.Dispose();
                showHideAni = null;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                AccessibilityManager.Instance.EnlargeChanged -= OnEnlargeChanged;
                StopShowHide();
                FocusedControl = null;
            }
            base.Dispose(type);
        }
    }
}

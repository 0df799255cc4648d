using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using Tizen.TV.NUI.GUIBuilder;
using System.ComponentModel;

namespace Tizen.TV.NUI
{

    /// <summary>
    /// DropdownButton is the button for dropdown menu.\n
    /// The DropdownButton is composed of the simple dropdown icon and button shape like a line or box.\n
    /// As it goes to push motion, the icon and background size changed as fade in/out.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class DropdownButton : Button
    {

        public new class Attributes : Button.Attributes
        {
            /// <summary>
            /// Drop-down icon attributes.
            /// </summary>
            /// <example>
            /// 
            /// dropDownIconAttrs = new ImageAttributes{ Size = new Size(34,34), Position = new Position(18,28), ResourceURL = "Images/drop_arrow.png" }
            /// 
            /// </example>
            /// <since_tizen> 6 </since_tizen>
            public ImageAttributes DropDownIconAttrs = new ImageAttributes();

            /// <summary>
            /// Drop-down line attributes.
            /// </summary>
            /// <example>
            /// 
            /// dropDownLineAttrs = new ImageAttributes{ Size = new Size(513,4), Position = new Position(5,34), ResourceURL = "Images/drop_bg.png" }
            /// 
            /// </example>
            /// <since_tizen> 6 </since_tizen>
            public ImageAttributes DropDownLineAttrs = new ImageAttributes();

            /// <summary>
            /// The dropdown icon resource URLs - 0: normal, 1: focused, 2: disabled, 3: pressed, 4:selected
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            internal string[] DropdownIcons = new string[5];

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public Attributes() : base() { }

            /// <summary>
            /// Copy Constructor
            /// </summary>
            /// <param name="attrs">A base attributes that inherits control attributes.</param>
            /// <since_tizen> 6 </since_tizen>
            public Attributes(DropdownButton.Attributes attrs) : base(attrs)
            {
                // With a null source, the new attributes keep their freshly made defaults.
                if (attrs == null)
                    return;

                if (attrs.DropDownIconAttrs != null)
                    this.DropDownIconAttrs = attrs.DropDownIconAttrs.Clone() as ImageAttributes;

                if (attrs.DropDownLineAttrs != null)
                    this.DropDownLineAttrs = attrs.DropDownLineAttrs.Clone() as ImageAttributes;

                // The icon array is cloned so edits to the copy do not reach the source. The
                // strings themselves are shared, which is harmless because they are immutable.
                if (attrs.DropdownIcons != null)
                    this.DropdownIcons = attrs.DropdownIcons.Clone() as string[];
            }

            /// <summary>
            /// Implementation of Cloneable interface
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public override Control.Attributes Clone()
            {
                // Cloning goes through the copy constructor, so image attributes and icon URLs are
                // copied rather than shared.
                return new DropdownButton.Attributes(this);
            }
        }

        /// <summary>
        /// Drop-down icon
        /// </summary>
        private ImageView dropdownIcon = null;

        /// <summary>
        /// Drop-down line
        /// </summary>
        private ImageView dropdownLine = null;

        /// <summary>
        /// animation history player for select in.
        /// </summary>
        private AnimationPlayer selectInAniPlayer;

        /// <summary>
        /// animation history player for select out.
        /// </summary>
        private AnimationPlayer selectOutAniPlayer;

        /// <summary>
        /// animation history player for dim in.
        /// </summary>
        private AnimationPlayer dimInAniPlayer;

        /// <summary>
        /// animation history player for dim out.
        /// </summary>
        private AnimationPlayer dimOutAniPlayer;

        /// <summary>
        /// Button state value to upadate the state between Normal, Focused, Disabled, Selected and Disabled_focused.
        /// </summary>
        private Button.States currentState = Button.States.Normal;

        /// <summary>
        /// Array of icon resource URLs - 0: normal, 1: focused, 2: disabled, 3: pressed, 4:selected
        /// </summary>
        private string[] dropdownIcons;

        /// <summary>
        /// Default constructor of DropdownButton for GUI builder.\n
        /// To use child class in GUI builder, \n
        /// default constructor is mandatory to set Position and Size. \n
        /// And can be added below codes if it is required. \n
        /// Customized Codes for GUI Builder.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public DropdownButton()
        {
            Initialize();
        }

        /// <summary>
        /// Constructor DropdownButton with attributes.
        /// </summary>
        /// <param name="attrs">Attributes of the DropdownButton.</param>
        /// <since_tizen> 6 </since_tizen>
        public DropdownButton(DropdownButton.Attributes attrs = null) : base(attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor DropdownButton with json string that describe button information
        /// </summary>
        /// <param name="style">A json string describing the propertis of Button</param>
        /// <since_tizen> 6 </since_tizen>
        public DropdownButton(string style) : base(style)
        {
            Initialize();
        }

        /// <summary>
        /// Dispose NUI item and its children
        /// Releases all resources used by this Tizen.NUI.BaseComponents.View.
        /// </summary>
        /// <param name="type">DisposeTypes</param>
        /// <since_tizen> 6 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here and releases nothing twice.
            if (disposed)
            {
                return;
            }

            // The animation players are released only on an explicit dispose. The base class is
            // called in every case.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                if (selectInAniPlayer != null)
                {
                    // Each player is cancelled before it is cleared and disposed, so no running
                    // animation touches the views after release. Setting it to null keeps the null
                    // checks in the motion methods meaningful.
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

                if (dimInAniPlayer != null)
                {
                    dimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimInAniPlayer.Clear();
                    dimInAniPlayer.Dispose();
                    dimInAniPlayer = null;
                }

                if (dimOutAniPlayer != null)
                {
                    dimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimOutAniPlayer.Clear();
                    dimOutAniPlayer.Dispose();
                    dimOutAniPlayer = null;
                }
            }

            // Call Dispose of base class
            base.Dispose(type);
        }

        /// <summary>
        /// The method that called in Control:Update().\n
        /// Partial update will be possible.\n
        /// Children class of UIComponents::Control should override this method.\n
        /// </summary>
        /// <param name="attrs"></param>
        /// <since_tizen> 6 </since_tizen>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D(string.Format("[{0}] Width: {1} Height: {2}", Name, SizeWidth, SizeHeight));

            // The first update stores the attributes, applies them in full, and then checks
            // dimming, because the disabled look may depend on attributes loaded from json. Later
            // updates reapply only when a different attributes object is passed. Passing the same
            // instance again does nothing.
            if (this.attrs == null)
            {
                this.attrs = attrs;
                SetAttribute(attrs as Attributes);

                EnsureDim();      // disabled icon can be changed accoding to the attributes when Component is updated with json.
            }
            else
            {
                Attributes currentAttrs = this.attrs as Attributes;
                Attributes targetAttrs = attrs as Attributes;

                if (targetAttrs != null && currentAttrs != targetAttrs)
                {
                    this.attrs = attrs;
                    SetAttribute(targetAttrs);
                }
            }
        }

        #region animations for selected state

        /// <summary>
        /// The method that is called when the button is entering into a selected state.\n
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        protected override void PlaySelectedInMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into DropdownButton playSelectInMotion ------");

            // stop all animations related with focused out of a button.
            StopFocusInMotion();

            // A running select-out motion is cancelled so the two select animations never run at
            // the same time.
            if (selectOutAniPlayer != null)
            {
                if (selectOutAniPlayer.State == AnimationPlayer.States.Playing)
                {
                    selectOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                }
            }

            selectInAniPlayer.Play();
        }

        /// <summary>
        /// The method that is called when the button is entering into the state from selected to usual.\n
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        protected override void PlaySelectedOutMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into DropdownButton playSelectOutMotion ------");

            // A running select-in motion is cancelled before select-out plays, for the same
            // reason.
            if (selectInAniPlayer != null)
            {
                if (selectInAniPlayer.State == AnimationPlayer.States.Playing)
                {
                    selectInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                }
            }

            selectOutAniPlayer.Play();
        }

        /// <summary>
        /// The method that is called when the selected animation should be stopped.\n
        /// </summary>
        /// <param name="action">Indicates the action should be done after all animations stop. default is Cancel.</param>
        /// <since_tizen> 6 </since_tizen>
        protected override void StopSelectedMotion(Tizen.NUI.Animation.EndActions action = Tizen.NUI.Animation.EndActions.Cancel)
        {
            TNLog.D($"[{Name}] ------ enter into button StopSelectedMotion ------");

            if (selectInAniPlayer != null)
            {
                if (selectInAniPlayer.State == AnimationPlayer.States.Playing)
                {
                    selectInAniPlayer.Stop(action);
                }
            }

            if (selectOutAniPlayer != null)
            {
                if (selectOutAniPlayer.State == AnimationPlayer.States.Playing)
                {
                    selectOutAniPlayer.Stop(action);
                }
            }
        }
        #endregion animations for selected state

        /// <summary>
        /// Play animation to dim in
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        protected override void PlayDimInMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into button PlayDimInMotion ------");

            // The base dim motion runs first; this one then adds the icon's own dim animation.
            base.PlayDimInMotion();

            // A running dim-out is cancelled so the icon is not driven by two animations at once.
            if (dimOutAniPlayer != null)
            {
                if (dimOutAniPlayer.State == AnimationPlayer.States.Playing)
                {
                    dimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                }
            }

            dimInAniPlayer.Play();
        }

        /// <summary>
        /// Play animation to dim out
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        protected override void PlayDimOutMotion()
        {
            TNLog.D("[" + Name + "] ------ enter into button PlayDimOutMotion ------");

            base.PlayDimOutMotion();

            // A running dim-in is cancelled before dim-out plays.
            if (dimInAniPlayer != null)
            {
                if (dimInAniPlayer.State == AnimationPlayer.States.Playing)
                {
                    dimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                }
            }

            dimOutAniPlayer.Play();
        }

        /// <summary>
        /// Update button state
        /// <para> This function is triggered when the following APIs are called</para>
        /// <para> (onFocusGained, OnFocusLost, OnTap, onFocused, onUnFocused, onSelected, onRegistered, onUpdate)</para>
        /// </summary>
        /// <param name="targetState">State to be changed</param>
        /// <since_tizen> 5 </since_tizen>
        protected override void UpdateState(Button.States targetState)
        {
            TNLog.D(string.Format("[{0}][{1}] currentState: {2} targetState: {3}", Name, ID, currentState, targetState));
            base.UpdateState(targetState);

            // The arrow image follows the state. Index 1 is used for Focused, 4 for Selected and 0
            // for every other state, including Disabled and Disabled_focused. Indexes 2 and 3 are
            // never read here. The array must hold at least 5 entries.
            Attributes currentAttributes = this.attrs as Attributes;
            currentState = targetState;
            if ((currentAttributes != null) && (currentAttributes.DropdownIcons != null))
            {
                dropdownIcons = currentAttributes.DropdownIcons;
                if (currentState == States.Focused)
                {
                    dropdownIcon.ResourceUrl = dropdownIcons[1];
                }
                else if (currentState == States.Selected)
                {
                    dropdownIcon.ResourceUrl = dropdownIcons[4];
                }
                else
                {
                    dropdownIcon.ResourceUrl = dropdownIcons[0];
                }
            }

            // Both images are raised after the base update so they draw above the other children
            // of the button.
            dropdownIcon.RaiseToTop();
            dropdownLine.RaiseToTop();
        }

        /// <summary>
        /// Called when enter key(equal or middle enter key) is pressed
        /// </summary>
        /// <param name="currentState">Button's current state</param>
        /// <since_tizen> 5 </since_tizen>
        protected override void OnEnterKey(States currentState)
        {
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
            // The enter key always moves to Selected and plays the select sound, whatever the
            // incoming state. Unlike a tap, it does not toggle.
            currentState = States.Selected;
            UpdateState(currentState);
        }

        /// <summary>
        /// Triggers whenever the button is tapped. This is a dependent member method for OnTap().\n
        /// A button toggles between the Selected state and the Focused state when it is tapped.
        /// </summary>
        /// <param name="currentState">Button's current state</param>
        /// <since_tizen> 5 </since_tizen>
        internal override void OnTap(States currentState)
        {
            TNLog.I($"[{Name}][{ID}] currentState:{currentState} this.currentState: {this.currentState}");

            // A tap on a selected button returns it to Focused without a sound. Any other state
            // becomes Selected and plays the select sound.
            if (currentState == States.Selected)
            {
                UpdateState(States.Focused);
            }
            else
            {
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                UpdateState(States.Selected);
            }
        }

        /// <inheritdoc/>
        /// <since_tizen> 5 </since_tizen>
        public override void OnFocusLost()
        {
            TNLog.I($"[{Name}][{ID}] <<<<<<<<<");

            // Only Focused and Disabled_focused lose their focus look. A Selected button stays
            // Selected after focus leaves.
            if (currentState == States.Focused)
            {
                UpdateState(States.Normal);
            }
            else if (currentState == States.Disabled_focused)
            {
                UpdateState(States.Disabled);
            }

            HideTooltips();
        }

        /// <inheritdoc/>
        /// <since_tizen> 5 </since_tizen>
        public override void OnFocusGained()
        {
            TNLog.I($">>>>>>>>> [{Name}][{ID}]");
            // The move sound plays on every focus gain, even when the state does not change.
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);

            if (currentState == States.Normal)
            {
                UpdateState(States.Focused);
            }
            else if (currentState == States.Disabled)
            {
                UpdateState(States.Disabled_focused);
            }
            else if (currentState == States.Selected)
            {
                UpdateState(States.Focused);
            }

            ShowTooltips();
        }

        /// <summary>
        /// Set the dimming if required.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        internal override void EnsureDim()
        {
            base.EnsureDim();

            // This only lowers the icon opacity while disabled. Nothing here restores it when the
            // button is enabled again.
            if (StateEnable == false)
            {
                dropdownIcon.Opacity = Constants.OPACITY_DIM;
            }
        }


        /// <summary>
        /// Initialize an instance of DropdownButton
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        private void Initialize()
        {
            // TopLeft origin and pivot make Position an offset from the button's top-left corner,
            // which the right-to-left math depends on.
            dropdownIcon = new ImageView()
            {
                Name = "Icon",
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft
            };
            this.Add(dropdownIcon);

            dropdownLine = new ImageView()
            {
                Name = "Line",
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft
            };
            this.Add(dropdownLine);

            // Positions are mirrored again whenever the UI direction changes after creation.
            UIDirectionChangedEvent += OnUIDirectionChagned;

            // The select motions animate the whole button, while the dim motions animate only the
            // arrow icon.
            selectInAniPlayer = new AnimationPlayer(this, TVMotionType.SelectIn, AnimatorType.NUIAnimator);
            selectOutAniPlayer = new AnimationPlayer(this, TVMotionType.SelectOut, AnimatorType.NUIAnimator);
            dimInAniPlayer = new AnimationPlayer(dropdownIcon, TVMotionType.DimIn, AnimatorType.NUIAnimator);
            dimOutAniPlayer = new AnimationPlayer(dropdownIcon, TVMotionType.DimOut, AnimatorType.NUIAnimator);
        }

        /// <summary>
        /// Set DropdownButton attributes.
        /// </summary>
        /// <param name="attrs">DropdownButton attributes</param>
        /// <since_tizen> 6 </since_tizen>
        private void SetAttribute(Attributes attrs)
        {
            TNLog.D("[" + Name + "] ------ enter into DropdownButton SetAttributes ------");

            SetAttributes(attrs);

            if (attrs != null && attrs.DropDownIconAttrs != null)
            {
                if (attrs.DropDownIconAttrs.Size != null)
                {
                    dropdownIcon.Size = attrs.DropDownIconAttrs.Size;
                }

                if (attrs.DropDownIconAttrs.Position != null)
                {
                    if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                    {
                        // In right-to-left layouts the X offset is measured from the right edge
                        // instead of the left. For example, with a button 600 wide, an icon 34
                        // wide and X = 18, the icon's X is 600 - 34 - 18 = 548. This uses the icon
                        // width that was just assigned above, so the size must be set before the
                        // position.
                        dropdownIcon.Position = new Position(
                            SizeWidth - dropdownIcon.SizeWidth - attrs.DropDownIconAttrs.Position.X,
                            attrs.DropDownIconAttrs.Position.Y, 0);
                    }
                    else
                    {
                        dropdownIcon.Position = attrs.DropDownIconAttrs.Position;
                    }
                }

                if (attrs.DropDownIconAttrs.ResourceURL != null)
                {
                    dropdownIcon.ResourceUrl = attrs.DropDownIconAttrs.ResourceURL;
                }
            }

            if (attrs != null && attrs.DropDownLineAttrs != null)
            {
                if (attrs.DropDownLineAttrs.Size != null)
                {
                    dropdownLine.Size = attrs.DropDownLineAttrs.Size;
                }

                if (attrs.DropDownLineAttrs.Position != null)
                {
                    if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                    {
                        // The line is mirrored the same way as the icon. For example, with a
                        // button 600 wide, a line 513 wide and X = 5, the line's X is 600 - 513 -
                        // 5 = 82. The Y offset and a Z of 0 are kept as given.
                        dropdownLine.Position = new Position(
                            SizeWidth - dropdownLine.SizeWidth - attrs.DropDownLineAttrs.Position.X,
                            attrs.DropDownLineAttrs.Position.Y, 0);
                    }
                    else
                    {
                        dropdownLine.Position = attrs.DropDownLineAttrs.Position;
                    }
                }

                if (attrs.DropDownLineAttrs.ResourceURL != null)
                {
                    dropdownLine.ResourceUrl = attrs.DropDownLineAttrs.ResourceURL;
                }
            }

            // The icon is picked again for the current state after the attributes are applied.
            // When DropdownIcons is set, that state icon replaces the ResourceURL that was just
            // assigned.
            States state = CurrentState;
            UpdateState(state);
        }

        /// <summary>
        /// when UIDirection is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUIDirectionChagned(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            TNLog.D($"[{Name}] e.ParentUIDirection: {e.ParentUIDirection} e.OwnUIDirection: {e.OwnUIDirection}");

            // Before the first OnUpdate there are no attributes to reposition from, so nothing is
            // moved.
            if (attrs == null)
                return;

            Attributes currentAttrs = this.attrs as Attributes;

            // No need to change datasource according the UIDirection change.
            if (currentAttrs != null)
            {
                // Only X changes on a direction flip; Y stays as it was. The new direction comes
                // from the parent's direction. Any value other than Rtl or Ltr leaves the position
                // untouched.
                if (dropdownIcon != null && (currentAttrs.DropDownIconAttrs?.Position != null))
                {
                    if (e.ParentUIDirection == UIDirection.Rtl)
                    {
                        // This is the same mirror formula used in SetAttribute: button width minus
                        // icon width minus the configured X.
                        this.dropdownIcon.PositionX = this.SizeWidth - this.dropdownIcon.SizeWidth
                            - currentAttrs.DropDownIconAttrs.Position.X;
                    }
                    else if (e.ParentUIDirection == UIDirection.Ltr)
                    {
                        this.dropdownIcon.PositionX = currentAttrs.DropDownIconAttrs.Position.X;
                    }
                }

                if (dropdownLine != null && (currentAttrs.DropDownLineAttrs?.Position != null))
                {
                    if (e.ParentUIDirection == UIDirection.Rtl)
                    {
                        this.dropdownLine.PositionX = this.SizeWidth - this.dropdownLine.SizeWidth
                            - currentAttrs.DropDownLineAttrs.Position.X;
                    }
                    else if (e.ParentUIDirection == UIDirection.Ltr)
                    {
                        this.dropdownLine.PositionX = currentAttrs.DropDownLineAttrs.Position.X;
                    }
                }
            }
        }
    }
}

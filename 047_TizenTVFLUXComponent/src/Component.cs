using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The base of the FLUX controls. A component made with a preset name takes the preset's values:
    /// its unit size and bounds, its element tree (the preset's elements by id: "1" is the root, "1-2" a
    /// child of "1"), and its state values. Its state (normal, selected or disabled, focused, checked)
    /// follows focus and its properties; each move sets the state's values on it, colours it
    /// (ApplyStateColor), runs the state actions, and is handed on to its elements. Keys go to OnKey
    /// (arrow keys are counted by RepeatKeyManager first).
    /// </summary>
    public class Component : ComponentBase, IStatable
    {
        /// <summary>The element tree, by id (from the preset).</summary>
        internal Dictionary<string, ComponentBase> elements = new Dictionary<string, ComponentBase>();
        /// <summary>The elements' ids by their names (from the preset).</summary>
        internal Dictionary<string, string> elementName = new Dictionary<string, string>();
        internal string presetName;
        internal FluxAnimationPlayer appearAnimationPlayer;
        internal FluxAnimationPlayer disappearAnimationPlayer;

        private StateMachine state;
        private FluxAnimationPlayer stateMotionPlayer;
        private FluxAnimationPlayer pressMotionPlayer;
        private EventHandler<DirectionChangedEventArgs> uiDirectionChangedHandler;

        public Component()
        {
            Initialize();
            State = new StateMachine();
        }

        public Component(string preset, string name = null)
        {
            Initialize();
            presetName = preset;
            if (name != null)
            {
                Name = name;
            }

            PresetBase presetBase = preset == null ? null : PresetManager.GetPreset(preset);
            var machine = new StateMachine();
            if (presetBase != null)
            {
                if (presetBase.UnitSize != null)
                {
                    UnitSize = presetBase.UnitSize;
                }
                if (presetBase.MinimumUnitSize != null)
                {
                    MinimumUnitSize = new UnitSize(presetBase.MinimumUnitSize.Width, presetBase.MinimumUnitSize.Height);
                }
                if (presetBase.MaximumUnitSize != null)
                {
                    MaximumUnitSize = new UnitSize(presetBase.MaximumUnitSize.Width, presetBase.MaximumUnitSize.Height);
                }
                elements = presetBase.elements;
                elementName = presetBase.ElementName;
                machine.Merge(presetBase.ComponentState);
            }
            State = machine;
            CreateTree();
            if (presetBase?.ThemeBackgroundColorPreset != null)
            {
                ThemeBackgroundColorPreset = presetBase.ThemeBackgroundColorPreset;
            }
            InitializeComponent(presetBase);
        }

        /// <summary>The arguments of UIDirectionChangedEvent.</summary>
        public class DirectionChangedEventArgs : EventArgs
        {
            public UIDirection ParentUIDirection { get; set; }
            public UIDirection OwnUIDirection { get; set; }
        }

        /// <summary>Raised when the UI's direction changes.</summary>
        public event EventHandler<DirectionChangedEventArgs> UIDirectionChangedEvent
        {
            add => uiDirectionChangedHandler += value;
            remove => uiDirectionChangedHandler -= value;
        }

        #region State

        public StateMachine State
        {
            get => state;
            set
            {
                if (value == null)
                {
                    return;
                }
                if (state != null)
                {
                    value.stateController.CopyFrom(state.stateController);
                }
                state = value;
                state.Attach(this);
            }
        }

        public bool Disabled
        {
            get => state.stateController.IsDisabledState;
            set
            {
                state.stateController.IsDisabledState = value;
                UpdateState();
            }
        }

        public bool Selected
        {
            get => state.stateController.IsSelectedState;
            set
            {
                state.stateController.IsSelectedState = value;
                UpdateState();
            }
        }

        public bool Checked
        {
            get => state.stateController.IsCheckedState;
            set
            {
                state.stateController.IsCheckedState = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Whether the component follows the state of the component it is an element of, and hands its
        /// own on to its elements.
        /// </summary>
        public bool EnablePropagateState { get; set; } = true;

        /// <summary>Whether the component scales up while focused.</summary>
        public bool DefaultFocusMotionEnabled { get; set; }

        /// <summary>Whether the component plays the select motion when it becomes selected.</summary>
        public bool DefaultSelectMotionEnabled { get; set; }

        /// <summary>Whether a list's long press (a held key) is moving this item.</summary>
        public bool LongPressed { get; set; }

        /// <summary>Whether the component looks focused (it follows the focus, and can be set without it).</summary>
        public bool Focused
        {
            get => state.stateController.IsFocusedState;
            set
            {
                state.stateController.IsFocusedState = value;
                UpdateState();
            }
        }

        public bool IsFocused => Focused;

        /// <summary>Whether moving the focus onto this item plays the move sound (a list's items).</summary>
        public bool AudioFeedbackEnabled { get; set; } = true;

        /// <summary>Whether the focus navigation takes this item's position as it is, without rounding.</summary>
        public bool AutoFocusRoundingOffEnabled { get; set; }

        /// <summary>Changes the state to the named one (a state name made of its parts, e.g. "DisabledFocused").</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ChangeState(string stateName)
        {
            if (stateName == null)
            {
                return;
            }
            var controller = state.stateController;
            controller.IsDisabledState = stateName.StartsWith(StateUtility.Disabled, StringComparison.Ordinal);
            controller.IsSelectedState = stateName.StartsWith(StateUtility.Selected, StringComparison.Ordinal);
            controller.IsFocusedState = stateName.Contains(StateUtility.Focused);
            controller.IsCheckedState = stateName.EndsWith(StateUtility.Checked, StringComparison.Ordinal);
            UpdateState();
        }

        public void UpdateStateProperty(string stateName, string propertyName, object value)
        {
            state.ChangeStatePropertyValue(stateName, propertyName, value);
        }

        public void AddUserStateProperty(string userStateName, UserState user)
        {
            state.AddUserState(userStateName, user);
        }

        public void ApplyUserState(string userStateName)
        {
            state.ApplyUserState(userStateName);
        }

        public void UnApplyUserState(string userStateName)
        {
            state.UnApplyUserState(userStateName);
        }

        /// <summary>Moves to the state the parts now make, and hands it on to the elements.</summary>
        private void UpdateState()
        {
            string from = state.CurrentState;
            if (state.Update())
            {
                OnStateChanged(from, state.CurrentState);
            }
            PropagateState();
        }

        private void OnStateChanged(string from, string to)
        {
            ApplyStateColor(state.PresetState);
            ChangeStateColor();

            bool wasFocused = from.Contains(StateUtility.Focused);
            bool isFocused = to.Contains(StateUtility.Focused);
            if (DefaultFocusMotionEnabled && wasFocused != isFocused)
            {
                PlayStateMotion(isFocused ? MotionTypes.FocusIn_01 : MotionTypes.FocusOut_01);
            }
            bool wasSelected = from.StartsWith(StateUtility.Selected, StringComparison.Ordinal);
            bool isSelected = to.StartsWith(StateUtility.Selected, StringComparison.Ordinal);
            if (DefaultSelectMotionEnabled && wasSelected != isSelected)
            {
                PlayStateMotion(isSelected ? MotionTypes.Select_In : MotionTypes.Select_Out);
            }
        }

        /// <summary>Ends the state motion that plays, at its end values.</summary>
        public void StopPlayingMotion()
        {
            stateMotionPlayer?.Stop(FluxAnimationPlayer.EndActions.StopFinal);
        }

        private void PlayStateMotion(MotionTypes motion)
        {
            stateMotionPlayer?.Reset(FluxAnimationPlayer.EndActions.StopFinal);
            stateMotionPlayer = new FluxAnimationPlayer(motion);
            PrepareStateMotion(stateMotionPlayer);
            stateMotionPlayer.Play();
        }

        /// <summary>The elements that are components take this component's state (unless they keep their own).</summary>
        private void PropagateState()
        {
            if (!EnablePropagateState)
            {
                return;
            }
            foreach (var element in elements.Values.OfType<Component>().ToArray())
            {
                if (element == this || !element.EnablePropagateState || element.state == null)
                {
                    continue;
                }
                element.state.stateController.CopyFrom(state.stateController);
                element.UpdateState();
            }
        }

        /// <summary>Colours the component for the state: its background takes the chip of its preset for the state.</summary>
        internal virtual void ApplyStateColor(string currentState)
        {
            if (themeBackgroundColorPreset != null && themeBackgroundColorChip == null)
            {
                MapBackgroundColor(ColorPresetManager.GetColorPreset(themeBackgroundColorPreset)?.ColorPresetSet[currentState]);
            }
        }

        /// <summary>The motion the component plays when its state moves (focus, select): to the motion's values.</summary>
        internal virtual void PrepareStateMotion(FluxAnimationPlayer animator)
        {
            if (animator != null)
            {
                animator.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                animator.AnimateTo(this);
            }
        }

        [Obsolete("User don't need to inherit this API.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void ChangeStateColor()
        {
        }

        #endregion State

        #region Elements

        /// <summary>An element by its name (or, failing that, by its id).</summary>
        public ComponentBase GetElement(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (elementName != null && elementName.TryGetValue(name, out var id) && elements.TryGetValue(id, out var element))
            {
                return element;
            }
            return elements.TryGetValue(name, out var byId) ? byId : null;
        }

        /// <summary>Puts each element under its parent element (by id), and the root elements under this component.</summary>
        internal void CreateTree()
        {
            foreach (var pair in elements.OrderBy(p => p.Key.Count(c => c == '-')).ThenBy(p => p.Key, StringComparer.Ordinal).ToArray())
            {
                AddToParent(pair.Value);
            }
        }

        /// <summary>Takes the elements off the tree and disposes of them.</summary>
        internal void DestroyTree()
        {
            foreach (var element in elements.Values.ToArray())
            {
                if (element == null || element == this)
                {
                    continue;
                }
                element.Unparent();
                element.Dispose();
            }
            elements.Clear();
        }

        /// <summary>Puts an element under its parent element by its id (a root element under this component).</summary>
        internal void AddToParent(ComponentBase element)
        {
            if (element == null)
            {
                return;
            }
            string id = elements.FirstOrDefault(p => p.Value == element).Key;
            View parent = this;
            if (id != null)
            {
                int dash = id.LastIndexOf('-');
                if (dash > 0 && elements.TryGetValue(id.Substring(0, dash), out var parentElement) && parentElement != null)
                {
                    parent = parentElement;
                }
            }
            if (element.GetParent() != parent)
            {
                parent.Add(element);
            }
        }

        internal void RemoveFromParent(ComponentBase element)
        {
            element?.Unparent();
        }

        /// <summary>Called once the preset's elements are in the tree: the component binds its state to them.</summary>
        internal virtual void InitializeComponent(PresetBase preset)
        {
        }

        #endregion Elements

        #region Layout

        public override void UpdateLayout()
        {
            PreUpdateLayout();
            base.UpdateLayout();
            PostUpdateLayout();
        }

        /// <summary>Lays the elements out at the component's present size (its Wrap elements keep their own sizes).</summary>
        internal void UpdateLayoutWithoutSize()
        {
            base.UpdateLayout();
        }

        internal virtual void PreUpdateLayout()
        {
        }

        internal virtual void PostUpdateLayout()
        {
        }

        /// <summary>The height the component needs at its width, in units: its own height.</summary>
        internal virtual int GetHeightByWidth()
        {
            return UnitSizeHeight;
        }

        #endregion Layout

        #region Focus and keys

        /// <summary>Makes the component look focused (SetFocus) or not (KillFocus), without moving the focus.</summary>
        public virtual void SetFocus() => Focused = true;

        public virtual void KillFocus() => Focused = false;

        /// <summary>The child takes this component's state from now on, as the elements do.</summary>
        public void JoinStatePropagation(Component child)
        {
            if (child != null && child != this && !elements.ContainsValue(child))
            {
                elements["joined:" + child.ID] = child;
                PropagateState();
            }
        }

        /// <summary>Called when the component gains the focus (after its state became focused).</summary>
        public virtual void OnFocusGained()
        {
        }

        public virtual void OnFocusLost()
        {
        }

        /// <summary>A key that came to the component: answers whether it took the key.</summary>
        public virtual bool OnKey(Key key)
        {
            return false;
        }

        private void OnFocusGainedEvent(object sender, EventArgs e)
        {
            state.stateController.IsFocusedState = true;
            UpdateState();
            OnFocusGained();
        }

        private void OnFocusLostEvent(object sender, EventArgs e)
        {
            state.stateController.IsFocusedState = false;
            UpdateState();
            OnFocusLost();
        }

        private bool OnKeyEventReceived(object sender, KeyEventArgs e)
        {
            string name = e.Key.KeyPressedName;
            if (name == "Left" || name == "Right" || name == "Up" || name == "Down")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    RepeatKeyManager.Instance.KeyPressed(name);
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    RepeatKeyManager.Instance.KeyReleased(name);
                }
            }
            return OnKey(e.Key);
        }

        #endregion Focus and keys

        #region Motion

        /// <summary>The press motion: down to the press scale, then back up.</summary>
        public void PlayPressFeedbackAnimation()
        {
            pressMotionPlayer?.Reset(FluxAnimationPlayer.EndActions.StopFinal);
            pressMotionPlayer = new FluxAnimationPlayer(MotionTypes.Basic_01);
            float release = state.CurrentState.Contains(StateUtility.Focused) && DefaultFocusMotionEnabled ? Constant.SCALE_RELEASE : Constant.SCALE_ORIGINAL;
            pressMotionPlayer.AnimateTo(this, "Scale", new Vector3(Constant.SCALE_PRESS, Constant.SCALE_PRESS, Constant.SCALE_ORIGINAL), 0, Constant.DURATION_PRESS, CurveValues.BasicCurve);
            pressMotionPlayer.AnimateTo(this, "Scale", new Vector3(release, release, Constant.SCALE_ORIGINAL), Constant.DURATION_PRESS, Constant.DURATION_PRESS + Constant.DURATION_RELEASE, CurveValues.BasicCurve);
            pressMotionPlayer.Play();
        }

        /// <summary>Shows the component with its appear motion.</summary>
        public void ShowWithAppearAnimation()
        {
            if (disappearAnimationPlayer != null)
            {
                disappearAnimationPlayer.Finished -= OnDisappearFinished;
            }
            appearAnimationPlayer ??= GetAppearAnimator();
            Show();
            PlayAppearAnimation();
        }

        /// <summary>Hides the component once its disappear motion has played (at once when it has none).</summary>
        public void HideWithDisappearAnimation()
        {
            disappearAnimationPlayer ??= GetDisappearAnimator();
            if (disappearAnimationPlayer == null)
            {
                PlayDisappearAnimation();
                Hide();
                return;
            }
            disappearAnimationPlayer.Finished -= OnDisappearFinished;
            disappearAnimationPlayer.Finished += OnDisappearFinished;
            PlayDisappearAnimation();
        }

        private void OnDisappearFinished(object sender, EventArgs e)
        {
            if (disappearAnimationPlayer != null)
            {
                disappearAnimationPlayer.Finished -= OnDisappearFinished;
            }
            Hide();
        }

        internal virtual FluxAnimationPlayer GetAppearAnimator()
        {
            return null;
        }

        internal virtual FluxAnimationPlayer GetDisappearAnimator()
        {
            return null;
        }

        internal virtual void PlayAppearAnimation()
        {
            appearAnimationPlayer?.Play(this);
        }

        internal virtual void PlayDisappearAnimation()
        {
            disappearAnimationPlayer?.Play(this);
        }

        /// <summary>Applies the scale the component shows at (for the screen and the magnifier).</summary>
        internal virtual void ApplyScaleValue()
        {
        }

        #endregion Motion

        #region Theme

        internal const string LogTag = LogUtility.LogTag;

        /// <summary>The background's colour preset (a chip for each state) and colour chip; a chip set wins over the preset.</summary>
        internal string themeBackgroundColorPreset;
        internal string themeBackgroundColorChip;
        /// <summary>Whether the background colour is mapped to a chip of the theme.</summary>
        internal bool isMap;

        public string ThemeBackgroundColorPreset
        {
            get => themeBackgroundColorPreset;
            set => SetThemeColorPreset(value);
        }

        public string ThemeBackgroundColorChip
        {
            get => themeBackgroundColorChip;
            set => SetThemeColorChip(value);
        }

        /// <summary>Maps the background colour to a chip of the theme (once mapped, the mapping is changed).</summary>
        private void MapBackgroundColor(string colorChip)
        {
            if (colorChip == null)
            {
                return;
            }
            if (!isMap)
            {
                ThemeHelper.Instance.MapColorChip(this, "BackgroundColor", colorChip);
                isMap = true;
            }
            else
            {
                ThemeHelper.Instance.ChangeColorchip(this, "BackgroundColor", colorChip);
            }
        }

        /// <summary>Called after the theme changed or the component was laid out anew.</summary>
        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnHighContrastChanged(object sender, EventArgs e)
        {
        }

        protected virtual void OnEnlargeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>Follows the high-contrast setting.</summary>
        internal virtual void HandleHighcontrast(bool isHighcontrast)
        {
        }

        /// <summary>The background takes the preset's chip of the current state (unless a chip is set).</summary>
        internal virtual void SetThemeColorPreset(string colorPreset)
        {
            themeBackgroundColorPreset = colorPreset;
            if (themeBackgroundColorChip == null)
            {
                MapBackgroundColor(ColorPresetManager.GetColorPreset(colorPreset)?.ColorPresetSet[state.PresetState]);
            }
        }

        internal virtual void SetThemeColorChip(string colorChip)
        {
            themeBackgroundColorChip = colorChip;
            MapBackgroundColor(colorChip);
        }

        #endregion Theme

        /// <summary>Releases what the component itself holds, before it is disposed.</summary>
        internal virtual void DisposeComponent()
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                DisposeComponent();
                FocusGained -= OnFocusGainedEvent;
                FocusLost -= OnFocusLostEvent;
                KeyEvent -= OnKeyEventReceived;
                Relayout -= OnRelayoutEvent;
                AccessibilityManager.Instance.HighContrastChanged -= OnHighContrastChangedEvent;
                AccessibilityManager.Instance.EnlargeChanged -= OnEnlargeChangedEvent;
                if (isMap)
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "BackgroundColor");
                    isMap = false;
                }
                stateMotionPlayer?.Dispose();
                pressMotionPlayer?.Dispose();
            }
            base.Dispose(type);
        }

        private void Initialize()
        {
            FocusGained += OnFocusGainedEvent;
            FocusLost += OnFocusLostEvent;
            KeyEvent += OnKeyEventReceived;
            Relayout += OnRelayoutEvent;
            AccessibilityManager.Instance.HighContrastChanged += OnHighContrastChangedEvent;
            AccessibilityManager.Instance.EnlargeChanged += OnEnlargeChangedEvent;
        }

        private void OnRelayoutEvent(object sender, EventArgs e) => OnUpdate();

        private void OnHighContrastChangedEvent(object sender, EventArgs e) => OnHighContrastChanged(sender, e);

        private void OnEnlargeChangedEvent(object sender, EventArgs e) => OnEnlargeChanged(sender, e);
    }
}

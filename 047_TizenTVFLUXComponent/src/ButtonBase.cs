/*
 * Provides the base for focusable buttons. The button listens to its own key events, and on a
 * Return key-down it plays a select sound, raises StateChangedEvent with the current state name
 * and plays the press animation. Theme text colour goes to the child element named "Label", and
 * background colour chip and preset go to the element named "Background", which is cached once
 * found. Explicit disposal unsubscribes the key handler, drops the cached plate and destroys the
 * tree before the base disposal runs.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ButtonBase : Component
    {
        /// <summary>
        /// The Event For Button Statement Changed
        /// </summary>
        public class StateChangedArgs : EventArgs
        {
            /// <summary>
            /// State Name Changed
            /// </summary>
            ///
            public string StateName
            {
                get;set;
            }
        }

        /// <summary>
        /// Backing delegate for StateChangedEvent; the add and remove accessors combine into it.
        /// </summary>
        private EventHandler<StateChangedArgs> stateChangedHandler;
        /// <summary>
        /// Cache for the "Background" element, filled by GetBackground and cleared on explicit
        /// dispose.
        /// </summary>
        private UIPlate plate = null;

        public ButtonBase(string preset, string name = null) : base(preset, name)
        {
            this.Initialize();
        }

        public event EventHandler<StateChangedArgs> StateChangedEvent
        {
            add
            {
                this.stateChangedHandler += value;
            }

            remove
            {
                this.stateChangedHandler -= value;
            }
        }

        public string ThemeTextColorPreset
        {
            get
            {
                // Gives an empty string when there is no "Label" element or it is not a TextBox.
                TextBox textBox = GetElement("Label") as TextBox;

                if (textBox != null)
                {
                    return textBox.ThemeTextColorPreset;
                }
                return string.Empty;
            }
            set
            {
                // The value is dropped when no TextBox label exists.
                TextBox textBox = GetElement("Label") as TextBox;

                if (textBox != null)
                {
                    textBox.ThemeTextColorPreset = value;
                }
            }
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // A second dispose returns here without doing anything.
            if(disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // Unsubscribed so a disposed button no longer handles key events.
                this.KeyEvent -= OnKeyEvent;

                plate = null;

                DestroyTree();
            }

            base.Dispose(type);
        }

        protected virtual bool OnKeyEvent(object source, KeyEventArgs e)
        {
            switch(e.Key.State)
            {
                case Key.StateType.Down:
                    // Only the key-down of Return acts; key-up and every other key are ignored.
                    if (e.Key.KeyPressedName == "Return")
                    {
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                        AddStateChangedEvent(this.State.CurrentState);
                        this.PlayPressFeedbackAnimation();
                    }
                    break;
                case Key.StateType.Up:
                    break;
                default:
                    break;
            }
            // Returning false leaves the key event unconsumed, so it keeps propagating.
            return false;
        }

        internal override void SetThemeColorChip(string colorChip)
        {
            // Null when no "Background" UIPlate exists, in which case the chip is ignored.
            UIPlate plane = GetBackground();

            if (plane != null)
            {
                plane.ThemeBackgroundPlaneColorChip = colorChip;
            }
        }

        internal override void SetThemeColorPreset(string colorPreset)
        {
            UIPlate plane = GetBackground();

            if (plane != null)
            {
                plane.ThemeBackgroundPlaneColorPreset = colorPreset;
            }
        }

        /// <summary>
        /// Only a ButtonBasicPreset enables default focus motion; other presets change nothing
        /// here.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            ButtonBasicPreset buttonPreset = preset as ButtonBasicPreset;

            if (buttonPreset != null)
            {
                this.DefaultFocusMotionEnabled = true;
            }
        }

        private void Initialize()
        {
            // Focus is needed for the view to receive the key events handled by OnKeyEvent.
            Focusable = true;
            this.KeyEvent += OnKeyEvent;
        }

        private void AddStateChangedEvent(string stateName)
        {
            StateChangedArgs args = new StateChangedArgs();
            args.StateName = stateName;

            // With no subscribers the null-conditional call makes raising the event a no-op.
            stateChangedHandler?.Invoke(this, args);
        }

        private UIPlate GetBackground()
        {
            // While the cache is null the lookup is repeated on every call until an element is
            // found.
            UIPlate plane = this.plate;

            if (plane == null)
            {
                plane = GetElement("Background") as UIPlate;
            }
            this.plate = plane;

            return plane;
        }
    }
}

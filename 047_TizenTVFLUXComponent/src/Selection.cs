using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Common;
using Tizen.TV.FLUX.Specification;
using Tizen.TV.FLUX.Utility;
using static Tizen.TV.FLUX.Specification.StateUtility;
using static Tizen.TV.UIFW.UIConfig.FixedDefine;
using static Tizen.TV.UIFW.UIConfig.UnitManager;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// It is an abstract class for Tizen.TV.FLUX.Component.CheckBox and Tizen.TV.FLUX.Component.RadioButton.<br/>
    /// ResouceURL and Checked property refer to the same content.
    /// General properties refer to FrameImageBox.<br/>
    /// Note : Guide example uses CheckBox sub-class.
    /// </summary>
    public abstract class Selection : FrameImageBox
    {
        private EventHandler<StateChangeEventArgs> stateChangeHandler = null;
        /// <summary>
        /// Last checked value that was reported; the event fires only when Checked differs from it,
        /// so setting the same value twice raises nothing.
        /// </summary>
        private bool preChecked = false;

        /// <summary>
        /// Create an instance of Selection with the preset id and name.
        /// </summary>
        /// <param name="preset">preset id</param>
        /// <param name="name">name of the component</param>
        protected Selection(string preset = "C_CheckBox_01", string name = null) : base(preset, name)
        {
            // The event-free constructor always counts as visible, so no visibility handler is
            // added.
            Initalize(preset, true);
        }

        /// <summary>
        /// Create an instance of Selection with the preset id, visibility and name.
        /// </summary>
        /// <param name="preset">preset id</param>
        /// <param name="visibility">initial visibility</param>
        /// <param name="name">name of the component</param>
        protected Selection(string preset = "C_CheckBox_01", bool visibility = true, string name = null) : base(preset, name)
        {
            // Visibility is applied before Initalize so the handler added there for hidden
            // instances does not run for this initial change.
            SetVisible(visibility);
            Initalize(preset, visibility);
        }

        /// <summary>
        /// Event types associated with Selection changes.<br/>
        /// This it is only fired when the internal state of the Tizen.TV.FLUX.Component.Selection is changed. The internal state changes when one of the UI components in a group is clicked.<br/>
        /// For example : A RadioButton in a group is selected, the deselected another RaidoButtons will fire this event. It does not mean the state is checked or not. RadioButton property should inquire state.<br/>
        /// </summary>
        public enum EventTypes
        {
            /// <summary>
            /// Indicates a change in the checked value. Value of the change is in the CheckState property.
            /// </summary>
            CheckStateChanged,
        }

        /// <summary>
        /// Event arguments that passed via the StateChangeEvent.<br/>
        /// </summary>
        public class StateChangeEventArgs : EventArgs
        {
            public EventTypes EventType;
            public bool CheckState;

            /// <summary>
            /// CheckState is read at construction; the initializer in AddStateChangeEvent sets it
            /// again.
            /// </summary>
            public StateChangeEventArgs(Selection control)
            {
                CheckState = control.Checked;
            }
        }

        /// <summary>
        /// Event Type when the checked value in the Selection is changed..<br/>
        /// </summary>
        public event EventHandler<StateChangeEventArgs> StateChangeEvent
        {
            add
            {
                stateChangeHandler += value;
            }
            remove
            {
                stateChangeHandler -= value;
            }
        }

        /// <summary>
        /// ResourceURL of the Selection. ResourceURL and CheckState can replace each other.
        /// </summary>
        public string ResourceURL
        {
            get
            {
                return FolderPath;
            }
            set
            {
                // While hidden, a new URL is dropped, not stored.
                if (Visibility)
                {
                    if (FolderPath == value)
                    {
                        return;
                    }

                    // The first URL jumps straight to the last frame without animating; later
                    // changes stop the current animation at its final frame and play the new one.
                    if (FolderPath == null)
                    {
                        FolderPath = value;
                        CurrentFrameIndex = LastFrameIndex;
                    }
                    else
                    {
                        Stop(EndActions.StopFinal);
                        FolderPath = value;
                        Play();
                    }
                }
            }
        }

        /// <summary>
        /// Checked of the Selection. Checked and ResourceURL can replace each other. It's import that caller should inquire state after setting this.<br/>
        /// EventTypes.CheckStateChanged event will be fired only when the state is changed.
        /// </summary>
        public bool Checked
        {
            get
            {
                return base.Checked;
            }
            set
            {
                base.Checked = value;
                // Runs after every set, but AddStateChangeEvent compares with preChecked, so only
                // real changes are reported.
                AddStateChangeEvent();
            }
        }

        /// <summary>
        /// Clean the resources.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                VisibilityChanged -= OnCheckImageVisibilityChanged;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Called when Checked value changed to true.
        /// </summary>
        internal virtual void ActionChecked()
        { }

        /// <summary>
        /// Called when Checked value changed to false.
        /// </summary>
        internal virtual void ActionUnchecked()
        { }

        /// <summary>
        /// Load preset.
        /// </summary>
        /// <param name="preset">
        /// A preset.
        /// </param>
        internal override void InitializeComponent(PresetBase preset)
        {
            // Add Selection State handler
            State.AddStateAction(StateAll, SelectionAction);
        }

        /// <summary>
        /// Toggle Checked value when receiving key event.
        /// </summary>
        private void OnChecked()
        {
            Checked = !Checked;
        }

        /// <summary>
        /// Add key handler and, if invisible, add visibility handler.
        /// </summary>
        /// <param name="isVisible"></param>
        private void Initalize(string preset, bool isVisible = true)
        {
            KeyEvent += OnKeyEvent;
            if (!isVisible)
            {
                // Hidden instances defer the checked or unchecked visuals until shown, through
                // OnCheckImageVisibilityChanged.
                VisibilityChanged += OnCheckImageVisibilityChanged;
            }
        }

        /// <summary>
        /// Only a move into or out of a checked state triggers an action; changes between two
        /// checked or two unchecked states do nothing.
        /// </summary>
        private void SelectionAction(string from, string to)
        {
            bool isFromChecked = from.Contains(StateUtility.Checked);
            bool isToChecked = to.Contains(StateUtility.Checked);

            Log.Debug("FLUX_STATE", $"Component : is called ownerType {GetType()} ,  Current : {from} , toState : {to}");

            if (!isFromChecked && isToChecked)
            {
                ActionChecked();
            }
            else if (isFromChecked && !isToChecked)
            {
                ActionUnchecked();
            }

        }


        /// <summary>
        /// if check image is visible, add custom image for checked state.
        /// </summary>
        private void OnCheckImageVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            if (e.Visibility)
            {
                string state = base.State.CurrentState;
                Log.Debug("TV.FLUX.Component", $"visibility changed :  state : " + state);

                // Re-applies visuals that could not be shown while hidden, based on the state
                // controller's current checked flag.
                if (State.stateController.IsCheckedState)
                {
                    ActionChecked();
                }
                else
                {
                    ActionUnchecked();
                }
            }
        }

        /// <summary>
        /// If key event is Return, toggle Checked value.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    if (e.Key.KeyPressedName == "Return")
                    {
                        // Enter is consumed even when disabled, so the key does not reach other
                        // handlers, but no sound plays and the state stays.
                        if (!Disabled)
                        {
                            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);

                            OnChecked();
                        }

                        return true;
                    }
                    break;
            }
            return false;
        }

        private void AddStateChangeEvent()
        {
            if (preChecked != Checked)
            {
                if (stateChangeHandler != null)
                {
                    var stateChanged = new StateChangeEventArgs(this)
                    {
                        EventType = EventTypes.CheckStateChanged,
                        CheckState = Checked
                    };
                    stateChangeHandler(this, stateChanged);
                }

                // Updated even with no subscribers, so a handler added later does not get a stale
                // change.
                preChecked = Checked;
            }
        }
    }
}

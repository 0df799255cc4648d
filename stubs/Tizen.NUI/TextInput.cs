// Stand-in for Tizen.NUI's text input: TextField (one line), TextEditor (several lines), the input method
// context that a text input opens (InputMethodContext) and the settings maps (InputMethod, hidden input).
// There is no keyboard panel here: the context keeps whether it was asked to show the panel, its state
// follows Show/HideInputPanel, and text comes only from the program setting it.
using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class InputMethodContext : BaseHandle
    {
        public enum State
        {
            Default,
            Show,
            Hide,
            WillShow,
        }

        public enum EventType
        {
            Void,
            Preedit,
            Commit,
            DeleteSurrounding,
            GetSurrounding,
            PrivateCommand,
        }

        public class EventData
        {
            public EventType EventName { get; set; }
            public string PredictiveString { get; set; } = "";
            public int CursorOffset { get; set; }
            public int NumberOfChars { get; set; }
        }

        public class CallbackData
        {
        }

        public class StatusChangedEventArgs : EventArgs
        {
            public bool StatusChanged { get; set; }
        }

        public class EventReceivedEventArgs : EventArgs
        {
            public InputMethodContext InputMethodContext { get; set; }
            public EventData EventData { get; set; }
        }

        private State state = State.Hide;
        private bool active;

        public event EventHandler<StatusChangedEventArgs> StatusChanged;
        /// <summary>
        /// Neither this event nor Resized is ever raised here, since no input method sends preedit,
        /// commit or resize events; Tizen.NUI raises them as the keyboard panel works.
        /// </summary>
        public event EventHandlerWithReturnType<object, EventReceivedEventArgs, CallbackData> EventReceived;
        public event EventHandler Resized;

        public bool TextPrediction { get; set; } = true;
        public bool AutoEnable { get; private set; } = true;
        public bool ReturnKeyEnabled { get; private set; } = true;
        public string InputPanelUserData { get; private set; }

        /// <summary>
        /// These only set the flag that IsActive reads and connect to no input method, unlike
        /// Tizen.NUI, where Activate and Deactivate act on the platform's input method.
        /// </summary>
        public void Activate() => active = true;
        public void Deactivate() => active = false;
        public bool IsActive() => active;

        public void AutoEnableInputPanel(bool enabled) => AutoEnable = enabled;
        public void SetReturnKeyState(bool visible) => ReturnKeyEnabled = visible;
        public void SetInputPanelUserData(string data) => InputPanelUserData = data;

        public void ShowInputPanel() => SetState(State.Show);
        public void HideInputPanel() => SetState(State.Hide);

        public State GetInputPanelState() => state;

        /// <summary>The panel's area on the screen: nothing while it is hidden.</summary>
        public Rectangle GetInputMethodArea() => new Rectangle(0, 0, 0, 0);

        private void SetState(State next)
        {
            if (state == next)
                return;
            state = next;
            StatusChanged?.Invoke(this, new StatusChangedEventArgs { StatusChanged = next == State.Show });
        }
    }

    /// <summary>The input panel's settings, as a text field takes them (OutputMap).</summary>
    public class InputMethod
    {
        public enum PanelLayoutType
        {
            Normal,
            Number,
            Email,
            URL,
            PhoneNumber,
            IP,
            Month,
            NumberOnly,
            HEX,
            Terminal,
            Password,
            Datetime,
            Emoticon,
        }

        public enum AutoCapitalType
        {
            None,
            Word,
            Sentence,
            Allcharacter,
        }

        public PanelLayoutType PanelLayout { get; set; }
        public AutoCapitalType AutoCapital { get; set; }

        /// <summary>
        /// Only these two keys go into the map, because this stub has only these two settings;
        /// Tizen.NUI's InputMethod also has settings such as the action button and the variations.
        /// </summary>
        public PropertyMap OutputMap => new PropertyMap()
            .Add("PANEL_LAYOUT", new PropertyValue((int)PanelLayout))
            .Add("AUTO_CAPITALIZE", new PropertyValue((int)AutoCapital));
    }

    public struct HiddenInputProperty
    {
        public static readonly int Mode = 0;
        public static readonly int SubstituteCharacter = 1;
        public static readonly int SubstituteCount = 2;
        public static readonly int ShowLastCharacterDuration = 3;
    }

    public enum HiddenInputModeType
    {
        HideNone,
        HideAll,
        HideCount,
        ShowCount,
        ShowLastCharacter,
    }
}

namespace Tizen.NUI.BaseComponents
{
    /// <summary>A one-line text input: keeps its text and settings; setting the text raises TextChanged.</summary>
    public class TextField : View
    {
        private string text = "";
        private readonly InputMethodContext context = new InputMethodContext();

        public class TextChangedEventArgs : EventArgs
        {
            public TextField TextField { get; set; }
        }

        public class MaxLengthReachedEventArgs : EventArgs
        {
            public TextField TextField { get; set; }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<MaxLengthReachedEventArgs> MaxLengthReached;

        public string Text
        {
            get => text;
            set
            {
                string next = value ?? "";
                if (MaxLength > 0 && next.Length > MaxLength)
                {
                    next = next.Substring(0, MaxLength);
                    MaxLengthReached?.Invoke(this, new MaxLengthReachedEventArgs { TextField = this });
                }
                if (next == text)
                    return;
                text = next;
                TextChanged?.Invoke(this, new TextChangedEventArgs { TextField = this });
            }
        }

        public int MaxLength { get; set; }
        public string PlaceholderText { get; set; }
        public string PlaceholderTextFocused { get; set; }
        public Vector4 PlaceholderTextColor { get; set; }
        public Color TextColor { get; set; }
        public float PointSize { get; set; }
        public string FontFamily { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool EnableMarkup { get; set; }
        public bool Ellipsis { get; set; }
        public int CursorWidth { get; set; }
        public Vector4 PrimaryCursorColor { get; set; }
        public Vector4 SecondaryCursorColor { get; set; }
        public bool MatchSystemLanguageDirection { get; set; }
        public PropertyMap InputMethodSettings { get; set; }
        public PropertyMap HiddenInputSettings { get; set; }

        public InputMethodContext GetInputMethodContext() => context;
    }

    /// <summary>A text input of several lines: keeps its text and settings; setting the text raises TextChanged.</summary>
    public class TextEditor : View
    {
        private string text = "";
        private readonly InputMethodContext context = new InputMethodContext();

        public class TextChangedEventArgs : EventArgs
        {
            public TextEditor TextEditor { get; set; }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                string next = value ?? "";
                if (next == text)
                    return;
                text = next;
                TextChanged?.Invoke(this, new TextChangedEventArgs { TextEditor = this });
            }
        }

        public Color TextColor { get; set; }
        public Color PlaceholderTextColor { get; set; }
        public float PointSize { get; set; }
        public string FontFamily { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public bool EnableMarkup { get; set; }
        public int CursorWidth { get; set; }
        public Vector4 PrimaryCursorColor { get; set; }
        public Vector4 SecondaryCursorColor { get; set; }

        public InputMethodContext GetInputMethodContext() => context;
    }
}

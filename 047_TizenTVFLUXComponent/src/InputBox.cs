using System;
using System.ComponentModel;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This is for like adding input which is editable with editors (EditText, TextField).
    /// </summary>
    /// <example>
    /// The following example shows how to language the InputBox class.
    /// <code>
    /// inputBox = new InputBox();
    /// this.Add(inputBox);
    /// </code>
    /// </example>
    /// <since_tizen> 5 </since_tizen>
    public class InputBox : Component
    {
        /// <summary>
        /// Exactly one of textField and textEditor is non-null after construction: textField for
        /// single-line, textEditor for multi-line. Members that test textField first rely on this
        /// to decide which editor to use.
        /// </summary>
        private TextField textField;
        private TextEditor textEditor;
        /// <summary>
        /// The input method context comes from whichever editor was created. It is only set to null
        /// in explicit Dispose, so members that call imf assume the box has not been explicitly
        /// disposed.
        /// </summary>
        private InputMethodContext imf;

        private EventHandler<bool> inputBoxFocusChanged;
        private EventHandler<string> inputPanelKeyEvent;
        private EventHandler<string> textChangedEventHandler;
        private EventHandler<int> maxLengthReachedHandler;
        private EventHandler<Rectangle> inputPanelAreaInfoChangedEventHandler;
        private EventHandler<bool> inputPanelVisibilityChangedEventHandler;
        private EventHandler<string> inputPanelSpecificCommandReceivedEventHandler;

        /// <summary>
        /// The backing fields for the capital type and input method type are only updated after the
        /// single-line editor accepts the new settings. They start as Sentence and Normal, and a
        /// setter returns early when the value is already current.
        /// </summary>
        private AutoCapitalTypes autoCapitalType;
        private InputMethodTypes inputMethodType;
        private bool enableAutoInputPanel;
        private string themeTextColorPreset;
        private string themeTextColorChip;
        private bool showPasswordEnabled;

        /// The following code example shows how to use the auto capital type in the InputBox object.
        /// This sets AutoCapitalType as AutoCapitalTypes.Sentence.
        /// AutoCapitalTypes.None, AutoCapitalTypes.Sentence, AutoCapitalTypes.AllCharacter and AutoCapitalTypes.Word are available for the specific AutoCapitalType.
        /// <example>
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///
        ///         inputBox = new InputBox();
        ///         inputBox.AutoCapitalType = InputBox.AutoCapitalTypes.Sentence;  //AutoCapitalTypes.None, AutoCapitalTypes.Sentence, AutoCapitalTypes.AllCharacter and AutoCapitalTypes.Word are available for the specific AutoCapitalType
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public enum AutoCapitalTypes
        {
            /// <summary>
            /// Deactivated
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            None = 0,

            /// <summary>
            /// Word
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Word = 1,

            /// <summary>
            /// Sentence
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Sentence = 2,

            /// <summary>
            /// All character
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            AllCharacter = 3
        };

        /// The following example shows how to use the input method type in the InputBox object.
        /// This sets InputMethodType as InputMethodType.Normal.
        /// InputMethodType.Normal, InputMethodType.Password, InputMethodType.URL and InputMethodType.Email are available for the specific InputMethodType.
        /// <example>
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///
        ///         inputBox = new InputBox();
        ///         inputBox.InputMethodType = InputBox.InputMethodTypes.Normal;    //InputMethodTypes.Normal, InputMethodTypes.Password, InputMethodTypes.URL and InputMethodTypes.Email are available for the specific InputMethodType
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public enum InputMethodTypes
        {
            /// <summary>
            /// Normal
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Normal = 0,

            /// <summary>
            /// Password
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Password = 1,

            /// <summary>
            /// URL
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            URL = 2,

            /// <summary>
            /// Email
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Email = 3,

            Qwerty = Normal
        }

        /// <summary>
        /// The following example shows how to set the input panel meta key in the InputBox object.
        /// This sets InputPanelMetaKey as InputPanelMetaKey.Done.
        /// You can use InputPanelMetaKey as InputPanelMetaKey.Done, InputPanelMetaKey.Cancel, InputPanelMetaKey.LanguageChanged, or InputPanelMetaKey.Enter.
        /// <example>
        /// <code>
        /// inputBox.EnableMetaKeyAtInputPanel(true, InputBox.InputPanelMetaKey.Enter);
        /// </code>
        /// </example>
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum InputPanelMetaKey
        {
            /// <summary>
            /// Indicate "Done" button.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            Done = 0,

            /// <summary>
            /// Indicate "Cancel" button.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            Cancel = 1,

            /// <summary>
            /// Indicate "LanguageChanged" button.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            LanguageChanged = 2,

            /// <summary>
            /// Indicate "Enter" button.
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            Enter = 3
        };

        /// <summary>
        /// Constructor with an optional single-line flag.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public InputBox(bool isSingleLine = true)
        {    /// NUI.BaseComponent.TextField or NUI.BaseComponent.TextEditor is contained in this component

            Initialize(isSingleLine);
        }

        /// <summary>
        /// Dispose. The user should not call it.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // Dispose can be reached more than once. The disposed flag makes later calls return
            // before the handlers are detached again or imf, which is now null, is dereferenced.
            if (disposed)
            {
                return;
            }

            // Managed children and subscriptions are only released on explicit disposal. In every
            // case, base.Dispose still runs afterwards.
            if (type == DisposeTypes.Explicit)
            {
                /// The call ordering of below statements is meaning for this component.
                ThemeHelper.Instance.ThemeChanged -= ThemeChanged;
                // The context handlers are detached before imf is cleared. Once imf is null, this
                // code has no way left to unsubscribe them.
                imf.StatusChanged -= OnInputPanelVisibilityChanged;
                imf.EventReceived -= OnInputPanelEventReceived;
                imf.Resized -= OnInputPanelAreaChanged;
                imf = null;

                if (textField != null)
                {
                    textField.FocusGained -= OnFocusGained;
                    textField.FocusLost -= OnFocusLost;
                    textField.TextChanged -= OnTextChangedSingleLine;
                    textField.KeyEvent -= OnKeyEvent;
                    textField.MaxLengthReached -= OnMaxLengthReached;
                    // Handlers are removed from the editor before it is destroyed, so that no
                    // focus or text event reaches this box while it is being torn down.
                    DestroyUtility.DestroyView(ref textField);
                }

                if (textEditor != null)
                {
                    textEditor.FocusGained -= OnFocusGained;
                    textEditor.FocusLost -= OnFocusLost;
                    textEditor.TextChanged -= OnTextChangedMultiLine;
                    textEditor.KeyEvent -= OnKeyEvent;
                    DestroyUtility.DestroyView(ref textEditor);
                }
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Occurs when focus on input box component lost.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public override void OnFocusLost()
        {
            Log.Fatal(Globals.LogTag, " ----- the InputBox lost focus -----");
        }

        /// <summary>
        /// Occurs when focus on input box component gained.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public override void OnFocusGained()
        {
            // The outer component only acts as a focus proxy. Keyboard input goes to the inner
            // editor, so focus is forwarded to whichever editor exists.
            Log.Fatal(Globals.LogTag, " ----- the InputBox gained focus, will transfer the focus to NUI.BaseComponent.TextField/TextEditor -----");
            if (textField != null)
            {
                FocusManager.Instance.SetCurrentFocusView(textField);
            }
            else if (textEditor != null)
            {
                FocusManager.Instance.SetCurrentFocusView(textEditor);
            }
        }

        /// <summary>
        /// Type of horizontal alignment for text.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                if (textField != null)
                {
                    return textField.HorizontalAlignment;
                }
                else
                {
                    return textEditor.HorizontalAlignment;
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.HorizontalAlignment = value;
                }

                if (textEditor != null)
                {
                    textEditor.HorizontalAlignment = value;
                }
            }
        }

        /// <summary>
        /// Type of vertical alignment for text.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                if (textField != null)
                {
                    return textField.VerticalAlignment;
                }
                else
                {
                    // Only the single-line field supports vertical alignment. The getter and the
                    // setter both throw for a multi-line box rather than returning a default or
                    // ignoring the value.
                    throw new InvalidOperationException("Multiline InputField couldn't have the vertical alignment");
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.VerticalAlignment = value;
                }

                if (textEditor != null)
                {
                    throw new InvalidOperationException("Multiline InputField couldn't have the vertical alignment");
                }
            }
        }

        /// <summary>
        /// Theme text color preset
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string ThemeTextColorPreset
        {
            get
            {
                return themeTextColorPreset;
            }

            set
            {
                themeTextColorPreset = value;
            }
        }

        /// <summary>
        /// Theme text color chip
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string ThemeTextColorChip
        {
            get
            {
                return themeTextColorChip;
            }

            set
            {
                themeTextColorChip = value;
            }
        }

        /// <summary>
        /// The color of title text
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public Color TextColor
        {
            get
            {
                if (textField != null)
                {
                    return textField.TextColor;
                }
                else
                {
                    return textEditor.TextColor;
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.TextColor = value;
                }

                if (textEditor != null)
                {
                    textEditor.TextColor = value;
                }
            }
        }

        /// <summary>
        /// The color of hint text
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public Color HintTextColor
        {
            get
            {
                if (textField != null)
                {
                    return textField.PlaceholderTextColor;
                }
                else
                {
                    throw new InvalidOperationException("Multiline InputField doesn't have HintTextColor.");
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.PlaceholderTextColor = value;
                }

                if (textEditor != null)
                {
                    textEditor.PlaceholderTextColor = value;
                    // On the multi-line path the colour is still applied to the editor before the
                    // exception is thrown, so the caller sees a failure even though the colour has
                    // already been set.
                    throw new InvalidOperationException("Multiline InputField doesn't have HintTextColor.");
                }
            }
        }

        /// <summary>
        /// EnableMarkup
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableMarkup
        {
            get
            {
                if (textField != null)
                {
                    return textField.EnableMarkup;
                }
                else
                {
                    return textEditor.EnableMarkup;
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.EnableMarkup = value;
                }

                if (textEditor != null)
                {
                    textEditor.EnableMarkup = value;
                }
            }
        }

        /// <summary>
        /// The text of text base component.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Text
        {
            get
            {
                if (textField != null)
                {
                    return textField.Text;
                }
                else
                {
                    return textEditor.Text;
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.Text = value;
                }

                if (textEditor != null)
                {
                    textEditor.Text = value;
                }
            }
        }

        /// <summary>
        /// The text of hint text of text field.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string HintText
        {
            get
            {
                if (textField != null)
                {
                    return textField.PlaceholderText;
                }
                else
                {
                    throw new InvalidOperationException("Multiline InputField doesn't support HintText.");
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.PlaceholderText = value;
                    // The same hint is used both when the field is focused and when it is not, so
                    // the hint stays the same whichever state the field is in.
                    textField.PlaceholderTextFocused = value;
                }

                if (textEditor != null)
                {
                    throw new InvalidOperationException("Multiline InputField doesn't support HintText.");
                }
            }
        }

        /// <summary>
        /// The text size of text base component.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int PointSize
        {
            get
            {
                if (textField != null)
                {
                    // The getter returns the scaled size, cast down to an integer. The setter
                    // multiplies by UIConfig.ScaleFactor, so with a factor of 1.5, setting 28
                    // stores 42 and reading it back gives 42, not 28.
                    return (int)textField.PointSize;
                }
                else
                {
                    return (int)textEditor.PointSize;
                }
            }

            set
            {
                if (textField != null)
                {
                    // The requested size is scaled by the UI scale factor before it is stored on
                    // the editor.
                    textField.PointSize = value * UIConfig.ScaleFactor;
                }

                if (textEditor != null)
                {
                    textEditor.PointSize = value * UIConfig.ScaleFactor;
                }
            }
        }

        /// <summary>
        /// The text weight of text base component.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string TextWeight
        {
            get
            {
                if (textField != null)
                {
                    return textField.FontFamily;
                }
                else
                {
                    return textEditor.FontFamily;
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.FontFamily = value;
                }

                if (textEditor != null)
                {
                    textEditor.FontFamily = value;
                }
            }
        }

        /// <summary>
        /// The setting ellipsis to text field.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool Ellipsis
        {
            get
            {
                if (textField != null)
                {
                    return textField.Ellipsis;
                }
                else
                {
                    throw new InvalidOperationException("Multiline InputField doesn't support Ellipsis.");
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.Ellipsis = value;
                }

                if (textEditor != null)
                {
                    throw new InvalidOperationException("Multiline InputField doesn't support Ellipsis.");
                }
            }
        }

        /// <summary>
        /// The cursor width of editors.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int CursorWidth
        {
            get
            {
                if (textField != null)
                {
                    return textField.CursorWidth;
                }
                else
                {
                    return textEditor.CursorWidth;
                }
            }

            set
            {
                if (textField != null)
                {
                    textField.CursorWidth = value;
                }

                if (textEditor != null)
                {
                    textEditor.CursorWidth = value;
                }
            }
        }

        /// <summary>
        /// Inplementation of automatical transforming the characters of the text to upper case according to its type.
        /// Each input method is available for the only text field between text field and text editor.
        /// </summary>
        /// <example>
        /// The following code example shows how to use the auto capital type in the InputBox object.
        /// This sets AutoCapitalType as AutoCapitalTypes.Sentence.
        /// AutoCapitalTypes.None, AutoCapitalTypes.Sentence, AutoCapitalTypes.AllCharacter and AutoCapitalTypes.Word are available for the specific AutoCapitalType.
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///
        ///         inputBox = new InputBox();
        ///         inputBox.AutoCapitalType = InputBox.AutoCapitalTypes.Sentence;     //AutoCapitalTypes.None, AutoCapitalTypes.Sentence, AutoCapitalTypes.AllCharacter and AutoCapitalTypes.Word are available for the specific AutoCapitalType
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public AutoCapitalTypes AutoCapitalType
        {
            get
            {
                return autoCapitalType;
            }

            set
            {
                // A multi-line box has no textField, so the setter does nothing and the getter
                // keeps returning the initial Sentence value. An unchanged value skips rebuilding
                // the settings map.
                if (textField == null || autoCapitalType == value)
                    return;

                InputMethod inputMethod = new InputMethod();
                switch (value)
                {
                    case AutoCapitalTypes.None:
                        inputMethod.AutoCapital = InputMethod.AutoCapitalType.None;
                        break;
                    case AutoCapitalTypes.Word:
                        inputMethod.AutoCapital = InputMethod.AutoCapitalType.Word;
                        break;
                    case AutoCapitalTypes.Sentence:
                        inputMethod.AutoCapital = InputMethod.AutoCapitalType.Sentence;
                        break;
                    case AutoCapitalTypes.AllCharacter:
                        inputMethod.AutoCapital = InputMethod.AutoCapitalType.Allcharacter;
                        break;
                }
                // The whole input method settings map is replaced. The capital type and the panel
                // layout are each written through a fresh InputMethod, so setting one of them
                // sends a map built only for that setting.
                textField.InputMethodSettings = inputMethod.OutputMap;
                autoCapitalType = value;
            }
        }

        /// <summary>
        /// Input method types. The user can change input method type of text field.
        /// </summary>
        /// <example>
        /// The following example shows how to use the input method type in the InputBox object.
        /// This sets InputMethodType as InputMethodType.Normal.
        /// InputMethodType.Normal, InputMethodType.Password, InputMethodType.URL and InputMethodType.Email are available for the specific InputMethodType.
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///
        ///         inputBox = new InputBox();
        ///         inputBox.InputMethodType = InputBox.InputMethodTypes.Normal;
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public InputMethodTypes InputMethodType
        {
            get
            {
                return inputMethodType;
            }

            set
            {
                // As with AutoCapitalType, only the single-line field supports input method types.
                // A repeated value is ignored before any settings are pushed.
                if (textField == null || inputMethodType == value)
                    return;

                InputMethod im = new InputMethod();
                PropertyMap propertyMap = new PropertyMap();
                switch (value)
                {
                    case InputMethodTypes.Normal:
                        im.PanelLayout = InputMethod.PanelLayoutType.Normal;
                        propertyMap.Insert(HiddenInputProperty.Mode, new PropertyValue((int)HiddenInputModeType.HideNone));
                        break;
                    case InputMethodTypes.Password:
                        im.PanelLayout = InputMethod.PanelLayoutType.Password;
                        // Password mode depends on showPasswordEnabled. When that is false, each
                        // character is shown briefly and then masked; when it is true, nothing is
                        // hidden.
                        UpdatePropertyMapForPassword(ref propertyMap);
                        break;
                    case InputMethodTypes.URL:
                        im.PanelLayout = InputMethod.PanelLayoutType.URL;
                        propertyMap.Insert(HiddenInputProperty.Mode, new PropertyValue((int)HiddenInputModeType.HideNone));
                        break;
                    case InputMethodTypes.Email:
                        im.PanelLayout = InputMethod.PanelLayoutType.Email;
                        propertyMap.Insert(HiddenInputProperty.Mode, new PropertyValue((int)HiddenInputModeType.HideNone));
                        break;
                }
                textField.InputMethodSettings = im.OutputMap;
                // The hidden-input map is replaced as a whole on every type change. Normal, URL
                // and Email therefore explicitly set HideNone, which clears any masking left over
                // from Password.
                textField.HiddenInputSettings = propertyMap;
                inputMethodType = value;
                // Assigning the text to itself makes the field redraw its content with the new
                // hidden-input mode. Without it, text already typed would keep its old masked or
                // unmasked look until the next edit.
                textField.Text = textField.Text;
            }
        }

        /// <summary>
        /// This is the current status of the Password type is showing as a plain text when password type is selected.
        /// Currently, plain text is not available when text editor is used.
        /// </summary>
        /// <example>
        /// The following example shows how to use the show password enabled in the InputBox object when InputMethodTypes is InputMethodTypes.Password.
        /// This sets ShowPasswordEnabled as true.
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///
        ///         inputBox = new InputBox();
        ///         inputBox.InputMethodType =InputBox.InputMethodTypes.Password;
        ///         inputBox.ShowPasswordEnabled = true;
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public bool ShowPasswordEnabled
        {
            get
            {
                return showPasswordEnabled;
            }

            set
            {
                // Showing the password only applies to the single-line field in Password mode. In
                // any other state the assignment is ignored and the stored flag is left unchanged.
                // If Password is set after this flag, the flag's earlier state still applies,
                // because showPasswordEnabled is only written here.
                if (this.inputMethodType != InputMethodTypes.Password || textField == null)
                    return;

                showPasswordEnabled = value;
                Log.Fatal(Globals.LogTag, "showPasswordEnabled = " + showPasswordEnabled);
                PropertyMap propertyMap = new PropertyMap();
                UpdatePropertyMapForPassword(ref propertyMap);
                textField.HiddenInputSettings = propertyMap;
                // As in InputMethodType, the text is reassigned to itself so that the characters
                // already present are redrawn with the new mode.
                textField.Text = textField.Text;
            }
        }

        /// <summary>
        /// EnableMetaKeyAtInputPanel will provide API to enable/disable any hardware key(ex, Tizen 7.0 device's Enter key) while InputPanel launched.
        /// </summary>
        /// <example>
        /// The following example shows how to enable/disable meta key in the InputBox object.
        /// This sets InputPanelMetaKey as InputPanelMetaKey.Done.
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///         inputBox = new InputBox();
        ///         inputBox.EnableMetaKeyAtInputPanel(true, InputBox.InputPanelMetaKey.Enter);
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 9 </since_tizen>
        public void EnableMetaKeyAtInputPanel(bool enable, InputPanelMetaKey key)
        {
            // Only the Enter key can be toggled. Every other meta key throws
            // NotSupportedException, so callers must not pass Done, Cancel or LanguageChanged.
            switch (key)
            {
                case InputPanelMetaKey.Enter:
                    imf.SetReturnKeyState(enable);
                    break;
                default:
                    /// Only Enter key is supported right now.
                    throw new NotSupportedException(key.ToString() + "is not supported");
            }
        }

      /// <summary>
      /// This API allow a TV AP to send customized information when the input panel is shown up, which means e.g., a TV AP could send a differetly colored input panel to be shown up.
      /// </summary>
      /// <param name="specificData">
      /// The customized string. Encoded with json format.
      /// An application should decode the string and make appropriate actions.
      /// For example, an application could handle
      /// {
      ///     { "action" : "do_action", "param" : "do_1" }
      /// }
      /// to do action 1.
      /// The details about the of which format the application should decode are decided by the OEM to be installed on.
      /// </param>
      /// <example>
      /// The following example shows how to make the Input Panel change its layout.
      /// This API is usually for some cases of involving vendor themes.
      /// The answering Input Panel may provide a function to listen to this API to alter itself during the conversation between a TV AP and it.
      /// This line of code sends layout_use_grid string to Input Panel
      /// <code>
      /// inputBox.SendSpecificDataToInputPanel("{\"layout_use_grid\":\"true\"}");
      /// </code>
      /// </example>
      /// <since_tizen> 9 </since_tizen>
      public void SendSpecificDataToInputPanel(string specificData)
        {
            imf.SetInputPanelUserData(specificData);
        }

        /// <summary>
        /// This will notify when the inner text component gains (true) or loses (false) focus.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<bool> InputBoxFocusChanged
        {
            add
            {
                inputBoxFocusChanged += value;
            }
            remove
            {
                inputBoxFocusChanged -= value;
            }
        }

        /// <summary>
        /// Un-Handled Key events of InputBox.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<string> InputPanelKey
        {
            add
            {
                inputPanelKeyEvent += value;
            }
            remove
            {
                inputPanelKeyEvent -= value;
            }
        }

        /// <summary>
        /// This will be emitted when the gets the text changed.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<string> TextChanged
        {
            add
            {
                textChangedEventHandler += value;
            }
            remove
            {
                textChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// This will be emitted when the text encounters any max length.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<int> MaxLengthReached
        {
            add
            {
                maxLengthReachedHandler += value;
            }
            remove
            {
                maxLengthReachedHandler -= value;
            }
        }

        /// <summary>
        /// When the InputPanel area has been changed information(rect).
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged
        {
            add
            {
                inputPanelAreaInfoChangedEventHandler += value;
            }
            remove
            {
                inputPanelAreaInfoChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// When the visibility of InputMethod panel has been changed.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<bool> InputPanelVisibilityChanged
        {
            add
            {
                inputPanelVisibilityChangedEventHandler += value;
            }
            remove
            {
                inputPanelVisibilityChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// Occurs when a specific string is sent to application from the InputMethod.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<string> InputPanelSpecificCommandReceived
        {
            add
            {
                inputPanelSpecificCommandReceivedEventHandler += value;
            }
            remove
            {
                inputPanelSpecificCommandReceivedEventHandler -= value;
            }
        }

        /// <summary>
        /// This automaticallly turns the InputPanel on/off based on 'Focus Gained' and 'Focus Lost' events.
        /// </summary>
        /// <example>
        /// The following example shows how to use 'StateEnableAutoInputPanel' property in the InputBox object.
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///     }
        ///
        ///     private void _on_inputPanel_visible_auto_enable_clicked(object sender, EventArgs e)
        ///     {
        ///         inputBox.StateEnableAutoInputPanel = true;
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public bool StateEnableAutoInputPanel
        {
            get
            {
                return enableAutoInputPanel;
            }
            set
            {
                enableAutoInputPanel = value;
                Log.Fatal(Globals.LogTag, "enableAutoInputPanel = " + enableAutoInputPanel);
                // The automatic show-and-hide of the panel on focus is reapplied to the context as
                // soon as the value is set.
                imf.AutoEnableInputPanel(enableAutoInputPanel);
            }
        }

        /// <summary>
        /// Determine if the virtual keyboard should suggest words
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        internal bool TextPredictionEnabled
        {
            get
            {
                return imf.TextPrediction;
            }

            set
            {
                imf.TextPrediction = value;
            }
        }

        /// <summary>
        /// This shows of Input panel
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public void ShowInputPanel()
        {
            Log.Fatal(Globals.LogTag, "show Input panel");
            // The context is activated before the panel is shown, and the stored auto-enable
            // preference is applied again afterwards. This undoes the auto-enable that
            // HideInputPanel turns off.
            imf.Activate();
            imf.ShowInputPanel();
            imf.AutoEnableInputPanel(enableAutoInputPanel);
        }

        /// <summary>
        /// This hides off Input panel
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public void HideInputPanel()
        {
            Log.Fatal(Globals.LogTag, "hide Input panel");
            imf.Deactivate();
            imf.HideInputPanel();
            // Auto-enable is turned off after hiding, so that the panel does not reappear by
            // itself when focus changes. The stored preference is left untouched, so
            // ShowInputPanel can restore it.
            imf.AutoEnableInputPanel(false);
        }

        /// <summary>
        /// This attribute will help to load default theme. This should be used only by theme ,not intended for AP consumer.
        /// deprecated Deprecated since Tizen6.0
        /// User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)
        /// group Tizen.TV.FLUX.Component
        /// brief ChangeStateColor
        /// since_tizen 6.0
        /// version 1.1.25
        /// privlevel platform
        /// privilege
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [Obsolete("Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief ChangeStateColor\\nsince_tizen 6.0\\nversion 1.1.25\\nprivlevel platform\\nprivilege")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ChangeStateColor()
        {
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            UpdateTextColor();
        }

        internal override void ApplyStateColor(string currentState)
        {
            UpdateTextColor();
            // The text colour is refreshed before the base component applies its own state colours
            // for the new state.
            base.ApplyStateColor(currentState);
        }

        private void Initialize(bool isSingleLine)
        {
            Focusable = true;
            autoCapitalType = AutoCapitalTypes.Sentence;
            inputMethodType = InputMethodTypes.Normal;
            enableAutoInputPanel = true;

            if (isSingleLine)
            {
                // The single-line field follows the system language direction and is vertically
                // centred. The multi-line editor sets neither.
                textField = new TextField()
                {
                    Name = "TextField",
                    MatchSystemLanguageDirection = true,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Center,
                    PlaceholderTextColor = ColorChipTable.Instance.GetColor("CC_Basic230"),
                    PrimaryCursorColor = ColorChipTable.Instance.GetColor("CC_Basic2100"),
                    SecondaryCursorColor = ColorChipTable.Instance.GetColor("CC_Basic2100"),
                    CursorWidth = 2,
                    PointSize = Constant.T28 * UIConfig.ScaleFactor,
                    Ellipsis = false,
                    Focusable = true,
                };
                Add(textField);

                imf = textField.GetInputMethodContext();

                textField.FocusGained += OnFocusGained;
                textField.FocusLost += OnFocusLost;
                textField.TextChanged += OnTextChangedSingleLine;
                textField.KeyEvent += OnKeyEvent;
                // Only the single-line field is subscribed to the max-length event, so
                // MaxLengthReached never fires for a multi-line box.
                textField.MaxLengthReached += OnMaxLengthReached;
            }
            else
            {
                textEditor = new TextEditor()
                {
                    Name = "TextEditor",
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    PlaceholderTextColor = ColorChipTable.Instance.GetColor("CC_Basic230"),
                    PrimaryCursorColor = ColorChipTable.Instance.GetColor("CC_Basic2100"),
                    SecondaryCursorColor = ColorChipTable.Instance.GetColor("CC_Basic2100"),
                    CursorWidth = 2,
                    PointSize = Constant.T28 * UIConfig.ScaleFactor,
                    Focusable = true,
                };
                Add(textEditor);

                imf = textEditor.GetInputMethodContext();

                textEditor.FocusGained += OnFocusGained;
                textEditor.FocusLost += OnFocusLost;
                textEditor.TextChanged += OnTextChangedMultiLine;
                textEditor.KeyEvent += OnKeyEvent;
            }

            // Automatic panel display starts out disabled on the context, even though
            // enableAutoInputPanel is true. The panel appears only after ShowInputPanel is called
            // or StateEnableAutoInputPanel is assigned.
            imf.AutoEnableInputPanel(false);

            imf.StatusChanged += OnInputPanelVisibilityChanged;
            imf.EventReceived += OnInputPanelEventReceived;
            imf.Resized += OnInputPanelAreaChanged;

            showPasswordEnabled = false;

            // This subscription to a singleton keeps the box reachable until it is explicitly
            // disposed, which is why Dispose removes this handler first.
            ThemeHelper.Instance.ThemeChanged += ThemeChanged;
        }

        private void ThemeChanged(object sender, string e)
        {
            UpdateTextColor();
        }

        private void UpdateTextColor()
        {
            var currentColorChip = themeTextColorChip;
            // An explicit colour chip takes priority. The preset is only used when no chip is set,
            // and its chip is looked up for the current preset state. If neither gives a chip, the
            // text colour is left as it is.
            if (currentColorChip == null && themeTextColorPreset != null)
            {
                var cp = ColorPresetManager.GetColorPreset(themeTextColorPreset);
                if (cp != null)
                {
                    currentColorChip = cp.ColorPresetSet[State.PresetState];
                }
            }

            Log.Debug(Globals.LogTag, " currentColorChip :" + currentColorChip + ", themeTextColorPreset :" + themeTextColorPreset);

            if (currentColorChip != null)
            {
                this.TextColor = ColorChipTable.Instance.GetColor(currentColorChip);
            }
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Log.Fatal(Globals.LogTag, " -----+++++ NUI.BaseComponent.TextField/TextEditor gained focus +++++-----");
            inputBoxFocusChanged?.Invoke(sender, true);
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            Log.Fatal(Globals.LogTag, " -----+++++ NUI.BaseComponent.TextField/TextEditor lost focus +++++-----");
            inputBoxFocusChanged?.Invoke(sender, false);
        }

        private void OnTextChangedSingleLine(object sender, TextField.TextChangedEventArgs e)
        {
            SendTextChanged();
        }

        private void OnTextChangedMultiLine(object sender, TextEditor.TextChangedEventArgs e)
        {
            SendTextChanged();
        }

        private void SendTextChanged()
        {
            if (textField != null)
            {
                // In Password mode the logged text is replaced with asterisks, so the password
                // never appears in the log. The event handler still receives the real text.
                Log.Fatal(Globals.LogTag, "textField.Text = " + (inputMethodType == InputMethodTypes.Password ? "***" : textField.Text));
                textChangedEventHandler?.Invoke(this, textField.Text);
            }
            else if (textEditor != null)
            {
                textChangedEventHandler?.Invoke(this, textEditor.Text);
            }
        }

        private void OnInputPanelAreaChanged(object sender, EventArgs e)
        {
            inputPanelAreaInfoChangedEventHandler?.Invoke(this, imf.GetInputMethodArea());
        }

        private void OnInputPanelVisibilityChanged(object sender, InputMethodContext.StatusChangedEventArgs e)
        {
            Log.Fatal(Globals.LogTag, "visibility state = " + imf.GetInputPanelState());
            // WillShow is reported as visible, so listeners hear about it before the panel has
            // finished appearing. Any other state raises no event.
            switch (imf.GetInputPanelState())
            {
                case InputMethodContext.State.Hide:
                    inputPanelVisibilityChangedEventHandler?.Invoke(this, false);
                    break;
                case InputMethodContext.State.Show:   // fall through
                case InputMethodContext.State.WillShow:
                    inputPanelVisibilityChangedEventHandler?.Invoke(this, true);
                    break;
            }
        }

        private void OnMaxLengthReached(object sender, TextField.MaxLengthReachedEventArgs e)
        {
            // For the single-line field this reports the current text length, which is the length
            // at which the limit was hit.
            maxLengthReachedHandler?.Invoke(this, textField.Text.Length);
        }

        private InputMethodContext.CallbackData OnInputPanelEventReceived(object sender, InputMethodContext.EventReceivedEventArgs e)
        {
            Log.Fatal(Globals.LogTag, "e.EventData.PredictiveString = " + e.EventData.PredictiveString);
            switch (e.EventData.EventName)
            {
                case InputMethodContext.EventType.PrivateCommand:
                    // For a private command, the context passes the command string in the
                    // PredictiveString field, and it is forwarded as is.
                    inputPanelSpecificCommandReceivedEventHandler?.Invoke(this, e.EventData.PredictiveString);
                    break;
                default:
                    break;
            }
            // No callback data is returned, so this handler never asks the input method to change
            // the text or cursor.
            return null;
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Arrow presses and releases are passed to the repeat-key tracker so that held arrow
            // keys can repeat. Other keys are not tracked.
            if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Up" ||
                e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    RepeatKeyManager.Instance.KeyPressed(e.Key.KeyPressedName);
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    RepeatKeyManager.Instance.KeyReleased(e.Key.KeyPressedName);
                }
            }

            if (e.Key.State == Key.StateType.Down)
            {
                Log.Fatal(Globals.LogTag, "key name = " + e.Key.KeyPressedName);
                // Only key-down events are reported to listeners, so each press is reported once.
                inputPanelKeyEvent?.Invoke(sender, e.Key.KeyPressedName);
            }

            // Returning false leaves the key unconsumed, so the editor and focus navigation still
            // handle it after this handler.
            return false;
        }

        /// <summary>
        /// This fills the given map with the hidden-input settings for Password mode. In the masked
        /// case the last typed character stays visible for 2000 ms, which is 2 seconds, before it
        /// is hidden.
        /// </summary>
        private void UpdatePropertyMapForPassword(ref PropertyMap propertyMap)
        {
            if (!showPasswordEnabled)
            {
                propertyMap.Add(HiddenInputProperty.Mode, new PropertyValue((int)HiddenInputModeType.ShowLastCharacter));
                propertyMap.Add(HiddenInputProperty.ShowLastCharacterDuration, new PropertyValue(2000));
            }
            else
            {
                propertyMap.Insert(HiddenInputProperty.Mode, new PropertyValue((int)HiddenInputModeType.HideNone));
            }
        }

        /// <summary>
        /// Provides the possibility to limit the inputted text by the length of the character.
        /// </summary>
        /// <example>
        /// The following example shows how to use the maximum inputted text length in the InputBox object.
        /// This sets MaximumInputtedTextLength as 10.
        /// <code>
        /// public partial class MainPage : CContentPage
        /// {
        ///     public MainPage()
        ///     {
        ///         InitializeComponent();
        ///
        ///         inputBox = new InputBox();
        ///         inputBox.MaximumInputtedTextLength = 10;
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <since_tizen> 5 </since_tizen>
        public int MaximumInputtedTextLength
        {
            get {
                if (textField!=null)
                {
                    return textField.MaxLength;
                }
                else
                {
                    throw new InvalidOperationException("Multiline InputField doesn't have MaxLength.");
                }
            }
            // Setting a maximum length on a multi-line box is ignored without an error, even
            // though reading it throws.
            set
            {
                if(textField!=null)
                {
                    textField.MaxLength = value;
                }
            }
        }
    }
}

using System;
using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Tizen.Uix.Tts;
using static Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    /*!
     *  @~korean
     *  @if LANG_SUPPORT
     *      language;      INFO_STR_LANGUAGE
     *  @else
     *      N/A
     *  @endif
     *  @brief InputField 의 컴포넌트를 구현한다.
     *  @if LANG_SUPPORT
     *      \if LANG_ENG
     *          @see @ref page_section_flux_api for further details.
     *      \else
     *          @see @ref page_section_flux_api 에서 자세한 내용을 참조해 주세요.
     *      \endif
     *  @else
     *      @~english
     *      N/A
     *  @endif
     *  @image html COMP_INPUT_FIELD_FULL.png
     *  @ingroup CAPI_FLUX_COMPONENT_MODULE
     *  @since_tizen 6.0
     */
    public class InputFieldBase : Component
    {
        /// <summary>
        /// Set by each subclass before it hides the "Label" element, and read back by
        /// StateLabelEnabled; the base never changes it except through that setter.
        /// </summary>
        internal bool enableLabelText = false;

        private EventHandler<string> inputPanelKeyEventHander;
        private EventHandler<bool> focusChangedEventHandler;
        private EventHandler<string> textChangedEventHandler;
        private EventHandler<int> maxLengthReachedHandler;
        private EventHandler<Rectangle> inputPanelAreaInfoChangedEventHandler;
        private EventHandler<bool> inputPanelVisibilityChangedEventHandler;
        private EventHandler<string> inputPanelSpecificCommandReceivedEventHandler;
        /// <summary>
        /// When true, gaining focus on the field moves focus straight into the inner InputBox, so
        /// the field goes to its selected look at once.
        /// </summary>
        private bool enableChangeStateFromFocusedToSelectedAutomatically;
        /// <summary>
        /// Set just before focus is pushed into the InputBox, so the loss of focus that follows can
        /// be told apart; OnFocusLost clears it again.
        /// </summary>
        private bool isLostFocusCausedByInternalFocusChanged;

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   생성자. InputFieldBase를 초기화 한다.
         *  @since_tizen 6.0
         */
        public InputFieldBase()
        {
            Initialize();
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   생성자. preset을 이용하여 InputFieldBase를 초기화 한다.
         *  @param[in] presetName   해당 컴포넌트에 적용할 Preset의 이름
         *  @since_tizen 6.0
         */
        public InputFieldBase(string presetName) : base(presetName)
        {
            Initialize();
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField의 focus가 상실되었을시 호출 됩니다.
         *  @see SetCurrentFocusView
         *  @since_tizen 6.0
         */
        public override void OnFocusLost()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "--- InputField lost focus");
            // Only clears the flag raised before an internal focus move; no other work is done
            // when focus is lost.
            if (isLostFocusCausedByInternalFocusChanged)
            {
                isLostFocusCausedByInternalFocusChanged = false;
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField의 Focus를 잡았을 시 , 자동으로 상태 전환 속성 설정 해주는 함수 입니다.
         *  @see SetCurrentFocusView
         *  @since_tizen 6.0
         */
        public override void OnFocusGained()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "--- InputField gained focus, enableChangeStateFromFocusedToSelectedAutomatically = " + enableChangeStateFromFocusedToSelectedAutomatically);
            // A disabled field keeps focus on itself and never hands it on to the InputBox.
            if (Disabled)
            {
                return;
            }
            if (enableChangeStateFromFocusedToSelectedAutomatically)
            {
                // The flag must be raised before SetCurrentFocusView, because that call makes this
                // view lose focus and OnFocusLost reads the flag.
                isLostFocusCausedByInternalFocusChanged = true;
                FocusManager.Instance.SetCurrentFocusView(GetInputBox());
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField size 에 Text Layout 수정해주는 함수 입니다.
         *  @since_tizen 6.0
         */
        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널을 나타낸다.
         *  @see HideInputPanel()
         *  @since_tizen 6.0
         */
        public void ShowInputPanel()
        {
            GetInputBox()?.ShowInputPanel();
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널을 숨긴다.
         *  @see ShowInputPanel()
         *  @since_tizen 6.0
         */
        public void HideInputPanel()
        {
            GetInputBox()?.HideInputPanel();
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField로부터 수신할 자동 대문자 타입을 지정/획득 한다.
         *  @since_tizen 6.0
         */
        public InputBox.AutoCapitalTypes AutoCapitalType
        {
            get
            {
                InputBox input = GetInputBox();
                // InputBox overloads its truth test, so this reads as "the element exists";
                // without it, every accessor here falls back to a default.
                if (input)
                {
                    return input.AutoCapitalType;
                }
                // Default returned when the preset has no "InputBox" element.
                return InputBox.AutoCapitalTypes.None;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.AutoCapitalType = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField로 수신할 입력 Text 타입을 지정/획득 한다.
         *  @since_tizen 6.0
         */
        public InputBox.InputMethodTypes InputMethodType
        {
            get
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.InputMethodType;
                }
                // Default returned when the preset has no "InputBox" element.
                return InputBox.InputMethodTypes.Normal;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.InputMethodType = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   암호 입력 확인(show password) 기능을 지원하는지를 표시한다.
         *  @since_tizen 6.0
         */
        public bool ShowPasswordEnabled
        {
            get
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.ShowPasswordEnabled;
                }
                return false;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.ShowPasswordEnabled = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   최대 char 길이를 지정/획득한다.
         *  @since_tizen 6.0
         */
        public int MaximumInputtedTextLength
        {
            get
            {
                // Reads 0 when there is no InputBox; a setter call in that case is dropped without
                // effect.
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.MaximumInputtedTextLength;
                }
                return 0;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.MaximumInputtedTextLength = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField 컴포넌트 안에 있는 InputBox 요소의 Text 를 지정/획득한다.
         *  @since_tizen 6.0
         */
        public string Text
        {
            get
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.Text;
                }
                // Null here means there is no InputBox, not an empty text.
                return null;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.Text = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField 컴포넌트 안에 있는 InputBox 요소에 힌트 문자열을 지정/획득한다.
         *  @since_tizen 6.0
         */
        public string HintText
        {
            get
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.HintText;
                }
                return null;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.HintText = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField 레이블 텍스트를 지정/획득한다.
         *  @since_tizen 6.0
         */
        public string LabelText
        {
            get
            {
                TextBox text = GetLabel("Label");
                if (text)
                {
                    return text.Text;
                }
                return null;
            }
            set
            {
                TextBox text = GetLabel("Label");
                if (text)
                {
                    text.Text = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField 레이블 텍스트를 표시할 것인지를 지정/획득한다.
         *  @since_tizen 6.0
         */
        public bool StateLabelEnabled
        {
            get => enableLabelText;
            set
            {
                // The flag is stored even when the preset has no "Label" element, so the getter
                // returns what was last set.
                enableLabelText = value;
                UpdateElementVisibility("Label", enableLabelText);
                // Showing or hiding the label changes the stacked layout, so the children are
                // placed again at the current size.
                UpdateLayoutWithoutSize();
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief Focus 상태일 때, 선택(Selected) 상태로 변경 하는 설정 값을 지정/획득한다.
         *  @details true 이면 입력박스가 포커스를 가질 때 입력박스의 상태(State)가 Selected 상태로 전환 되도록 하고, false 이면 입력 박스의 포커스 상태(Focused)는 유지된다.
         *  @since_tizen 6.0
         */
        public bool EnableChangeStateFromFocusedToSelectedAutomatically
        {
            get => enableChangeStateFromFocusedToSelectedAutomatically;
            set => enableChangeStateFromFocusedToSelectedAutomatically = value;
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField에 Focus가 갔을시 , Input Panel 을 자동으로 띄워줄 것인지 설정하는 사용자 설정 플래그값을 지정/획득한다.
         *  @see ShowInputPanel
         *  @since_tizen 6.0
         */
        public bool StateEnableAutoInputPanel
        {
            get
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.StateEnableAutoInputPanel;
                }
                return false;
            }
            set
            {
                Tizen.Log.Fatal("TV.FLUX.Component", "value = " + value);
                InputBox input = GetInputBox();
                if (input)
                {
                    input.StateEnableAutoInputPanel = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   텍스트 예측 기능을 활성화 할 지 지정/획득한다.
         *  @since_tizen 6.0
         */
        public bool TextPredictionEnabled
        {
            get
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    return input.TextPredictionEnabled;
                }
                // With no InputBox this reads true, unlike the other boolean accessors, which read
                // false.
                return true;
            }
            set
            {
                InputBox input = GetInputBox();
                if (input)
                {
                    input.TextPredictionEnabled = value;
                }
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널 표시에 사용할 meta key 사용을 활성화 / 비활성화 한다.
         *  @param[in] enable   키 사용의 활성화 여부
         *  @param[in] key   기능키 지정
         *  @since_tizen 6.0
         */
        public void EnableMetaKeyAtInputPanel(bool enable, InputBox.InputPanelMetaKey key)
        {
            GetInputBox()?.EnableMetaKeyAtInputPanel(enable, key);
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널로 임의의 데이터를 전송한다.
         *  @param[in] specificData   전송할 데이터
         *  @since_tizen 6.0
         */
        public void SendSpecificDataToInputPanel(string specificData)
        {
            GetInputBox()?.SendSpecificDataToInputPanel(specificData);
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputPanel키가 눌렸을 때 발생된다.
         *  @since_tizen 6.0
         */
        public event EventHandler<string> InputPanelKey
        {
            add
            {
                inputPanelKeyEventHander += value;
            }
            remove
            {
                inputPanelKeyEventHander -= value;
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   Focus상태가 변경됐을때 발생된다.
         *  @since_tizen 6.0
         */
        public event EventHandler<bool> FocusChanged
        {
            add
            {
                focusChangedEventHandler += value;
            }
            remove
            {
                focusChangedEventHandler -= value;
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   Text가 변경됐을때 발생된다.
         *  @since_tizen 6.0
         */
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

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   Text가 최대 글자수에 도달 했을 때 발생된다.
         *  @since_tizen 6.0
         */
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

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널의 시작 위치와 크기가 변경 됐을때 발생 된다. Input panel의 정보를 얻어 올수 있다.
         *  @since_tizen 6.0
         */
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

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널의 표시 여부가 변경되면 발생된다.
         *  @since_tizen 6.0
         */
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

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   입력 패널에서 특정 명령이 발생되면 발생된다.
         *  @since_tizen 6.0
         */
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

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputField가 보유한 리소스를 해제한다.
         *  @param[in] type  해제할 리소스의 종류
         *  @since_tizen 6.0
         */
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            // Handlers and child views are detached only on an explicit dispose; an implicit one
            // goes straight to the base class.
            if (type == DisposeTypes.Explicit)
            {
                // Handlers are removed before DestroyTree so that no InputBox event reaches a
                // field that is being torn down.
                KeyEvent -= OnKeyEvent;
                DestroyUtility.DestroyFluxAnimationPlayer<FluxAnimationPlayer>(ref scaleAnimator);

                InputBox input = GetInputBox();
                if (input)
                {
                    input.InputBoxFocusChanged -= OnInputBoxFocusChanged;
                    input.InputPanelKey -= OnInputPanelKey;
                    input.TextChanged -= OnTextChanged;
                    input.MaxLengthReached -= OnMaxLengthReached;
                    input.InputPanelAreaInfoChanged -= OnInputPanelAreaInfoChanged;
                    input.InputPanelVisibilityChanged -= OnInputPanelVisibilityChanged;
                    input.InputPanelSpecificCommandReceived -= OnInputPanelSpecificCommandReceived;
                }
                DestroyTree();

                // Cleared so that a late state change makes PlayAnimation return early instead of
                // touching a destroyed layout.
                inputBoxRootLayout = null;
            }
            base.Dispose(type);
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   InputBox 개체를 반환 합니다.
         *  @since_tizen 6.0
         */
        protected InputBox GetInputBox()
        {
            InputBox input = null;
            // Returns null when the element is missing or is not an InputBox; callers must check
            // for that.
            InputBox innerInput = GetElement("InputBox") as InputBox;
            if (innerInput != null)
            {
                input = innerInput;
            }
            return input;
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief  TextBox 개체를 반환 합니다.
         *  @param[in] name  Label 구분용 이름
         *  @since_tizen 6.0
         */
        protected TextBox GetLabel(string name)
        {
            TextBox text = null;
            // Returns null when the element is missing or is not a TextBox.
            TextBox innerText = GetElement(name) as TextBox;
            if (innerText != null)
            {
                text = innerText;
            }
            return text;
        }
         
        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   해당 Element의 보이기/숨기기 상태를 설정 한다.
         *  @param[in] name  Element 구분용 이름
         *  @param[in] isVisibility  가시화 여부
         *  @since_tizen 6.0
         */
        protected void UpdateElementVisibility(string name, bool isVisibility)
        {
            // A name with no matching element is ignored for both show and hide.
            ComponentBase element = GetElement(name);
            if (isVisibility)
            {
                element?.Show();
            }
            else
            {
                element?.Hide();
            }
        }

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   루트 레이아웃 갱신.
         *  @since_tizen 6.0
         */
        protected void UpdateRootLayout(Size2D newSize = null)
        {
            UpdateLayoutWithoutSize();
        }
        private void Initialize()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "presetName = " + presetName);

            // Listens for Return so that focus can be moved into the InputBox by hand when
            // automatic selection is off.
            KeyEvent += OnKeyEvent;

            // The element is looked up only once, here, so an InputBox added to the preset later
            // would not forward its events.
            InputBox input = GetInputBox();
            if (input)
            {
                input.InputBoxFocusChanged += OnInputBoxFocusChanged;
                input.InputPanelKey += OnInputPanelKey;
                input.TextChanged += OnTextChanged;
                input.MaxLengthReached += OnMaxLengthReached;
                input.InputPanelAreaInfoChanged += OnInputPanelAreaInfoChanged;
                input.InputPanelVisibilityChanged += OnInputPanelVisibilityChanged;
                input.InputPanelSpecificCommandReceived += OnInputPanelSpecificCommandReceived;
            }

            // Automatic selection is on by default; a caller turns it off after construction.
            EnableChangeStateFromFocusedToSelectedAutomatically = true;
            isLostFocusCausedByInternalFocusChanged = false;
            // May be null if the preset has no such element; the scale animation then does
            // nothing.
            inputBoxRootLayout = GetElement("InputBoxRootLayout") as Layout;

            // Registered for every state, so each focus or select change can start the scale
            // animation.
            State.AddStateAction(StateUtility.StateAll, StateActionForScale);
        }
        private void OnInputPanelKey(object sender, string keyName)
        {
            // The key is passed on to subscribers first, and only then is focus handled.
            inputPanelKeyEventHander?.Invoke(this, keyName);

            // If InputField has lost focus at this moment, set focus to InputField automatically.
            if (keyName == "Cancel" || keyName == "Select")
            {
                // Only needed when automatic selection is off. When it is on, focus would at once
                // pass through this field and back into the InputBox.
                if (!enableChangeStateFromFocusedToSelectedAutomatically)
                {
                    Tizen.Log.Fatal("TV.FLUX.Component", "--- receive the " + keyName + ", will set focus to the InputField.");
                    FocusManager.Instance.SetCurrentFocusView(this);
                }
            }
        }

        private void OnTextChanged(object sender, string text)
        {
            if (text != null)
            {
                // Password text is never read aloud. Null text is forwarded to subscribers but is
                // not spoken.
                if (InputMethodType != InputBox.InputMethodTypes.Password)
                {
                    TtsService.Instance.Play(text);
                }
            }
            textChangedEventHandler?.Invoke(this, text);
        }

        private void OnMaxLengthReached(object sender, int currentLength)
        {
            maxLengthReachedHandler?.Invoke(this, currentLength);
        }

        private void OnInputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            inputPanelAreaInfoChangedEventHandler?.Invoke(this, rectangle);
        }

        private void OnInputPanelVisibilityChanged(object sender, bool visibility)
        {
            inputPanelVisibilityChangedEventHandler?.Invoke(this, visibility);
        }

        private void OnInputPanelSpecificCommandReceived(object sender, string specificCommand)
        {
            inputPanelSpecificCommandReceivedEventHandler?.Invoke(this, specificCommand);
        }

        private void OnInputBoxFocusChanged(object sender, bool isFocused)
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "--- isFocused = " + isFocused);

            // Focus on the inner InputBox maps to the Selected state of the outer field, and that
            // state drives the scale animation.
            Selected = isFocused;
            focusChangedEventHandler?.Invoke(this, isFocused);
        }

        private bool OnKeyEvent(object sender, KeyEventArgs e)
        {
            // Only key-down counts, so one press of Return acts once and not on release as well.
            if (e.Key.State == Key.StateType.Down)
            {
                Tizen.Log.Fatal("TV.FLUX.Component", "--- e.Key.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    if (Disabled)
                    {
                        // Returning false lets a disabled field pass Return on to other handlers.
                        return false;
                    }
                    Tizen.Log.Fatal("TV.FLUX.Component", "--- currentStatus = " + State.CurrentState + ", enableChangeStateFromFocusedToSelectedAutomatically = " + enableChangeStateFromFocusedToSelectedAutomatically);

                    // With automatic selection on, focus is already in the InputBox, so Return
                    // only needs to be consumed here.
                    if (IsFocused && !enableChangeStateFromFocusedToSelectedAutomatically)
                    {
                        isLostFocusCausedByInternalFocusChanged = true;
                        FocusManager.Instance.SetCurrentFocusView(GetInputBox());
                    }
                    // Return is consumed whenever the field is enabled, even when focus does not
                    // move.
                    return true;
                }
            }
            return false;
        }

        private void StateActionForScale(string from, string to)
        {
            // State names are compared by substring, so a combined name such as one holding both
            // Focused and Selected matches both tests.
            bool presetStateSelectedFrom = from.Contains(StateUtility.Selected);
            bool presetStateSelectedTo = to.Contains(StateUtility.Selected);
            bool presetStateFocusedFrom = from.Contains(StateUtility.Focused);
            bool presetStateFocusedTo = to.Contains(StateUtility.Focused);

            MotionTypes? type = null;
            // Focus changes take priority. If one change flips both focus and selection, only the
            // focus motion plays.
            if (!presetStateFocusedFrom && presetStateFocusedTo)
            {
                type = MotionTypes.FocusIn_01;
            }
            else if (presetStateFocusedFrom && !presetStateFocusedTo)
            {
                type = MotionTypes.FocusOut_01;
            }
            else if (!presetStateSelectedFrom && presetStateSelectedTo)
            {
                type = MotionTypes.Select_In;
            }
            else if (presetStateSelectedFrom && !presetStateSelectedTo)
            {
                type = MotionTypes.Select_Out;
            }

            if (type.HasValue)
            {
                PlayAnimation(type.Value);
            }
        }

        private void PlayAnimation(MotionTypes motionType)
        {
            if (inputBoxRootLayout == null)
            {
                return;
            }

            if (scaleAnimator == null)
            {
                scaleAnimator = new FluxAnimationPlayer(MotionTypes.Undefined);
            }

            // Any motion still running is stopped at its final value before the next one starts,
            // so two scale animations never stack.
            scaleAnimator.Reset(FluxAnimationPlayer.EndActions.StopFinal);
            if (motionType == MotionTypes.Select_In)
            {
                // Select in uses an explicit scale, for example 1.04 on X and Y, so the field
                // grows by 4% while depth stays at the original scale.
                scaleAnimator.AnimateTo(inputBoxRootLayout, "Scale", new Vector3(SCALE_SELECTED_INPUTFIELD, SCALE_SELECTED_INPUTFIELD, Constant.SCALE_ORIGINAL));
            }
            else
            {
                scaleAnimator.AnimateTo(inputBoxRootLayout, motionType);
            }
            scaleAnimator.Play();
        }
        private FluxAnimationPlayer scaleAnimator;
        private Layout inputBoxRootLayout;
        private const float SCALE_SELECTED_INPUTFIELD = 1.04f;
    }
}

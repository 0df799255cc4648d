using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /*!
     *  @~korean
     *  @if LANG_SUPPORT
     *      language;      INFO_STR_LANGUAGE
     *  @else
     *      N/A
     *  @endif
     *  @brief 세로로 배열된 입력창 컴포넌트를 구현 한다.
     *  @details 일반 로그인, 입력박스 엘리먼트 컴포넌트 조합, 기본 입력창에 사용된다.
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
    public class InputFieldStack : InputFieldBase
    {
        /// <summary>
        /// Used only to hide the extra info line at start-up; StateAdditionalInfoEnabled reads the
        /// element's visibility instead.
        /// </summary>
        private bool isAdditionalInfoEnabled;

        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   생성자. preset을 이용하여 InputFieldStack을 초기화 한다.
         *  @param[in] presetName   해당 컴포넌트에 적용할 Preset의 이름
         *  @since_tizen 6.0
         */
        public InputFieldStack(string presetName = "C_InputFieldS_01") : base(presetName)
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
         *  @brief   InputFieldStack 추가 정보 을 지정/획득한다.
         *  @since_tizen 6.0
         */
        public string AdditionalInfoText
        {
            get
            {
                TextBox text = GetLabel("AdditionalInfo");
                if (text)
                {
                    return text.Text;
                }
                return null;
            }
            set
            {
                TextBox text = GetLabel("AdditionalInfo");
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
         *  @brief   InputFieldStack 추가 정보 표시할 것인지를 지정/획득한다.
         *  @since_tizen 6.0
         */
        public bool StateAdditionalInfoEnabled
        {
            get
            {
                TextBox text = GetLabel("AdditionalInfo");
                if (text)
                {
                    // Reports the element's real visibility, so it stays right even if the element
                    // is hidden elsewhere.
                    return text.Visibility;
                }
                return false;
            }
            set
            {
                // When the element is missing the call does nothing, but the layout is still
                // updated.
                UpdateElementVisibility("AdditionalInfo", value);

                UpdateLayoutWithoutSize();
            }
        }

        private void Initialize()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "presetName = " + presetName);
            // Both the label and the extra info line start hidden; callers turn them on through
            // the State properties.
            enableLabelText = false;
            isAdditionalInfoEnabled = false;
            UpdateElementVisibility("Label", enableLabelText);
            UpdateElementVisibility("AdditionalInfo", isAdditionalInfoEnabled);
        }
    }
}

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
     *  @brief 다중라인 입력창 컴포넌트를 구현 한다.
     *  @details 다중라인 텍스트 입력 등에 사용된다.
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
     *  @since_tizen 6.0
     */
    public class InputFieldMultiLine : InputFieldBase
    {
        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   생성자. Preset을 이용하여 InputFieldMultiLine를 초기화 한다.
         *  @param[in] presetName   해당 컴포넌트에 적용할 Preset의 이름
         *  @since_tizen 6.0
         */
        public InputFieldMultiLine(string presetName = "C_InputFieldM_01") : base(presetName)
        {
            // Runs after the base constructor, so it overrides any label visibility the base left
            // behind.
            Initialize();
        }

        private void Initialize()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "presetName = " + presetName);
            // This layout starts with the label hidden; StateLabelEnabled can show it again later.
            enableLabelText = false;
            UpdateElementVisibility("Label", enableLabelText);
        }
    }
}

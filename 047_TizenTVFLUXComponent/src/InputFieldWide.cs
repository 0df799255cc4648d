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
     *  @brief 가로로 배열된 입력창 컴포넌트를 구현 한다.
     *  @details 입력 필드 엘리먼트 컴포넌트 조합, 리모컨을 이용한 검색어 입력창에 사용된다.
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
    public class InputFieldWide : InputFieldBase
    {
        /*!
         *  @~korean
         *  @if LANG_SUPPORT
         *      language;      INFO_STR_LANGUAGE
         *  @else
         *      N/A
         *  @endif
         *  @brief   생성자. Preset을 이용하여 InputFieldWide를 초기화 한다.
         *  @param[in] presetName   해당 컴포넌트에 적용할 Preset의 이름
         *  @since_tizen 6.0
         */
        public InputFieldWide(string presetName = "C_InputFieldW_01") : base(presetName)
        {
            Initialize();
        }

        private void Initialize()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "presetName = " + presetName);
            // The wide layout starts without a label; StateLabelEnabled can show it later.
            enableLabelText = false;
            UpdateElementVisibility("Label", enableLabelText);
        }
    }
}

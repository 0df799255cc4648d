using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// TextTile의 C_TextTileSingleLine_01를 구현한 Class입니다.
    /// TextTileBase를 상속받고 있으며, TextTile의 Main tile이 있으며 1줄이 추가적으로 존재할 수 있는 형태의
    /// TextTile 입니다.
    /// 
    /// 프로그램적으로 Maint Text와 Sub Text 1을 변경할 수 있습니다. 
    /// 
    /// 사용 예시:
    /// TextTileSingleLine textTile = new TextTileSingleLine("C_TextTileSingleLine_01");
    /// textTile.MainText = "Main Text";
    /// textTile.SubText1 = "Sub Text1";
    /// </summary>
    public class TextTileSingleLine : TextTileBase
    {
        ///<Attribute>
        private static PerformanceTracker performanceTracker = null;
        private string subText1Str;

        ///<Constructor>
        ///
        /// <summary>
        /// TextTileSingleLine Constructor
        /// </summary>
        /// <param name="preset">1줄 TextTile의 Preset</param>
        /// <param name="enableUIPlte">포커스 시 UIPlate를 사용할지 여부</param>
        public TextTileSingleLine(string preset, bool enableUIPlte = true)
            : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset,
                PerformanceTracker.TRACING_LEVEL.SERIAL_MAJOR_COMPONENT), enableUIPlte)
        {
            // This calls this class's own empty Initialize. The base one already ran inside the
            // base constructor.
            Initialize();
            // The static tracker is started in the base-call argument, because instance members
            // are unreachable there, and cleared once construction has been timed.
            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker = null;
        }

        ///<PROPERTY>
        ///
        #region DUPLICATE_PROPERTY
        /// <summary>
        /// Main Text의 Text속성값을 얻거나 설정합니다.
        /// </summary>
        public string MainText
        {
            set
            {
                // The text is stored even without a MainText element, and the getter returns the
                // stored value rather than the element's text.
                mainTextStr = value;
                TextBox mainTextBox = GetElement("MainText") as TextBox;
                if (mainTextBox != null)
                {
                    mainTextBox.Text = value;
                }
            }
            get
            {
                return mainTextStr;
            }
        }

        #endregion

        //mainText에 한하여 markup을 활성화, 비활성화할 수 있습니다.
        internal bool MainTextMarkupEnabled
        {
            // This affects only MainText. With no MainText element the setter does nothing and the
            // getter reports false.
            set
            {
                var result = GetElement("MainText") as TextBox;
                if (result != null)
                {
                    result.EnableMarkup = value;
                }
            }
            get
            {
                var result = GetElement("MainText") as TextBox;
                if (result != null)
                {
                    return result.EnableMarkup;
                }

                return false;
            }
        }

        /// <summary>
        /// 첫번째 Sub Text의 Text속성값을 get, set합니다.
        /// </summary>
        public string SubText1
        {
            set
            {
                // The value is kept even when the preset has no SubText1 element.
                subText1Str = value;
                TextBox subTextBox = GetElement("SubText1") as TextBox;
                if (subTextBox != null)
                {
                    subTextBox.Text = value;
                }
            }
            get
            {
                return subText1Str;
            }
        }

        #region INTERNAL_METHOD

        #region PRIVATE_METHOD
        /// <summary>
        /// TextTileSingleLine의 초기화를 실행하는 함수입니다.
        /// </summary>
        private void Initialize()
        { 
        }
        #endregion

        #endregion
    }
}

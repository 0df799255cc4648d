using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// TextTile의 C_TextTileDoubleLine_01를 구현한 Class입니다.
    /// TextTileBase를 상속받고 있으며, TextTile의 Main tile이 있으며 2줄이 추가적으로 존재할 수 있는 형태의
    /// TextTile 입니다.
    /// 프로그램적으로 Maint Text와 Sub Text 1, 2를 변경할 수 있습니다. 
    /// 
    /// 사용 예시:
    /// TextTileDoubleLine textTile = new TextTileDoubleLine("C_TextTileDoubleLine_01");
    /// textTile.MainText = "Main Text";
    /// textTile.SubText1 = "Sub Text1";
    /// textTile.SubText2 = "Sub Text2";
    /// </summary>
    public class TextTileDoubleLine : TextTileBase
    {
        ///<Attribute>
        private static PerformanceTracker performanceTracker = null;
        private string subText1Str;
        private string subText2Str;

        ///<Constructor>
        ///
        /// <summary>
        /// TextTileDoubleLine의 Constructor
        /// </summary>
        /// <param name="preset">2줄 TextTile의 Preset. 예: C_TextTileDoubleLine_01</param>
        /// <param name="enableUIPlate">포커스 시 UIPlate를 사용할지 여부</param>
        public TextTileDoubleLine(string preset, bool enableUIPlate = true)
            : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset,
                PerformanceTracker.TRACING_LEVEL.SERIAL_MAJOR_COMPONENT), enableUIPlate)
        {
            // This calls this class's own empty Initialize. The base one already ran inside the
            // base constructor.
            Initialize();
            // The tracker is static because an argument to the base-constructor call cannot use
            // instance members. Start runs before the base constructor, so the timing covers the
            // whole build. It is cleared after Stop so it is not kept between tiles.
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
                // The text is stored even when the preset has no MainText element, and the getter
                // returns the stored value.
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

        /// <summary>
        /// 첫번째 Sub Text의 Text속성값을 get, set합니다.
        /// </summary>
        public string SubText1
        {
            set
            {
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

        /// <summary>
        /// 두번째 Sub Text의 Text속성값을 get, set합니다.
        /// </summary>
        public string SubText2
        {
            set
            {
                subText2Str = value;
                TextBox subTextBox = GetElement("SubText2") as TextBox;
                if (subTextBox != null)
                {
                    subTextBox.Text = value;
                    // Non-empty text shows a hidden second sub-line and lays out SubTextLayout
                    // again so it takes space. Null or empty text never hides it again.
                    if(!string.IsNullOrEmpty(value) && subTextBox.Visibility == false)
                    {
                        subTextBox.Show();
                        GetElement("SubTextLayout")?.UpdateLayout();
                    }
                }
            }
            get
            {
                return subText2Str;
            }
        }

        #region INTERNAL_METHOD
        #region PRIVATE_METHOD
        /// <summary>
        /// TextTileDoubleLine의 초기화를 실행하는 함수입니다.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion
        #endregion
    }
}

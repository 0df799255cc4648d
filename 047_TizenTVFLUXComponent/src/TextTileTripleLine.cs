using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// TextTile의 C_TextTileTripleLine_01를 구현한 Class입니다.
    /// TextTileBase를 상속받고 있으며, TextTile의 Main tile이 있으며 3줄이 추가적으로 존재할 수 있는 형태의
    /// TextTile 입니다.
    /// 
    /// 프로그램적으로 Maint Text와 Sub Text 1-1, 1-2, 2-1을 변경할 수 있습니다. 
    /// 
    /// 사용 예시:
    /// TextTileTripleLine textTile = new TextTileTripleLine("C_TextTileTripleLine_01");
    /// textTile.MainText = "Main Text";
    /// textTile.SubText1_1 = "Sub Text1-1";
    /// textTile.SubText1_2 = "Sub Text1-2";
    /// textTile.SubText2_1 = "Sub Text2-1";
    /// </summary>
    public class TextTileTripleLine : TextTileBase
    {
        ///<Attribute>
        private string subText1_1Str;
        private string subText1_2Str;
        private string subText2_1Str;

        ///<Constructor>
        ///
        /// <summary>
        /// TextTileTripleLine Constructor
        /// </summary>
        /// <param name="preset">3줄 TextTile의 Preset</param>
        /// <param name="enableUIPlate">포커스 시 UIPlate를 사용할지 여부</param>
        public TextTileTripleLine(string preset, bool enableUIPlate = true)
            : base(preset, enableUIPlate)
        {
            // Unlike the single and double tiles, this constructor passes the preset straight to
            // the base without performance tracking.
            Initialize();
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
                // stored value.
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
        /// 1_1 Sub Text의 Text속성값을 get, set합니다.
        /// </summary>
        public string SubText1_1
        {
            set
            {
                subText1_1Str = value;
                // The property names use underscores, but the element names use hyphens, as in
                // "SubText1-1". Keep both in step with the preset.
                TextBox sub1_1TextBox = GetElement("SubText1-1") as TextBox;
                if (sub1_1TextBox != null)
                {
                    sub1_1TextBox.Text = value;
                }
            }
            get
            {
                return subText1_1Str;
            }
        }

        /// <summary>
        /// Sub Text 1_2 의 Text 속성값을 get, set합니다.
        /// </summary>
        public string SubText1_2
        {
            set
            {
                // Each sub-line setter stores the value first, so the getter still returns it when
                // the preset lacks the element.
                subText1_2Str = value;
                TextBox sub1_2TextBox = GetElement("SubText1-2") as TextBox;
                if(sub1_2TextBox != null)
                {
                    sub1_2TextBox.Text = value;
                }
            }
            get
            {
                return subText1_2Str;
            }
        }

        /// <summary>
        /// 2_1 Sub Text의 Text속성값을 get, set합니다.
        /// </summary>
        public string SubText2_1
        {
            set
            {
                subText2_1Str = value;
                TextBox sub2_1TextBox = GetElement("SubText2-1") as TextBox;
                // Unlike SubText2 of the double tile, this never shows a hidden box when text is
                // set.
                if (sub2_1TextBox != null)
                {
                    sub2_1TextBox.Text = value;
                }
            }
            get
            {
                return subText2_1Str;
            }
        }

        #region INTERNAL_METHOD
        #region PRIVATE_METHOD
        /// <summary>
        /// TextTileTripleLine의 초기화를 실행하는 함수입니다.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion
        #endregion
    }
}

using Tizen.NUI;
using static Tizen.TV.NUI.FlexPinPopup;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of FlexPinPopup
    /// </summary>
    internal class FlexPinPopupStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static FlexPinPopupStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FlexPinPopupStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for FlexPinPopup
        /// </summary>
        /// <param name="style">FlexPinPopup style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // newSize and style are not read here; every style name gets the same attributes.
            TNLog.D("GetAttr   ++++++++++++++++++++++++");

            Attributes attrs = new Attributes();

            // The body text is described by a font style name, and BodyAttributes starts empty.
            attrs.textStyle = "R_BLACKTEXT_BODY1";
            attrs.BodyAttributes = new TextAttributes();

            // The accessibility flags are stored on the attributes so the popup can apply them
            // later.
            attrs.enlargeState = enlargeState;
            attrs.highContrastState = highContrastState;

            return attrs;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FlexPinPopupStyle() { }

        private static FlexPinPopupStyle instance = null;
    }
}

using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.GridView;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of GridView
    /// </summary>
    internal class GridViewStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static GridViewStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GridViewStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for GridView
        /// </summary>
        /// <param name="style">GridView style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // Only "C_Grid" is recognised; any other name returns null.
            Attributes attrs = new Attributes();
            switch (style)
            {
                case "C_Grid":
                    // A focused item is scaled to 1.2 times its size. It grows with an elastic
                    // curve and shrinks back with an ease-out curve, using the shared focus
                    // durations.
                    attrs.FocusInScaleFactor = 1.2f;
                    attrs.FocusInScaleAnimationAttrs = new AnimationAttributes() { CurveType = AnimationCurve.Elastic, Duration = Constants.DURATION_FOCUS_IN };
                    attrs.FocusOutScaleAnimationAttrs = new AnimationAttributes() { CurveType = AnimationCurve.Out, Duration = Constants.DURATION_FOCUS_OUT };
                    break;
                default:
                    return null;
            }
            return attrs;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GridViewStyle() { }

        private static GridViewStyle instance = null;
    }
}

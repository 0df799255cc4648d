/*
 * Supplies the frame list for the Loading animation. Each of the eight style names, four white and
 * four black sizes, maps to its own resource folder and file prefix, and the method fills 36 frame
 * paths from it. newSize and the enlarge and contrast flags are not read. Unknown names return
 * null, and the single instance is created on first read.
 */
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.NUI.Loading;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of Loading
    /// </summary>
    internal class LoadingStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static LoadingStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LoadingStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for Loading
        /// </summary>
        /// <param name="style">Loading style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Tizen.NUI.Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            TNLog.D("loading GetAttr()");
            // FPS is set before the style is checked, so every case gets 60.
            Attributes attrs = new Attributes() { FPS = 60 };
            switch (style)
            {
                // Each case allocates a fresh 36-entry array, so no two calls share a frame list.
                case "C_Loading_WhiteXsmall":
                    // Frames are numbered 0 to 35 and formatted with {0:00}, so i = 7 gives a path
                    // ending _07.png and i = 35 one ending _35.png. The array index equals the
                    // frame number.
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_whitexs/loading_whitexs_" + string.Format("{0:00}", i) + ".png");
                    break;

                case "C_Loading_WhiteSmall":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_whites/loading_whites_" + string.Format("{0:00}", i) + ".png");
                    break;

                case "C_Loading_WhiteMedium":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_whitem/loading_whitem_" + string.Format("{0:00}", i) + ".png");
                    break;

                case "C_Loading_WhiteLarge":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_whitel/loading_whitel_" + string.Format("{0:00}", i) + ".png");
                    break;

                // The black cases repeat the white pattern with their own folder and prefix.
                // Adding a size means adding a case with its own folder and prefix and 36 frames.
                case "C_Loading_BlackXsmall":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_blackxs/loading_blackxs_" + string.Format("{0:00}", i) + ".png");
                    break;

                case "C_Loading_BlackSmall":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_blacks/loading_blacks_" + string.Format("{0:00}", i) + ".png");
                    break;

                case "C_Loading_BlackMedium":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_blackm/loading_blackm_" + string.Format("{0:00}", i) + ".png");
                    break;

                case "C_Loading_BlackLarge":
                    attrs.ImageArray = new string[36];
                    for (int i = 0; i < 36; ++i)
                        attrs.ImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_loading/loading_blackl/loading_blackl_" + string.Format("{0:00}", i) + ".png");
                    break;

                // Any other name, including null, returns null rather than an empty frame list.
                default:
                    return null;
            }
            return attrs;
        }

        private LoadingStyle() { }

        /// <summary>
        /// Backing field for Instance, set on first read.
        /// </summary>
        private static LoadingStyle instance = null;
    }
}

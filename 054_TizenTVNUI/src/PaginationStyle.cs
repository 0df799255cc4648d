/*
 * Builds the Pagination attribute set for two named indicator styles, small and medium, which
 * differ in dot size, gap and image folder. Within each style the high-contrast flag picks between
 * two parallel image families. Each family has one normal dot image, a 20-frame focus-in sequence
 * and a 20-frame focus-out sequence, and both sequences are tagged with a rate of 60. Callers
 * reach the object through the lazily created Instance and call GetAttr with a style name. Any
 * other name yields null, so callers must handle a style that does not match.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// PaginationStyle sets the attributes(which were used to configure Pagination) according to designical guide. And the attribute will recalculate to adapt the actual size.
    /// </summary>
    internal class PaginationStyle : Style
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read, and then holds
        /// the one shared object.
        /// </summary>
        private static PaginationStyle instance = null;
        /// <summary>
        /// Static property of instance for singleton.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public static PaginationStyle Instance
        {
            get
            {
                // The object is created on first access only, and every later read returns that
                // same PaginationStyle.
                if (instance == null)
                {
                    instance = new PaginationStyle();
                }
                return instance;
            }
        }

        /// <summary>
        ///  Gets attribute of style that used to Pagination.
        /// </summary>
        /// <param name="style">The name of style.</param>
        /// <param name="newSize">The width of view.(Not use.)</param>
        /// <param name="enlargeState">The state of enlarge.</param>
        /// <param name="enlargeType">The type of enlarge.</param>
        /// <param name="highContrastState">The state of highContrast</param>
        /// <since_tizen> 3 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // A new attributes object is built on every call, so a change a caller makes to one
            // result never reaches another call's result.
            Pagination.Attributes paginationAttributesStyle = new Pagination.Attributes();
            // The style string must match a case label exactly, letter case included; a null style
            // falls through to default and returns null.
            switch (style)
            {
                // Small Pagination
                case "C_Pagination_WhiteSmall":
                    paginationAttributesStyle.IndicatorSize = new Size(9, 9, 0);
                    paginationAttributesStyle.IndicatorGap = 8;
                    // The flag switches the whole image family at once: the normal dot, the
                    // focus-in frames and the focus-out frames change together, while size and gap
                    // stay the same in both branches.
                    if (!highContrastState)
                    {
                        paginationAttributesStyle.IndicatorNormalBG = ResourceUtility.GetCommonResourcePath("component/c_pagination/c_pagination_small_dot_normal.png");
                        // One slot per frame; the loop below fills every index from 0 to 19, so no
                        // entry is left null.
                        paginationAttributesStyle.IndicatorFocusInImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            // File names carry a two-digit frame number. Indexes 10 to 19 are
                            // appended as they are, and 0 to 9 get a leading zero in the else
                            // branch. For example, i = 3 gives "..._start_dot_03.png" and i = 12
                            // gives "..._start_dot_12.png". Without the split, index 3 would ask
                            // for "_dot_3.png".
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/start/small/c_paganation_whitesmall_start_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/start/small/c_paganation_whitesmall_start_dot_0" + i + ".png");
                            }
                        }

                        // If the rate is read as frames per second, 20 frames at 60 make a
                        // sequence one third of a second long.
                        paginationAttributesStyle.IndicatorFocusInFPS = 60;
                        // The focus-out sequence mirrors focus-in: it has the same frame count and
                        // the same padding rule, but its images come from the end folder.
                        paginationAttributesStyle.IndicatorFocusOutImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/end/small/c_paganation_whitesmall_end_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/end/small/c_paganation_whitesmall_end_dot_0" + i + ".png");
                            }
                        }

                        paginationAttributesStyle.IndicatorFocusOutFPS = 60;
                    }
                    else
                    {
                        // High-contrast family for the small style: the 20-frame layout and the
                        // rates are unchanged, and the images come from the highcontrast_start and
                        // highcontrast_end folders.
                        paginationAttributesStyle.IndicatorNormalBG = ResourceUtility.GetCommonResourcePath("component/c_pagination/c_pagination_highcontast_small_dot_normal.png");
                        paginationAttributesStyle.IndicatorFocusInImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_start/small/c_pagination_highcontrastsmall_start_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_start/small/c_pagination_highcontrastsmall_start_dot_0" + i + ".png");
                            }
                        }

                        paginationAttributesStyle.IndicatorFocusInFPS = 60;
                        paginationAttributesStyle.IndicatorFocusOutImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_end/small/c_pagination_highcontrastsmall_end_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_end/small/c_pagination_highcontrastsmall_end_dot_0" + i + ".png");
                            }
                        }

                        paginationAttributesStyle.IndicatorFocusOutFPS = 60;
                    }

                    break;

                //Medium Pagination
                case "C_Pagination_WhiteMedium":
                    // Medium dots are 15 by 15 with a gap of 14. Apart from the image folders,
                    // these two values are the only things that separate this case from the small
                    // one.
                    paginationAttributesStyle.IndicatorSize = new Size(15, 15, 0);
                    paginationAttributesStyle.IndicatorGap = 14;
                    if (!highContrastState)
                    {
                        paginationAttributesStyle.IndicatorNormalBG = ResourceUtility.GetCommonResourcePath("component/c_pagination/c_pagination_medium_dot_normal.png");
                        // Same frame count and two-digit padding as the small style; only the
                        // folder and the file prefix change to medium.
                        paginationAttributesStyle.IndicatorFocusInImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/start/medium/c_paganation_whitemedium_start_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/start/medium/c_paganation_whitemedium_start_dot_0" + i + ".png");
                            }
                        }
                        paginationAttributesStyle.IndicatorFocusInFPS = 60;
                        paginationAttributesStyle.IndicatorFocusOutImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/end/medium/c_paganation_whitemedium_end_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/end/medium/c_paganation_whitemedium_end_dot_0" + i + ".png");
                            }
                        }
                        paginationAttributesStyle.IndicatorFocusOutFPS = 60;
                    }
                    else
                    {
                        // High-contrast medium images. All four image families share this
                        // structure, so a change to the frame count must be made in every loop
                        // pair together with its array sizes.
                        paginationAttributesStyle.IndicatorNormalBG = ResourceUtility.GetCommonResourcePath("component/c_pagination/c_pagination_highcontast_medium_dot_normal.png");
                        paginationAttributesStyle.IndicatorFocusInImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_start/medium/c_pagination_highcontrastmedium_start_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusInImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_start/medium/c_pagination_highcontrastmedium_start_dot_0" + i + ".png");
                            }
                        }
                        paginationAttributesStyle.IndicatorFocusInFPS = 60;
                        paginationAttributesStyle.IndicatorFocusOutImages = new string[20];
                        for (int i = 0; i < 20; ++i)
                        {
                            if (i >= 10)
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_end/medium/c_pagination_highcontrastmedium_end_dot_" + i + ".png");
                            }
                            else
                            {
                                paginationAttributesStyle.IndicatorFocusOutImages[i] = ResourceUtility.GetCommonResourcePath("component/c_pagination/highcontrast_end/medium/c_pagination_highcontrastmedium_end_dot_0" + i + ".png");
                            }
                        }
                        paginationAttributesStyle.IndicatorFocusOutFPS = 60;
                    }
                    break;

                // Unknown style names return null rather than an empty attribute object, so the
                // caller can tell that no style matched.
                default:
                    return null;
            }

            // Only the two known cases reach this line, and each has set IndicatorSize,
            // IndicatorGap, the normal image, both frame arrays and both rates.
            return paginationAttributesStyle;
        }
    }
}

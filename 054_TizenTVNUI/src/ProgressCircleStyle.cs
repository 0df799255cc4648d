/*
 * Builds the attributes for a progress circle: text settings for the number shown, and an ordered
 * list of 101 frame images, one for each value from 0 to 100. The style name selects white or
 * black and small, medium or large. The enlarge flag scales the text point size by 1.2. The
 * high-contrast flag swaps both the text color and the whole frame set. Each call builds a fresh
 * attribute object and image list, unknown names yield null, and access goes through one lazily
 * created instance.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    internal class ProgressCircleStyle : Style
    {
        /// <summary>
        /// Sizes are 20, 26 or 30 for small, medium and large, multiplied by the enlarge factor.
        /// Text color is dark for white styles, light for black styles, and one shared value under
        /// high contrast. Frames come from the matching folder. Example:
        /// "C_ProgressCircle_BlackMedium" with enlarge on and high contrast off gives PointSize 26
        /// × 1.2 = 31.2 and frames circle_progress_blackm_00 through circle_progress_blackm_100.
        /// </summary>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            TNLog.D("GetAttr(), style = " + style + ", enlargeEnabled = " + enlargeState.ToString() + ", highContrastState = " + highContrastState.ToString());

            ProgressCircle.Attributes attribute = new ProgressCircle.Attributes();
            // The list must exist before the switch because every case appends to it. It starts
            // empty, so after each append the entry at index i is frame i.
            attribute.ImageList = new List<string>();

            // This factor scales only the text point size, not the frame images. It is 1.2 when
            // enlargeState is true and 1 otherwise, so 20 becomes 24 and 30 becomes 36 when
            // enlarged.
            float multiple = 1f;
            if (enlargeState == true)
            {
                multiple = 1.2f;
            }

            switch (style)
            {
                case "C_ProgressCircle_WhiteSmall":
                    // The pixel size inside the font family string is fixed text and is not
                    // multiplied; only PointSize follows the enlarge factor.
                    attribute.TextAttrs.FontFamily = "QuavilorOne600 20px";
                    attribute.TextAttrs.PointSize = (20 * multiple);
                    if (!highContrastState)
                    {
                        attribute.TextAttrs.TextColor = new Color(0.06666667f, 0.06666667f, 0.06666667f, 1.0f);
                        // The loop runs 101 times, i = 0 to 100, so the list covers both the empty
                        // and the full state. Indices below 100 use the two-digit pattern, giving
                        // _00, _07 or _99. Index 100 uses the three-digit pattern, giving _100.
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_s/circle_progress_whites_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_s/circle_progress_whites_"  + string.Format("{0:000}", i) + ".png"));
                            }

                            // This reads back the path just added. The list started empty and each
                            // pass adds exactly one entry, so ImageList[i] is the current frame.
                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    else
                    {
                        // High contrast replaces the text color and the frame folder together, so
                        // the number and the ring change as a pair.
                        attribute.TextAttrs.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    break;
                case "C_ProgressCircle_WhiteMedium":
                    // Medium follows the small pattern with point size 26 (31.2 when enlarged) and
                    // the _m frame folders.
                    attribute.TextAttrs.FontFamily = "QuavilorOne600 26px";
                    attribute.TextAttrs.PointSize = (26 * multiple);
                    if (!highContrastState)
                    {
                        attribute.TextAttrs.TextColor = new Color(0.06666667f, 0.06666667f, 0.06666667f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_m/circle_progress_whitem_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_m/circle_progress_whitem_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    else
                    {
                        attribute.TextAttrs.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    break;
                case "C_ProgressCircle_WhiteLarge":
                    // Large uses point size 30 (36 when enlarged) and the _l frame folders.
                    attribute.TextAttrs.FontFamily = "QuavilorOne600 30px";
                    attribute.TextAttrs.PointSize = (30 * multiple);
                    if (!highContrastState)
                    {
                        attribute.TextAttrs.TextColor = new Color(0.06666667f, 0.06666667f, 0.06666667f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_l/circle_progress_whitel_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_l/circle_progress_whitel_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    else
                    {
                        attribute.TextAttrs.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    break;
                case "C_ProgressCircle_BlackSmall":
                    // Black styles differ from the white ones in their light text color and in
                    // their normal-mode frame folders, circle_progress_black_s, _m and _l.
                    attribute.TextAttrs.FontFamily = "QuavilorOne600 20px";
                    attribute.TextAttrs.PointSize = (20 * multiple);
                    if (!highContrastState)
                    {
                        attribute.TextAttrs.TextColor = new Color(0.9294117689f, 0.9294117689f, 0.9294117689f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    else
                    {
                        attribute.TextAttrs.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                // Under high contrast the black small style loads the same
                                // highcontrast_circle_progress_s frames as the white small style.
                                // Font, size and text color also match, so the two styles produce
                                // identical attributes in that mode.
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_s/circle_progress_highcontrasts_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    break;
                case "C_ProgressCircle_BlackMedium":
                    attribute.TextAttrs.FontFamily = "QuavilorOne600 26px";
                    attribute.TextAttrs.PointSize = (26 * multiple);
                    if (!highContrastState)
                    {
                        attribute.TextAttrs.TextColor = new Color(0.9294117689f, 0.9294117689f, 0.9294117689f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_black_m/circle_progress_blackm_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_black_m/circle_progress_blackm_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    else
                    {
                        attribute.TextAttrs.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                // Like the small pair, high-contrast black medium shares its
                                // frames and text settings with high-contrast white medium.
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_m/circle_progress_highcontrastm_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    break;
                case "C_ProgressCircle_BlackLarge":
                    attribute.TextAttrs.FontFamily = "QuavilorOne600 30px";
                    attribute.TextAttrs.PointSize = (30 * multiple);
                    if (!highContrastState)
                    {
                        attribute.TextAttrs.TextColor = new Color(0.9294117689f, 0.9294117689f, 0.9294117689f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_black_l/circle_progress_blackl_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/circle_progress_black_l/circle_progress_blackl_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    else
                    {
                        attribute.TextAttrs.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                        for (int i = 0; i < 101; i++)
                        {
                            if (i < 100)
                            {
                                // High-contrast black large likewise matches high-contrast white
                                // large in frames, font, size and text color.
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_" + string.Format("{0:00}", i) + ".png"));
                            }
                            else
                            {
                                attribute.ImageList.Add(ResourceUtility.GetCommonResourcePath("component/c_progresscircle/highcontrast_circle_progress_l/circle_progress_highcontrastl_" + string.Format("{0:000}", i) + ".png"));
                            }

                            TNLog.D("image index = " + i + ", path:" + attribute.ImageList[i] + ";");
                        }
                    }
                    break;

                default:
                    // An unrecognized or null name returns null. The empty list created before the
                    // switch goes away with the discarded attribute object.
                    return null;
            }

            return attribute;
        }

        /// <summary>
        /// The instance is created on first read and reused afterwards. The private constructor
        /// keeps every caller on this one instance.
        /// </summary>
        public static ProgressCircleStyle Instance
        {
            get
            {
                if (ProgressCircleStyle.instance == null)
                {
                    ProgressCircleStyle.instance = new ProgressCircleStyle();
                }
                return ProgressCircleStyle.instance;
            }
        }

        /// <summary>
        /// Backing field for Instance; it stays null until the first access.
        /// </summary>
        private static ProgressCircleStyle instance = null;
        private ProgressCircleStyle() { }
    }
}

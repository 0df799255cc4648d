/*
 * Shared layout constants for the banner view, in pixels on a 1920x1080 screen, along with a
 * helper that turns a packed 0xRRGGBB value into an NUI Color.
 */
using Tizen.NUI.Constants;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// The fields are static but not readonly, so any code can change them at run time, and views
    /// read them when they are built.
    /// </summary>
    public class SAFBannerCommonDefines
    {
        public static string AD_MONIKER = "db/adagent/ad-moniker";
        public static string UGPackageName = "com.quavilor.tv.UniversalBrowse";
        public static string AppsPackageName = "com.quavilor.tv.store";

        //Screen
        public static int SCREEN_W = 1920;
        public static int SCREEN_H = 1080;

        //banner
        public static int BANNER_ITEM_H = 402;                  //w(1920) * 0.231(402/1740);
        public static int BANNER_ITEM_W = 1780;                 //w(1920) * 0.926(1780/1920)
        /// <summary>
        /// The banner area is 44 pixels taller than an item (446 - 402), which leaves room below
        /// the items for the pagination strip.
        /// </summary>
        public static int BANNER_AREA_H = 446;                  //banner height

        //banner pagination - SAFBannerViewEX
        public static int BANNER_PAGINATION_W = 1780;
        public static int BANNER_PAGINATION_H = 15;
        public static int BANNER_PAGINATION_X = 70;             //BANNER_ITEM_POS_X + 20
        public static int BANNER_PAGINATION_Y = 430;            //BANNER_ITEM_H + 56

        //banner sponsored - SAFBannerViewEX
        public static int BANNER_SPONSORED_W = 1780;
        public static int BANNER_SPONSORED_H = 26;
        /// <summary>
        /// Placed 4 pixels left of the pagination (70 - 4 = 66), directly under the item row at Y
        /// 402.
        /// </summary>
        public static int BANNER_SPONSORED_X = 66;              //BANNER_PAGINATION_X-4
        public static int BANNER_SPONSORED_Y = 402;             //BANNER_ITEM_H

        public static int BANNER_COLOR_PICK_BG_H = 820;         //h(1080) * 0.7593(820/1080)
        public static int BANNER_ITEM_COLORPICK_W = 150;        //w(1920) * 0.078125(150/1920)
    }

    public class SAFUtility
    {
        /// <summary>
        /// Only the low 24 bits are read, as 0xRRGGBB; any upper byte is ignored, and alpha comes
        /// from the separate argument.
        /// </summary>
        public static Color Hex2Color(uint hex, float a)
        {
            float r = 0.0f;
            float g = 0.0f;
            float b = 0.0f;

            // Each 8-bit channel is divided by 255 to give a value from 0 to 1; for example,
            // 0x336699 gives r 0.2, g 0.4 and b 0.6.
            b = (float)((hex & 0xFF) / 255.0f);
            g = (float)(((hex >> 8) & 0xFF) / 255.0f);
            r = (float)(((hex >> 16) & 0xFF) / 255.0f);

            return new Color(r, g, b, a);
        }
    }
}

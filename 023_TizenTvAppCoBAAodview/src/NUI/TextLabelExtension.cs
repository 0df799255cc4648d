/*
 * Extension helpers for NUI TextLabel add a direction mark before a string, start or stop marquee
 * scrolling for text wider than its label, and set font family, pixel size and color from a style
 * string. StartAutoScroll turns scrolling on and subscribes ScrollCheckCallback to Relayout. Each
 * later relayout calls StartAutoScroll again, which turns scrolling off and unsubscribes once the
 * text fits. The style lookups read only the part after the last underscore, and each one throws
 * for a suffix it does not list.
 */
using System;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    public static class TextLabelExtension
    {
        private static readonly float INITIAL_SPEED = 50.0f;
        /// <summary>
        /// Used both as the label's gap and in the speed formula, so a bigger gap also raises the
        /// speed.
        /// </summary>
        private static readonly float SCROLL_GAP = 50.0f;

        /// <summary>
        /// 스크롤이 필요한 경우 TextLabel 에 EnableAutoScroll 을 enable 하고 callback 등록.
        /// 이미 스크롤 중이면 무시하고, 더 이상 필요 없으면 스크롤을 중지함.
        /// </summary>
        /// <summary>The text with a right-to-left mark before it, so it runs right to left whatever it starts with.</summary>
        public static string FixRTLText(this string text)
        {
            return "\u200F" + text;
        }

        /// <summary>The text with a left-to-right mark before it.</summary>
        public static string FixLTRText(this string text)
        {
            return "\u200E" + text;
        }

        /// <summary>
        /// Compares the label width with the text's natural width; a label that fits and is not
        /// scrolling, or is too narrow and already scrolling, is left as it is.
        /// </summary>
        public static void StartAutoScroll(this TextLabel self)
        {
            // With either flag set nothing changes, including a scroll that is already running.
            if (GUIDef.ENLARGE_ON || GUIDef.HIGHCONTRAST_ON)
            {
                return;
            }

            // The EnableAutoScroll check stops repeated calls, including those from
            // ScrollCheckCallback, from adding the Relayout handler more than once.
            if (self.SizeWidth < self.NaturalSize2D.Width && !self.EnableAutoScroll)
            {
                float scrollRange = self.NaturalSize2D.Width;
                // A natural width of 500 gives (550 / 500) * 50 = 55, and a width of 1000 gives
                // 52.5, which the int cast below cuts to 52.
                float scrollSpeed = ((scrollRange + SCROLL_GAP) / scrollRange) * INITIAL_SPEED;
                self.AutoScrollLoopCount = 0;
                self.AutoScrollLoopDelay = 1.0f;
                self.AutoScrollSpeed = (int)scrollSpeed;
                self.AutoScrollGap = TextLabelExtension.SCROLL_GAP;
                self.EnableAutoScroll = true;
                // Each relayout re-runs this check, so scrolling stops by itself once the label is
                // wide enough.
                self.Relayout += ScrollCheckCallback;
            }
            else if (self.SizeWidth >= self.NaturalSize2D.Width && self.EnableAutoScroll)
            {
                self.AutoScrollStopMode = Tizen.NUI.AutoScrollStopMode.Immediate;
                self.EnableAutoScroll = false;
                self.Relayout -= ScrollCheckCallback;
            }
        }

        /// <summary>
        /// 스크롤 중지. EnableAutoScroll 을 disable 하고 callback 제거
        /// </summary>
        public static void StopAutoScroll(this TextLabel self)
        {
            // Same teardown as the fits-again branch of StartAutoScroll, but done whatever the
            // sizes or flags.
            self.AutoScrollStopMode = Tizen.NUI.AutoScrollStopMode.Immediate;
            self.EnableAutoScroll = false;
            self.Relayout -= ScrollCheckCallback;
        }

        private static void ScrollCheckCallback(object sender, EventArgs args)
        {
            // Only a TextLabel sender can be rechecked; any other sender is logged and ignored.
            TextLabel tl = sender as TextLabel;
            if (tl == null)
            {
                FSLogger.Error("sender is not textLabel");
                return;
            }
            TextLabelExtension.StartAutoScroll(tl);
        }

        public static void BindStyle(this TextLabel self, string type, bool widget = false)
        {
            // The font family lookup runs first, so an unknown type throws before any property of
            // the label is set.
            self.FontFamily = GetFontFamily(type);
            self.PixelSize = GetPixelSize(type);
            self.TextColor = GetTextColor(type, widget);
        }
        public static string GetFontFamily(string type)
        {
            // "TEXT_WHITE_BODY1" gives "BODY1"; with no underscore LastIndexOf returns -1 and the
            // whole string is used.
            string subType = type.Substring(type.LastIndexOf('_') + 1);
            switch (subType)
            {    
                case "EMPTYSEARCH":
                    return "QuavilorOneUI_300";
                case "DISPLAY":
                case "HEADLINE1":
                case "HEADLINE2":
                case "TITLE1":
                case "BODY1":
                case "BODY2":
                case "CALLOUT2":
                case "CAPTION":
                    return "QuavilorOneUI_400";
                case "TITLE2":
                case "BODY3":
                case "CALLOUT1":
                    return "QuavilorOneUI_600";
                default:
                    throw new Exception("There is no such TextFont whose type is " + type);
            }
        }
        public static Tizen.NUI.Color GetTextColor(string type, bool widget = false)
        {
            string subType = type.Substring(type.LastIndexOf('_') + 1);
            // Alpha is looked up first, so an unknown suffix throws here even when the WHITE
            // branch would have matched.
            float alpha = TextLabelExtension.GetTextColorAlpha(subType);
            // WHITE is searched in the full type string, not only the suffix, and high contrast
            // gives 0xFFFFFF to every type.
            if (type.Contains("WHITE") || GUIDef.HIGHCONTRAST_ON)
            {
                return Utility.Hex2Color(0xFFFFFF, alpha);
            }
            else
            {
                switch (subType)
                {
                    case "EMPTYSEARCH":             
                    case "HEADLINE1":
                    case "HEADLINE2":
                    case "BODY1":
                    case "TITLE2":
                    case "CALLOUT1":
                    case "BODY2":
                    case "BODY3":
                    case "CALLOUT2":
                    case "CAPTION":
                        return Utility.Hex2Color(0x262626, alpha);
                    case "DISPLAY":
                    case "TITLE1":
                        return Utility.Hex2Color(0x000000, alpha);
                    default:
                        throw new Exception("There is no such TextFont whose type is " + type);
                }
            }
        }
        public static float GetPixelSize(string type)
        {
            string subType = type.Substring(type.LastIndexOf('_') + 1);
            switch (subType)
            {              
                case "DISPLAY":
                    return GUIDef.FONT_SIZE_74;
                case "HEADLINE1":
                case "TITLE1":
                    return GUIDef.FONT_SIZE_52;
                case "HEADLINE2":
                    return GUIDef.FONT_SIZE_46;
                case "TITLE2":
                case "BODY1":
                    return GUIDef.FONT_SIZE_30;
                case "BODY2":
                case "BODY3":
                    return GUIDef.FONT_SIZE_24;
                case "CALLOUT1":
                    return GUIDef.FONT_SIZE_26;
                case "CALLOUT2":
                    return GUIDef.FONT_SIZE_22;
                case "CAPTION":
                    return GUIDef.FONT_SIZE_20;          
                case "EMPTYSEARCH":
                    return GUIDef.FONT_SIZE_35;
                default:
                    throw new Exception("There is no such TextFont whose type is " + type);
            }
        }
        private static float GetTextColorAlpha(string subType)
        {
            // caption의 경우 알파 80 지정
            if (subType.Equals("CAPTION"))
            {
                return 0.8f;
            }

            // CAPTION has already returned above, so it keeps 0.8 under high contrast; any other
            // suffix, even one missing from the switch below, gets 1.0 here without reaching the
            // throw.
            if(GUIDef.HIGHCONTRAST_ON)
            {
                return 1.0f;
            }

            // 그외는 subtype에 따라 다르게 지정
            // 높은 콘트라스트가 ON일 경우 100 or 1.0f  
            switch (subType)
            {
                case "EMPTYSEARCH":
                case "DISPLAY":
                case "TITLE1":
                case "HEADLINE1":
                case "HEADLINE2":
                case "BODY1":
                case "TITLE2":
                case "CALLOUT1":
                    return 1.0f;
                case "BODY2":
                case "BODY3":
                case "CALLOUT2":
                    return 0.9f;           
                default:
                    throw new Exception("There is no such TextFont whose type is " + subType);
            }
        }
    }
}

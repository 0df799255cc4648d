/*
 * Holds shared UI helpers: font family names, easing curves for animations, timestamp text for
 * notifications and a dimming overlay view. GetMaskView and RemoveMaskView are paired through the
 * child name maskViewForDim, which RemoveMaskView uses to find the overlay again.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Utility;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    public static class Style
    {
        //Font
        public const string FONT_ONSCREENUI_400 = "QuavilorOneUI_400";
        public const string FONT_ONSCREENUI_600 = "QuavilorOneUI_600";

        //Animation
        public static AlphaFunction GetAlphaFunction(Com.Quavilor.TV.NotificationApp.UI.AnimationStyle style)
        {
            Vector2 PointTrajectory1 = null;
            Vector2 PointTrajectory2 = null;
            // Each style maps to the two inner control points of a cubic Bezier easing curve
            // running from (0,0) to (1,1). Elastic's first point has y 1.5, so it overshoots the
            // end value before settling. Any other style leaves both points null.
            switch (style)
            {
                case AnimationStyle.Elastic:
                    PointTrajectory1 = new Vector2(0.21f, 1.5f);
                    PointTrajectory2 = new Vector2(0.54f, 1.0f);
                    break;
                case AnimationStyle.Out:
                    PointTrajectory1 = new Vector2(0.15f, 1.0f);
                    PointTrajectory2 = new Vector2(0.35f, 1.0f);
                    break;
                case AnimationStyle.Basic:
                    PointTrajectory1 = new Vector2(0.3f, 0.0f);
                    PointTrajectory2 = new Vector2(0.15f, 1.0f);
                    break;
                case AnimationStyle.BreathIn:
                    PointTrajectory1 = new Vector2(0.5f, 0.0f);
                    PointTrajectory2 = new Vector2(0.7f, 1.0f);
                    break;
                case AnimationStyle.BreathOut:
                    PointTrajectory1 = new Vector2(0.3f, 0.0f);
                    PointTrajectory2 = new Vector2(0.4f, 1.0f);
                    break;
                default:
                    break;
            }
            return new AlphaFunction(PointTrajectory1, PointTrajectory2);
        }

        /// <summary>
        /// Ticks are read as DateTime ticks with no time zone conversion. A time on today's local
        /// date uses Correct24H, and any other date uses NumAbbrJustNum. Ticks outside the DateTime
        /// range, or any formatter exception, give an empty string.
        /// </summary>
        public static string GetTimestampString(long ticks)
        {
            try
            {
                DateTime time = new DateTime(ticks);
                if (time.Date == DateTime.Now.Date)
                {
                    return TimeUtil.ConvertToDateTimeString(time, TimeUtil.TimeStringFormatType.Correct24H);
                }
                else
                {
                    return TimeUtil.ConvertToDateTimeString(time, TimeUtil.TimeStringFormatType.NumAbbrJustNum);
                }
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// A null size makes the overlay fill its parent; otherwise it gets the given fixed size.
        /// The name must stay equal to the one RemoveMaskView searches for.
        /// </summary>
        public static View GetMaskView(Size2D size = null)
        {
            View view = new View()
            {
                Name = "maskViewForDim",
                BackgroundColor = new Color(19f / 255f, 29f / 255f, 34f / 255f, 0.4f),
            };

            if (size == null)
            {
                view.WidthResizePolicy = ResizePolicyType.FillToParent;
                view.HeightResizePolicy = ResizePolicyType.FillToParent;
            }
            else
            {
                view.Size2D = size;
            }

            return view;
        }

        /// <summary>
        /// Extension method. A null view, or a view without the named overlay, is left untouched.
        /// </summary>
        public static void RemoveMaskView(this View view)
        {
            if (view == null)
                return;

            View maskView = view.FindChildByName("maskViewForDim");
            if (maskView == null)
                return;

            Extensions.UnparentAndDispose(maskView);
        }
    }
}

/*
 * Derives a TextBox's text weight, point size and color theme from the part of a style name after
 * its last underscore.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public static class TextLabelExtension
    {
        public static void BindStyle(this TextBox self, string type)
        {
            self.TextWeight = GetTextWeight(type);
            self.PointSize = GetPointSize(type);
            self.ColorTheme = GetColorTheme(type);
        }

        public static string GetTextWeight(string type)
        {
            // For "R_WHITETEXT_BODY1" the suffix is "BODY1"; with no underscore, LastIndexOf gives
            // -1, so the whole name is used.
            var style = type.Substring(type.LastIndexOf('_') + 1);
            switch (style)
            {
                case "BODY1": return "QuavilorOneUI_500";
                case "BODY2": return "QuavilorOneUI_600";
            }
            // Any suffix other than BODY1 or BODY2 throws, so BindStyle throws before it sets any
            // property.
            throw new Exception("There is no such TextFont whose type is " + type);
        }

        public static string GetColorTheme(string type)
        {
            var style = type.Substring(type.LastIndexOf('_') + 1);
            switch (style)
            {
                case "BODY1": return "FC_White01";
                case "BODY2": return "FC_White04";
            }
            throw new Exception("There is no such TextFont whose type is " + type);
        }

        public static int GetPointSize(string type)
        {
            var style = type.Substring(type.LastIndexOf('_') + 1);
            switch (style)
            {
                case "BODY1":
                // Both styles share one size and differ only in weight and theme.
                case "BODY2": return Constant.T28;
            }
            throw new Exception("There is no such TextFont whose type is " + type);
        }

    };
}

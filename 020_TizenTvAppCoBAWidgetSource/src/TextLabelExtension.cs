/*
 * Styles a SourceWidgetTextBox from a style type string. BindStyle sets the text weight, point
 * size and color theme, and each is looked up from the part of the type after its last underscore.
 * Only the suffixes BODY1 and BODY2 are known, and any other suffix throws an Exception naming the
 * full type.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public static class TextLabelExtension
    {
        internal static void BindStyle(this SourceWidgetTextBox self, string type)
        {
            self.TextWeight = GetTextWeight(type);
            self.PointSize = GetPointSize(type);
            self.ColorTheme = GetColorTheme(type);
        }

        static string GetTextWeight(string type)
        {
            // For "R_WHITETEXT_BODY1" the last underscore is found and the suffix is "BODY1". A
            // type with no underscore gives -1 + 1 = 0, so the whole string is matched.
            string weight = type.Substring(type.LastIndexOf('_') + 1);

            switch (weight)
            {
                case "BODY1": return "QuavilorOneUI_500";
                case "BODY2": return "QuavilorOneUI_600";
                default: throw new Exception("There is no such TextFont whose type is " + type);
            }
        }

        static string GetColorTheme(string type)
        {
            string weight = type.Substring(type.LastIndexOf('_') + 1);

            switch (weight)
            {
                case "BODY1": return "FC_White01";
                case "BODY2": return "FC_White04";
                default: throw new Exception("There is no such TextFont whose type is " + type);
            }
        }

        static int GetPointSize(string type)
        {
            string weight = type.Substring(type.LastIndexOf('_') + 1);

            switch (weight)
            {
                // Both BODY1 and BODY2 share one point size and differ only in weight and color
                // theme.
                case "BODY1":
                case "BODY2":
                    return Constant.T28;
                default: throw new Exception("There is no such TextFont whose type is " + type);
            }
        }

    }
}

using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A control's styles: GetAttr builds the attributes of the style of that name for a size and the
    /// accessibility settings, or returns null for a name the style does not know.
    /// </summary>
    public abstract class Style
    {
        internal abstract Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState);

        /// <summary>The running application's own resource folder (ending in '/').</summary>
        protected static string GetLocalReosurcePath()
        {
            return Tizen.Applications.Application.Current?.DirectoryInfo.Resource ?? "";
        }
    }

    /// <summary>
    /// Finds a style by its name. A style name is "C_" + the component + "_" + the variant (for
    /// example "C_ButtonBasic_WhiteText"); the component names the style that builds it.
    /// </summary>
    public static class StyleSet
    {
        private static readonly Dictionary<string, Style> styles = new Dictionary<string, Style>
        {
            { "ButtonBasic", ButtonStyle.Instance },
            { "PopupBasic", PopupStyle.Instance },
            { "PopupToast", ToastPopupStyle.Instance },
            { "Tooltip", TooltipStyle.Instance },
            { "Banner", BannerStyle.Instance },
            { "LinearView", LinearStyle.Instance },
            { "ProgressCircle", ProgressCircleStyle.Instance },
            { "RadioButton", RadioButtonStyle.Instance },
            { "PIN1Line", PinPopupStyle.Instance },
            { "PIN2Line", PinPopupStyle.Instance },
            { "PINFIELD1Line", PinFieldStyle.Instance },
            { "PINFIELD2Line", PinFieldStyle.Instance },
        };

        /// <summary>The attributes of the named style, or null when no style has that name.</summary>
        public static Control.Attributes GetAttribute(string style, Size newSize = null, bool enlargeState = false, EnlargeType enlargeType = EnlargeType.TextOnly, bool highContrastState = false)
        {
            if (style == null || !style.StartsWith("C_"))
            {
                return null;
            }
            int end = style.IndexOf('_', 2);
            string component = end < 0 ? style.Substring(2) : style.Substring(2, end - 2);
            return styles.TryGetValue(component, out Style owner) ? owner.GetAttr(style, newSize, enlargeState, enlargeType, highContrastState) : null;
        }
    }
}

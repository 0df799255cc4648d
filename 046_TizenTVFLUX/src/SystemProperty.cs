using System;
using System.Globalization;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The layout direction of the UI.
    /// </summary>
    public enum UIDirection
    {
        LTR = 0,
        RTL = 1,
        LeftToRight = LTR,
        RightToLeft = RTL,
        Ltr = LTR,
        Rtl = RTL,
        Grill = RTL,
    }

    /// <summary>
    /// The system's UI settings that the FLUX views follow: the layout direction of the system
    /// language, and the accessibility high-contrast and magnifier ("Enlarge") settings.
    /// </summary>
    public class SystemProperty
    {
        private static readonly SystemProperty instance = new SystemProperty();

        private SystemProperty()
        {
        }

        public static SystemProperty Instance => instance;

        /// <summary>Right to left when the current UI language is written right to left.</summary>
        public UIDirection UIDirection => CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? UIDirection.RTL : UIDirection.LTR;

        public bool HighContrast => AccessibilityManager.Instance.HighContrast;

        public bool Enlarge => AccessibilityManager.Instance.Enlarge;
    }
}

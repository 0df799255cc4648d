using System.Globalization;


namespace Tizen.TV.NUI
{
    /// <summary>
    /// The layout direction of the UI. Callers name each direction several ways; the names of one
    /// direction are one value.
    /// </summary>
    public enum UIDirection
    {
        LTR = 0,
        RTL = 1,
        /// <summary>No direction of its own: the one of the system language.</summary>
        Locale = 2,
        Ltr = LTR,
        Rtl = RTL,
        LeftToRight = LTR,
        RightToLeft = RTL,
    }

    /// <summary>
    /// The system's UI settings that the controls follow: the layout direction of the system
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

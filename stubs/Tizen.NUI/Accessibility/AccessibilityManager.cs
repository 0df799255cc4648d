// Stand-in for the TV toolkit's accessibility state (AccessibilityManager): the magnifier ("Enlarge") and
// high-contrast settings. No accessibility service runs here; both stay off unless the program sets them.
using System;

namespace Tizen.NUI.Accessibility
{
    public class AccessibilityManager
    {
        private static AccessibilityManager instance;
        private bool enlarge;
        private bool highContrast;

        public static AccessibilityManager Instance => instance ??= new AccessibilityManager();

        public bool Enlarge
        {
            get => enlarge;
            set
            {
                if (enlarge == value)
                    return;
                enlarge = value;
                EnlargeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool HighContrast
        {
            get => highContrast;
            set
            {
                if (highContrast == value)
                    return;
                highContrast = value;
                HighContrastChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EnlargeChanged;
        public event EventHandler HighContrastChanged;
    }
}

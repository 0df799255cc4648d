// Stand-in for the TV's accessibility state (AccessibilityManager): the magnifier ("Enlarge") and the
// high-contrast settings, with their change events. Its callers name it from inside Tizen.TV.* without
// importing a namespace for it. No accessibility service runs here: both settings stay off unless the
// program sets them.
using System;

namespace Tizen.TV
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

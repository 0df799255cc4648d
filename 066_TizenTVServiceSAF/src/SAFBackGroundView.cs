/*
 * Provides a view whose background follows the system high-contrast setting. The constructor reads
 * the current state from AccessibilityManager, subscribes to HighContrastChanged and applies
 * BGParams once. Each change event then reapplies it. In high contrast the background is cleared
 * and filled with the high-contrast color, or black when that is unset. Otherwise the normal color
 * and image from BGParams are set.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class SAFBackGroundView : View
    {
        // Background 속성을 관리하는 매개 변수
        public class BGParams
        {
            /// <summary>
            /// All three values may stay null. The view then falls back to black in high contrast
            /// and leaves the normal background untouched.
            /// </summary>
            private Tizen.NUI.Color bgColor = null;
            private Tizen.NUI.Color highContrastColor = null;
            private string bgImage = "";

            /// <summary>
            /// Omitting the image stores null rather than the empty field default. applyBGAttribute
            /// treats null and empty the same way.
            /// </summary>
            public BGParams(Tizen.NUI.Color BgColor = null, Tizen.NUI.Color HighContrastColor = null, string BgImage = null)
            {
                bgColor = BgColor;
                highContrastColor = HighContrastColor;
                bgImage = BgImage;
            }

            public Tizen.NUI.Color BackgroundColor
            {
                get { return bgColor; }
                set { bgColor = value; }
            }

            public Tizen.NUI.Color HighContrastColor
            {
                get { return highContrastColor; }
                set { highContrastColor = value; }
            }

            public string BackgroundImage
            {
                get { return bgImage; }
                set { bgImage = value; }
            }
        }

        private BGParams bgParams;
        private bool highContrastState = false;

        public SAFBackGroundView(BGParams BgParams)
        {
            SAFLogger.Log("11111111111111111");

            // The params object is held by reference, so property changes made to it later take
            // effect on the next high-contrast change.
            bgParams = BgParams;

            // The state is read before subscribing and applied right after, so the view starts in
            // the current mode.
            highContrastState = AccessibilityManager.Instance.HighContrast;
            AccessibilityManager.Instance.HighContrastChanged += OnHighContrastChanged;
            applyBGAttribute(highContrastState);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("");

            if(disposed)
            {
                return;
            }

            // The handler is removed only on explicit disposal. The disposed check makes any later
            // call return before doing any work.
            if(type == DisposeTypes.Explicit)
            {
                AccessibilityManager.Instance.HighContrastChanged -= OnHighContrastChanged;
            }

            base.Dispose(type);
        }

        private void OnHighContrastChanged(object sender, EventArgs e)
        {
            SAFLogger.Log("");
            // The handler reads the manager's state again instead of using the event arguments.
            highContrastState = AccessibilityManager.Instance.HighContrast;
            applyBGAttribute(highContrastState);
        }

        private void applyBGAttribute(bool highContrastState = false)
        {
            SAFLogger.Log("hicontrast state = " + highContrastState.ToString());

            // Only the high-contrast branch calls ClearBackground before setting a color. The
            // normal branch sets its color and image without clearing first.
            if (highContrastState)
            {
                ClearBackground();

                if (bgParams != null && bgParams.HighContrastColor != null)
                {
                    SAFLogger.Log("");
                    BackgroundColor = bgParams.HighContrastColor;
                }
                else
                {
                    // This is an opaque black fallback, used when no high-contrast color was
                    // given.
                    BackgroundColor = new Tizen.NUI.Color(0, 0, 0, 1);
                }
            }
            else
            {
                if (bgParams != null && bgParams.BackgroundColor != null)
                {
                    BackgroundColor = bgParams.BackgroundColor;
                }
                else
                {
                    SAFLogger.Log("background color is not set");
                }
                // The image is set after the color, so with both present BackgroundImage is the
                // last background property written.
                if (bgParams != null && !String.IsNullOrEmpty(bgParams.BackgroundImage) && bgParams.BackgroundImage.Length > 0)
                {
                    BackgroundImage = bgParams.BackgroundImage;
                }
                else
                {
                    SAFLogger.Log("background image is not set");
                }
            }
        }
    }
}

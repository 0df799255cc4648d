/*
 * Horizontal spin control that maps Left and Right key presses to a slide animation followed by a
 * decrement or increment of CurrentValue. The key handler is attached in the constructor and
 * detached on every Dispose call before the base class releases the rest.
 */
using static Tizen.TV.FLUX.Component.FluxAnimationPlayer;

namespace Tizen.TV.FLUX.Component
{
    public class SpinControlH : SpinControlBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preset">Preset</param>
        public SpinControlH(string preset = "C_SpinControlH_01") : base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// Dispose(DisposeTypes type)
        /// </summary>
        /// <param name="type">DisposeTypes</param>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                // Release your own managed resources here.
                // You should release all of your own disposable objects here.
            }
            // The handler is removed for implicit disposal as well, not only explicit.
            KeyEvent -= new Tizen.NUI.EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(OnKeyEvent);
            base.Dispose(type);
        }

        private void Initialize()
        {
            KeyEvent += new Tizen.NUI.EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(OnKeyEvent);
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            switch (e.Key.State)
            {
                case Tizen.NUI.Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName == "Left")
                        {
                            // DoAnimation runs first, while currentValue is still the old value.
                            // The decrement then clamps or wraps, and writes into the box that
                            // just became current.
                            DoAnimation(true);
                            CurrentValue--;
                            return true;
                        }
                        else if (e.Key.KeyPressedName == "Right")
                        {
                            DoAnimation(false);
                            CurrentValue++;
                            return true;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Key-up events and keys other than Left and Right are not consumed.
            return false;
        }
    }
}

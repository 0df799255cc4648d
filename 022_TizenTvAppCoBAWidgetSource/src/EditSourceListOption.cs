/*
 * Subclasses ListOption so that a key-down of "Up" is consumed by returning true; any other key, a
 * key release or a null key returns false.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    internal class EditSourceListOption : ListOption
    {
        public EditSourceListOption(string preset) : base(preset)
        {
        }

        public override bool OnKey(Key key)
        {
            if(key?.State == Key.StateType.Down)
            {
                if(key.KeyPressedName == "Up")
                {
                    return true;
                }
            }
            return false;
        }
    }
}

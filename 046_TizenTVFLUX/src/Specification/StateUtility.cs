namespace Tizen.TV.FLUX.Specification
{
    /// <summary>
    /// The names of the states a FLUX view can be in. A view's state is one of Normal, Selected and
    /// Disabled, with Focused and then Checked added to its name when it has focus or is checked (for
    /// example "NormalFocusedChecked"). A state name that names only some of these parts (Focused,
    /// Checked, Basic for all of them) stands for every state that holds those parts.
    /// </summary>
    public class StateUtility
    {
        public const string StateAll = "StateAll";
        public const string Basic = "Basic";
        public const string None = "None";

        public const string Normal = "Normal";
        public const string Selected = "Selected";
        public const string Disabled = "Disabled";
        public const string Pressed = "Pressed";
        public const string Focused = "Focused";
        public const string Checked = "Checked";

        public const string NormalFocused = Normal + Focused;
        public const string SelectedFocused = Selected + Focused;
        public const string DisabledFocused = Disabled + Focused;
        public const string PressedFocused = Pressed + Focused;

        public const string NormalChecked = Normal + Checked;
        public const string SelectedChecked = Selected + Checked;
        public const string DisabledChecked = Disabled + Checked;

        public const string NormalFocusedChecked = Normal + Focused + Checked;
        public const string SelectedFocusedChecked = Selected + Focused + Checked;
        public const string DisabledFocusedChecked = Disabled + Focused + Checked;
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This is for defining user state for UI component.
    /// </summary>
    public struct UserState
    {
        /// <summary>
        /// User defined current state for UI component.<br/>
        /// You can set or get the current state for UI component. Pre-defined current states name is<br/>
        /// StateUtility.Normal, StateUtility.NormalFocused, StateUtility.Pressed, StateUtility.PressedFocused, StateUtiltiy.Disabled, StateUtility.Selected, StateUtility.None.
        /// </summary>
        public string PreDefinedStateName;

        /// <summary>
        /// Property name of user defined current state for UI component.
        /// </summary>
        public string PropertyName;

        /// <summary>
        /// Property value of user defined current state for UI component.
        /// </summary>
        public object PropertyValue;

        /// <summary>
        /// This is for defining user state for UI component.
        /// </summary>
        /// <param name="preDefinedStateName">User defined current state for UI component. <br />
        /// You can set current state for UI component.
        /// Pre-defined current states name is StateUtility.Normal, StateUtility.NormalFocused, StateUtility.Pressed, StateUtility.PressedFocused, StateUtiltiy.Disabled, StateUtility.Selected, StateUtility.None</param>
        /// <param name="propertyName">Property name of user defined current state for UI component. </param>
        /// <param name="value">Property value of user defined current state for UI component. </param>
        public UserState(string preDefinedStateName, string propertyName, object value)
        {
            // The name is stored as given and not checked against the predefined state names.
            PreDefinedStateName = preDefinedStateName;
            PropertyName = propertyName;
            // A value-type argument is boxed here; being a struct, each copy of UserState holds
            // its own fields, and a default instance has all three null.
            PropertyValue = value;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The state names of the components (from the toolkit's specification) and the helpers that set
    /// state values on a component.
    /// </summary>
    public class StateUtility : Tizen.TV.FLUX.Specification.StateUtility
    {
        /// <summary>
        /// The component takes the given opacity in every disabled state (and its own opacity in the
        /// others).
        /// </summary>
        public static void UpdateDisabledOpacityValue(Component component, float opacity)
        {
            if (component == null)
            {
                return;
            }
            component.UpdateStateProperty(Disabled, "Opacity", opacity);
        }
    }

    /// <summary>
    /// The values a state gives a component's properties, by property name.
    /// </summary>
    public class StateProperty
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public StateProperty(string stateName)
        {
            StateName = stateName;
        }

        public string StateName { get; }

        internal event Action Changed;

        public void SetPropertyValue(string propertyName, object value)
        {
            values[propertyName] = value;
            Changed?.Invoke();
        }

        public object GetPropertyValue(string propertyName) => values.TryGetValue(propertyName, out var value) ? value : null;

        internal IEnumerable<KeyValuePair<string, object>> Values => values;

        internal List<Action<string, string>> Actions { get; } = new List<Action<string, string>>();

        /// <summary>Runs the action (from-state, to-state) when the component moves into this state.</summary>
        public void AddStateAction(Action<string, string> action)
        {
            if (action != null)
            {
                Actions.Add(action);
            }
        }

        internal StateProperty Clone()
        {
            var copy = new StateProperty(StateName);
            foreach (var pair in values)
            {
                copy.values[pair.Key] = pair.Value;
            }
            return copy;
        }
    }

    /// <summary>
    /// What a component's state is made of: normal, selected or disabled, and whether it is focused
    /// and checked.
    /// </summary>
    internal class StateController
    {
        public bool IsDisabledState { get; set; }
        public bool IsSelectedState { get; set; }
        public bool IsFocusedState { get; set; }
        public bool IsCheckedState { get; set; }

        /// <summary>The state's name: its base (Disabled over Selected over Normal), then Focused, then Checked.</summary>
        public string StateName
        {
            get
            {
                string name = IsDisabledState ? StateUtility.Disabled : IsSelectedState ? StateUtility.Selected : StateUtility.Normal;
                if (IsFocusedState)
                {
                    name += StateUtility.Focused;
                }
                if (IsCheckedState)
                {
                    name += StateUtility.Checked;
                }
                return name;
            }
        }

        public void CopyFrom(StateController other)
        {
            IsDisabledState = other.IsDisabledState;
            IsSelectedState = other.IsSelectedState;
            IsFocusedState = other.IsFocusedState;
            IsCheckedState = other.IsCheckedState;
        }
    }

    /// <summary>
    /// A component's state: which of the state names it is in, the property values each state name
    /// gives it, and the actions run when it moves from one state to another. A state name that names
    /// only some parts of a state (Focused, Checked, Normal, StateAll, Basic ...) gives its values to
    /// every state holding those parts; the values of the more specific names are applied later and win.
    /// </summary>
    public class StateMachine
    {
        private static readonly string[] BaseStates = { StateUtility.Normal, StateUtility.Selected, StateUtility.Disabled, StateUtility.Pressed };

        private readonly Dictionary<string, StateProperty> properties = new Dictionary<string, StateProperty>();
        private readonly List<KeyValuePair<string, Action<string, string>>> actions = new List<KeyValuePair<string, Action<string, string>>>();
        private readonly Dictionary<string, List<UserState>> userStates = new Dictionary<string, List<UserState>>();
        private string appliedUserState;
        private string lastState;
        private object owner;

        internal StateController stateController = new StateController();

        public StateMachine()
        {
            lastState = stateController.StateName;
            PreviousState = lastState;
        }

        /// <summary>The state the component is in (a user state while one is applied).</summary>
        public string CurrentState => appliedUserState ?? stateController.StateName;

        /// <summary>The state the component is in by its normal/selected/disabled, focus and check parts.</summary>
        public string PresetState => stateController.StateName;

        public string PreviousState { get; private set; }

        /// <summary>The values of a state name (made empty on first use).</summary>
        public StateProperty this[string stateName]
        {
            get
            {
                if (!properties.TryGetValue(stateName, out var property))
                {
                    property = new StateProperty(stateName);
                    AddStateProperty(property);
                }
                return property;
            }
        }

        public void AddStateProperty(StateProperty stateProperty)
        {
            if (stateProperty == null)
            {
                return;
            }
            properties[stateProperty.StateName] = stateProperty;
            stateProperty.Changed += OnValuesChanged;
        }

        public void ChangeStatePropertyValue(string stateName, string propertyName, object value)
        {
            this[stateName].SetPropertyValue(propertyName, value);
        }

        /// <summary>Runs the action (from-state, to-state) when the component moves into a state the name applies to.</summary>
        public void AddStateAction(string stateName, Action<string, string> action)
        {
            if (action != null)
            {
                actions.Add(new KeyValuePair<string, Action<string, string>>(stateName, action));
            }
        }

        internal void AddUserState(string userStateName, UserState user)
        {
            if (!userStates.TryGetValue(userStateName, out var list))
            {
                userStates[userStateName] = list = new List<UserState>();
            }
            list.Add(user);
        }

        internal void ApplyUserState(string userStateName)
        {
            if (!userStates.TryGetValue(userStateName, out var list))
            {
                return;
            }
            appliedUserState = userStateName;
            foreach (var user in list)
            {
                if (user.PreDefinedStateName == null || Applies(user.PreDefinedStateName, PresetState))
                {
                    SetValue(owner, user.PropertyName, user.PropertyValue);
                }
            }
        }

        internal void UnApplyUserState(string userStateName)
        {
            if (appliedUserState != userStateName)
            {
                return;
            }
            appliedUserState = null;
            ApplyValues();
        }

        /// <summary>The component the values are set on.</summary>
        internal void Attach(object target)
        {
            owner = target;
            lastState = stateController.StateName;
            ApplyValues();
        }

        /// <summary>
        /// Moves to the state the parts now make: sets the new state's values and runs the actions.
        /// Answers whether the state changed.
        /// </summary>
        internal bool Update()
        {
            string to = stateController.StateName;
            if (to == lastState)
            {
                return false;
            }
            string from = lastState;
            lastState = to;
            PreviousState = from;
            ApplyValues();
            foreach (var action in actions.ToArray())
            {
                if (action.Key == StateUtility.StateAll || Applies(action.Key, to))
                {
                    action.Value(from, to);
                }
            }
            foreach (var property in properties.Values.Where(p => p.StateName == to).ToArray())
            {
                foreach (var action in property.Actions.ToArray())
                {
                    action(from, to);
                }
            }
            return true;
        }

        /// <summary>Copies the values and actions of another machine (a preset's) into this one.</summary>
        internal void Merge(StateMachine other)
        {
            if (other == null || other == this)
            {
                return;
            }
            foreach (var pair in other.properties)
            {
                var mine = this[pair.Key];
                foreach (var value in pair.Value.Values)
                {
                    mine.SetPropertyValue(value.Key, value.Value);
                }
            }
            actions.AddRange(other.actions);
        }

        /// <summary>Sets the values of every state name that applies to the current state, the least specific first.</summary>
        internal void ApplyValues()
        {
            if (owner == null)
            {
                return;
            }
            string state = PresetState;
            foreach (var property in properties.Values.Where(p => Applies(p.StateName, state)).OrderBy(p => Specificity(p.StateName)).ToArray())
            {
                foreach (var value in property.Values.ToArray())
                {
                    SetValue(owner, value.Key, value.Value);
                }
            }
        }

        private void OnValuesChanged() => ApplyValues();

        /// <summary>
        /// Whether a state name applies to a state: StateAll and Basic to all, a full name to itself, a
        /// partial one (Focused, Checked, Normal, NormalFocused ...) to each state holding its parts.
        /// </summary>
        internal static bool Applies(string stateName, string state)
        {
            if (string.IsNullOrEmpty(stateName) || state == null)
            {
                return false;
            }
            if (stateName == StateUtility.StateAll || stateName == StateUtility.Basic || stateName == state)
            {
                return true;
            }
            string rest = stateName;
            foreach (var part in BaseStates)
            {
                if (rest.StartsWith(part, StringComparison.Ordinal))
                {
                    if (!state.StartsWith(part, StringComparison.Ordinal))
                    {
                        return false;
                    }
                    rest = rest.Substring(part.Length);
                    break;
                }
            }
            if (rest.StartsWith(StateUtility.Focused, StringComparison.Ordinal))
            {
                if (!state.Contains(StateUtility.Focused))
                {
                    return false;
                }
                rest = rest.Substring(StateUtility.Focused.Length);
            }
            if (rest.StartsWith(StateUtility.Checked, StringComparison.Ordinal))
            {
                if (!state.EndsWith(StateUtility.Checked, StringComparison.Ordinal))
                {
                    return false;
                }
                rest = rest.Substring(StateUtility.Checked.Length);
            }
            return rest.Length == 0;
        }

        private static int Specificity(string stateName)
        {
            int n = 0;
            if (BaseStates.Any(part => stateName.StartsWith(part, StringComparison.Ordinal)))
            {
                n++;
            }
            if (stateName.Contains(StateUtility.Focused))
            {
                n++;
            }
            if (stateName.EndsWith(StateUtility.Checked, StringComparison.Ordinal))
            {
                n++;
            }
            return n;
        }

        /// <summary>Sets a public property of the target by its name; a name the target lacks is left alone.</summary>
        internal static void SetValue(object target, string propertyName, object value)
        {
            if (target == null || propertyName == null)
            {
                return;
            }
            var property = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            object converted = Convert(value, property.PropertyType);
            if (converted == null && value != null)
            {
                Tizen.Log.Error("TV.FLUX.Component", $"state value of {propertyName} does not fit {property.PropertyType.Name}");
                return;
            }
            property.SetValue(target, converted);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(Vector3) && (value is float || value is double || value is int))
            {
                float f = global::System.Convert.ToSingle(value);
                return new Vector3(f, f, f);
            }
            if (type.IsPrimitive && value is IConvertible)
            {
                return global::System.Convert.ChangeType(value, type);
            }
            if (type.IsEnum && value is int i)
            {
                return Enum.ToObject(type, i);
            }
            return null;
        }
    }
}

using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The interface of layout
/// ILayoutable is used by LayoutItemParam and other value type params
/// It's layouted by LayoutContainer
/// </summary>
internal interface ILayoutable
{
    Tizen.NUI.Size2D Size2D
    {
        set; get;
    }
    Tizen.NUI.Position2D Position2D
    {
        set; get;
    }
    UnitSize UnitSize
    {
        set; get;
    }
    UnitPosition UnitPosition
    {
        set; get;
    }

    /// <summary>
    /// There is no setter, so through this interface visibility changes only via Show and Hide.
    /// </summary>
    bool Visibility
    {
        get;
    }
    int UnitSizeWidth
    {
        set; get;
    }
    int UnitSizeHeight
    {
        set; get;
    }
    int UnitPositionX
    {
        set; get;
    }
    int UnitPositionY
    {
        set; get;
    }

    LayoutItemParam LayoutParam
    {
        set; get;
    }

    UnitSize MinimumUnitSize
    {
        set; get;
    }
    UnitSize MaximumUnitSize
    {
        set; get;
    }
    string Name
    {
        set; get;
    }
    /// <summary>
    /// Add and Remove take plain NUI views, not ILayoutable.
    /// </summary>
    void UpdateLayout();
    void Show();
    void Hide();
    void Add(Tizen.NUI.BaseComponents.View child);
    void Remove(Tizen.NUI.BaseComponents.View child);
}


/// <summary>
/// Normal interface of Statable child view.
/// Use this view to make normal UI
/// </summary>
public interface IStatable
{

    /// <summary>
    /// The Disabled state of View
    ///  - true : The button state is disabled
    ///  - false : The button state is enabled
    /// </summary>
    bool Disabled
    {
        // Disabled, Selected and Checked are separate flags, and nothing here stops more than one
        // being set.
        set; get;
    }

    /// <summary>
    /// The Selected state of View
    ///  - true : The button state is selected
    ///  - false : The button state is deselected
    /// </summary>
    bool Selected
    {
        set; get;
    }

    /// <summary>
    /// The Checked state of View
    ///  - true : The button state is checked
    ///  - false : The button state is unchecked
    /// </summary>
    bool Checked
    {
        set; get;
    }


    /// <summary>
    /// State Machine
    /// </summary>
    StateMachine State
    {
        // Settable, so a view's state machine can be replaced from outside.
        set; get;
    }

    /// <summary>
    /// Change state
    /// </summary>
    /// <param name="state">string state</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void ChangeState(string state);

    /// <summary>
    /// Update the state property.
    /// </summary>
    /// <param name="stateName">The state name</param>
    /// <param name="propertyName">The property name</param>
    /// <param name="value">The state value</param>
    void UpdateStateProperty(string stateName, string propertyName, object value);

    /// <summary>
    /// Add user state
    /// </summary>
    /// <param name="userStateName">new user state name</param>
    /// <param name="user">base user state</param>
    void AddUserStateProperty(string userStateName, UserState user);

    /// <summary>
    /// Apply the user state.
    /// </summary>
    /// <param name="userStateName">The user state name</param>
    void ApplyUserState(string userStateName);

    /// <summary>
    /// UnApply the user state.
    /// </summary>
    /// <param name="userStateName">The user state name</param>
    void UnApplyUserState(string userStateName);
}


/// <summary>
/// Banner is interface for supporting button.
/// </summary>
public interface IBannerItem
{
    /// <summary>
    /// Get the banner's item button
    /// </summary>
    ButtonBase GetButton();
}

/// <summary>
/// The Focus management of flux Components.
/// When you used roll/slide/stack, it will be invoked automatically.
/// However, differnt architecture you can use.
/// </summary>
public interface IFocusManageable
{
    /**
    * It's invoked Focus navigation event!
    * To keep design specific focus management, use overriden this.
    * @param currentlyFocusedView Can be null
    * @param direction which direction of focus move
    * @return Next focus view.
    */

    Tizen.NUI.BaseComponents.View GetNextFocusableFluxView(Tizen.NUI.BaseComponents.View focusedView, Tizen.NUI.BaseComponents.View.FocusDirection direction);
}
}

using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
  /// <summary>
  /// The class for the ButtonDropDown component.
  /// </summary>
  public class ButtonDropDown : ButtonBase
  {
    /// <summary>
    /// This enumeration is for indicator's direaction type.
    /// </summary>
    public enum IndicatorDirectionType
    {
      Up = 0,
      Down
    };

    /// <summary>
    /// This enumeration is for the list option type.
    /// </summary>
    public enum ListOptionTypes
    {
      /* Default */ Type01 = 0,
      Type02
    };

    /// <summary>
    /// Created only once ListOptionType is set; until then the ListOption accessors do nothing or,
    /// for the getters, throw.
    /// </summary>
    private ListOption listOption;
    private ListOptionTypes listOptionType = ListOptionTypes.Type01;
    private IndicatorDirectionType indicatordirection = IndicatorDirectionType.Up;    //!< Indicator's direction type.

    private TextBox label = null;
    private ImageBox icon = null;

    private Component dimView;    //!< Dim view component.
    private Layer dimLayer = null;    //!< Layer for dim view.

    /// <summary>
    /// Gap in units, converted to pixels, between the button edge and the list.
    /// </summary>
    private const int GAP = 1;    //!< Gap to adjust the position of the list item rendering to the design.
    /// <summary>
    /// Outer subscribers are kept here and called only after the list's own selection is updated.
    /// </summary>
    private EventHandler<ListBase.ItemClickEventArgs> listOptionItemClickEvent;    //!< This event handler replaces ```ListOption.ItemClickEvent```

    /// <summary>
    /// Occurs when the user presses a list option item.
    /// </summary>
    public event EventHandler<ListBase.ItemClickEventArgs> ListOptionItemClickEvent
    {
      add
      {
        listOptionItemClickEvent += value;
      }
      remove
      {
        listOptionItemClickEvent -= value;
      }
    }

    /// <summary>
    /// Gets or sets the text on the button.
    /// </summary>
    public string Text
    {
      get
      {
        label ??= GetElement("Label") as TextBox;
        return label?.Text;
      }

      set
      {
        label ??= GetElement("Label") as TextBox;
        if (label != null)
        {
          label.Text = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the resource URL of the Icon image resource.
    /// </summary>
    public string IconResourceURL
    {
      get
      {
        icon ??= GetElement("Icon") as ImageBox;
        return icon?.ResourceUrl;
      }

      set
      {
        icon ??= GetElement("Icon") as ImageBox;
        if (icon != null)
        {
          icon.ResourceUrl = value;
          icon.Show();
        }
      }
    }

    /// <summary>
    /// Gets or sets the indicator's direction type.
    /// </summary>
    public IndicatorDirectionType IndicatorDirection
    {
      get { return indicatordirection; }

      set
      {
        indicatordirection = value;
        if(indicatordirection == IndicatorDirectionType.Up)
        {
          // Up is drawn as 270 degrees and Down as 90 degrees about the Z axis.
          GetElement("Indicator").Orientation = new Rotation(new Radian(new Degree(270.0f)), Vector3.ZAxis);
        }
        else
        {
          GetElement("Indicator").Orientation = new Rotation(new Radian(new Degree(90.0f)), Vector3.ZAxis);
        }
      }
    }

    /// <summary>
    /// Gets or sets the list option type.
    /// </summary>
    public ListOptionTypes ListOptionType
    {
      get { return listOptionType; }

      set
      {
        listOptionType = value;
        // The layer, dim view and list are created only on the first call; a later type change
        // does not replace an existing list.
        CreateListOptionObjects();
      }
    }

    /// <summary>
    /// Update the list option data.
    /// </summary>
    /// <param name="dataList">Target data list to be replaced.</param>
    public void UpdateListOptionData(List<ListOption.ItemData> dataList)
    {
      if (listOption != null)
      {
        // Does nothing until ListOptionType has been set and the list exists.
        listOption.AddData(dataList);
      }
    }

    /// <summary>
    /// Gets or sets the list option item height.
    /// </summary>
    public int ListOptionItemHeight
    {
      get
      {
        if (listOption != null)
        {
          return listOption.ItemHeight;
        }
        else
        {
          // The getter throws while the setter ignores the value when no list exists yet.
          throw new InvalidOperationException("listOption is null.");
        }
      }

      set
      {
        if (listOption != null)
        {
          listOption.ItemHeight = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the maximum number of items.
    /// </summary>
    public int ListOptionMaxWrapItemNum
    {
      get
      {
        if (listOption != null)
        {
          return listOption.MaxWrapItemNum;
        }
        else
        {
          throw new InvalidOperationException("listOption is null.");
        }
      }

      set
      {
        if (listOption != null)
        {
          listOption.MaxWrapItemNum = value;
        }
      }
    }

    /// <summary>
    /// Return ListOption instance.
    /// </summary>
    /// <returns></returns>
    public ListOption GetListOption()
    {
      if (listOption != null)
      {
        return listOption;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Sets focused item in the listOption.
    /// </summary>
    public int ListOptionFocusedItemIndex
    {
      set
      {
        if (listOption != null)
        {
          listOption.SetFocusTo(value);
        }
      }
    }

    /// <summary>
    /// Initialize a new instance for the ButtonDropDown.
    /// </summary>
    /// <param name="preset">The preset name.</param>
    /// <param name="name">The name of the ButtonDropdown..</param>
    public ButtonDropDown(string preset = "C_ButtonDropdown_01", string name = null) : base(preset, name)
    {
      // Assumes a preset with an "Indicator" element, since IndicatorDirection uses it without a
      // null check.
      Initialize();
    }

    /// <summary>
    /// Create objects(Layer, DimView and ListOption) for list option.
    /// </summary>
    void CreateListOptionObjects()
    {
      CreateLayer();
      CreateDimView();
      CreateListOption();
    }

    /// <summary>
    /// Create a layer which contains a dimView and a list option.
    /// </summary>
    void CreateLayer()
    {
      // Already exist layer.
      if (dimLayer != null)
      {
        return;
      }

      // Create.
      dimLayer = new Layer();
      // The dim layer is added to the window, not to this button, so it can cover the whole screen
      // above other content.
      Window.Instance.AddLayer(dimLayer);
    }

    /// <summary>
    /// Create a dim view object.
    /// </summary>
    void CreateDimView()
    {
      // Already exist dim view.
      if (dimView != null)
      {
        return;
      }

      // Create a dim view which touchable. Size and position are all whole screen area.
      // This doesn't have a child of a list option.
      dimView = new Component
      {
        Name = "DimView",
        InheritPosition = false,
        InheritScale = false,
        ParentOrigin = ParentOrigin.TopLeft,
        PositionUsesPivotPoint = true
      };
      dimView.Hide();
      // The dim layer must already exist, so CreateLayer runs before this.
      dimLayer.Add(dimView);
      dimView.ThemeBackgroundColorChip = "CC_Dim50";
    }

    /// <summary>
    /// Create a list option object(single group).
    /// </summary>
    void CreateListOption()
    {
      // Already exist list option.
      if (listOption != null)
      {
        return;
      }

      // Create a list option instance.
      if (listOptionType == ListOptionTypes.Type01)
      {
        listOption = new ListOption("P_ListOption_01");
      }
      else
      {
        listOption = new ListOption("P_ListOption_02");
      }
      listOption.Name = "ListV[SingleGroup]";
      listOption.ItemClickEvent += OnListOptionItemClickEvent;
      listOption.Hide();
      // The list is a child of dimView so that a click on dimView can be told apart from a click
      // on the list.
      dimView.Add(listOption); // Should be child of dimView to detect a click event on dim view.
    }

    /// <summary>
    /// Update the layout.
    /// </summary>
    public override void UpdateLayout()
    {
      base.UpdateLayout();

      UpdateDimViewSizePosition();

      if (listOption != null)
      {
        // The list is as wide as the button and tall enough for MaxWrapItemNum rows; e.g. height
        // 60 and 5 rows gives 300.
        listOption.UnitSize = new UnitSize(this.UnitSizeWidth, listOption.ItemHeight * listOption.MaxWrapItemNum);
        listOption.UpdateLayout();
      }
    }

    /// <summary>
    /// Inverse the indicator's direction - UP <-> DOWN
    /// </summary>
    public void InverseIndicatorDirection()
    {
      // Up (0) becomes Down (1) and back; this relies on the two enum values being 0 and 1.
      IndicatorDirection = (IndicatorDirectionType)(1 - (int)IndicatorDirection);
    }

    /// <summary>
    /// Show the list options.
    /// </summary>
    public void ShowListOption()
    {
      // Only a hidden list is opened, so the indicator is never inverted twice for one opening.
      if (listOption != null && listOption.Visibility == false)
      {
        // Update list option position so as to under this button.
        UpdateListOptionPosition();

        // Update indicator direction.
        InverseIndicatorDirection();

        listOption.Show();
        dimView.Show();

        // The layer is raised on every opening so the dim view and list draw above layers added
        // since.
        dimLayer.RaiseToTop();
      }
    }

    /// <summary>
    /// Hide the list options.
    /// </summary>
    public void HideListOption()
    {
      if(listOption != null && listOption.Visibility == true)
      {
        listOption.Hide();
        dimView.Hide();

        // Inverting on hide restores the indicator to its closed direction.
        InverseIndicatorDirection();
      }
    }

    /// <summary>
    /// Releases any unmanaged resources used by the component and optionally releases the managed resources.
    /// </summary>
    /// <param name="type">Determine the disposing action.</param>
    protected override void Dispose(DisposeTypes type)
    {
      // Release your own managed resources here.
      // You should release all of your own disposable objects here.
      if (disposed)
      {
        return;
      }
      if (type == DisposeTypes.Explicit)
      {
        // For UIControl should be destroyed tree, not only itself.
        Window.Instance.Resized -= OnWindowResized;
        UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
        // The tree is destroyed after unsubscribing from the window and direction events, so they
        // cannot fire into a half-destroyed button.
        DestroyTree();

        // Dispose list option.
        if (listOption != null)
        {
          listOption.ItemClickEvent -= OnListOptionItemClickEvent;
          // The list is destroyed before dimView because it is dimView's child.
          DestroyUtility.DestroyView(ref listOption);
        }

        // Dispose dim view.
        DestroyUtility.DestroyView(ref dimView);

        // Dispose layer.
        if (dimLayer != null)
        {
          // The layer is removed from the window before it is disposed.
          Window.Instance.RemoveLayer(dimLayer);
          dimLayer.Dispose();
          dimLayer = null;
        }

        label = null;
        icon = null;
      }
      base.Dispose(type);
    }

    private void Initialize()
    {
      icon ??= GetElement("Icon") as ImageBox;
      icon?.Hide();

      Window.Instance.Resized += OnWindowResized;
      UIDirectionChangedEvent += OnUIDirectionChangedEvent;
    }

    /// <summary>
    /// Call back method for list options item click event.
    /// </summary>
    /// <param name="sender">Sender's object.</param>
    /// <param name="e">Event arguments</param>
    private void OnListOptionItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
    {
      if (listOption != null)
      {
        // Update data and set focus.
        listOption.SelectItemIndex = e.ItemIndex;

        // Call delegate to use event out.
        if (listOptionItemClickEvent != null)
        {
          listOptionItemClickEvent(sender, e);
        }
      }
    }

    /// <summary>
    /// Call back method for window resize event.
    /// This is used to adjust position of prev view.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnWindowResized(object sender, Window.ResizedEventArgs e)
    {
      UpdateDimViewSizePosition();
      // Focus is moved back to the button only while the list is still open, so it runs before
      // HideListOption.
      RestoreFocusToButton();
      HideListOption();
    }

    private void RestoreFocusToButton()
    {
      if(listOption != null && listOption.Visibility)
      {
        FocusManager.Instance.SetCurrentFocusView(this);
      }
    }

    private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs arg)
    {
      RestoreFocusToButton();
      HideListOption();
    }

    /// <summary>
    /// Update dim view's size to fill entire window and set the position to top left.
    /// </summary>
    void UpdateDimViewSizePosition()
    {
      if (dimView == null)
      {
        return;
      }
      // The dim view is sized to the window in pixels and pinned to its top-left corner.
      dimView.Size2D = Window.Instance.Size;
      dimView.Position2D = new Position2D(0, 0);
    }

    /// <summary>
    /// Make a list option doesn't overlap the whole button.
    /// </summary>
    void UpdateListOptionPosition()
    {
      if (listOption == null)
      {
        return;
      }
      // Offsets by half the width gained when the focused button scales up, e.g. width 200 with a
      // scale gain of 0.1 shifts it 10 pixels.
      int posX = (int)(ScreenPosition.X + Size2D.Width * (Constant.SCALE_FOCUS_IN - Constant.SCALE_ORIGINAL) / 2);
      int posY = (int)(ScreenPosition.Y);
      int listOptionPosY = 0;

      if (indicatordirection == IndicatorDirectionType.Up)
      {
        listOption.PivotPoint = Tizen.NUI.PivotPoint.BottomLeft;
        // Indicator Up opens the list above the button; its bottom edge is placed GAP plus half
        // the focus growth above the top.
        listOptionPosY = posY - DisplayMetrics.Instance.UnitToPixel(GAP) - (int)(Size2D.Height * (Constant.SCALE_FOCUS_IN - Constant.SCALE_ORIGINAL) / 2);
      }
      else
      {
        listOption.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
        // Indicator Down opens the list below, past the button height, GAP and the full focus
        // growth in height.
        listOptionPosY = posY + DisplayMetrics.Instance.UnitToPixel(GAP) + Size2D.Height + (int)(Size2D.Height * (Constant.SCALE_FOCUS_IN - Constant.SCALE_ORIGINAL));
      }
      listOption.PositionUsesPivotPoint = true;
      listOption.Position2D = new Position2D(posX, listOptionPosY);
    }
  }
}

using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
  /// <summary>
  /// Icon button that shows its attached tooltip when focus is gained and hides it again on focus
  /// loss or after TimerTime milliseconds, whichever comes first.
  /// </summary>
  public class ButtonBasicIcon : ButtonBase
  {
    /// <summary>
    /// Auto-hide delay in milliseconds for the tooltip, read each time focus is gained, so a change
    /// applies from the next focus onward.
    /// </summary>
    public uint TimerTime
    {
      get;
      set;
    } = 2000;

    private Tooltip tooltipControl = null; //!< This is a tooltip UI.
    private Timer timer = null; //!< This is a timer which process auto-hide action of the tooltip.
    private ImageBox icon = null;

    /// <summary>
    /// Initializes a new instance of the ButtonBasicIcon class.
    /// </summary>
    /// <param name="presetName">The button preset name.</param>
    /// <param name="name">name for the button.</param>
    public ButtonBasicIcon(string presetName = "C_ButtonBasicIcon_01", string name = null) : base(presetName, name)
    {
    }

    /// <summary>
    /// Gets or sets the resource URL of the Icon image resource.
    /// </summary>
    public string IconResourceURL
    {
      get
      {
        // The element is looked up lazily and cached; if the preset has no "Icon" element every
        // accessor stays a no-op and the getter returns null.
        icon ??= GetElement("Icon") as ImageBox;
        return icon?.ResourceUrl;
      }

      set
      {
        icon ??= GetElement("Icon") as ImageBox;
        if (icon != null)
        {
          icon.ResourceUrl = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the unit size of the Icon image.
    /// </summary>
    public UnitSize IconSize
    {
      get
      {
        icon ??= GetElement("Icon") as ImageBox;
        return icon?.UnitSize;
      }
      set
      {
        icon ??= GetElement("Icon") as ImageBox;
        if (icon != null)
        {
          icon.UnitSize = value;
        }
      }
    }

    /// <summary>
    /// Sets the option to use of an overlay color.
    /// </summary>
    public bool UseOverlayColor
    {
      set
      {
        icon ??= GetElement("Icon") as ImageBox;
        if (icon != null)
        {
          icon.UseOverlayColor = value;
        }
      }
    }

    /// <summary>
    /// Gets the tooltip attached to the buutton.
    /// </summary>
    public Tooltip ButtonTooltip
    {
      get { return tooltipControl; }
    }

    /// <summary>
    /// Attach the tooltip.
    /// </summary>
    /// <param name="tooltip">The tooltip component.</param>
    /// <param name="arrowPosition">The position of the arrow.</param>
    public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition arrowPosition = Tooltip.ArrowImagePosition.BottomCenter)
    {
      // Attaching a tooltip that is already a child of this button does nothing, so repeated calls
      // do not re-add it or reset its position.
      if (tooltip != null && tooltip.GetParent() != this)
      {
        tooltip.SetColorMode(ColorMode.LIGHT);
        Add(tooltip);
        tooltip.ArrowPosition = arrowPosition;

        // The arrow points back at the button, so the tooltip sits on the opposite side: a bottom
        // arrow places it above the button, a left arrow to its right. A value not listed leaves
        // the placement unchanged.
        switch (arrowPosition)
        {
          case Tooltip.ArrowImagePosition.BottomCenter:
            tooltip.ParentOrigin = ParentOrigin.TopCenter;
            tooltip.PivotPoint = PivotPoint.BottomCenter;
            tooltip.PositionUsesPivotPoint = true;
            // One unit beyond the edge the pivot is anchored to, shifted away from the button
            // along the same axis as the arrow.
            tooltip.UnitPosition = new UnitPosition(0, -1);
            break;
          case Tooltip.ArrowImagePosition.TopCenter:
            tooltip.ParentOrigin = ParentOrigin.BottomCenter;
            tooltip.PivotPoint = PivotPoint.TopCenter;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(0, 1);
            break;
          case Tooltip.ArrowImagePosition.BottomLeft:
            tooltip.ParentOrigin = ParentOrigin.TopLeft;
            tooltip.PivotPoint = PivotPoint.BottomLeft;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(0, -1);
            break;
          case Tooltip.ArrowImagePosition.TopLeft:
            tooltip.ParentOrigin = ParentOrigin.BottomLeft;
            tooltip.PivotPoint = PivotPoint.TopLeft;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(0, 1);
            break;
          case Tooltip.ArrowImagePosition.TopRight:
            tooltip.ParentOrigin = ParentOrigin.BottomRight;
            tooltip.PivotPoint = PivotPoint.TopRight;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(-1, 1);
            break;
          case Tooltip.ArrowImagePosition.BottomRight:
            tooltip.ParentOrigin = ParentOrigin.TopRight;
            tooltip.PivotPoint = PivotPoint.BottomRight;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(-1, -1);
            break;
          case Tooltip.ArrowImagePosition.LeftCenter:
            tooltip.ParentOrigin = ParentOrigin.CenterRight;
            tooltip.PivotPoint = PivotPoint.CenterLeft;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(1, 0);
            break;
          case Tooltip.ArrowImagePosition.RightCenter:
            tooltip.ParentOrigin = ParentOrigin.CenterLeft;
            tooltip.PivotPoint = PivotPoint.CenterRight;
            tooltip.PositionUsesPivotPoint = true;
            tooltip.UnitPosition = new UnitPosition(-1, 0);
            break;
        }

        // Hide by default
        tooltip.Hide();
        // Only a tooltip that passed the check above is remembered; a previously attached tooltip
        // is not detached here and stays a child.
        this.tooltipControl = tooltip;
      }
    }

    /// <summary>
    /// Applies a state color action.
    /// </summary>
    internal override void ApplyStateColor(string currentState)
    {
      base.ApplyStateColor(currentState);
    }

    /// <summary>
    /// Dettach the registered tooltip.
    /// </summary>
    /// <param name="tooltip">The tooltip component.</param>
    public void DettachTooltip(Tooltip tooltip)
    {
      // Only a tooltip that is currently a child of this button is detached, and the stored
      // reference is cleared whatever tooltip it held.
      if (tooltip != null && tooltip.GetParent() == this)
      {
        this.tooltipControl = null;
        Remove(tooltip);
      }
    }

    /// <summary>
    /// Processes focus gained event in the button.
    /// </summary>
    public override void OnFocusGained()
    {
      // Showing happens inside CreateTimer, so each focus gain restarts the countdown from the
      // full TimerTime.
      CreateTimer(TimerTime);
    }

    /// <summary>
    /// Processes focus lost event in the button.
    /// </summary>
    public override void OnFocusLost()
    {
      // The timer is dropped first so a pending tick cannot hide the tooltip a second time after
      // this hide.
      DisposeTimer();
      if (tooltipControl != null)
      {
        tooltipControl.HideWithDisappearAnimation();
      }
    }

    /// <summary>
    /// Releases any unmanaged resources used by the component and optionally releases the managed resources.
    /// </summary>
    /// <param name="type">The type of dispose action.</param>
    protected override void Dispose(DisposeTypes type)
    {
      if (disposed)
      {
        return;
      }

      if (type == DisposeTypes.Explicit)
      {
        // The tooltip is only released here, not disposed, because another object owns its
        // lifetime.
        this.tooltipControl = null;   // Destroyed by another object.
        DisposeTimer();
        icon = null;
      }

      base.Dispose(type);
    }

    /// <summary>
    /// Create the timer.
    /// </summary>
    /// <param name="millisecond">The time(ms) of the timer.</param>
    private void CreateTimer(uint millisecond = 2000)
    {
      // Any running timer is released first so at most one timer and one Tick subscription exist
      // at a time.
      DisposeTimer();
      timer = new Timer(millisecond);
      timer.Tick += TimerTick;

      if (tooltipControl != null)
      {
          tooltipControl.ShowWithAppearAnimation();
      }

      timer.Start();
    }

    /// <summary>
    /// Dispose the timer.
    /// </summary>
    private void DisposeTimer()
    {
      if (timer != null)
      {
        timer.Stop();
        timer.Tick -= TimerTick;
        timer.Dispose();
        timer = null;
      }
    }

    /// <summary>
    /// Timer tick event action.
    /// </summary>
    /// <param name="source">The object where the event occurred.</param>
    /// <param name="e">The event data.</param>
    /// <returns>Whether the action was performed or not.</returns>
    private bool TimerTick(object source, EventArgs e)
    {
      // The timer is torn down inside its own tick so it fires once; returning false also tells
      // the timer not to repeat.
      timer.Stop();
      timer.Tick -= TimerTick;
      timer.Dispose();
      timer = null;

      if (tooltipControl != null)
      {
        tooltipControl.HideWithDisappearAnimation();
      }

      return false;
    }
  }
}

/*
 * A button that shows a text label and an optional icon, found by the preset's element names
 * "Label" and "Icon" and cached on first use. For preset "C_ButtonBasicText_02", construction
 * measures a fixed width from the icon width, the layout's left and right padding and its item
 * gap. Setting the icon URL, or the text in that preset, calls UpdateLayout. PreUpdateLayout then
 * makes the label fill the inner width when there is no icon URL, or sizes it to its measured text
 * width, capped by the space left beside the icon.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
  public class ButtonBasicText : ButtonBase
  {
    /// <summary>
    /// Width the label cannot use in preset 02: icon width plus horizontal padding plus item gap.
    /// It stays 0 for other presets.
    /// </summary>
    private int fixWidth = 0;
    /// <summary>
    /// Icon width used in the fixed width when preset 02 has no Icon element; otherwise Initialize
    /// replaces it with the icon's unit width.
    /// </summary>
    private int iconWidth = 5;
    private TextBox label = null;
    private ImageBox icon = null;

    /// <summary>
    /// Gets aand sets the text on the button.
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

          // Only preset 02 sizes the label to its text, so new text needs a relayout only there.
          if (presetName == "C_ButtonBasicText_02")
          {
            UpdateLayout();
          }
        }
      }
    }

    /// <summary>
    /// Gets and sets the resource URL of the Icon image resource.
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

          var label = GetElement("Label") as TextBox;
          // The URL is read back after assignment. A null or empty value hides the icon and
          // centers the label; any other value shows the icon and aligns the label to the start.
          if (string.IsNullOrEmpty(icon.ResourceUrl))
          {
            icon.Hide();
            if(label != null)
            {
              label.HorizontalAlign = HorizontalAlignment.Center;
            }
          }
          else
          {
            icon.Show();
            if(label != null)
            {
              label.HorizontalAlign = HorizontalAlignment.Begin;
            }
          }

          UpdateLayout();
        }
      }
    }

    /// <summary>
    /// Intialize a new instance for the ButtonBasicText.
    /// </summary>
    /// <param name="presetName">The button preset name.</param>
    /// <param name="name">name for the button.</param>
    public ButtonBasicText(string presetName = "C_ButtonBasicText_01", string name = null) : base(presetName, name)
    {
      Initialize();
    }

    /// <summary>
    /// Initialize for the ButtonBasicText object.
    /// </summary>
    private void Initialize()
    {
      if (presetName == "C_ButtonBasicText_02")
      {
        icon = GetElement("Icon") as ImageBox;
        if (icon != null)
        {
          iconWidth = icon.UnitSizeWidth;
        }

        var layout = GetElement("Layout") as Layout;
        if (layout != null)
        {
          var padding = layout.LayoutParam.Padding.Left + layout.LayoutParam.Padding.Right;
          // Example: icon width 5, padding 2 and 2, and gap 1 give fixWidth 10.
          fixWidth = iconWidth + padding + layout.LayoutParam.ItemGap;
          Tizen.Log.Info("TV.FLUX.Component", "--- 1 ---, fixWidth =" + fixWidth);
        }
      }
    }

    /// <summary>
    /// Dispose components for the button.
    /// </summary>
    internal override void DisposeComponent()
    {
      // Clears the cached elements, so a later accessor looks them up again.
      label = null;
      icon = null;
    }

    /// <summary>
    /// Updates the layout before the subclass are updated.
    /// </summary>
    internal override void PreUpdateLayout()
    {
      base.PreUpdateLayout();
      if (presetName == "C_ButtonBasicText_02")
      {
        // With no icon URL, the label gets the whole button width minus the horizontal padding.
        if (string.IsNullOrEmpty(icon.ResourceUrl))
        {
          var message = GetElement("Label") as TextBox;
          if (message != null)
          {
            var layout = GetElement("Layout") as Layout;
            if (layout != null)
            {
              var padding = layout.LayoutParam.Padding.Left + layout.LayoutParam.Padding.Right;
              message.UnitSizeWidth = UnitSizeWidth - padding;
            }
          }
        }
        else
        {
          UpdateLabelWidth();
        }
      }
    }

    /// <summary>
    /// Updates the label width based on the text.
    /// </summary>
    private void UpdateLabelWidth()
    {
      var message = GetElement("Label") as TextBox;
      if (message != null)
      {
        var widthSum = UnitSizeWidth - fixWidth;
        // The measured width is truncated to an int, so adding 1 keeps the label at least as wide
        // as the text.
        var realTextWidth = (int)message.TextBoxWidth + 1;
        // Example: button width 100 and fixWidth 10 leave 90. A text width of 120 gives the label
        // 90, and a text width of 40.3 gives it 41.
        if (widthSum < realTextWidth)
        {
          message.UnitSizeWidth = widthSum;
        }
        else
        {
          message.UnitSizeWidth = realTextWidth;
        }

        Tizen.Log.Info("TV.FLUX.Component", "--- 1 ---, message.UnitSizeWidth = " + message.UnitSizeWidth + " realTextWidth =" + realTextWidth);
      }
    }
  }
}

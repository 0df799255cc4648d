using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
using TVWindow = Tizen.TV.FLUX.TVWindow;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
	/// <summary>
	/// Common method class.
	/// </summary>
	public class WidgetCommon
	{
		/// <summary>
		/// Dispose and erase layout.
		/// </summary>
		/// <param name="layout">Layout class.</param>
		public static void DisposeAndEraseLayout<T>(ref T layout) where T : Layout
		{
			// Hide and Unparent run before Dispose so the layout leaves the screen and its parent
			// first; the ref argument is set to null so the caller cannot reuse the disposed
			// object.
			if (layout != null)
			{
				layout.Hide();
				layout.Unparent();
				layout.Dispose();
				layout = null;
			}
		}

		/// <summary>
		/// Dispose and erase component.
		/// </summary>
		/// <param name="component">Component class.</param>
		public static void DisposeAndEraseComponent<T>(ref T component) where T : Component
		{
			if (component != null)
			{
				component.Hide();
				component.Unparent();
				component.Dispose();
				component = null;
			}
		}

		/// <summary>
		/// Set Grab key and key event.
		/// </summary>
		public static void SetGrabKey()
		{
			// Grabs the ten number keys for this window; each grab must be matched by SetUnGrabKey
			// with the same key names and modes or the keys stay captured.
			TVWindow.GrabKey(Window.Instance, "0", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "1", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "2", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "3", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "4", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "5", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "6", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "7", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "8", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.GrabKey(Window.Instance, "9", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
		}

		/// <summary>
		/// Set UnGrab key.
		/// </summary>
		public static void SetUnGrabKey()
		{
			// Releases exactly the keys and modes grabbed in SetGrabKey.
			TVWindow.UnGrabKey(Window.Instance, "0", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "1", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "2", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "3", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "4", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "5", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "6", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "7", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "8", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
			TVWindow.UnGrabKey(Window.Instance, "9", TVKeyGrabModes.Shared | TVKeyGrabModes.Exclusive);
		}
	}

	/// <summary>
	/// Source widget popup bottom class override FLUX PopupBottom.
	/// </summary>
	internal class SourceWidgetPopupBottom : PopupBottom
	{
		/// <summary>
		/// Constructor for the SourceWidgetPopupBottom class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="preset">Preset name.</param>
		/// <param name="unitSize">Unit Size.</param>
		/// <param name="titleText">Title text.</param>
		public SourceWidgetPopupBottom(string preset, UnitSize unitSize, string titleText) : base(preset)
		{
			UnitSize = unitSize;
			TitleText = titleText;
		}

		/// <summary>
		/// Consume the key event.
		/// </summary>
		/// <param name="key">Input key event</param>
		/// <returns>Return always true.</returns>
		public override bool OnKey(Key key)
		{
			// Returning true consumes every key, so none reach the views behind the popup.
			return true;
		}
	}

	/// <summary>
	/// Source widget input field wide presetclass override FLUX InputFieldWide.
	/// </summary>
	internal class SourceWidgetInputFieldWide : InputFieldWide
	{
		/// <summary>
		/// Constructor for the SourceWidgetInputFieldWide class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="preset">Preset name.</param>
		/// <param name="unitSize">Unit Size.</param>
		/// <param name="text">InputField text.</param>
		public SourceWidgetInputFieldWide(string preset, UnitSize unitSize, string text) : base(preset)
		{
			UnitSize = unitSize;
			// Focus does not switch the field to the selected state by itself, so the caller
			// decides when editing starts.
			EnableChangeStateFromFocusedToSelectedAutomatically = false;
			// The 30 character limit matches entrylimit=30 sent to the input panel below; change
			// both together.
			MaximumInputtedTextLength = 30;
			Focusable = true;
			AutoCapitalType = InputBox.AutoCapitalTypes.None;
			Text = text;
			// Passes the layout type and entry limit to the on-screen input panel as a query-style
			// string.
			SendSpecificDataToInputPanel("layouttype=1&entrylimit=30");
		}

		/// <summary>
		/// Consume the key event.
		/// </summary>
		/// <param name="key">Input key event</param>
		/// <returns>Return always true.</returns>
		public override bool OnKey(Key key)
		{
			// Consumes every key event so none propagate out of the input field.
			return true;
		}
	}

	/// <summary>
	/// Source widget ListOption preset class override FLUX ListOption.
	/// </summary>
	internal class SourceWidgetListOption : ListOption
	{
		/// <summary>
		/// Constructor for the SourceWidgetListOption class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="preset">Preset name.</param>
		/// <param name="unitSize">Unit Size.</param>
		public SourceWidgetListOption(string preset, UnitSize unitSize) : base(preset)
		{
			UnitSize = unitSize;
			ItemHeight = 10;
			RowGap = 0;
			Focusable = true;
		}

		/// <summary>
		/// Consume the Up key press.
		/// </summary>
		/// <param name="key">Input key event</param>
		/// <returns>Return true when the Up key is pressed, otherwise false.</returns>
		public override bool OnKey(Key key)
		{
			// Only a pressed Up key is consumed, which stops focus leaving the top of the list
			// upward; key releases and other keys return false and propagate.
			if (key?.State == Key.StateType.Down)
			{
				if (key.KeyPressedName == "Up")
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Source widget TextBox class override FLUX TextBox.
	/// </summary>
	internal class SourceWidgetTextBox : TextBox
	{
		/// <summary>
		/// Constructor for the SourceWidgetTextBox class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="preset">Preset name.</param>
		/// <param name="unitSize">Unit Size.</param>
		/// <param name="text">TextBox text.</param>
		public SourceWidgetTextBox(string preset, UnitSize unitSize, string text) : base(preset)
		{
			UnitSize = unitSize;
			Text = text;
			MultiLine = false;
			VerticalAlign = VerticalAlignment.Center;
		}
	}

	/// <summary>
	/// Source widget UIPlate class override FLUX UIPlate.
	/// </summary>
	internal class SourceWidgetUIPlateRound : UIPlate
	{
		/// <summary>
		/// Constructor for the SourceWidgetUIPlateRound class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="unitSize">Unit Size.</param>
		public SourceWidgetUIPlateRound(UnitSize unitSize)
		{
			UnitSize = unitSize;
			PlateType = "Round";
			Focusable = false;
		}
	}

	/// <summary>
	/// Source widget ImageBox class.
	/// </summary>
	internal class SourceWidgetImageBox : ImageBox
	{
		/// <summary>
		/// Constructor for the SourceWidgetImageBox class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="url">URL/path of the image to display.</param>
		/// <param name="unitSize">Unit Size.</param>
		public SourceWidgetImageBox(string url, UnitSize unitSize) : base(url)
		{
			UnitSize = unitSize;
			Focusable = false;
			// With the pivot and parent origin both at center, the image is centered in its parent
			// and its position is measured from its center.
			PositionUsesPivotPoint = true;
			ParentOrigin = ParentOrigin.Center;
			PivotPoint = PivotPoint.Center;
		}
	}

	/// <summary>
	/// Source widget divider class override FLUX divider preset.
	/// </summary>
	internal class SourceWidgetDivider : Divider
	{
		/// <summary>
		/// Constructor for the SourceWidgetDivider class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="preset">Preset name.</param>
		/// <param name="unitSize">Unit size.</param>
		public SourceWidgetDivider(string preset, UnitSize unitSize) : base(preset)
		{
			UnitSize = unitSize;
		}
	}

	/// <summary>
	/// Source widget progressbar wide class override FLUX progressbar wide preset.
	/// </summary>
	internal class SourceWidgetProgressBarWide : ProgressBarWide
	{
		/// <summary>
		/// Constructor for the SourceWidgetProgressBarWide class.
		/// This method sets Default object's parameters.
		/// </summary>
		/// <param name="preset">Preset name.</param>
		/// <param name="unitSize">Unit size.</param>
		public SourceWidgetProgressBarWide(string preset, UnitSize unitSize) : base(preset)
		{
			UnitSize = unitSize;
			// Progress values are taken as percentages from 0 to 100.
			MinValue = 0;
			MaxValue = 100;
		}
	}
}

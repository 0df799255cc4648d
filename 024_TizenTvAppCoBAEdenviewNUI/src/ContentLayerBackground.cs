/*
 * Keeps one background strip per content layer inside a shared background layout, and keeps their
 * number, heights and colours in step with the layers above them. UpdateLayerBackground adds or
 * removes strips to match a layer count. It gives strip 0 the masthead height when a masthead is
 * present and the last strip the button height when a bottom layer is present, then sets the
 * shared layout's height to the sum of all strips. Colours alternate by index, switch to CC_BG200
 * for the first two strips when content is unfocused, and are reapplied by OnHighContrastChanged.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	/**
	 * Content layer background
	 */
	class ContentLayerBackground
	{
		/// <summary>
		/// Height given to the last strip when UpdateLayerBackground is told a bottom layer exists.
		/// </summary>
		private const int BUTTONLAYER_HEIGHT = 24;
		/// <summary>
		/// Height given to strip 0 when a masthead layer exists; otherwise strip 0 uses
		/// GUIDef.CONTENTLAYER_HEIGHT.
		/// </summary>
		private const int MASTHEADLAYER_HEIGHT = 67;

		/// <summary>
		/// Strips in order from index 0 upward; this class creates and disposes every entry.
		/// </summary>
		private List<Layout> layerBackgroundList = new List<Layout>();
		private Layout bgLayout = null;

		/// <summary>
		/// Flags from the previous UpdateLayerBackground call, compared with the list count so an
		/// unchanged call does no work.
		/// </summary>
		private bool preHasMastHeadLayer = false;
		private bool preHasBottomLayer = false;

		/**
		 * Construct background
		 */
		public ContentLayerBackground(Layout bgLayout)
		{
			this.bgLayout = bgLayout;
		}

		/**
		 * Update layer background color for highcontrast
		 */
		public void OnHighContrastChanged()
		{
			FSLogger.Debug("ContentLayerBackground.OnHighContrastChanged");
			for (int index = 0; index < layerBackgroundList.Count; ++index)
			{
				SetLayerBGColor(CurrentState.IsFocused(FocusType.Content), index);
			}

			// Runs after the loop so the last strip ends with CC_BG200, even though the loop has
			// just given it an alternating colour.
			SetBottomLayerBgColor();
		}

		private void SetBottomLayerBgColor()
		{
			if (layerBackgroundList.Count > 0 && layerBackgroundList[layerBackgroundList.Count - 1] is Layout bottomLayerBg)
			{
				bottomLayerBg.ThemeBackgroundColorChip =  "CC_BG200";
			}
		}

		public void SetLayerBGColor(bool focused, int index)
		{
			if (layerBackgroundList.Count > index && layerBackgroundList[index] is Layout layerBg)
			{
				// Even indices get Basic_120 and odd ones Basic_220, e.g. index 2 gives 120 and
				// index 3 gives 220; indices past the list end are ignored.
				switch (index % 2)
				{
					case 0:
						layerBg.ThemeBackgroundColorChip =  "CC_Eden_Basic_120";
						break;
					case 1:
						layerBg.ThemeBackgroundColorChip =  "CC_Eden_Basic_220";
						break;
				}

				if (!focused)
				{
					// The last 2 background layers should be same color.
					if (index == 0 || index == 1)
					{
						layerBg.ThemeBackgroundColorChip =  "CC_BG200";
					}
				}
			}
		}

		public Layout GetBackgroundLayer(int index)
		{
			if (index >= 0 && layerBackgroundList.Count > index)
			{
				return layerBackgroundList[index];
			}

			return null;
		}

		/// <summary>
		/// The flags are kept, so a later UpdateLayerBackground call with count 0 and the same
		/// flags returns early.
		/// </summary>
		public void Destroy()
		{
			foreach (Layout layout in layerBackgroundList)
				layout.Dispose();
			layerBackgroundList.Clear();
		}

		/**
		 * Update background layer
		 * May add a new background/MastHead/Bottom layer
		 * Or update its hight
		 */
		public void UpdateLayerBackground(int count, bool hasMastHeadLayer, bool hasBottomLayer)
		{
			// Nothing changed in count or flags, so heights and colours from the last call still
			// hold.
			if (count == layerBackgroundList.Count && hasMastHeadLayer == preHasMastHeadLayer && hasBottomLayer == preHasBottomLayer)
			{
				return;
			}

			preHasMastHeadLayer = hasMastHeadLayer;
			preHasBottomLayer = hasBottomLayer;

			// update last layer background height to CONTENTLAYER_HEIGHT
			if (SetBackgroundHeight(layerBackgroundList.Count - 1, GUIDef.CONTENTLAYER_HEIGHT))
				SetLayerBGColor(CurrentState.IsFocused(FocusType.Content), layerBackgroundList.Count - 1);

			// The old last strip was reset to normal height just above, so a strip that used to be
			// the bottom layer is no longer short once others follow it.
			if (count > layerBackgroundList.Count)
			{
				// groups added
				for (int index = layerBackgroundList.Count; index < count; index++)
				{
					Layout layerBg = new Layout(LayoutTypes.ABSOLUTE) { Name = "contentLayerBackgroundFrame", LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT }, UnitSizeHeight = GUIDef.CONTENTLAYER_HEIGHT };
					layerBackgroundList.Insert(index, layerBg);
					bgLayout.Add(layerBg);
					SetLayerBGColor(CurrentState.IsFocused(FocusType.Content), index);
					// Each new strip is moved beneath the other children of bgLayout.
					layerBg.LowerToBottom();
				}
			}
			else if (count < layerBackgroundList.Count)
			{
				// group removed
				for (int index = layerBackgroundList.Count - 1; index >= count; index--)
				{
					// Walks from the end back to count, detaching each strip from bgLayout before
					// disposing it and dropping it from the list.
					Layout layout = layerBackgroundList[index];
					bgLayout.Remove(layout);
					EraseUtil.DisposeAndErase(ref layout);
					layerBackgroundList.RemoveAt(index);
				}
			}

			// Set after adding or removing so it applies to the final list; with count 1 and both
			// flags, strip 0 first gets 67 and then 24, because it is also the last strip.
			if (hasMastHeadLayer)
				SetBackgroundHeight(0, MASTHEADLAYER_HEIGHT);
			else
				SetBackgroundHeight(0, GUIDef.CONTENTLAYER_HEIGHT);

			if (hasBottomLayer && SetBackgroundHeight(layerBackgroundList.Count - 1, BUTTONLAYER_HEIGHT))
				SetBottomLayerBgColor();

			// Example: 3 strips with masthead and bottom layer give 67 + CONTENTLAYER_HEIGHT + 24.
			bgLayout.UnitSizeHeight = BackgroundHeight();
		}

		/// <summary>
		/// count is used as an index; returns true only when the height actually changed, and false
		/// for an empty list or an index past the end, which callers use to decide whether to
		/// recolour.
		/// </summary>
		private bool SetBackgroundHeight(int count, int height)
		{
			if (layerBackgroundList.Count > 0 && layerBackgroundList.Count > count)
			{
				if (layerBackgroundList[count].UnitSizeHeight != height)
				{
					layerBackgroundList[count].UnitSizeHeight = height;
					layerBackgroundList[count].UpdateLayout();
					return true;
				}
			}
			return false;
		}

		private int BackgroundHeight()
		{
			int height = 0;
			foreach (Layout layout in layerBackgroundList)
			{
				height += layout.UnitSizeHeight;
			}
			return height;
		}

		/// <summary>
		/// Shows or hides only strip 0, the strip that gets the masthead height.
		/// </summary>
		public void MastHeadLayerVisibility(bool visible)
		{
			if (layerBackgroundList.Count > 0)
			{
				if (visible)
				{
					layerBackgroundList[0].Show();
				}
				else
				{
					layerBackgroundList[0].Hide();
				}
			}
		}
	}
}

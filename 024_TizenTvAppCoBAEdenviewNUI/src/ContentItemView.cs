/*
 * Shows one launcher content item as an image tile, with an optional lock badge and progress ring.
 * BindData drives the view: it sizes itself from the model's icon or background sizes, creates or
 * resizes the image tile, and picks its image. It then reads the element's UI extension for the
 * lock, dim and progress values. Focus changes pass through to the image tile, and DisposeItem
 * releases the ring and tile before the base cleanup. BindData must run before any focus, unfocus
 * or reset call, because those calls use the image tile directly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
  class ContentItemView : LauncherBaseView
  {
    ProgressCircle progress = null;
    protected ImageTileBasic imageTile = null;
    protected UnitSize imageUnfocusedSize = null;

    public ContentItemView()
    {
    }

    private void CreateImageTile(UnitSize size)
    {
      // The tile is created once and reused when the view is bound again; later binds only change
      // its size.
      if (imageTile == null)
      {
        using (var checkTime = new CheckTime("Create C_ImageTileBasic_01"))
        {
          imageTile = new ImageTileBasic("C_ImageTileBasic_01")
          {
            Name = "ImageTile",
            UnitSize = size,
            Focusable = false
          };
        }
        (imageTile.GetElement("CheckBox") as CheckBox)?.Hide();
        // The tile is attached only when it is first created, so rebinding never adds a second
        // child.
        this.SetChild(imageTile);
      }
      else
      {
        imageTile.UnitSize = size;
      }
      imageTile.UpdateLayout();
    }

    public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
    {
      FSLogger.Debug("");
      base.OnFocused(tile, ttsMode, groupCount, groupTile);
      imageTile.SetFocus();
    }

    public override void OnUnfocused(TileViewModel tile, bool selected = false)
    {
      FSLogger.Debug("");
      base.OnUnfocused(tile, false);
      // A selected tile keeps the image tile's focused look; only an unselected one drops it.
      if (!Selected)
      {
        imageTile.KillFocus();
      }
    }

    internal override void ResetView()
    {
      imageTile.KillFocus();
      base.ResetView();
    }

    internal virtual void ReloadImage()
    {
      if (imageTile.MainImageResourceURL != null)
      {
      }
    }

    public override void BindData(TileViewModel data)
    {
      TileElement ce = data.CurrentElement;
      base.BindData(data);

      // A null element is logged and the bind stops after the base bind, so the image tile keeps
      // whatever it showed before.
      if (ce == null)
      {
        FSLogger.Exception(new Exception("tile element should not be null"));
        return;
      }

      base.UnitSize = imageUnfocusedSize = GetUnfocusedSize(data);
      CreateImageTile(imageUnfocusedSize);

      // Candidates are tried in this order: focused background, unfocused background, focused
      // icon, unfocused icon.
      var bgURI = TileView.FirstNonEmpty(ce.FocusedBackground, ce.UnfocusedBackground, ce.FocusedIcon, ce.UnfocusedIcon);
      var newURL = ImageUrl.GetImageLocalPath(imageTile.MainImageResourceURL, bgURI, data.Tile, true);

      // A null result keeps the image that is already set.
      if (newURL != null)
      {
        imageTile.MainImageResourceURL = newURL;
      }

      FSLogger.Debug($"newUrl = {imageTile.MainImageResourceURL}, image size = {imageUnfocusedSize.Width}, {imageUnfocusedSize.Height}");

      ContentLauncherExtension extension = ce.UiExtension?.ToObject<ContentLauncherExtension>();

      // If the extension is missing, the tile counts as unlocked.
      if (extension?.is_lock ?? false)
      {
        imageTile.InfoTrayResourceURLList = new List<string>() { GUIDef.CONTENT_TILE_LOCK };
      }
      else
      {
        imageTile.InfoTrayResourceURLList = new List<string>() { null };
      }

      // The progress ring appears only on dimmed tiles; an undimmed bind hides any ring made
      // earlier.
      imageTile.Disabled = extension?.dim ?? false;
      if (imageTile.Disabled)
      {
        FSLogger.Debug($"progressUrl = {extension?.progress_image}, percent = {extension?.percent}");
        // Both the image and the percent are needed; otherwise the ring is left as it was.
        if (!string.IsNullOrEmpty(extension?.progress_image) && !string.IsNullOrEmpty(extension?.percent))
        {
          if (progress == null)
          {
            progress = new ProgressCircle("C_ProgressCircle_01");
            progress.UnitPosition = new UnitPosition(50, 50);
            progress.UnitSize = new UnitSize(11, 11);
            SetChild(progress);
          }
          // "0" shows empty text with value 0; any other percent, such as "45", shows "45" and
          // sets value 45. int.Parse throws on text that is not a number.
          if (extension?.percent != "0")
          {
            progress.CurrentValueText = extension?.percent;
            progress.CurrentValue = int.Parse(extension?.percent);
          }
          else
          {
            progress.CurrentValueText = "";
            progress.CurrentValue = 0;
          }
          progress.UpdateLayout();
          // The ring is raised so it draws above the image tile.
          progress.RaiseToTop();
          progress.Show();
          FSLogger.Debug($"{progress.CurrentValueText} <- {extension?.percent}");
        }
      }
      else
      {
        progress?.Hide();
      }

      imageTile.UpdateLayout();
      this.UpdateLayout();
      FSLogger.Debug($"Tile size = {imageTile.UnitSizeWidth}, {imageTile.UnitSizeHeight}");
    }

    public override void DisposeItem()
    {
      TileView.DisposeAndEraseComponent(ref progress);
      TileView.DisposeAndEraseComponent(ref imageTile);
      base.DisposeItem();
    }

    internal static UnitSize GetUnfocusedSize(TileViewModel tile)
    {
      var original = TileView.FirstNonEmpty(tile.FocusedIconSize, tile.UnfocusedIconSize, tile.FocusedBgSize, tile.UnfocusedBgSize);
      // The original aspect ratio is kept while the height is scaled to unfocusedSize's height.
      // For example, 200 wide by 100 high with a height of 30 gives 60 by 30.
      if (original != null && original.Height != 0)
      {
        return new UnitSize(original.Width * unfocusedSize.Height / original.Height, unfocusedSize.Height);
      }
      // When no size is known, or the height is 0, the tile collapses to zero rather than
      // dividing by it.
      return new UnitSize(0, 0);
    }

    /// <summary>
    /// Filled by ToObject from the element's UI extension JSON; the property names must match its
    /// keys.
    /// </summary>
    internal class ContentLauncherExtension
    {
      public bool is_lock { get; set; }
      public bool dim { get; set; }
      public string percent { get; set; }
      public string progress_image { get; set; }
    }
  }
}

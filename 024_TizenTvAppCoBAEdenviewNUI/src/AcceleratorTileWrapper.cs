/*
 * Wraps the view plug-in of one accelerator-page tile and gives the page each tile type's
 * unfocused, focused and selected sizes. When the tile holds a live view plug-in, the sizes come
 * from that plug-in. Otherwise they come from fixed widths, icon sizes or an aspect ratio read
 * from the element's UI extension, all around a common unfocused height. Focus changes are passed
 * on to the view plug-in manager. Visibility is tracked through the accelerator bridge, and text
 * is handed to the TTS player for some tile types.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.Uix.Tts;
using Animation = Tizen.TV.FLUX.FluxAnimation;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class AcceleratorTileWrapper : ViewPluginWrapper
    {
        /// <summary>
        /// Settings read from the current element's UiExtension JSON via ToObject. A missing key
        /// keeps the default here, so ratio falls back to "1:1" and dim to false.
        /// </summary>
        internal class AcceleratorTileWrapperExtension
        {
            public int width { get; set; } = 0;
            /// <summary>
            /// Aspect ratio as "X:Y", parsed by ParseRatio to size ImageSourcePreview icons.
            /// </summary>
            public string ratio { get; set; } = "1:1";

            /// <summary>
            /// When true, a SettingPreview tile is selected without the SelectHandler bracketing or
            /// TTS that an enabled one gets.
            /// </summary>
            public bool dim { get; set; }
            public string btn_unfocused_icon { get; set; }
            public string btn_focused_icon { get; set; }
        }

        /// <summary>
        /// Common tile height; the focused and selected heights in the fallback paths below are
        /// derived from it.
        /// </summary>
        protected static readonly int UnfocusedHeight = 224;
        protected static readonly float SelectedScaleRatio = 1.1f;
        
        protected static readonly float FocusScaleRatio = 1.28f;
        protected static readonly float SelectedFunctionScaleRatio = 1.20f;
        protected static readonly float FocusFunctionScaleRatio = 1.35f;
        
        /// <summary>
        /// Scale targets for the focus animations. Z stays 1.0, so only width and height grow.
        /// </summary>
        protected static readonly Vector3 SCALE_RATE_NORMAL = new Vector3(1.0f, 1.0f, 1.0f);
        protected static readonly Vector3 SCALE_RATE_FOCUS = new Vector3(1.2f, 1.2f, 1.0f);
        
        /// <summary>
        /// Static, so every accelerator tile raises it to the same subscribers: false just before
        /// and true just after an enabled SettingPreview tile runs its base selection.
        /// </summary>
        public static event Action<bool> SelectHandler;
        
        private Animation focusInAnimationPlayer;
        private Animation focusOutAnimationPlayer;

        /// <summary>
        /// Play animation to focus in
        /// </summary>
        private void PlayFocusInAnimation()
        {
            // Stops the opposite animation first so that the two players never drive Scale at the
            // same time.
            focusOutAnimationPlayer.Stop();
            focusInAnimationPlayer.Play();
        }

        /// <summary>
        /// Play animation to focus out
        /// </summary>
        private void PlayFocusOutAnimation()
        {
            // Mirrors PlayFocusInAnimation: the focus-in player is stopped before the focus-out
            // player starts.
            focusInAnimationPlayer.Stop();
            focusOutAnimationPlayer.Play();
        }
        
        public AcceleratorTileWrapper()
        {
            // Both players exist from construction on, and DisposeItem disposes them, so the Play
            // methods can use them without null checks in between.
            focusInAnimationPlayer = new Animation();
            focusOutAnimationPlayer = new Animation();

            focusInAnimationPlayer.AnimateTo(this, "Scale",
                SCALE_RATE_NORMAL, 0, 500,
                GUIDef.ALPHAFUNCTION_FOCUS_OUT);

            focusOutAnimationPlayer.AnimateTo(this, "Scale",
                SCALE_RATE_FOCUS, 0, 500,
                GUIDef.ALPHAFUNCTION_ELASTIC);
        }
        
        /// <summary>
        /// A tile's view plug-in selects its component itself (a dimmed SettingPreview tile's too,
        /// which shows why it is disabled), so every tile reports false: the page does not select
        /// it again.
        /// </summary>
        public override bool OnSelected(TileViewModel tile)
        {
            if (tile.Type == "SettingPreview")
            {
                // Without a UiExtension the extension is null and the tile counts as not dimmed.
                var tileWrapperExtension = tile.CurrentElement.UiExtension?.ToObject<AcceleratorTileWrapperExtension>();
                bool isDimted = tileWrapperExtension?.dim ?? false;
                if (!isDimted)
                {
                    // Captures the focused view before selecting. If selection leaves focus where
                    // it was, nothing new is announced, so the subtitle is spoken instead.
                    var currentFocused = FocusManager.Instance.GetCurrentFocusView();
                    SelectHandler?.Invoke(false);
                    base.OnSelected(tile);
                    SelectHandler?.Invoke(true);
                    // Speaks only when focus did not move and the subtitle has visible text; an
                    // empty or whitespace subtitle is skipped.
                    if (FocusManager.Instance.GetCurrentFocusView() == currentFocused &&
                        !string.IsNullOrWhiteSpace(tile.Tile.CurrentElement.Subtitle))
                    {
                        TtsWrapper.GetInstance().Play(tile.Tile.CurrentElement.Subtitle,
                            TtsWrapper.ContentPosition.Total);
                    }
                    return false;
                }
                else
                {
                    base.OnSelected(tile);
                    return false;
                }
            }

            base.OnSelected(tile);
            return false;
        }

        public override void BindData(TileViewModel tile)
        {
            base.BindData(tile);
            // For a SourcePreview, only the tile the TTS player is tracking gets its title
            // refreshed, and only while focus is on the accelerator page. Other tiles rebind
            // without touching TTS.
            if (tile.Type == "SourcePreview")
            {
                if (Singleton.Resolve<ViewController>().GetFocusViewType().Type == FocusType.Accelerator &&
                    tile.Tile.ID == TtsPlayer.ID)
                {
                    FSLogger.Debug($"Update Title. (ID[{ID}] == TtsPlayer.ID[{TtsPlayer.ID}], Focus on Accelerator)");
                    TtsPlayer.Title = title;
                }
            }
        }

        /// <summary>
        /// Last visibility read from the bridge. It starts false, so the first UpdateVisibility
        /// that sees the page visible reports a change.
        /// </summary>
        private bool currentVisible = false;

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.Debug($"{State?.CurrentState ?? ""}");
            base.OnUnfocused(tile, selected);
            // Without a root view plug-in, only the base unfocus runs.
            if (rootViewPlugin == null)
                return;
            // Sends "selected" or "none" depending on how focus left. The last argument is true
            // only while the accelerator focus blocker is inactive.
            vpManager.SetFocus(rootViewPlugin, selected ? "selected" : "none", !FocusBlocker.IsActive(FocusBlocker.BlockType.Accelerator));
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null,
            string buttonText = null)
        {
            FSLogger.Debug($"{State?.CurrentState ?? ""}");
            switch (tile.Type)
            {
                // Description and setup previews are always announced in SetupPreview TTS mode
                // with a group count of 1, whatever the caller passed.
                case "DescriptionPreview":
                    base.OnFocused(tile, TtsPlayer.Mode.SetupPreview, 1, groupTile, btnText);
                    break;
                case "SetupPreview":
                    var tileWrapperExtension = tile.CurrentElement.UiExtension?.ToObject<AcceleratorTileWrapperExtension>();
                    // The button text is passed on only when btnText is set and the extension
                    // gives both focused and unfocused button icons; otherwise the tile is focused
                    // with no button.
                    bool callButton = btnText != null && !string.IsNullOrEmpty(tileWrapperExtension?.btn_focused_icon) && !string.IsNullOrEmpty(tileWrapperExtension?.btn_unfocused_icon);
                    base.OnFocused(tile, TtsPlayer.Mode.SetupPreview, 1, groupTile,
                        callButton ? btnText : null);
                    break;
                default:
                    base.OnFocused(tile, ttsMode, groupCount, groupTile, buttonText);
                    break;
            }
            
            if (rootViewPlugin == null)
                return;
            // Every focus sends the "default" state, gated by the accelerator focus blocker in the
            // same way as OnUnfocused.
            vpManager.SetFocus(rootViewPlugin, "default", !FocusBlocker.IsActive(FocusBlocker.BlockType.Accelerator));
        }

        public override void EntirelyVisibilityChanged(bool isEntirely)
        {
            // Reuses the visibility kept by UpdateVisibility and passes only the new "entirely
            // visible" flag.
            ViewPluginVisibilityChanged(currentVisible, isEntirely);
        }

        private AcceleratorBridge bridge;

        public override void AttachToBridge(Bridge linearBridge)
        {
            // Only an AcceleratorBridge can report page visibility. With any other bridge the
            // field stays null, UpdateVisibility treats the page as hidden, and DisposeItem has
            // nothing to unsubscribe.
            if (linearBridge is AcceleratorBridge accelBridge)
            {
                bridge = accelBridge;
                bridge.AcceleratorPageVisibilityChanged += UpdateVisibility;
                // UpdateVisibility is not called if the root is not active when the eden is launching.
                FSEventManager.Send(o => { UpdateVisibility(); });
            }
            else
            {
                FSLogger.Debug("Can't use ViewPluginTileView not in accelerator bridge");
            }
        }
        
        public override void DisposeItem()
        {
            FSLogger.Debug("");

            // Unsubscribes before dropping the reference so that the bridge stops calling
            // UpdateVisibility on a disposed item.
            if (bridge != null)
            {
                bridge.AcceleratorPageVisibilityChanged -= UpdateVisibility;
                bridge = null;
            }
            
            TileView.DisposeAndEraseAni(ref focusInAnimationPlayer);
            TileView.DisposeAndEraseAni(ref focusOutAnimationPlayer);
            
            base.DisposeItem();
        }

        private void UpdateVisibility()
        {
            // A DescriptionPreview without a button text sets the TTS description to its title and
            // subtitle joined by a space, but only while the accelerator page is visible.
            if (tileType == "DescriptionPreview" && string.IsNullOrEmpty(btnText) && (bridge?.IsAcceleratorVisible() ?? false))
            {
                TtsPlayer.Description = title + " " + subtitle;
            }
            
            var wasVisible = currentVisible;
            currentVisible = bridge?.IsAcceleratorVisible() ?? false;
            // Reports only real changes, so repeated bridge events with the same visibility do not
            // reach the view plug-in.
            if (wasVisible == currentVisible)
                return;

            ViewPluginVisibilityChanged(currentVisible, true);
        }

        public static Size2D GetUnfocusedSize(TileViewModel tile)
        {
            FSLogger.Debug($"[{tile.Tile.ClassID}:{tile.Tile.InstanceID}] GetUnfocusedSize");
            // A view plug-in that already has a view decides its own size; the switch below is
            // only the fallback.
            if (tile.ViewPlugObj is ViewPluginBase viewPlugin && viewPlugin.MyView != null)
            {
                return viewPlugin.UnfocusedSize();
            }

            FSLogger.Debug("rootVP is null");
            
            // rootVP is null. Reuse with FF and R mode in this case.
            tile.ViewPlugObj = null;
            switch (tile.Type)
            {
                case "ImageSourcePreview":
                {
                    // Fills in the icon sizes from the ratio when they are not both set. Only the
                    // width is used; the height is forced to 224. For example, ratio "16:9" gives
                    // a width of 190*16/9 = 337, so the result is 337x224.
                    PrepareSizeForRatioIfNeeded(tile);
                    var imageSize = tile.UnfocusedIconSize;
                    if (imageSize != null)
                    {
                        return new Size2D(imageSize.Width, UnfocusedHeight);
                    }

                    FSLogger.Error("Could not get size for " + tile.CurrentElement?.UnfocusedIcon);
                    return new Size2D(0, 0);
                }
                case "InternetPreview":
                case "ImageTextPreview":
                case "ImagePreview":
                case "LiveTVRecommendedChPreview":
                case "ImageTitlePreview":
                case "AdsPreview":
                {
                    // Scales the icon to the common height of 224. When there is no icon size,
                    // NoImage is set only if the download is known to have failed; either way the
                    // result is 0x0.
                    var imageSize = tile.UnfocusedIconSize;
                    if (imageSize != null)
                    {
                        tile.Tile.NoImage = false;
                        return imageSize.ScaleToHeight(UnfocusedHeight);
                    }

                    if (tile.CurrentElement?.FailtoDownImage ?? false)
                    {
                        tile.Tile.NoImage = true;
                        FSLogger.Error($"Set tile.Tile.NoImage = {tile.Tile.NoImage}");
                    }

                    FSLogger.Error("Could not get size for " + tile.CurrentElement?.UnfocusedIcon);
                    return new Size2D(0, 0);
                }
                case "DescriptionPreview":
                {
                    var wrapperExtension = tile.CurrentElement.UiExtension?.ToObject<ViewPluginWrapperExtension>();
                    // The width depends on whether a button text is configured: 694 with a button,
                    // 736 without.
                    if (!string.IsNullOrEmpty(wrapperExtension?.btn_text))
                    {
                        return new Size2D(694, UnfocusedHeight);
                    }

                    return new Size2D(736, UnfocusedHeight);
                }
                case "SourcePreview":
                    return new Size2D(272, UnfocusedHeight);
                case "SourceLauncherPreview":
                case "LiveTVDefaultChPreview":
                    return new Size2D(168, UnfocusedHeight);
                case "SearchEmptyPreview":
                    return new Size2D(1780, UnfocusedHeight);
                case "SetupPreview":
                    return new Size2D(1832, 240);
                case "SettingPreview":
                    return new Size2D(GUIDef.SETTING_ICON_WIDTH, UnfocusedHeight);
                default:
                    return new Size2D(0, 0);
            }
        }

        public static Size2D GetFocusedSize(TileViewModel tile)
        {
            FSLogger.Debug($"[{tile.Tile.ClassID}:{tile.Tile.InstanceID}] GetFocusedSize");
            if (tile.ViewPlugObj is ViewPluginBase viewPlugin && viewPlugin.MyView != null)
            {
                return viewPlugin.FocusedSize();
            }

            FSLogger.Debug("rootVP is null");
            
            // rootVP is null. Reuse with FF and R mode in this case.
            tile.ViewPlugObj = null;
            switch (tile.Type)
            {
                case "InternetPreview":
                case "ImagePreview":
                case "ImageTextPreview":
                case "LiveTVRecommendedChPreview":
                case "ImageTitlePreview":
                case "AdsPreview":
                {
                    var imageSize = tile.FocusedIconSize;
                    if (imageSize != null)
                    {
                        tile.Tile.NoImage = false;
                        // The focused height is (int)(224*1.28) = 286, and the width scales with
                        // it to keep the icon's aspect ratio.
                        return imageSize.ScaleToHeight((int)(UnfocusedHeight * FocusScaleRatio));
                    }

                    if (tile.CurrentElement?.FailtoDownImage ?? false)
                    {
                        tile.Tile.NoImage = true;
                        FSLogger.Error($"Set tile.Tile.NoImage = {tile.Tile.NoImage}");
                    }

                    FSLogger.Error("Could not get size for " + tile.CurrentElement?.FocusedIcon);
                    return new Size2D(0, 0);
                }
                case "SourcePreview":
                    // The intermediate Size2D is disposed once its values are read. For example,
                    // 272x224 becomes (int)(272*1.35) x (int)(224*1.35) = 367x302.
                    using (var unfocusedSize = GetUnfocusedSize(tile))
                        return new Size2D((int)(unfocusedSize.Width * FocusFunctionScaleRatio),
                            (int)(unfocusedSize.Height * FocusFunctionScaleRatio));
                case "SourceLauncherPreview":
                case "LiveTVDefaultChPreview":
                case "SettingPreview":
                    // For example, 168x224 becomes 215x286, and a SettingPreview grows from its
                    // icon width in the same way.
                    using (var unfocusedSize = GetUnfocusedSize(tile))
                        return new Size2D((int)(unfocusedSize.Width * FocusScaleRatio),
                            (int)(unfocusedSize.Height * FocusScaleRatio));
                case "DescriptionPreview":
                case "SetupPreview":
                case "SearchEmptyPreview":
                    // These wide tiles do not grow on focus: the focused size equals the unfocused
                    // size.
                    return GetUnfocusedSize(tile);
                case "ImageSourcePreview":
                {
                    PrepareSizeForRatioIfNeeded(tile);
                    var imageSize = tile.FocusedIconSize;

                    // The width is the prepared icon width times 1.28, and the height is the same
                    // 286 used for the other image tiles.
                    return new Size2D((int)(imageSize.Width * FocusScaleRatio), (int)(UnfocusedHeight * FocusScaleRatio));
                }
                default:
                    return new Size2D(0, 0);
            }
        }

        public static Size2D GetSelectedSize(TileViewModel tile)
        {
            FSLogger.Debug($"[{tile.Tile.ClassID}:{tile.Tile.InstanceID}] GetSelectedSize");
            
            if (tile.ViewPlugObj is ViewPluginBase viewPlugin && viewPlugin.MyView != null)
            {
                return viewPlugin.SelectedSize();
            }

            FSLogger.Debug("rootVP is null");

            // rootVP is null. Reuse with FF and R mode in this case.
            tile.ViewPlugObj = null;
            switch (tile.Type)
            {
                case "InternetPreview":
                case "ImagePreview":
                case "ImageTextPreview":
                case "LiveTVRecommendedChPreview":
                case "ImageTitlePreview":
                case "AdsPreview":
                    // Rescales the focused size to 1.1/1.28 of its height. For example,
                    // 286*1.1/1.28 = 245.78 truncates to 245, slightly below 224*1.1 = 246.4.
                    using (var focusedSize = GetFocusedSize(tile))
                        return focusedSize.ScaleToHeight(
                            (int)(focusedSize.Height * SelectedScaleRatio / FocusScaleRatio));
                case "SourcePreview":
                    // For example, 272x224 times 1.2 gives 326x268, which lies between the
                    // unfocused and focused sizes.
                    using (var unfocusedSize = GetUnfocusedSize(tile))
                        return new Size2D(
                            (int)(unfocusedSize.Width * SelectedFunctionScaleRatio),
                            (int)(unfocusedSize.Height * SelectedFunctionScaleRatio));
                case "SourceLauncherPreview":
                case "LiveTVDefaultChPreview":
                    // These tiles keep their focused size when selected.
                    return GetFocusedSize(tile);
                case "DescriptionPreview":
                case "SetupPreview":
                case "SearchEmptyPreview":
                    return GetUnfocusedSize(tile);
                case "SettingPreview":
                case "ImageSourcePreview":
                    // For example, a height of 224 times 1.1 gives 246; the width is scaled by the
                    // same factor.
                    using (var unfocusedSize = GetUnfocusedSize(tile))
                        return new Size2D((int)(unfocusedSize.Width * SelectedScaleRatio),
                            (int)(unfocusedSize.Height * SelectedScaleRatio));
                default:
                    return new Size2D(0, 0);
            }
        }

        /// <summary>
        /// Returns a pair of widths, with the focused width as the second item. For SettingPreview
        /// and SourcePreview, the first item is 90% of the focused width; for example, 367 gives
        /// (330, 367). For other types, the first item is the selected width.
        /// </summary>
        public static Tuple<int, int> GetMenuWidth(TileViewModel tile)
        {
            switch (tile.Type)
            {
                case "SettingPreview":
                case "SourcePreview":
                    using (var focusedSize = GetFocusedSize(tile))
                    {
                        return new Tuple<int, int>((int)(focusedSize.Width * 0.9f), focusedSize.Width);
                    }
                default:
                    using (var selectedSize = GetSelectedSize(tile))
                    {
                        using (var focusedSize = GetFocusedSize(tile))
                        {
                            return new Tuple<int, int>(selectedSize.Width, focusedSize.Width);
                        }
                    }
            }
        }

        private static void PrepareSizeForRatioIfNeeded(TileViewModel data)
        {
            // Leaves the sizes alone once both are set, so sizes set elsewhere are never
            // overwritten.
            if (data.IsFocusedSizeSet() && data.IsUnfocusedSizeSet())
                return;

            var tileWrapperExtension = data.CurrentElement.UiExtension?.ToObject<AcceleratorTileWrapperExtension>();
            var (ratioX, ratioY) = ParseRatio(tileWrapperExtension?.ratio);
            // Both icon sizes get the same value, a base height of 190 and a width derived from
            // the ratio. The default "1:1" gives 190x190.
            var height = 190;
            var width = height * ratioX / ratioY;
            data.UnfocusedIconSize = new Size2D(width, height);
            data.FocusedIconSize = new Size2D(width, height);
        }

        private static (int, int) ParseRatio(string ratio)
        {
            // A null ratio, which happens when there is no UiExtension, means square.
            if (ratio == null)
            {
                return (1, 1);
            }

            // Each side that is missing or not an integer falls back to 1: "16:9" gives (16, 9),
            // "4" gives (4, 1), and "wide" gives (1, 1).
            var values = ratio.Split(':');
            return (int.TryParse(values.ElementAtOrDefault(0), out var x) ? x : 1,
                int.TryParse(values.ElementAtOrDefault(1), out var y) ? y : 1);
        }
    }
}

/*
 * Shows a recommended-channel tile and changes how it shows text when the item's extension marks
 * it as playable (DVR content). UpdateView sets the IsDVRContents flag from the UI JSON;
 * OnFocused, OnUnfocused and NeedDealWithTitle read it. For DVR items the title and subtitle are
 * swapped so the episode text is the main line. The subtitle starts hidden, fades in on focus and
 * fades out on unfocus, while the main text stays visible. Create and Update each run the base
 * first and then UpdateView, so these settings are applied on top of what the base class set.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// @brief This is sub class of VPImageTileOverlay03.
    /// This ViewPlugin is used to display Recommended channel in LiveTV.
    ///
    /// @par Required Item
    /// - focused_icon, unfocused_icon
    ///
    /// @par Extension
    /// - isLock, dim
    /// extension : is_playable, is_progress, display_from, display_until, display_current
    /// </summary>
    internal class VPLiveTVRecommendedChPreview : VPImageTileOverlay03
    {
        public static readonly string CLASS_ID = "LiveTVRecommendedChPreview";

        public static readonly string DOXYGEN = "This ViewPlugin is used to display Recommended channel in LiveTV. LiveTVRecommendedChPreview is the Subclass of VPAdvancedImageView.\n" +
            "@Required Item : focused_icon, unfosuced_icon\n" +
            "@Extension : isLock, dim extension : is_playable, is_progress, display_from, display_until, display_current";

        /// <summary>
        /// Only is_playable is read from the "extension" object; it is a string, so the flag
        /// depends on its exact text.
        /// </summary>
        private class LiveTVDefaultPreviewExtension
        {
            public string is_playable { get; set; }
        }

        /// <summary>
        /// Written on every UpdateView; it decides whether the focus handlers animate the text and
        /// what NeedDealWithTitle reports.
        /// </summary>
        private bool IsDVRContents = false;

        public VPLiveTVRecommendedChPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// @cond internal
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPLiveTVRecommendedChPreview(parent, CLASS_ID, instanceId);
        }
        /// @endcond

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            base.Create(myView, entity);

            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            using (new CheckTime("UpdateView"))
            {
                JObject json = JObject.Parse(entity?.CurrentElement?.UIJson);

                var liveTVDefaultPreviewExtension = json["extension"]?.ToObject<LiveTVDefaultPreviewExtension>();
                // Only the exact string "1" marks DVR content; any other value, or a missing
                // extension or field, clears the flag.
                if (liveTVDefaultPreviewExtension?.is_playable == "1")
                {
                    IsDVRContents = true;
                } 
                else
                {
                    IsDVRContents = false;
                }

                // For non-DVR items nothing more is done here, and the text set by the base class
                // stays as it is.
                if(IsDVRContents==true)
                {
                    FSLogger.Info(string.Format("IsDVRContents:{0} - Swap title and Subtitle to show episode as title", IsDVRContents));
                    // Example: title "News" and subtitle "Episode 4" give MainText "Episode 4" and
                    // SubText1 "News"; a missing field becomes an empty string.
                    imageTitle = json["subtitle"]?.ToString() ?? string.Empty;
                    imageSubtitle = json["title"]?.ToString() ?? string.Empty;
                    // A title of only whitespace puts an empty MainText on the tile, but
                    // imageTitle keeps the raw value, so the later IsNullOrEmpty checks still
                    // count it as present.
                    if (!string.IsNullOrWhiteSpace(imageTitle))
                    {
                        imageTile.MainText = imageTitle;
                    }
                    else
                    {
                        imageTile.MainText = "";
                    }
                    if (!string.IsNullOrWhiteSpace(imageSubtitle))
                    {
                        imageTile.SubText1 = imageSubtitle;
                    }
                    else
                    {
                        imageTile.SubText1 = "";
                    }

                    // The text tile may not exist in the layout, so every step that uses its
                    // elements is skipped when the cast gives null.
                    var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                    if (textTile != null)
                    {
                        // title does not get deleted from first focus. thus explicitly show this text
                        if (!string.IsNullOrEmpty(imageTitle))
                        {
                            textTile.Show();
                        }
                        var mainText = textTile.GetElement("MainText") as TextBox;
                        if (mainText != null)
                        {
                            mainText.Opacity = 1.0f; // in any case, main Text will be seen
                        }
                        var subText1 = textTile.GetElement("SubText1") as TextBox;
                        if (subText1 != null)
                        {
                            subText1.Opacity = 0.0f; // in any case, in unfocused state subtitle is hidden
                        }
                    }
                }
                
            }
        }

        /// @cond internal
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            base.OnFocused(notifyEvent);

            // For DVR items the subtitle fade-in runs after the base focus handling.
            if (IsDVRContents)
            {
                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    // Subtitle: exist and not empty
                    if (!string.IsNullOrEmpty(imageSubtitle))
                    {
                        // The shared subtitle animation is cleared first, so targets from an
                        // earlier focus or unfocus are not played again.
                        subtitleAni.Clear();
                        subtitleAni.AnimateTo(textTile.GetElement("SubText1"), "Opacity", 1);
                        subtitleAni.Play();
                    }
                }
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");

            base.OnUnfocused(selected, notifyEvent);

            // For DVR items this brings back the unfocused look that UpdateView set: the text tile
            // is shown with the main text at full opacity, and the subtitle fades to zero.
            if (IsDVRContents)
            {
                var textTile = imageTile.GetElement("TextTile") as TextTileBase;
                if (textTile != null)
                {
                    // Title: exist and not empty
                    if (!string.IsNullOrEmpty(imageTitle))
                    {
                        textTile.Show();
                        titleAni.Clear();
                        titleAni.AnimateTo(textTile.GetElement("MainText"), "Opacity", 1);
                        titleAni.Play();
                    }
                    // Subtitle: exist and not empty
                    if (!string.IsNullOrEmpty(imageSubtitle))
                    {
                        subtitleAni.Clear();
                        subtitleAni.AnimateTo(textTile.GetElement("SubText1"), "Opacity", 0);
                        subtitleAni.Play();
                    }
                }
            }
        }
        /// @endcond

        /// @cond internal
        protected override  bool NeedDealWithTitle()
        {
            // Reports false for DVR items, which tells the base class that this subclass handles
            // the title itself.
            return !IsDVRContents;
        }
        /// @endcond

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);

            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

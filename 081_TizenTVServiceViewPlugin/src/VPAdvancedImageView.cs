/*
 * Shows a tile image with a title and an optional subtitle, both drawn on an overlay layer that
 * fades in when the tile gets focus. Create builds the overlay with a bottom shadow image and the
 * two labels, sets up three 333 ms fade animations, and then runs UpdateView; Update runs
 * UpdateView again. UpdateView reads the title and subtitle from the entity's UI JSON, sets the
 * label texts and positions, and sets the opacities to match the current focus. OnFocused and
 * OnUnfocused clear and replay the fades and start or stop auto scrolling. Three virtual hooks let
 * subclasses decide whether the labels are managed here and when each one shows. Create must run
 * first, because every other member uses the views it stores.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using View = Tizen.NUI.BaseComponents.View;
using HorizontalAlignment = Tizen.NUI.HorizontalAlignment;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPAdvancedImageView : VPAcceleratorImageView
    {
        /// <summary>
        /// Class id that Alloc passes to the constructor.
        /// </summary>
        public static readonly string CLASS_ID = "VPAdvancedImageView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display image and title. but we should use subclasses(ex: InternetPreview, LiveTVRecommendedChPreview)";

        /// <summary>
        /// Y positions are centres measured from the tile's top, because the labels use a centre
        /// pivot on a top-centre parent origin. The title sits at 188 when a subtitle is present
        /// and at 206 when it is alone.
        /// </summary>
        private static readonly float titleMultilineY = 188f;
        private static readonly float titleSinglelineY = 206f;
        private static readonly float subtitleY = 218f;
        /// <summary>
        /// With SizeFixedOffsetFromParent, a size factor of -2 × 20 makes each label 40 narrower
        /// than the tile. For example, a 300 wide tile gives a 260 wide label.
        /// </summary>
        private static readonly float textPadding = 20f;

        /// <summary>
        /// Fills the tile and parents the shadow and both labels, so one opacity change on it hides
        /// or shows all of them.
        /// </summary>
        protected View focusedLayer;
        protected TextLabel title;
        protected TextLabel subtitle;
        private EdenImageView titleShadow;
        private AnimationExtension focusedLayerAni;
        protected AnimationExtension titleAni;
        protected AnimationExtension subtitleAni;

        /// <summary>
        /// Last values read by UpdateView; they become empty strings when the JSON key is missing.
        /// </summary>
        protected string imageTitle = null;
        protected string imageSubtitle = null;

        public VPAdvancedImageView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug("", ".ctor");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID, "Alloc");
            return new VPAdvancedImageView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// The title and subtitle are handled alike. A label gets its text only when the value is
        /// not blank and its show mode is not AccessibilityOnly; otherwise its text is cleared.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

            imageTitle = uiJson["title"]?.ToString() ?? string.Empty;
            imageSubtitle = uiJson["subtitle"]?.ToString() ?? string.Empty;

            if (!string.IsNullOrWhiteSpace(imageTitle) && TitleShowAttribute() != "AccessibilityOnly")
            {
                title.Text = imageTitle;
                // Opacity is touched only when the subclass lets this class manage the labels;
                // otherwise it is left as it was.
                if (NeedDealWithTitle())
                    title.Opacity = 1f;
            }
            else
            {
                title.Text = "";
                if (NeedDealWithTitle())
                    title.Opacity = 0f;
            }

            if (!string.IsNullOrWhiteSpace(imageSubtitle) && SubtitleShowAttribute() != "AccessibilityOnly")
            {
                subtitle.Text = imageSubtitle;
                // The subtitle's presence picks the title's Y: 188 makes room for the subtitle at
                // 218, and 206 centres the title alone.
                title.PositionY = titleMultilineY;
                if (NeedDealWithTitle())
                    subtitle.Opacity = 1f;
            }
            else
            {
                subtitle.Text = "";
                title.PositionY = titleSinglelineY;
                if (NeedDealWithTitle())
                    subtitle.Opacity = 0f;
            }

            // Brings the layer back in line with the current focus state, because an update can
            // arrive while focused or unfocused. An AlwaysOn label keeps it visible unfocused too.
            if (Focused || (NeedDealWithTitle() && (TitleShowAttribute() == "AlwaysOn" || SubtitleShowAttribute() == "AlwaysOn")))
                focusedLayer.Opacity = 1f;
            else
                focusedLayer.Opacity = 0f;

            // Tests the label texts, not the JSON values, so AccessibilityOnly text, which leaves
            // its label empty, does not bring up the shadow.
            if(!string.IsNullOrWhiteSpace(title.Text) || !string.IsNullOrWhiteSpace(subtitle.Text))
            {
                titleShadow.Show();
            }
            else
            {
                titleShadow.Hide();
            }

            FSLogger.Debug($"{imageTitle}, {imageSubtitle}, {title.Opacity}, {subtitle.Opacity}, {Focused}");
        }

        #region ViewPluginInterface
        /// <summary>
        /// The views and animations are created before UpdateView runs, because UpdateView writes
        /// to all of them.
        /// </summary>
        public override void Create(View myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);
            focusedLayer = new View()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent
            };
            myView.Add(focusedLayer);
            // Starts transparent; UpdateView at the end of Create sets the real value from the
            // focus state.
            focusedLayer.Opacity = 0f;

            // Full width and anchored to the bottom centre, so the dimming sits behind the text
            // near the tile's bottom edge.
            titleShadow = new EdenImageView(resourcePath + "eden_thumbnail_normal_inline_dim.png");
            titleShadow.WidthResizePolicy = ResizePolicyType.FillToParent;
            titleShadow.ParentOrigin = Position.ParentOriginBottomCenter;
            titleShadow.PivotPoint = Position.ParentOriginBottomCenter;
            titleShadow.PositionUsesPivotPoint = true;
            focusedLayer.Add(titleShadow);
            titleShadow.RaiseToTop();

            title = new TextLabel();
            title.SizeModeFactor = new Vector3(-textPadding * 2, 0, 0);
            title.WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;
            title.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
            title.PivotPoint = Position.PivotPointCenter;
            title.ParentOrigin = Position.ParentOriginTopCenter;
            title.PositionUsesPivotPoint = true;
            TextLabelExtension.BindStyle(title, "R_WHITETEXT_CALLOUT1", false);
            title.PointSize = VPGUIDef.FontSize(27);
            title.AutoScrollStopMode = AutoScrollStopMode.Immediate;
            // Alignment is rechecked on every relayout, because a label's width and text size may
            // change after creation.
            title.Relayout += OnTitleRelayout;
            focusedLayer.Add(title);

            subtitle = new TextLabel();
            TextLabelExtension.BindStyle(subtitle, "R_WHITETEXT_CAPTION", false);
            subtitle.TextColor = new Color(1f, 1f, 1f, 0.7f);
            subtitle.SizeModeFactor = new Vector3(-textPadding * 2, 0, 0);
            subtitle.WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;
            subtitle.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
            subtitle.PivotPoint = Position.PivotPointCenter;
            subtitle.ParentOrigin = Position.ParentOriginTopCenter;
            subtitle.PositionUsesPivotPoint = true;
            subtitle.PositionY = subtitleY;
            subtitle.AutoScrollStopMode = AutoScrollStopMode.Immediate;
            subtitle.Relayout += OnTitleRelayout;
            focusedLayer.Add(subtitle);

            // StopFinal makes a stopped fade jump to its end value, so a fade cut short still
            // leaves the final opacity.
            focusedLayerAni = new AnimationExtension(333);
            focusedLayerAni.EndAction = Animation.EndActions.StopFinal;
            focusedLayerAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;
            titleAni = new AnimationExtension(333);
            titleAni.EndAction = Animation.EndActions.StopFinal;
            titleAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;
            subtitleAni = new AnimationExtension(333);
            subtitleAni.EndAction = Animation.EndActions.StopFinal;
            subtitleAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;
            UpdateView(entity);
        }

        /// <summary>
        /// Shared by both labels; the sender tells which one was laid out.
        /// </summary>
        private void OnTitleRelayout(object sender, EventArgs args)
        {
            CheckTitleHorizontalAlignment(sender as TextLabel);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Text wider than its label is aligned to the start, and text that fits is centred. For
        /// example, a natural width of 300 in a 260 label gives Begin, and 200 gives Center.
        /// </summary>
        private void CheckTitleHorizontalAlignment(TextLabel label)
        {
            if (label == null)
            {
                FSLogger.Error("label is null");
                return;
            }
            if (label.NaturalSize2D.Width > label.SizeWidth)
                label.HorizontalAlignment = HorizontalAlignment.Begin;
            else
                label.HorizontalAlignment = HorizontalAlignment.Center;
        }

        /// <summary>
        /// Queues disposal of the views and animations through FSEventManager at Normal priority,
        /// then calls base.Destroy, all inside the CheckTime timing scope.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            using (new CheckTime("CT:Dispose:AdvancedImageView"))
            {
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    using (new CheckTime("DisposeItem(EM)"))
                    {
                        EraseUtil.DisposeAndErase(ref focusedLayer);
                        // The Relayout handler is detached before each label is disposed, so it is
                        // no longer registered on a disposed label.
                        title.Relayout -= OnTitleRelayout;
                        EraseUtil.DisposeAndErase(ref title);
                        subtitle.Relayout -= OnTitleRelayout;
                        EraseUtil.DisposeAndErase(ref subtitle);
                        EraseUtil.DisposeAndErase(ref titleShadow);
                        EraseUtil.DisposeAndEraseAni(ref focusedLayerAni);
                        EraseUtil.DisposeAndEraseAni(ref titleAni);
                        EraseUtil.DisposeAndEraseAni(ref subtitleAni);
                    }
                }, null, FSEventManager.Priority.Normal);
                base.Destroy();
            }
        }

        /// <summary>
        /// Only logs; visibility here is driven by focus, not by Hide or Show.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("Hide " + ClassID + " - " + InstanceID + " ");
        }

        public override void Show()
        {
            FSLogger.Debug("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // Clear drops whatever fade was running on each animation, so the new AnimateTo does
            // not combine with the previous target.
            focusedLayerAni.Clear();
            titleAni.Clear();
            subtitleAni.Clear();

            // The layer always fades in on focus, whatever the label modes are.
            focusedLayerAni.AnimateTo(focusedLayer, "Opacity", 1, null);
            focusedLayerAni.Play();

            if (NeedDealWithTitle())
            {
                // Every label mode except AccessibilityOnly fades in and scrolls on focus. This
                // includes AlwaysOn, which is already at 1.
                if (TitleShowAttribute() != "AccessibilityOnly")
                {
                    titleAni.AnimateTo(title, "Opacity", 1, null);
                    titleAni.Play();
                    title.StartAutoScroll();
                }
                if (SubtitleShowAttribute() != "AccessibilityOnly")
                {
                    subtitleAni.AnimateTo(subtitle, "Opacity", 1, null);
                    subtitleAni.Play();
                    subtitle.StartAutoScroll();
                }
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);

            focusedLayerAni.Clear();
            titleAni.Clear();
            subtitleAni.Clear();

            // The layer holds the labels, so it stays visible while any of them is AlwaysOn.
            bool keepLayer = NeedDealWithTitle() && (TitleShowAttribute() == "AlwaysOn" || SubtitleShowAttribute() == "AlwaysOn");
            // Worked case: with the defaults of HighlightedOnly for both labels, keepLayer is
            // false and the layer fades to 0.
            focusedLayerAni.AnimateTo(focusedLayer, "Opacity", keepLayer ? 1 : 0, null);
            focusedLayerAni.Play();

            if (NeedDealWithTitle())
            {
                // Only AlwaysOn labels stay visible. AccessibilityOnly labels also fade to 0,
                // though their text is already empty.
                if(TitleShowAttribute() != "AlwaysOn")
                {
                    titleAni.AnimateTo(title, "Opacity", 0, null);
                    titleAni.Play();
                    title.StopAutoScroll();
                }
                if(SubtitleShowAttribute() != "AlwaysOn")
                {
                    subtitleAni.AnimateTo(subtitle, "Opacity", 0, null);
                    subtitleAni.Play();
                    subtitle.StopAutoScroll();
                }
            }
        }

        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Debug("OnSelected " + ClassID + " - " + InstanceID + " ");
        }

        /// <summary>
        /// Base state is updated first, then the labels are rebuilt from the new JSON.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }
        #endregion

        #region Virtual Func
        /// <summary>
        /// Hooks for subclasses. By default the labels are managed here and both are
        /// HighlightedOnly, so they show only while focused. Only "AlwaysOn" and
        /// "AccessibilityOnly" are compared, so any other string behaves like HighlightedOnly.
        /// </summary>
        protected virtual bool NeedDealWithTitle()
        {
            return true;
        }
        protected virtual string TitleShowAttribute()
        {
            return "HighlightedOnly";
        }
        protected virtual string SubtitleShowAttribute()
        {
            return "HighlightedOnly";
        }
        #endregion
    }
}

/*
 * Shows a channel icon tile with the channel name as a centered text label on top of it. Create
 * sets the unfocused size to the 21x28 icon size, builds the base tile, puts the label in the
 * tile's AdditionalInfo2 element and fills it through UpdateView. Update runs the base update
 * first and then UpdateView again, so the label follows each new entity. Focus calls are passed on
 * to the label, and Destroy frees the label before the base teardown.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// @brief This is sub class of VPImageTileBottom06.
    /// This ViewPlugin is used to display default channel in LiveTV.
    ///
    /// @par Required Item
    /// - focused_icon, unfocused_icon
    ///
    /// @par Optional Item
    /// - title, subtitle
    ///
    /// @par Extension
    /// - channel_name
    /// </summary>
    internal class VPLiveTVDefaultChView : VPImageTileBottom06
    {
        public static readonly string CLASS_ID = "LiveTVDefaultChPreview";

        public static readonly string DOXYGEN = "This ViewPlugin is used to display default channel in LiveTV. LiveTVDefaultChPreview is the Subclass of IconPreview.\n" +
            "@Required Item : focused_icon, unfocused_icon\n" +
            "@Optional Item : title, subtitle\n" +
            "@Extension : channel_name";

        /// <summary>
        /// Shape used to read the "extension" object of the UI JSON; only channel_name is read from
        /// it.
        /// </summary>
        internal class LiveTVDefaultChExtension
        {
            public string channel_name { get; set; }
        }

        protected string channelName;
        /// <summary>
        /// Icon size in layout units; it becomes the unfocused size and is applied to the view on
        /// every UpdateView.
        /// </summary>
        private UnitSize channelIconSize = new UnitSize(21, 28);
        /// <summary>
        /// Created in Create and released in Destroy, so UpdateView and the focus handlers assume
        /// Create has already run.
        /// </summary>
        private TextBox channelTextBox = null;

        public VPLiveTVDefaultChView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// @cond internal
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPLiveTVDefaultChView(parent, CLASS_ID, instanceId);
        }
        /// @endcond

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            // Set before base.Create runs, so the base creation already sees the icon size instead
            // of its own default.
            unfocusedSize = channelIconSize;
            base.Create(myView, entity);

            channelTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 5),
                ThemeTextColorPreset = "CP_Info190",
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };

            (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(channelTextBox);

            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // Passed by ref so the helper can also clear the field after disposing the label.
            DisposeAndErase(ref channelTextBox);

            base.Destroy();
        }

        /// <summary>
        /// Reads channel_name from the entity's UI JSON and writes it into the label; with no
        /// extension or no channel_name the label is set to an empty string.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            JObject json = JObject.Parse(entity?.CurrentElement?.UIJson);

            // Applied again on each update, so the view keeps the icon size even if the base
            // update changes it.
            MyFluxView.UnitSize = unfocusedSize;
            var LiveTVDefaultChExtension = json["extension"]?.ToObject<LiveTVDefaultChExtension>();

            channelName = LiveTVDefaultChExtension?.channel_name ?? string.Empty;
            channelTextBox.Text = channelName;

            // Keeps the label above the other children of AdditionalInfo2.
            channelTextBox.RaiseToTop();

            // Layout is processed only when the data changes.
            imageTile.UpdateLayout();
        }

        /// @cond internal
        public override void OnFocused(bool notifyEvent = true)
        {
            // The label gets focus before the base focus handling runs; on unfocus the order is
            // reversed.
            channelTextBox.SetFocus();

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);

            channelTextBox.KillFocus();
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

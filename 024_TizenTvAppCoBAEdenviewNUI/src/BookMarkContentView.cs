/*
 * Shows a bookmark as a tile 50 units wide and 28 units high: a black absolute layout holds an
 * image box, and a centred single-line title is laid over the image. The constructor builds the
 * views and registers a normal state at scale 1 and a focused state at scale 1.2. OnFocused and
 * OnUnfocused switch between these states. BindData fills the image and title from the current
 * element, and DisposeItem releases the three views before the base.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Create BOOKMARK CONTENT VIEW
    /// Using ImageBox 
    /// Using TextBox
    /// </summary>
    internal class BookMarkContentView : TileView
    {
        private Layout backgroundLayout;
        private EdenImageBox mainImage;
        private TextBox title;

        /// <summary>
        /// Height in units shared by the tile, the background layout and the image box.
        /// </summary>
        private static int imageBoxHeight = 28;

        /// <summary>
        /// Width in units shared by the same three views; the title uses 48 of it.
        /// </summary>
        private static int contentPreviewWidth = 50;

        protected static readonly Vector3 SCALE_RATE_NORMAL = new Vector3(1f, 1f, 1f);

        protected static readonly Vector3 SCALE_RATE_FOCUS = new Vector3(1.2f, 1.2f, 1f);

        public BookMarkContentView() : base()
        {
            using (new CheckTime("Create BookMarkContentView"))
            {
                // The tile, background and image all get the same 50 by 28 size, so the image
                // fills the black background.
                UnitSize = new UnitSize(contentPreviewWidth, imageBoxHeight);

                Focusable = true;

                backgroundLayout = new Layout(LayoutTypes.Absolute);
                backgroundLayout.Name = "backgroundLayout";
                backgroundLayout.UnitSize = new UnitSize(contentPreviewWidth, imageBoxHeight);
                backgroundLayout.BackgroundColor = Color.Black;
                Add(backgroundLayout);

                mainImage = new EdenImageBox();
                mainImage.Name = "mainImage";

                // Done for the image and the title, which are the two views that receive the
                // tile's state changes.
                JoinStatePropagation(mainImage);
                mainImage.UnitSize = new UnitSize(contentPreviewWidth, imageBoxHeight);

                backgroundLayout.Add(mainImage);

                title = new TextBox("C_TextBoxSingleLine_01");
                title.Name = "unfocusedTextbox";
                title.HorizontalAlign = HorizontalAlignment.Center;
                title.ThemeTextColorPreset = "CP_Info180";
                title.PointSize = Constant.T48;
                title.UnitSizeHeight = 9; //same ViewHeight
                title.UnitSizeWidth = 48;
                title.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                title.PivotPoint = Tizen.NUI.PivotPoint.Center;
                title.PositionUsesPivotPoint = true;
                title.OverflowOption = 4;
                JoinStatePropagation(title);
                // The title is a child of the image box and is centred on it by its own centre
                // point.
                mainImage.Add(title);

                // Keeps the title drawn above the image.
                title.RaiseToTop();

                title.UpdateLayout();
                UpdateLayout();
                // The states are added to stateMachine before it is assigned to State.
                BookMarkContentViewState(stateMachine);
                State = stateMachine;
            }
        }

        /// <summary>
        /// Only Scale differs between the two states: 1 when normal, 1.2 when focused.
        /// </summary>
        private void BookMarkContentViewState(StateMachine machine)
        {
            machine.AddStateProperty(NormalState);
            machine.AddStateProperty(NormalFocusedState);

            NormalState.SetPropertyValue("Scale", SCALE_RATE_NORMAL);
            NormalFocusedState.SetPropertyValue("Scale", SCALE_RATE_FOCUS);
        }

        /// <summary>
        /// Always reports the selection as handled, whatever the base returns.
        /// </summary>
        public override bool OnSelected(TileViewModel tile)
        {
            base.OnSelected(tile);
            return true;
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount, TileViewModel groupTile = null, string buttonText = null)
        {
            base.OnFocused(tile, ttsMode, groupCount, groupTile, buttonText);

            // Runs after the base handler and switches the view to its focused state.
            SetFocus();
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            base.OnUnfocused(tile, selected);

            KillFocus();
        }

        public override void BindData(TileViewModel data)
        {
            using (new CheckTime("BindData BookMarkContentView"))
            {
                base.BindData(data);

                // When CurrentElement is null, both the icon and the title get null.
                mainImage.SetImage(data.CurrentElement?.FocusedIcon, data.Tile);
                mainImage.ScaleType = ImageBox.ScaleTypes.Image;
                title.Text = data.CurrentElement?.Title;
                
                title.Show();
                UpdateLayout();

                // Raised again after the new image is set so the title stays on top.
                title.RaiseToTop();
            }
        }

        /// <summary>
        /// The layout and both components are released and their fields cleared before the base
        /// disposal.
        /// </summary>
        public override void DisposeItem()
        {
            DisposeAndEraseLayout(ref backgroundLayout);
            DisposeAndEraseComponent(ref mainImage);
            DisposeAndEraseComponent(ref title);

            base.DisposeItem();
        }
    }
}

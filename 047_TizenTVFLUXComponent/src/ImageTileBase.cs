/*
 * Builds the shared behaviour of image-based list tiles. The tile is focusable, and its parts
 * (main image, text tile, check box, info tray, additional info areas) are found by role name
 * through GetElement. The check box and info tray are created on demand from properties read from
 * the preset. Gaining focus attaches one static rectangular UIPlate behind the tile, and losing
 * focus detaches it. When main info is shown only on focus, the same handlers also toggle the text
 * tile's opacity. High-contrast mode adds an InnerLine border sized to the tile. UpdateLayout
 * records the last non-empty size, and subclasses use it to skip repeat layouts. The main image's
 * ResourceReady event is re-raised as MainImageReceivedLoadingState.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    public class ImageTileBase : Component
    {
        private string mainImageResourceURL;
        /// <summary>
        /// Subscribers of MainImageReceivedLoadingState; ImageResourceReady invokes them with this
        /// tile as sender and the image box's loading status.
        /// </summary>
        private EventHandler<ImageBox.LoadingStatusTypes> mainImageReceivedLoadingStateHandler;
        private bool checkBoxVisibility;
        /// <summary>
        /// Last list given to InfoTrayResourceURLList; a null list hides the tray, and explicit
        /// disposal clears and drops it.
        /// </summary>
        private List<string> infoTrayResourceURLList;

        /// <summary>
        /// Set only when the preset is an ImageTilePreset; its ElementName keys the check box
        /// lookup, and its size, position and parent name place a newly created check box.
        /// </summary>
        private TileElementProperty checkBoxProperty;
        private TileElementProperty infoTrayProperty;

        /// <summary>
        /// True while the shared rectUIplate is a child of this tile, so Dispose removes the plate
        /// only from the tile that holds it.
        /// </summary>
        private bool rectUIplateAdded = false;
        private CheckBox checkBox = null;
        private ImageBox mainImage = null;
        private InfoTray infoTray = null;
        private TextTileBase mainInfo = null;

        /// <summary>
        /// Static, so every ImageTileBase instance shares one plate; CreateUIPlate makes it once
        /// and OnFocusGained adds it to whichever tile gains focus.
        /// </summary>
        internal static UIPlate rectUIplate;
        /// <summary>
        /// High-contrast border; null unless high contrast is on and the preset is not one of the
        /// transparent-background presets.
        /// </summary>
        internal InnerLine innerLine;
        /// <summary>
        /// Preset padding in units; subclasses convert Start and End to pixels to get the content
        /// width.
        /// </summary>
        internal Extents padding; // unit

        /// <summary>
        /// Size seen by the last UpdateLayout that passed the non-empty check; subclasses compare
        /// against it before calling the base, so equal sizes skip relayout.
        /// </summary>
        internal int preWidth; // pixel
        internal int preHeight;
        /// <summary>
        /// When true, the text tile has opacity 0 unless the tile has focus.
        /// </summary>
        internal bool visibleMainInfoOnFocusedStateOnly = false;


        public ImageTileBase()
        {
            Initialize();
        }

        public ImageTileBase(string preset) : base(preset)
        {
            Log.Fatal("TV.FLUX.Component", "preset = " + preset);
            // Initialize runs after the base constructor has received the preset name.
            Initialize();
        }

        // properties
        public string MainImageResourceURL
        {
            get
            {
                return mainImageResourceURL;
            }
            set
            {
                // The URL is stored even when no main image element exists yet; it reaches the
                // image only if one is found at this moment.
                mainImageResourceURL = value;

                if (GetMainImageObject() != null)
                {
                    GetMainImageObject().ResourceUrl = mainImageResourceURL;
                }
            }
        }

        /// <since_tizen> 3 </since_tizen>
        public bool VisibleMainInfoOnFocusedStateOnly
        {
            get
            {
                return visibleMainInfoOnFocusedStateOnly;
            }
            set
            {
                visibleMainInfoOnFocusedStateOnly = value;

                // Empty in this class; ImageTileBottom overrides it to move the background to the
                // main image.
                UpdateMainInfoAreaStyle();
            }
        }

        /// <since_tizen> 7 </since_tizen>
        public bool CheckBoxVisibility
        {
            get
            {
                return checkBoxVisibility;
            }
            set
            {
                checkBoxVisibility = value;

                // Setting true creates the check box when missing; setting false only hides an
                // existing one and never creates it.
                UpdateCheckBoxVisibility();
            }
        }

        /// <since_tizen> 7 </since_tizen>
        public List<string> InfoTrayResourceURLList
        {
            get
            {
                return infoTrayResourceURLList;
            }
            set
            {
                infoTrayResourceURLList = value;

                // A non-null list creates the info tray if it is absent; a null list only hides an
                // existing tray.
                if (infoTrayResourceURLList != null)
                {
                    CreateInfoTray();
                }

                if (GetInfoTrayObject() != null)
                {
                    if (infoTrayResourceURLList == null)
                    {
                        GetInfoTrayObject().Hide();
                    }
                    else
                    {
                        GetInfoTrayObject().Show();
                        GetInfoTrayObject().ResourceUrlList = infoTrayResourceURLList;
                    }
                }
            }
        }

        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusLost()
        {
            Log.Fatal("TV.FLUX.Component", "name = " + Name + "--- lost focus ---, State.CurrentState = " + State.CurrentState);

            // These presets never receive the plate on focus, so there is nothing to remove; the
            // names are matched by substring here, while HasTransparentBG needs an exact match.
            if (presetName.Contains("C_ImageTileBottom_06")
                || presetName.Contains("C_ImageTileBasic_03"))
            {
                // we don't remove rect UIPlate in this case
            }
            else
            {
                if (rectUIplate != null)
                {
                    // Detaches the shared plate from this tile and clears the flag so Dispose does
                    // not remove it a second time.
                    Remove(rectUIplate);
                    rectUIplateAdded = false;
                }
            }

            // Hides the text tile and resizes the border, which ImageTileBottom shrinks to the
            // image area while the tile is unfocused.
            if (visibleMainInfoOnFocusedStateOnly)
            {
                TextTileBase mainInfo = GetMainInfoObject();
                if (mainInfo != null)
                {
                    mainInfo.Opacity = 0;
                }

                UpdateInnerLineSize();
            }
        }

        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusGained()
        {
            Log.Fatal("TV.FLUX.Component", "name = " + Name + "--- gained focus ---, State.CurrentState = " + State.CurrentState);

            if (presetName.Contains("C_ImageTileBasic_03")             // basic
                || presetName.Contains("C_ImageTileBottom_06"))        // multi text search
            {
                // DON'T show rect UIPlate in this preset
            }
            else
            {
                // Creates the shared plate if needed, syncs it to the current state, sizes it,
                // then adds it and lowers it to the bottom so it draws behind the tile's other
                // children.
                CreateUIPlate();

                rectUIplate.ChangeState(State.CurrentState);

                UpdateRectUIPlateSize();

                Add(rectUIplate);
                rectUIplate.LowerToBottom();
                rectUIplateAdded = true;
            }

            if (visibleMainInfoOnFocusedStateOnly)
            {
                TextTileBase mainInfo = GetMainInfoObject();
                if (mainInfo != null)
                {
                    // Shows the text tile while focused; UpdateInnerLineSize then gives the border
                    // the full tile size again.
                    mainInfo.Opacity = 1.0f;
                }

                UpdateInnerLineSize();
            }
        }

        public override void UpdateLayout()
        {
            // Runs before the empty-size check, so the border follows the tile even when a
            // dimension is zero.
            UpdateInnerLineSize();

            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // Recorded only after subclass layout work, because subclasses call this base method
            // last.
            preWidth = Size2D.Width;
            preHeight = Size2D.Height;

            // Sizes the plate only when a child named ImageTileUIPlate is found, that is, when
            // this tile currently holds the shared plate.
            if (FindChildByName("ImageTileUIPlate") != null)
            {
                UpdateRectUIPlateSize();
            }

            AdjustMainInfoAreaOpacity();

            base.UpdateLayout();
        }

        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState
        {
            add
            {
                // Custom accessors keep handlers in a private delegate so ImageResourceReady can
                // raise them with this tile as sender.
                mainImageReceivedLoadingStateHandler += value;
            }

            remove
            {
                mainImageReceivedLoadingStateHandler -= value;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // On explicit disposal, the border is destroyed, the image handler is detached, the
            // element tree is torn down, the shared plate is removed if this tile holds it, and
            // the references are dropped.
            if (type == DisposeTypes.Explicit)
            {
                if (innerLine != null)
                {
                    DestroyUtility.DestroyView(ref innerLine);
                }

                UnregisterImageResourceReady();

                DestroyTree();

                // rectUIplateAdded means rectUIplate is added as a child, so remove it from here
                if (rectUIplate != null && rectUIplateAdded == true)
                {
                    Remove(rectUIplate);
                }

                padding?.Dispose();
                padding = null;

                infoTrayResourceURLList?.Clear();
                infoTrayResourceURLList = null;

                checkBox = null;
                infoTray = null;
                mainImage = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The key is the mapped name from elementName, not the role key; an unknown name leaves
        /// everything unchanged.
        /// </summary>
        protected void UpdateElementWidth(string name, int width)
        {
            ComponentBase element;
            if (elements.TryGetValue(name, out element))
            {
                element.Size2D.Width = width;
            }
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            // Transparent-background presets never get a border; otherwise turning high contrast
            // on creates the border or resizes the existing one, and turning it off destroys it.
            if (HasTransparentBG())
                return;

            if (AccessibilityManager.Instance.HighContrast)
            {
                if (innerLine == null)
                {
                    CreateHighContrastInnerLine();
                }
                else
                {
                    UpdateInnerLineSize();
                }
            }
            else
            {
                DestroyUtility.DestroyView(ref innerLine);
            }
        }

        /// <summary>
        /// Only an ImageTilePreset supplies padding and element properties and turns on the default
        /// focus and select motions; any other preset leaves them unset.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            ImageTilePreset tilePreset = preset as ImageTilePreset;
            if (tilePreset != null)
            {
                padding = tilePreset.Padding;
                DefaultFocusMotionEnabled = true;
                DefaultSelectMotionEnabled = true;

                checkBoxProperty = tilePreset.CheckBoxProperty.Clone();
                infoTrayProperty = tilePreset.InfoTrayProperty.Clone();
            }
        }

        internal override void PrepareStateMotion(FluxAnimationPlayer animator)
        {
            if (animator != null)
            {
                // The player is reset with StopFinal first; FocusIn_01 animates Scale to
                // ImageTileFocusInScaleValue, and any other motion type calls AnimateTo with only
                // this tile.
                animator.Reset(FluxAnimationPlayer.EndActions.StopFinal);

                if (animator.MotionType == MotionTypes.FocusIn_01)
                {
                    animator.AnimateTo(this, "Scale", MotionSpec.ImageTileFocusInScaleValue);
                }
                else
                {
                    animator.AnimateTo(this);
                }
            }
        }

        internal override void ApplyStateColor(string currentState)
        {
            // Dims or restores the additional areas before the base applies state colours.
            UpdateAdditionalAreaOpacity(currentState);

            base.ApplyStateColor(currentState);
        }

        internal virtual void UpdateMainInfoAreaStyle()
        {
        }

        internal virtual void UpdateRectUIPlateSize()
        {
            if (rectUIplate == null)
                return;

            // Copies this tile's unit size to the shared plate; ImageTileBottom overrides this to
            // exclude the text area.
            rectUIplate.UnitSize = UnitSize;
        }

        internal virtual void UpdateInnerLineSize()
        {
            if (innerLine == null)
                return;

            innerLine.Size2D = Size2D;
        }

        private void Initialize()
        {
            // Registers the image handler and makes sure the shared plate exists. preWidth and
            // preHeight start at 0, and layout needs both sizes positive, so the first real layout
            // is never skipped.
            Focusable = true;

            // Properties initialize
            checkBoxVisibility = false;

            // Events handler initialize
            RegisterImageResourceReady();

            // Create
            CreateUIPlate();

            // Variables
            preWidth = preHeight = 0;

            // A tile built while high contrast is already on gets its border here, since
            // OnHighContrastChanged only reacts to later changes.
            if (AccessibilityManager.Instance.HighContrast)
            {
                if (innerLine == null)
                {
                    CreateHighContrastInnerLine();
                }
            }
        }

        private void UpdateAdditionalAreaOpacity(string currentState)
        {
            // A state string containing StateUtility.Disabled dims the areas to OPACITY_DIM; any
            // other state restores OPACITY_ORIGINAL. AdditionalInfo2 is left untouched when it is
            // itself an ImageTileBase.
            bool isDisabled = currentState.Contains(StateUtility.Disabled);

            ComponentBase additionalInfo2 = GetElement("AdditionalInfo2");
            if (additionalInfo2 != null)
            {
                ImageTileBase additionalInfo2ImageTile = additionalInfo2 as ImageTileBase;
                if (additionalInfo2ImageTile == null)
                {
                    ApplyOpacityAdditionalArea(additionalInfo2, isDisabled);
                }
            }

            ComponentBase additionalInfo3 = GetElement("AdditionalInfo3");
            if (additionalInfo3 != null)
            {
                ApplyOpacityAdditionalArea(additionalInfo3, isDisabled);
            }

            ComponentBase additionalInfo4 = GetElement("AdditionalInfo4");
            if (additionalInfo4 != null)
            {
                ApplyOpacityAdditionalArea(additionalInfo4, isDisabled);
            }
        }

        private void ApplyOpacityAdditionalArea(ComponentBase info, bool isDisabled)
        {
            info.Opacity = (isDisabled) ? Constant.OPACITY_DIM : Constant.OPACITY_ORIGINAL;
        }

        private void AdjustMainInfoAreaOpacity()
        {
            // Only hides the text tile and never restores it; OnFocusGained sets the opacity back
            // to 1.
            if (visibleMainInfoOnFocusedStateOnly && !Focused)
            {
                TextTileBase mainInfo = GetMainInfoObject();
                if (mainInfo != null)
                {
                    mainInfo.Opacity = 0;
                }
            }
        }

        internal bool HasTransparentBG()
        {
            if (presetName.Equals("C_ImageTileBasic_03")       // basic
          || presetName.Equals("C_ImageTileBottom_06"))        // multi text search
            {
                return true;
            }

            return false;
        }

        // get ImageTileBottom main info
        private TextTileBase GetMainInfoObject()
        {
            // Uses the field when it is set, otherwise the element registered as TextTile; an
            // element of another type yields null.
            return mainInfo ?? GetElement("TextTile") as TextTileBase;
        }

        // ImageBox
        private void RegisterImageResourceReady()
        {
            // If the MainImage element does not exist when Initialize runs, no handler is attached
            // and MainImageReceivedLoadingState is not raised.
            ImageBox mainImage = GetMainImageObject();
            if (mainImage != null)
            {
                mainImage.ResourceReady += ImageResourceReady;
            }
        }

        private void UnregisterImageResourceReady()
        {
            ImageBox mainImage = GetMainImageObject();
            if (mainImage != null)
            {
                mainImage.ResourceReady -= ImageResourceReady;
            }
        }

        // CheckBox
        private void UpdateCheckBoxVisibility()
        {
            if (checkBoxVisibility)
            {
                CreateCheckBox();
            }

            CheckBox checkBox = GetCheckBoxObject();
            if (checkBox != null)
            {
                if (checkBoxVisibility)
                {
                    checkBox.Show();
                }
                else
                {
                    checkBox.Hide();
                }
            }
        }

        private CheckBox GetCheckBoxObject()
        {
            // The field is set by CreateCheckBox; before that, an element built from the preset is
            // found by the property's element name.
            return checkBox ?? GetElement(checkBoxProperty.ElementName) as CheckBox;
        }

        private ImageBox GetMainImageObject()
        {
            return mainImage ?? GetElement("MainImage") as ImageBox;
        }

        private InfoTray GetInfoTrayObject()
        {
            return infoTray ?? GetElement(infoTrayProperty.ElementName) as InfoTray;
        }

        private void ImageResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            // Forwards only when the sender is an ImageBox, passing its current LoadingStatus.
            ImageBox imageBox = sender as ImageBox;
            if (imageBox != null)
            {
                mainImageReceivedLoadingStateHandler?.Invoke(this, imageBox.LoadingStatus);
            }
        }

        private void CreateHighContrastInnerLine()
        {
            if (presetName.Equals("C_ImageTileBasic_03")       // basic
                || presetName.Equals("C_ImageTileBottom_06"))        // multi text search
            {
                // DON'T show inner border on transparent BG ImageTile
            }
            else
            {
                // The guard keeps a single border; it is sized before being added, then raised to
                // the top so it draws over the tile's children.
                if (innerLine == null)
                {
                    innerLine = new InnerLine();
                    UpdateInnerLineSize();
                    Add(innerLine);

                    innerLine.ApplyStateColor(State.CurrentState);

                    innerLine.RaiseToTop();
                }
            }
        }

        private void CreateUIPlate()
        {
            // Created only once for the shared static; later calls reuse the same plate.
            if (rectUIplate == null)
            {
                Log.Fatal("TV.FLUX.Component", "name = " + Name + ", create ImageTileUIPlate");
                rectUIplate = new UIPlate
                {
                    PlateType = "Rect",
                    Name = "ImageTileUIPlate"
                };
            }
        }

        // Create CheckBox
        private void CreateCheckBox()
        {
            // Builds the check box only when no element has that name yet and the preset maps the
            // role to a concrete name; the new control is stored in elements under the mapped
            // name.
            if (GetElement(checkBoxProperty.ElementName) == null &&
                elementName.ContainsKey(checkBoxProperty.ElementName))
            {
                CheckBox checkBox = new CheckBox("C_CheckBox_01")
                {
                    Name = elementName[checkBoxProperty.ElementName],
                    UnitSize = checkBoxProperty.Size,
                    UnitPosition = checkBoxProperty.Position
                };

                // If the parent element is missing, the check box is still cached and registered
                // but is not attached to any view.
                GetElement(checkBoxProperty.ParentElementName)?.Add(checkBox);
                elements[elementName[checkBoxProperty.ElementName]] = checkBox;

                this.checkBox = checkBox;

                StateUtility.UpdateDisabledOpacityValue(checkBox, Constant.OPACITY_DIM);
            }
        }

        // Create InfoTray
        private void CreateInfoTray()
        {
            // Same rules as CreateCheckBox; only the height is taken from Size, and the placement
            // comes from the property's origin and pivot settings.
            if (GetElement(infoTrayProperty.ElementName) == null &&
                elementName.ContainsKey(infoTrayProperty.ElementName))
            {
                InfoTray infoTray = new InfoTray("C_InfoTray_01")
                {
                    Name = elementName[infoTrayProperty.ElementName],
                    UnitSizeHeight = infoTrayProperty.Size.Height,
                    UnitPosition = infoTrayProperty.Position,
                    ParentOrigin = infoTrayProperty.ParentOrigin,
                    PivotPoint = infoTrayProperty.PivotPoint,
                    PositionUsesPivotPoint = infoTrayProperty.PositionUsesPivotPoint
                };

                GetElement(infoTrayProperty.ParentElementName)?.Add(infoTray);
                elements[elementName[infoTrayProperty.ElementName]] = infoTray;

                this.infoTray = infoTray;

                StateUtility.UpdateDisabledOpacityValue(infoTray, Constant.OPACITY_DIM);
            }
        }

    }
}

using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// TextTile의 최상위 TextTileBase Class는 기본적인 TextTile의 UI제어및 Main Image, Check Box, Progress Bar
    /// 의 제어기능을 제공한다.
    /// 구현되어있는 Text Tile Class로는 1줄단위인 TextTileSingleLine Class, 2줄단위인 TextTileDoubleLine Class, 3줄단위인 TextTileTripleLine Class가 있다.
    ///
    /// TextTile에는 프로그래밍적으로 Checkbox와 ProgressBar의 Visibility를 지정하여 나타내거나 제거할 수 있다.
    /// </summary>
    public class TextTileBase : Component
    {
        /// <summary>The names of the main and first sub text elements (GetElement).</summary>
        public const string ElementNameForMainText = "MainText";
        public const string ElementNameForSubText1 = "SubText1";

        ///<Attribute>
        protected string mainTextStr;

        protected UnitSize componentAreaUnitSize;

        private readonly bool enableUIPlate;

        private TileElementProperty checkBoxProperty;

        private TileElementProperty progressBarProperty;

        private string mainImageResrouceURL;

        private bool imageBoxVisibility;

        private bool checkBoxVisibility;

        private bool progressBarVisibility;

        private EventHandler<ImageBox.LoadingStatusTypes> mainImageReceivedLoadingStateHandler;

        /// <summary>
        /// Static, so every tile shares one plate object. It is created by the first tile that has
        /// plates enabled. Focus gain moves it under the focused tile.
        /// </summary>
        private static UIPlate rectUIplate;

        /// <summary>
        /// This is per tile, unlike the shared plate. It is true only while this tile holds the
        /// plate as a child, so Dispose removes the plate only from the tile that holds it.
        /// </summary>
        private bool rectUIplateAdded = false;

        ///<Constructor>
        ///
        /// <summary>
        /// TextTileBase Constructor입니다. 프리셋을 이용하여 Component를 초기화하고, UIPlate를 생성합니다.
        /// </summary>
        /// <param name="preset">텍스트타일의 프리셋입니다.</param>
        public TextTileBase(string preset = "C_TextTileSingleLine_01") : base(preset, null)
        {
            // The public constructor always turns the plate on. Only the internal one, used by the
            // line subclasses, can turn it off.
            enableUIPlate = true;
            Initialize();
        }

        internal TextTileBase(string preset = "C_TextTileSingleLine_01" , bool enableUIPlate = true) : base(preset, null)
        {
            this.enableUIPlate = enableUIPlate;
            Initialize();
        }

        #region INTERNAL_METHOD
        #region DUPLICATE_INTERAL_METHOD
        /// <summary>
        /// 포커스 실행시, Text Tile의 UIPLATE를 그리고 UIPlate의 상태값을 CurrentState값으로 설정합니다.
        /// </summary>
        public override void OnFocusGained()
        {
            Log.Fatal(ComponentConstants.TAG, "Name = " + Name + ", gain focus --- State.CurrentState = " + State.CurrentState);
            // This does nothing if a plate already exists or plates are disabled for this tile. So
            // a tile made with plates off can still show a plate created by another tile.
            CreateUIPlate();
            if(enableUIPlate && rectUIplate != null)
            {
                rectUIplate.ChangeState(State.CurrentState);
                // The size is copied on every focus because the one plate serves tiles of
                // different sizes.
                rectUIplate.Size2D = new Size2D(Size2D.Width, Size2D.Height);
                Add(rectUIplate);
                // This must follow Add so the plate sits beneath the text, image and other
                // children already in the tile.
                rectUIplate.LowerToBottom();
                rectUIplateAdded = true;
            }
        }

        /// <summary>
        /// 포커스 상실시, UIPlate를 제거합니다.
        /// </summary>
        public override void OnFocusLost()
        {
            Log.Fatal(ComponentConstants.TAG, "Name = " + Name + ", lost focus --- State.CurrentState = " + State.CurrentState);
            if(enableUIPlate && rectUIplate != null)
            {
                // The plate is not disposed, only detached, so the next focused tile can reuse it.
                Remove(rectUIplate);
                rectUIplateAdded = false;
            }
        }

        /// <summary>
        /// Layout을 업데이트하고, UIPlate의 크기를 업데이트합니다.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // The name check limits the resize to when the plate is this tile's child. Otherwise a
            // layout pass here would resize the plate sitting on another tile. The name must match
            // the one set in CreateUIPlate.
            if (enableUIPlate && FindChildByName("TextTileUIPlate") != null && rectUIplate != null)
            {
                rectUIplate.UnitSize = UnitSize;
            }
        }
        #endregion
        #endregion

        #region PUBLIC_EVENT
        /// <summary>
        /// Main 이미지가 로드된 이후에 발생하는 event입니다.
        /// </summary>
        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState
        {
            // Handlers are kept in a private delegate and raised from ImageResourceReady with the
            // image's loading status.
            add
            {
                mainImageReceivedLoadingStateHandler += value;
            }
            remove
            {
                mainImageReceivedLoadingStateHandler -= value;
            }
        }
        #endregion

        #region PUBLIC_METHOD
        #region PROPERTY_ACCESSOR
        /// <summary>
        /// 메인 이미지의 ResourceUrl을 얻거나 설정합니다.
        /// </summary>
        public string MainImageResourceURL
        {
            set
            {
                // The URL is stored even when no MainImage element exists, so the getter always
                // returns the last value set.
                mainImageResrouceURL = value;
                ImageBoxVisibility = true;
                if (GetMainImageObject() != null)
                {
                    GetMainImageObject().ResourceUrl = mainImageResrouceURL;
                }
            }
            get
            {
                return mainImageResrouceURL;
            }
        }
        /// <summary>
        /// TextualTile의 ComponentArea의 크기를 위한 sizemode와 mode base의 UnitSize 속성을 얻거나 설정합니다.
        /// sizemode에 상관없이 UnitSize를 설정할 수 있으며
        /// Component의 크기와 componentArea의 크기가 같으므로, ComponentArea를 얻어오는 별도의 처리과정이 필요하지 않습니다.
        /// </summary>
        public UnitSize ComponentAreaUnitSize
        {
            set
            {
                componentAreaUnitSize = value;
                string compAreaName;
                // If the preset maps no ComponentArea, the value is still kept in the field but
                // applied to nothing.
                if (!elementName.TryGetValue("ComponentArea", out compAreaName))
                    return;

                Component componentArea = null;
                ComponentBase compAreaObj;

                // elementName maps a logical name to the real element name, and elements is keyed
                // by the real name.
                if (elements.TryGetValue(compAreaName, out compAreaObj))
                {
                    componentArea = compAreaObj as Component;
                }
                else
                {
                    // When the preset did not build the area, it is created here once.
                    componentArea = new Component{ Name = compAreaName };
                    componentArea.EnablePropagateState = false;
                    componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                    componentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                    AddToParent(componentArea);
                    // This is registered so the next set finds it instead of creating a second
                    // area.
                    elements[compAreaName] = componentArea;
                    StateUtility.UpdateDisabledOpacityValue(componentArea, Constant.OPACITY_DIM);
                }

                // This is null when the existing element is not a Component, and then the size is
                // not applied.
                if(componentArea != null)
                {
                    componentArea.UnitSize = componentAreaUnitSize;
                }
            }
            get
            {
                return componentAreaUnitSize;
            }
        }

        /// <summary>
        /// ImageBox의 Visibility를 얻거나 설정합니다.
        /// 값이 바뀔 때만 적용합니다.
        /// 설정시, Update 함수가 실행됩니다.
        /// </summary>
        public bool ImageBoxVisibility
        {
            set
            {
                // Setting the same value is ignored, so no update or layout pass runs.
                if (imageBoxVisibility == value)
                    return;

                imageBoxVisibility = value;
                UpdateImageBoxVisibility();
                UpdateLayoutWithoutSize();
            }
            get
            {
                return imageBoxVisibility;
            }
        }

        /// <summary>
        /// CheckBox의 Visibility를 얻거나 설정합니다.
        /// Visibility가 지정되 있지 않을 시, 지정해줍니다.
        /// 설정시, Update 함수가 실행됩니다.
        /// </summary>
        public bool CheckBoxVisibility
        {
            set
            {
                if (checkBoxVisibility == value)
                    return;

                checkBoxVisibility = value;
                // The checkbox is created before the layout pass so the pass includes it.
                UpdateCheckBoxVisibility();
                UpdateLayoutWithoutSize();
            }
            get
            {
                return checkBoxVisibility;
            }
        }

        /// <summary>
        /// ProgressBar의 Visibility를 얻거나 설정합니다.
        /// Visibility가 지정되 있지 않을 시, 지정해줍니다.
        /// 설정시, Update 함수가 실행됩니다.
        /// </summary>
        public bool ProgressBarVisibility
        {
            set
            {
                // Unlike the other two visibility setters there is no equality check. Setting the
                // same value runs the update and layout again.
                progressBarVisibility = value;
                UpdateProgressBarVisibility();
                UpdateLayoutWithoutSize();
            }
            get
            {
                return progressBarVisibility;
            }
        }

        /// <summary>
        /// ProgressBar의 최대값을 얻거나 설정합니다.
        /// </summary>
        public int ProgressBarMaxValue
        {
            set
            {
                // The progress bar exists only after ProgressBarVisibility has been set true with
                // a preset that maps its name. Before that, setters drop the value silently and
                // getters throw.
                if (GetProgressBarObject() != null)
                    GetProgressBarObject().MaxValue = value;
            }
            get
            {
                if (GetProgressBarObject() != null)
                    return GetProgressBarObject().MaxValue;

                throw new InvalidOperationException("There is no ProgressBar object in this ImageTile.");
            }
        }

        /// <summary>
        /// ProgressBar의 최소값을 얻거나 설정합니다.
        /// </summary>
        public int ProgressBarMinValue
        {
            set
            {
                if (GetProgressBarObject() != null)
                    GetProgressBarObject().MinValue = value;
            }
            get
            {
                if (GetProgressBarObject() != null)
                    return GetProgressBarObject().MinValue;

                throw new InvalidOperationException("There is no ProgressBar object in this ImageTile.");
            }
        }

        /// <summary>
        /// ProgressBar의 현재 값을 얻거나 설정합니다.
        /// </summary>
        public int ProgressBarCurrentValue
        {
            set
            {
                if (GetProgressBarObject() != null)
                    GetProgressBarObject().CurrentValue = value;
            }
            get
            {
                if (GetProgressBarObject() != null)
                    return GetProgressBarObject().CurrentValue;

                throw new InvalidOperationException("There is no ProgressBar object in this ImageTile.");
            }
        }
        #endregion
        #endregion

        #region PROTECTED_METHOD
        /// <summary>
        /// 이미지 이벤트 등록을 해제하고, 요소들과 UIPlate를 정리합니다.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here.
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                // This runs before DestroyTree, while the MainImage element can still be found
                // through GetElement, so the handler is actually detached.
                UnregisterMainImageResourceReady();
                DestroyTree();
                // The shared plate is removed only if this tile currently holds it. It is never
                // disposed here because other tiles keep using it.
                if(rectUIplate != null && rectUIplateAdded)
                {
                    Remove(rectUIplate);
                }
            }

            base.Dispose(type);
        }
        #endregion

        #region INTERNAL_METHOD
        #region DUPLICATE_INTERAL_METHOD
        /// <summary>
        /// 타일 요소들을 저장대는 tile의 preset에서 정보를 꺼내옵니다.
        /// 정보는 checkBoxProperty, progressbarProperty로, Preset에서 CheckBoxProperty와 ProgressBarProperty로 저장됩니다.
        /// </summary>
        /// <param name="preset">텍스트 타일의 preset</param>
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);

            if (preset is TextTilePreset textTilePreset)
            {
                DefaultFocusMotionEnabled = true;
                DefaultSelectMotionEnabled = true;

                checkBoxProperty = textTilePreset.CheckBoxProperty.Clone();
                progressBarProperty = textTilePreset.ProgressBarProperty.Clone();
            }
        }

        /// <summary>
        /// Tile의 color모드를 설정해줍니다.
        /// </summary>
        /// <param name="currentState">Tile의 color모드</param>
        internal override void ApplyStateColor(string currentState)
        {
            base.ApplyStateColor(currentState);           
        }

        /// <summary>
        /// Text의 Color Preset을 변경합니다.
        /// </summary>
        /// <param name="mainTextColorPreset">메인 텍스트 컬러 프레셋</param>
        /// <param name="subTextColorPreset">서브 텍스트 컬러 프레셋</param>
        internal void ChangeTextColorPreset(string mainTextColorPreset, string subTextColorPreset)
        {
            // For MainText
            TextBox mainTextBox = GetElement("MainText") as TextBox;
            // Every lookup tolerates a missing element, so the same call works for single, double
            // and triple tiles. Each has only some of these names. MainText gets the main preset
            // and every sub-line gets the sub preset.
            if (mainTextBox != null)
            {
                mainTextBox.ThemeTextColorPreset = mainTextColorPreset;
            }

            // For SubText1
            TextBox subText1Box = GetElement("SubText1") as TextBox;
            if (subText1Box != null)
            {
                subText1Box.ThemeTextColorPreset = subTextColorPreset;
            }

            // For SubText2
            TextBox subText2Box = GetElement("SubText2") as TextBox;
            if (subText2Box != null)
            {
                subText2Box.ThemeTextColorPreset = subTextColorPreset;
            }

            // For SubText1-1
            TextBox subText1_1Box = GetElement("SubText1-1") as TextBox;
            if (subText1_1Box != null)
            {
                subText1_1Box.ThemeTextColorPreset = subTextColorPreset;
            }


            // For SubText1-2
            TextBox subText1_2Box = GetElement("SubText1-2") as TextBox;
            if (subText1_2Box != null)
            {
                subText1_2Box.ThemeTextColorPreset = subTextColorPreset;
            }

            // For SubText2-1
            TextBox subText2_1Box = GetElement("SubText2-1") as TextBox;
            if (subText2_1Box != null)
            {
                subText2_1Box.ThemeTextColorPreset = subTextColorPreset;
            }
        }
        #endregion
        #endregion

        #region PRIVATE_METHOD
        /// <summary>
        /// TextTile의 Focusable을 설정하고, CheckBox와 ProgressBar의 Visibility를 false로 설정합니다.
        /// 그밖에 Image Resource를 Ready해주며, UIPlate를 생성합니다.
        /// </summary>
        private void Initialize()
        {
            // This runs inside the base constructor, before any subclass constructor body.
            Focusable = true;
            checkBoxVisibility = false;
            // The checkbox and progress bar are not created here. They appear only when their
            // visibility is first set true.
            progressBarVisibility = false;
            imageBoxVisibility = true;

            UpdateImageBoxVisibility();

            // This is registered once at construction. If the preset has no MainImage element
            // then, MainImageReceivedLoadingState never fires.
            RegisterMainImageResourceReady();
            CreateUIPlate();
        }

        /// <summary>
        /// MainImage의 ResourceReady를 설정합니다.
        /// 이미지가 구해질 시, ImageResourceReady가 실행됩니다.
        /// </summary>
        private void RegisterMainImageResourceReady()
        {
            var imageBox = GetMainImageObject();
            if (imageBox != null)
            {
                imageBox.ResourceReady += ImageResourceReady;
            }
        }

        /// <summary>
        /// MainImage의 ResourceReady를 설정 해제합니다.
        /// </summary>
        private void UnregisterMainImageResourceReady()
        {
            var imageBox = GetMainImageObject();
            if (imageBox != null)
            {
                imageBox.ResourceReady -= ImageResourceReady;
            }
        }

        /// <summary>
        /// MainImage의 ResourceReady이벤트 핸들러입니다.
        /// 이미지 로드가 끝나면, MainImageReceivedLoadingState의 event가 호출됩니다.
        /// </summary>
        /// <param name="sender">이미지</param>
        /// <param name="e">사용하지 않은 event 인자입니다.</param>
        private void ImageResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            var imageBox = sender as ImageBox;

            // A sender that is not an ImageBox raises nothing.
            if (imageBox != null)
            {
                mainImageReceivedLoadingStateHandler?.Invoke(this, imageBox.LoadingStatus);
            }
        }

        /// <summary>
        /// CheckBox의 visibility 상태를 변경합니다. CheckBox가 visibility가 true로 설정되어있는 경우, CreateCheckBox()를 실행하고,
        /// CheckBox 오브젝트가 존재할 경우, visibility에 따라 화면상에 띄우거나, 가려지도록 설정합니다.
        /// </summary>
        private void UpdateCheckBoxVisibility()
        {
            if (checkBoxVisibility)
            {
                // This creates only when turning visible. Hiding never creates, and later toggles
                // show or hide the same object.
                CreateCheckBox();
            }

            var checkBox = GetCheckBoxObject();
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

        /// <summary>
        /// ImageBox의 Visibility를 업데이트합니다. ImageBox의 visibility가 true로 설정되어있을 시 Image Box를 화면상에 띄우고,
        /// false로 설정되어있을 시 화면상에서 가립니다.
        /// </summary>
        private void UpdateImageBoxVisibility()
        {
            ImageBox img = GetMainImageObject();
            if (img != null)
            {
                if (imageBoxVisibility)
                {
                    img.Show();
                }
                else
                {
                    img.Hide();
                }
            }
        }

        /// <summary>
        /// ProgessBar의 Visibility를 업데이트합니다. progressbar가 visibility가 true로 설정되어있는 경우, CreateProgressBar()를 실행하고,
        /// progressbar 오브젝트가 존재할 경우, visibility에 따라 화면상에 띄우거나 가릴 수 있도록 지정합니다.
        /// </summary>
        private void UpdateProgressBarVisibility()
        {
            if (progressBarVisibility)
            {
                CreateProgressBar();
            }

            var progressBar = GetProgressBarObject();
            if (progressBar != null)
            {
                if (progressBarVisibility)
                {
                    progressBar.Show();
                }
                else
                {
                    progressBar.Hide();
                }
            }
        }

        /// <summary>
        /// TextTile의 요소중 Progressbar를 가져옵니다.
        /// member element의 TileElementProperty에 있는 ElementName에 상응하는 이름을 가진 요소입니다.
        /// </summary>
        /// <returns>ProgressBar</returns>
        private ProgressBar GetProgressBarObject()
        {
            // progressBarProperty and checkBoxProperty are assigned only when the preset is a
            // TextTilePreset, and these lookups rely on that.
            var progressBar = GetElement(progressBarProperty.ElementName) as ProgressBar;
            if (progressBar != null)
            {
                return progressBar;
            }

            return null;
        }

        /// <summary>
        /// TextTile의 요소중 CheckBox를 가져옵니다.
        /// member element의 TileElementProperty에 있는 ElementName에 상응하는 이름을 가진 요소입니다.
        /// </summary>
        /// <returns>CheckBox</returns>
        private CheckBox GetCheckBoxObject()
        {
            var checkbox = GetElement(checkBoxProperty.ElementName) as CheckBox;
            if (checkbox != null)
            {
                return checkbox;
            }

            return null;
        }

        /// <summary>
        /// TextTile의 요소중 MainImage를 가져옵니다.
        /// 이름을 통해 일치하는 요소입니다.
        /// </summary>
        /// <returns>ImageBox</returns>
        private ImageBox GetMainImageObject()
        {
            var mainImg = GetElement("MainImage") as ImageBox;
            if (mainImg != null)
            {
                return mainImg;
            }

            return null;
        }

        /// <summary>
        /// TextTile의 요소중 UIPlate를 생성합니다. 
        /// 이름을 TextTileUIPlate로 지정합니다.
        /// </summary>
        private void CreateUIPlate()
        {
            // The plate is created at most once for all tiles, and only by a tile with plates
            // enabled.
            if (enableUIPlate && rectUIplate == null)
            {
                Log.Info(ComponentConstants.TAG, "name = " + Name + ", create TextTileUIPlate");
                rectUIplate = new UIPlate 
                { 
                    PlateType = "Rect", 
                    Name = "TextTileUIPlate" 
                };
            }
        }

        /// <summary>
        /// 메인 이미지의 Opacity 속성을 변경합니다.
        /// </summary>
        /// <param name="opacity">설정될 Opacity 값</param>
        private void UpdateMainImageOpacity(float opacity)
        {
            if (GetMainImageObject() != null)
            {
                GetMainImageObject().Opacity = opacity;
            }
        }

        /// <summary>
        /// 체크박스를 생성합니다. checkBoxProperty.Element에 배정된 이름의 체크박스가 없고, 해당 Element가 속하는 Layout이 배정된 이름에 있을 시,
        /// 해당 Layout에 설정된 properety 값들을 가진 check box를 생성합니다.
        /// check box는 ParentElementName으로 배정된 element에 추가됩니다.
        /// </summary>
        private void CreateCheckBox()
        {
            // Both must hold: the checkbox does not exist yet, and the preset maps a name for it.
            if (GetElement(checkBoxProperty.ElementName) == null && elementName.ContainsKey(checkBoxProperty.ElementName))
            {
                var checkbox = new CheckBox("C_CheckBox_01", false)
                {
                    Name = elementName[checkBoxProperty.ElementName],
                    UnitSize = checkBoxProperty.Size
                };

                // The checkbox is dimmed to OPACITY_DIM when the tile is disabled.
                StateUtility.UpdateDisabledOpacityValue(checkbox, Constant.OPACITY_DIM);

                (GetElement(checkBoxProperty.ParentElementName) as Layout)?.AddToFirst(checkbox);

                // It is stored under the mapped name so later GetElement lookups return it instead
                // of creating another. It is registered even when no parent Layout was found to
                // hold it.
                elements[elementName[checkBoxProperty.ElementName]] = checkbox;
            }
        }

        /// <summary>
        /// Progressbar를 생성합니다. Progressbar.Element에 배정된 이름의 progressbar들이 없고, 해당 Element가 속하는 Layout이 배정된 이름에 있을 시,
        /// 해당 Layout에 설정된 Property 값들을 가진 progress bar를 생성합니다. 
        /// progress bar는 ParentElementName으로 배정된 element에 추가됩니다.
        /// </summary>
        private void CreateProgressBar()
        {
            if (GetElement(progressBarProperty.ElementName) == null && elementName.ContainsKey(progressBarProperty.ElementName))
            {
                // The progress bar is appended last in its parent, while the checkbox goes first.
                var progressbar = new ProgressBar
                {
                    Name = elementName[progressBarProperty.ElementName],
                    UnitSizeHeight = progressBarProperty.Size.Height,
                };
                // Only the height comes from the preset, and the width follows the preset's resize
                // policy.
                progressbar.LayoutParam.WidthResizePolicy = progressBarProperty.WidthResizePolicyType;

                (GetElement(progressBarProperty.ParentElementName) as Layout)?.Add(progressbar);
                elements[elementName[progressBarProperty.ElementName]] = progressbar;
            }
        }
        #endregion
    }
}

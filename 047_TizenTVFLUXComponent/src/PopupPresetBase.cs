using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PopupPresetBase 기본 Popup 클래스
    /// </summary>
    public class PopupPresetBase : PresetBase
    {
        /// <summary>
        /// List of ButtonBasicText.
        /// </summary>
        public List<ButtonBasicText> ButtonList { get; set; } = new List<ButtonBasicText>();

        /// <summary>
        /// Constructor
        /// </summary>
        public PopupPresetBase()
        {
            // Initialize builds the shared tree "1", "1-1" and "1-2" before any derived
            // constructor runs, so subclasses can find elements["1"].
            this.Initialize();
        } // end PopupPresetBase()

        /// <summary>
        /// This method is used to create button in Preset Tree view
        /// </summary>
        /// <param name="index">Button Index</param>
        public virtual void CreateButton(int index)
        {

        } // end CreateButton()

        /// <summary>
        /// This method is used to create button in Preset Tree view
        /// </summary>
        internal virtual void CreateButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {

        } // end CreateButton()

        /// <summary>
        /// This method is used to destroy button in Preset Tree view
        /// </summary>
        internal virtual void DestroyButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {

        } // end DestroyButton()

        /// <summary>
        /// This method is used to destroy button in Preset Tree view
        /// </summary>
        /// <param name="index">Button Index</param>
        internal virtual void DestroyButton(int index)
        {

        } // end DestroyButton()

        // C_ButtonBasicText_02
        internal ButtonBasicText CreateButtonBasicText(string name)
        {
            ButtonBasicText iconButtonText = new ButtonBasicText(Constant.C_ButtonBasicText_02)
            {
                Name = name
            };

            TextBox iconTextButtonLabel = iconButtonText.GetElement(Constant.Label) as TextBox;
            // The label is looked up by name and may be missing; in that case the button keeps its
            // default label settings.
            if (iconTextButtonLabel != null)
            {
                iconTextButtonLabel.IsTextEnlarge = false;
            }

            elements[name] = iconButtonText;
            return iconButtonText;
        }

        private void Initialize()
        {
            //Root Layout
            ElementName[Constant.RootLayout] = "1";
            Layout rootLayout = CreateLayout("1", LayoutTypes.Frame);
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            //BackgroundImage
            ElementName[Constant.BackgroundImage] = "1-1";
            ImageBox backgroundBasicBottomImage = CreateImageBox("1-1");
            // The file name ends in ".9.png", so the image is a nine-patch that stretches without
            // distorting its corners as the popup resizes.
            backgroundBasicBottomImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_popup_bg.9.png");
            // Synchronous loading makes the background appear together with the popup and not one
            // frame later.
            backgroundBasicBottomImage.SynchronousLoading = true;

            //FlexV
            ElementName[Constant.FlexV] = "1-2";
            Layout flexV = CreateLayout("1-2", LayoutTypes.FlexV);

            // Padding is left 6, right 6, top 5 and bottom 7. With the right preset's root width
            // of 121, this leaves 121 - 12 = 109 for content, which matches the 109-wide title and
            // message.
            Padding flexVPadding = new Padding()
            {
                Left = 6,
                Right = 6,
                Top = 5,
                Bottom = 7
            };
            flexV.LayoutParam.Padding = flexVPadding;
            flexV.LayoutParam.ItemGap = 3;
            flexV.LayoutParam.Align = Aligns.Center;
            flexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
        } // end Initialize()

        internal override void Destroy()
        {
            // ButtonList is set to null after it is cleared, so a second Destroy call skips this
            // block.
            if (ButtonList != null)
            {
                ButtonList.Clear();
                ButtonList = null;
            }

            base.Destroy();
        }
    } // end class PopupPresetBase
} // end namespace

/*
 * Bottom-button popup preset. The PopupPresetBase constructor runs first and builds the root "1",
 * the background "1-1" and the padded column "1-2". This constructor then fills the column through
 * PPopupCommonUtility with a title "1-2-1", a message "1-2-2" and a button row "1-2-4". Initialize
 * adds the custom area "1-2-3". Buttons are created and destroyed by index under the name
 * "1-2-4-n", with the logical key "Buttonn" in ElementName.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PPopupBasicBottom01 Preset
    /// </summary>
    public class PPopupBasicBottom01 : PopupPresetBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PPopupBasicBottom01()
        {
            // This call must come before Initialize, because Initialize then sets the background's
            // minimum and maximum width to a fixed 121, replacing the 0 and 240 set by the
            // utility.
            PPopupCommonUtility.PopupBasicBottomInitialize(elements, ElementName);
            Initialize();
        }

        public override void CreateButton(int index)
        {
            ButtonBasicText button = PPopupCommonUtility.CreatePopupBasicBottomButtonByIndex(elements, ElementName, index);
        } // end CreateButton()

        /// <summary>
        /// Builds the same button as the public overload, but into the dictionaries passed in
        /// rather than this preset's own.
        /// </summary>
        internal override void CreateButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            ButtonBasicText button = PPopupCommonUtility.CreatePopupBasicBottomButtonByIndex(elements, ElementName, index);
        } // end CreateButton()

        internal override void DestroyButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            string buttonIndexName = "Button" + index.ToString();

            // The "Button{index}" key is the guard; once it exists, elements must hold
            // "1-2-4-{index}" because the dictionary indexer throws when the name is absent. For
            // index 2 this removes "Button2", then disposes and removes "1-2-4-2". An entry that
            // is not a ButtonBasicText is removed without Dispose.
            if (ElementName.ContainsKey(buttonIndexName))
            {
                ElementName.Remove(buttonIndexName);

                string buttonName = "1-2-4-" + index.ToString();
                ButtonBasicText button = elements[buttonName] as ButtonBasicText;
                if (button != null)
                {
                    button.Dispose();
                }
                elements.Remove(buttonName);
            }
        } // end DestroyButton()

        // **************************************************
        // Private Methods
        // **************************************************

        private void Initialize()
        {
            Layout backgorundImage = elements["1"] as Layout;

            if (backgorundImage != null)
            {
                backgorundImage.UnitSize = new UnitSize(121, 88);
                backgorundImage.MinimumUnitSize = new UnitSize(121, 55);
                backgorundImage.MaximumUnitSize = new UnitSize(121, 101);
            }

            ElementName[Constant.Custom] = "1-2-3";
            Layout customLayout = CreateLayout("1-2-3", LayoutTypes.FlexV);
            if (customLayout)
            {
                customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                // Gives caller content a reserved height of 30 units, with the width following the
                // 109-unit column.
                customLayout.UnitSizeHeight = 30;
                customLayout.ThemeBackgroundColorChip = Constant.CC_BG210;
            }
        } // end Initialize()
    } // end class PPopupBasicBottom01
} // end namespace

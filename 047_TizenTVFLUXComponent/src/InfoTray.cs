using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Represents a image tray that can has multiple images.
    /// InfoTray component is a arrayed component which can express information or events through an image 
    /// by composition of the Image View and determine if the slot is empty or not detemine the visibility of the image element.
    /// </summary>
    public class InfoTray : Component
    {
        private const int maxImageNum = 4;

        private ImageBox[] imageBoxArry = new ImageBox[maxImageNum];

        private List<string> imageResourceUrlList = new List<string>();

        /// <summary>
        /// Initializes a new instance of the InfoTray class.
        /// InfoTray component is a arrayed component which can express information or events through an image by composition of the Image View and determine if the slot is empty or not detemine the visibility of the image element. 
        /// </summary>
        /// <param name="preset">Initialize a preset style to InfoTray. If not initialized, the default style C_InfoTray_01 will be used.</param>
        public InfoTray(string preset = "C_InfoTray_01") : base(preset)
        {
            Initialize();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Owned image boxes and the list are released only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                imageResourceUrlList?.Clear();
                imageResourceUrlList = null;

                DestroyUtility.DestroyViewArray(ref imageBoxArry);
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Gets or sets the list of any contents described by their source link. 
        /// </summary>
        public List<string> ResourceUrlList
        {
            get { return imageResourceUrlList; }
            set
            {
                // The list is stored by reference; later edits to it are not shown until the
                // property is set again.
                imageResourceUrlList = value;
                UpdateImageList();
            }
        }

        internal override void PreUpdateLayout()
        {
            // With no images the unit size is left as it was rather than recomputed from the root
            // layout.
            if (imageResourceUrlList != null && imageResourceUrlList.Count > 0)
            {
                if (GetElement("RootLayout") is Layout layout)
                {
                    layout.UpdateLayout();
                    UnitSize = new UnitSize(layout.UnitSizeWidth, layout.UnitSizeHeight);
                }
            }
        }

        private void Initialize()
        {
        }

        private void UpdateImageList()
        {
            // A null list counts as empty, so every existing slot is hidden rather than throwing.
            int arrayCount = imageResourceUrlList == null ? 0 : imageResourceUrlList.Count;
            for (int i = 0; i < maxImageNum; i++)
            {
                // Entries beyond the fourth are ignored; slots past the list length are hidden,
                // not destroyed, so they can be reused later.
                if (i < arrayCount)
                {
                    int imageSlot = i + 1;

                    // Image boxes are created lazily on first use and kept, so resetting the list
                    // only changes sources and visibility.
                    if (imageBoxArry[i] == null)
                    {
                        Log.Info("TV.FLUX.Component", "imageResourceUrlList.Count:Image" + i);

                        string elementName = "1-" + imageSlot;
                        imageBoxArry[i] = new ImageBox()
                        {
                            Name = elementName,
                            ScaleType = ImageBox.ScaleTypes.Fit,
                            UnitSize = new UnitSize(4, 4)
                        };
                        imageBoxArry[i].LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                        imageBoxArry[i].LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

                        imageBoxArry[i].ThemeBackgroundColorChip = "CC_Basic200";
                        AddToParent(imageBoxArry[i]);
                        // The slot is registered under both "Image" + n and the element name "1-"
                        // + n; for i = 0 both keys use slot 1, giving "Image1" and "1-1".
                        base.elementName["Image" + imageSlot] = elementName;
                        elements["1-" + imageSlot] = imageBoxArry[i];
                    }

                    imageBoxArry[i].ResourceUrl = imageResourceUrlList[i];
                    imageBoxArry[i].Show();
                }
                else
                {
                    imageBoxArry[i]?.Hide();
                }
            }

            // Relayout runs after every change, including when all slots were hidden.
            UpdateLayout();
        }
    }
}

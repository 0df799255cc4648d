using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// @class SAFToastPopup
    /// @brief SAFToastPopup
    /// @details SAFToastPopup Class
    /// </summary>
    public class SAFToastPopup : Control
    {
        /// <summary>
        /// @brief The ToastPopup attribute
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// @brief The class Attributes constructor.
            /// </summary>
            public Attributes()
            {
            }

            /// <summary>
            /// @brief The class Attributes constructor.
            /// </summary>
            /// <param name="attrs"> class instance.</param>
            public Attributes(Attributes attrs) : base(attrs)
            {
                // With null attrs only the base class copies anything, so the background, text and
                // margins keep their defaults.
                if (attrs == null)
                    return;

                if (attrs.BackgroundAttrs != null)
                {
                    // Clones, so that changes to the copy do not affect the shared source
                    // attributes.
                    BackgroundAttrs = attrs.BackgroundAttrs.Clone() as ImageAttributes;
                }
                if (attrs.TextAttrs != null)
                {
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
                LeftMargin = attrs.LeftMargin;
                RightMargin = attrs.RightMargin;
            }

            /// <summary>
            /// Instance for the ToastPopup's background Attributes.
            /// </summary>
            public ImageAttributes BackgroundAttrs = null;

            /// <summary>
            /// Instance for the text content's Attributes.
            /// </summary>
            public TextAttributes TextAttrs = null;

            /// <summary>
            /// The left margin.
            /// </summary>
            public float LeftMargin;

            /// <summary>
            /// The right margin.
            /// </summary>
            public float RightMargin;

            /// <summary>
            /// The clone function of the ToastPopup
            /// </summary>
            /// <returns> call clone of the Attributes </returns>
            public override Control.Attributes Clone()
            {
                // Gives back a deep copy of the background and text attributes; the margins are
                // copied by value.
                return new Attributes(this);
            }
        }

        /// <summary>
        /// Instance for the text content of the Toastpopup.
        /// </summary>
        TextLabel textContent = null;

        ImageView backgroundImage = null;

        Loading loading = null;

        /// <summary>
        /// Initializes Toastpopup instance with attribute.
        /// </summary>
        /// <param name="attrs"> Attributes for Toastpopup </param>
        public SAFToastPopup(Attributes attrs = null) : base(attrs)
        {
            SAFLogger.Log("SAF.ToastPopup Initalize ToastPopup by Attributes! ");
            Initialize();
        }

        public SAFToastPopup(string style) : base(style)       
        {
            SAFLogger.Log("SAF.ToastPopup Initalize ToastPopup by style! ");
            // This assignment is to a member of Control, since this class declares no style field
            // of its own.
            this.style = style;
            Initialize();
        }

        private static SAFToastPopup CreateInstance()
        {
            return new SAFToastPopup();
        }

        /// <summary>
        /// The text value.
        /// </summary>
        public string Text
        {
            get
            {
                return textContent.Text;
            }
            set
            {
                SAFLogger.Log("SAF.ToastPopup Text string is called! ");
                textContent.Text = value;
            }
        }

        public void ShowWithLoading()
        {
            // The popup is shown first so the animation starts on a visible popup; hiding stops
            // the animation before the popup goes away.
            Show();
            loading.Play();
        }

        public void HideWithLoading()
        {
            loading.Stop();
            Hide();
        }

        /// <summary>
        /// Fades opacity from 1 to 0.5 and scale from 1 to 0.95, both over 200; isAutoDestroy is
        /// passed through to HideWithAnimation.
        /// </summary>
        public void destroy(bool isAutoDestroy = false)
        {
            SAFLogger.Log("Destory the ToastPopup func in~");
            HideWithAnimation("Basic", 0, 200, 1f, 0.5f, "Out", 0, 200, 1f, 0.95f, isAutoDestroy);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SAFLogger.Log("SAFToastPopup dispose function in");
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
            }

            //Release your own unmanaged resources here.
            //You should not access any managed member here except static instance.
            //because the execution order of Finalizes is non-deterministic.

            base.Dispose(type);
            SAFLogger.Log("SAFToastPopup dispose function out");
        }

        void Initialize()
        {
            CreateBackgroundImage();
            CreateTextContent();
            CreateLoading();
        }
        
        void CreateBackgroundImage()
        {
            backgroundImage = new ImageView();
            backgroundImage.Name = "MyBackgroundImageView";
            backgroundImage.ParentOrigin = ParentOrigin.Center;
            backgroundImage.PositionUsesAnchorPoint = true;
            backgroundImage.ResourceUrl = "/usr/share/resources/image/component/c_popupbasic/c_popup_bg_9patch.png";
            Add(backgroundImage);

        }

        void CreateTextContent()
        {
            textContent = new TextLabel();
            textContent.ParentOrigin = ParentOrigin.TopLeft;
            textContent.AnchorPoint = AnchorPoint.TopLeft;
            textContent.PositionUsesAnchorPoint = true;
            textContent.MultiLine = false;
            // At this point Text reads textContent.Text, so this writes the new label's own text
            // back to it.
            textContent.Text = Text;
            textContent.TextColor = Tizen.TV.NUI.Utility.Hex2Color(0x262626, 1f);
            textContent.FontFamily = "QuavilorOneUI_400";
            textContent.PointSize = 30f;
            // SizeWidth is read at construction, so the text width does not follow later resizes.
            // For example, a popup width of 600 gives 600 - 76 = 524.
            textContent.Size = new Size(SizeWidth - 20 * 2 - 36, 84);
            // 76 is twice the 20 padding plus the 36 loading icon, which places the text just past
            // the icon.
            textContent.Position = new Position(20 * 2 + 36, 0);
            textContent.HorizontalAlignment = HorizontalAlignment.Begin;
            textContent.VerticalAlignment = VerticalAlignment.Center;
            Add(textContent);
        }

        void CreateLoading()
        {
            loading = new Loading("C_Loading_WhiteXsmall");
            loading.ParentOrigin = ParentOrigin.TopLeft;
            loading.AnchorPoint = AnchorPoint.TopLeft;
            loading.PositionUsesAnchorPoint = true;
            // Top-left at 20, 24 with size 36, so within the 84-tall text row the icon's centre
            // sits at y 42.
            loading.Position = new Position(20, 24);
            loading.Size = new Size(36, 36);
            Add(loading);
        }
    }
}

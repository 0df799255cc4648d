/*
 * Builds a notification banner as a horizontal row of two vertical columns: a fixed-width icon
 * column holding the notification's icon, and a content column filled by a BannerContent. The
 * constructor builds the whole banner from one NotificationInfo, and Dispose releases the icon,
 * content and both columns before the base layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Com.Quavilor.TV.NotificationApp.Models;
namespace Com.Quavilor.TV.NotificationApp.UI
{
    public class BannerGUI : Layout
    {
        private Layout iconAreaLayout;
        private Layout contentAreaLayout;
        public BannerIcon icon;
        public BannerContent content;

        protected override void Dispose(DisposeTypes type)
        {
            this.icon?.UnparentAndDispose();
            this.content?.Dispose();
            this.contentAreaLayout?.UnparentAndDispose();
            this.iconAreaLayout?.UnparentAndDispose();

            this.icon = null;
            this.content = null;
            this.contentAreaLayout = null;
            this.iconAreaLayout = null;
            base.Dispose(type);
        }

        /// <summary>
        /// Both size policies are ChildMatch, so the banner's size comes from its two columns, 25
        /// and 49 units wide.
        /// </summary>
        public BannerGUI(NotificationInfo notification) : base(LayoutTypes.FlexHorizontal)
        {
            LayoutParam.ItemGap = 0;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.ChildMatch;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.ChildMatch;

            //Prepares icon area widgets
            iconAreaLayout = new Layout(LayoutTypes.FlexVertical)
            {
                UnitSizeWidth = 25,
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.ChildMatch,
                    Padding = { Top = 4, Left = 5, Right = 6 },
                    ItemGap = 0 
                }
            };
            this.Add(iconAreaLayout);
            icon = new BannerIcon()
            {
                ResourceUrl = notification.IconPath
            };
            iconAreaLayout.Add(icon);

            //Prepares Content area widgets
            this.contentAreaLayout = new Layout(LayoutTypes.FlexVertical)
            {
                UnitSizeWidth = 49,
                LayoutParam =
                {
                    Padding = { Top = iconAreaLayout.LayoutParam.Padding.Top, Bottom = 2 },
                    ItemGap = 0,
                    HeightResizePolicy = ResizePolicyTypes.ChildMatch
                },
            };
            // BannerContent takes contentAreaLayout as its root, and Create adds the text, rich,
            // progress and button layouts chosen by the notification's BannerType.
            content = new BannerContent(contentAreaLayout);
            content.Create(notification);
            this.Add(contentAreaLayout);

            // Runs once both columns are added, so the banner is sized from their final content.
            this.UpdateLayout();
        }
    }
}

/*
 * Defines two source menu items, AnynetPlus and SetUpTV. Each constructor sets the item's ID and
 * menu type and calls Update to take its title from ResourceSource. Selecting an item calls
 * base.OnSelected and then launches an app through CompSourceCommon.LaunchApp.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public sealed class AnynetPlusMenuItem : SourceMenuItemBase
    {
        public AnynetPlusMenuItem() : base()
        {
            ID = "AnynetPlus";
            SourceMenuType = SourceMenuCreator.MenuItemType.AnynetPlus;
            Update();
        }

        public override void OnSelected()
        {
            base.OnSelected();

            Dictionary<string, string> bundle = new Dictionary<string, string>()
            {
                { "wnd", "homemenu" }
            };

            // Opens org.tizen.hdmicec with the window argument "homemenu".
            CompSourceCommon.LaunchApp("org.tizen.hdmicec", bundle, false);
        }

        public override void Update()
        {
            Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.AnynetPlus);
        }
    }

    public sealed class SetUpTVMenuItem : SourceMenuItemBase
    {
        /// <summary>
        /// Supplies the launch bundle for the wizard each time the item is selected.
        /// </summary>
        public DelegateGetPayloadForSetUpTVMenu Handler { get; set; }

        public SetUpTVMenuItem(DelegateGetPayloadForSetUpTVMenu handler) : base()
        {
            ID = "SetUpTV";
            this.Handler = handler;
            SourceMenuType = SourceMenuCreator.MenuItemType.SetUpTV;
            Update();
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // If Valsalin shows its popup, the selection ends without launching the wizard.
            if (Valsalin.ShowPopup())
            {
                return;
            }

            // The bundle is requested at selection time, so it reflects the state at that moment.
            Handler(out var bundle);
            CompSourceCommon.LaunchApp("org.tizen.wizard", bundle, false);
        }

        public override void Update()
        {
            Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.SetUpTV);
        }
    }
}

/*
 * Menu entry that, when selected, runs the base selection behavior and then calls the supplied
 * add-to-home delegate. Its title comes from the resource table and is set at construction and
 * refreshed by Update.
 */
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.BPI.MenuItem;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public sealed class AddToHomMenuItem : SourceMenuItemBase
    {
        public DelegateAddToHome Handler { get; set; }

        public AddToHomMenuItem(DelegateAddToHome handler) : base()
        {
            ID = "AddToHome";
            VoiceType = VoiceMenuType.AddToHome;
            Handler = handler;
            SourceMenuType = SourceMenuCreator.MenuItemType.AddToHome;
            // Sets Title right away so the item has its text before any later refresh.
            Update();
        }

        public override void OnSelected()
        {
            base.OnSelected();
            Handler();
        }

        public override void Update()
        {
            Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.AddToHome);
        }
    }
}

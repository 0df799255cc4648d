using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Builds the menu of a source tile from what the source allows (IMenuEnabler) and hands each
    /// entry its delegate (IMenuDelegator). Entries whose flag is in VisibleOffFlag are kept but hidden.
    /// </summary>
    public static class SourceMenuCreator
    {
        /// <summary>
        /// One bit an entry; the names are the keys of the change_source_menu_visibility command.
        /// </summary>
        [Flags]
        public enum MenuItemType
        {
            None = 0,
            AddToHome = 1 << 0,
            AnynetPlus = 1 << 1,
            Edit = 1 << 2,
            UniversalRemote = 1 << 3,
            ViewInformation = 1 << 4,
            SetUpTV = 1 << 5,
        }

        /// <summary>
        /// The entries that are hidden, set by CompSourceLayer's menu visibility command.
        /// </summary>
        public static MenuItemType VisibleOffFlag { get; set; } = MenuItemType.None;

        /// <summary>
        /// Returns currentMenu itself when the entries and their visibility are unchanged, else a new list.
        /// </summary>
        public static List<MenuItem> CreateSubMenuList(CompSourceBase source, List<MenuItem> currentMenu)
        {
            var types = new List<MenuItemType>();
            if (source.CheckMenuEnabler(MenuEnablerType.NotDuplicated)) types.Add(MenuItemType.AddToHome);
            if (source.CheckMenuEnabler(MenuEnablerType.Receiver)) types.Add(MenuItemType.AnynetPlus);
            if (source.CheckMenuEnabler(MenuEnablerType.Editable)) types.Add(MenuItemType.Edit);
            if (source.CheckMenuEnabler(MenuEnablerType.MbrAbility)) types.Add(MenuItemType.UniversalRemote);
            if (source.CheckMenuEnabler(MenuEnablerType.Usb)) types.Add(MenuItemType.ViewInformation);
            if (source.CheckMenuEnabler(MenuEnablerType.SetUpTVAvailable)) types.Add(MenuItemType.SetUpTV);

            if (currentMenu != null && currentMenu.Count == types.Count
                && currentMenu.Select((item, i) => item is SourceMenuItemBase entry && entry.SourceMenuType == types[i]
                    && entry.Visible == !VisibleOffFlag.HasFlag(types[i])).All(same => same))
            {
                return currentMenu;
            }

            var menu = new List<MenuItem>();
            foreach (var type in types)
            {
                SourceMenuItemBase item;
                switch (type)
                {
                    case MenuItemType.AddToHome: item = new AddToHomMenuItem(source.DelegateAddToHome); break;
                    case MenuItemType.AnynetPlus: item = new AnynetPlusMenuItem(); break;
                    case MenuItemType.Edit: item = new EditMenuItem(source, source.DelegateGetPayloadForEditMenu); break;
                    case MenuItemType.UniversalRemote: item = new UniversalRemotMenuItemMenuItem(); break;
                    case MenuItemType.ViewInformation: item = new ViewInformationMenuItem(source.DelegateGetDetailInformation); break;
                    default: item = new SetUpTVMenuItem(source.DelegateGetPayloadForSetUpTVMenu); break;
                }
                item.Visible = !VisibleOffFlag.HasFlag(type);
                menu.Add(item);
            }
            return menu;
        }
    }
}

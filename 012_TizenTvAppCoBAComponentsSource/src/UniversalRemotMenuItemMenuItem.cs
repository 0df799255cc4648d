/*
 * Defines the universal remote entry in the source menu, with its ID, menu type and title set at
 * construction. When selected, it stops if Valsalin.ShowPopup returns true. Otherwise it launches
 * the remote app with parameters naming this package.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public sealed class UniversalRemotMenuItemMenuItem : SourceMenuItemBase
    {
        public UniversalRemotMenuItemMenuItem()
        {
            ID = "UniversalRemote";
            SourceMenuType = SourceMenuCreator.MenuItemType.UniversalRemote;

            // Calling Update here fills Title from the menu resources as soon as the item is
            // created.
            Update();
        }
        /// <summary>
        /// call Universal Remote app
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();

            if (Valsalin.ShowPopup() == true)
            {
                return;
            }
            else
            {
                Dictionary<String, String> param = new Dictionary<string, string>();
                // Both parameters carry this app's package name.
                param.Add("called_app", DB.PACKAGE_NAME);
                param.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                CompSourceCommon.LaunchApp("org.tizen.mbr-app", param, false);
            }
        }

        public override void Update()
        {
            Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.UniversalRemote);
        }
    }
}

/*
 * Extends LinearView so that, when SelectOnFocusLost is set, losing focus runs the base focus-lost
 * handling with select state enabled; it also returns the divider view of one item.
 */
using Tizen.TV.NUI.Constants;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.GUIComponents;
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class FSLinearView : LinearView
    {
        internal bool SelectOnFocusLost { get; set; } = false;

        internal FSLinearView(LinearView.Attributes attr, string name = null) : base(attr, name)
        {
        }

        internal View GetItemDivider(int groupIndex, int itemIndex)
        {
            Item item = base.GetItem(groupIndex, itemIndex);
            return item?.divider;
        }

        protected override void OnFocusLost(object sourceObj, EventArgs args)
        {
            if (SelectOnFocusLost)
            {
                base.StateSelectEnable = true;
            }
            base.OnFocusLost(sourceObj, args);
            // StateSelectEnable is reset after the base handler whether or not the flag was set,
            // so it is true only during that call.
            base.StateSelectEnable = false;
        }
    }
}

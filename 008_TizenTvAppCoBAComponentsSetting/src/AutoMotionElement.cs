/*
 * Accelerator element for one auto motion mode. Its UI JSON comes from ResourceAutoMotion for the
 * given UI type and dim state, and its single AutoMotionMenuItem is enabled or disabled together
 * with the element through UpdateEnable.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class AutoMotionElement : SettingAcceleratorElementBase
    {
        ResourceAutoMotion.UIType uiType;

        private bool flagDim = false;
        public AutoMotionElement(Component parent, ResourceAutoMotion.UIType type, bool enable)
            : base(parent)
        {
            flagDim = false;
            FSLogger.Debug($"UIType: {type}, enable: {enable}");

            Menu = new List<MenuItem>() { new AutoMotionMenuItem(this, enable) };
            uiType = type;

            // The dim state is the inverse of enable, the same value given to the menu item.
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourceAutoMotion.Data(uiType, flagDim);
            FSLogger.Debug($"UIJson: {UIJson}");
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}

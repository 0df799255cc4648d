/*
 * Represents one visual state of the PIP tile. It owns a single PipMenuItem and builds its UI JSON
 * from a fixed UI type and a dim flag, where dim is the inverse of enabled.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.Settings;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PipElement : SettingAcceleratorElementBase
    {
        private ResourcePip.UIType uiType;
        /// <summary>
        /// Kept as the inverse of enable; a change only reaches the UI when Update rebuilds UIJson.
        /// </summary>
        private bool flagDim = false;

        public PipElement(Component parent, ResourcePip.UIType type, bool enable) : base(parent)
        {
            // Each element carries exactly one menu entry, the PIP setup item.
            Menu = new List<Tizen.TV.Service.CoBA.BPI.MenuItem>();
            Menu.Add(new PipMenuItem(this, enable));

            ChangeMenuVisibility();

            this.uiType = type;
            this.flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourcePip.Data(uiType, flagDim);
        }

        /// Update UI of the element, Update Menu Enable, Update flagDim
        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}

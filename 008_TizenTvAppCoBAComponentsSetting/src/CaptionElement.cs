/*
 * Represents one caption state, Off or On, as a setting element that holds a single
 * CaptionMenuItem and builds its UI JSON from that state and a dim flag.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class CaptionElement : SettingAcceleratorElementBase
    {
        private ResourceCaption.UIType uiType;
        private bool flagDim = false;

        public CaptionElement(Component parent, ResourceCaption.UIType type, bool enable) :
            base(parent)
        {
            Menu = new List<MenuItem>();
            Menu.Add(new CaptionMenuItem(this, enable));

            ChangeMenuVisibility();

            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            // The dim flag set by UpdateEnable only reaches UIJson on the next Update call.
            UIJson = ResourceCaption.Data(this.uiType, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            FSLogger.Debug($"enable: {enable}, flagDim: {flagDim}");
            flagDim = !enable;
        }
    }
}

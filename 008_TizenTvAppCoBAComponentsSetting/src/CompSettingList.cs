/*
 * Top-level list holding two fixed layer IDs, the settings layer and a partner settings layer.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingList : ComponentCache
    {
        public readonly string PARTNER_CLASS_ID = "s/partner.setting.layer";

        private string instanceId;

        public CompSettingList(string instanceId)
        {
            FSLogger.Debug("instanceId: " + instanceId);
            this.instanceId = instanceId;
        }

        /// <summary>
        /// Returns true with the same two IDs on every call, the settings layer first.
        /// </summary>
        public override bool GetItems(out string [] items)
        {
            items = new string[] { CompSettingLayer.CLASS_ID, PARTNER_CLASS_ID };
            return true;
        }
    }
}

/*
 * Turns one preview into a selectable tile. Run reads the preview's JSON from PreviewManager,
 * hides the tile when there is none, keeps the launch fields parsed from the JSON and hands the
 * raw JSON to CompDHCategoryTileElement. The element's Update reads the same JSON again and adds
 * extension.display_current with the current Unix seconds. Selecting the tile launches a common
 * preview with the stored app ID and play URL.
 */
using System;
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components;
using Tizen.Tv.App.CoBA.Components.DHCategory;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public class CompDHCategoryTile : Component
    {
        public static readonly string CLASS_ID = "d/dhcategory.layer.tile";

        CompDHCategoryTileElement element = null;
        DHCategoryTileLaunchData launchData = null;

        public CompDHCategoryTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompDHCategoryTile:" + instanceId))
            {
                // The element gets no JSON here; Run supplies it and sets CurrentElement.
                element = new CompDHCategoryTileElement(this);
                Elements = new Element[] { element };
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryTile(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug($"Run : {InstanceID} / {syncCount}");

            try
            {
                string data = PreviewManager.GetInstance().Data(InstanceID);
                if (string.IsNullOrEmpty(data))
                {
                    // Returning inside the try also skips base.Run for a tile without data.
                    Visible = false;
                    return;
                }

                FSLogger.Debug("  DATA:" + data);
                // A parse failure leaves launchData null, and OnSelected then only logs.
                launchData = LaunchData(data);

                element.UIJson = data;
                CurrentElement = element;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            base.Run(syncCount);
        }

        public override void OnSelected(Element element)
        {
            // base.OnSelected runs first; the launch happens only if Run parsed launch data.
            FSLogger.Debug("OnSelected " + element.Parent.ID);

            base.OnSelected(element);

            // action
            if(launchData == null)
            {
                FSLogger.Error("LaunchData is null");
                return;
            }
            FSLogger.Debug("Extra App Id: " + launchData.extra_app_id);
            AppLauncher.LaunchCommonPreview(launchData.extra_app_id, launchData.action_play_url);
        }

        /// <summary>
        /// Returns null for null input or for JSON that Newtonsoft rejects with a JsonException;
        /// other exception types pass through to Run's catch.
        /// </summary>
        DHCategoryTileLaunchData LaunchData(string data)
        {
            if (data == null)
                return null;

            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<DHCategoryTileLaunchData>(data);
            }
            catch (JsonException e)
            {
                FSLogger.Error(" Json could not be deserialized: " + data);
                FSLogger.Exception(e);
            }
            return null;
        }
    }

    internal class CompDHCategoryTileElement : Element
    {
        public CompDHCategoryTileElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            try
            {
                var previewData = PreviewManager.GetInstance().Data(Parent.InstanceID);
                if (string.IsNullOrEmpty(previewData))
                {
                    FSLogger.Error("PreviewManager Data for " + Parent.InstanceID + " is null");
                    return;
                }

                var data = Newtonsoft.Json.Linq.JObject.Parse(previewData);
                // Requires an extension object in the preview; if it is missing, indexing null
                // throws, the catch logs it and UIJson keeps its previous value.
                data["extension"]["display_current"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                UIJson = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                FSLogger.Debug("UIJson:" + UIJson);
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Property names match the JSON keys read from the preview data.
    /// </summary>
    internal class DHCategoryTileLaunchData
    {
        public string action_play_url { get; set; }
        public string action_type { get; set; }
        public string extra_app_id { get; set; }
    }

}

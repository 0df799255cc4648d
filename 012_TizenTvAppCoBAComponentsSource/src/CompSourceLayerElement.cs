/*
 * Produces the UI JSON for the source preview layer element. Update takes the layer JSON from
 * ResourceSource. If the parent instance supports the multiscreen layer feature, Update blanks the
 * title and adds a group_gap of 2.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
	class CompSourceLayerElement : Element
	{
		private bool IsSupportMSLayer { get; set; } = false;

		public CompSourceLayerElement(Entity parent) : base(parent, null)
		{
			IsSupportMSLayer = CompSourceCommon.HasSupportFeature(parent.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
		}

		public override void Update()
		{
			UIJson = ResourceSource.SourcePreviewLayer();
			UpdateMSLayer();
		}

		protected void UpdateMSLayer()
		{
			if (Parent != null && IsSupportMSLayer)
			{
				try
				{
					JObject o = JObject.Parse(UIJson);

					o["title"] = string.Empty;
					// Add throws if group_gap already exists. The catch then leaves UIJson
					// unmodified.
					o.Add("group_gap", 2);
					UIJson = o.ToString();
					FSLogger.Error("[MVP] [" + Parent.ID + "]:[" + UIJson + "]");
				}
				catch (Exception e)
				{
					FSLogger.Error("parse error - " + e.Message);
				}
			}
		}

	}
}

/*
 * Defines the simplest view plugin, with class id "Simple". Create paints the root view black and
 * shows one red label whose text is the instance id. It reads nothing from the JSON beyond what
 * the base class stores. Destroy removes and disposes the label before the base class disposes the
 * root view.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.VIV
{
    class VIVSimple : ViewPlugin
    {
        public static readonly string CLASS_ID = "Simple";
        public VIVSimple(ViewPlugin parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug();
        }

        private TextLabel title;

        public static ViewPlugin Alloc(ViewPlugin parent, string instanceId)
        {
            FSLogger.Debug("VIVSimple Alloc : " + instanceId);
            return new VIVSimple(parent, instanceId);
        }

        public override void Create(View myView, JObject json)
        {
            FSLogger.Debug("VIVSimple Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, json);

            MyView.BackgroundColor = Color.Black;
            title = new TextLabel();
            title.Size2D = new Size2D(200, 60);
            title.Position = new Position(10, 10, 0);
            title.TextColor = Color.Red;
            title.FontFamily = "QuavilorOneUI_400";
            title.PointSize = 35.0f;
            title.HorizontalAlignment = HorizontalAlignment.Begin;
            title.VerticalAlignment = VerticalAlignment.Center;
            // The label shows the instance id, not JSON content, so each instance is identifiable
            // on screen.
            title.Text = InstanceID;
            MyView.Add(title);
        }

        public override void Destroy()
        {

            FSLogger.Debug("VIVSimple Destroy : " + ClassID + " - " + InstanceID);
            // The label must leave MyView while MyView still exists, because base.Destroy disposes
            // MyView and clears it.
            title.Hide();
            MyView.Remove(title);
            title.Dispose();
            title = null;
            base.Destroy();
        }

        /// <summary>
        /// The base Update is empty, so the label set in Create never changes.
        /// </summary>
        public override void Update(JObject obj)
        {
            FSLogger.Debug("VIVSimple Update : " + ClassID + " - " + InstanceID);
            base.Update(obj);
        }
    }
}

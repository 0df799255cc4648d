/*
 * Defines a view plugin with class id "VIVImage". On Create it reads a title and an image file
 * path from the JSON, then lays out a blue label above a 200×200 image on a white background.
 * Alloc is the factory that builds instances. Destroy releases both children before the base class
 * disposes the root view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.VIV
{
    class VIVImage : ViewPlugin
    {
        public static readonly string CLASS_ID = "VIVImage";

        public VIVImage(ViewPlugin parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug();
        }

        private TextLabel title;
        private ImageView image;

        public static ViewPlugin Alloc(ViewPlugin parent, string instanceId)
        {
            FSLogger.Debug("VIVImage Alloc : " + instanceId);
            return new VIVImage(parent, instanceId);
        }

        public override void Create(View myView, JObject json)
        {
            FSLogger.Debug("VIVImage Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, json);

            // Each cast yields null when its key is absent, and a null image path then fails the
            // File.Exists check below.
            String titleText = (String)json["title"];
            FSLogger.Debug("title: " + titleText);

            String imagePath = (String)json["image"];
            FSLogger.Debug("image: " + imagePath);

            MyView.BackgroundColor = Color.White;

            title = new TextLabel();
            title.Size2D = new Size2D(400, 60);
            title.Position = new Position(10, 10, 0);
            title.TextColor = Color.Blue;
            title.FontFamily = "QuavilorOneUI_400";
            title.PointSize = 35.0f;
            title.HorizontalAlignment = HorizontalAlignment.Begin;
            title.VerticalAlignment = VerticalAlignment.Center;
            title.Text = titleText;
            MyView.Add(title);

            // The check runs after the title is attached, so on a missing file the label stays in
            // MyView while image remains null.
            if (!File.Exists(imagePath))
            {
                throw new Exception("image not found : " + imagePath);
            }
            
            this.image = new ImageView(imagePath);
            this.image.Size2D = new Size2D(200, 200);
            // y=70 places the image just under the 60-pixel-high title that starts at y=10.
            this.image.Position = new Position(10, 70, 0);
            this.image.RaiseToTop();
            MyView.Add(this.image);

        }

        public override void Destroy()
        {

            FSLogger.Debug("VIVImage Destroy " + ClassID + " - " + InstanceID);

            // Children are removed from MyView and disposed first, because base.Destroy disposes
            // MyView itself and sets it to null.
            title.Hide();
            MyView.Remove(title);
            title.Dispose();
            title = null;

            image.Hide();
            MyView.Remove(image);
            image.Dispose();
            image = null;

            base.Destroy();
        }

        public override void Update(JObject obj)
        {
            FSLogger.Debug("VIVImage Update " + ClassID + " - " + InstanceID);
            base.Update(obj);
        }
    }
}

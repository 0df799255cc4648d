/*
 * A view plugin with class id "AdBannerView" that shows one banner image in a tile with a fixed
 * unfocused size of 229 by 52 units. Create sets NoScale, adds a horizontal layout holding an
 * ImageBox that fills it, and calls UpdateView. Update calls UpdateView again, which parses the
 * element's UIJson, resolves the focused icon to a local path through the ResourceManager, and
 * sets it as the image only when it differs. Destroy unparents and disposes the image, then its
 * layout, then runs the base destroy.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPAdBannerView : ViewPluginBase
    {
        public static readonly string CLASS_ID = "AdBannerView";
        public static readonly string DOXYGEN
            = "This ViewPlugin is used to display Content Image in Contents Browser.";

        /// <summary>
        /// Fetched once in the constructor; UpdateView uses it to resolve icon paths.
        /// </summary>
        protected ResourceManager rmInstance = null;
        private Layout backgroundLayout = null;
        protected ImageBox mainImage = null;

        /// <summary>
        /// Used as the layout size, as the view size in UpdateView and as the result of
        /// FluxUnfocusedSize, so changing it keeps all three in step.
        /// </summary>
        protected UnitSize unfocusedSize = new UnitSize(229, 52);

        public VPAdBannerView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
            rmInstance = ResourceManager.GetInstance();
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPAdBannerView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            using (CheckTime check = new CheckTime("Create ADBannerView"))
            {
                NoScale = true;
                backgroundLayout = new Layout(LayoutTypes.LinearHorizontal)
                {
                    Name = "backgroundLayout",
                    UnitSize = unfocusedSize,
                };

                myView.Add(backgroundLayout);

                check.Check();

                mainImage = new ImageBox()
                {
                    Name = "mainImage",
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    }
                };

                // The image is added to the layout before UpdateView runs, because UpdateView
                // dereferences mainImage.
                backgroundLayout.Add(mainImage);
                backgroundLayout.UpdateLayout();

                UpdateView(entity);
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // Each child is removed before its parent layout, and each field is set to null so a
            // second Destroy skips the disposal.
            if (mainImage != null)
            {
                mainImage.Unparent();
                mainImage.Dispose();
                mainImage = null;
            }

            if (backgroundLayout != null)
            {
                backgroundLayout.Unparent();
                backgroundLayout.Dispose();
                backgroundLayout = null;
            }

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");

            base.OnUnfocused(selected, notifyEvent);
        }

        public void UpdateView(Entity entity)
        {
            using (CheckTime check = new CheckTime("BindData ADBannerView"))
            {
                JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
                // Only the focused icon's path is kept; the unfocused output is discarded, and
                // keys missing from the JSON are passed on as null.
                rmInstance.GetLocalPath(entity, uiJson["focused_icon"]?.ToString(), uiJson["unfocused_icon"]?.ToString(), out string srcF, out string _);
                SizeManager.GetInstance().GetImageSize(srcF, out int w, out int h);
                MyFluxView.UnitSize = unfocusedSize;
                // Comparing first avoids reloading and relaying out the same image when an update
                // carries an unchanged icon.
                if (mainImage.ResourceUrl != srcF)
                {
                    mainImage.ResourceUrl = srcF;
                    mainImage.UpdateLayout();
                }
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Returns the same fixed size that Create and UpdateView apply.
        /// </summary>
        public override UnitSize FluxUnfocusedSize()
        {
            return unfocusedSize;
        }

        public override Tizen.NUI.Size2D FocusedSize()
        {
            return base.FocusedSize();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

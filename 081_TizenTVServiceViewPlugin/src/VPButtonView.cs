/*
 * Shows a single 9x9-unit icon button tile in a content browser. The constructor caches the
 * ResourceManager instance. Create builds the button, adds it to the view and calls UpdateView,
 * which Update also calls for each new entity. UpdateView parses the element's UI JSON for icon
 * names, resolves them to local paths, and applies the focused path to the button. Destroy
 * unparents and disposes the button directly before running the base teardown.
 */
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPButtonView : ViewPluginBase
    {
        public static readonly string CLASS_ID = "ButtonPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Button in Contents Browser Bottom.";

        protected ResourceManager rmInstance = null;

        protected ButtonBasicIcon button = null;
        /// <summary>
        /// Matches the button's 9x9 size and is applied to the host view on every UpdateView.
        /// </summary>
        protected UnitSize unfocusedSize = new UnitSize(9, 9);

        public VPButtonView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
            rmInstance = ResourceManager.GetInstance();
        }

        new public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPButtonView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID); 
            base.Create(myView, entity);

            using (CheckTime ct = new CheckTime("Create ButtonPreview"))
            {
                ct.Check();
                NoScale = true;

                button = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                button.Name = "Button";
                button.UnitSize = new UnitSize(9, 9);
                button.Focusable = true;
                myView.Add(button);

                // This needs the button created above, because UpdateView writes its icon.
                UpdateView(entity);
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // The null check means a Destroy without a prior Create, or a repeated Destroy, skips
            // the disposal step.
            if (button != null)
            {
                button.Unparent();
                button.Dispose();
                button = null;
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
            using (CheckTime ct = new CheckTime("BindData ButtonPreview"))
            {
                // UIJson must hold a JSON object. Missing icon keys pass null to GetLocalPath
                // instead of throwing.
                JObject jObject = JObject.Parse(entity?.CurrentElement?.UIJson);

                string focusedPath;
                string unfocusedPath;

                // Both paths are resolved, but only focusedPath is applied to the button.
                rmInstance.GetLocalPath(entity, jObject["focused_icon"]?.ToString(), jObject["unfocused_icon"]?.ToString(), out focusedPath, out unfocusedPath);

                MyFluxView.UnitSize = unfocusedSize;
                // The icon is reassigned and relaid out only when the resolved path differs, so
                // unchanged updates cost no layout pass.
                if (button.IconResourceURL != focusedPath)
                {
                    button.IconResourceURL = focusedPath;
                    button.UpdateLayout();
                }
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        public override UnitSize FluxUnfocusedSize()
        {
            return unfocusedSize;
        }

        /// <summary>
        /// Defers entirely to the base size. It does not use unfocusedSize.
        /// </summary>
        public override Size2D FocusedSize()
        {
            return base.FocusedSize();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

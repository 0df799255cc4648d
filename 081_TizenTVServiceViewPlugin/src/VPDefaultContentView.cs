/*
 * Lays a single-line text tile over the inherited main image and fills it with the "title" value
 * from the entity's UI JSON. Create builds and styles the tile, anchors it to the bottom center of
 * mainImage, and then binds the data through UpdateView. Update lets the base class refresh first
 * and then rebinds the same way. The tile is hidden while the view has focus and shown again when
 * focus leaves. Destroy queues disposal of the tile through the event manager before the base
 * teardown.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display default info in Contents Browser.
    /// </summary>
    internal class VPDefaultContentView : VPContentImageView
    {
        public static readonly string CLASS_ID = "DefaultContent";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Bookmark in Contents Browser.";
        private TextTileBase defaultText;

        public VPDefaultContentView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPDefaultContentView(parent, CLASS_ID, instanceId);
        }

        public override void Create(Tizen.TV.FLUX.FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + this.ClassID + " - " + this.InstanceID);
            // The base class is created first; the tile is then added onto its mainImage.
            base.Create(myView, entity);

            using(new CheckTime("Create DefaultContentView"))
            {
                defaultText = new TextTileSingleLine("C_TextTileSingleLine_01", false);
                defaultText.Name = "DefaultText";
                defaultText.UnitSizeHeight = 9;
                // The width follows the inherited preview width and is set again on every
                // UpdateView.
                defaultText.UnitSizeWidth = contentPreiveWidth;
                defaultText.CheckBoxVisibility = false;
                defaultText.Focusable = false;
                defaultText.ThemeBackgroundColorChip = "CC_Basic240";
                // A missing element, or one of another type, casts to null, and its styling is
                // skipped without error.
                TextBox mainText = defaultText.GetElement("MainText") as TextBox;
                if(mainText != null)
                {
                    mainText.PointSize = Constant.T24;
                    mainText.ThemeTextColorPreset = "CP_Info1100";
                }
                Layout mainTextLayout = defaultText.GetElement("MainTextLayout") as Layout;
                if(mainTextLayout != null)
                {
                    mainTextLayout.UnitSizeHeight = 5;
                }
                // These three settings together pin the tile to the bottom edge of the image,
                // centered horizontally.
                defaultText.ParentOrigin = ParentOrigin.BottomCenter;
                defaultText.PivotPoint = PivotPoint.BottomCenter;
                defaultText.PositionUsesPivotPoint = true;
                mainImage.Add(defaultText);
                defaultText.UpdateLayout();
                mainImage.UpdateLayout();
                // Raising the tile to the top keeps the text above the image's other children.
                defaultText.RaiseToTop();
            }
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            using(new CheckTime("BindData BookMarkContentView"))
            {
                // The null check covers an UpdateView that arrives when the tile has not been
                // built.
                if(defaultText != null)
                {
                    TextBox mainText = defaultText.GetElement("MainText") as TextBox;
                    if(mainText != null)
                    {
                        JObject jo = JObject.Parse(entity?.CurrentElement?.UIJson);
                        // If the JSON has no "title" key, the text is set to null.
                        mainText.Text = jo["title"]?.ToString();
                    }
                    defaultText.UnitSizeWidth = contentPreiveWidth;
                    defaultText.UpdateLayout();
                    defaultText.RaiseToTop();
                }
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + this.ClassID + " - " + this.InstanceID);
            FSEventManager.Send((FSEventManager.Object o) => {
                // The field is passed by ref, so the callee can reset it while it disposes the
                // tile inside the queued callback.
                VPTileView.DisposeAndErase(ref defaultText);
            });
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + this.ClassID + " - " + this.InstanceID);
            base.OnFocused(notifyEvent);
            // The null-conditional does nothing if the tile has not been built; the text shows
            // only while unfocused.
            defaultText?.Hide();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + this.ClassID + " - " + this.InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
            defaultText?.Show();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + this.ClassID + " - " + this.InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}

/*
 * A view plugin that shows one image tile with a caption and animates it on focus, selection, show
 * and hide. Create, from a JSON object or from an entity's UIJson, reads the "image" and "title"
 * fields, fills the plugin view with an ImageView and a bottom-centred TextLabel, and builds four
 * PhysicsAnimation objects. Show, Hide, the focus handlers, Update and Destroy use those fields
 * without null checks, so Create has to run first. Focus turns the background red and scales the
 * tile up, unfocus turns it white and scales it back, and selection plays a short shrink-and-grow
 * pulse. Left and Right move focus among child plugins by index.
 */
using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.NUI.PhysicsAnimation;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class ViewPluginImage : ViewPluginBase
    {
        public static readonly string CLASS_ID = "ViewPluginImage";
        public static readonly string DOXYGEN = "";
        /// <summary>
        /// Focused scale: x and y grow by 10 percent and z stays at 1.
        /// </summary>
        private static readonly Vector3 ScaleRate_FocusedIcon_1_1 = new Vector3(1.1f, 1.1f, 1f);
        /// <summary>
        /// Resting scale, used for unfocus and as the low point of the selection pulse.
        /// </summary>
        private static readonly Vector3 ScaleRate_UnfocusedIcon_1 = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Horizontal gap on each side of the title; the title is 2 × 20 = 40 narrower than its
        /// parent.
        /// </summary>
        private static readonly float textPadding = 20.0f;

        private TextLabel title;
        private ImageView image;

        /// <summary>
        /// Shared by Show and Hide, which clear and rebuild its keyframes on every call.
        /// </summary>
        private PhysicsAnimation opacityAni;
        private PhysicsAnimation unFocusedAni;
        private PhysicsAnimation focusedAni;
        private PhysicsAnimation selectedAni;

        public ViewPluginImage(ViewPluginBase parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("", ".ctor", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 29);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId, "Alloc", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 34);
            return new ViewPluginImage(parent, instanceId);
        }

        /// <summary>
        /// A missing "image" key gives null, and File.Exists returns false for null, so both a
        /// missing key and a missing file throw before any child is created. The image and title
        /// are added to MyView, not to the myView parameter.
        /// </summary>
        private void CreateViewPlugin(View myView, JObject json)
        {
            string titleText = json["title"]?.ToString();
            FSLogger.Debug("title: " + titleText, "CreateViewPlugin", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 41);

            string imagePath = json["image"]?.ToString();
            FSLogger.Debug("image: " + imagePath, "CreateViewPlugin", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 43);

            if (!File.Exists(imagePath))
            {
                throw new Exception("image not found : " + imagePath);
            }

            image = new ImageView(imagePath);
            image.PositionUsesPivotPoint = true;
            image.PivotPoint = PivotPoint.TopLeft;
            // Both resize policies set to fill make the image take the whole plugin view.
            image.WidthResizePolicy = ResizePolicyType.FillToParent;
            image.HeightResizePolicy = ResizePolicyType.FillToParent;
            MyView.Add(image);

            title = new TextLabel();
            // With SizeFixedOffsetFromParent the width is the parent width plus this offset: a
            // parent 400 wide gives a title 360 wide, 20 in from each side.
            title.SizeModeFactor = new Vector3(-textPadding * 2, 0, 0);
            title.WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;
            title.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
            // The pivot and parent origin are both bottom-centre, so the label sits on the bottom
            // edge and is centred horizontally.
            title.PivotPoint = Position.PivotPointBottomCenter;
            title.ParentOrigin = Position.ParentOriginBottomCenter;
            title.PositionUsesPivotPoint = true;
            title.PointSize = 32.0f;
            title.AutoScrollStopMode = AutoScrollStopMode.Immediate;
            title.FontFamily = "QuavilorOneUI_600";
            title.PixelSize = 32.0f;
            title.TextColor = Color.Cyan;
            title.Text = titleText;
            title.HorizontalAlignment = HorizontalAlignment.Center;
            MyView.Add(title);

            // Created with only an easing function; Show and Hide add the opacity keyframes later.
            opacityAni = new PhysicsAnimation();
            opacityAni.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);

            focusedAni = new PhysicsAnimation();
            // Keyframes are added once here and replayed on each focus change; scales to 1.1
            // between times 0 and 200.
            focusedAni.AnimateTo(MyView, "Scale", ScaleRate_FocusedIcon_1_1, 0, 200);

            unFocusedAni = new PhysicsAnimation();
            unFocusedAni.AnimateTo(MyView, "Scale", ScaleRate_UnfocusedIcon_1, 0, 200);

            // Pulse: back to 1.0 between 0 and 50, then up to 1.1 between 50 and 100, so the tile
            // ends at the focused scale.
            selectedAni = new PhysicsAnimation();
            selectedAni.AnimateTo(MyView, "Scale", ScaleRate_UnfocusedIcon_1, 0, 50);
            selectedAni.AnimateTo(MyView, "Scale", ScaleRate_FocusedIcon_1_1, 50, 100);
        }

        /// <summary>
        /// The base Create runs before CreateViewPlugin, which then adds children to MyView.
        /// </summary>
        public override void Create(View myView, JObject json)
        {
            FSLogger.Debug("Create: " + this.ClassID + " - " + this.InstanceID, "Create", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 86);
            base.Create(myView, json);
            CreateViewPlugin(myView, json);
        }

        /// <summary>
        /// Takes the layout from the entity's current element UIJson, which is parsed into a
        /// JObject before building.
        /// </summary>
        public override void Create(View myView, Entity entity)
        {
            FSLogger.Debug("Create using entity: " + this.ClassID + " - " + this.InstanceID, "Create", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 93);
            base.Create(myView, entity);
            var itemsJsonObj = JObject.Parse(entity?.CurrentElement?.UIJson);
            if (itemsJsonObj != null)
            {
                CreateViewPlugin(myView, itemsJsonObj);
            }
        }

        /// <summary>
        /// Hide starts a fade-out, then the title and image are detached and disposed. Each
        /// animation is cleared, disposed and nulled only if it exists, and the base Destroy runs
        /// last.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + this.ClassID + " - " + this.InstanceID, "Destroy", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 105);
            Hide();

            MyView.Remove(title);
            title.Dispose();
            title = null;
            MyView.Remove(image);
            image.Dispose();
            image = null;

            if (opacityAni != null)
            {
                opacityAni.Clear();
                opacityAni.Dispose();
                opacityAni = null;
            }

            if (focusedAni != null)
            {
                focusedAni.Clear();
                focusedAni.Dispose();
                focusedAni = null;
            }

            if (unFocusedAni != null)
            {
                unFocusedAni.Clear();
                unFocusedAni.Dispose();
                unFocusedAni = null;
            }

            if (selectedAni != null)
            {
                selectedAni.Clear();
                selectedAni.Dispose();
                selectedAni = null;
            }

            base.Destroy();
        }

        /// <summary>
        /// Stop and Clear drop any running fade and its keyframes, so a Hide right after a Show
        /// fades from the current opacity to 0 over 0 to 1000 instead of mixing both targets.
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("Hide " + this.ClassID + " - " + this.InstanceID + " ", "Hide", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 145);
            opacityAni.Stop();
            opacityAni.Clear();
            opacityAni.AnimateTo(MyView, "Opacity", 0.0f, 0, 1000);
            opacityAni.Play();
        }

        /// <summary>
        /// Same reset as Hide, but it fades to full opacity over a shorter span, 0 to 200.
        /// </summary>
        public override void Show()
        {
            FSLogger.Debug("Show " + this.ClassID + " - " + this.InstanceID, "Show", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 154);
            opacityAni.Stop();
            opacityAni.Clear();
            opacityAni.AnimateTo(MyView, "Opacity", 1.0f, 0, 200);
            opacityAni.Play();
        }

        /// <summary>
        /// The base handler runs first, then the background turns red. A running focus animation is
        /// stopped first so Play restarts the scale-up from its start.
        /// </summary>
        public override void OnFocused(bool notifyEvent)
        {
            FSLogger.Debug("OnFocused " + this.ClassID + " - " + this.InstanceID, "OnFocused", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 163);
            base.OnFocused(notifyEvent);
            MyView.BackgroundColor = Color.Red;
            {
                if (focusedAni.State == Animation.States.Playing)
                {
                    focusedAni.Stop();
                }

                focusedAni.Play();
            }
        }

        /// <summary>
        /// The base handler runs first; then the background turns white and the scale-down replays
        /// from its start, restarting it if it was still running.
        /// </summary>
        public override void OnUnfocused(bool selected, bool notifyEvent)
        {
            FSLogger.Debug("OnUnfocused " + this.ClassID + " - " + this.InstanceID + " ", "OnUnfocused", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 175);
            base.OnUnfocused(selected, notifyEvent);
            {
                MyView.BackgroundColor = Color.White;
                if (unFocusedAni.State == Animation.States.Playing)
                {
                    unFocusedAni.Stop();
                }

                unFocusedAni.Play();
            }
        }

        /// <summary>
        /// Replays the selection pulse, restarting it if a previous pulse is still playing.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Debug("OnSelected " + this.ClassID + " - " + this.InstanceID + " ", "OnSelected", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 188);
            {
                if (selectedAni.State == Animation.States.Playing)
                {
                    selectedAni.Stop();
                }

                selectedAni.Play();
            }
        }

        /// <summary>
        /// Both fields are applied unconditionally: a missing "image" or "title" key passes null to
        /// SetImage and to Text. Unlike creation, the image path here is not checked for existence.
        /// </summary>
        private void UpdateViewPluginObject(JObject updateObj)
        {
            string updateImagePath = updateObj["image"]?.ToString();
            FSLogger.Debug("updateImagePath: " + updateImagePath, "UpdateViewPluginObject", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 199);

            string updatetitle = updateObj["title"]?.ToString();
            FSLogger.Debug("UpdateTitleText: " + updatetitle, "UpdateViewPluginObject", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 202);

            image.SetImage(updateImagePath);
            title.Text = updatetitle;
        }

        /// <summary>
        /// After base.Update(obj) runs, the view is refreshed from the base class's Json property,
        /// not from obj itself.
        /// </summary>
        public override void Update(JObject obj)
        {
            FSLogger.Debug("Update " + this.ClassID + " - " + this.InstanceID, "Update", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 210);
            base.Update(obj);
            UpdateViewPluginObject(this.Json);
        }

        /// <summary>
        /// Refreshes from MyEntity's current element UIJson after the base update, not from the
        /// entity argument directly.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update using Entity " + this.ClassID + " - " + this.InstanceID, "Update", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 217);
            base.Update(entity);
            UpdateViewPluginObject(JObject.Parse(MyEntity?.CurrentElement?.UIJson));
        }

        /// <summary>
        /// Horizontal counterpart of container navigation: Right goes to focusIndex + 1 when such a
        /// child exists and Left goes to focusIndex - 1 when focusIndex &gt; 0. FocusedChild
        /// changes only when SetFocus returns non-null, and any other key returns null.
        /// </summary>
        protected override ViewPluginBase KeyHandlingforMoveFocus(KeyValue direction, int focusIndex)
        {
            ViewPluginBase ret = null;
            switch (direction)
            {
                case KeyValue.Right:
                    if (this.Child.Count - 1 > focusIndex)
                    {
                        ret = Child[focusIndex + 1].SetFocus();
                        if (ret != null)
                        {
                            FocusedChild = Child[focusIndex + 1];
                        }
                    }
                    break;
                case KeyValue.Left:
                    if (0 < focusIndex)
                    {
                        ret = Child[focusIndex - 1].SetFocus();
                        if (ret != null)
                        {
                            FocusedChild = Child[focusIndex - 1];
                        }
                    }
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Focuses the first child and records it as FocusedChild only when its SetFocus returns
        /// non-null; with no children it returns null.
        /// </summary>
        protected override ViewPluginBase SetDefalutFocus()
        {
            FSLogger.Debug("SetDefalutFocus: " + this.ClassID + " - " + this.InstanceID, "SetDefalutFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/ViewPluginImage.cs", 257);
            ViewPluginBase ret = null;
            if (this.Child.Count > 0)
            {
                ret = Child[0].SetFocus();
                if (ret != null)
                {
                    FocusedChild = Child[0];
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the DOXYGEN constant.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

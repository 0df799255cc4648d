/*
 * Implements a plugin that shows a title label on a colored view, built either from JSON passed in
 * or from an entity's UI JSON. Create builds the label and three scale animations. Update rewrites
 * the text and color from the same keys, and Destroy releases everything, so Create must run
 * before any focus callback or Update. Focus callbacks replay the matching scale animation. Left
 * and right keys move focus along the Child list. Alloc has the same shape as DelegateFork.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin
{
    class ViewPluginSimple : ViewPluginBase
    {
        /// <summary>
        /// Passed to the base constructor as the class id and repeated in every log line.
        /// </summary>
        public static readonly string CLASS_ID = "ViewPluginSimple";
        public static readonly string DOXYGEN = "";
        private TextLabel title;
        private PhysicsAnimation unFocusedAni;
        private PhysicsAnimation focusedAni;
        private PhysicsAnimation selectedAni;
        /// <summary>
        /// The focused scale enlarges x and y by ten percent and leaves z unchanged; the unfocused
        /// one restores the natural size.
        /// </summary>
        static readonly Vector3 ScaleRate_FocusedIcon_1_1 = new Vector3(1.1f, 1.1f, 1.0f);
        static readonly Vector3 ScaleRate_UnfocusedIcon_1 = new Vector3(1.0f, 1.0f, 1.0f);
        public ViewPluginSimple(ViewPluginBase parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug();
        }

        /// <summary>
        /// Factory entry point whose signature matches DelegateFork, returning a fresh instance for
        /// the given parent and instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId);
            return new ViewPluginSimple(parent, instanceId);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, and only four names are known; anything else,
        /// including null from a missing key, falls to blue, so "Red" or null both give Color.Blue.
        /// </summary>
        Color ParseColor(string str)
        {
            switch (str)
            {
                case "black":
                    return Color.Black;
                case "white":
                    return Color.White;
                case "yellow":
                    return Color.Yellow;
                case "blue":
                    return Color.Blue;
                default:
                    return Color.Blue;
            }
        }

        /// <summary>
        /// Shared by both Create overloads; it sizes and places the label, applies colors, attaches
        /// the label to MyView and prepares the animations that the focus callbacks later play.
        /// </summary>
        void CreateViewPlugin(View myView, JObject json)
        {
            this.title = new TextLabel();
            {
                this.title.Size2D = new Size2D(200, 60);
                this.title.Position = new Position(10, 10, 0);
                this.title.TextColor = Color.Black;
                this.title.FontFamily = "QuavilorOneUI_400";
                this.title.PointSize = 35;
                this.title.HorizontalAlignment = HorizontalAlignment.Begin;
                this.title.VerticalAlignment = VerticalAlignment.Center;
                // A missing "title" key yields null through the conditional access rather than
                // throwing.
                this.title.Text = json["title"]?.ToString();
            }
            MyView.BackgroundColor = ParseColor(json["background"]?.ToString());

            MyView.Add(this.title);

            // The animations are only configured here; nothing plays until OnFocused, OnUnfocused
            // or OnSelected runs.
            this.focusedAni = new PhysicsAnimation();
            this.focusedAni.AnimateTo(MyView, "Scale", ScaleRate_FocusedIcon_1_1, 0, 200);

            this.unFocusedAni = new PhysicsAnimation();
            this.unFocusedAni.AnimateTo(MyView, "Scale", ScaleRate_UnfocusedIcon_1, 0, 200);

            this.selectedAni = new PhysicsAnimation();
            // Selection first shrinks back to normal size, then grows to the focused size again,
            // giving a short press bounce.
            this.selectedAni.AnimateTo(MyView, "Scale", ScaleRate_UnfocusedIcon_1, 0, 50);
            this.selectedAni.AnimateTo(MyView, "Scale", ScaleRate_FocusedIcon_1_1, 50, 100);
        }

        public override void Create(Tizen.NUI.BaseComponents.View myView, JObject json)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            // The base call runs first because the helper works on MyView rather than on the
            // myView argument.
            base.Create(myView, json);
            this.CreateViewPlugin(myView, json);
        }

        public override void Create(Tizen.NUI.BaseComponents.View myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            base.Create(myView, entity);
            // The JSON comes from the entity's current element, so that element must carry UI JSON
            // for the label to be built.
            var jsonData = JObject.Parse(entity?.CurrentElement?.UIJson);
            if (jsonData != null)
            {
                CreateViewPlugin(myView, jsonData);
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy : " + ClassID + " - " + InstanceID);

            // Each resource is set to null after disposal, so a second Destroy call skips the
            // already released parts.
            if (this.title != null)
            {
                this.title.Hide();
                this.title.Unparent();
                this.title.Dispose();
                this.title = null;
            }

            if (this.focusedAni != null)
            {
                this.focusedAni.Clear();
                this.focusedAni.Dispose();
                this.focusedAni = null;
            }

            if (this.unFocusedAni != null)
            {
                this.unFocusedAni.Clear();
                this.unFocusedAni.Dispose();
                this.unFocusedAni = null;
            }

            if (this.selectedAni != null)
            {
                this.selectedAni.Clear();
                this.selectedAni.Dispose();
                this.selectedAni = null;
            }

            // Base cleanup runs last, after this plugin has detached and disposed its own label
            // and animations.
            base.Destroy();
        }
        /// <summary>
        /// Reads the same "title" and "background" keys as creation; a missing background turns the
        /// view blue, and title must already exist.
        /// </summary>
        void UpdateViewPlguin(JObject updateObj)
        {
            title.Text = updateObj["title"]?.ToString();
            MyView.BackgroundColor = ParseColor(updateObj["background"]?.ToString());
        }

        public override void Update(JObject obj)
        {
            FSLogger.Debug("Update : " + ClassID + " - " + InstanceID);
            base.Update(obj);
            // Applies the base Json property after base.Update rather than the obj argument
            // itself.
            UpdateViewPlguin(Json);
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update using Entity " + ClassID + " - " + InstanceID);
            base.Update(entity);
            // Parses MyEntity's UI JSON after base.Update rather than reading the entity argument
            // directly.
            JObject updateObj = JObject.Parse(MyEntity?.CurrentElement?.UIJson);
            UpdateViewPlguin(updateObj);

        }

        /// <summary>
        /// Returns the plugin that accepted focus, or null when focus stays put; keys other than
        /// left and right always return null.
        /// </summary>
        protected override ViewPluginBase KeyHandlingforMoveFocus(KeyValue direction, int focusIndex)
        {
            ViewPluginBase ret = null;
            switch (direction)
            {
                case KeyValue.Right:
                    // With three children and focusIndex 2, 3 - 1 > 2 is false, so focus does not
                    // move past the last child.
                    if (Child.Count - 1 > focusIndex)
                    {
                        ret = Child[focusIndex + 1].SetFocus();
                        if (ret != null)
                        {
                            // FocusedChild is updated only when the neighbour actually accepted
                            // focus.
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
            }
            return ret;
        }

        /// <summary>
        /// Tries the first child only; with no children, or if it refuses focus, returns null and
        /// leaves FocusedChild unchanged.
        /// </summary>
        protected override ViewPluginBase SetDefalutFocus()
        {
            FSLogger.Debug("SetDefalutFocus: " + ClassID + " - " + InstanceID);
            ViewPluginBase ret = null;
            if (Child.Count > 0)
            {
                ret = Child[0].SetFocus();
                if (ret != null)
                {
                    FocusedChild = Child[0];
                }
            }
            return ret;
        }
        public override void OnFocused(bool notifyEvent)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // Cancelling first restarts the animation from the beginning if it is already running.
            this.focusedAni.Stop(PhysicsAnimation.EndActions.Cancel);
            this.focusedAni.Play();
        }


        public override void OnUnfocused(bool selected, bool notifyEvent)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);

            this.unFocusedAni.Stop(PhysicsAnimation.EndActions.Cancel);
            this.unFocusedAni.Play();
        }
        /// <summary>
        /// Replays the bounce on every selection, again cancelling any run in progress.
        /// </summary>
        public override void OnSelected()
        {
            FSLogger.Debug("OnSelected " + ClassID + " - " + InstanceID + " ");
            base.OnSelected();

            this.selectedAni.Stop(PhysicsAnimation.EndActions.Cancel);
            this.selectedAni.Play();
        }
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}

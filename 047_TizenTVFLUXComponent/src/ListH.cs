/*
 * Wraps a horizontal scrolling list that is built from named preset elements: "List", "ClipRoot",
 * "MainRoot", left and right scroll shadows, and a scroll bar. Most of its properties forward to
 * the inner ScrollableBase or its layout manager. Construction installs a horizontal
 * LinearLayoutManager and attaches the shadows and scroll bar; each UpdateLayout then expands the
 * clip area and lays the shadows over the control. PlayMotion and StopMotion drive two lazily
 * created FluxAnimationPlayer instances: one staggers item appear effects outward from the focused
 * item, the other fades the whole control out. Starting either one stops the other if it is
 * playing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component {
    public class ListH : ListBase {
        /// <summary>
        /// UpdateLayout reads this and ClippingOffset on every pass and passes them to
        /// ExpandClippingArea, so a change takes effect on the next layout. A null ClippingOffset
        /// is passed through as is; the log uses null-conditional access, so it prints empty
        /// values.
        /// </summary>
        public bool ExpandClippingWidthToUIArea { get; set; } = false;
        public Tizen.NUI.Extents ClippingOffset { get; set; } = null;
        /// <summary>
        /// Created on the first "Appear_A" request and reused after that. It is cleared and
        /// refilled on each play, and its Finished handler resets the item pivots.
        /// </summary>
        FluxAnimationPlayer appearAni = null;
        /// <summary>
        /// Created on the first "Disappear" request. It fades this whole control, which is why
        /// Appear_A has to restore Opacity afterwards.
        /// </summary>
        FluxAnimationPlayer disappearAni = null;
        /// <summary>
        /// The static performanceTracker is assigned and Start is called inside the
        /// base-constructor argument, so both happen before the base constructor runs. Stop is
        /// called only after Initialize, and then the shared field is cleared.
        /// </summary>
        public ListH(string preset = "P_ListH_01"):base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset, PerformanceTracker.TRACING_LEVEL.ALWAYS)) {
            Initialize();
            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker=null;
        }
        /// <summary>
        /// Same sequence as the other constructor, but it passes AudioFeedbackEnabled to
        /// Initialize, so the recycler's audio feedback can be switched off at construction. The
        /// parameterless form leaves it at the default true.
        /// </summary>
        public ListH(bool AudioFeedbackEnabled, string preset = "P_ListH_01") : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset, PerformanceTracker.TRACING_LEVEL.ALWAYS))
        {
            Initialize(AudioFeedbackEnabled);
            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker = null;
        }
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // A second Dispose call returns here without destroying anything again.
            if (disposed)
            {
                return;
            }

            // The animation players are destroyed only on explicit disposal; on other dispose
            // types only the base cleanup runs.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyFluxAnimationPlayer(ref appearAni);
                DestroyUtility.DestroyFluxAnimationPlayer(ref disappearAni);
            }

            base.Dispose(type);
        }
        /// <summary>
        /// ListBase lays out first. After that the method needs MainRoot, ClipRoot and List to all
        /// be present; if any one is missing, nothing further is done.
        /// </summary>
        public override void UpdateLayout() {
            base.UpdateLayout();
            Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] ExpandClippingWidthToUIArea:{ExpandClippingWidthToUIArea} ClippingOffset: ({ClippingOffset?.Start}, {ClippingOffset?.End}, {ClippingOffset?.Top}, {ClippingOffset?.Bottom}) UnitSizeWidth: {UnitSizeWidth}");

            ComponentBase mainRoot = this.GetElement("MainRoot");
            if (mainRoot != null) {
                ComponentBase clipRoot = this.GetElement("ClipRoot");
                if (clipRoot != null) {
                    ScrollableBase list = this.GetElement("List") as ScrollableBase;
                    if (list != null) {

                        ExpandClippingArea(mainRoot, clipRoot, list, ExpandClippingWidthToUIArea, ClippingOffset);

                        // ClipRoot's position relative to this control, taken after
                        // ExpandClippingArea may have changed the clip area. Both shadows are
                        // positioned in this control's coordinates from this value.
                        float relateX = ScrollableUtil.GetRelatePosition(this, clipRoot).X;
                        ScrollShadow leftShadow = this.GetElement("ScrollShadowLeft") as ScrollShadow;
                        if (leftShadow != null) {
                            // The shadows are added to this control and raised so they draw above
                            // the list. The left shadow starts at ClipRoot's left edge and spans
                            // the control's full height.
                            this.Add(leftShadow);
                            leftShadow.RaiseToTop();
                            leftShadow.PositionX = relateX;
                            leftShadow.PositionY = 0;
                            leftShadow.SizeHeight = this.SizeHeight;
                        }
                        ScrollShadow rightShadow = this.GetElement("ScrollShadowRight") as ScrollShadow;
                        if (rightShadow != null) {
                            this.Add(rightShadow);
                            rightShadow.RaiseToTop();
                            // Places the right shadow at relateX plus the amount by which ClipRoot
                            // is wider than this control. Example: ClipRoot width 1920, control
                            // width 1600 and relateX -160 give 1920 - 1600 - 160 = 160.
                            rightShadow.PositionX = clipRoot.SizeWidth - this.SizeWidth + relateX;
                            rightShadow.PositionY = 0;
                            rightShadow.SizeHeight = this.SizeHeight;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the inner list and silently does nothing when the preset has no List
        /// element; EditModeExit behaves the same way.
        /// </summary>
        public void SetEditableRange(int groupIndex, int itemIndex1, int itemIndex2)
        {
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null)
            {
                list.SetEditableRange(groupIndex, itemIndex1, itemIndex2);
            }
            return;
        }

        public void EditModeExit(bool submit)
        {
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null)
            {
                list.EditModeExit(submit);
            }
            return;
        }

        /// <summary>
        /// Stops any layout-manager motion first. It returns early when there is no list, no child
        /// helper or no children. "Appear_B" does nothing, and an unrecognised motion type falls
        /// through with no effect.
        /// </summary>
        public void PlayMotion(string motionType)
        {
            ChildHelper childHelper = null;
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null)
            {
                childHelper = list.GetChildHelper();
                list.GetLayoutManager()?.StopMotion("All");
            }
            else
            {
                Log.Fatal("TV.FLUX.Component", "childHelper is null");
                return;
            }

            if (childHelper == null) { return; }

            int childCount = childHelper.GetChildCount();
            Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] motionType:{motionType} childCount: {childCount}");
            if(childCount == 0) { return; }

            if (motionType == "Appear_A")
            {
                // Any running Disappear fade is stopped at its final state so it cannot fight this
                // appear; the control is then made fully visible again, as the fade left it
                // transparent.
                if (disappearAni != null && disappearAni.State == FluxAnimationPlayer.States.Playing)
                {
                    disappearAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);
                }
                this.Opacity = 1.0f;

                // A repeated Appear_A while the player is still running is ignored. Otherwise
                // Clear drops the previous run's targets before the new ones are added.
                if (appearAni == null)
                {
                    appearAni = new FluxAnimationPlayer(MotionTypes.Appear_03);
                    appearAni.Finished += OnAppearAniFinished;
                }
                else if (appearAni.State == FluxAnimationPlayer.States.Playing)
                {
                    return;
                }
                appearAni.Clear();

                // Finds the first child whose item view is a focused Component. The index stays -1
                // when no child is focused.
                int focusedchildIndex = -1;
                ScrollableItem child = null;
                for (int i = 0; i < childCount; i++)
                {
                    Component comp = childHelper.GetChildAt(i).ItemView as Component;
                    if (comp != null)
                    {
                        if (comp.IsFocused)
                        {
                            focusedchildIndex = i;
                            break;
                        }
                    }
                }
                Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] focusedchildIndex:{focusedchildIndex}");

                var kDefaultScale = 0.85f;
                // The focused child starts at 0.85 of its current scale and fully transparent. It
                // then animates back to its original scale with an elastic curve, using the
                // arguments 0 and 500, and fades in. This child is not filtered by ItemType.
                if (focusedchildIndex != -1)
                {
                    child = childHelper.GetChildAt(focusedchildIndex);
                    var originalScale = child.ItemView.Scale;
                    child.ItemView.Scale = new Vector3(originalScale.X * kDefaultScale, originalScale.Y * kDefaultScale, 0f);
                    child.ItemView.Opacity = 0f;

                    appearAni.AnimateTo(child.ItemView, "Scale", originalScale, 0, 500, CurveValues.ElasticCurve);
                    appearAni.AnimateTo(child.ItemView, MotionTypes.FadeIn_03);
                }

                // Handles the children left of the focused one, nearest first. Each starts at 0.85
                // scale and transparent, with pivot CenterRight, so it grows from the side facing
                // the focused item. When nothing is focused this loop starts at -2 and does not
                // run.
                int index = 0;
                for (int i = focusedchildIndex - 1; i >= 0; i--)
                {
                    child = childHelper.GetChildAt(i);
                    if (child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW) { continue; }//not support other view appear later to follow list scroll.
                    child.ItemView.Scale = new Vector3(kDefaultScale, kDefaultScale, 0f);
                    child.ItemView.Opacity = 0f;
                    child.ItemView.PivotPoint = Tizen.NUI.PivotPoint.CenterRight;

                    // index++ < 5 compares the old value, so successive children get 66 × 0, 1, 2,
                    // 3, 4, which is 0, 66, 132, 198 and 264. Every later child also gets 264,
                    // because an old value of 5 or more fails the test and uses 4.
                    int delayTime = 66 * (index++ < 5 ? index - 1 : 4);
                    appearAni.AnimateTo(child.ItemView, MotionTypes.Appear_03, delayTime);
                    appearAni.AnimateTo(child.ItemView, MotionTypes.FadeIn_03, delayTime);
                }

                index = 0;
                // Mirrors the left-hand loop with pivot CenterLeft and a fresh stagger counter.
                // When nothing is focused it starts at 0 and covers every item view.
                for (int i = focusedchildIndex + 1; i < childCount; i++)
                {
                    child = childHelper.GetChildAt(i);
                    if (child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW) { continue; }//not support other view appear later to follow list scroll.
                    child.ItemView.Scale = new Vector3(kDefaultScale, kDefaultScale, 0f);
                    child.ItemView.Opacity = 0f;
                    child.ItemView.PivotPoint = Tizen.NUI.PivotPoint.CenterLeft;

                    int delayTime = 66 * (index++ < 5 ? index - 1 : 4);
                    appearAni.AnimateTo(child.ItemView, MotionTypes.Appear_03, delayTime);
                    appearAni.AnimateTo(child.ItemView, MotionTypes.FadeIn_03, delayTime);
                }
                appearAni.Play();
            }
            else if (motionType == "Appear_B")
            {
                return;
            }
            else if (motionType == "Disappear")
            {
                // Stops a running appear at its final state, then fades this whole control. A
                // second call while the fade is playing is ignored.
                if (appearAni != null && appearAni.State == FluxAnimationPlayer.States.Playing)
                {
                    appearAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);
                }
                if (disappearAni == null)
                {
                    disappearAni = new FluxAnimationPlayer(MotionTypes.FadeOut_03);
                }
                else if (disappearAni.State == FluxAnimationPlayer.States.Playing)
                {
                    return;
                }

                disappearAni.Play(this);
            }
        }
        /// <summary>
        /// Stops only the named motion, and only if it is playing, ending it at its final state.
        /// "Remind" asks the list to stop its remind animation; "Appear_B" and unknown types do
        /// nothing.
        /// </summary>
        public void StopMotion(string motionType)
        {
            if (motionType == "Appear_A")
            {
                if (appearAni != null && appearAni.State == FluxAnimationPlayer.States.Playing)
                {
                    appearAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);
                }
            }
            else if (motionType == "Appear_B")
            {
                return;
            }
            else if (motionType == "Disappear")
            {
                if (disappearAni != null && disappearAni.State == FluxAnimationPlayer.States.Playing)
                {
                    disappearAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);
                }
            }
            else if (motionType == "Remind")
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.StopRemindAni();
                }
            }
        }
        /// <summary>
        /// Reads and sets ClipRoot's clipping mode. Only ClipToBoundingBox reads as true, so any
        /// other mode or a missing ClipRoot reads as false. Setting false selects Disabled.
        /// </summary>
        public bool ClippingEnabled
        {
            get
            {
                ComponentBase clipRoot = this.GetElement("ClipRoot");
                if (clipRoot != null)
                {
                    if (clipRoot.ClippingMode == ClippingModeType.ClipToBoundingBox)
                    {
                        return true;
                    }
                }
                return false;
            }

            set
            {
                ComponentBase clipRoot = this.GetElement("ClipRoot");
                if (clipRoot != null)
                {
                    clipRoot.ClippingMode = (value) ? ClippingModeType.ClipToBoundingBox : ClippingModeType.Disabled;
                }
            }
        }

        /// <summary>
        /// Forwards to the list's layout manager. Without a list or manager, the getter logs and
        /// returns 1.2 and the setter drops the value.
        /// </summary>
        public float PushBackScaleFactor
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    if (list.GetLayoutManager() != null)
                    {
                        return list.GetLayoutManager().PushBackScaleFactor;
                    }
                }
                Log.Fatal("TV.FLUX.Component", $"list is null, use default value 1.2f");
                return 1.2f;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    if (list.GetLayoutManager() != null)
                    {
                        list.GetLayoutManager().PushBackScaleFactor = value;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the same way as PushBackScaleFactor, but returns 1.1 without logging when the
        /// list or layout manager is missing.
        /// </summary>
        public float ItemSelectedScaleFactor
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    ScrollableLayoutManager la = list.GetLayoutManager();
                    return la != null ? la.SelectedScaleFactor : 1.1f;
                }
                return 1.1f;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    ScrollableLayoutManager la = list.GetLayoutManager();
                    if (la != null)
                    {
                        la.SelectedScaleFactor = value;
                    }
                }
            }
        }

        /// <summary>
        /// This property and the edit-mode ones after it forward to the list. When the list is
        /// missing, getters return false or 0 and setters do nothing.
        /// </summary>
        public bool EditModeEnabled
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.EditModeEnabled;
                }
                return false;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.EditModeEnabled = value;
                }
            }
        }
        public int EditModeFocusedItemGap
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.EditItemGap;
                }
                return 0;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.EditItemGap = value;
                }
            }
        }
        public bool StateSelectEnabled
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.StateSelectEnabled;
                }
                return false;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.StateSelectEnabled = value;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no list.
        /// </summary>
        public string SubtitleMotionType
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.SubtitleMotionType;
                }
                return null;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.SubtitleMotionType = value;
                }
            }
        }
        /// <summary>
        /// The getter reports true only when both auto edit mode and edit mode are on. The setter
        /// writes both flags, so turning auto off also turns edit mode off.
        /// </summary>
        public bool AutoEditModeEnabled
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.AutoEditModeEnabled & list.EditModeEnabled;
                }
                return false;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.EditModeEnabled = value;
                    list.AutoEditModeEnabled = value;
                }
            }
        }

        /// <summary>
        /// Takes effect only when the layout manager is a LinearLayoutManager, as Initialize
        /// installs. Otherwise the getter returns true and the setter does nothing.
        /// </summary>
        internal bool KeepUnfoldedAtSelectState
        {
            get
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    LinearLayoutManager la = list.GetLayoutManager() as LinearLayoutManager;
                    if (la != null)
                    {
                        return la.KeepUnfoldedAtSelectState;
                    }
                }
                return true;
            }
            set
            {
                ScrollableBase list = this.GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    LinearLayoutManager la = list.GetLayoutManager() as LinearLayoutManager;
                    if (la != null)
                    {
                        la.KeepUnfoldedAtSelectState = value;
                    }
                }
            }
        }
        /// <summary>
        /// Clipping on the control itself is turned off, leaving clipping to ClipRoot through
        /// ClippingEnabled. The left shadow is attached as the first shadow and the right as the
        /// second. A missing element gives a null from the cast. The audio flag reaches the
        /// recycler only if the list has one.
        /// </summary>
        void Initialize(bool AudioFeedbackEnabled = true) {
            this.ClippingMode = ClippingModeType.Disabled;
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null) {
                LinearLayoutManager la = new LinearLayoutManager(LinearLayoutManagerinternal.HORIZONTAL);
                list.SetLayoutManager(la);
                list.AttachShadow1(this.GetElement("ScrollShadowLeft") as ScrollShadow);
                list.AttachShadow2(this.GetElement("ScrollShadowRight") as ScrollShadow);
                list.AttachScrollBar(this.GetElement("ScrollBar") as ScrollBar);
                Recycler rec = list.GetRecycler();
                if (rec != null)
                {
                    rec.AudioFeedbackEnabled = AudioFeedbackEnabled;
                }
            }
        }

        /// <summary>
        /// Restores every item view's pivot to Center once the appear finishes, undoing the
        /// CenterLeft and CenterRight set in PlayMotion. As in PlayMotion, children that are not
        /// item views are skipped.
        /// </summary>
        void OnAppearAniFinished(object sender, EventArgs e)
        {
            ScrollableBase list = this.GetElement("List") as ScrollableBase;
            if (list != null)
            {
                ChildHelper childHelper = list.GetChildHelper();
                if (childHelper != null)
                {
                    int childCount = childHelper.GetChildCount();
                    for (int i = 0; i < childCount; i++)
                    {
                        ScrollableItem child = childHelper.GetChildAt(i);
                        if (child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW) { continue; }
                        child.ItemView.PivotPoint = Tizen.NUI.PivotPoint.Center;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so every ListH shares it; it holds a tracker only while a constructor is
        /// running.
        /// </summary>
        private static PerformanceTracker performanceTracker = null;
    }

}

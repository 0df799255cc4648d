/*
 * Shows a settings tile with a pagination indicator, a title and an icon. The icon is either a
 * static image or a frame animation loaded from a JSON file. Update works out where the current
 * element sits among the entity's elements to drive the pagination dots, then
 * BindFocusAnimationData reads the element's UI JSON "extension" block. From it, it picks image or
 * animation mode and computes the frame range, loop count and leftover frames into shared fields.
 * OnFocused and OnUnfocused then play the animation or park it on a fixed frame using those
 * fields. OnSelected runs a scale-and-fade pulse, with a short timer that drops repeated selects;
 * Destroy hands disposal of the timer, icon and animation to FSEventManager.Send.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.FLUX.Component.PaginationBase;

/* Do not delete this line*/
namespace Tizen.TV.Service.ViewPlugin
{
    /**
     * @ViewPluginAttributes
     * type : SettingPreview
     * updateAttribute : title_bindstyle, subtitle_bindstyle
     * extension(optional) : dim, animation_support, focused_icon_animation_count, focused_icon_animation_start_index, focused_icon_animation_end_index, unfocused_icon_index
     * requiredItem : focused_icon, unfocused_icon, title, subtitle
     */
    internal class VPSettingIconView : VPImageTileBottom06
    {
        /// <summary>
        /// Passed as the class id by Alloc.
        /// </summary>
        public static readonly string CLASS_ID = "SettingPreview";
        /// <summary>
        /// Returned as-is by Doxygen().
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display settingIcon in EdenView. SettingPreview is the Subclass of IconPreview.\n" +
                "@Required Item : focused_icon, unfocused_icon, title, subtitle\n" +
                "@Extension : dim, animation_support, focused_icon_animation_count, focused_icon_animation_start_index, focused_icon_animation_end_index, unfocused_icon_index\n" +
                "@UpdateAttribute : title_bindstyle, subtitle_bindstyle";

        /// <summary>
        /// Built once in Create with a 500 ms length; PreSelected stops, clears and refills it on
        /// every select.
        /// </summary>
        private FluxAnimation selectAnimation = null;
        /// <summary>
        /// Scale targets for the select pulse: the title text shrinks to 0.2, the icon tile to 0.3,
        /// and both return to 1.
        /// </summary>
        private static readonly Vector3 ScaleRate_02 = new Vector3(0.2f, 0.2f, 1.0f);
        private static readonly Vector3 ScaleRate_03 = new Vector3(0.3f, 0.3f, 1.0f);
        private static readonly Vector3 ScaleRate_1 = new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// A 325 ms window that starts on each select; while it is running, OnSelected returns
        /// without doing anything.
        /// </summary>
        private Timer blockSelectTimer;
        /// <summary>
        /// Local paths resolved in BindFocusAnimationData; whether the focused path contains
        /// ".json" decides between animation and static image.
        /// </summary>
        private string startAniImagePath = null;
        private string unfocusedstartAniImagePath = null;
        /// <summary>
        /// The frame the JSON icon is parked on whenever it is unfocused.
        /// </summary>
        private int unfocusedCurrentFrame = 0;
        /// <summary>
        /// Total number of frames to play on focus, taken from focused_icon_animation_count.
        /// </summary>
        private int frameCounts = 0;
        private int endPlayIndex = 0;
        private int startPlayIndex = 0;
        /// <summary>
        /// How many full passes over startPlayIndex..endPlayIndex fit in frameCounts; it becomes
        /// the LoopCount.
        /// </summary>
        private int repeatCount = 0;
        /// <summary>
        /// Frames left over after the full passes; FrameImageBoxFinished plays them once from
        /// startPlayIndex.
        /// </summary>
        private int remainFrame = 0;
        private bool supportFocusAnimation;
        /// <summary>
        /// Set at the end of Update and cleared by PreSelected, so PostSelected can tell whether
        /// base.OnSelected caused a rebind.
        /// </summary>
        private bool isUpdated = false;
        private bool supportJsonAnimation = false; // The state variable tells is the json animation supported or not.
        /// <summary>
        /// Pair of (index of the current element, element count); it falls back to (1, 1) when
        /// nothing was found before.
        /// </summary>
        public Tuple<int, int> IndexInAllElements { get; set; }
        private FrameImageBox settingIcon = null; // VectorAnimationPlay for gif, json animation.

        public VPSettingIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// base.Create must run first because imageTile is used here. The icon, timer and animation
        /// must exist before the final Update, which binds animation data into settingIcon.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            settingIcon = new FrameImageBox()
            {
                Name = "Indicator",
                UnitSize = new UnitSize(12, 12),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Focusable = false,
            };
            blockSelectTimer = new Timer(325);
            // A Tick handler that returns false stops the NUI timer after its first tick, so this
            // acts as a one-shot 325 ms block.
            blockSelectTimer.Tick += (sender, args) =>
            {
                return false;
            };

            selectAnimation = new FluxAnimation(500);
            // When stopped, the animation jumps to its final values, so an interrupted pulse
            // leaves the tile at full scale and opacity.
            selectAnimation.EndAction = Animation.EndActions.StopFinal;

            (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(settingIcon);
            Update(entity);
        }

        /// <summary>
        /// Hides the base Alloc so the factory builds this subclass under CLASS_ID.
        /// </summary>
        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + VPSettingIconView.CLASS_ID);
            return new VPSettingIconView(parent, VPSettingIconView.CLASS_ID, instanceId);
        }

        /// <summary>
        /// Finds the current element by a linear scan with == over the list. For example, the third
        /// of five elements gives (2, 5). If the list is empty or the element is missing, the
        /// previous value is kept; only when there was none does it become (1, 1), which hides the
        /// pagination.
        /// </summary>
        private void SetIndexInAllElements(Element element, IReadOnlyList<Element> entityElements)
        {
            if (entityElements == null || entityElements.Count == 0)
            {
                FSLogger.Error("The entity has no elements, but has current element! element UIJson is " + element?.UIJson);
            }
            else
            {
                int allCount = entityElements.Count;
                int i = 0;
                for (; i < allCount; ++i)
                {
                    if (element == entityElements[i])
                    {
                        IndexInAllElements = Tuple.Create(i, allCount);
                        break; // got the index
                    }
                }

                // The loop reached the end without break, so no match was found.
                if (i == allCount)
                {
                    FSLogger.Error("CurrentElement of Entity is not in Elements!");
                }
            }

            if (IndexInAllElements == null)
            {
                IndexInAllElements = Tuple.Create(1, 1);
            }
        }

        /// <summary>
        /// For JSON icons the animation is started before the base focus handling runs.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            if (supportJsonAnimation)
            {
                VectorAnimationPlay();
            }

            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// For JSON icons the frame is reset to the unfocused index before the base unfocus
        /// handling.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            if (supportJsonAnimation)
            {
                UnFocusedVectorAnimationPlay();
            }

            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Disposal is wrapped in a callback given to FSEventManager.Send, and base.Destroy is
        /// called after handing it over.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            FSEventManager.Send((o) =>
            {
                using (new CheckTime($"Dispose:VPSettingIconView"))
                {
                    blockSelectTimer.Stop();
                    blockSelectTimer.Dispose();
                    blockSelectTimer = null;
                    if (settingIcon != null)
                    {
                        // Unhooked before disposal so the leftover-frame handler cannot run
                        // against a disposed box.
                        settingIcon.Finished -= FrameImageBoxFinished;
                    }

                    EraseUtil.DisposeAndErase(ref settingIcon);
                    EraseUtil.DisposeAndEraseAni(ref selectAnimation);
                }
            });
            base.Destroy();
        }

        /// <summary>
        /// A null entity skips all local work and goes straight to the base update.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            if (entity == null)
            {
                base.Update(entity);
                return;
            }

            FSLogger.Debug("Enter");
            SetIndexInAllElements(entity.CurrentElement, entity.Elements);
            int dotCount = IndexInAllElements.Item2;
            int dotIndex = IndexInAllElements.Item1;

            using (new CheckTime($"Dot count = {dotCount} dot index = {dotIndex}"))
            {
                // A single element disables pagination instead of drawing one dot.
                if (dotCount == 1)
                {
                    if (imageTile != null)
                    {
                        imageTile.StatePaginatioEnabled = false;
                    }
                }
                else
                {
                    Pagination indicator = (imageTile?.GetElement("AdditionalInfo3")) as Pagination;
                    if (indicator != null)
                    {
                        //when total step is changed, pagination dot index  CurrentStep will be change,need reset step
                        if (indicator.TotalStep != dotCount)
                        {
                            indicator.TotalStep = dotCount;
                            // CurrentStep is written after TotalStep because changing the total
                            // can move the current step.
                            indicator.CurrentStep = dotIndex;
                        }
                        else if (indicator.CurrentStep != dotIndex)
                        {
                            indicator.CurrentStep = dotIndex;
                        }

                        indicator.UpdateLayout();

                        // The first time pagination is turned on, the indicator is also placed at
                        // unit position 1.
                        if (imageTile.StatePaginatioEnabled == false)
                        {
                            imageTile.StatePaginatioEnabled = true;
                            indicator.UnitPositionY = 1;
                        }
                    }
                }
            }

            // The base update runs before the icon data is bound; BindFocusAnimationData then
            // parses the same UI JSON a second time.
            base.Update(entity);
            BindFocusAnimationData(entity);

            JObject json = JObject.Parse(entity?.CurrentElement?.UIJson);
            // The subtitle is passed as the first argument and the title as the second; a missing
            // key becomes an empty string.
            UpdateTitle(json["subtitle"]?.ToString() ?? string.Empty, json["title"]?.ToString() ?? string.Empty);
            isUpdated = true;
            FSLogger.Debug("Exit");
        }

        /// <summary>
        /// Only when animations are supported, this builds one 500 ms pulse. The icon tile shrinks
        /// to 0.3 and fades to 0.2 over 0 to 200, then grows back over 200 to 500 and fades back in
        /// by 417. The title text follows the same scale curve from 0.2.
        /// </summary>
        private void PreSelected()
        {
            isUpdated = false;
            // Do Something at PreSelected Animation
            if (FSSystemProperty.IsAnimationSupport)
            {
                // Stop and Clear drop the previous pulse so repeated selects do not stack tracks
                // on the same properties.
                selectAnimation.Stop();
                selectAnimation.Clear();
                // Animation of border scaling
                ImageTileBasic tile = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (tile != null)
                {
                    selectAnimation.AnimateTo(tile, "Scale", ScaleRate_03,
                        0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    selectAnimation.AnimateTo(tile, "Opacity", 0.2f,
                        0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);

                    selectAnimation.AnimateTo(tile, "Scale", ScaleRate_1,
                        200, 500, VPGUIDef.ALPHAFUNCTION_FLUX_APPEAR_02);
                    selectAnimation.AnimateTo(tile, "Opacity", 1.0f,
                    200, 417, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);

                    // In frame-animation mode the icon box is faded; otherwise the tile's
                    // MainImage is faded.
                    if (supportFocusAnimation)
                    {
                        selectAnimation.AnimateTo(settingIcon, "Opacity", 0.2f,
                            0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                        selectAnimation.AnimateTo(settingIcon, "Opacity", 1,
                        200, 417, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }
                    else
                    {
                        selectAnimation.AnimateTo(tile.GetElement("MainImage"), "Opacity", 0.2f,
                            0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                        selectAnimation.AnimateTo(tile.GetElement("MainImage"), "Opacity", 1,
                        200, 417, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }
                }

                // Animation of text scaling
                TextTileBase txtTileBase = imageTile.GetElement("TextTile") as TextTileBase;
                TextBox titleTxt = txtTileBase?.GetElement("MainText") as TextBox;
                if (titleTxt != null)
                {
                    selectAnimation.AnimateTo(titleTxt, "Scale", ScaleRate_02,
                        0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);

                    selectAnimation.AnimateTo(titleTxt, "Scale", ScaleRate_1,
                        200, 500, VPGUIDef.ALPHAFUNCTION_FLUX_APPEAR_02);
                }

                selectAnimation.Play();
            }
        }

        /// <summary>
        /// If base.OnSelected did not rebind (isUpdated still false) and animations are on, the
        /// icon frame is put back by SyncUIData.
        /// </summary>
        private void PostSelected()
        {
            if (!FSSystemProperty.IsAnimationSupport)
            {
                // Do Something at PostSelected Function
            }
            else if (!isUpdated)
            {
                SyncUIData();
            }
        }

        /// <summary>
        /// Returns an animated icon to its first focused frame; with focus animation off there is
        /// nothing to reset.
        /// </summary>
        private void SyncUIData()
        {
            if (supportFocusAnimation)
            {
                settingIcon.CurrentFrameIndex = startPlayIndex;
            }
        }

        /// <summary>
        /// Handles a one-time finish. It removes itself first, then plays the leftover frames once.
        /// For example, with startPlayIndex 10 and remainFrame 3, it plays frames 10 to 12, and the
        /// next finish triggers nothing.
        /// </summary>
        private void FrameImageBoxFinished(object sender, EventArgs args)
        {
            var currentFrameImageBox = (FrameImageBox)sender;
            currentFrameImageBox.Finished -= FrameImageBoxFinished;
            if (remainFrame > 0)
            {
                FSLogger.Debug(string.Format("Finished callback(remainFrame : {0})", remainFrame));
                currentFrameImageBox.SetMinandMaxFrame(startPlayIndex, startPlayIndex + remainFrame - 1, false);
                currentFrameImageBox.LoopCount = 1;
                currentFrameImageBox.Play();
            }
        }

        /// <summary>
        /// Steps run in order: leftover-frame handling is dropped and the icon is frozen on its
        /// current frame, the block timer starts, then PreSelected (which clears isUpdated), the
        /// base select, and PostSelected.
        /// </summary>
        public override void OnSelected()
        {
            FSLogger.Debug("OnSelected " + ClassID + " - " + InstanceID + " ");
            if (blockSelectTimer.IsRunning())
            {
                return;
            }

            if (supportFocusAnimation)
            {
                if (settingIcon != null)
                {
                    settingIcon.Finished -= FrameImageBoxFinished;
                    settingIcon.Stop(FrameImageBox.EndActions.EndCurrentFrame);
                }
            }

            blockSelectTimer.Start();

            PreSelected();

            base.OnSelected();

            PostSelected();
        }

        //// read focus animation JSON data and bind them
        private void BindFocusAnimationData(Entity entity)
        {
            JObject json = JObject.Parse(entity?.CurrentElement?.UIJson);
            // convert rules to JSON object
            SettingExtension settingExtension = json["extension"]?.ToObject<SettingExtension>();
            if (settingExtension == null)
            {
                FSLogger.Debug("setting extension is null");
                return;
            }

            FSLogger.Debug("settingExtension.animation_support: " + settingExtension.animation_support);
            FSLogger.Debug("settingExtension.focused_icon_animation_count: " + settingExtension.focused_icon_animation_count);
            // Resolves both the focused and the unfocused icon to local paths.
            rmInstance.GetLocalPath(entity, json["focused_icon"]?.ToString(), json["unfocused_icon"]?.ToString(), out startAniImagePath, out unfocusedstartAniImagePath);
            FSLogger.Debug("startAniImagePath : " + startAniImagePath);

            supportFocusAnimation = settingExtension.animation_support;

            // Settings Framecounts : Derivated from total frameImageBox duration(eg. 13), each drawings(10, 3, 4, 6, 8, ...) is matched by framecount, and framecount is same as frameimagebox duration.
            frameCounts = settingExtension.focused_icon_animation_count;

            if (startAniImagePath.Contains(".json"))  // Play Vector Animation from Json
            {
                settingIcon.Show();
                supportJsonAnimation = true;

                // Settings indexes
                startPlayIndex = settingExtension.focused_icon_animation_start_index; // end frame index of default image, After end frame index of default image it will play animation for Selected State

                // End of focusing
                unfocusedCurrentFrame = settingExtension.unfocused_icon_index; // this is used to show unfocused icon when focus is lost or focused but not selected

                // The path is assigned only when it changes, so rebinding the same element does
                // not reload the file.
                if (settingIcon.JsonFilePath != startAniImagePath)
                {
                    settingIcon.JsonFilePath = startAniImagePath;
                }

                int focusedEndIndex = settingExtension.focused_icon_animation_end_index;
                // Worked example: start 10, end 19 and count 25 give a 10-frame range, so
                // repeatCount is 2, endPlayIndex is 19 and remainFrame is 5 (frames 10 to 14 play
                // afterwards). With count 6, repeatCount is 0, endPlayIndex becomes 15 and
                // remainFrame is 0.
                repeatCount = frameCounts / (focusedEndIndex - startPlayIndex + 1);
                if (repeatCount > 0)
                {
                    // frameimagebox will play(frameCounts / (endPlayIndex - startPlayIndex)) times and finish at endPlayIndex.
                    endPlayIndex = focusedEndIndex;

                    // check if frameCount % frames is 0
                    remainFrame = frameCounts % (endPlayIndex - startPlayIndex + 1);
                }
                else
                {
                    // frameimagebox will play(1 times) and finish at startPlayIndex + frameCounts - 1.
                    endPlayIndex = startPlayIndex + frameCounts - 1;
                    remainFrame = 0;
                }

                // json does not support animation only play last frame index of json.
                if (!supportFocusAnimation)
                {
                    // With the first example (remainFrame 5), endPlayIndex becomes 14 and
                    // startPlayIndex becomes 14, so only frame 14 is shown. With no leftovers, the
                    // last frame of the range is used.
                    if (remainFrame > 0)
                    {
                        endPlayIndex = startPlayIndex + remainFrame - 1;
                    }

                    startPlayIndex = endPlayIndex;
                    remainFrame = 0;
                    repeatCount = 0;
                }

                FSLogger.Debug(
                    string.Format(
                        "startPlayIndex: {0}, endPlayIndex : {1}, frameCounts : {2},  unfocusedCurrentFrame : {3} Focused {4}", startPlayIndex, endPlayIndex, frameCounts, unfocusedCurrentFrame, Focused));
                // Plays according to the current focus so a rebind while focused keeps the
                // animation showing.
                if (Focused)
                {
                    FSLogger.Debug("Play FocusedVectorAnimation in BindData");
                    VectorAnimationPlay();
                }
                else
                {
                    FSLogger.Debug("Play UnfocusedVectorAnimation in BindData ");
                    UnFocusedVectorAnimationPlay();
                }
            }
            else
            {
                // Non-JSON icons hide the frame box and show a static image in the tile instead.
                settingIcon.Hide();
                supportJsonAnimation = false;
                SetMainImageResourceURL();
            }
        }

        /// <summary>
        /// Picks the focused or unfocused image by the focus state at bind time; it is only called
        /// from BindFocusAnimationData. The URL is written only when it differs.
        /// </summary>
        private void SetMainImageResourceURL()
        {
            ImageTileBasic MainImg = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
            if (MainImg != null)
            {
                string resUrl = Focused ? startAniImagePath : unfocusedstartAniImagePath;
                if (MainImg.MainImageResourceURL != resUrl)
                {
                    MainImg.MainImageResourceURL = resUrl;
                }
            }
        }

        // VectorAnimationPlay has different functions.
        // GIF or Json that supports animation - Plays Animation 
        // Json that does not support Animation and when focused - Shows the Application(last index of Json) but does not play animation
        private void VectorAnimationPlay()
        {
            if (settingIcon == null) //VectorAnimationPlay for gif, json animation.
            {
                return;
            }

            // Plays the range endPlayIndex - startPlayIndex + 1 frames long, repeatCount times or
            // once when repeatCount is 0.
            if (supportFocusAnimation)
            {
                settingIcon.SetMinandMaxFrame(startPlayIndex, endPlayIndex, false);
                
                if (repeatCount > 0)
                {
                    settingIcon.LoopCount = repeatCount;
                }
                else
                {
                    settingIcon.LoopCount = 1;
                }

                if (remainFrame > 0)
                {
                    // Removing before adding keeps a single subscription across repeated focus
                    // events.
                    settingIcon.Finished -= FrameImageBoxFinished;
                    settingIcon.Finished += FrameImageBoxFinished;
                }

                // An animation already playing is left alone rather than restarted.
                if (settingIcon.AnimationState != FrameImageBox.AnimationStates.Playing)
                {
                    FSLogger.Debug(string.Format("startPlayIndex {0} endPlayIndex {1} repeatCount {2}", startPlayIndex, endPlayIndex, repeatCount));
                    settingIcon.Play();
                }
            }
            else
            {
                // Without focus animation it only jumps to the single precomputed frame.
                settingIcon.CurrentFrameIndex = startPlayIndex;
            }
        }

        private void UnFocusedVectorAnimationPlay()
        {
            FSLogger.Debug(string.Format("{0} {1}", startPlayIndex, endPlayIndex));
            if (settingIcon == null)
            {
                return;
            }

            // Stops on the current frame before jumping, so the unfocused frame is not overwritten
            // by playback.
            if (supportJsonAnimation)
            {
                settingIcon.Stop(FrameImageBox.EndActions.EndCurrentFrame);
                settingIcon.CurrentFrameIndex = unfocusedCurrentFrame;
            }
        }

        protected override void UpdateTitle(string titleText, string subtitleText)
        {
            base.UpdateTitle(titleText, subtitleText);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Filled by ToObject from the UI JSON "extension" object; property names match the JSON
        /// keys, and missing keys stay false or 0.
        /// </summary>
        public class SettingExtension
        {
            public bool animation_support { get; set; }

            public int focused_icon_animation_count { get; set; }

            public int focused_icon_animation_start_index { get; set; }

            public int focused_icon_animation_end_index { get; set; }

            public int unfocused_icon_index { get; set; }
        }
    }
}

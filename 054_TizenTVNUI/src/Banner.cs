/*
 * Shows a horizontal, focus-driven carousel whose item views come from a BannerViewBridge, which
 * holds groups of items that are flattened into one ordered list. A fixed row of slots is built
 * once from the bridge's normal item size and the control width. Slot 0 is the centre (focused)
 * slot, and the other slots come in left/right pairs at growing distance from it. Each slot
 * double-buffers its content: a focus change loads the new items into buffer views, plays a
 * slide-and-fade flip on every slot, and then swaps buffer and current. Focus moves come from the
 * Return key, pan and tap gestures, an auto-scroll timer or the public index setters, and each
 * change is reported to BannerEvent subscribers and, while the control has focus, to the bridge.
 * The layout is built only once both the bridge and the first attributes update are present, and
 * bridge data-change events renumber the flat list before the slots are reloaded.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// banner
    /// </summary>
    public class Banner : Control
    {
        /// <summary>
        /// Banner event type.
        /// </summary>
        public enum BannerEventType
        {
            /// <summary>
            /// Focus change event
            /// </summary>
            FocusChange = 0,
            /// <summary>
            /// Item seleceted event
            /// </summary>
            ItemSelected = 1,
        }

        /// <summary>
        /// Banner motion type.
        /// </summary>
        public enum BannerMotionType
        {
            /// <summary>
            /// PlayAnimation maps each member to one routine. PRESS_FEEDBACK plays a short
            /// shrink-and-recover pulse of the centre slot, SELECT plays the centre zoom-out while
            /// the neighbours slide away, and RETURN plays the reverse of SELECT.
            /// </summary>
            PRESS_FEEDBACK = 0,
            SELECT = 1,
            RETURN = 2,
        }

        /// <summary>
        /// EventArgs for Banner event.
        /// </summary>
        public class BannerEventArgs : EventArgs
        {
            /// <summary>
            /// EventType
            /// </summary>
            public BannerEventType EventType { get; set; }

            /// <summary>
            /// Datas
            /// </summary>
            public int[] param = new int[4];
        }

        /// <summary>
        /// Attributes the property of the banner.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// NormalItemSpacing
            /// </summary>
            public int? NormalItemSpacing;

            /// <summary>
            /// FocusItemSpacing
            /// </summary>
            public int? FocusItemSpacing;

            /// <summary>
            /// NormalMaskStrokeColor
            /// </summary>
            public Color NormalMaskStrokeColor;

            /// <summary>
            /// NormalMaskStrokeWidth
            /// </summary>
            public float? NormalMaskStrokeWidth;

            /// <summary>
            /// Normal mask image url.
            /// This property is deprecated since API9! Please do not use! This will be deleted!
            /// Please use NormalMaskImageAttrs instead!
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use NormalMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public string NormalMaskImageURL;

            /// <summary>
            /// Normal mask image border
            /// This property is deprecated since API9! Please do not use! This will be deleted!
            /// Please use NormalMaskImageAttrs instead!
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use NormalMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public Rectangle NormalMaskImageBorder;

            /// <summary>
            /// Normal mask image attributes
            /// </summary>
            public ImageAttributes NormalMaskImageAttrs;

            /// <summary>
            /// FocusMaskStrokeColor.
            /// </summary>
            public Color FocusMaskStrokeColor;

            /// <summary>
            /// FocusMaskStrokeWidth
            /// </summary>
            public float? FocusMaskStrokeWidth;

            /// <summary>
            /// Focus image url.
            /// This property is deprecated since API9! Please do not use! This will be deleted!
            /// Please use FocusMaskImageAttrs instead!
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use FocusMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public string FocusMaskImageURL;

            /// <summary>
            /// Focus image border.
            /// This property is deprecated since API9! Please do not use! This will be deleted!
            /// Please use FocusMaskImageAttrs instead!
            /// </summary>
            [Obsolete("Please do not use! This will be deprecated! Please use FocusMaskImageAttrs instead!")]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public Rectangle FocusMaskImageBorder;

            /// <summary>
            /// Focus Mask Image Attributes
            /// </summary>
            public ImageAttributes FocusMaskImageAttrs;

            /// <summary>
            /// Item scale factor of focused item;
            /// </summary>
            public float? FocusItemScaleFactor;

            /// <summary>
            /// Item scale factor of unfocused item;
            /// </summary>
            public float? NormalItemScaleFactor;

            /// <summary>
            /// Text attributes.
            /// </summary>
            public TextAttributes TextAttrs;

            /// <summary>
            /// Remind timer interval (ms).
            /// </summary>
            public uint RemindTimerInterval;

            /// <summary>
            ///  Loop remind timer interval (ms).
            /// </summary>
            public uint LoopRemindTimerInterval;

            /// <summary>
            /// Remind breath out duration (ms).
            /// </summary>
            public int RemindBreathOutDuration;

            /// <summary>
            ///  Remind breath in duration (ms).
            /// </summary>
            public int RemindBreathInDuration;

            /// <summary>
            /// Remind interval duration (ms).
            /// </summary>
            public int RemindIntervalDuration;

            /// <summary>
            /// Defaults for the reminder timing used by ResetRemindTimer, OnRemindAniFinished and
            /// PlayRemindAni. With these values the first reminder fires 15000 ms after a focus
            /// change, and one reminder plays two breaths that end at 2419 ms (see PlayRemindAni).
            /// Further reminders follow from a 5000 ms timer that is started each time a reminder
            /// finishes, while focus stays on the banner.
            /// </summary>
            public Attributes() : base()
            {
                RemindTimerInterval = 15000;
                LoopRemindTimerInterval = 5000;
                RemindBreathInDuration = 500;
                RemindBreathOutDuration = 668;
                RemindIntervalDuration = 83;
            }

            /// <summary>
            /// Copy constructor used by Clone. Colors and rectangles are rebuilt component by
            /// component, and image and text attributes are cloned, so changes to the copy's
            /// objects do not reach the source; strings and nullable numbers are assigned directly.
            /// It does not chain to the parameterless constructor, so when attrs is null the
            /// reminder fields stay 0. A RemindTimerInterval of 0 makes ResetRemindTimer skip
            /// reminders.
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                if (null == attrs)
                {
                    return;
                }

                NormalItemSpacing = attrs.NormalItemSpacing;
                FocusItemSpacing = attrs.FocusItemSpacing;

                // A null source color leaves this field null rather than creating a default color.
                // The same guard pattern is used for the other reference-typed members below.
                if (attrs.NormalMaskStrokeColor != null)
                {
                    NormalMaskStrokeColor = new Color(attrs.NormalMaskStrokeColor.R, attrs.NormalMaskStrokeColor.G, attrs.NormalMaskStrokeColor.B, attrs.NormalMaskStrokeColor.A);
                }

                NormalMaskStrokeWidth = attrs.NormalMaskStrokeWidth;

                // The obsolete URL and border fields are still copied, because OnUpdate,
                // InitLayoutItem and PlayFocusInOutAni fall back to them when no image attributes
                // are given.
                NormalMaskImageURL = attrs.NormalMaskImageURL;
                if (attrs.NormalMaskImageBorder != null)
                {
                    NormalMaskImageBorder = new Rectangle(attrs.NormalMaskImageBorder.X, attrs.NormalMaskImageBorder.Y, attrs.NormalMaskImageBorder.Width, attrs.NormalMaskImageBorder.Height);
                }
                if (attrs.NormalMaskImageAttrs!=null)
                {
                    NormalMaskImageAttrs = attrs.NormalMaskImageAttrs.Clone() as ImageAttributes;
                }

                if (attrs.FocusMaskStrokeColor != null)
                {
                    FocusMaskStrokeColor = new Color(attrs.FocusMaskStrokeColor.R, attrs.FocusMaskStrokeColor.G, attrs.FocusMaskStrokeColor.B, attrs.FocusMaskStrokeColor.A);
                }

                FocusMaskStrokeWidth = attrs.FocusMaskStrokeWidth;

                FocusMaskImageURL = attrs.FocusMaskImageURL;
                if (attrs.FocusMaskImageBorder != null)
                {
                    FocusMaskImageBorder = new Rectangle(attrs.FocusMaskImageBorder.X, attrs.FocusMaskImageBorder.Y, attrs.FocusMaskImageBorder.Width, attrs.FocusMaskImageBorder.Height);
                }
                if (attrs.FocusMaskImageAttrs != null)
                {
                    FocusMaskImageAttrs = attrs.FocusMaskImageAttrs.Clone() as ImageAttributes;
                }
                FocusItemScaleFactor = attrs.FocusItemScaleFactor;
                NormalItemScaleFactor = attrs.NormalItemScaleFactor;

                if (attrs.TextAttrs != null)
                {
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }

                RemindTimerInterval = attrs.RemindTimerInterval;
                LoopRemindTimerInterval = attrs.LoopRemindTimerInterval;
                RemindBreathOutDuration = attrs.RemindBreathOutDuration;
                RemindBreathInDuration = attrs.RemindBreathInDuration;
                RemindIntervalDuration = attrs.RemindIntervalDuration;
            }
            /// <summary>
            /// Returns a new Attributes built by the copy constructor, so the clone is a
            /// Banner.Attributes even though the signature returns the base type.
            /// </summary>
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// Identifies one entry of the flattened item list by its group and item position.
        /// Instances are shared between itemList and the slots' attachedItem and bufferedItem
        /// fields, and LoadItem and LoadBufferItem compare them by reference. ResetData, InsertItem
        /// and DeleteItem therefore renumber existing instances in place and reuse them where they
        /// can.
        /// </summary>
        private class BannerItem
        {
            // group index
            public int groupIndex;

            // item index
            public int itemIndex;

            public BannerItem()
            {

            }
        }

        /// <summary>
        /// One slot of the carousel row. It owns a clipping content view holding up to two item
        /// views (current and buffer), a mask image drawn above them, and two labels placed under
        /// the slot. PlayFlipAni moves the current pair out and the buffer pair in, and
        /// OnFlipAniFinished then swaps their roles. After each focus change the buffer fields hold
        /// the previous item until they are reused or unloaded.
        /// </summary>
        private class LayoutItem : Control
        {
            /// <summary>
            /// Resting geometry of the slot relative to the centre. Width and Height copy the
            /// bridge's normal item size, and X is the horizontal offset computed in
            /// InitializeLayout and recomputed by PlayFocusInOutAni. Every write stores X in
            /// left-to-right terms, and the animations multiply it by the UI direction sign.
            /// </summary>
            public Rect rect = new Rect(0, 0, 0, 0);

            // content view
            public View content;

            // mask background
            public ImageView maskBG;

            /// <summary>
            /// View shown for attachedItem; it is a child of content while loaded and null when the
            /// slot is empty.
            /// </summary>
            public View currentView;

            /// <summary>
            /// View holding bufferedItem. LoadBufferItem adds it to content, and OnFlipAniFinished
            /// removes it again once it has become the previous view. It stays referenced, so a
            /// later focus change back to the same item can reuse it without asking the bridge.
            /// </summary>
            public View bufferView;

            /// <summary>
            /// Label under the slot that shows the current item's text; it swaps roles with
            /// bufferText after each flip.
            /// </summary>
            public TextLabel currentText;

            public TextLabel bufferText;

            /// <summary>
            /// Item currently displayed. LoadItem skips reloading when the same instance is
            /// requested again, and UnloadItem clears it after handing the view back to the bridge.
            /// </summary>
            public BannerItem attachedItem = null;

            /// <summary>
            /// Item loaded into bufferView; after a flip it holds the item that was displayed
            /// before.
            /// </summary>
            public BannerItem bufferedItem = null;
            /// <summary>
            /// Bridge item type of the view in currentView. When a newly requested item reports a
            /// different type, LoadItem unloads the existing view instead of passing it to
            /// bridge.UpdateItem. Both type fields start at 0 and are not reset on unload.
            /// </summary>
            public int currentViewType = 0;
            public int bufferViewType = 0;

            /// <summary>
            /// Signed distance from the centre: 0 for the centre slot, and -i and i for the left
            /// and right slots of pair i. OnTapGestureDetected adds it to the focused item's list
            /// index to find the tapped item.
            /// </summary>
            public int layoutIndex;

            /// <summary>
            /// Flip animation, created on first use and then reused; its Finished handler performs
            /// the current/buffer swap.
            /// </summary>
            private AnimationPlayer flipAni;

            /// <summary>
            /// Fades currentText when EnableText changes; it is created on the first change with a
            /// 500 ms duration.
            /// </summary>
            private AnimationPlayer textOpacityAni;

            /// <summary>
            /// Whether the slot's labels should be visible. PlayFlipAni brings bufferText in only
            /// when this is true.
            /// </summary>
            private bool flagTextEnabled = true;

            /// <summary>
            /// Builds the slot's fixed child tree in z-order: content, then the mask, then both
            /// labels. The slot itself starts fully transparent, and Appear, PlayFlipAni,
            /// InsertItem and DeleteItem raise its opacity once it has something to show. Both
            /// labels also start transparent, and they hang below the slot because their top-centre
            /// pivot sits at the slot's bottom centre.
            /// </summary>
            public LayoutItem()
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                PivotPoint = Tizen.NUI.PivotPoint.Center;
                PositionUsesPivotPoint = true;
                Opacity = 0;

                // Clipping to the bounding box keeps the current and buffer views from drawing
                // outside the slot. This matters because those views slide sideways during a flip
                // and LoadItem makes them larger than the slot.
                content = new View()
                {
                    Name = "Content",
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    ClippingMode = ClippingModeType.ClipToBoundingBox,
                };
                Add(content);

                // The mask covers the whole slot and stays hidden until InitLayoutItem or
                // EnableMask shows it.
                maskBG = new ImageView()
                {
                    Name = "Mask",
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                Add(maskBG);
                maskBG.Hide();

                // Both labels get identical settings, so swapping current and buffer after a flip
                // changes nothing about the layout.
                currentText = new TextLabel()
                {
                    Name = "CenterText",
                    ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent,
                    HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
                    Opacity = 0,
                    MatchSystemLanguageDirection = true,
                };
                Add(currentText);

                bufferText = new TextLabel()
                {
                    Name = "CenterText",
                    ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true,
                    WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent,
                    HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                    HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center,
                    Opacity = 0,
                    MatchSystemLanguageDirection = true,
                };
                Add(bufferText);
            }

            /// <summary>
            /// Only explicit disposal stops both animations and disposes the child views this slot
            /// created. Banner.Dispose calls UnloadItem and UnloadBufferItem on each slot before
            /// this, which returns the item views to the bridge. The Finished handler is detached
            /// before the flip animation is stopped and disposed, so the swap handler is no longer
            /// attached to it.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                TNLog.I(string.Format("[{0}] Dispose type {1}", Name, type));
                if (disposed)
                {
                    return;
                }

                if (type == DisposeTypes.Explicit)
                {
                    if (flipAni != null)
                    {
                        flipAni.Finished -= OnFlipAniFinished;
                        flipAni.Stop(AnimationPlayer.EndActions.Cancel);
                        flipAni.Dispose();
                        flipAni = null;
                    }

                    if (textOpacityAni != null)
                    {
                        textOpacityAni.Stop(AnimationPlayer.EndActions.Cancel);
                        textOpacityAni.Dispose();
                        textOpacityAni = null;
                    }

                    if (maskBG != null)
                    {
                        Remove(maskBG);
                        maskBG.Dispose();
                        maskBG = null;
                    }

                    if (currentText != null)
                    {
                        Remove(currentText);
                        currentText.Dispose();
                        currentText = null;
                    }

                    if (bufferText != null)
                    {
                        Remove(bufferText);
                        bufferText.Dispose();
                        bufferText = null;
                    }

                    if (content != null)
                    {
                        Remove(content);
                        content.Dispose();
                        content = null;
                    }
                }

                base.Dispose(type);
            }

            /// <summary>
            /// Play flip animation.
            /// </summary>
            /// <param name="rightDir">The rightward flip.</param>
            public void PlayFlipAni(bool rightDir)
            {
                // There is nothing to animate when the slot holds neither a current nor a buffered
                // view. This happens to slots left empty in a non-looping list.
                if (currentView == null && bufferView == null)
                {
                    return;
                }

                // Created lazily and kept for the slot's life. Finished is wired only here, so
                // every completed flip swaps current and buffer through OnFlipAniFinished.
                if (flipAni == null)
                {
                    flipAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                    flipAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
                    flipAni.Finished += OnFlipAniFinished;
                }
                // Finishes any flip still running first, so its swap is applied before the new
                // flip is laid out. Otherwise this flip would animate views that are about to
                // change role.
                StopFocusChangeAni();

                TNLog.D(string.Format("[{0}] +++++++++++++ currentView: [{1}] bufferView: [{2}] Opacity: {3}", Name, currentView, bufferView, Opacity));
                // The mask is raised above the item views so both the outgoing and the incoming
                // view slide under it.
                maskBG.RaiseToTop();

                // The outgoing content moves 30 toward the side the focus leaves. For a rightward
                // move it goes to -30 and the new content enters from +30. Multiplying by
                // uiDirection (1 for left-to-right, -1 for right-to-left) mirrors both in RTL.
                float offset = rightDir ? -30f : 30;

                int uiDirection = (int)SystemProperty.Instance.UIDirection == (int)UIDirection.LeftToRight ? 1 : -1;

                // Clearing drops the tracks of the previous flip before new ones are added.
                flipAni.Clear();

                if (currentView != null)
                {
                    // The outgoing view slides over 0 to 833 ms. When a buffered view will replace
                    // it, it fades on its own over 0 to 500 ms. When there is none, the whole slot
                    // fades out instead, leaving the slot empty and transparent.
                    flipAni.AnimateTo(currentView, "PositionX", offset * uiDirection, 0, 833);

                    if (bufferView != null)
                    {
                        flipAni.AnimateTo(currentView, "Opacity", 0, 0, 500);
                    }
                    else
                    {
                        flipAni.AnimateTo(this, "Opacity", 0, 0, 833);
                    }
                }

                if (currentText != null)
                {
                    // The outgoing label is raised so it stays above the incoming one while they
                    // cross.
                    currentText.RaiseToTop();

                    flipAni.AnimateTo(currentText, "PositionX", offset * uiDirection, 0, 833);
                    flipAni.AnimateTo(currentText, "Opacity", 0, 0, 500);
                }

                // The incoming view is put below everything in content and starts on the opposite
                // side, then slides to 0 between 67 and 900 ms. If the slot was empty before, the
                // view is made opaque at once and the slot's own opacity fades in instead, because
                // the slot was transparent.
                if (bufferView != null)
                {
                    bufferView.LowerToBottom();
                    bufferView.PositionX = -offset * uiDirection;

                    flipAni.AnimateTo(bufferView, "PositionX", 0, 67, 900);
                    if (currentView != null)
                    {
                        flipAni.AnimateTo(bufferView, "Opacity", 1, 67, 900);
                    }
                    else
                    {
                        bufferView.Opacity = 1;
                        flipAni.AnimateTo(this, "Opacity", 1, 67, 900);
                    }
                }

                // The incoming label animates in only when text is enabled for the slot. Otherwise
                // it is only recentred and keeps the opacity it already has.
                if (bufferText != null)
                {
                    if (flagTextEnabled)
                    {
                        bufferText.PositionX = -offset * uiDirection;
                        flipAni.AnimateTo(bufferText, "PositionX", 0, 67, 900);
                        flipAni.AnimateTo(bufferText, "Opacity", 1, 67, 900);
                    }
                    else
                    {
                        bufferText.PositionX = 0;
                    }
                }

                flipAni.Play();
            }

            /// <summary>
            /// Stop focus change animation.
            /// </summary>
            public void StopFocusChangeAni()
            {
                // Acts only while a flip is playing. It stops the flip with StopFinal and calls
                // the swap handler directly, so current and buffer are exchanged before this
                // returns. LoadItem, LoadBufferItem and SetFocus rely on that before they touch
                // the slot's views.
                if (flipAni != null && flipAni.State == AnimationPlayer.States.Playing)
                {
                    flipAni.Stop(AnimationPlayer.EndActions.StopFinal);
                    flipAni.Clear();
                    OnFlipAniFinished(flipAni, new EventArgs());
                }
            }

            /// <summary>
            /// Swaps the current and buffer views, labels and items after a flip. The view that
            /// just moved out becomes bufferView and is taken out of content but not unloaded. It
            /// stays cached with bufferedItem, for LoadBufferItem to reuse or UnloadBufferItem to
            /// release.
            /// </summary>
            private void OnFlipAniFinished(object sender, EventArgs e)
            {
                View tmpView = currentView;
                currentView = bufferView;
                bufferView = tmpView;

                if (bufferView != null)
                {
                    content.Remove(bufferView);
                }

                TextLabel tmpTextLabel = currentText;
                currentText = bufferText;
                bufferText = tmpTextLabel;

                BannerItem bi = attachedItem;
                attachedItem = bufferedItem;
                bufferedItem = bi;
                TNLog.D(string.Format("[{0}] ------- currentView: [{1}] bufferView: [{2}]", Name, currentView, bufferView));
            }

            /// <summary>
            /// Enable item text.
            /// </summary>
            public bool EnableText
            {

                // Fades the current label in or out over 500 ms. A repeated value is ignored, and
                // a running fade is cancelled before the new one starts. The buffer label is not
                // touched here; PlayFlipAni reads the flag when the next item comes in.
                set
                {
                    TNLog.D(string.Format("[{0}] value: {1}", Name, value));
                    if (flagTextEnabled == value)
                    {
                        return;
                    }

                    flagTextEnabled = value;

                    if (currentText != null)
                    {

                        if (textOpacityAni == null)
                        {
                            textOpacityAni = new AnimationPlayer(500, AnimatorType.NUIAnimator);
                            textOpacityAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
                        }
                        else if (textOpacityAni.State == AnimationPlayer.States.Playing)
                        {
                            textOpacityAni.Stop(AnimationPlayer.EndActions.Cancel);
                        }

                        textOpacityAni.Clear();
                        textOpacityAni.AnimateTo(currentText, "Opacity", value ? 1 : 0);

                        textOpacityAni.Play();

                    }

                }
            }
        }

        // normal item spacing
        private int? normalItemSpacing = null;

        // focus item spacing
        private int? focusItemSpacing = null;

        // unfocused item scale factor
        private float? normalItemScaleFactor = null;

        // focused item scale factor
        private float? focusItemScaleFactor = null;

        // normalMaskStrokeColor
        private Color normalMaskStrokeColor = null;

        // normalMaskStrokeWidth
        private float? normalMaskStrokeWidth = null;

        // focusMaskStroke color
        private Color focusMaskStrokeColor = null;

        // focusMaskStrokeWidth
        private float? focusMaskStrokeWidth = null;

        // normal mask image url
        private string normalMaskImageURL = null;

        // normal mask image border
        private Tizen.NUI.Rectangle normalMaskImageBorder = null;

        // focus mask image url
        private string focusMaskImageURL = null;

        // focus mask image border
        private Tizen.NUI.Rectangle focusMaskImageBorder = null;

        /// <summary>
        /// Preferred normal mask. When set, it wins over the URL and the stroke color in
        /// InitLayoutItem, PlayFocusInOutAni and OnUpdate.
        /// </summary>
        private ImageAttributes normalMaskImageAttrs = null;

        /// <summary>
        /// Focus counterpart of the normal mask, applied to slot 0 while the banner has focus.
        /// </summary>
        private ImageAttributes focusMaskImageAttrs = null;

        // text font size
        private float? textFontSize = null;

        // list position Y
        private float topPadding = 0;

        // banner item container
        private View itemGroup = null;

        // text spacing
        private float textSpacing = 0;

        // banner event handler
        private EventHandler<BannerEventArgs> bannerEventHandlers;

        // selected animation
        private AnimationPlayer selectedAni;

        // returned animation
        private AnimationPlayer returnedAni;

        /// <summary>
        /// Data source for item views, texts, sizes and counts. Every count and index check asks
        /// the bridge, while itemList only mirrors it as a flat list. SetBridge and the data-change
        /// handlers must therefore keep the two in step.
        /// </summary>
        private BannerViewBridge bridge = null;

        // item list
        private List<BannerItem> itemList = new List<BannerItem>();

        /// <summary>
        /// Slots in fixed order: index 0 is the centre, and for each distance i the left slot is at
        /// 2i-1 and the right slot at 2i. Once built, the count is odd, and loops over pairs run i
        /// from 1 to Count/2, reading two entries per step.
        /// </summary>
        private List<LayoutItem> layoutItemList = new List<LayoutItem>();

        /// <summary>
        /// Focused position as a (group, item) pair. Both are -1 until a focus is set, and
        /// DeleteItem returns them to -1 when the list becomes empty.
        /// </summary>
        private int focusGroupIndex = -1;

        private int focusItemIndex = -1;
        /// <summary>
        /// View that last received a focus notification. ChangeFocus compares against it, so the
        /// bridge is told to unfocus it only when a different view takes focus.
        /// </summary>
        private View focusItemView = null;

        /// <summary>
        /// Spreads or gathers the row when the banner gains or loses focus. Appear and
        /// PlayReturnAni stop it at its final state.
        /// </summary>
        private AnimationPlayer focusInOutAni = null;

        private AnimationPlayer appearAni = null;

        /// <summary>
        /// Set when Appear is requested before the slots exist, so the entry motion plays animated
        /// once SetBridge or OnUpdate builds the layout. It is cleared when Appear actually runs.
        /// </summary>
        private bool flagAppearAni = false;

        /// <summary>
        /// Created by the ScrollTimeInterval setter; each tick advances focus by one item while
        /// auto scroll is on.
        /// </summary>
        private Timer scrollTimer = null;

        /// <summary>
        /// When true, focus moves and slot filling wrap around the ends of itemList.
        /// </summary>
        private bool flagLoop = true;

        private bool flagAutoScroll = true;

        /// <summary>
        /// Reminders are off by default. When on, each focus change restarts a one-shot timer that
        /// later pulses the centre slot.
        /// </summary>
        private bool flagRemind = false;

        /// <summary>
        /// One-shot timer for the first reminder after a focus change.
        /// </summary>
        private Timer remindTimer;

        /// <summary>
        /// Repeating timer for further reminders, started each time a reminder animation ends.
        /// </summary>
        private Timer loopRemindTimer;

        private AnimationPlayer remindAni;

        /// <summary>
        /// Attached to itemGroup and limited to horizontal pans; a finished pan moves focus by one
        /// item.
        /// </summary>
        private PanGestureDetector panGestureDetector;

        /// <summary>
        /// Attached to every slot in InitializeLayout. A tap focuses the item under that slot and
        /// reports it as selected.
        /// </summary>
        private TapGestureDetector tapGestureDetector;

        /// <summary>
        /// Whether slot masks are shown and restyled when focus or attributes change.
        /// </summary>
        private bool flagMask = true;

        /// <summary>
        /// Text visibility for side slots (normal) and for the centre slot (focus). LoadItem and
        /// LoadBufferItem also use these flags to decide the voice touch state of item views.
        /// </summary>
        private bool flagNormalText = true;

        private bool flagFocusText = true;

        /// <summary>
        /// Exposed as EnableSelectMotion. It gates both the Return key handling in OnKey and the
        /// press feedback motion.
        /// </summary>
        private bool flagPressFeedback = true;

        /// <summary>
        /// Create a banner object.
        /// </summary>
        /// <param name="attrs">Banner attributes.</param>
        public Banner(Banner.Attributes attrs = null) : base(attrs, "Banner")
        {
            // Both constructors only set up the child tree and the gesture detectors. Slots are
            // not built until a bridge and the first attributes update are both present.
            Initialize();
        }

        /// <summary>
        /// Create a banner object with style.
        /// </summary>
        /// <param name="style">Banner style</param>
        public Banner(string style) : base(style, "Banner")
        {
            Initialize();
        }

        /// <summary>
        /// Set list Y position.
        /// </summary>
        public float ListPositionY
        {
            get
            {
                return topPadding;
            }

            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Moves the whole row of slots down from the top of the banner, because itemGroup
                // is anchored at the top centre.
                topPadding = value;
                if (itemGroup != null)
                {
                    itemGroup.PositionY = value;
                }
            }
        }

        /// <summary>
        /// Set text spacing.
        /// </summary>
        public float TextSpacing
        {
            get
            {
                return textSpacing;
            }

            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));

                // Sets how far below each slot its labels sit. The labels hang from the slot's
                // bottom edge, so this adds vertical gap. Slots built later read the value in
                // InitLayoutItem.
                textSpacing = value;

                foreach (LayoutItem layoutItem in layoutItemList)
                {
                    layoutItem.currentText.PositionY = value;
                    layoutItem.bufferText.PositionY = value;
                }
            }
        }

        /// <summary>
        /// Set normal item spacing.
        /// </summary>
        public int NormalItemSpacing
        {
            get
            {
                return normalItemSpacing ?? 0;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Only stored here. It takes effect the next time slots are positioned, in
                // InitializeLayout or PlayFocusInOutAni. Setting it before the first update also
                // keeps OnUpdate from replacing it with the attribute value.
                normalItemSpacing = value;
            }
        }

        /// <summary>
        /// Set focus item spacing.
        /// </summary>
        public int FocusItemSpacing
        {
            get
            {
                return focusItemSpacing ?? 0;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Follows the same rules as NormalItemSpacing; it is used when slots are
                // positioned while the banner has focus.
                focusItemSpacing = value;
            }
        }

        /// <summary>
        /// Set item scale factor of focused item.
        /// </summary>
        public float FocusItemScaleFactor
        {
            get
            {
                return focusItemScaleFactor ?? 1;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Only stored. The focused-slot scale is applied by the next focus-in, appear,
                // press, select, return or reminder animation.
                focusItemScaleFactor = value;
            }
        }

        /// <summary>
        /// Set item scale factor of unfocused item.
        /// </summary>
        public float NormalItemScaleFactor
        {
            get
            {
                return normalItemScaleFactor ?? 1;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Only stored. Side slots pick it up at the next focus-in, appear or return
                // animation.
                normalItemScaleFactor = value;
            }
        }

        /// <summary>
        /// Enable mask.
        /// </summary>
        public bool EnableMask
        {
            get
            {
                return flagMask;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Toggles mask visibility on every slot without reapplying images. Masks are
                // styled only where flagMask is read: at slot creation, on focus in and out, and
                // on later attribute updates.
                flagMask = value;
                for (int i = 0; i < layoutItemList.Count; ++i)
                {
                    LayoutItem layoutItem = layoutItemList[i];
                    if (layoutItem != null)
                    {
                        if (value)
                        {
                            layoutItem.maskBG.Show();
                        }
                        else
                        {
                            layoutItem.maskBG.Hide();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enable select feedback.
        /// </summary>
        public bool EnableSelectMotion
        {
            get
            {
                return flagPressFeedback;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                flagPressFeedback = value;
            }
        }

        /// <summary>
        /// Enable reminder.
        /// </summary>
        public bool EnableRemind
        {
            get
            {
                return flagRemind;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Only the flag changes here. The first reminder is scheduled at the next focus
                // change or focus gain, through ResetRemindTimer.
                flagRemind = value;
            }
        }

        /// <summary>
        /// Enable auto scroll.
        /// </summary>
        public bool EnableAutoScroll
        {
            get
            {
                return flagAutoScroll;
            }

            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // With no ScrollTimeInterval set yet there is no timer, so only the flag is
                // stored; the interval setter later starts the timer when the flag is on.
                flagAutoScroll = value;
                if (scrollTimer != null)
                {
                    if (value)
                    {
                        scrollTimer.Start();
                    }
                    else
                    {
                        scrollTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Set scroll time internal (ms).
        /// </summary>
        public uint ScrollTimeInterval
        {
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // An interval of 0 is ignored, so auto scroll is not stopped this way;
                // EnableAutoScroll stops it.
                if (value == 0)
                {
                    return;
                }
                // The timer is created on first use, and later values only change its interval. It
                // is started here only while auto scroll is enabled.
                if (scrollTimer == null)
                {
                    scrollTimer = new Timer(value);
                    scrollTimer.Tick += OnScrollTimerTick;
                }
                else if (scrollTimer.Interval != value)
                {
                    scrollTimer.Interval = value;
                }

                if (flagAutoScroll)
                {
                    scrollTimer.Start();
                }
            }
        }

        /// <summary>
        /// Enable loop.
        /// </summary>
        public bool EnableLoop
        {
            get
            {
                return flagLoop;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // MoveFocus, the scroll timer and the slot loaders read this flag live; slots are
                // not refilled when it changes.
                flagLoop = value;
            }
        }

        /// <summary>
        /// Set focus item by index.
        /// </summary>
        /// <param name="itemIndex">Item index.</param>
        /// <param name="groupIndex">Group index.</param>
        public void SetFoucsItemIndex(int itemIndex, int groupIndex = 0)
        {
            TNLog.I(string.Format("Set Focus to item {0} of group {1}, IsFocused: {2}", itemIndex, groupIndex, IsFocused));
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.W(string.Format("Invalid item index {0} group index {1}", itemIndex, groupIndex));
                return;
            }

            if (groupIndex == focusGroupIndex && itemIndex == focusItemIndex)
            {
                TNLog.W("Already focused");
                return;
            }

            // Chooses the flip direction by comparing (group, item) with the current focus in
            // lexicographic order: a later position flips rightward and an earlier one leftward.
            // With no focus yet (-1, -1), any valid target counts as later. There is no wrap, so
            // jumping from the last item to the first plays a leftward flip.
            bool rightDir = true;

            if (groupIndex < focusGroupIndex)
            {
                rightDir = false;
            }
            else if (groupIndex == focusGroupIndex)
            {
                if (itemIndex < focusItemIndex)
                {
                    rightDir = false;
                }
            }

            SetFocus(groupIndex, itemIndex, rightDir);
        }

        /// <summary>
        /// Get index of focused item.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        public void GetFocusItemIndex(out int groupIndex, out int itemIndex)
        {
            // Returns -1, -1 while nothing is focused. During a FocusChange event these are still
            // the previous values, because ChangeFocus raises the event before storing the new
            // indices.
            groupIndex = focusGroupIndex;
            itemIndex = focusItemIndex;
        }

        /// <summary>
        /// Set text font size.
        /// </summary>
        public float TextFontSize
        {
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                // Also stored for slots created later and for attribute updates, where it
                // overrides the text attributes' PointSize.
                textFontSize = value;
                for (int i = 0; i < layoutItemList.Count; ++i)
                {
                    LayoutItem layoutItem = layoutItemList[i];
                    if (layoutItem != null)
                    {
                        if (layoutItem.currentText != null)
                        {
                            layoutItem.currentText.PointSize = value;
                        }
                        if (layoutItem.bufferText != null)
                        {
                            layoutItem.bufferText.PointSize = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enable Normal item's text.
        /// </summary>
        public bool EnableNormalItemText
        {
            get
            {
                return flagNormalText;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                flagNormalText = value;
                // Starts at 1 because slot 0 is the centre slot, which EnableFocusItemText
                // governs. Voice touch is switched only for current views; buffered views get
                // their state when LoadBufferItem runs.
                for (int i = 1; i < layoutItemList.Count; i++)
                {
                    LayoutItem layoutIM = layoutItemList[i];
                    if (layoutIM != null)
                    {
                        layoutIM.EnableText = value;
                        if (layoutIM.currentView is Control control)
                        {
                            control.StateVoiceTouchEnable = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enable focused item's text
        /// </summary>
        public bool EnableFocusItemText
        {
            get
            {
                return flagFocusText;
            }
            set
            {
                TNLog.I(string.Format("[{0}] value: {1}", Name, value));
                flagFocusText = value;
                // Only slot 0, the centre slot, is affected. Before the layout is built only the
                // flag is stored, and InitializeLayout applies it to the centre slot.
                if (layoutItemList.Count == 0)
                {
                    return;
                }
                LayoutItem layoutIM = layoutItemList[0];
                if (layoutIM != null)
                {
                    layoutIM.EnableText = value;
                }
            }
        }

        /// <summary>
        /// Has no effect; PlayAnimation is the working entry point for these motions.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Please do not use! This will be deprecated! Please use PlayMotion() instead!")]
        public void Select()
        {
        }

        /// <summary>
        /// Play selected animation.
        /// </summary>
        public void PlayAnimation(BannerMotionType motionType)//play selected animation
        {
            TNLog.I(string.Format("isFocused:{0} motionType:{1} itemIndex: {2} groupIndex: {3}", IsFocused, motionType, focusItemIndex, focusGroupIndex));
            // Values outside the three enum members fall through, and nothing plays.
            if (motionType == BannerMotionType.PRESS_FEEDBACK)
            {
                PlayPressFeedbackAni();
            }
            else if (motionType == BannerMotionType.SELECT)
            {
                PlaySelectAni();
            }
            else if( motionType == BannerMotionType.RETURN)
            {
                PlayReturnAni();
            }
        }

        /// <summary>
        /// Update item.
        /// </summary>
        /// <param name="itemIndex">item index</param>
        /// <param name="groupIndex">group index</param>
        public void UpdateItem(int itemIndex, int groupIndex = 0)
        {
            TNLog.I(string.Format("Update item {0} of group {1}", itemIndex, groupIndex));
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                TNLog.W(string.Format("Invalid item index {0} in group {1}", itemIndex, groupIndex));
                return;
            }

            // Refreshes every slot whose current item is the given one. When looping with few
            // items, the same item can occupy several slots, and each one is updated. Views held
            // only in buffers are not refreshed here.
            foreach (LayoutItem layoutItem in layoutItemList)
            {
                if (layoutItem.attachedItem != null)
                {
                    if (layoutItem.attachedItem.groupIndex == groupIndex && layoutItem.attachedItem.itemIndex == itemIndex)
                    {
                        bridge.UpdateItem(groupIndex, itemIndex, layoutItem.currentView);
                    }
                }
            }
        }

        /// <summary>
        /// Banner event handler.
        /// </summary>
        public event EventHandler<BannerEventArgs> BannerEvent
        {
            add
            {
                bannerEventHandlers += value;
            }
            remove
            {
                bannerEventHandlers -= value;
            }
        }

        /// <summary>
        /// Banner View Bridge.
        /// </summary>
        /// <param name="bridge">BannerViewBridge object</param>
        public void SetBridge(BannerViewBridge bridge)
        {
            // A null bridge is ignored, so a bridge cannot be removed through this method.
            if (bridge == null)
            {
                return;
            }

            // When a bridge is replaced, every slot view is first returned to the old bridge and
            // the list is cleared. The slots themselves and the focus indices are kept.
            // InitializeLayout returns early once slots exist, so the slot count and size stay
            // those computed from the first bridge.
            if (this.bridge != null)
            {
                this.bridge.DataChangeEvent -= OnDataChange;
                foreach (LayoutItem li in layoutItemList)
                {
                    UnloadItem(li);
                    UnloadBufferItem(li);
                }
                itemList.Clear();
            }
            this.bridge = bridge;

            // Flattens the groups into itemList in group order, then item order. For example, item
            // counts 3 and 2 give five entries, with group 1 item 0 at index 3.
            int groupCount = bridge.GetGroupCount();
            for (int i = 0; i < groupCount; ++i)
            {
                int itemCount = bridge.GetItemCount(i);
                BannerItem item = null;
                for (int j = 0; j < itemCount; ++j)
                {
                    item = new BannerItem()
                    {
                        groupIndex = i,
                        itemIndex = j,
                    };
                    itemList.Add(item);
                }
            }

            // The layout also needs the first attributes update. If that has not happened yet,
            // OnUpdate performs these three steps later.
            if (attrs != null)
            {
                InitializeLayout();
                Load();
                Appear(flagAppearAni);
            }

            // Subscribed only after the list and slots reflect the new bridge.
            bridge.DataChangeEvent += OnDataChange;
        }

        /// <summary>
        /// Get BannerViewBridge object.
        /// </summary>
        public BannerViewBridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// Move foucs.
        /// </summary>
        /// <param name="direction">Direction to move.</param>
        public void MoveFocus(Direction direction)
        {
            TNLog.I(string.Format("[{0}] direction: {1}", Name, direction));

            // With zero or one item there is nowhere to move.
            if (itemList.Count <= 1)
            {
                TNLog.W(string.Format("[{0}] Don't support move focus, items count: {1}", Name, itemList.Count));
                return;
            }

            // RTL fix when UI direction is RTL
            if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                // Left and right are swapped in RTL so that the pressed side matches the visual
                // side. From here on, Right always means the next entry in itemList.
                if (direction == Direction.Left)
                {
                    direction = Direction.Right;
                }
                else if (direction == Direction.Right)
                {
                    direction = Direction.Left;
                }
            }

            // With no valid current focus, the first item is focused whatever the direction.
            int focusIndex = GetItemIndexInList(focusGroupIndex, focusItemIndex);
            if (focusIndex == -1)
            {
                SetFocus(0, 0);
            }
            else if (Direction.Left == direction)
            {
                if (focusIndex - 1 >= 0 || flagLoop)
                {
                    // Example: 5 items, focus at index 0, looping on gives (0 - 1 + 5) % 5 = 4, so
                    // focus wraps to the last item. With looping off, the move is refused at
                    // either end.
                    focusIndex = (focusIndex - 1 + itemList.Count) % itemList.Count;

                    // A leftward flip is requested explicitly. A wrapped step to the right, from
                    // the last item to the first, still uses the default rightward flip.
                    SetFocus(itemList[focusIndex].groupIndex, itemList[focusIndex].itemIndex, false);
                }
            }
            else if (Direction.Right == direction)
            {
                if (focusIndex + 1 < itemList.Count || flagLoop)
                {
                    focusIndex = (focusIndex + 1) % itemList.Count;

                    SetFocus(itemList[focusIndex].groupIndex, itemList[focusIndex].itemIndex);
                }
            }
        }

        /// <summary>
        /// Get a layout view.
        /// </summary>
        /// <param name="index">View index.</param>
        /// <returns></returns>
        public View GetLayoutView(int index)
        {
            TNLog.I(string.Format("[{0}] index: {1}", Name, index));

            // Maps a signed distance from the centre to a slot index: 0 gives 0, 1 gives 2 (first
            // right slot), -1 gives 1 (first left slot) and -2 gives 3. Distances beyond the built
            // slots return null. The returned view is the slot's content container, not an item
            // view.
            int pos = index >= 0 ? 2 * index : 2 * -index - 1;
            if (pos < layoutItemList.Count)
            {
                LayoutItem layout = layoutItemList[pos];
                if (layout != null)
                {
                    return layout.content;
                }
            }
            return null;
        }

        public override void ShowWithAnimation(string opacityMotionCurve = "SinInOut70", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 0, float opacityEnd = 1, string scaleMotionCurve = "SinInOut70", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 0.96f, float scaleEnd = 1)
        {
            TNLog.I(string.Format("[{0}] opacityStart: {1} opacityEnd: {2} scaleStart: {3} scaleEnd: {4}", Name, opacityStart, opacityEnd, scaleStart, scaleEnd));
            // The base call gets fixed values (opacity and scale both from 1 to 1, 700 ms), and
            // the caller's curve and timing arguments are not used. Only the start and end values
            // reach Appear, which animates the slots themselves or defers that until the layout
            // exists.
            base.ShowWithAnimation("Basic", 0, 700, 1, 1, "Elastic", 0, 700, 1, 1);
            Appear(true, opacityStart, opacityEnd, scaleStart, scaleEnd);
        }

        public override void HideWithAnimation(string opacityMotionCurve = "Basic", int opacityStartTime = 0, int opacityDuration = 1000, float opacityStart = 1, float opacityEnd = 0, string scaleMotionCurve = "Out", int scaleStartTime = 0, int scaleDuration = 1000, float scaleStart = 1, float scaleEnd = 0.96f, bool autoDestroy = false)
        {
            // A running appear animation is jumped to its final state so it stops changing the
            // slots while the banner hides.
            if (appearAni != null && appearAni.State == AnimationPlayer.States.Playing)
            {
                appearAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }
            base.HideWithAnimation(opacityMotionCurve, opacityStartTime, opacityDuration, opacityStart, opacityEnd, scaleMotionCurve, scaleStartTime, scaleDuration, scaleStart, scaleEnd, autoDestroy);
        }

        public override void OnFocusGained()
        {
            TNLog.I(string.Format(">>>>>>>>> [{0}] focusedItem: {1},{2}", Name, focusGroupIndex, focusItemIndex));
            // Finishing pending flips first makes slot 0 hold the focused item's view before the
            // focus-in animation and the bridge notification use it.
            foreach (LayoutItem li in layoutItemList)
            {
                li.StopFocusChangeAni();
            }
            PlayFocusInOutAni(true);

            // The bridge is told the focused view gained focus only when an item is focused and
            // its view is known. ChangeFocus skips bridge notifications while the banner is
            // unfocused, so this call covers focus changes made in that time.
            if (IsItemIndexValid(focusGroupIndex, focusItemIndex))
            {
                if (bridge != null && focusItemView != null)
                {
                    bridge.FocusChange(focusGroupIndex, focusItemIndex, focusItemView, true);
                }
            }

            ResetRemindTimer();
        }

        public override void OnFocusLost()
        {
            TNLog.I("[" + Name + "] <<<<<<<<<");
            // Every timer and motion tied to the focused look is stopped before the row is
            // gathered back. Reminders are cancelled outright, while select and return motions
            // jump to their end values.
            if (remindTimer != null)
            {
                remindTimer.Stop();
            }

            if (loopRemindTimer != null)
            {
                loopRemindTimer.Stop();
            }

            if (remindAni != null && remindAni.State == AnimationPlayer.States.Playing)
            {
                remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            }

            if (selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                selectedAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            if (returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
            {
                returnedAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            foreach (LayoutItem li in layoutItemList)
            {
                li.StopFocusChangeAni();
            }

            PlayFocusInOutAni(false);

            // Mirrors OnFocusGained: the focused view is told it lost focus. focusGroupIndex and
            // focusItemIndex are kept for the next focus gain.
            if (IsItemIndexValid(focusGroupIndex, focusItemIndex))
            {
                if (bridge != null && focusItemView != null)
                {
                    bridge.FocusChange(focusGroupIndex, focusItemIndex, focusItemView, false);
                }
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Explicit disposal first detaches from the bridge and events, then stops and disposes
            // timers and animations, and only then returns each slot's views to the bridge and
            // disposes the slots and itemGroup. Handlers are removed before each timer or
            // animation is stopped.
            if (type == DisposeTypes.Explicit)
            {
                // Release your own managed resources here.
                // You should release all of your own disposable objects here.
                if (bridge != null)
                {
                    bridge.DataChangeEvent -= OnDataChange;
                }
                UIDirectionChangedEvent -= OnUIDirectionChagned;
                if (panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnPanGestureDetected;
                    panGestureDetector.Dispose();
                    panGestureDetector = null;
                }
                if (tapGestureDetector != null)
                {
                    tapGestureDetector.Detected -= OnTapGestureDetected;
                    tapGestureDetector.Dispose();
                    tapGestureDetector = null;
                }
                if (loopRemindTimer != null)
                {
                    loopRemindTimer.Tick -= OnLoopReminderTimer;
                    loopRemindTimer.Stop();
                    loopRemindTimer.Dispose();
                    loopRemindTimer = null;
                }

                if (remindTimer != null)
                {
                    remindTimer.Tick -= OnReminderTimer;
                    remindTimer.Stop();
                    remindTimer.Dispose();
                    remindTimer = null;
                }

                if (remindAni != null)
                {
                    remindAni.Finished -= OnRemindAniFinished;
                    remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                    remindAni.Dispose();
                    remindAni = null;
                }

                if (selectedAni != null)
                {
                    selectedAni.Stop(AnimationPlayer.EndActions.Cancel);
                    selectedAni.Dispose();
                    selectedAni = null;
                }

                if (returnedAni != null)
                {
                    returnedAni.Stop(AnimationPlayer.EndActions.Cancel);
                    returnedAni.Dispose();
                    returnedAni = null;
                }

                if (scrollTimer != null)
                {
                    scrollTimer.Tick -= OnScrollTimerTick;
                    scrollTimer.Stop();
                    scrollTimer.Dispose();
                    scrollTimer = null;
                }

                if (focusInOutAni != null)
                {
                    focusInOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInOutAni.Dispose();
                    focusInOutAni = null;
                }

                if (appearAni != null)
                {
                    appearAni.Stop(AnimationPlayer.EndActions.Cancel);
                    appearAni.Dispose();
                    appearAni = null;
                }

                // Views are handed back through UnloadItem and UnloadBufferItem, which call the
                // bridge, so the bridge must still be set at this point.
                foreach (LayoutItem li in layoutItemList)
                {
                    UnloadItem(li);
                    UnloadBufferItem(li);

                    if (itemGroup != null)
                    {
                        itemGroup.Remove(li);
                    }

                    li.Dispose();
                }
                layoutItemList.Clear();

                if (itemGroup != null)
                {
                    Remove(itemGroup);
                    itemGroup.Dispose();
                    itemGroup = null;
                }
            }

            base.Dispose(type);
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D(string.Format("[{0}] Width: {1} Height: {2}", Name, SizeWidth, SizeHeight));
            // The first update stores the attributes and seeds the settings. Nullable settings are
            // taken from the attributes only when a property setter has not set them already, so
            // values set in code win over the style. Mask URLs, borders and image attributes are
            // taken as given. The layout is built here only if a bridge already exists; otherwise
            // SetBridge builds it.
            if (this.attrs == null)//first update
            {
                this.attrs = attrs;

                Banner.Attributes at = attrs as Banner.Attributes;
                if (at != null)
                {
                    if (normalItemSpacing == null && at.NormalItemSpacing != null)
                    {
                        normalItemSpacing = at.NormalItemSpacing.Value;
                    }

                    if (focusItemSpacing == null && at.FocusItemSpacing != null)
                    {
                        focusItemSpacing = at.FocusItemSpacing.Value;
                    }

                    if (normalItemScaleFactor == null && at.NormalItemScaleFactor != null)
                    {
                        normalItemScaleFactor = at.NormalItemScaleFactor.Value;
                    }

                    if (focusItemScaleFactor == null && at.FocusItemScaleFactor != null)
                    {
                        focusItemScaleFactor = at.FocusItemScaleFactor.Value;
                    }

                    if (normalMaskStrokeColor == null && at.NormalMaskStrokeColor != null)
                    {
                        normalMaskStrokeColor = at.NormalMaskStrokeColor;
                    }

                    if (normalMaskStrokeWidth == null && at.NormalMaskStrokeWidth != null)
                    {
                        normalMaskStrokeWidth = at.NormalMaskStrokeWidth.Value;
                    }

                    normalMaskImageURL = at.NormalMaskImageURL;
                    normalMaskImageBorder = at.NormalMaskImageBorder;
                    normalMaskImageAttrs = at.NormalMaskImageAttrs;

                    if (focusMaskStrokeColor == null && at.FocusMaskStrokeColor != null)
                    {
                        focusMaskStrokeColor = at.FocusMaskStrokeColor;
                    }

                    if (focusMaskStrokeWidth == null && at.FocusMaskStrokeWidth != null)
                    {
                        focusMaskStrokeWidth = at.FocusMaskStrokeWidth.Value;
                    }

                    focusMaskImageURL = at.FocusMaskImageURL;
                    focusMaskImageBorder = at.FocusMaskImageBorder;
                    focusMaskImageAttrs = at.FocusMaskImageAttrs;

                    // TextAttrs.PointSize is taken as the font size only when TextFontSize was not
                    // set first.
                    if (textFontSize == null && at.TextAttrs != null)
                    {
                        textFontSize = at.TextAttrs.PointSize;
                    }

                    if (bridge != null)
                    {
                        InitializeLayout();
                        Load();
                        Appear(flagAppearAni);
                    }
                }
            }
            else//update
            {
                // Later updates only restyle masks and labels; spacing, scale and timing values
                // are not read again. For each of the focus and normal masks, one form is applied,
                // checked in this order: image attributes, then a changed URL, then a changed
                // stroke. The new value is also written into the stored attributes, so later
                // comparisons use it.
                if (this.attrs is Banner.Attributes at && attrs is Banner.Attributes att)
                {
                    if (flagMask && layoutItemList.Count > 0)
                    {
                        if (att.FocusMaskImageAttrs != null && att.FocusMaskImageAttrs.ResourceURL != null)
                        {
                            TNLog.D(string.Format("Update focusMaskImageAttrs.ResourceURL: {0} Opacity: {1}", att.FocusMaskImageAttrs.ResourceURL, att.FocusMaskImageAttrs.Opacity));
                            focusMaskImageAttrs = at.FocusMaskImageAttrs = att.FocusMaskImageAttrs;
                            // The focus mask is drawn on slot 0 only while the banner is focused.
                            // When unfocused, the new value is picked up at the next focus-in.
                            if (IsFocused)
                            {
                                Control.ApplyAttributes(layoutItemList[0].maskBG, focusMaskImageAttrs);
                            }
                        }
                        else if (att.FocusMaskImageURL != null && !att.FocusMaskImageURL.Equals(at.FocusMaskImageURL))
                        {
                            TNLog.D("Update FocusMaskImageURL: " + att.FocusMaskImageURL);
                            focusMaskImageURL = at.FocusMaskImageURL = att.FocusMaskImageURL;
                            focusMaskImageBorder = at.FocusMaskImageBorder = att.FocusMaskImageBorder;
                            if (IsFocused)
                            {
                                layoutItemList[0].maskBG.ResourceUrl = focusMaskImageURL;
                                layoutItemList[0].maskBG.Border = focusMaskImageBorder;
                            }
                        }
                        else if ((att.FocusMaskStrokeColor != null && !att.FocusMaskStrokeColor.Equals(at.FocusMaskStrokeColor)) || (att.FocusMaskStrokeWidth != null && !att.FocusMaskStrokeWidth.Equals(at.FocusMaskStrokeWidth)))
                        {
                            focusMaskStrokeColor = at.FocusMaskStrokeColor = att.FocusMaskStrokeColor;
                            focusMaskStrokeWidth = at.FocusMaskStrokeWidth = att.FocusMaskStrokeWidth;
                            if (IsFocused)
                            {
                                PropertyMap map = new PropertyMap();
                                map.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                                .Add(BorderVisualProperty.Color, new PropertyValue(focusMaskStrokeColor))
                                .Add(BorderVisualProperty.Size, new PropertyValue(focusMaskStrokeWidth ?? 1));
                                layoutItemList[0].maskBG.Image = map;
                            }
                        }

                        // When focused, slot 0 keeps the focus mask, so the normal mask starts at
                        // slot 1. When unfocused, every slot gets the normal mask, the centre
                        // included.
                        int start = IsFocused ? 1 : 0;
                        if (att.NormalMaskImageAttrs != null && att.NormalMaskImageAttrs.ResourceURL != null)
                        {
                            TNLog.D(string.Format("Update normalMaskImageAttrs.ResourceURL: {0} Opacity: {1}", att.NormalMaskImageAttrs.ResourceURL, att.NormalMaskImageAttrs.Opacity));
                            normalMaskImageAttrs = at.NormalMaskImageAttrs = att.NormalMaskImageAttrs;
                            for (int i = start; i < layoutItemList.Count; ++i)
                            {
                                Control.ApplyAttributes(layoutItemList[i].maskBG, normalMaskImageAttrs);
                            }
                        }
                        else if (att.NormalMaskImageURL != null && !att.NormalMaskImageURL.Equals(at.NormalMaskImageURL))
                        {
                            TNLog.D("Update NormalMaskImageURL: " + att.NormalMaskImageURL);
                            normalMaskImageURL = at.NormalMaskImageURL = att.NormalMaskImageURL;
                            normalMaskImageBorder = at.NormalMaskImageBorder = att.NormalMaskImageBorder;
                            for (int i = start; i < layoutItemList.Count; ++i)
                            {
                                layoutItemList[i].maskBG.ResourceUrl = normalMaskImageURL;
                                layoutItemList[i].maskBG.Border = normalMaskImageBorder;
                            }
                        }
                        else if ((att.NormalMaskStrokeColor != null && !att.NormalMaskStrokeColor.Equals(at.NormalMaskStrokeColor)) || (att.NormalMaskStrokeWidth != null && !att.NormalMaskStrokeWidth.Equals(at.NormalMaskStrokeWidth)))
                        {
                            normalMaskStrokeColor = at.NormalMaskStrokeColor = att.NormalMaskStrokeColor;
                            normalMaskStrokeWidth = at.NormalMaskStrokeWidth = att.NormalMaskStrokeWidth;
                            for (int i = start; i < layoutItemList.Count; ++i)
                            {
                                PropertyMap map = new PropertyMap();
                                map.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                                .Add(BorderVisualProperty.Color, new PropertyValue(normalMaskStrokeColor))
                                .Add(BorderVisualProperty.Size, new PropertyValue(normalMaskStrokeWidth ?? 1));
                                layoutItemList[i].maskBG.Image = map;
                            }
                        }
                    }

                    // The incoming attributes' PointSize is overwritten with the stored font size
                    // before being applied, so TextFontSize keeps precedence. This writes into the
                    // attributes object passed to the update.
                    if (att.TextAttrs != null)
                    {
                        foreach (LayoutItem layout in layoutItemList)
                        {
                            att.TextAttrs.PointSize = textFontSize;
                            Control.ApplyAttributes(layout.currentText, att.TextAttrs);
                            Control.ApplyAttributes(layout.bufferText, att.TextAttrs);
                        }
                    }
                }
            }
        }

        private void InitializeLayout()
        {
            // Needs a bridge with at least one group and the first attributes update. Slots are
            // built only once; later calls return at once.
            if (bridge == null || attrs == null || bridge.GetGroupCount() == 0)
            {
                return;
            }

            if (layoutItemList.Count != 0)
            {
                return;
            }
            TNLog.I("[" + Name + "] Create layout items.");

            // Every slot takes the size of group 0 item 0, so all slots share one size whatever
            // the other items report.
            Size normalSize = bridge.GetNormalSize(0, 0);
            float totalWidth = 0;
            float offset = 0;

            int i = 0;
            // The spacing depends on whether the banner has focus when the slots are built.
            // PlayFocusInOutAni recomputes the positions when focus changes.
            float spacing = IsFocused ? focusItemSpacing ?? 0 : normalItemSpacing ?? 0;
            TNLog.I(string.Format("[{0}] itemSpacing: {1}.focusItemSpacing: {2} normalItemSpacing: {3}", Name, spacing, focusItemSpacing, normalItemSpacing));
            // Adds the centre slot, then one left/right pair per step, until the summed widths
            // plus two spacings per step reach the banner width. Example: width 1920, item width
            // 400 and spacing 20 give 440 after the centre, 1280 after pair 1 and 2120 after pair
            // 2, so five slots are built.
            do
            {
                if (i == 0)
                {
                    LayoutItem layoutItem = new LayoutItem()
                    {
                        Name = "LayoutItem-M",
                        Size = normalSize,
                    };
                    InitLayoutItem(layoutItem);
                    layoutItem.EnableText = flagFocusText;
                    itemGroup.Add(layoutItem);
                    layoutItem.rect.Width = normalSize.Width;
                    layoutItem.rect.Height = normalSize.Height;
                    layoutItemList.Add(layoutItem);

                    totalWidth += normalSize.Width;

                    layoutItem.layoutIndex = 0;
                    // Taps are detected per slot so the handler can read the tapped slot's
                    // layoutIndex.
                    tapGestureDetector.Attach(layoutItem);

                    // When built while focused, the centre gets the focus mask and the side slots
                    // are pushed out by offset. Example: width 400 with focus factor 1.2 and
                    // normal factor 0.9 gives (int)(400 × 0.2 / 2) = 40 plus (int)(400 × -0.1 / 2)
                    // = -20, so offset is 20.
                    if (IsFocused)
                    {
                        if (flagMask)
                        {
                            if (focusMaskImageAttrs != null)
                            {
                                Control.ApplyAttributes(layoutItem.maskBG, focusMaskImageAttrs);
                            }
                            else if (focusMaskImageURL != null)
                            {
                                layoutItem.maskBG.ResourceUrl = focusMaskImageURL;
                                layoutItem.maskBG.Border = focusMaskImageBorder;
                            }
                            else if (focusMaskStrokeColor != null)
                            {
                                PropertyMap map = new PropertyMap();
                                map.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                                .Add(BorderVisualProperty.Color, new PropertyValue(focusMaskStrokeColor))
                                .Add(BorderVisualProperty.Size, new PropertyValue(focusMaskStrokeWidth ?? 1));
                                layoutItem.maskBG.Image = map;
                            }
                        }

                        float focusFactor = focusItemScaleFactor ?? 1;
                        offset = (int)(normalSize.Width * (focusFactor - 1) / 2);

                        float normalFactor = normalItemScaleFactor ?? 1;
                        offset += (int)(normalSize.Width * (normalFactor - 1) / 2);


                        TNLog.D(string.Format("[{0}] offset: {1}.", Name, offset));
                    }
                }
                else
                {
                    LayoutItem layoutIL = new LayoutItem()
                    {
                        Name = "LayoutItem-L" + i.ToString(),
                        Size = normalSize,
                    };
                    InitLayoutItem(layoutIL);
                    layoutIL.EnableText = flagNormalText;
                    itemGroup.Add(layoutIL);
                    layoutIL.rect.Width = normalSize.Width;
                    layoutIL.rect.Height = normalSize.Height;
                    // The left slot of pair i sits at -(width + spacing) × i - offset. With the
                    // numbers above and spacing 40, pair 1 is at -460 and the matching right slot
                    // at 460.
                    layoutIL.rect.X = -(normalSize.Width + spacing) * i - offset;
                    layoutItemList.Add(layoutIL);
                    totalWidth += normalSize.Width;

                    layoutIL.layoutIndex = -i;
                    tapGestureDetector.Attach(layoutIL);

                    LayoutItem layoutIR = new LayoutItem()
                    {
                        Name = "LayoutItem-R" + i.ToString(),
                        Size = normalSize,
                    };
                    InitLayoutItem(layoutIR);
                    layoutIR.EnableText = flagNormalText;
                    itemGroup.Add(layoutIR);
                    layoutIR.rect.Width = normalSize.Width;
                    layoutIR.rect.Height = normalSize.Height;
                    layoutIR.rect.X = (normalSize.Width + spacing) * i + offset;
                    layoutItemList.Add(layoutIR);
                    totalWidth += normalSize.Width;

                    layoutIR.layoutIndex = i;
                    tapGestureDetector.Attach(layoutIR);
                }

                ++i;
                totalWidth += spacing * 2;
            } while (totalWidth < SizeWidth);
        }

        private void InitLayoutItem(LayoutItem layoutItem)
        {
            if (null == layoutItem || bridge == null || attrs == null)
            {
                return;
            }

            Banner.Attributes at = attrs as Banner.Attributes;
            if (at != null)
            {
                //add mask
                if (flagMask)
                {
                    // The mask source priority is image attributes, then URL with border, then a
                    // border visual drawn with the stroke color and a width that defaults to 1.
                    // The mask is shown whenever masks are enabled, even when none of the three is
                    // set.
                    if (normalMaskImageAttrs != null)
                    {
                        TNLog.D(string.Format("[{0}-{1}] normalMaskImageAttrs..ResourceURL: {2} Opacity: {3}", Name, layoutItem.Name, normalMaskImageAttrs.ResourceURL, normalMaskImageAttrs.Opacity));
                        Control.ApplyAttributes(layoutItem.maskBG, normalMaskImageAttrs);
                    }
                    else if (normalMaskImageURL != null)
                    {
                        TNLog.D("[" + Name + "-" + layoutItem.Name + "] normalMaskImageURL: " + normalMaskImageURL);
                        layoutItem.maskBG.ResourceUrl = normalMaskImageURL;
                        layoutItem.maskBG.Border = normalMaskImageBorder;
                    }
                    else if (normalMaskStrokeColor != null)
                    {
                        TNLog.D(string.Format("[{0}-{1}] NormalMaskStroke Color: ({2}, {3}, {4}, {5}) Width: {6}", Name, layoutItem.Name, normalMaskStrokeColor.R, normalMaskStrokeColor.G, normalMaskStrokeColor.B, normalMaskStrokeColor.A, normalMaskStrokeWidth));
                        PropertyMap map = new PropertyMap();
                        map.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                        .Add(BorderVisualProperty.Color, new PropertyValue(normalMaskStrokeColor))
                        .Add(BorderVisualProperty.Size, new PropertyValue(normalMaskStrokeWidth ?? 1));
                        layoutItem.maskBG.Image = map;
                    }
                    layoutItem.maskBG.Show();
                }

                layoutItem.currentText.PositionY = textSpacing;
                layoutItem.bufferText.PositionY = textSpacing;

                if (at.TextAttrs != null)
                {
                    // The font size from TextFontSize overrides the style's PointSize, and the
                    // value is written into the stored attributes.
                    at.TextAttrs.PointSize = textFontSize;
                    Control.ApplyAttributes(layoutItem.currentText, at.TextAttrs);
                    Control.ApplyAttributes(layoutItem.bufferText, at.TextAttrs);
                }
            }
        }

        private void Initialize()
        {
            // Clips slots that extend past the banner edges.
            ClippingMode = ClippingModeType.ClipToBoundingBox;

            // Container for all slots. It is anchored at the top centre, so each slot's rect.X is
            // an offset from the horizontal centre and ListPositionY moves the row down.
            itemGroup = new View()
            {
                Name = "ItemGroup",
                ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                PositionUsesPivotPoint = true,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FitToChildren,
            };
            Add(itemGroup);

            // The handler repositions the side slots when the UI direction changes.
            UIDirectionChangedEvent += OnUIDirectionChagned;

            panGestureDetector = new PanGestureDetector();
            panGestureDetector.AddDirection(PanGestureDetector.DirectionHorizontal);
            panGestureDetector.Attach(itemGroup);
            panGestureDetector.Detected += OnPanGestureDetected;

            // Not attached here; InitializeLayout attaches each slot as it creates it.
            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.Detected += OnTapGestureDetected;

        }

        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Only the end of a pan is acted on, and only its horizontal velocity counts. A
            // negative velocity (fingers moving left) advances focus rightward, a positive one
            // moves it back, and zero does nothing. MoveFocus then mirrors the direction in RTL.
            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                return;
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                TNLog.I(string.Format("*Pan* State:{0} Displacement.x:{1} Velocity.x:{2} ScreenPosition.x:{3}", e.PanGesture.State, e.PanGesture.Displacement.X, e.PanGesture.Velocity.X, e.PanGesture.ScreenPosition.X));

                if (e.PanGesture.Velocity.X < 0)
                {
                    //move right
                    MoveFocus(Direction.Right);

                }
                else if (e.PanGesture.Velocity.X > 0)
                {
                    //move left
                    MoveFocus(Direction.Left);
                }
            }
        }

        private void OnTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            // Only taps on slots are handled. The tapped slot's signed distance is added to the
            // focused index with wrap-around. Example: 5 items, focus at index 1 and a tap on the
            // slot at distance -2 give (1 - 2 + 5) % 5 = 4. With no focus, GetItemIndexInList
            // gives -1 and the sum starts from that.
            LayoutItem item = e.View as LayoutItem;
            if (item == null)
            {
                return;
            }

            TNLog.I(string.Format("*Tap* {0} layoutItem.layoutIndex: {1}", item.Name, item.layoutIndex));

            if (itemList.Count == 0)
            {
                return;
            }

            int focusIndex = GetItemIndexInList(focusGroupIndex, focusItemIndex);
            focusIndex = (focusIndex + item.layoutIndex + itemList.Count) % itemList.Count;
            int groupIndex = itemList[focusIndex].groupIndex;
            int itemIndex = itemList[focusIndex].itemIndex;

            // Focus is requested through TouchFocusManager. ItemSelected is then raised with the
            // tapped group and item in param[0] and param[1].
            TouchFocusManager.Instance.SetFocus(this, groupIndex, itemIndex);

            BannerEventArgs e1 = new BannerEventArgs()
            {
                EventType = BannerEventType.ItemSelected,
            };
            e1.param[0] = groupIndex;
            e1.param[1] = itemIndex;
            bannerEventHandlers?.Invoke(this, e1);
        }

        public override bool OnKey(Key key)
        {
            // Only the key-down of Return is handled, and only when select motion is enabled. It
            // plays the Select audio feedback pattern and the press pulse, then raises
            // ItemSelected for the focused item, which may be -1, -1 if nothing is focused. The
            // method returns false in every case, so the key is not reported as consumed.
            if (key.State == Key.StateType.Down)
            {
                string keyName = key.KeyPressedName;
                switch (keyName)
                {
                    case "Return":
                        if (flagPressFeedback)
                        {
                            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                            PlayPressFeedbackAni();
                            BannerEventArgs e = new BannerEventArgs()
                            {
                                EventType = BannerEventType.ItemSelected,
                            };
                            e.param[0] = focusGroupIndex;
                            e.param[1] = focusItemIndex;
                            bannerEventHandlers?.Invoke(this, e);
                        }
                        break;
                }
            }
            return false;
        }

        private bool IsGroupIndexValid(int groupIndex)
        {
            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return false;
            }

            int groupCount = bridge.GetGroupCount();
            // Validity is judged against the bridge's current counts, not against itemList.
            return groupIndex >= 0 && groupIndex < groupCount;
        }

        private bool IsItemIndexValid(int groupIndex, int itemIndex)
        {
            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return false;
            }

            if (!IsGroupIndexValid(groupIndex))
            {
                TNLog.W(string.Format("Invalid group index {0}", groupIndex));
                return false;
            }

            int itemCount = bridge.GetItemCount(groupIndex);
            return itemIndex >= 0 && itemIndex < itemCount;
        }

        private int GetItemIndexInList(int groupIndex, int itemIndex)
        {
            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return -1;
            }

            // Computes the flat position by adding the item counts of all earlier groups, then
            // checks that itemList holds that exact pair at that position. Example: counts 3 and 2
            // with group 1 item 1 give 3 + 1 = 4. A mismatch or an out-of-range result gives -1.
            int index = 0;
            int groupCount = bridge.GetGroupCount();
            for (int i = 0; i < groupCount; ++i)
            {
                int itemCount = bridge.GetItemCount(i);
                if (i == groupIndex)
                {
                    index += itemIndex;
                    if (index >= itemList.Count)
                    {
                        TNLog.W(string.Format("Invalid index: {0}, itemList.Count: {1} !", index, itemList.Count));
                        return -1;
                    }
                    if (itemList[index].groupIndex != groupIndex || itemList[index].itemIndex != itemIndex)
                    {
                        TNLog.W(string.Format("Invalid itemList[{0}].groupIndex: {1}, itemList[{2}].itemIndex: {3} !", index, itemList[index].groupIndex, index, itemList[index].itemIndex));
                        return -1;
                    }
                    TNLog.D(string.Format("[{0}] groupIndex: {1}, itemIndex: {2} indexInList: {3}/{4}", Name, groupIndex, itemIndex, index, itemList.Count));

                    return index;
                }
                index += itemCount;
            }

            // Reached only when groupIndex matches no bridge group, including -1. The entries past
            // the bridge's total are searched, so an entry still in itemList beyond the bridge
            // counts can be found; otherwise the result is -1.
            for (int i = index; i < itemList.Count; ++i)
            {
                if (itemList[i].groupIndex == groupIndex && itemList[i].itemIndex == itemIndex)
                {
                    return i;
                }
            }

            return -1;
        }

        private bool LoadLayoutItems(int groupIndex, int itemIndex)
        {
            TNLog.I(string.Format("[{0}] Reload layout items. groupIndex: {1}, itemIndex: {2} layout count: {3}", Name, groupIndex, itemIndex, layoutItemList.Count));
            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return false;
            }

            if (layoutItemList.Count == 0)
            {
                return false;
            }

            int index = GetItemIndexInList(groupIndex, itemIndex);
            if (index == -1)
            {
                return false;
            }
            TNLog.D(string.Format("groupIndex: {0}, itemIndex: {1} index: {2}/{3}", groupIndex, itemIndex, index, itemList.Count));

            // Looping is off for a single item, which stops that item from repeating in every
            // slot.
            bool loop = itemList.Count != 1 && flagLoop;
            int j = 0;
            // Fills slots in list order: the centre gets the focused item, then for each distance
            // i the left slot gets index - i and the right slot gets index + i. Example: 5 items,
            // focus at 0, five slots and looping give items 0, 4, 1, 3, 2. Without looping the
            // left slots are emptied instead: 0, empty, 1, empty, 2.
            LoadItem(layoutItemList[j++], itemList[index]);
            for (int i = 1; i <= layoutItemList.Count / 2; ++i)
            {
                int idx = index - i;
                if (idx < 0 && loop)
                {
                    // C# % keeps the sign of the dividend, so when i exceeds the item count the
                    // wrapped index stays negative and that slot is emptied below. Example: 2
                    // items, index 0 and i = 3 give (-3 + 2) % 2 = -1.
                    idx = (idx + itemList.Count) % itemList.Count;
                }

                TNLog.D(string.Format("loop: {0} L: {1}", loop, idx));
                if (idx >= 0)
                {
                    LoadItem(layoutItemList[j++], itemList[idx]);
                }
                else
                {
                    UnloadItem(layoutItemList[j++]);
                }

                idx = index + i;
                if (idx >= itemList.Count && loop)
                {
                    // On the right side % always yields an index inside the list, so with looping
                    // on every right slot gets an item.
                    idx %= itemList.Count;
                }
                TNLog.D(string.Format("loop: {0} R: {1}", loop, idx));
                if (idx < itemList.Count)
                {
                    LoadItem(layoutItemList[j++], itemList[idx]);
                }
                else
                {
                    UnloadItem(layoutItemList[j++]);
                }
            }

            return true;
        }

        private void LoadBufferItems(int groupIndex, int itemIndex)
        {
            TNLog.I(string.Format("[{0}] Reload buffer items. groupIndex: {1}, itemIndex: {2} layout count: {3}", Name, groupIndex, itemIndex, layoutItemList.Count));
            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return;
            }

            if (layoutItemList.Count == 0 || itemList.Count == 0)
            {
                return;
            }

            int index = GetItemIndexInList(groupIndex, itemIndex);
            if (index == -1)
            {
                return;
            }
            TNLog.D(string.Format("groupIndex: {0}, itemIndex: {1} index: {2}/{3}", groupIndex, itemIndex, index, itemList.Count));

            // Uses the same placement rule as LoadLayoutItems but fills each slot's buffer, so the
            // current views stay visible until the flips run.
            bool loop = itemList.Count != 1 && flagLoop;
            int j = 0;
            LoadBufferItem(layoutItemList[j++], itemList[index]);
            for (int i = 1; i <= layoutItemList.Count / 2; ++i)
            {
                int idx = index - i;
                if (idx < 0 && loop)
                {
                    idx = (idx + itemList.Count) % itemList.Count;
                }

                TNLog.D(string.Format("loop: {0} L: {1}", loop, idx));
                if (idx >= 0)
                {
                    LoadBufferItem(layoutItemList[j++], itemList[idx]);
                }
                else
                {
                    UnloadBufferItem(layoutItemList[j++]);
                }

                idx = index + i;
                if (idx >= itemList.Count && loop)
                {
                    idx %= itemList.Count;
                }
                TNLog.D(string.Format("loop: {0} R: {1}", loop, idx));
                if (idx < itemList.Count)
                {
                    LoadBufferItem(layoutItemList[j++], itemList[idx]);
                }
                else
                {
                    UnloadBufferItem(layoutItemList[j++]);
                }
            }
        }

        private void Load()
        {
            if (attrs == null)
            {
                return;
            }

            // Assumes a bridge is set; SetBridge and OnUpdate call this only after checking that
            // one is.
            if (bridge.GetGroupCount() == 0)
            {
                return;
            }

            TNLog.I("[" + Name + "] Load Items.");
            // With no focus yet (-1, -1) the lookup fails and nothing is loaded, so the slots fill
            // on the first SetFocus. Indices stored by SetFoucsItemIndex before the first update
            // are used here.
            LoadLayoutItems(focusGroupIndex, focusItemIndex);

            // Reports the current focus through ChangeFocus, so the bridge and listeners receive
            // the initial view. The from and to indices are equal in this event.
            ChangeFocus(focusGroupIndex, focusItemIndex, layoutItemList[0].currentView);
        }

        private void LoadItem(LayoutItem layoutItem, BannerItem item)
        {
            if (layoutItem == null || item == null)
            {
                TNLog.W(string.Format("Load {0} to {1} !", layoutItem, item));
                return;
            }

            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return;
            }

            // Requesting the BannerItem already shown does nothing; the match is by reference, not
            // by indices.
            if (layoutItem.attachedItem == item)
            {
                TNLog.W(string.Format("Item {0},{1} Already attached !", item.groupIndex, item.itemIndex));
                return;
            }

            TNLog.D(string.Format("[{0}-{1}] item groupIndex: {2}, itemIndex: {3}", Name, layoutItem.Name, item.groupIndex, item.itemIndex));

            // A running flip is finished first, so currentView is the settled view before it is
            // replaced.
            layoutItem.StopFocusChangeAni();

            int type = bridge.GetItemType(item.groupIndex, item.itemIndex);

            // Views are recycled between items. A different item type sends the old view back to
            // the bridge and a new one is requested, while the same type reuses the view through
            // bridge.UpdateItem.
            if (layoutItem.currentViewType != type)
            {
                UnloadItem(layoutItem);
            }

            if (layoutItem.currentView == null)
            {
                layoutItem.currentView = bridge.GetItemView(item.groupIndex, item.itemIndex);
                // If the bridge returns no view, the slot stays empty and attachedItem is not set
                // to the new item.
                if (layoutItem.currentView == null)
                {
                    TNLog.W(string.Format("Load item {0},{1} currentView is null !!", item.groupIndex, item.itemIndex));
                    return;
                }
                layoutItem.currentViewType = type;
                layoutItem.content.Add(layoutItem.currentView);
            }
            else
            {
                bridge.UpdateItem(item.groupIndex, item.itemIndex, layoutItem.currentView);
            }

            // Keeps the mask above the newly added view.
            layoutItem.maskBG.RaiseToTop();

            layoutItem.currentView.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            layoutItem.currentView.PivotPoint = Tizen.NUI.PivotPoint.Center;
            layoutItem.currentView.PositionUsesPivotPoint = true;
            // The item view is centred in the slot and made 60 wider and 34 taller than the slot's
            // rect, so content clips its edges. Example: a 400 × 225 slot gets a 460 × 259 view.
            layoutItem.currentView.Size = new Size(layoutItem.rect.Width + 60, layoutItem.rect.Height + 34, 0);

            // The voice index records this banner and the item's group and item. Voice touch is
            // disabled for side slots while side text is off, and enabled otherwise.
            if (layoutItem.currentView is Control control)
            {
                control.VoiceIndex.TargetControl = this;
                control.VoiceIndex.IndexOfXAxis = item.groupIndex;
                control.VoiceIndex.IndexOfYAxis = item.itemIndex;
                if (layoutItem != layoutItemList[0] && !flagNormalText)
                {
                    control.StateVoiceTouchEnable = false;
                }
                else
                {
                    control.StateVoiceTouchEnable = true;
                }
                TNLog.I(string.Format("[Name : {0}] item {1} on {2} StateVoiceTouchEnable set to {3}", Name, control.Name, layoutItem.Name, control.StateVoiceTouchEnable));
            }
            else
            {
                TNLog.I(string.Format("[Name : {0}] Item view is not Control class", Name));
            }
             

            string text = bridge.GetTextString(item.groupIndex, item.itemIndex);
            if (text != null)
            {
                layoutItem.currentText.Text = text;

                // The label is shown when this item is the focused one and focus text is on, or
                // when it is another item and side text is on. The test uses the item's indices,
                // not the slot. A null text hides the label.
                if ((item.groupIndex == focusGroupIndex && item.itemIndex == focusItemIndex && flagFocusText) || ((item.groupIndex != focusGroupIndex || item.itemIndex != focusItemIndex) && flagNormalText))
                {
                    layoutItem.currentText.Opacity = 1;
                }
                else
                {
                    layoutItem.currentText.Opacity = 0;
                }
            }
            else
            {
                layoutItem.currentText.Opacity = 0;
            }

            layoutItem.attachedItem = item;
        }

        private void LoadBufferItem(LayoutItem layoutItem, BannerItem item)
        {
            if (layoutItem == null || item == null)
            {
                TNLog.W(string.Format("Load {0} to {1} !", layoutItem, item));
                return;
            }

            if (bridge == null)
            {
                TNLog.W("AmbientBannerBridge object is null !");
                return;
            }

            // After a flip, the buffer holds the previous item's view outside content. If the same
            // item is requested again, that view is re-added to content without asking the bridge.
            if (layoutItem.bufferedItem == item)
            {
                TNLog.W(string.Format("Item {0},{1} Already attached !", item.groupIndex, item.itemIndex));
                if (layoutItem.bufferView != null)
                {
                    layoutItem.content.Add(layoutItem.bufferView);
                }
                return;
            }

            TNLog.D(string.Format("[{0}-{1}] item groupIndex: {2}, itemIndex: {3}", Name, layoutItem.Name, item.groupIndex, item.itemIndex));

            layoutItem.StopFocusChangeAni();

            int type = bridge.GetItemType(item.groupIndex, item.itemIndex);

            if (layoutItem.bufferViewType != type)
            {
                UnloadBufferItem(layoutItem);
            }

            if (layoutItem.bufferView == null)
            {
                layoutItem.bufferView = bridge.GetItemView(item.groupIndex, item.itemIndex);
                if (layoutItem.bufferView == null)
                {
                    TNLog.W(string.Format("Load item {0},{1} bufferView is null !!", item.groupIndex, item.itemIndex));
                    return;
                }
                layoutItem.bufferViewType = type;
            }
            else
            {
                bridge.UpdateItem(item.groupIndex, item.itemIndex, layoutItem.bufferView);
            }

            // The view is added on every load because the last flip swap may have removed it from
            // content. It starts transparent, and PlayFlipAni fades it in.
            layoutItem.content.Add(layoutItem.bufferView);

            layoutItem.bufferView.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            layoutItem.bufferView.PivotPoint = Tizen.NUI.PivotPoint.Center;
            layoutItem.bufferView.PositionUsesPivotPoint = true;
            layoutItem.bufferView.Size = new Size(layoutItem.rect.Width + 60, layoutItem.rect.Height + 34, 0);
            layoutItem.bufferView.Opacity = 0;

            if (layoutItem.bufferView is Control control)
            {
                control.VoiceIndex.TargetControl = this;
                control.VoiceIndex.IndexOfXAxis = item.groupIndex;
                control.VoiceIndex.IndexOfYAxis = item.itemIndex;
                if (layoutItem != layoutItemList[0] && !flagNormalText)
                {
                    control.StateVoiceTouchEnable = false;
                }
                else
                {
                    control.StateVoiceTouchEnable = true;
                }
                TNLog.I(string.Format("[Name : {0}] item {1} on {2} StateVoiceTouchEnable set to {3}", Name, control.Name, layoutItem.Name, control.StateVoiceTouchEnable));
            }
            else
            {
                TNLog.I(string.Format("[Name : {0}] Item view is not Control class", Name));
            }

            // The label opacity is not set here; PlayFlipAni fades the label in only if the slot's
            // text is enabled. A null text keeps the label's previous string.
            string text = bridge.GetTextString(item.groupIndex, item.itemIndex);
            if (text != null)
            {
                layoutItem.bufferText.Text = text;
            }

            layoutItem.bufferedItem = item;
        }

        private void UnloadItem(LayoutItem layoutItem)
        {
            // Removes the current view from the slot and hands it back to the bridge together with
            // the item it showed. If no item is attached, the view is only dropped from the slot,
            // without a bridge call. currentViewType is kept.
            if (layoutItem != null && layoutItem.currentView != null)
            {
                TNLog.D("[" + Name + "-" + layoutItem.Name + "] currentView: " + layoutItem.currentView?.Name);
                layoutItem.content.Remove(layoutItem.currentView);
                if (layoutItem.attachedItem != null)
                {
                    TNLog.D(string.Format("[{0}] Unload item groupIndex: {1}, itemIndex: {2}", Name, layoutItem.attachedItem.groupIndex, layoutItem.attachedItem.itemIndex));
                    bridge.UnloadItem(layoutItem.attachedItem.groupIndex, layoutItem.attachedItem.itemIndex, layoutItem.currentView);
                    layoutItem.attachedItem = null;
                }
                layoutItem.currentView = null;
            }
        }

        private void UnloadBufferItem(LayoutItem layoutItem)
        {
            // Buffer counterpart of UnloadItem. SetBridge and Dispose also use it to release views
            // cached after flips.
            if (layoutItem != null && layoutItem.bufferView != null)
            {
                TNLog.D("[" + Name + "-" + layoutItem.Name + "] bufferView: " + layoutItem.bufferView?.Name);
                layoutItem.content.Remove(layoutItem.bufferView);
                if (layoutItem.bufferedItem != null)
                {
                    TNLog.D(string.Format("[{0}] Unload buffered item groupIndex: {1}, itemIndex: {2}", Name, layoutItem.bufferedItem.groupIndex, layoutItem.bufferedItem.itemIndex));
                    bridge.UnloadItem(layoutItem.bufferedItem.groupIndex, layoutItem.bufferedItem.itemIndex, layoutItem.bufferView);
                    layoutItem.bufferedItem = null;
                }
                layoutItem.bufferView = null;
            }
        }

        private void Appear(bool flagAni = true, float opacityStart = 0, float opacityEnd = 1, float scaleStart = 0.96f, float scaleEnd = 1)
        {
            // Without slots, the request is remembered and this call does nothing else, so the
            // entry motion runs animated once the layout is built.
            if (layoutItemList.Count == 0)
            {
                flagAppearAni = true;
                return;
            }

            if (appearAni == null)
            {
                appearAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                appearAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
            }
            else if (appearAni.State == AnimationPlayer.States.Playing)
            {
                // A second request while an appear animation is playing is ignored.
                return;
            }

            if (focusInOutAni != null && focusInOutAni.State == AnimationPlayer.States.Playing)
            {
                focusInOutAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            flagAppearAni = false;
            TNLog.D(string.Format("[{0}] flagAni: {1} opacityStart: {2} opacityEnd: {3} scaleStart: {4} scaleEnd: {5}", Name, flagAni, opacityStart, opacityEnd, scaleStart, scaleEnd));
            appearAni.Clear();

            int index = 0;
            LayoutItem li = layoutItemList[index++];
            float scaleFactor = 1;
            float unFocusScaleFactor = 1;
            // The focus scale factors apply only when focused; otherwise every slot ends at scale
            // 1.
            if (IsFocused)
            {
                if (focusItemScaleFactor != null)
                {
                    scaleFactor = focusItemScaleFactor.Value;
                }
                if (normalItemScaleFactor != null)
                {
                    unFocusScaleFactor = normalItemScaleFactor.Value;
                }
            }
            int xMoveTimeInterval = 0;
            li.RaiseToTop();
            if (li.attachedItem != null)
            {
                // A scale start of 1 means no zoom, and the centre's scale is then left untouched.
                // When animated, the side motion waits for the centre: xMoveTimeInterval becomes
                // 1000 if the centre scales or fades, so the sides run from 1000 to 2000 ms.
                if (!scaleStart.Equals(1))
                {
                    if (flagAni)
                    {
                        li.Scale = new Vector3(scaleFactor * scaleStart, scaleFactor * scaleStart, 1);
                        appearAni.AnimateTo(li, "Scale", new Vector3(scaleFactor, scaleFactor, 1), 0, 1000);
                        xMoveTimeInterval = 1000;
                    }
                    else
                    {
                        li.Scale = new Vector3(scaleFactor, scaleFactor, 1);
                    }
                }

                if (!opacityStart.Equals(opacityEnd))
                {
                    if (flagAni)
                    {
                        li.Opacity = opacityStart;
                        appearAni.AnimateTo(li, "Opacity", opacityEnd, 0, 1000);
                        xMoveTimeInterval = 1000;
                    }
                    else
                    {
                        li.Opacity = opacityEnd;
                    }
                }
            }
            else
            {
                // An empty centre slot only gets its final scale; its opacity is left as it is.
                li.Scale = new Vector3(scaleFactor, scaleFactor, 1);
            }

            int uiDirection = (int)SystemProperty.Instance.UIDirection == (int)UIDirection.LeftToRight ? 1 : -1;
            for (int i = 1; i <= layoutItemList.Count / 2; ++i)
            {
                li = layoutItemList[index++];
                if (li.attachedItem != null)
                {
                    if (flagAni)
                    {
                        // A left slot starts 180 nearer the centre and slides out to its rest
                        // position while fading in; right slots mirror this with -180. Example: a
                        // slot resting at -460 starts at -280.
                        li.PositionX = (li.rect.X + 180) * uiDirection;
                        li.Opacity = 0;
                        appearAni.AnimateTo(li, "PositionX", li.rect.X * uiDirection, xMoveTimeInterval, xMoveTimeInterval + 1000);
                        appearAni.AnimateTo(li, "Opacity", 1, xMoveTimeInterval, xMoveTimeInterval + 1000);
                        if (!unFocusScaleFactor.Equals(1))
                        {
                            appearAni.AnimateTo(li, "Scale", new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1), xMoveTimeInterval, xMoveTimeInterval + 1000);
                        }
                    }
                    else
                    {
                        li.PositionX = li.rect.X * uiDirection;
                        li.Scale = new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1);
                        li.Opacity = 1;
                    }
                }
                else
                {
                    // Empty side slots are placed and scaled but stay transparent.
                    li.PositionX = li.rect.X * uiDirection;
                    li.Scale = new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1);
                }

                li = layoutItemList[index++];
                if (li.attachedItem != null)
                {
                    if (flagAni)
                    {
                        li.PositionX = (li.rect.X - 180) * uiDirection;
                        li.Opacity = 0;
                        appearAni.AnimateTo(li, "PositionX", li.rect.X * uiDirection, xMoveTimeInterval, xMoveTimeInterval + 1000);
                        appearAni.AnimateTo(li, "Opacity", 1, xMoveTimeInterval, xMoveTimeInterval + 1000);
                        if (!unFocusScaleFactor.Equals(1))
                        {
                            appearAni.AnimateTo(li, "Scale", new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1), xMoveTimeInterval, xMoveTimeInterval + 1000);
                        }
                    }
                    else
                    {
                        li.PositionX = li.rect.X * uiDirection;
                        li.Scale = new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1);
                        li.Opacity = 1;
                    }
                }
                else
                {
                    li.PositionX = li.rect.X * uiDirection;
                    li.Scale = new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1);
                }
            }

            // Without animation every value was already set directly above, so nothing is played.
            if (flagAni)
            {
                appearAni.Play();
            }
        }

        private void PlayFocusInOutAni(bool focusIn)
        {
            TNLog.D(string.Format("focused: {0}", focusIn));

            if (layoutItemList.Count == 0)
            {
                return;
            }

            // Appear is jumped to its end so the two animations do not compete for the same slots.
            if (appearAni != null && appearAni.State == AnimationPlayer.States.Playing)
            {
                appearAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            if (focusInOutAni == null)
            {
                focusInOutAni = new AnimationPlayer(850, AnimatorType.NUIAnimator);
                focusInOutAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
            }
            else if (focusInOutAni.State == AnimationPlayer.States.Playing)
            {
                focusInOutAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }
            focusInOutAni.Clear();

            int index = 0;
            LayoutItem li = layoutItemList[index++];

            float scaleFactor = 1;
            float unFocusScaleFactor = 1;
            if (focusIn)
            {
                if (focusItemScaleFactor != null)
                {
                    scaleFactor = focusItemScaleFactor.Value;
                }

                if (normalItemScaleFactor != null)
                {
                    unFocusScaleFactor = normalItemScaleFactor.Value;
                }

                // The mask switches at once, at the start; only scale and position are animated.
                if (flagMask)
                {
                    if (focusMaskImageAttrs != null)
                    {
                        TNLog.D(string.Format("[{0}-{1}] focusMaskImageAttrs.ResourceURL: {2} Opacity: {3}", Name, li.Name, focusMaskImageAttrs.ResourceURL, focusMaskImageAttrs.Opacity));
                        Control.ApplyAttributes(li.maskBG, focusMaskImageAttrs);
                    }
                    else if (focusMaskImageURL != null)
                    {
                        TNLog.D("[" + Name + "-" + li.Name + "] focusMaskImageURL: " + focusMaskImageURL);
                        li.maskBG.ResourceUrl = focusMaskImageURL;
                        li.maskBG.Border = focusMaskImageBorder;
                    }
                    else if (focusMaskStrokeColor != null)
                    {
                        TNLog.D(string.Format("[{0}-{1}] FocusMaskStroke Color: ({2}, {3}, {4}, {5}) Width: {6}", Name, li.Name, focusMaskStrokeColor.R, focusMaskStrokeColor.G, focusMaskStrokeColor.B, focusMaskStrokeColor.A, focusMaskStrokeWidth));
                        PropertyMap map = new PropertyMap();
                        map.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                        .Add(BorderVisualProperty.Color, new PropertyValue(focusMaskStrokeColor))
                        .Add(BorderVisualProperty.Size, new PropertyValue(focusMaskStrokeWidth ?? 1));
                        li.maskBG.Image = map;
                    }
                }
            }
            else
            {
                if (flagMask)
                {
                    if (normalMaskImageAttrs != null)
                    {
                        TNLog.D(string.Format("[{0}-{1}] normalMaskImageAttrs.ResourceURL: {2} Opacity: {3}", Name, li.Name, normalMaskImageAttrs.ResourceURL, normalMaskImageAttrs.Opacity));
                        Control.ApplyAttributes(li.maskBG, normalMaskImageAttrs);
                    }
                    else if (normalMaskImageURL != null)
                    {
                        TNLog.D("[" + Name + "-" + li.Name + "] normalMaskImageURL: " + normalMaskImageURL);
                        li.maskBG.ResourceUrl = normalMaskImageURL;
                        li.maskBG.Border = normalMaskImageBorder;
                    }
                    else if (normalMaskStrokeColor != null)
                    {
                        TNLog.D(string.Format("[{0}-{1}] NormalMaskStroke Color: ({2}, {3}, {4}, {5}) Width: {6}", Name, li.Name, normalMaskStrokeColor.R, normalMaskStrokeColor.G, normalMaskStrokeColor.B, normalMaskStrokeColor.A, normalMaskStrokeWidth));
                        PropertyMap map = new PropertyMap();
                        map.Add(Visual.Property.Type, new PropertyValue((int)Visual.Type.Border))
                        .Add(BorderVisualProperty.Color, new PropertyValue(normalMaskStrokeColor))
                        .Add(BorderVisualProperty.Size, new PropertyValue(normalMaskStrokeWidth ?? 1));
                        li.maskBG.Image = map;
                    }
                }
            }

            // The centre scales to the focus factor on focus in, or to 1 on focus out, over 0 to
            // 833 ms.
            focusInOutAni.AnimateTo(li, "Scale", new Vector3(scaleFactor, scaleFactor, 1), 0, 833 /*700 + 133*/);

            // Side slots are placed again using focus spacing and an offset that clears the
            // enlarged centre. Example: width 400, focus spacing 40 and factors 1.2 and 0.9 give
            // offset 20 and pair 1 at ±460. The centre's right edge is then at 240 and the scaled
            // neighbour's left edge at 460 - 180 = 280, a 40 gap. On focus out, offset is 0 and
            // both factors are 1, giving ±(400 + normal spacing).
            float offset = 0;
            if (focusIn)
            {
                offset = (int)(li.rect.Width * (scaleFactor - 1) / 2);
                offset += (int)(li.rect.Width * (unFocusScaleFactor - 1) / 2);
            }

            float spacing = focusIn ? focusItemSpacing ?? 0 : normalItemSpacing ?? 0;
            TNLog.I(string.Format("[{0}] itemSpacing: {1}.focusItemSpacing: {2} normalItemSpacing: {3} offset: {4}", Name, spacing, focusItemSpacing, normalItemSpacing, offset));
            int uiDirection = (int)SystemProperty.Instance.UIDirection == (int)UIDirection.LeftToRight ? 1 : -1;
            for (int i = 1; i <= layoutItemList.Count / 2; ++i)
            {
                li = layoutItemList[index++];
                // rect.X is rewritten here, so later appear, select, return and direction-change
                // code use these positions.
                li.rect.X = -(li.rect.Width + spacing) * i - offset;

                focusInOutAni.AnimateTo(li, "PositionX", li.rect.X * uiDirection, 17, 850);
                focusInOutAni.AnimateTo(li, "Scale", new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1), 17, 850);

                li = layoutItemList[index++];
                li.rect.X = (li.rect.Width + spacing) * i + offset;

                focusInOutAni.AnimateTo(li, "PositionX", li.rect.X * uiDirection, 17, 850);
                focusInOutAni.AnimateTo(li, "Scale", new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1), 17, 850);
            }

            focusInOutAni.Play();
        }

        private void PlayPressFeedbackAni()
        {
            // Refused when disabled, while a press or select motion is still playing, or before
            // the layout exists. Otherwise it cancels a running return motion and the reminder
            // pulse.
            if (!flagPressFeedback)
            {
                TNLog.W("Don't support Press Feedback motion!");
            }
            else if (selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W("Playing press feedback motion!");
            }
            else if (layoutItemList.Count == 0)
            {
                TNLog.W("Layout not ready!");
            }
            else
            {
                if (returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
                {
                    returnedAni.Stop(AnimationPlayer.EndActions.Cancel);
                }

                LayoutItem targetItem = layoutItemList[0];
                if (targetItem.attachedItem != null)
                {
                    targetItem.StopFocusChangeAni();

                    if (remindAni != null)
                    {
                        remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                    }

                    if (selectedAni == null)
                    {
                        selectedAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                        selectedAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
                    }
                    selectedAni.Clear();

                    // Uses the focus scale factor even when the banner is unfocused. Example with
                    // factor 1.2: scale dips to 1.116 and opacity to 0.8 over 0 to 167 ms, then
                    // both recover to 1.2 and 1 by 581 ms.
                    float factor = focusItemScaleFactor ?? 1;

                    targetItem.Scale = new Vector3(factor, factor, 1);

                    selectedAni.AnimateTo(targetItem, "Opacity", 0.8f, 0, 167);
                    selectedAni.AnimateTo(targetItem, "Scale", new Vector3(factor * 0.93f, factor * 0.93f, 1), 0, 167);

                    selectedAni.AnimateTo(targetItem, "Opacity", 1, 167, 581);
                    selectedAni.AnimateTo(targetItem, "Scale", new Vector3(factor, factor, 1), 167, 581);

                    selectedAni.Play();
                }
            }
        }

        private void PlaySelectAni()
        {
            // Does not check EnableSelectMotion; a running press or select motion blocks it.
            if (selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W("Playing press feedback motion!");
            }
            else if (layoutItemList.Count == 0)
            {
                TNLog.W("Layout not ready!");
            }
            else
            {
                if (returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
                {
                    returnedAni.Stop(AnimationPlayer.EndActions.Cancel);
                }

                LayoutItem targetItem = layoutItemList[0];
                if (targetItem.attachedItem != null)
                {
                    targetItem.StopFocusChangeAni();

                    if (remindAni != null)
                    {
                        remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                    }

                    if (selectedAni == null)
                    {
                        selectedAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                        selectedAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
                    }
                    selectedAni.Clear();

                    float factor = 1;
                    if (IsFocused)
                    {
                        if (focusItemScaleFactor != null)
                        {
                            factor = focusItemScaleFactor.Value;
                        }
                    }

                    // The centre fades out over 33 to 533 ms while growing to 1.3 times its scale
                    // by 1866 ms. Side slots that hold items slide 60 further out and fade within
                    // 500 ms. Their rect.X is not changed, and PlayReturnAni reverses this motion.
                    targetItem.Opacity = 1;
                    selectedAni.AnimateTo(targetItem, "Opacity", 0, 33, 33 + 500);

                    targetItem.Scale = new Vector3(factor, factor, 1);
                    selectedAni.AnimateTo(targetItem, "Scale", new Vector3(factor * 1.3f, factor * 1.3f, 1), 33, 33 + 700 + 133 + 1000);

                    int index = 1;
                    int uiDirection = (int)SystemProperty.Instance.UIDirection == (int)UIDirection.LeftToRight ? 1 : -1;
                    for (int i = 1; i <= layoutItemList.Count / 2; ++i)
                    {
                        LayoutItem li = layoutItemList[index++];
                        if (li.attachedItem != null)
                        {
                            selectedAni.AnimateTo(li, "PositionX", (li.rect.X - 60) * uiDirection, 0, 1167);
                            selectedAni.AnimateTo(li, "Opacity", 0, 0, 500);
                        }

                        li = layoutItemList[index++];
                        if (li.attachedItem != null)
                        {
                            selectedAni.AnimateTo(li, "PositionX", (li.rect.X + 60) * uiDirection, 0, 1167);
                            selectedAni.AnimateTo(li, "Opacity", 0, 0, 500);
                        }

                    }

                    selectedAni.Play();
                }
            }
        }

        private void PlayReturnAni()
        {
            if (layoutItemList.Count == 0)
            {
                TNLog.W("Layout not ready!");
                return;
            }
            else if (returnedAni != null && returnedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W("Playing return motion!");
                return;
            }

            // Select is cancelled and focus in/out is jumped to its end, so the return starts from
            // settled values.
            if (selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                selectedAni.Stop(AnimationPlayer.EndActions.Cancel);
            }

            if (focusInOutAni != null && focusInOutAni.State == AnimationPlayer.States.Playing)
            {
                focusInOutAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            if (returnedAni == null)
            {
                returnedAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                returnedAni.DefaultAnimationCurve = AnimationCurve.SinInOut;
            }
            returnedAni.Clear();

            int index = 0;
            LayoutItem targetItem = layoutItemList[index++];
            // If the centre slot is empty, nothing is played and the side slots are not reset.
            if (targetItem.attachedItem != null)
            {
                float factor = 1;
                float unFocusScaleFactor = 1;
                if (IsFocused)
                {
                    if (focusItemScaleFactor != null)
                    {
                        factor = focusItemScaleFactor.Value;
                    }
                    if (normalItemScaleFactor != null)
                    {
                        unFocusScaleFactor = normalItemScaleFactor.Value;
                    }
                }

                // The centre starts invisible at 1.3 times its scale, shrinks back over 0 to 1667
                // ms and fades in from 500 ms. Side slots snap back to rect.X. Those holding items
                // are set to 98% scale and made transparent, then recover between 2250 and 3417
                // ms.
                targetItem.Opacity = 0;
                returnedAni.AnimateTo(targetItem, "Opacity", 1, 500, 1667);

                targetItem.Scale = new Vector3(factor * 1.3f, factor * 1.3f, 1);
                returnedAni.AnimateTo(targetItem, "Scale", new Vector3(factor, factor, 1), 0, 1667);

                int uiDirection = (int)SystemProperty.Instance.UIDirection == (int)UIDirection.LeftToRight ? 1 : -1;
                for (int i = 1; i <= layoutItemList.Count / 2; ++i)
                {
                    LayoutItem layoutIL = layoutItemList[index++];
                    layoutIL.PositionX = layoutIL.rect.X * uiDirection;
                    if (layoutIL.attachedItem != null)
                    {
                        layoutIL.Scale = new Vector3(unFocusScaleFactor * 0.98f, unFocusScaleFactor * 0.98f, 1);
                        returnedAni.AnimateTo(layoutIL, "Scale", new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1), 2250, 3417);

                        layoutIL.Opacity = 0;
                        returnedAni.AnimateTo(layoutIL, "Opacity", 1, 2250, 3417);
                    }

                    LayoutItem layoutIR = layoutItemList[index++];
                    layoutIR.PositionX = layoutIR.rect.X * uiDirection;
                    if (layoutIR.attachedItem != null)
                    {
                        layoutIR.Scale = new Vector3(unFocusScaleFactor * 0.98f, unFocusScaleFactor * 0.98f, 1);
                        returnedAni.AnimateTo(layoutIR, "Scale", new Vector3(unFocusScaleFactor, unFocusScaleFactor, 1), 2250, 3417);

                        layoutIR.Opacity = 0;
                        returnedAni.AnimateTo(layoutIR, "Opacity", 1, 2250, 3417);
                    }
                }

                returnedAni.Play();
            }
        }

        private void ChangeFocus(int toGroupIndex, int toItemIndex, View toItemView)
        {
            // Every focus change, including the initial report from Load, restarts the reminder
            // countdown.
            ResetRemindTimer();
            if (layoutItemList.Count == 0)
            {
                // Without slots, the focus indices are not updated here.
                return;
            }

            // Bridge focus callbacks go out only while the banner has focus. The old view is not
            // told it lost focus when the same view takes focus again.
            if (IsFocused)
            {
                if (focusItemView != null && focusItemView != toItemView)
                {
                    bridge.FocusChange(focusGroupIndex, focusItemIndex, focusItemView, false);
                }

                if (toItemView != null)
                {
                    bridge.FocusChange(toGroupIndex, toItemIndex, toItemView, true);
                }
            }

            focusItemView = toItemView;
            TNLog.D(string.Format("[{0}] Notify focus changed. from:{1},{2} to: {3},{4}", Name, focusGroupIndex, focusItemIndex, toGroupIndex, toItemIndex));
            // FocusChange carries the previous group and item in param[0] and param[1] and the new
            // ones in param[2] and param[3]. It is raised before the fields are updated.
            BannerEventArgs e = new BannerEventArgs()
            {
                EventType = BannerEventType.FocusChange,
            };
            e.param[0] = focusGroupIndex;
            e.param[1] = focusItemIndex;
            e.param[2] = toGroupIndex;
            e.param[3] = toItemIndex;
            bannerEventHandlers?.Invoke(this, e);

            focusGroupIndex = toGroupIndex;
            focusItemIndex = toItemIndex;
        }

        private void SetFocus(int groupIndex, int itemIndex, bool rightDir = true, bool flagResetTimer = true)
        {
            TNLog.D(string.Format("[{0}] Set focus from {1},{2} to {3},{4}, rightDir: {5} flagResetTimer: {6}", Name, focusGroupIndex, focusItemIndex, groupIndex, itemIndex, rightDir, flagResetTimer));
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }

            if (groupIndex == focusGroupIndex && itemIndex == focusItemIndex)
            {
                return;
            }
            Banner.Attributes attrs = this.attrs as Banner.Attributes;
            // Before the first attributes update there are no slots, so only the indices are
            // recorded, for Load to use.
            if (attrs == null)
            {
                focusGroupIndex = groupIndex;
                focusItemIndex = itemIndex;
            }
            else
            {
                // Starts the scroll timer again, which is needed after a non-looping run stopped
                // it by returning false at the last item.
                if (flagAutoScroll && flagResetTimer)
                {// start or reset timer
                    TNLog.D("Start/Reset scrollTimer.. ");
                    if (scrollTimer != null)
                    {
                        scrollTimer.Start();
                    }
                }

                // All flips are finished before the buffers load, because LoadBufferItem compares
                // against bufferedItem and that comparison must see the state after the swap.
                foreach (var layoutItem in layoutItemList)
                {
                    layoutItem.StopFocusChangeAni();
                }

                LoadBufferItems(groupIndex, itemIndex);
                foreach (var layoutItem in layoutItemList)
                {
                    layoutItem.PlayFlipAni(rightDir);
                }

                // The centre's buffer view becomes current when the flip ends, so it is the view
                // reported as focused.
                ChangeFocus(groupIndex, itemIndex, layoutItemList[0].bufferView);
            }
        }

        private bool OnScrollTimerTick(object source, EventArgs e)
        {
            TNLog.D(string.Format("[{0}] ------------- {1}, {2} ------------------", Name, focusGroupIndex, focusItemIndex));
            int index = GetItemIndexInList(focusGroupIndex, focusItemIndex);
            // Advances while there is a next item or looping is on. In RTL it passes Left, which
            // MoveFocus mirrors back to Right, so auto scroll always steps to the next list entry.
            // Returning false at the last item of a non-looping list stops the timer until
            // SetFocus starts it again.
            if (index + 1 < itemList.Count || flagLoop)
            {
                if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                {
                    MoveFocus(Direction.Left);
                }
                else
                {
                    MoveFocus(Direction.Right);
                }
                return true;
            }

            return false;
        }

        private void OnUIDirectionChagned(object sender, DirectionChangedEventArgs e)
        {
            TNLog.D(string.Format("[{0}] e.ParentUIDirection: {1} e.OwnUIDirection: {2}", Name, e.ParentUIDirection, e.OwnUIDirection));
            if (layoutItemList.Count <= 1)
            {
                return;
            }

            int index = 1;

            // Uses the parent's direction and places only the side slots again, from their stored
            // rect.X; the centre is at 0 in both directions.
            int uiDirection = e.ParentUIDirection == UIDirection.LeftToRight ? 1 : -1;
            for (int i = 1; i <= layoutItemList.Count / 2; ++i)
            {
                LayoutItem layoutIL = layoutItemList[index++];
                layoutIL.PositionX = layoutIL.rect.X * uiDirection;

                LayoutItem layoutIR = layoutItemList[index++];
                layoutIR.PositionX = layoutIR.rect.X * uiDirection;
            }
        }

        private void ResetData()
        {
            TNLog.I("[" + Name + "] ResetData...");
            int groupCount = bridge.GetGroupCount();
            int index = 0;
            // Rebuilds itemList from the bridge, reusing existing BannerItem objects in order and
            // trimming extras. Example: with 6 entries and a bridge that now reports 2 and 2, the
            // first four are renumbered and two are removed.
            for (int i = 0; i < groupCount; ++i)
            {
                int itemCount = bridge.GetItemCount(i);
                for (int j = 0; j < itemCount; ++j)
                {
                    BannerItem item = null;
                    if (index < itemList.Count)
                    {
                        item = itemList[index];
                    }
                    else
                    {
                        item = new BannerItem();
                        itemList.Add(item);
                    }
                    item.groupIndex = i;
                    item.itemIndex = j;
                    ++index;
                }
            }
            if (index < itemList.Count)
            {
                itemList.RemoveRange(index, itemList.Count - index);
            }
            TNLog.D(string.Format("[{0}] Last index: {1}", Name, index));

            // Focus is cleared first, so SetFocus(0, 0) is never treated as already focused and
            // always reloads, with a leftward flip. If the bridge is empty, the target is invalid
            // and focus stays -1.
            focusGroupIndex = -1;
            focusItemIndex = -1;
            SetFocus(0, 0, false, true);
        }

        private void AddItem(int groupIndex)
        {
            TNLog.D(string.Format("groupIndex: {0}", groupIndex));
            // The bridge count already includes the new item, so its position is the last index,
            // count - 1.
            int itemCount = bridge.GetItemCount(groupIndex);
            //Add at last
            InsertItem(groupIndex, itemCount - 1);
        }

        private void InsertItem(int groupIndex, int itemIndex)
        {
            TNLog.D(string.Format("[{0}] groupIndex:{1} itemIndex:{2} / {3}", Name, groupIndex, itemIndex, itemList.Count));
            BannerItem item = new BannerItem()
            {
                groupIndex = groupIndex,
            };

            int itemCount = bridge.GetItemCount(groupIndex);

            // Finds where the group starts in itemList; -1 is taken to mean a group not yet
            // present.
            int startIndex = GetItemIndexInList(groupIndex, 0);
            TNLog.D(string.Format("Group {0} start index in list : {1}", groupIndex, startIndex));
            // An item of a new group is appended at the end of the list with index count - 1, and
            // focus is set to group 0, item 0.
            if (startIndex == -1)
            {
                //new group
                focusGroupIndex = 0;
                focusItemIndex = 0;
                item.itemIndex = itemCount - 1;
                itemList.Add(item);
            }
            else
            {
                //add
                int index = startIndex + itemIndex;//group index + item index in group
                // Inserts at group start plus item index and shifts the later items of the group
                // up. Example: a group starting at 5 that now has 4 items, insert at 1: the item
                // goes to position 6 and the entries at 7 and 8 become items 2 and 3.
                item.itemIndex = itemIndex;
                itemList.Insert(index, item);
                for (int i = index + 1; i < (startIndex + itemCount); ++i)
                {
                    itemList[i].itemIndex++;
                }

                // A focus at or after the insertion point moves along with its item.
                if (focusGroupIndex == groupIndex)
                {
                    if (focusItemIndex >= itemIndex)
                    {
                        focusItemIndex++;
                    }
                }
            }

            TNLog.D(string.Format("focusGroupIndex: {0}, focusItemIndex: {1}", focusGroupIndex, focusItemIndex));
            // Only the visible slots are reloaded, not the buffers. Slots with a view are then
            // made opaque and empty ones transparent, because no flip runs to do that.
            LoadLayoutItems(focusGroupIndex, focusItemIndex);
            ChangeFocus(focusGroupIndex, focusItemIndex, layoutItemList[0].currentView);

            foreach (LayoutItem layout in layoutItemList)
            {
                if (layout.currentView != null)
                {
                    layout.Opacity = 1;
                }
                else
                {
                    layout.Opacity = 0;
                }
            }
        }

        private void DeleteItem(int groupIndex, int fromItemIndex, int deleteItemNum)
        {
            TNLog.D(string.Format("groupIndex: {0}, fromItemIndex: {1}, deleteItemNum: {2}", groupIndex, fromItemIndex, deleteItemNum));
            if (fromItemIndex < 0 || fromItemIndex + deleteItemNum > itemList.Count)
            {
                return;
            }

            int startIndex = GetItemIndexInList(groupIndex, fromItemIndex);
            TNLog.D(string.Format("Group {0} start index in list : {1}", groupIndex, startIndex));
            if (startIndex == -1)
            {
                return;
            }

            int toItemIndex = fromItemIndex + deleteItemNum - 1;

            // Entries from the removed range onward are renumbered. Remaining items of the same
            // group get consecutive indices starting at fromItemIndex. When the whole group was
            // removed, entries of later groups move down one group until an item with the original
            // group index is met. Example: groups [a, b], [c], [d] with group 0 items 0 to 1
            // deleted: c becomes group 0 and d group 1.
            itemList.RemoveRange(startIndex, deleteItemNum);
            bool flag = false;
            for (int i = startIndex; i < itemList.Count; ++i)
            {
                BannerItem item = itemList[i];
                if (item.groupIndex == groupIndex)
                {
                    flag = true;
                    item.itemIndex = fromItemIndex + (i - startIndex);
                }
                else if (!flag)
                {
                    item.groupIndex -= 1;
                }
                else
                {
                    break;
                }
            }

            // A focus after the removed range moves back by the count, and a focus inside it moves
            // to the first removed position. Example: with items 2 to 4 removed, focus 6 becomes 3
            // and focus 3 becomes 2.
            if (focusGroupIndex == groupIndex)
            {
                if (focusItemIndex > toItemIndex)
                {
                    focusItemIndex -= deleteItemNum;
                }
                else if (focusItemIndex >= fromItemIndex && focusItemIndex <= toItemIndex)
                {
                    focusItemIndex = fromItemIndex;
                }
            }

            // When the group count has dropped to the focused group or below, focus steps back one
            // group and keeps its item index.
            if (focusGroupIndex >= bridge.GetGroupCount())
            {
                focusGroupIndex -= 1;
            }
            TNLog.D(string.Format("focusGroupIndex: {0}, focusItemIndex: {1}", focusGroupIndex, focusItemIndex));

            if (itemList.Count == 0)
            {
                focusGroupIndex = -1;
                focusItemIndex = -1;

            }

            // With no focus left every slot is emptied; otherwise the slots are reloaded around
            // the adjusted focus.
            if (focusGroupIndex < 0)
            {
                foreach (LayoutItem layout in layoutItemList)
                {
                    UnloadItem(layout);
                }
            }
            else
            {
                LoadLayoutItems(focusGroupIndex, focusItemIndex);
            }

            // Reports the change with the centre's view, which is null when the slots were
            // emptied.
            ChangeFocus(focusGroupIndex, focusItemIndex, layoutItemList[0].currentView);

            foreach (LayoutItem layout in layoutItemList)
            {
                if (layout.currentView != null)
                {
                    layout.Opacity = 1;
                }
                else
                {
                    layout.Opacity = 0;
                }
            }
        }

        private void ResetRemindTimer()
        {
            TNLog.D("[" + Name + "] Reset remind timer !");

            Banner.Attributes attrs = this.attrs as Banner.Attributes;
            // Skipped when reminders are off, before the first update, or with a zero interval.
            // Otherwise any running pulse and the repeating timer are stopped, and the one-shot
            // timer is started when items exist. That timer is created with the interval read at
            // its first creation.
            if (!flagRemind || attrs == null || attrs.RemindTimerInterval == 0u)
            {
                return;
            }

            if (remindAni != null)
            {
                remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            }

            if (loopRemindTimer != null)
            {
                loopRemindTimer.Stop();
            }

            if (itemList.Count > 0)
            {
                if (remindTimer == null)
                {
                    remindTimer = new Timer(attrs.RemindTimerInterval);
                    remindTimer.Tick += OnReminderTimer;
                }
                remindTimer.Start();
            }
        }

        private bool OnReminderTimer(object obj, Timer.TickEventArgs e)
        {
            TNLog.D("[" + Name + "] Remind timer time out !");
            if (IsFocused && IsItemIndexValid(focusGroupIndex, focusItemIndex))
            {
                PlayRemindAni(layoutItemList[0]);
            }
            // Returning false makes this timer one-shot; the next reminder comes from the
            // repeating timer started when the pulse ends.
            return false;
        }

        private bool OnLoopReminderTimer(object obj, Timer.TickEventArgs e)
        {
            if (IsFocused)
            {
                PlayRemindAni(layoutItemList[0]);
            }

            // Returning true keeps this timer repeating; OnFocusLost stops it. Unlike the first
            // reminder, this path does not check the focus index.
            return true;
        }

        private void OnRemindAniFinished(object source, EventArgs e)
        {
            // Clears the tracks, then, only if the banner is still focused, starts the repeating
            // timer, creating it with LoopRemindTimerInterval on first use.
            remindAni.Clear();

            if (IsFocused)
            {
                if (loopRemindTimer == null)
                {
                    Banner.Attributes attrs = this.attrs as Banner.Attributes;
                    if (attrs != null)
                    {
                        loopRemindTimer = new Timer(attrs.LoopRemindTimerInterval);
                        loopRemindTimer.Tick += OnLoopReminderTimer;
                    }
                }


                if (loopRemindTimer != null)
                {
                    loopRemindTimer.Start();
                }
            }
        }

        private void PlayRemindAni(LayoutItem item)
        {
            // An empty centre slot gets no reminder.
            if (item == null || item.currentView == null)
            {
                TNLog.W("[" + Name + "] Item or item view is null");
                return;
            }

            if (remindAni == null)
            {
                remindAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                remindAni.Finished += OnRemindAniFinished;
            }
            remindAni.Clear();

            Banner.Attributes attrs = this.attrs as Banner.Attributes;
            if (attrs != null)
            {
                // Plays two breaths on the focus scale: down to 95% and back, a pause, then the
                // same again. With the defaults (500 in, 668 out, 83 gap) the steps run 0–500
                // down, 500–1168 up, 1251–1751 down and 1751–2419 up.
                float factor = focusItemScaleFactor ?? 1;
                Vector3 normalScale = new Vector3(factor, factor, 1);
                Vector3 smallScale = new Vector3(factor * 0.95f, factor * 0.95f, 1);

                int totalTime = 0;
                remindAni.AnimateTo(item, "Scale", smallScale, totalTime, totalTime + attrs.RemindBreathInDuration);
                totalTime += attrs.RemindBreathInDuration;

                remindAni.AnimateTo(item, "Scale", normalScale, totalTime, totalTime + attrs.RemindBreathOutDuration);
                totalTime += (attrs.RemindBreathOutDuration + attrs.RemindIntervalDuration);

                remindAni.AnimateTo(item, "Scale", smallScale, totalTime, totalTime + attrs.RemindBreathInDuration);
                totalTime += attrs.RemindBreathInDuration;

                remindAni.AnimateTo(item, "Scale", normalScale, totalTime, totalTime + attrs.RemindBreathOutDuration);

                remindAni.Play();
            }
        }

        private void OnDataChange(object o, BannerViewBridge.DataChangeEventArgs e)
        {
            // Flips are finished first, so slot views are settled before the list is renumbered
            // and the slots are reloaded.
            foreach (LayoutItem li in layoutItemList)
            {
                li.StopFocusChangeAni();
            }

            // The param layout depends on the change type. Add uses param[0] as the group; Insert
            // uses the group and item index; Remove uses the group, the first item and the count;
            // Reset uses none.
            switch (e.ChangeType)
            {
                case BannerViewBridge.DataChangeEventType.Add:
                    AddItem(e.param[0]);
                    break;
                case BannerViewBridge.DataChangeEventType.Insert:
                    InsertItem(e.param[0], e.param[1]);
                    break;
                case BannerViewBridge.DataChangeEventType.Remove:
                    DeleteItem(e.param[0], e.param[1], e.param[2]);
                    break;
                case BannerViewBridge.DataChangeEventType.Reset:
                    ResetData();
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Builds FLUX controls inside one NUI window, drives them with focus changes, fed keys and timed
 * runs of the loop, and checks their text, colours, states and events. Each test places its
 * controls on the default layer through Show, which also records them in the shown list. The
 * constructor initialises the component entry. Dispose clears the focus, disposes every view in
 * the shown list and then cleans up, so the next test starts with no focus and none of the
 * recorded views. A view added under another parent is disposed only if it is added to the shown
 * list by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Xunit;
using static FrontEnd.Tests.NUITests;

namespace FrontEnd.Tests
{
    /// <summary>The FLUX controls (047) on their core (046) and the toolkit stand-in.</summary>
    public class FluxComponentTests : IDisposable
    {
        /// <summary>
        /// Views this test put on the window; Dispose disposes them in the order they were added.
        /// </summary>
        private readonly List<View> shown = new List<View>();

        public FluxComponentTests()
        {
            // xUnit builds a new instance for each test, so every test starts with the entry
            // initialised; the preset, colour preset and key-repeat checks in the first test
            // depend on this step.
            ComponentEntry.Initialize();
        }

        public void Dispose()
        {
            // Focus is cleared before the views are disposed, so no disposed view is left as the
            // current focus.
            FocusManager.Instance.ClearFocus();
            foreach (var view in shown)
                view.Dispose();
            // CleanUp comes last, after the views built while the entry was initialised are gone.
            ComponentEntry.CleanUp();
        }

        /// <summary>
        /// Returns the view with the type it was given, so a test can build, show and keep a
        /// control in one expression.
        /// </summary>
        private T Show<T>(T view) where T : View
        {
            Window.Instance.GetDefaultLayer().Add(view);
            shown.Add(view);
            return view;
        }

        /// <summary>
        /// Turns a colour chip name into its Color through the shared chip table, so expected
        /// colours are compared as values and not as names.
        /// </summary>
        private static Color Chip(string chip) => ColorChipTable.Instance.GetColor(chip);

        [Fact]
        public void InitializeRegistersPresetsAndAControlMadeByPresetNameTakesItsValues()
        {
            Assert.IsType<CButtonBasicText01>(PresetManager.GetPreset("C_ButtonBasicText_01"));
            Assert.Equal("CC_Basic2100", ColorPresetManager.GetColorPreset("CP_Info1100").ColorPresetSet[StateUtility.NormalFocused]);
            // Besides the presets, Initialize leaves the window's key repeat rate at the library's
            // repeat interval constant.
            Assert.Equal(Constant.REPEAT_KEY_INTERVAL, Window.Instance.KeyboardRepeatRate);

            var button = Show(new ButtonBasicText("C_ButtonBasicText_01") { Text = "OK" });
            // Layout must run before the sizes are read: the preset gives the button 39 by 9
            // units, of which the label takes 39 by 6 and the background the full 39 width.
            button.UpdateLayout();

            Assert.Equal(39, button.UnitSizeWidth);
            Assert.Equal(9, button.UnitSizeHeight);
            // The pixel width is the unit width times the display's pixels per unit, 39 × PPU
            // here.
            Assert.Equal(39 * DisplayMetrics.Instance.PPU, button.SizeWidth);
            var label = (TextBox)button.GetElement("Label");
            Assert.Equal("OK", label.Text);
            Assert.Equal(39, label.UnitSizeWidth);
            Assert.Equal(6, label.UnitSizeHeight);
            var background = (UIPlate)button.GetElement("Background");
            Assert.Equal(39, background.UnitSizeWidth);
            Assert.Equal("CP_Plane230", background.ThemeBackgroundPlaneColorPreset);

            // The preset's state values follow the focus: the label's text weight goes up.
            FocusManager.Instance.SetCurrentFocusView(button);
            // The focus on the button reaches its label element, which switches to NormalFocused
            // and takes that state's text weight.
            Assert.Equal(StateUtility.NormalFocused, label.State.CurrentState);
            Assert.Equal("QuavilorOneUI_700", label.TextWeight);
        }

        [Fact]
        public void TextAndImageBoxesShowWhatTheyAreGivenAndFollowTheirState()
        {
            // Focusable lets the focus manager move focus to the text box below; the image box is
            // instead marked Focused directly.
            var text = Show(new TextBox() { Text = "Hello", ThemeTextColorPreset = "CP_Info1100", Focusable = true });
            var image = Show(new ImageBox(ResourceUtility.GetCommonResourcePath("i_icon_arrow_s/0.png")) { ThemeOverlayColorPreset = "CP_Info1100" });
            var label = text.Children.OfType<TextLabel>().Single();
            var picture = image.Children.OfType<ImageView>().Single();

            Assert.Equal("Hello", label.Text);
            // Normally the CP_Info1100 preset gives the text CC_Basic1100 and the image overlay
            // OverlayColorWhite; when focused, both take CC_Basic2100.
            Assert.Equal(Chip("CC_Basic1100"), label.TextColor);
            Assert.Equal(ImageBox.LoadingStatusTypes.Ready, image.LoadingStatus);
            Assert.Equal(ResourceUtility.GetCommonResourcePath("i_icon_arrow_s/0.png"), picture.ResourceUrl);
            Assert.Equal(Chip("OverlayColorWhite"), picture.Color);

            FocusManager.Instance.SetCurrentFocusView(text);
            image.Focused = true;
            Assert.Equal(Chip("CC_Basic2100"), label.TextColor);
            Assert.Equal(Chip("CC_Basic2100"), picture.Color);

            text.Disabled = true;
            image.Focused = false;
            image.Disabled = true;
            // The text box stays focused while disabled, so it is DisabledFocused with text colour
            // CC_Basic240; the image had Focused cleared before Disabled was set and shows
            // CC_Basic120.
            Assert.Equal(StateUtility.DisabledFocused, text.State.CurrentState);
            Assert.Equal(Chip("CC_Basic240"), label.TextColor);
            Assert.Equal(Chip("CC_Basic120"), picture.Color);
        }

        /// <summary>
        /// A bridge of one group whose items are C_ButtonBasicText_01 buttons titled by position;
        /// the list calls it to create, bind and destroy item views.
        /// </summary>
        private class ItemBridge : Bridge
        {
            private readonly string[] titles;

            public ItemBridge(params string[] titles) => this.titles = titles;

            public override Component OnCreateItemView(string viewType) => new ButtonBasicText("C_ButtonBasicText_01");
            /// <summary>
            /// Only the item index picks the title; the group index is not used because
            /// GetGroupCount reports one group.
            /// </summary>
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => ((ButtonBasicText)itemView).Text = titles[itemIndex];
            /// <summary>
            /// Item views the list hands back are disposed here, since the bridge created them.
            /// </summary>
            public override void OnDestroyItemView(Component itemView) => itemView.Dispose();
            public override int GetGroupCount() => 1;
            public override int GetItemCount(int groupIndex) => titles.Length;
        }

        [Fact]
        public void FrameImageBoxOfImagesReportsItsAnimationState()
        {
            string image = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s/0.png");
            // Two copies of the same image are enough to make a sequence of frames to play.
            var frames = Show(new FrameImageBox() { ImageArray = new[] { image, image } });
            frames.Play();
            // The state changes on Play and on Pause without any loop time.
            Assert.Equal(FrameImageBox.AnimationStates.Playing, frames.AnimationState);
            frames.Pause();
            Assert.Equal(FrameImageBox.AnimationStates.Paused, frames.AnimationState);
        }

        [Fact]
        public void ListBindsItsBridgesItemsMovesFocusWithKeysAndReportsTheClickedItem()
        {
            // The check below expects all four item views to be loaded after one layout of this 60
            // by 60 unit list.
            var list = Show(new ListV() { UnitSize = new UnitSize(60, 60) });
            list.SetBridge(new ItemBridge("One", "Two", "Three", "Four"));
            var clicked = new List<(int, int)>();
            list.ItemClickEvent += (s, e) => clicked.Add((e.GroupIndex, e.ItemIndex));
            list.UpdateLayout();

            Assert.Equal(new[] { "One", "Two", "Three", "Four" }, Enumerable.Range(0, 4).Select(i => ((ButtonBasicText)list.GetLoadedItemView(0, i)).Text));
            // Focus starts on item 0; after Down and 100 ms of loop time, both the focus manager
            // and the list report item 1, titled Two.
            list.SetFocusTo(0, 0);
            Press("Down");
            RunLoop(100);
            Assert.Equal("Two", ((ButtonBasicText)FocusManager.Instance.GetCurrentFocusView()).Text);
            list.GetFocusedItemIndex(out int group, out int item);
            Assert.Equal((0, 1), (group, item));
            // Return on the focused item raises ItemClickEvent once, with group 0 and item 1.
            Press("Return");
            Assert.Equal(new[] { (0, 1) }, clicked);

            // A row that appears again while its fade-out still plays is shown.
            var row = Show(new ListH() { UnitSize = new UnitSize(60, 20) });
            row.SetBridge(new ItemBridge("One", "Two"));
            row.UpdateLayout();
            row.PlayMotion("Disappear");
            // Appear_A starts before Disappear has had any loop time; 100 ms later the row must be
            // fully opaque.
            row.PlayMotion("Appear_A");
            RunLoop(100);
            Assert.Equal(1.0f, row.Opacity);

            // A scroll view brings the focused child into its area; a pagination shows its step.
            var scroll = Show(new ScrollView("Vertical") { UnitSize = new UnitSize(40, 20) });
            // The content is 60 units tall in a 20-unit viewport, so the lower rows start outside
            // the visible area.
            var content = new Layout(LayoutTypes.FlexV) { UnitSize = new UnitSize(39, 60) };
            var rows = Enumerable.Range(0, 5).Select(i => new ButtonBasicText("C_ButtonBasicText_01") { Text = "Row" + i }).ToList();
            rows.ForEach(content.Add);
            scroll.Add(content);
            // Laying out the content gives every row its position before the focus moves.
            content.UpdateLayout();
            FocusManager.Instance.SetCurrentFocusView(rows[0]);
            // Three Down presses move the focus from Row0 to Row3; the 600 ms run lets the scroll
            // finish.
            for (int i = 0; i < 3; i++)
                Press("Down");
            RunLoop(600);
            Assert.Same(rows[3], FocusManager.Instance.GetCurrentFocusView());
            // The bottom edge of Row3 in the scroll view's coordinates (content offset + row
            // offset + row height) must lie within the viewport height.
            Assert.True(content.PositionY + rows[3].PositionY + rows[3].SizeHeight <= scroll.SizeHeight);

            var pagination = Show(new Pagination());
            pagination.TotalStep = 3;
            // With 3 steps and current step 1, the Image2 frame box is expected to show a file
            // ending in /19.png.
            pagination.CurrentStep = 1;
            RunLoop(100);
            var step = ((FrameImageBox)pagination.GetElement("Image2")).Children.OfType<ImageView>().Single();
            Assert.EndsWith("/19.png", step.ResourceUrl);
        }

        [Fact]
        public void ButtonsReportReturnAndSelectionsToggle()
        {
            var text = Show(new ButtonBasicText("C_ButtonBasicText_01") { Text = "OK" });
            var icon = Show(new ButtonBasicIcon("C_ButtonBasicIcon_01"));
            var pressed = new List<string>();
            // The handlers are attached before any focus change, so the expected list means each
            // button reported only NormalFocused, once, over both its focus and its Return.
            text.StateChangedEvent += (s, e) => pressed.Add("text " + e.StateName);
            icon.StateChangedEvent += (s, e) => pressed.Add("icon " + e.StateName);
            FocusManager.Instance.SetCurrentFocusView(text);
            Press("Return");
            FocusManager.Instance.SetCurrentFocusView(icon);
            Press("Return");
            Assert.Equal(new[] { "text NormalFocused", "icon NormalFocused" }, pressed);

            var checkBox = Show(new CheckBox() { Focusable = true });
            var radio = Show(new Radio() { Focusable = true });
            var toggle = Show(new Switch() { Focusable = true });
            var reported = new List<bool>();
            // Only the check box has a handler, so reported gets one value for each Return on it:
            // true, then false.
            checkBox.StateChangeEvent += (s, e) => reported.Add(e.CheckState);
            // Every selection type starts unchecked, and one Return on the focused control checks
            // it.
            foreach (Selection selection in new Selection[] { checkBox, radio, toggle })
            {
                FocusManager.Instance.SetCurrentFocusView(selection);
                Press("Return");
                Assert.True(selection.Checked);
            }
            // A second Return unchecks the check box, and its image goes back to the unchecked
            // resource.
            FocusManager.Instance.SetCurrentFocusView(checkBox);
            Press("Return");
            Assert.False(checkBox.Checked);
            Assert.Equal(new[] { true, false }, reported);
            Assert.Equal(ResourceUtility.GetCommonResourcePath("i_img_checkbox_unchecked"), checkBox.ResourceURL);
        }

        [Fact]
        public void PopupsShowTakeKeysAndCloseAndTooltipsAndLoadingShowAndHide()
        {
            var popup = Show(new PopupBottom() { UnitSize = new UnitSize(121, 55) });
            var events = new List<string>();
            popup.ButtonEvent += (s, e) => events.Add(e.EventType + " " + e.ButtonIndex);
            popup.TitleText = "Delete?";
            // The title, button count and button texts are set before layout so the layout
            // includes both buttons.
            popup.ButtonCount = 2;
            popup.SetButtonText(0, "Yes");
            popup.SetButtonText(1, "No");
            popup.UpdateLayout();
            popup.ShowWithAppearAnimation();
            RunLoop(100);
            Assert.True(popup.Visibility);
            Assert.Equal(1.0f, popup.Opacity);

            // Button 0 holds the focus when the popup shows, which gives the first event; Right
            // moves to button 1 and Return clicks it.
            Assert.Equal(0, popup.FocusedButtonIndex);
            Press("Right");
            Press("Return");
            Assert.Equal(new[] { "ButtonFocusChanged 0", "ButtonFocusChanged 1", "ButtonClicked 1" }, events);
            popup.HideWithDisappearAnimation();
            // 400 ms lets the disappear animation end before Visibility is checked.
            RunLoop(400);
            Assert.False(popup.Visibility);

            // The toast from BakeToast is visible with its text after 100 ms and hidden after 900
            // ms in all.
            var toast = ToastUtil.BakeToast("Saved", 300);
            RunLoop(100);
            Assert.True(toast.Visibility);
            Assert.Equal("Saved", toast.MessageText);
            RunLoop(800);
            Assert.False(toast.Visibility);

            var tooltip = Show(new Tooltip("C_TooltipSingleLine_01", "Tip"));
            // The tooltip is hidden first, so its appear animation starts from a hidden state.
            tooltip.Hide();
            tooltip.ShowWithAppearAnimation();
            RunLoop(100);
            Assert.True(tooltip.Visibility);
            tooltip.HideWithDisappearAnimation();
            RunLoop(400);
            Assert.False(tooltip.Visibility);

            var loading = Show(new Loading());
            loading.Show();
            RunLoop(100);
            Assert.True(loading.Visibility);
            // Hide takes effect at once, with no loop time.
            loading.Hide();
            Assert.False(loading.Visibility);
        }

        /// <summary>
        /// Four banner items, each bound to a text box titled by index; unbind and both focus
        /// callbacks do nothing.
        /// </summary>
        private class GalleryBridge : BannerBridge
        {
            public override void BindBannerItem(int index, BannerItem bannerItem) => bannerItem.Add(new TextBox() { Text = "Item" + index });
            public override void UnbindBannerItem(int index, BannerItem bannerItem) { }
            public override void FocusGainedBannerItem(int index, BannerItem bannerItem) { }
            public override void FocusLostBannerItem(int index, BannerItem bannerItem) { }
            public override int GetItemCount() => 4;
        }

        [Fact]
        public void BarsCirclesAndSlidersTakeValuesAndBannersMoveWithKeys()
        {
            var wide = Show(new ProgressBarWide() { UnitSize = new UnitSize(60, 6) });
            wide.MaxValue = 100;
            // Layout runs before the value is set so the ProgressBar element already has its
            // width: 40 of 100 gives an indicator 0.4 of that width, and 5 of 10 below gives 0.5.
            wide.UpdateLayout();
            wide.CurrentValue = 40;
            Assert.Equal(wide.GetElement("ProgressBar").SizeWidth * 0.4f, ((View)wide.FindChildByName("Indicator")).SizeWidth);
            var stack = Show(new ProgressBarStack() { UnitSize = new UnitSize(60, 10) });
            stack.MaxValue = 10;
            stack.UpdateLayout();
            stack.CurrentValue = 5;
            Assert.Equal(stack.GetElement("ProgressBar").SizeWidth * 0.5f, ((View)stack.FindChildByName("Indicator")).SizeWidth);
            var circle = Show(new ProgressCircle());
            circle.CurrentValue = 30;
            // The circle's frame box shows the frame file named after the value, /30.png for 30.
            Assert.EndsWith("/30.png", ((FrameImageBox)circle.GetElement("ProgressCircle")).Children.OfType<ImageView>().Single().ResourceUrl);
            var slider = Show(new BasicSliderH() { Focusable = true });
            slider.MaxValue = 10;
            slider.CurrentValue = 3;
            FocusManager.Instance.SetCurrentFocusView(slider);
            // Right on the focused slider raises the value by one, 3 to 4, within the maximum of
            // 10.
            Press("Right");
            Assert.Equal(4, slider.CurrentValue);

            var banner = Show(new Banner() { UnitSize = new UnitSize(200, 40) });
            for (int i = 0; i < 3; i++)
                banner.AddItem(new ButtonBasicText("C_ButtonBasicText_01") { Text = "Banner" + i });
            banner.UpdateLayout();
            var moves = new List<int>();
            banner.FocusChangedEvent += (s, index) => moves.Add(index);
            // Focus lands on item 0; Right gives 1, Left gives 0, and one more Left wraps round to
            // the last item, 2; each move gets 400 ms to animate.
            FocusManager.Instance.SetCurrentFocusView(banner);
            RunLoop(400);
            Press("Right");
            RunLoop(400);
            Press("Left");
            RunLoop(400);
            Press("Left");
            RunLoop(400);
            Assert.Equal(new[] { 1, 0, 2 }, moves);

            var gallery = Show(new GalleryBanner(new GalleryBridge()) { UnitSize = new UnitSize(200, 40) });
            gallery.UpdateLayout();
            FocusManager.Instance.SetCurrentFocusView(gallery);
            RunLoop(600);
            Press("Right");
            RunLoop(800);
            // FocusedItemIndex is unsigned, hence 1u; the longer waits let the gallery's moves
            // finish.
            Assert.Equal(1u, gallery.FocusedItemIndex);
        }

        [Fact]
        public void FullBannerMovesWithKeysUnderItsHeader()
        {
            var banner = Show(new FullBanner() { UnitSize = new UnitSize(200, 60) });
            for (int i = 0; i < 3; i++)
                banner.AddItem(new ButtonBasicText("C_ButtonBasicText_01") { Text = "Full" + i });
            banner.UpdateLayout();
            // The banner's pagination follows it: three items give three steps, Right sets step 1,
            // and two Lefts go to 0 and then wrap round to 2.
            var pagination = (Pagination)banner.GetElement("Pagination");
            Assert.Equal(3, pagination.TotalStep);
            FocusManager.Instance.SetCurrentFocusView(banner);
            RunLoop(400);
            Press("Right");
            RunLoop(400);
            Assert.Equal(1, pagination.CurrentStep);
            Press("Left");
            RunLoop(400);
            Press("Left");
            RunLoop(400);
            Assert.Equal(2, pagination.CurrentStep);
        }

        [Theory]
        [InlineData("P_PopupToast_01")]
        [InlineData("P_PopupToast_02")]
        public void ToastOfEachBackgroundPresetShowsItsTextAndCloses(string preset)
        {
            // The toast sits in a RootLayout rather than being shown through Show; the layout is
            // added to shown by hand so Dispose still disposes it.
            var layout = new RootLayout(Window.Instance.GetDefaultLayer());
            var toast = new PopupToast(preset) { UnitSize = new UnitSize(60, 10) };
            layout.Add(toast);
            shown.Add(layout);
            toast.MessageText = "Saved";
            toast.ShowWithAppearAnimation();
            RunLoop(400);
            Assert.True(toast.Visibility);
            Assert.Equal("Saved", toast.MessageText);
            toast.HideWithDisappearAnimation();
            RunLoop(600);
            Assert.False(toast.Visibility);
        }

        [Fact]
        public void RepeatKeyManagerTellsALongPressAndAnimationPlayerPlaysToTheEndValues()
        {
            var button = Show(new ButtonBasicText("C_ButtonBasicText_01"));
            FocusManager.Instance.SetCurrentFocusView(button);
            var events = new List<RepeatKeyManager.EventType>();
            EventHandler<RepeatKeyManager.RepeatKeyEventArgs> handler = (s, e) => events.Add(e.EventType);
            // The handler is removed in finally so a failed assertion does not leave it attached
            // to the shared singleton for later tests.
            RepeatKeyManager.Instance.RepeatKeyEvent += handler;
            try
            {
                // A held key comes as repeated presses, then one release.
                foreach (var state in new[] { Key.StateType.Down, Key.StateType.Down, Key.StateType.Down })
                    Window.Instance.FeedKey(new Key { KeyPressedName = "Right", State = state });
                // Three Down states of the same key with no Up between them are enough for
                // LongPressed to be set.
                Assert.True(RepeatKeyManager.Instance.LongPressed);
                Window.Instance.FeedKey(new Key { KeyPressedName = "Right", State = Key.StateType.Up });
            }
            finally
            {
                RepeatKeyManager.Instance.RepeatKeyEvent -= handler;
            }
            // Only the start and the end of the long press are reported, not each repeated press.
            Assert.Equal(new[] { RepeatKeyManager.EventType.LongPressStart, RepeatKeyManager.EventType.LongPressEnd }, events);
            Assert.False(RepeatKeyManager.Instance.LongPressed);

            var view = Show(new View());
            // A FocusIn motion on a bare view: 100 ms later it has finished and the view's scale
            // on both axes equals the focus-in scale constant.
            var player = new AnimationPlayer(view, TVMotionTypes.FocusIn);
            bool finished = false;
            player.Finished += (s, e) => finished = true;
            player.Play();
            RunLoop(100);
            Assert.True(finished);
            Assert.Equal(Constant.SCALE_FOCUS_IN, view.ScaleX);
            Assert.Equal(Constant.SCALE_FOCUS_IN, view.ScaleY);
        }
    }
}

/*
 * Puts TV controls on the default window layer, drives them with fed key presses and a timed main
 * loop, and checks their look, focus, events and sounds. Show records every view it adds. Dispose,
 * which xUnit calls after each test on that test's own class instance, clears the focus and
 * disposes those views, so each test starts with an empty, unfocused window. Key handling takes
 * effect as soon as FeedKey returns, while animations, timers and animated hides need RunLoop to
 * run the main loop. The bridge subclasses supply item views, sizes and texts to the list and
 * banner controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;
using Xunit;
using Button = Tizen.TV.NUI.Button;

namespace FrontEnd.Tests
{
    /// <summary>The TV controls (054) on the toolkit stand-in: the window, its focus and its keys.</summary>
    public class NUITests : IDisposable
    {
        /// <summary>
        /// Every view Show added, in order. All are disposed in Dispose.
        /// </summary>
        private readonly List<View> shown = new List<View>();

        /// <summary>Puts the view on the window (it is taken off and disposed after the test).</summary>
        private T Show<T>(T view) where T : View
        {
            Window.Instance.GetDefaultLayer().Add(view);
            shown.Add(view);
            return view;
        }

        public void Dispose()
        {
            // The focus is cleared before the views are disposed, so the next test starts with
            // nothing focused.
            FocusManager.Instance.ClearFocus();
            foreach (var view in shown)
                view.Dispose();
        }

        /// <summary>A press and a release of the key, as the app host's "key" command gives them.</summary>
        internal static void Press(string keyName)
        {
            // Feeds Down then Up, with the name as both pressed and logical key. Handlers that act
            // only on Down therefore see one press.
            foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
                Window.Instance.FeedKey(new Key { KeyPressedName = keyName, LogicalKey = keyName, State = state });
        }

        /// <summary>
        /// Runs the main loop for the time (animations end, timers tick); again if a quit left by an
        /// earlier run ends it sooner. Its own quit is cancelled when it is not needed.
        /// </summary>
        internal static void RunLoop(int milliseconds)
        {
            // The remaining time is measured against one deadline, so repeated runs together last
            // the given time.
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < until)
            {
                int quit = 0;
                // The timer quits the loop when the remaining time is up. Math.Max keeps the
                // interval from going negative near the deadline.
                AppHost.RunLoop(() => quit = AppHost.AddTimer((int)Math.Max(0, (until - DateTime.UtcNow).TotalMilliseconds), AppHost.Quit));
                // If a quit left by an earlier call ended this run first, this run's timer is
                // still pending; cancelling it stops it from ending a later run early, and the
                // while loop runs again for what is left. Example: RunLoop(900) ended after 100 ms
                // by such a quit runs again for about 800 ms.
                AppHost.CancelTimer(quit);
            }
        }

        /// <summary>
        /// All descendants in depth-first order, each before its own children. The view itself is
        /// not included.
        /// </summary>
        private static IEnumerable<View> Tree(View view) => view.Children.SelectMany(c => new[] { c }.Concat(Tree(c)));

        [Fact]
        public void ControlMadeByStyleNameTakesThatStylesAttributes()
        {
            var button = Show(new Button("C_ButtonBasic_WhiteText") { Size = new Size(300, 80) });
            button.Text = "OK";

            var background = button.Children.OfType<ImageView>().First(i => i.Name == "button background");
            Assert.Equal(CommonResource("component/c_buttonbasic/c_basic_button_white_bg_normal.9.png"), background.ResourceUrl);
            Assert.Equal(300, background.SizeWidth);
            var text = button.Children.OfType<TextLabel>().Single();
            Assert.Equal("OK", text.Text);
            Assert.Equal(28, text.PointSize);
            // The label is 42 narrower than the button: 300 - 42 = 258.
            Assert.Equal(300 - 42, text.SizeWidth);

            // The focused look is the style's focus highlight, 14 wider and 24 higher than the button.
            FocusManager.Instance.SetCurrentFocusView(button);
            Assert.Equal(Button.States.Focused, button.CurrentState);
            Assert.Equal(CommonResource("highlight/r_highlight_textbutton_focus.9.png"), background.ResourceUrl);
            Assert.Equal(314, background.SizeWidth);
            Assert.Equal(104, background.SizeHeight);
        }

        /// <summary>
        /// Expected images are compared by their path as resolved in the common resource folder.
        /// </summary>
        private static string CommonResource(string path) => Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath(path);

        [Fact]
        public void PopupTakesKeysForItsButtonsAndClosesOnAClick()
        {
            var popup = Show(new Popup("C_PopupBasic_WhiteBottom") { Size = new Size(968, 704) });
            popup.ButtonCount = 2;
            popup.TitleText = "Delete?";
            popup.SetButtonText(0, "Yes");
            popup.SetButtonText(1, "No");
            Popup.PopupEventArgs clicked = null;
            // The popup hides itself in its own click handler, which the last two checks rely on.
            popup.PopupEvent += (s, e) =>
            {
                clicked = e;
                popup.Hide();
            };

            // Focusing the popup focuses its first button, index 0.
            Assert.True(FocusManager.Instance.SetCurrentFocusView(popup));
            Assert.Equal(0, popup.FocusedButtonIndex);
            Press("Right");
            Assert.Equal(1, popup.FocusedButtonIndex);
            // A second Right at the last button leaves the index at 1, and the focus stays on the
            // popup.
            Press("Right");
            Assert.Equal(1, popup.FocusedButtonIndex);
            Assert.Same(popup, FocusManager.Instance.GetCurrentFocusView());
            Press("Left");
            // Left goes back to Yes, index 0, and Return clicks it.
            Press("Return");

            Assert.NotNull(clicked);
            Assert.Equal(Popup.EventType.ButtonClicked, clicked.PopupEventType);
            Assert.Equal(0, clicked.ButtonIndex);
            Assert.False(popup.Visibility);
            // Once the popup has hidden itself, nothing is focused.
            Assert.Null(FocusManager.Instance.GetCurrentFocusView());
        }

        [Fact]
        public void ToastPopupShowsItsTextAndHidesItselfAfterItsTime()
        {
            var toast = Show(new ToastPopup("C_PopupToast_White") { Size = new Size(600, 130) });
            toast.Text = "Saved";
            // Hidden first, so the visibility checks below come from Show.
            toast.Hide();

            // Shown for 600 ms. It is still fully visible 100 ms in and hidden once about 1000 ms
            // have passed in all.
            toast.Show(600);
            Assert.True(toast.Visibility);
            Assert.Equal("Saved", toast.Children.OfType<TextLabel>().Single().Text);
            RunLoop(100);
            Assert.True(toast.Visibility);
            Assert.Equal(1.0f, toast.Opacity);

            RunLoop(900);
            Assert.False(toast.Visibility);
        }

        [Fact]
        public void PinPopupChecksTheEnteredPinAgainstTheSystemSetting()
        {
            Assert.Equal(0, SystemSettings.SetValueString(SystemSettingsKey.PinForScreenMirroring, "1234"));
            var results = new List<bool>();
            var pin = ShowPinPopup(results);
            // Four digits complete an entry and add one result. Entering 1235 against the stored
            // 1234 adds false.
            foreach (var digit in "1235")
                Press(digit.ToString());
            Assert.Equal(new[] { false }, results);
            // GetInputtedPins returns the digits as numbers, in entry order.
            Assert.Equal(new[] { 1, 2, 3, 5 }, pin.GetInputtedPins());

            // Clears the entered digits so the next four make a fresh entry.
            pin.ResetPins();
            foreach (var digit in "1234")
                Press(digit.ToString());
            Assert.Equal(new[] { false, true }, results);
        }

        [Fact]
        public void PinPopupTakesAFullEntryAsWrongWhileNoPinIsStored()
        {
            // The current PIN is kept and written back afterwards, or "1234" if none was read.
            SystemSettings.GetValueString(SystemSettingsKey.PinForScreenMirroring, out string stored);
            Assert.Equal(0, SystemSettings.SetValueString(SystemSettingsKey.PinForScreenMirroring, ""));
            try
            {
                var results = new List<bool>();
                ShowPinPopup(results);
                // The fourth digit completes the entry: it is checked and found wrong, without an exception.
                foreach (var digit in "1234")
                    Press(digit.ToString());
                Assert.Equal(new[] { false }, results);
            }
            finally
            {
                SystemSettings.SetValueString(SystemSettingsKey.PinForScreenMirroring, stored ?? "1234");
            }
        }

        /// <summary>The one-row PIN popup, shown and focused; each completed entry's result goes into results.</summary>
        private PinPopup ShowPinPopup(List<bool> results)
        {
            var pin = Show(new PinPopup("C_PIN1Line_White") { Size = new Size(968, 704) });
            // Fires once per completed entry of four digits.
            pin.PinInputCompletedEvent += (s, e) => results.Add(e.AreInputtedPinsCorrect);
            Assert.True(FocusManager.Instance.SetCurrentFocusView(pin));
            return pin;
        }

        /// <summary>A bridge of labelled items of one size (200x100; 240x120 focused).</summary>
        private class LabelBridge : LinearBridge
        {
            /// <summary>
            /// Labels per group. The group count and each group's item count come from these
            /// arrays.
            /// </summary>
            private readonly string[][] groups;
            /// <summary>
            /// Each focus call the view makes on the bridge, recorded as (group, item, focused).
            /// </summary>
            public readonly List<(int group, int item, bool focused)> FocusChanges = new List<(int, int, bool)>();

            public LabelBridge(params string[][] groups)
            {
                this.groups = groups;
            }

            public override int GetGroupCount() => groups.Length;
            public override int GetItemCount(int groupIndex) => groups[groupIndex].Length;
            public override Size GetNormalSize(int groupIndex, int itemIndex) => new Size(200, 100);
            /// <summary>
            /// 240x120 is 1.2 times the normal 200x100, the scale the list test checks.
            /// </summary>
            public override Size GetFocusedSize(int groupIndex, int itemIndex) => new Size(240, 120);
            public override View GetItemView(int groupIndex, int itemIndex) => new TextLabel();
            public override void UpdateItem(int groupIndex, int itemIndex, View view) => ((TextLabel)view).Text = groups[groupIndex][itemIndex];
            public override void FocusChange(int groupIndex, int itemIndex, View view, bool focused, bool selected = false) => FocusChanges.Add((groupIndex, itemIndex, focused));
        }

        [Fact]
        public void LinearViewShowsItsBridgesItemsAndMovesTheFocusWithLeftAndRight()
        {
            var bridge = new LabelBridge(new[] { "a", "b", "c", "d", "e", "f", "g", "h" });
            var list = Show(new LinearView("C_LinearView_Default") { Size = new Size(1000, 300) });
            list.SetBridge(bridge);
            // As the programs do: the list's keys move its focus.
            list.KeyEvent += (s, e) =>
            {
                // Only key-down Left and Right are handled and consumed. Returning false leaves
                // every other key to the view.
                if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right"))
                {
                    list.MoveFocus(e.Key.KeyPressedName);
                    return true;
                }
                return false;
            };
            var focusEvents = new List<int>();
            list.LinearViewEvent += (s, e) =>
            {
                if (e.EventType == LinearView.ListEventType.ListItemFocusChanged)
                    focusEvents.Add(e.param[1]);
            };

            // Only the items on screen (1000 wide: the padding of 70, then 200 and 20 apart) and the
            // three preloaded after them have views.
            var labels = Tree(list).OfType<TextLabel>().Where(l => l.Visibility).Select(l => l.Text).ToList();
            Assert.Equal(new[] { "a", "b", "c", "d", "e", "f", "g", "h" }, labels);
            Assert.Equal(1, list.GetGroupCount());
            Assert.Equal(8, list.GetItemCount(0));

            Assert.True(FocusManager.Instance.SetCurrentFocusView(list));
            Assert.Equal(LinearView.States.Focused, list.CurrentState);
            // Focusing the list focuses its first item, reported to the bridge as (0, 0, true).
            Assert.Contains((0, 0, true), bridge.FocusChanges);

            Press("Right");
            Press("Right");
            Press("Left");
            list.GetFocusItemIndex(out int group, out int item);
            Assert.Equal((0, 1), (group, item));
            // Right, Right, Left focus items 1, 2 and 1. Leaving item 2 reports it to the bridge
            // as unfocused.
            Assert.Equal(new[] { 1, 2, 1 }, focusEvents);
            Assert.Contains((0, 2, false), bridge.FocusChanges);
            Assert.Same(list, FocusManager.Instance.GetCurrentFocusView());

            // The focused item grows to its focused size; the items after it make room.
            RunLoop(50);
            // The RunLoop(50) above lets the grow animation run before the scales and positions
            // are read.
            var b = (TextLabel)list.GetLoadedItemView(0, 1);
            var c = (TextLabel)list.GetLoadedItemView(0, 2);
            Assert.Equal(1.2f, b.ScaleX, 3);
            Assert.Equal(1.0f, c.ScaleX, 3);
            // Padding 70, item a 200, gap 20, focused item b 240 and gap 20 give 550 = 70 + 440 +
            // 40.
            Assert.Equal(70 + 440 + 40, c.PositionX);

            // At the left end there is nothing further: the focus stays.
            Press("Left");
            // The first Left reaches item 0, and the second finds nothing further.
            Press("Left");
            list.GetFocusItemIndex(out group, out item);
            Assert.Equal((0, 0), (group, item));
        }

        /// <summary>A banner's bridge of labelled items (400x200).</summary>
        private class LabelBannerBridge : BannerViewBridge
        {
            /// <summary>
            /// The labels become the base bridge's data and are read back by index.
            /// </summary>
            public LabelBannerBridge(params string[] labels) : base(labels.Cast<object>().ToList())
            {
            }

            /// <summary>
            /// GetData takes the item index first and the group index second.
            /// </summary>
            public override View GetItemView(int groupIndex, int itemIndex) => new TextLabel((string)GetData(itemIndex, groupIndex)) { Name = "item" };
            public override Size GetNormalSize(int groupIndex, int itemIndex) => new Size(400, 200);
            public override void UpdateItem(int groupIndex, int itemIndex, View view) => ((TextLabel)view).Text = (string)GetData(itemIndex, groupIndex);
        }

        [Fact]
        public void BannerShowsItsItemsMovesTheFocusAndSelects()
        {
            var banner = Show(new Banner("C_Banner") { Size = new Size(1600, 400) });
            banner.SetBridge(new LabelBannerBridge("one", "two", "three"));
            // Sets group 0, item 0 as the item to focus before the banner itself is focused.
            banner.SetFoucsItemIndex(0, 0);
            // As the programs do: Left and Right move the banner's focus.
            banner.KeyEvent += (s, e) =>
            {
                // Only key-down Right is handled. Returning false leaves the key to the banner
                // too, which is how Return below still selects.
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Right")
                    banner.MoveFocus(Direction.Right);
                return false;
            };
            var events = new List<(Banner.BannerEventType type, int item)>();
            // A focus change tells the item it goes to in param[3]; a selection tells the item in param[1].
            banner.BannerEvent += (s, e) => events.Add((e.EventType, e.EventType == Banner.BannerEventType.FocusChange ? e.param[3] : e.param[1]));

            Assert.True(FocusManager.Instance.SetCurrentFocusView(banner));
            // Drops the events from focusing the banner, so only the Right and Return below are
            // counted.
            events.Clear();
            // The focused item in the middle, its neighbours on either side (the banner loops).
            Assert.Equal(new[] { "one", "three", "two" }, Tree(banner).OfType<TextLabel>().Where(l => l.Name == "item").Select(l => l.Text).Distinct().OrderBy(t => t));
            Press("Right");
            // Lets the move run before Return selects the item now focused.
            RunLoop(50);
            Press("Return");

            Assert.Equal((Banner.BannerEventType.FocusChange, 1), events.First());
            Assert.Equal((Banner.BannerEventType.ItemSelected, 1), events.Last());
        }

        /// <summary>A banner view's bridge of labelled items (300x300).</summary>
        private class LabelBannerViewBridge : BannerBridge
        {
            public LabelBannerViewBridge(params string[] labels) : base(labels.Cast<object>().ToList())
            {
            }

            public override View GetItemView(int index) => new TextLabel();
            public override Size GetNormalSize(int index) => new Size(300, 300);
            public override void UpdateItem(int index, View view) => ((TextLabel)view).Text = (string)GetData(index);
        }

        [Fact]
        public void BannerViewTakesItsItemsAndMovesTheFocusToTheNextItem()
        {
            // Margins of 40 on the left and right and 20 between the three 300-wide items.
            var view = Show(new BannerView(new BannerView.Attributes { Margin = new Vector4(40, 0, 40, 0), ItemSpacing = 20 }) { Size = new Size(1200, 400) });
            view.SetBridge(new LabelBannerViewBridge("a", "b", "c"));
            var focused = new List<int>();
            view.BannerEvent += (s, e) =>
            {
                if (e.EventType == BannerView.BannerEventType.FocusChange)
                    focused.Add(e.param[1]);
            };

            Assert.Equal(3, view.NumOfItem);
            Assert.True(FocusManager.Instance.SetCurrentFocusView(view));
            // Cleared so the list starts with the moves below.
            focused.Clear();
            view.MoveFocus(Direction.Right);
            RunLoop(50);
            Assert.Equal(1, view.FocusItemIndex);
            view.MoveFocus(Direction.Left);
            RunLoop(50);
            Assert.Equal(0, view.FocusItemIndex);
            // Past the first item the banner loops to the last one.
            view.MoveFocus(Direction.Left);
            RunLoop(50);
            Assert.Equal(2, view.FocusItemIndex);
            // The list-home key jumps straight back to the first item, with no loop run needed.
            Press("XF86ListHome");
            Assert.Equal(0, view.FocusItemIndex);
            // Only the first three events are compared: the Right, the Left and the looping Left.
            Assert.Equal(new[] { 1, 0, 2 }, focused.Take(3));
        }

        [Fact]
        public void TooltipTakesItsTextAndShowsAndHides()
        {
            var tooltip = Show(new Tooltip("C_Tooltip_White") { Size = new Size(400, 116) });
            tooltip.Text = "Settings";
            // Hide(false) hides at once with no loop run. Hide(true) below needs the loop before
            // the tooltip is hidden.
            tooltip.Hide(false);
            Assert.False(tooltip.Visibility);

            tooltip.Show(0);
            RunLoop(50);
            Assert.True(tooltip.Visibility);
            Assert.Equal("Settings", Tree(tooltip).OfType<TextLabel>().Single().Text);

            tooltip.Hide(true);
            RunLoop(50);
            Assert.False(tooltip.Visibility);
        }

        [Fact]
        public void SliderFillsItsTrackUpToItsValue()
        {
            var slider = Show(new Slider(new Slider.Attributes
            {
                Direction = Slider.DirectionType.Horizontal,
                IndicatorSize = new Size(40, 40),
                ThumbSize = new Size(20, 20),
                TrackThick = 4,
            }) { Size = new Size(500, 40) });
            slider.MinValue = 0;
            slider.MaxValue = 100;
            slider.CurrentValue = 40;
            // The slider's first child holds the track parts: the background at 0, the filled part
            // at 2 and the thumb at 3.
            var track = slider.GetChildAt(0).Children;
            View background = track[0], slided = track[2], thumb = track[3];
            Assert.True(background.SizeWidth > 0);
            // The fill is the value's fraction of the background, rounded. For example, 40 of 0 to
            // 100 on a 420-wide track gives (int)(168 + 0.5) = 168.
            Assert.Equal((int)(0.4f * background.SizeWidth + 0.5f), slided.SizeWidth);
            Assert.Equal(4, slided.SizeHeight);

            slider.CurrentValue = 100;
            Assert.Equal(background.SizeWidth, slided.SizeWidth);
            // The thumb's centre sits at the end of the fill.
            Assert.Equal(slided.SizeWidth, thumb.PositionX + thumb.SizeWidth / 2 - slider.GetChildAt(0).PositionX + 40);
            // A value past the maximum is refused: the fill stays.
            slider.CurrentValue = 150;
            Assert.Equal(background.SizeWidth, slided.SizeWidth);
        }

        [Fact]
        public void ButtonFocusPlaysTheNavigationSoundThroughTheFeedbackLibrary()
        {
            // Each played sound appends a line to this log.
            string log = Path.Combine(AppHost.DeviceRoot, "feedback", "played.log");
            Feedback.FeedbackInitialize();
            var button = Show(new Button("C_ButtonBasic_WhiteText") { Size = new Size(300, 80) });
            try
            {
                AudioFeedback.Instance.StateAudioFeedbackEnable = false;
                // The number of lines already in the log, so the next check sees whether focusing
                // added one.
                int before = File.Exists(log) ? File.ReadLines(log).Count() : 0;
                FocusManager.Instance.SetCurrentFocusView(button);
                Assert.Equal(before, File.Exists(log) ? File.ReadLines(log).Count() : 0);

                // The focus is cleared first, so setting it again is a real focus change.
                FocusManager.Instance.ClearFocus();
                AudioFeedback.Instance.StateAudioFeedbackEnable = true;
                FocusManager.Instance.SetCurrentFocusView(button);
                // The last line names the pattern played, as "play <pattern number>".
                Assert.Equal("play " + (int)AudioFeedback.Pattern.MoveNavigation, File.ReadLines(log).Last());
            }
            finally
            {
                // Left disabled so that later tests play no sounds.
                AudioFeedback.Instance.StateAudioFeedbackEnable = false;
            }
        }

        [Fact]
        public void Hex2ColorTakesTheLow24BitsAsRgb()
        {
            // In 0x12FF8000 the top byte 0x12 is dropped, leaving FF, 80 and 00 as red, green and
            // blue, each divided by 255. Alpha comes from the argument.
            var color = Utility.Hex2Color(0x12FF8000, 0.5f);
            Assert.Equal(1.0f, color.R);
            Assert.Equal(128 / 255f, color.G);
            Assert.Equal(0.0f, color.B);
            Assert.Equal(0.5f, color.A);
        }
    }
}

using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Component that provides with text area.
    /// this component has different behavior depending on the preset.
    /// this component UI control.
    /// </summary>
    public class TextArea : Component
    {
        /// <summary>
        /// Specifies the scroll types.
        /// </summary>
        public enum ScrollTypes {
            /// <summary>
            /// scrolls by line.
            /// </summary>
            Line,
            /// <summary>
            /// scrolls by page.
            /// </summary>
            Page
        }

        private string buttoniconResourceUrl = null;
        private EventHandler<View.KeyEventArgs> buttonKeyEventHandler = null;
        private ScrollBar scrollBar = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextArea"/> class.
        /// </summary>
        /// <param name="presetName">The name of the preset to use for the text area.</param>
        public TextArea(string presetName) : base(presetName, null)
        {
            Initialize();
        }

        /// <summary>
        /// Occurs when the key event has occurred in the TextArea button.
        /// This event is for the case presetName is "C_TextArea_01".
        /// </summary>
        public event EventHandler<Tizen.NUI.BaseComponents.View.KeyEventArgs> ButtonKeyEvent
        {
            add
            {
                // Subscribers are kept here rather than on the button. The button's own handler
                // forwards to them, so the button can be reached only through this event.
                buttonKeyEventHandler += value;
            }
            remove
            {
                buttonKeyEventHandler -= value;
            }
        }

        /// <summary>
        /// Scrolls the text in the direction specified by the button.
        /// Called by ProcessElement in component.
        /// Element Type : Composite
        /// Element Name : RootLayout, Text
        /// </summary>
        public void ScrollText(string direction)
        {
            // For other presets, and for directions other than Up and Down, this call does
            // nothing.
            if (presetName == "C_TextArea_02") {
                if (direction == "Up" || direction == "Down") {
                    ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                    scrollableText?.Move(direction);
                }
            }
        }

        /// <summary>
        /// Gets the TextBox element contained in the TextArea.
        /// </summary>
        /// <returns>The TextBox element.</returns>
        public TextBox GetTextElement()
        {
            // Stays null for unknown presets or when the element is missing.
            TextBox retElement = null;

            if (presetName == "C_TextArea_01") {
                retElement = GetElement("Text") as TextBox;
            }
            else if (presetName == "C_TextArea_02") {
                ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                if (scrollableText != null) {
                    retElement = scrollableText.GetTextBox();
                }
            }

            return retElement;
        }

        /// <summary>
        /// Dispose TextArea and release all resources.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // A second dispose does nothing, so handlers are not removed twice.
            if (disposed) {
                return;
            }

            // Handlers are detached only on explicit dispose, mirroring what Initialize attached
            // for the same preset.
            if (type == DisposeTypes.Explicit) {
                if (presetName == "C_TextArea_01") {
                    ButtonBasicIcon button = GetElement("Button") as ButtonBasicIcon;
                    if (button != null) {
                        button.KeyEvent -= OnButtonKeyEvent;
                    }
                }
                else if (presetName == "C_TextArea_02") {
                    KeyEvent -= OnKeyEvent;
                    FocusGained -= OnFocusGained;
                    FocusLost -= OnFocusLost;

                    ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                    if (scrollableText != null) {
                        scrollableText.TextNaturalHeightChanged -= OnTextNaturalHeightChanged;
                        scrollableText.TextPositionYChanged -= OnTextPositionYChanged;
                    }
                }

                scrollBar = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Get/Set the scroll type.
        /// This property is only available for C_TextArea_02.
        /// </summary>
        public ScrollTypes ScrollType
        {
            get
            {
                if (presetName == "C_TextArea_02") {
                    ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                    if (scrollableText != null) {
                        // This cast relies on both enums declaring Line and Page in the same
                        // order.
                        return (ScrollTypes)(scrollableText.ScrollType);
                    }
                    else {
                        // Line is reported when the scrollable element is absent, although the
                        // setter then silently ignores values.
                        return ScrollTypes.Line;
                    }
                }
                else {
                    throw new InvalidOperationException("C_TextArea_02 doesn't support ScrollType.");
                }
            }
            set
            {
                if (presetName == "C_TextArea_02") {
                    ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                    if (scrollableText != null) {
                        scrollableText.ScrollType = (ScrollableText.ScrollTypes)value;
                    }
                }
                else {
                    throw new InvalidOperationException("C_TextArea_02 doesn't support ScrollType.");
                }
            }
        }

        /// <summary>
        /// Get/Set the text in the TextArea.
        /// Element Name : Text, ScrollableText
        /// </summary>
        public string Text
        {
            get
            {
                if (presetName =="C_TextArea_02") {
                    ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                    return scrollableText?.Text;
                }
                else {
                    TextBox textBox = GetElement("Text") as TextBox;
                    return textBox?.Text;
                }
            }
            set
            {
                // The full text is written to the log on every set.
                Log.Info("TV.FLUX.Component", "text = " + value);

                if (presetName == "C_TextArea_01") {
                    TextBox text = GetElement("Text") as TextBox;
                    if (text != null) {
                        text.Text = value;

                        // New text can change whether it overflows, so the button's visibility is
                        // re-evaluated immediately.
                        UpdateButtonVisibility();
                    }
                }
                else {
                    ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                    if (scrollableText != null) {
                        scrollableText.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Get/Set the button icon resource url to display in the TextArea.
        /// Element Name : Button
        /// </summary>
        public string ButtonIconResourceUrl
        {
            get
            {
                return buttoniconResourceUrl;
            }
            set
            {
                // The value is kept even when no button element exists, so the getter still
                // returns what was set.
                buttoniconResourceUrl = value;

                ButtonBasicIcon buttonIcon = GetElement("Button") as ButtonBasicIcon;
                if (buttonIcon != null) {
                    buttonIcon.IconResourceURL = buttoniconResourceUrl;
                }
            }
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        public override void UpdateLayout()
        {
            // Layout is skipped until the component has a positive size. Child layouts and the
            // overflow check depend on it.
            if (Size2D.Width <= 0 || Size2D.Height <= 0) {
                return;
            }

            Log.Info("TV.FLUX.Component", "--------------, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height);

            Layout root = GetElement("RootLayout") as Layout;
            if (root != null) {
                // The root layout always mirrors this component's size before laying out its
                // children.
                root.Size2D = Size2D;
                root.UpdateLayout();
            }

            if (presetName == "C_TextArea_01") {
                // A size change alters wrapping, so the overflow check is repeated after layout.
                UpdateButtonVisibility();
            }
        }

        /// <summary>
        /// Initializes the text area.
        /// </summary>
        private void Initialize()
        {
            Log.Info("TV.FLUX.Component", "presetName = " + presetName);

            if (presetName == "C_TextArea_01") {
                ButtonBasicIcon button = GetElement("Button") as ButtonBasicIcon;
                if (button != null) {
                    button.KeyEvent += OnButtonKeyEvent;
                }
            }
            else if (presetName == "C_TextArea_02") {
                // The view must be focusable to get the focus events and key events that drive
                // scrolling, the plate and the sound.
                Focusable = true;
                KeyEvent += OnKeyEvent;
                FocusGained += OnFocusGained;
                FocusLost += OnFocusLost;

                ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                if (scrollableText != null) {
                    scrollableText.TextNaturalHeightChanged += OnTextNaturalHeightChanged;
                    scrollableText.TextPositionYChanged += OnTextPositionYChanged;
                }

                // The scrollbar is cached once. Every later handler treats a missing scrollbar as
                // "nothing to update".
                scrollBar = GetElement("ScrollBar") as ScrollBar;
            }
        }

        /// <summary>
        /// Called when a key event has occured.
        /// This event is for the case presetName is "C_TextArea_02".
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e) {
            // Only key presses scroll. Releases fall through unconsumed.
            if (e.Key.State == Key.StateType.Down) {
                Log.Info("TV.FLUX.Component", "-----, keyPressName = " + e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName) {
                    case "Up":
                    case "Down":
                        ScrollableText scrollableText = GetElement("ScrollableText") as ScrollableText;
                        if (scrollableText != null) {
                            // The result of the move is returned, so a key that cannot scroll
                            // further stays unconsumed and focus navigation can take it.
                            return scrollableText.Move(e.Key.KeyPressedName);
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the shaodw image.
        /// This method is for the case presetName is "C_TextArea_02".
        /// </summary>
        /// <param name="needToScroll">Check if the text is longer than the visible part.</param>
        private void UpdateShadow(bool needToScroll) {
            ScrollShadow topShadow = GetElement("TopShadow") as ScrollShadow;
            ScrollShadow bottomShadow = GetElement("BottomShadow") as ScrollShadow;

            // Without a scrollbar, the shadow opacities are left unchanged and only the relayout
            // below runs.
            if (scrollBar != null) {
                if (topShadow != null) {
                    // The top shadow appears only once the text has moved away from the start,
                    // which means there is hidden content above.
                    if (needToScroll == true && scrollBar.CurrentValue > scrollBar.MinValue) {
                        topShadow.Opacity = 1.0f;
                    }
                    else {
                        topShadow.Opacity = 0.0f;
                    }
                }

                if (bottomShadow != null) {
                    // The bottom shadow stays visible until the bar reaches its maximum, which
                    // means there is still hidden content below.
                    if (needToScroll == true && scrollBar.CurrentValue < scrollBar.MaxValue) {
                        bottomShadow.Opacity = 1.0f;
                    }
                    else {
                        bottomShadow.Opacity = 0.0f;
                    }
                }
            }

            Layout root = GetElement("RootLayout") as Layout;
            // Relayout so the opacity changes on the shadows are applied.
            root?.UpdateLayout();
        }

        /// <summary>
        /// Called when the text natural height was changed.
        /// This method is for the case presetName is "C_TextArea_02".
        /// </summary>
        private void OnTextNaturalHeightChanged(object sender, int textNaturalHeight) {
            bool needToScroll = false;

            if (scrollBar != null) {
                int scrollableTextHeight = 0;
                ScrollableText scrollableText = sender as ScrollableText;
                if (scrollableText != null) {
                    scrollableTextHeight = scrollableText.Size2D.Height;
                }

                Log.Info("TV.FLUX.Component", "----------, scrollableTextHeight = " + scrollableTextHeight + ", textNaturalHeight = " + textNaturalHeight);

                if (textNaturalHeight <= scrollableTextHeight) {
                        scrollBar.Opacity = 0.0f;
                        needToScroll = false;
                        // When all the text fits, the bar is hidden and its scroll size gets zero
                        // height, so no thumb is left from earlier, longer text.
                        scrollBar.ScrollSize = new UnitSize(1, 0);
                }
                else {
                    scrollBar.Opacity = 1.0f;
                    needToScroll = true;

                    float ratio = 0.0f;
                    // Because this branch needs the natural height to exceed the visible height,
                    // the natural height is positive here. This check only keeps the default ratio
                    // of 0.
                    if (textNaturalHeight != 0) {
                        ratio = (float)scrollableTextHeight / (float)textNaturalHeight;
                    }
                    // The thumb length is the visible fraction of the text applied to the
                    // scrollbar's own pixel height, then converted to units. For example, 400
                    // visible of 1000 natural on a 500 px bar gives 200 px.
                    int scrollBarHeight = DisplayMetrics.Instance.PixelToUnit((int)(scrollBar.Size2D.Height * ratio));
                    scrollBar.ScrollSize = new UnitSize(1, scrollBarHeight);

                    Log.Info("TV.FLUX.Component", "----------, ratio = " + ratio + ", scrollBarHeight = " + scrollBarHeight);
                }
            }

            // Shadows are recomputed here as well as on position changes, because a change in text
            // length alone can add or remove the need to scroll.
            UpdateShadow(needToScroll);
        }


        /// <summary>
        /// Called when the text position y was changed.
        /// This method is for the case presetName is "C_TextArea_02".
        /// </summary>
        private void OnTextPositionYChanged(object sender, Vector2 textBoxInfo)
        {
            // The event packs two values into one vector: X carries the text box height and Y
            // carries its vertical offset, which is zero or negative as the text moves up.
            int textBoxPosY = (int)textBoxInfo.Y;
            int textBoxHeight = (int)textBoxInfo.X;
            int scrollableTextHeight = 0;
            bool needToScroll = false;

            ScrollableText scrollableText = sender as ScrollableText;
            if (scrollableText != null) {
                scrollableTextHeight = scrollableText.Size2D.Height;
            }

            Log.Info("TV.FLUX.Component", "----------, textBoxHeight = " + textBoxHeight + ", textBoxPosY = " + textBoxPosY + ", scrollableTextHeight = " + scrollableTextHeight);

            if (scrollBar != null) {
                if (textBoxHeight <= scrollableTextHeight) {
                    scrollBar.Opacity = 0.0f;
                    needToScroll = false;
                }
                else {
                    scrollBar.Opacity = 1.0f;
                    needToScroll = true;
                }

                // The ratio is how far the text has been scrolled out of the scrollable range. For
                // example, a text height of 1000, a visible height of 400 and a position Y of -300
                // give 300 / 600 = 0.5.
                float ratio = (float)-textBoxPosY / (float)(textBoxHeight - scrollableTextHeight);
                // The ratio is mapped onto 0..100 and rounded by adding 0.5 before truncating, so
                // 0.5 becomes 50 and 0.996 becomes 100. Position Y stays between 0 and minus the
                // hidden height while scrolling, which keeps this in range.
                scrollBar.CurrentValue = (uint)(ratio * 100.0f + 0.5f);

                // Shadows only update while a scrollbar exists, unlike in the height handler.
                UpdateShadow(needToScroll);
            }
        }

        /// <summary>
        /// Called when a key event has occured in the TextArea button.
        /// This event is for the case presetName is "C_TextArea_01".
        /// </summary>
        private bool OnButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            Log.Info("TV.FLUX.Component", "key name = " + e.Key.KeyPressedName);
            buttonKeyEventHandler?.Invoke(sender, e);
            // Returning false leaves the key unconsumed, so the button and its parents still
            // handle it after subscribers are notified.
            return false;
        }

        /// <summary>
        /// Updates button visibility.
        /// This method is for the case presetName is "C_TextArea_01".
        /// </summary>
        private void UpdateButtonVisibility() {
            TextBox text = GetElement("Text") as TextBox;
            if (text != null) {
                // Measuring the height for a zero width gives no meaningful answer, so the
                // decision is deferred until the text has been laid out with a width.
                if (text.Size2D == null || text.Size2D.Width == 0) {
                    return;
                }

                int heightForWidth = text.GetHeightForWidth();

                ButtonBasicIcon button = GetElement("Button") as ButtonBasicIcon;
                if (button) {
                    // The button appears only when the wrapped text needs more height than the
                    // text element has. Text that fits exactly keeps it hidden.
                    if (heightForWidth > text.Size2D.Height) {
                        button.Show();
                        button.UpdateLayout();
                    }
                    else {
                        button.Hide();
                        button.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Called when the focus was gained.
        /// This event is for the case presetName is "C_TextArea_02".
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e) {
            Log.Fatal("TV.FLUX.Component", "--- gained focus ---");
            /* auido feedback gained focus */
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);

            /* show plate */
            UIPlate uiplate = GetElement("UIPlate") as UIPlate;
            if (uiplate != null) {
                uiplate.Show();

                /* need to call additionally because this component only enables plate to be periodically updated */
                Layout root = GetElement("RootLayout") as Layout;
                root?.UpdateLayout();
            }
        }

        /// <summary>
        /// Called when the focus was lost.
        /// This event is for the case presetName is "C_TextArea_02".
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e) {
            Log.Fatal("TV.FLUX.Component", "--- lost focus ---");

            /* hide plate */
            UIPlate uiplate = GetElement("UIPlate") as UIPlate;
            if (uiplate != null) {
                // Hiding happens without a relayout, whereas showing forces one.
                uiplate.Hide();
            }
        }
    }
}

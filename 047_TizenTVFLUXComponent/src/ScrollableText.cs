using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This can be customized/extended to support list based TextArea scrolling. Then the List itself can be moved while getting the focus.<br />
    /// This component contains a textbox which is text label based View, therefore provides same properties with the TextBox.<br />
    /// The methods provided will be automatically invoked internally by the focus manager when Touch or Key based navigation is provided through focus change.
    /// This will provide following functionalities:<br />
    /// 1. Touch/physical key/remocon movement.<br />
    /// 2. Scrolling is modified by the Scroll type selected.<br />
    /// 3. Current scrolling position can be acquired by the relative location media which can be used by other components like scrollbar.<br />
    /// 4. It's assumed that the text label based component uses [HEIGHT_BY_NATURAL] as the default height size.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    /// <feature>http://tizen.org/feature/screen.size.all</feature>
    internal class ScrollableText : Component
    {
        /// <summary>
        /// This event is triggered when the natural height of the text box is changed.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public event EventHandler<int> TextNaturalHeightChanged
        {
            add
            {
                textNaturalHeightChangedEventHandler += value;
            }
            remove
            {
                textNaturalHeightChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// This event is triggered when the position Y of the text box is changed.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public event EventHandler<Vector2> TextPositionYChanged
        {
            add
            {
                textPositionYChangedEventHandler += value;
            }
            remove
            {
                textPositionYChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// Scroll types
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public enum ScrollTypes
        {
            /// <summary>
            /// The list moves line by line for each scrolling
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            /// <feature>http://tizen.org/feature/screen.size.all</feature>
            Line,
            /// <summary>
            /// The list moves page by page for each scrolling
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            /// <feature>http://tizen.org/feature/screen.size.all</feature>
            Page
        }

        /// <summary>
        /// The ScrollableText constructor.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public ScrollableText() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Move text by scrollType.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public bool Move(string direction)
        {
            Log.Info("TV.FLUX.Component", "--- direction = " + direction);

            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            return ScrollText(direction);
        }

        /// <summary>
        /// Gets the text box.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public TextBox GetTextBox()
        {
            return textBox;
        }

        /// <summary>
        /// Dispose the textArea.<br />
        /// Usually this is called directly by the user to destroy the application.
        /// </summary>
        /// <param name="type">DisposeTypes</param>
        /// <exception cref="InvalidOperationException">Thrown when the view is already destroyed.</exception>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // Relayout is detached before the text box is destroyed so that a late relayout
                // cannot touch a destroyed view.
                Relayout -= OnRelayout;
                DestroyUtility.DestroyView(ref textBox);
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The scrolling type. ScrollTypes.Line or ScrollTypes.Page.<br />
        /// If ScrollTypes.Line, then text is scrolled line by line for each channel key navigation.<br />
        /// if ScrollTypes.Page, then text is scrolled page by page for each channel key navigation.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public ScrollTypes ScrollType {
            get { return scrollType;}
            set {
                if (scrollType == value)
                {
                    return;
                }
                scrollType = value;
            }
        }

        /// <summary>
        /// The text displayed.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/screen.size.all</feature>
        public string Text {
            get { return textBox.Text; }
            set {
                textBox.Text = value;
                Log.Info("TV.FLUX.Component", "text = " + value + ", w = " + textBox.Size2D.Width + ", h = " + textBox.Size2D.Height);

                // Setting new text always resets scrolling to the top. Listeners then receive the
                // new natural height and position.
                textBox.Position2D.Y = 0;
                SendTextNaturalHeightChangedEvent();
                SendTextPositionYChangedEvent();
            }
        }

        private void Initialize()
        {
            Relayout += OnRelayout;

            CreateTextBox();

            // The text box is taller than this view when text overflows, so clipping hides the
            // lines outside the visible window.
            ClippingMode = ClippingModeType.ClipToBoundingBox;

            // default
            scrollType = ScrollTypes.Line;
        }

        private void CreateTextBox()
        {
            // TextBox's height will be changed when multiple lines are shown.
            // And The default height of TextBox is HEIGHT_BY_NATURAL.
            // TextArea's size can be changed by application model.
            textBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "textBox",
                ThemeTextColorPreset = "CP_Info1100",
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = (int)TextBox.OverflowOptionTypes.OverflowToBottom,
            };

            Add(textBox);

            // The element is registered under the name "TextBox" so that GetElement lookups
            // resolve to this text box.
            elements["1"] = textBox;
            elementName["TextBox"] = "1";
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            int width = 0;
            int height = 0;
            string name = null;

            var component = sender as Component;
            if (component != null)
            {
                width = component.Size2D.Width;
                height = component.Size2D.Height;
                name = component.Name;
            }

            // The text box takes the width of the view that raised the event, with its height left
            // to the text. If the sender is not a Component, the width becomes 0.
            textBox.SizeWidth = width;

            // Any relayout resets the scroll position to the top, because the line layout, and so
            // the offsets, may have changed.
            textBox.Position2D.Y = 0;
            textBox.OverflowOption = (int)TextBox.OverflowOptionTypes.OverflowToBottom;

            SendTextNaturalHeightChangedEvent();
            SendTextPositionYChangedEvent();

            Log.Info("TV.FLUX.Component", "name = " + name + ", width = " + width
                + ", height = " + height + ", textBox.Height = " + textBox.Size2D.Height);
        }

        private void UpdateScrollDistance()
        {
            int lineHeight = 0;
            if (textBox.LineCount > 0)
            {
                // The line height is an integer average. For example, a height of 100 over 3 lines
                // gives 33, and the leftover pixels are dropped.
                lineHeight = textBox.Size2D.Height / textBox.LineCount;
            }
            Log.Info("TV.FLUX.Component", "lineHeight = " + lineHeight);
            if (scrollType == ScrollTypes.Line)
            {
                scrollDistance = lineHeight;
            }
            else
            {
                // A page is the largest whole number of lines that fits in the view. For example,
                // a view of 250 with lines of 33 gives 7*33 = 231, so a line is never cut at the
                // page boundary. If LineCount is 0, lineHeight is 0 and this divides by zero.
                scrollDistance = Size2D.Height / lineHeight * lineHeight;
                Log.Info("TV.FLUX.Component", "scrollDistance = " + scrollDistance);
            }
        }

        private bool ScrollText(string direction)
        {
            int textBoxHeight = textBox.Size2D.Height;
            int textBoxY = textBox.Position2D.Y;
            int windowsHeight = Size2D.Height;
            Log.Info("TV.FLUX.Component", "textBoxHeight = " + textBoxHeight
                + ", textBoxY = " + textBoxY + ", windowsHeight = " + windowsHeight);

            bool moved = false;
            // Text that fits in the window does not scroll at all, and no position event is sent.
            if (textBoxHeight <= windowsHeight)
            {
                Log.Info("TV.FLUX.Component", "textBox's height <= windows's height, can't be scrolled.");
                return moved;
            }

            UpdateScrollDistance();

            if (direction == "Up")
            {
                moved = ScrollUp(textBoxHeight, textBoxY, windowsHeight);
            }
            else
            {
                moved = ScrollDown(textBoxHeight, textBoxY, windowsHeight);
            }

            // This is sent even when the text box is already at an edge and did not move.
            SendTextPositionYChangedEvent();
            return moved;
        }

        private bool ScrollUp(int textBoxHeight, int textBoxY, int windowsHeight)
        {
            // The text box Y runs from 0 at the top down to windowsHeight - textBoxHeight at the
            // bottom, and it is never positive.
            if (textBoxY >= 0)
            {
                Log.Info("TV.FLUX.Component", "textBox has been scrolled to top, can't be scrolled up anymore.");
                return false;
            }

            // The last step is shortened so the text stops exactly at the top. For example, with Y
            // = -20 and a step of 33, Y becomes 0.
            int remainDistance = -textBoxY;
            if (remainDistance >= scrollDistance)
            {
                textBoxY += scrollDistance;
            }
            else
            {
                textBoxY += remainDistance;
            }
            Log.Info("TV.FLUX.Component", "scrollDistance = " + scrollDistance + ", remainDistance = "
                + remainDistance + ", textBoxY = " + textBoxY);
            textBox.Position2D.Y = textBoxY;

            return true;
        }

        private bool ScrollDown(int textBoxHeight, int textBoxY, int windowsHeight)
        {
            if (textBoxY <= (windowsHeight - textBoxHeight))
            {
                Log.Info("TV.FLUX.Component", "textBox has been scrolled to bottom, can't be scrolled down anymore.");
                return false;
            }

            // This is how far the text box can still move before its bottom reaches the window's
            // bottom. For example, a height of 500, a window of 200 and Y = -280 give 20, so a
            // 33-unit step is cut to 20 and Y ends at -300.
            int remainDistance = textBoxHeight - windowsHeight + textBoxY;
            if (remainDistance >= scrollDistance)
            {
                textBoxY -= scrollDistance;
            }
            else
            {
                textBoxY -= remainDistance;
            }
            Log.Info("TV.FLUX.Component", "scrollDistance = " + scrollDistance + ", remainDistance = "
                + remainDistance + ", textBoxY = " + textBoxY);
            textBox.Position2D.Y = textBoxY;

            return true;
        }

        private void SendTextNaturalHeightChangedEvent()
        {
            textNaturalHeightChangedEventHandler?.Invoke(this, textBox.Size2D.Height);
        }

        private void SendTextPositionYChangedEvent()
        {
            // X carries the natural height and Y carries the current offset, which is enough for a
            // scrollbar to work out its position.
            textPositionYChangedEventHandler?.Invoke(this, new Vector2(textBox.Size2D.Height, textBox.Position2D.Y));
        }

        private TextBox textBox;
        private ScrollTypes scrollType;
        private int scrollDistance;

        private EventHandler<int> textNaturalHeightChangedEventHandler;
        private EventHandler<Vector2> textPositionYChangedEventHandler;
    }
}

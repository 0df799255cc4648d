/*
 * Builds a centred message box: a view that wraps a Popup with a title, a button row and a
 * multi-line text label, all set from a MessageBoxParam. The constructor renders in a fixed order.
 * It creates and measures the label first, because both this view and the popup take their height
 * from it. It then sizes this view, and finally builds the popup and adds the label to it. Button
 * clicks and focus changes on the popup are passed on to DelegateCommands that the caller binds
 * through BindCommand and BindFocusChangeCommand. HideView unhooks the handlers, then removes and
 * disposes the label, the popup and this view.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.SAF
{
    public class SAFMessageBox : View
    {
        /// <summary>
        /// The values equal the button counts, because renderMsgBoxView casts msgStyle straight
        /// into Popup.ButtonCount.
        /// </summary>
        public enum MessageBoxStyle
        {
            OneButton = 1,
            TwoButton = 2,
            ThreeButton = 3
        }
        /// <summary>
        /// Only the rendering methods read these settings, and only during construction, so
        /// changing a field afterwards has no effect on a box already built.
        /// </summary>
        public class MessageBoxParam
        {
            ///<summary>
            /// messageBox style
            /// One,Two,Three button
            ///</summary>
            public MessageBoxStyle msgStyle;
            ///<summary>
            /// messageBox title
            ///</summary>
            public string title;
            ///<summary>
            /// messageBox content text
            ///</summary>
            public string contentText;
            ///<summary>
            /// button1 text
            ///</summary>
            public string button1Text;
            ///<summary>
            /// button2 text
            ///</summary>
            public string button2Text;
            ///<summary>
            /// button3 text
            ///</summary>
            public string button3Text;

            ///<summary>
            /// focus button index num, start from 0
            ///</summary>
            public int defaultfocus;

            /// <summary>
            /// Only the title and button texts get defaults here; msgStyle and defaultfocus keep
            /// their zero values unless the caller sets them, and a null contentText means no label
            /// is added.
            /// </summary>
            public MessageBoxParam()
            {
                title = "Information";
                button1Text = "test";
                button2Text = null;
                button3Text = null;
            }

        }
        /// <summary>
        /// The values match the zero-based button indexes also used by MessageBoxParam.defaultfocus
        /// and Popup.FocusedButtonIndex.
        /// </summary>
        public enum FocusedButton
        {
            FirstButton = 0,
            SecondButton = 1,
            ThirdButton = 2
        }

        /// <summary>
        /// Read by onItemClicked when a click happens, so a command bound after construction still
        /// receives later clicks; it is null until BindCommand is called.
        /// </summary>
        private DelegateCommand itemClickCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Receives FocusChangeIndexArgs wrapped in CommandEventArgs; while it is null, focus
        /// changes are only logged.
        /// </summary>
        private DelegateCommand focusChangeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Set to null by dispose; dispose checks it first, so a second HideView skips the popup
        /// teardown.
        /// </summary>
        public Popup msgBoxPopup = null;

        private TextLabel textContent = null;

        private MessageBoxParam para = null;

        /// <summary>
        /// Renders the whole box synchronously, so msgParam must be non-null and have its fields
        /// set before this call.
        /// </summary>
        public SAFMessageBox(MessageBoxParam msgParam)
        {
            SAFLogger.Log("[SAFMessageBox] SAFMessageBox IN");
            para = msgParam;
            renderMessageBox();
        }

        public void BindCommand(DelegateCommand cmd)
        {
            itemClickCommand = cmd;
        }

        public void BindFocusChangeCommand(DelegateCommand cmd)
        {
            focusChangeCommand = cmd;
        }

        /// <summary>
        /// Clicks that arrive before a command is bound are logged and dropped.
        /// </summary>
        private void onItemClicked(object sender, CommandEventArgs e)
        {
            SAFLogger.Log("[SAFMessageBox.cs]onItemClicked");
            if (itemClickCommand != null)
            {
                SAFLogger.Log("[SAFMessageBox.cs]itemClickCommand is not null ");
                itemClickCommand.Execute(sender, e);
            }
            else
            {
                SAFLogger.Log("[SAFMessageBox.cs]list item clicked is null, do nothinig");
            }
        }

        /// <summary>
        /// After measuring, textContent.SizeHeight is the height that renderBgView and
        /// renderMsgBoxView build on.
        /// </summary>
        private void renderMessageBox()
        {
            SAFLogger.Log("[SAFMessageBox] RenderMessageBox");

            textContent = new TextLabel();
            textContent.PositionUsesPivotPoint = false;
            textContent.ParentOrigin = Position.ParentOriginTopLeft;
            textContent.PivotPoint = Position.PivotPointTopLeft;
            textContent.Position = new Position(64, 120, 0);
            textContent.Size2D = new Size2D(838, 180);
            textContent.MultiLine = true;
            textContent.Text = para.contentText;
            textContent.PointSize = 30;
            textContent.BackgroundColor = Color.Transparent;

            SAFLogger.Log("[SAFMessageBox]  textContent.LineCount = " + textContent.LineCount);
            // LineCount is read before the label has a parent; a single line is centred both ways,
            // and longer text is left-aligned.
            if (textContent.LineCount == 1)
            {
                textContent.VerticalAlignment = VerticalAlignment.Center;
                textContent.HorizontalAlignment = HorizontalAlignment.Center;
            }
            else
            {
                textContent.VerticalAlignment = VerticalAlignment.Center;
                textContent.HorizontalAlignment = HorizontalAlignment.Begin;
            }

            SAFLogger.Log("[SAFMessageBox]  textContent.GetHeightForWidth(838) = " + textContent.GetHeightForWidth(838));
            // Grows the label to fit the wrapped text at its 838 px width, but never below 180.
            // For example, a measured 240 sets SizeHeight to 240, and the box becomes 270 + 240 =
            // 510 tall.
            if (textContent.GetHeightForWidth(838) > textContent.SizeHeight)
            {
                textContent.SizeHeight = textContent.GetHeightForWidth(838);
            }

            // A system high-contrast value of 1 selects white text; any other value, including a
            // failed read that does not throw, selects black.
            int highContrastValue = SealVconf.GetVconfInt("db/menu/system/accessibility/highcontrast");

            if (highContrastValue == 1)
            {
                textContent.TextColor = Color.White;
            }
            else
            {
                textContent.TextColor = Color.Black;
            }

            // Both calls depend on the label height settled above, so they must come after the
            // measurement.
            renderBgView();
            renderMsgBoxView();
        }

        /// <summary>
        /// Removes and disposes the label before its parent popup. Any exception is logged and
        /// swallowed, so a failure partway leaves the remaining steps undone.
        /// </summary>
        private void dispose()
        {
            try
            {
                SAFLogger.Log("[SAFMessageBox] dispose IN");
                if (msgBoxPopup != null)
                {
                    if (textContent != null)
                    {
                        if (textContent.GetParent() != null)
                        {
                            textContent.GetParent().Remove(textContent);
                        }
                        textContent.Hide();
                        SAFLogger.Log("[SAFMessageBox] dispose textContent");
                        textContent.Dispose();
                        textContent = null;
                    }

                    // Unhooks the handlers before disposal, so no further popup events reach this
                    // object.
                    msgBoxPopup.PopupEvent -= keyEventHandler;
                    msgBoxPopup.FocusChangedEvent -= focusChangeEventHandler;
                    if (msgBoxPopup.GetParent() != null)
                    {
                        msgBoxPopup.GetParent().Remove(msgBoxPopup);
                    }
                    msgBoxPopup.Hide();
                    SAFLogger.Log("[SAFMessageBox] dispose msgBoxPopup");
                    msgBoxPopup.Dispose();
                    msgBoxPopup = null;
                }

                base.Dispose();
                SAFLogger.Log("[SAFMessageBox] dispose END");
            }
            catch (Exception e)
            {
                SAFLogger.Log("[SAFMessageBox] dispose exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Teardown entry point; the object is disposed afterwards and is not meant to be shown
        /// again.
        /// </summary>
        public void HideView()
        {
            SAFLogger.Log("[SAFMessageBox] HideView");
            dispose();
            SAFLogger.Log("[SAFMessageBox] HideView end!");
        }

        private void renderBgView()
        {
            SAFLogger.Log("[SAFMessageBox] RenderBgView");
            Focusable = true;
            // 270 px for the title and buttons plus the label height; renderMsgBoxView gives the
            // popup the same size, so the popup fills this view.
            Size2D = new Size2D(966, (270 + Convert.ToInt32(textContent.SizeHeight)));
            PositionUsesPivotPoint = true;
            ParentOrigin = Tizen.NUI.Position.ParentOriginCenter;
            PivotPoint = Tizen.NUI.Position.PivotPointCenter;
        }

        private void renderMsgBoxView()
        {
            SAFLogger.Log("[SAFMessageBox] RenderMsgBoxView");
            msgBoxPopup = new Popup("C_PopupBasic_WhiteBottom");
            this.Add(msgBoxPopup);
            SAFLogger.Log("[SAFMessageBox] RenderMsgBoxView this.para : " + para.ToString());
            SAFLogger.Log("[SAFMessageBox] RenderMsgBoxView this.para.title : " + para.title);
            msgBoxPopup.Focusable = true;

            msgBoxPopup.PositionUsesPivotPoint = false;
            msgBoxPopup.ParentOrigin = Position.ParentOriginTopLeft;
            msgBoxPopup.PivotPoint = Position.PivotPointTopLeft;
            msgBoxPopup.Size2D = new Size2D(966, (270 + Convert.ToInt32(textContent.SizeHeight)));
            msgBoxPopup.Position = new Position(0, 0, 0);
            msgBoxPopup.TitleText = para.title;
            // Depends on the MessageBoxStyle values being the button counts themselves.
            msgBoxPopup.ButtonCount = (int)para.msgStyle;
            msgBoxPopup.EnlargeType = EnlargeType.None;

            // A null or empty text leaves that button's text unset; buttons 1 to 3 map to indexes
            // 0 to 2.
            if (para.button1Text != null && para.button1Text.Length > 0)
            {
                SAFLogger.Log("[SAFMessageBox] RenderMsgBoxView button1Text:" + para.button1Text);
                msgBoxPopup.SetButtonText(0, para.button1Text);
            }

            if (para.button2Text != null && para.button2Text.Length > 0)
            {
                SAFLogger.Log("[SAFMessageBox] RenderMsgBoxView button2Text:" + para.button2Text);
                msgBoxPopup.SetButtonText(1, para.button2Text);
            }

            if (para.button3Text != null && para.button3Text.Length > 0)
            {
                SAFLogger.Log("[SAFMessageBox] RenderMsgBoxView button3Text:" + para.button3Text);
                msgBoxPopup.SetButtonText(2, para.button3Text);
            }

            // Zero-based; for example, 1 focuses the second button.
            msgBoxPopup.FocusedButtonIndex = para.defaultfocus;
            msgBoxPopup.PopupEvent += keyEventHandler;
            msgBoxPopup.FocusChangedEvent += focusChangeEventHandler;
            renderContentText();
        }

        private void renderContentText()
        {
            SAFLogger.Log("[SAFMessageBox] RenderContentText");
            // With empty content the label is not added, but the box height still includes its 180
            // px minimum.
            if (para.contentText != null && para.contentText.Length > 0)
            {
                msgBoxPopup.Add(textContent);
            }
        }

        public class FocusChangeIndexArgs
        {
            public int FromIndex;
            public int ToIndex;
        }

        /// <summary>
        /// Copies the two indexes into FocusChangeIndexArgs, so the bound command receives plain
        /// ints rather than Popup's event type.
        /// </summary>
        private void focusChangeEventHandler(object sender, Popup.FocusChangedEventArgs e)
        {
            SAFLogger.Log("[SAFMessageBox] focusChangeEventHandler " + e.ToString());
            FocusChangeIndexArgs args = new FocusChangeIndexArgs();
            args.FromIndex = e.FromIndex;
            args.ToIndex = e.ToIndex;
            CommandEventArgs cmdEvt = new CommandEventArgs(args);
            focusChangeCommand?.Execute(sender, cmdEvt);
        }

        /// <summary>
        /// Only ButtonClicked is acted on; pressed and back events fall through with no effect.
        /// </summary>
        private void keyEventHandler(object sender, Popup.PopupEventArgs e)
        {
            SAFLogger.Log("[SAFMessageBox] KeyEventHandler " + e.ToString());
            switch (e.PopupEventType)
            {
                case Popup.EventType.ButtonPressed:
                    break;
                case Popup.EventType.BackPressed:
                    break;
                case Popup.EventType.ButtonClicked:
                    SAFLogger.Log("[SAFMessageBox] focus index : " + msgBoxPopup.FocusedButtonIndex);
                    SAFLogger.Log("[SAFMessageBox] ButtonClicked index : " + e.ButtonIndex);
                    // Uses the index carried by the event rather than FocusedButtonIndex, and
                    // passes it as the command's index.
                    CommandEventArgs cmdEvt = new CommandEventArgs(e, e.ButtonIndex);
                    onItemClicked(sender, cmdEvt);
                    break;
                default:
                    break;
            }
        }
    }
}

/*
 * Wraps a four-digit PIN popup in a centered background view and reports the outcome to a bound
 * command. The constructor measures the body text to size both views and then builds them. When
 * the user finishes entering a PIN, the correctness flag is stored and a 500 ms timer is started.
 * The timer's tick then raises PasswordAccepted, or raises PasswordFailed after showing the error
 * text and clearing the pins. A button press raises ClickCancel. BindCommand must be called before
 * any of these events fire, and HideView tears everything down.
 */
using System;
using Tizen.TV.Service.Settings;
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class SAFPinPopup
    {
        /// <summary>
        /// Result codes passed to the bound command. This class raises only ClickCancel,
        /// PasswordAccepted and PasswordFailed.
        /// </summary>
        public enum PinResultEventType
        {
            ClickCancel = 1,
            PasswordAccepted = 2,
            PasswordFailed = 3,
            Return = 4,
            TimeOut = 5,
        }
        private DelegateCommand pinResultCommand { get; set; }
        public PinPopup pinPopup = null;
        public View bgView = null;
        private PinPopupParam param = null;
        /// <summary>
        /// Set from the completion event and read on the timer tick 500 ms later, so the result
        /// outlives the event callback.
        /// </summary>
        private bool AreInputtedPinsCorrect = false;
        private Timer timer = null;
        /// <summary>
        /// Shared height of bgView and pinPopup. It is computed once in the constructor, before
        /// either view is built.
        /// </summary>
        private int pinHeight = 0;

        public class PinPopupParam
        {
            public string title;
            public string contentText;
            public string pin1LineText;
            public string buttonText;
            public string inPutErrorText;
        }

        /// <summary>
        /// The text label exists only to measure how many lines the body text wraps to at 838 px
        /// wide and 30 pt. It is disposed right after the height is derived.
        /// </summary>
        public SAFPinPopup(PinPopupParam pinParam)
        {
            SAFLogger.Log("[SAFPinPopup] SAFPinPopup IN");
            param = pinParam;
            TextLabel textContent = new TextLabel();

            textContent.Position = new Position(0.0f, 0.0f, 0.0f);
            textContent.Size2D = new Size2D(838, 280);
            textContent.MultiLine = true;
            textContent.Text = param.contentText;
            textContent.PointSize = 30.0f;
            textContent.VerticalAlignment = VerticalAlignment.Center;
            textContent.HorizontalAlignment = HorizontalAlignment.Center;
            SAFLogger.Log("[SAFPinPopup] textContent.LineCount = " + textContent.LineCount);

            // A single line gives 472 px, and each extra line adds 38 px. For example, three lines
            // give 472 + 2 * 38 = 548.
            pinHeight = (472 + (textContent.LineCount - 1) * 38);

            textContent.Dispose();

            SAFLogger.Log("[SAFPinPopup] pinHeight = " + pinHeight);

            // The background must exist first, because renderPinPopupView adds the popup into
            // bgView.
            this.renderBgView();
            this.renderPinPopupView();
        }

        /// <summary>
        /// Sets the target of every Execute call in this class. If it is left unset, those calls
        /// dereference null.
        /// </summary>
        public void BindCommand(DelegateCommand cmd)
        {
            pinResultCommand = cmd;
        }
        /// <summary>
        /// Centres the background in whatever parent it is later added to. Its size matches the
        /// popup's, so the popup fills it exactly.
        /// </summary>
        private void renderBgView()
        {
            SAFLogger.Log("[SAFPinPopup] RenderBgView IN");
            bgView = new View();
            bgView.Focusable = true;
            bgView.Size2D = new Size2D(966, pinHeight);
            bgView.PositionUsesAnchorPoint = true;
            bgView.ParentOrigin = ParentOrigin.Center;
            bgView.AnchorPoint = AnchorPoint.Center;
        }

        public void renderPinPopupView()
        {
            SAFLogger.Log("[SAFPinPopup] RenderPinPopupView IN");
            pinPopup = new PinPopup("C_PIN1Line_White", 4);

            // The popup is pinned to the top-left of bgView rather than centred, because both
            // views have the same size.
            pinPopup.PositionUsesAnchorPoint = false;
            pinPopup.ParentOrigin = ParentOrigin.TopLeft;
            pinPopup.AnchorPoint = AnchorPoint.TopLeft;

            pinPopup.Size2D = new Size2D(966, pinHeight);
            pinPopup.EnlargeType = EnlargeType.EnlargeNone;

            pinPopup.TitleText = param.title;
            pinPopup.BodyText = param.contentText;
            pinPopup.ButtonText = param.buttonText;
            // These subscriptions are undone in HideView before the popup is disposed.
            pinPopup.ButtonClickEvent += this.pinPopup_ButtonClickEvent;
            pinPopup.PinInputCompletedEvent += this.pinPopup_PinCompleteEvent;

            bgView.Add(pinPopup);
        }

        /// <summary>
        /// Tears down in order: timer, popup, then background. The pending tick is stopped first so
        /// it cannot touch a disposed popup. Each field is nulled, so a repeated call skips what is
        /// already gone. Any exception is logged and swallowed.
        /// </summary>
        public void HideView()
        {
            try
            {
                SAFLogger.Log("[SAFPinPopup] HideView IN");

                if (timer != null)
                {
                    timer.Stop();
                    timer.Tick -= this.timerTick;
                    timer.Dispose();
                    timer = null;
                }

                if (pinPopup != null)
                {
                    pinPopup.Hide();

                    pinPopup.ButtonClickEvent -= this.pinPopup_ButtonClickEvent;
                    pinPopup.PinInputCompletedEvent -= this.pinPopup_PinCompleteEvent;
                    // The popup is normally parented to bgView. A missing parent is only logged.
                    if (pinPopup.GetParent() != null)
                    {
                        pinPopup.GetParent().Remove(pinPopup);
                    }
                    else
                    {
                        SAFLogger.Log("pinpop's parent is null");
                    }

                    pinPopup.Dispose();
                    pinPopup = null;
                }

                if (bgView != null)
                {
                    if (bgView.GetParent() != null)
                    {
                        bgView.GetParent().Remove(bgView);
                    }
                    else
                    {
                        SAFLogger.Log("bg's parent is null");
                    }

                    bgView.Dispose();
                    bgView = null;
                    SAFLogger.Log("[SAFPinPopup] HideView END");
                }
            }
            catch (Exception e)
            {
                SAFLogger.Log("[SAFPinPopup] dispose exception e = " + e.Message);
            }
        }

        /// <summary>
        /// pinpopup 完成输入pin码的回调。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pinPopup_PinCompleteEvent(object sender, PinPopup.PinInputCompletedEventArgs e)
        {
            SAFLogger.Log("[SAFPinPopup] PinInputEventArgs e: " + e.ToString());
            AreInputtedPinsCorrect = e.AreInputtedPinsCorrect;

            timer = new Timer(500); //延时500ms
            timer.Tick += this.timerTick;
            timer.Start();
        }

        /// <summary>
        /// Returning false tells the timer not to fire again, so each completion produces exactly
        /// one result.
        /// </summary>
        private bool timerTick(object source, EventArgs e)
        {
            bool bAccepted = isAccepted();
            SAFLogger.Log("[SAFPinPopup] bAccepted: " + bAccepted);
            if (bAccepted)
            {
                CommandEventArgs args = new CommandEventArgs(null, PinResultEventType.PasswordAccepted);
                this.pinResultCommand.Execute(source, args);
            }
            else
            {
                timer.Stop();
                pinPopup.BodyText = param.inPutErrorText;
                pinPopup.ResetPins();
                CommandEventArgs args = new CommandEventArgs(null, PinResultEventType.PasswordFailed);
                this.pinResultCommand.Execute(source, args);
            }
            return false;
        }

        /// <summary>
        /// Logs one masked "*" per entered digit, then reports ClickCancel for any button click,
        /// whatever digits were typed.
        /// </summary>
        private void pinPopup_ButtonClickEvent(object sender, PinPopup.ButtonClickEventArgs e)
        {
            SAFLogger.Log("[SAFPinPopup] PinPopup_ButtonClickEvent IN");
            PinPopup pinPopup = sender as PinPopup;

            SAFLogger.Log("[SAFPinPopup] Inputted Pins");

            foreach (int pinNumber in pinPopup?.GetInputtedPins())
            {
                SAFLogger.Log("[SAFPinPopup] pinNumber: *");

            }
            CommandEventArgs args = new CommandEventArgs(null, PinResultEventType.ClickCancel);
            this.pinResultCommand.Execute(sender, args);
        }

        private bool isAccepted()
        {
            SAFLogger.Log("[SAFPinPopup] IsAccepted IN");
            return AreInputtedPinsCorrect;
        }

    }
}

/*
 * Wraps a single modal message box that callers share through a static instance: Show builds the
 * box centred on the background, focuses it, speaks its text and starts a one-minute auto-close
 * timer. The box closes in three ways: a button click passes that button's index, while the Back
 * key and the timer both pass -1. Each of these paths removes the box, stops the timer and clears
 * every subscribed handler, and only then calls the handlers it captured, so a subscription lasts
 * for one box. Moving focus between buttons restarts the timer and speaks the new button's label.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.Service.SAF
{
    public class SAFMessageBoxEx
    {
        public static SAFMessageBoxEx Instance = new SAFMessageBoxEx();
        public delegate void SAFMsgBoxEventHdl(object sender, int btnIndex);
        /// <summary>
        /// Add and remove go straight to eventCallbacks, which every close path empties, so a
        /// handler must subscribe again before each Show.
        /// </summary>
        public event SAFMsgBoxEventHdl SAFMsgBoxEvent
        {
            add
            {
                this.eventCallbacks += value;
            }

            remove
            {
                this.eventCallbacks -= value;
            }
        }

        private SAFMessageBox safMsgBox = null;
        private View parentView = null;
        private SAFMessageBox.MessageBoxParam param = null;
        /// <summary>
        /// Only one timer exists at a time, because startTimer stops the previous one before
        /// creating another.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Suffix added after each spoken button label; it is kept for later boxes until it is
        /// changed, and a null value adds nothing to the text.
        /// </summary>
        private string btnTtsText = null;
        private SAFMsgBoxEventHdl eventCallbacks;

        public void SetBtnTtsText(string ttsText)
        {
            SAFLogger.Log("button ttsText = " + ttsText);
            btnTtsText = ttsText;
        }
        public void Show(View parent, SAFMessageBox.MessageBoxParam msgParam)
        {
            parentView = parent;
            param = msgParam;
            createMsgBox();
        }

        /// <summary>
        /// Closes the box without reporting a result, and drops the handlers without calling them;
        /// when no box is shown, hideView and unRegisterEventCB both return early.
        /// </summary>
        public void Destory()
        {
            hideView();
            unRegisterEventCB();
            parentView = null;
        }

        private void createMsgBox()
        {
            SAFLogger.Log("");

            safMsgBox = new SAFMessageBox(param);
            DelegateCommand clickCmd = new DelegateCommand(ExeMsgBoxCmd);
            DelegateCommand focusChangeCmd = new DelegateCommand(OnMessageBoxFocusChangeCmd);
            // The click command reports the pressed button's index to ExeMsgBoxCmd, and the focus
            // command drives timer restarts and speech.
            safMsgBox.BindCommand(clickCmd);
            safMsgBox.BindFocusChangeCommand(focusChangeCmd);
            safMsgBox.ParentOrigin = ParentOrigin.TopLeft;
            safMsgBox.PivotPoint = PivotPoint.TopLeft;
            // With Enlarge on, the size used for centring is 1.2 times the box size: an 800-wide
            // box counts as 960, so on a 1920-wide background it sits at x = (1920 - 960) / 2 =
            // 480.
            float width = AccessibilityManager.Instance.Enlarge ? (float)(safMsgBox.SizeWidth * 1.2) : safMsgBox.SizeWidth;
            float height = AccessibilityManager.Instance.Enlarge ? (float)(safMsgBox.SizeHeight * 1.2) : safMsgBox.SizeHeight;
            safMsgBox.Position = new Position((CommonDefine.BG_W - width) / 2,
                                               (CommonDefine.BG_H - height) / 2, 0);
            SAFLogger.Log("safMsgBox.bgView.SizeWidth = " + width);
            safMsgBox.KeyEvent += OnKeyPressed;//MessageBox 内部有键值是“Select” ，需要MsgBox内部处理enter
            parentView.Add(safMsgBox);
            // Focus goes to the inner popup so its buttons receive keys; the timer and speech
            // start only after the box is attached.
            SAFFocusMgr.GetInstance().SetFocus(safMsgBox.msgBoxPopup);
            startTimer();
            playVoiceGuide();
        }

        private void hideView()
        {
            SAFLogger.Log("");
            stopTimer();
            if (safMsgBox != null)
            {
                if (safMsgBox.GetParent() != null)
                {
                    safMsgBox.GetParent().Remove(safMsgBox);
                }
                // Unsubscribing the key handler stops a detached box from reporting Back again.
                safMsgBox.KeyEvent -= OnKeyPressed;
                safMsgBox.HideView();
                // Clearing the reference makes any later call return early, so every close path
                // can call this in any order.
                safMsgBox = null;
            }
        }

        private void unRegisterEventCB()
        {
            if (this.eventCallbacks == null)
            {
                return;
            }
            // Removes the handlers one at a time from a snapshot of the invocation list, leaving
            // eventCallbacks null; a failed cast is only logged.
            Delegate[] dgts = this.eventCallbacks.GetInvocationList();
            SAFLogger.Log("dgts.length = " + dgts.Length);
            foreach (Delegate dgt in dgts)
            {
                try
                {
                     SAFMsgBoxEventHdl msgBoxeventCB = (SAFMsgBoxEventHdl)dgt;
                     this.eventCallbacks -= msgBoxeventCB;
                }
                catch (Exception e)
                {
                    SAFLogger.Log("unRegisterEventCB exception = " + e.Message);
                }
            }
            SAFLogger.Log("unRegisterEventCB end");
        }

        private void ExeMsgBoxCmd(object sender, CommandEventArgs e)
        {
            SAFLogger.E("ExeMsgBoxCmd clickedBtnIndex = " + e.Parameter);
            // The command parameter must be a boxed int, or this cast throws before the box is
            // closed.
            int btnIndex = (int)e.Parameter;
            // The box is removed before the handlers run, so a handler may open a new box through
            // Show without it being torn down afterwards by hideView; the current handlers are
            // cleared before they run, so handlers it adds stay registered for the new box.
            hideView();

            SAFMsgBoxEventHdl callbacks = this.eventCallbacks;
            unRegisterEventCB();
            callbacks?.Invoke(sender, btnIndex);
        }

        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            SAFLogger.Log("");
            // Only a press of Back is handled and consumed here; key releases and all other keys
            // return false.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    hideView();
                    int clickedBtnIndex = -1;
                    // The handlers are captured before they are cleared, so they still run once;
                    // -1 means that no button was chosen.
                    SAFMsgBoxEventHdl callbacks = this.eventCallbacks;
                    unRegisterEventCB();
                    callbacks?.Invoke(source, clickedBtnIndex);
                    return true;
                }
            }

            return false;
        }

        private void OnMessageBoxFocusChangeCmd(object sender, CommandEventArgs e)
        {
            if (e==null || e.Parameter == null)
            {
                return;
            }

            SAFMessageBox.FocusChangeIndexArgs focusArgs = e.Parameter as SAFMessageBox.FocusChangeIndexArgs;
            if(focusArgs == null)
            {
                SAFLogger.Log("focusArgs is null, return");
                return;
            }

            SAFLogger.E("FromIndex = " + focusArgs.FromIndex + ",ToIndex = " + focusArgs.ToIndex);
            startTimer(); // emulator 自动关闭MessageBox
            // A negative target index means focus has left the buttons, so the box stays open with
            // no auto-close until a later focus change restarts the timer.
            if (focusArgs.ToIndex >= 0)
            {
                string ttsText = safMsgBox.msgBoxPopup.GetButtonText(focusArgs.ToIndex) + " " + btnTtsText;
                TtsWrapper.GetInstance().Play(ttsText, false);
            }
            else
            {
                SAFLogger.Log("toindex < 0, stoptimer");
                stopTimer();
            }
        }

        private void playVoiceGuide()
        {

            if (safMsgBox != null && param != null && safMsgBox.msgBoxPopup != null)
            {
                // Reads the label of the button focused first, from param.defaultfocus; for title
                // Delete, content Remove item?, label OK and suffix button, it speaks
                // "Delete,Remove item?,OK button".
                string btnText = safMsgBox.msgBoxPopup.GetButtonText(param.defaultfocus);
                string ttsText = param.title + "," + 
                                 param.contentText + "," +
                                 btnText + " " + btnTtsText;
                TtsWrapper.GetInstance().Play(ttsText, false);
            }

        }
        /// <summary>
        /// The default timeout is 60000 ms, which is one minute.
        /// </summary>
        private void startTimer(uint millisecond = 60000)
        {
            stopTimer();
            SAFLogger.Log("CreateTimer! ");
            timer = new Timer( millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        private void stopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Runs when a full timeout passes with no focus change; returning false stops the timer
        /// from ticking again.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            SAFLogger.Log("");
            hideView();
            int clickedBtnIndex = -1;
            SAFMsgBoxEventHdl callbacks = this.eventCallbacks;
            unRegisterEventCB();
            callbacks?.Invoke(source, clickedBtnIndex);
            return false;
        }

    }
}

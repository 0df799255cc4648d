/*
 * Shows one PIN-entry popup over a parent view and tells subscribed handlers whether it ended
 * accepted, along with a key event. Show records the parent, the view to refocus later and the
 * caller's text. createMsgBox then dims the parent, builds and centres the popup, focuses it,
 * reads the title and content aloud and starts a 60-second timer. Every ending path goes through
 * hideView, which stops the timer, detaches the popup, restores focus and removes the dim, and
 * then the handlers are cleared. Those paths are an accepted PIN, cancel, Back or Home, and the
 * timer firing, so a subscription lasts for one showing. A failed PIN only speaks the error text
 * and leaves the popup open.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service;
using Tizen.TV.Service.Seal;
using Tizen.TV.Service.SAF;
using TextResources;
using Tizen.TV.NUI;

namespace com.quavilor.tv.safLaunchBridge
{
    public class UBPinPopupEx
    {
        // 单例模式
        private static UBPinPopupEx PinpopupInstance = new UBPinPopupEx();

        // callback
        public delegate void UBPinpopupEventHdl(bool bAccepted, View.KeyEventArgs keyEv);
        /// <summary>
        /// Custom accessors store handlers in eventCallbacks so unRegisterEventCB can walk and
        /// empty its invocation list after each result.
        /// </summary>
        public event UBPinpopupEventHdl UBPinpopupEvent
        {
            add
            {
                eventCallbacks += value;
            }
            remove
            {
                eventCallbacks -= value;
            }
        }
        // 弹框等待60s自动隐藏
        private Timer timer;                          // 执行默认时间为 60s的定时任务
        private UBPinPopupEx.UBPinpopupEventHdl eventCallbacks;
        /// <summary>
        /// BG_W and BG_H are the screen size that createMsgBox centres the popup within.
        /// </summary>
        private int BG_W = 1920;
        private int BG_H = 1080;
        private SAFPinPopup pinPopup = null;
        private View lastFocusWgt = null;                  // 弹出对话框前，光标停留的组件
        private View parentView = null;                    // 对话框的父view
        /// <summary>
        /// Holds the last Down key seen by OnKeyPressed and is passed to handlers on accept, cancel
        /// and timeout. Nothing resets it, so it may be null or may come from an earlier showing.
        /// </summary>
        private View.KeyEventArgs lastKeyType = null;
        private SAFPinPopup.PinPopupParam param = null;
        private bool isShowing = false;
        private string btnTtsText = null;

        private UBPinPopupEx()
        {
        }

        public static UBPinPopupEx Instance
        {
            get
            {
                return PinpopupInstance;
            }
        }

        public bool  IsShowing
        {
            get { return isShowing; }
        }

        public View LastFocusView
        {
            get
            {
                return lastFocusWgt;
            }
        }

        public void SetBtnTtsText(string ttsText)
        {
            LaunchBridgeLogger.Log("button ttsText = " + ttsText);
            btnTtsText = ttsText;
        }

        /// <summary>
        /// If a popup is already up, Destory removes it and clears all handlers first, so handlers
        /// must be attached after Show returns, not before it.
        /// </summary>
        public void Show(View parent, View lastFocusWidget, SAFPinPopup.PinPopupParam msgParam)
        {
            LaunchBridgeLogger.Log("this.isShowing = " + isShowing);

            if (isShowing)
            {
                Destory();
            }

            parentView = parent;
            param = msgParam;
            // Without an explicit widget, whatever currently has focus becomes the view that
            // hideView refocuses.
            if (null == lastFocusWidget)
            {
                lastFocusWidget = SAFFocusMgr.GetInstance().GetFocus();
            }
            lastFocusWgt = lastFocusWidget;

            createMsgBox();

            isShowing = true;
            LaunchBridgeLogger.Log("");
        }

        /// <summary>
        /// Hides the popup and drops the handlers without invoking them. lastFocusWgt is cleared
        /// only after hideView has used it to restore focus.
        /// </summary>
        public void Destory()
        {
            hideView();

            unRegisterEventCB();

            parentView = null;
            lastFocusWgt = null;
        }


        // 弹框展示
        private void createMsgBox()
        {
            LaunchBridgeLogger.Log("");

            // The dim drawn here is removed by DestroyDim at the end of hideView.
            UBDimView.Instance.RenderDim(parentView);
            // 该对象记录了弹框需要展示是点哪个按钮
            var msgParm = new SAFPinPopup.PinPopupParam();
            LaunchBridgeLogger.Log("");
            string systemPin = SealVconf.GetVconfString("db/menu/system/change_pin");
            LaunchBridgeLogger.Log("system pin code read");

            // Takes the first four characters of the stored PIN as digits. A non-digit makes
            // int.Parse throw, and a shorter string throws an index exception, either of which
            // leaves Show before isShowing is set.
            int[] pinPassword = new int[4];
            for (int i = 0; i < 4; i++)
            {
                pinPassword[i] = int.Parse(systemPin[i].ToString());
                LaunchBridgeLogger.Log("pinPassword["+i.ToString()+"] parsed");
            }

            // 弹出框内容
            msgParm.title = param.title;
            msgParm.contentText = param.contentText;
            msgParm.pin1LineText = "";
            msgParm.buttonText = param.buttonText;
            msgParm.inPutErrorText = param.inPutErrorText;
            LaunchBridgeLogger.Log("content:" + msgParm.contentText);
            //弹出框创建
            pinPopup = new SAFPinPopup(msgParm);
            //弹框上的按钮点击时回调函数
            DelegateCommand command = new DelegateCommand(ExeMsgBoxCmd);
            // Result events from the popup (cancel, accepted, failed) arrive in ExeMsgBoxCmd
            // through this command.
            pinPopup.BindCommand(command);
            //弹框按键响应
            pinPopup.bgView.ParentOrigin = ParentOrigin.TopLeft;
            pinPopup.bgView.PivotPoint = PivotPoint.TopLeft;
            pinPopup.pinPopup.FocusChangedEvent += FocusChangedEvent;

            //弹框展示位置
            float DimeWidth = Util.IsEnlarge() ? (float)(pinPopup.bgView.SizeWidth * 1.2) : pinPopup.bgView.SizeWidth;
            float DimeHeight = Util.IsEnlarge() ? (float)(pinPopup.bgView.SizeHeight * 1.2) : pinPopup.bgView.SizeHeight;
            pinPopup.bgView.Position = new Position((BG_W - DimeWidth) / 2, (BG_H - DimeHeight) / 2, 0);
            LaunchBridgeLogger.Log("safMsgBox.bgView.SizeWidth = " + DimeWidth);

            // Removed again in hideView so a discarded popup no longer reaches OnKeyPressed.
            pinPopup.bgView.KeyEvent += OnKeyPressed;
            parentView.Add(pinPopup.bgView);
            //设置弹框里面的按钮具备焦点
            SAFFocusMgr.GetInstance().SetFocus(pinPopup.pinPopup);

            // 通过TTS读出弹框提示内容
            playVoiceGuide();

            LaunchBridgeLogger.Log("");
            // 等待60秒自动弹框消失
            startTimer(60000);
            LaunchBridgeLogger.Log("");
        }

        private void FocusChangedEvent(object sender, Tizen.TV.NUI.PinPopup.FocusChangedEventArgs e)
        {
            LaunchBridgeLogger.Log("FromIndex:" + e.FromIndex + " ,ToIndex:" + e.ToIndex);

            // Repeats of the same index and negative targets are ignored.
            if (e.FromIndex == e.ToIndex || e.ToIndex < 0) return;

            // Focus landing on index 4 speaks the caller's button text followed by the button
            // label resource.
            if (e.ToIndex == 4)
            {
                string ttsString = "";
                ttsString = param.buttonText + " " + TextResources.TextResources.Resources.TV_SID_BUTTON;
				TtsWrapper.GetInstance().Play(ttsString);
                
            }
        }

        // 关闭弹框
        private void hideView()
        {
            LaunchBridgeLogger.Log("");
            // 停止60秒自动消失的timer
            stopTimer();

            if (pinPopup != null)
            {
                LaunchBridgeLogger.Log("");
                // The popup is removed from its parent only if it is still attached.
                if (pinPopup.bgView.GetParent() != null)
                {
                    pinPopup.bgView.GetParent().Remove(pinPopup.bgView);
                }

                pinPopup.bgView.KeyEvent -= OnKeyPressed;

                pinPopup.HideView();
                pinPopup = null;
            }

            isShowing = false;
            // lastFocusWgt is still set here on every path, because Destory clears it only after
            // this call.
            SAFFocusMgr.GetInstance().SetFocus(lastFocusWgt);
            UBDimView.Instance.DestroyDim();
        }
        // 反注册Event回调
        private void unRegisterEventCB()
        {
            LaunchBridgeLogger.Log("");
            if (this.eventCallbacks == null)
            {
                return;
            }
            // Removing each entry of a snapshot of the list leaves eventCallbacks null.
            Delegate[] dgts = this.eventCallbacks.GetInvocationList();
            LaunchBridgeLogger.Log("dgts.length = " + dgts.Length);
            foreach (Delegate dgt in dgts)
            {
                UBPinPopupEx.UBPinpopupEventHdl cbk = dgt as UBPinPopupEx.UBPinpopupEventHdl;
                eventCallbacks -= cbk;
            }
        }

        //msgBox 按键按键回调函数
        private void ExeMsgBoxCmd(object sender, CommandEventArgs e)
        {
            LaunchBridgeLogger.Log("ExeMsgBoxCmd clickedBtnIndex = " + e.Parameter?.ToString());
            LaunchBridgeLogger.Log(" Parameter = " + e.Parameter?.ToString());
            if ((SAFPinPopup.PinResultEventType)e.Parameter == SAFPinPopup.PinResultEventType.ClickCancel)
            {
                //点击 Cancel 键
                LaunchBridgeLogger.Log(" ClickCancel");
                hideView();
                // Cancel and accept detach handlers before invoking them, so none stay attached
                // for the next Show.
                UBPinPopupEx.UBPinpopupEventHdl cancelCallbacks = eventCallbacks;
                unRegisterEventCB();
                // The handler gets lastKeyType, not the key that produced the click.
                cancelCallbacks?.Invoke(false, lastKeyType);
            }
            else if ((SAFPinPopup.PinResultEventType)e.Parameter == SAFPinPopup.PinResultEventType.PasswordAccepted)
            {
                // PIN编辑正确
                LaunchBridgeLogger.Log("PasswordAccepted");
                hideView();
                UBPinPopupEx.UBPinpopupEventHdl acceptCallbacks = eventCallbacks;
                unRegisterEventCB();
                acceptCallbacks?.Invoke(true, lastKeyType);

            }
            else if ((SAFPinPopup.PinResultEventType)e.Parameter == SAFPinPopup.PinResultEventType.PasswordFailed)
            {
                // PIN编辑错误
                LaunchBridgeLogger.Log("PasswordFailed");
                // The popup stays open and the timer is neither stopped nor restarted, so the 60
                // seconds still count from the showing.
                TtsWrapper.GetInstance().Play(param.inPutErrorText);
            }
        }

        //按键回调函数
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            // The key name is not logged: the PIN popup's digit keys come here too.
            LaunchBridgeLogger.Log("e.Key.State = " + e.Key.State);
            //OSP 返回键
            if ((e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))|| e.Key.KeyPressedName.Equals("XF86Home"))
            {
                LaunchBridgeLogger.Log("");
                hideView();
                LaunchBridgeLogger.Log("");
                //callback函数用于响应应用
                eventCallbacks?.Invoke(false, e);
                unRegisterEventCB();
                LaunchBridgeLogger.Log("");

                return true;  //消息被消费，不用系统默认操作
            }
            //保存按键
            if (e.Key.State == Key.StateType.Down)
            {
                LaunchBridgeLogger.Log("");

                // A single KeyEventArgs is reused across presses; only its Key is replaced.
                if (null == lastKeyType)
                {
                    lastKeyType = new View.KeyEventArgs();
                }
                lastKeyType.Key = e.Key;
            }

            LaunchBridgeLogger.Log("");
            return false;   //消息没有消费
        }

        /// <summary>
        /// Restarts the 60-second timer on a message-box focus change, then stops it altogether
        /// when the target index is negative.
        /// </summary>
        private void OnMessageBoxFocusChangeCmd(object sender, CommandEventArgs e)
        {
            LaunchBridgeLogger.Log("");
            // 重新开始60秒自动消失的timer
            // 60000ms == 60sec
            startTimer(60000);
            SAFMessageBox.FocusChangeIndexArgs args = e.Parameter as SAFMessageBox.FocusChangeIndexArgs;
            if (null != args)
            {
                LaunchBridgeLogger.Fatal("FromIndex = " + args.FromIndex + ",ToIndex = " + args.ToIndex);
                if (args.ToIndex < 0)
                {
                    LaunchBridgeLogger.Log("toindex < 0, stoptimer");
                    // voice output 结束，停止计时
                    stopTimer();
                }
            }
        }

        private void playVoiceGuide()
        {
            LaunchBridgeLogger.Log("");
            // Nothing is spoken once hideView has cleared pinPopup or before Show has stored
            // param.
            if (pinPopup != null && param != null)
            {
                LaunchBridgeLogger.Log("");
                // Title and content are joined with a comma into one utterance.
                string voiceText = param.title + "," + param.contentText;
                LaunchBridgeLogger.Log("voiceText: " + voiceText);
                TtsWrapper.GetInstance().Play(voiceText);
            }
        }
        // millisecond == 1000 ms == 1Sec
        private void startTimer(uint millisecond = 60000)
        {
            stopTimer();
            // 创建并启动指定时间内自动关闭msgbox的计时器
            LaunchBridgeLogger.Log("CreateTimer! ");
            // A new Timer is built on every start, and stopTimer releases the old one.
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
            LaunchBridgeLogger.Log("");
        }

        private void stopTimer()
        {
            LaunchBridgeLogger.Log("");
            // 指定时间内自动关闭msgbox的计时器
            if (timer != null)
            {
                LaunchBridgeLogger.Log("");
                timer.Stop();
                // Detaching the tick and disposing the timer keep a stopped timer from ever
                // reaching TimerTick.
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Timeout ends the popup like a refusal, passing the last saved key instead of a fresh
        /// one.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            LaunchBridgeLogger.Log("");
            hideView();
            //callback函数用于响应应用
            eventCallbacks?.Invoke(false, lastKeyType);

            unRegisterEventCB();

            LaunchBridgeLogger.Log("");
            // Returning false tells the NUI timer not to tick again, although hideView has already
            // disposed it.
            return false;
        }
    }
}

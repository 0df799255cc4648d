/*
 * Shows a single shared PIN-entry popup on a parent view, centers it on a 1920x1080 screen, speaks
 * its text, and reports the outcome to subscribers through one multicast event. Show stores the
 * parent and parameters, then builds the popup, binds its command handler, attaches the key
 * handler, gives it focus and starts a 60-second timeout. Cancel and an accepted PIN close the
 * popup and notify subscribers, while a failed PIN notifies them and leaves the popup open. Back
 * and timeout close the popup, drop every subscriber and then notify the dropped ones. The most
 * recent key-down is stored and passed along with most outcomes.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Seal;
namespace Tizen.TV.Service.SAF
{
  public class SAFPinPopupEx
  {
    /// <summary>
    /// Subscriptions are forwarded to the private eventCallbacks field, which the close paths and
    /// Destory clear.
    /// </summary>
    public event SAFPinpopupEventHdl SAFPinpopupEvent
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

    /// <summary>
    /// Screen size used to center the popup.
    /// </summary>
    private int BG_W = 1920;
    private int BG_H = 1080;
    private SAFPinPopup pinPopup = null;
    private View parentView = null;
    /// <summary>
    /// Created on the first key-down and updated on each later one; no method here resets it, so it
    /// carries over between popups and stays null until a key-down is seen.
    /// </summary>
    private View.KeyEventArgs lastKeyType = null;
    private SAFPinPopup.PinPopupParam param = null;
    /// <summary>
    /// Appended to the spoken text; a null value concatenates as an empty string.
    /// </summary>
    private string btnTtsText = null;

    public static SAFPinPopupEx Instance
    {
        get
        {
            // Backed by a static field created once when the class is initialized.
            return PinpopupInstance;
        }
    }

        public void SetBtnTtsText(string ttsText)
        {
            SAFLogger.Log("button ttsText = " + ttsText);
            btnTtsText = ttsText;
        }


    /// <summary>
    /// Both arguments must be non-null, because createMsgBox adds to the parent and reads the title
    /// from the parameters.
    /// </summary>
    public void Show(View parent, SAFPinPopup.PinPopupParam msgParam)
    {
      parentView = parent;
      param = msgParam;
      this.createMsgBox();
      SAFLogger.Log("");
    }

    public void Destory()
    {
      // Hiding first stops the timer, so a timeout cannot fire after the subscribers are removed.
      this.hideView();
      unRegisterEventCB();
      parentView = null;
    }

    private void createMsgBox()
    {
      SAFLogger.Log("");

      // Copies the caller's fields into a fresh parameter object and sets the first PIN line to
      // empty text.
      SAFPinPopup.PinPopupParam safMsgBoxParam = new SAFPinPopup.PinPopupParam();
      SAFLogger.Log("");

      string systemPinCode = SealVconf.GetVconfString("db/menu/system/change_pin");
      SAFLogger.Log("system pin code loaded");
      int[] pinPassword = new int[4];

      // The stored string must have at least four digit characters; a shorter string throws on
      // indexing and a non-digit throws in Int32.Parse.
      for (int i = 0; i < 4; i++)
      {
          pinPassword[i] = Int32.Parse(systemPinCode[i].ToString());
          SAFLogger.Log("pinPassword["+i+"] parsed");
      }
      safMsgBoxParam.title = param.title;
      safMsgBoxParam.contentText = param.contentText;
      safMsgBoxParam.pin1LineText = "";
      safMsgBoxParam.buttonText = param.buttonText;
      safMsgBoxParam.inPutErrorText = param.inPutErrorText;
      SAFLogger.Log("content:" + safMsgBoxParam.contentText);

      pinPopup = new SAFPinPopup(safMsgBoxParam);
      // Commands raised by the popup are routed to ExeMsgBoxCmd.
      DelegateCommand exeMsgBoxCmd = new DelegateCommand(this.ExeMsgBoxCmd);
      pinPopup.BindCommand(exeMsgBoxCmd);
      pinPopup.bgView.ParentOrigin = ParentOrigin.TopLeft;
      pinPopup.bgView.PivotPoint = PivotPoint.TopLeft;

      // Enlarge mode centers using a size 1.2 times larger, e.g. width 800 gives 960 and x = (1920
      // - 960) / 2 = 480.
      float bgWidth = AccessibilityManager.Instance.Enlarge ? (float)(pinPopup.bgView.SizeWidth * 1.2) : pinPopup.bgView.SizeWidth;
      float bgHeight = AccessibilityManager.Instance.Enlarge ? (float)(pinPopup.bgView.SizeHeight * 1.2) : pinPopup.bgView.SizeHeight;
      pinPopup.bgView.Position = new Position((BG_W - bgWidth) / 2.0f, (BG_H - bgHeight) / 2.0f, 0);
      SAFLogger.Log("safMsgBox.bgView.SizeWidth = " + bgWidth);

      pinPopup.bgView.KeyEvent += this.OnKeyPressed;
      parentView.Add(pinPopup.bgView);

      SAFFocusMgr.GetInstance().SetFocus(pinPopup.pinPopup);
      // 60000 ms gives 60 seconds before TimerTick closes the popup.
      startTimer(60000);
      SAFLogger.Log("");
      this.playVoiceGuide();
      SAFLogger.Log("");
    }

    //hide msg
    private void hideView()
    {
      SAFLogger.Log("");
      stopTimer();
      // After the first call pinPopup is null, so repeated calls only stop the timer.
      if (this.pinPopup != null)
      {
        SAFLogger.Log("");
        if (this.pinPopup.bgView.GetParent() != null)
        {
          this.pinPopup.bgView.GetParent().Remove(this.pinPopup.bgView);
        }
        // Detached here because createMsgBox attaches it.
        this.pinPopup.bgView.KeyEvent -= this.OnKeyPressed;
        this.pinPopup.HideView();
        this.pinPopup = null;
      }

    }

    private void unRegisterEventCB()
    {
      SAFLogger.Log("");
      if (this.eventCallbacks == null)
      {
        return;
      }
      // The array is a snapshot, so removing handlers from the field does not change the loop;
      // afterwards the field is null.
      Delegate[] dgts = this.eventCallbacks.GetInvocationList();
      SAFLogger.Log("dgts.length = " + dgts.Length);
      for (int i = 0; i < dgts.Length; i++)
      {
        SAFPinpopupEventHdl handler = dgts[i] as SAFPinpopupEventHdl;
        this.eventCallbacks -= handler;
      }
    }
    //~~~~~~~~ commands for popup msg~~~~~~~~
    private void ExeMsgBoxCmd(object sender, CommandEventArgs e)
    {
      SAFLogger.E("ExeMsgBoxCmd clickedBtnIndex = " + e.Parameter);
      SAFLogger.Log(" Parameter = " + e.Parameter);
      // Unboxing requires the parameter to be this enum type; other values, such as Return or
      // TimeOut, match no branch and do nothing.
      if((SAFPinPopup.PinResultEventType)e.Parameter == SAFPinPopup.PinResultEventType.ClickCancel)
      {
          SAFLogger.Log(" ClickCancel");
          this.hideView();
          this.eventCallbacks?.Invoke(SAFPinPopup.PinResultEventType.ClickCancel, this.lastKeyType);
      }
      else  if((SAFPinPopup.PinResultEventType)e.Parameter == SAFPinPopup.PinResultEventType.PasswordAccepted)
      {
          SAFLogger.Log("PasswordAccepted");
          this.hideView();
          this.eventCallbacks?.Invoke(SAFPinPopup.PinResultEventType.PasswordAccepted, this.lastKeyType);
      }
      else if((SAFPinPopup.PinResultEventType)e.Parameter == SAFPinPopup.PinResultEventType.PasswordFailed)
      {
        SAFLogger.Log("PasswordFailed");
        // The popup and its running timer are left in place so the user can try again; the timer
        // is not restarted.
        TtsWrapper.GetInstance().Play("Errrrrrrrrrrrrrrrrrrrrrrrrrrror", false);
          this.eventCallbacks?.Invoke(SAFPinPopup.PinResultEventType.PasswordFailed, this.lastKeyType);
      }


    }

    //~~~~~~~~ EventHandler for msg~~~~~~~~
    private bool OnKeyPressed(object source, View.KeyEventArgs e)
    {
      SAFLogger.Log("");
      // Only the key-down of Back is handled; returning true consumes the event.
      if (Key.StateType.Down == e.Key.State && e.Key.KeyPressedName.Equals("XF86Back"))
      {
        SAFLogger.Log("");
        this.hideView();
        SAFLogger.Log("");
        // Back raises Return with the current key event, not the stored last key. Every subscriber
        // is dropped before they run, so one added for a popup shown by a subscriber stays.
        SAFPinpopupEventHdl callbacks = this.eventCallbacks;
        unRegisterEventCB();
        callbacks?.Invoke(SAFPinPopup.PinResultEventType.Return, e);
        SAFLogger.Log("");
        return true;
      }
      else if (Key.StateType.Down == e.Key.State)
      {
        SAFLogger.Log("");
        if (this.lastKeyType == null)
        {
          this.lastKeyType = new View.KeyEventArgs();
        }
        this.lastKeyType.Key = e.Key;
      }

      SAFLogger.Log("");
      return false;
    }

    private void OnMessageBoxFocusChangeCmd(object sender, CommandEventArgs e)
    {
      SAFLogger.Log("");
      if (e == null || e.Parameter == null)
      {
        return;
      }

      var focusArgs = e.Parameter as SAFMessageBox.FocusChangeIndexArgs;
      if(focusArgs == null)
      {
        SAFLogger.Log("focusArgs is null, return");
        return;
      }

      SAFLogger.E("FromIndex = " + focusArgs?.FromIndex + ",ToIndex = " + focusArgs?.ToIndex);
      startTimer(60000);
      if(focusArgs.ToIndex >= 0){
          string toBtnText = pinPopup.pinPopup.GetButtonText(focusArgs.ToIndex) + " "+btnTtsText;
          TtsWrapper.GetInstance().Play(toBtnText, false);
      }else{
          SAFLogger.Log("toindex < 0, stoptimer");
          stopTimer();
      }
    }

    //~~~~~~~~other feature~~~~~~~~
    private void playVoiceGuide()
    {
      SAFLogger.Log("");
      if(this.pinPopup !=null && param!=null)
      {
        SAFLogger.Log("");
        string readContentText = param.title + "," + param.contentText + "," + param.buttonText + " "+ btnTtsText;
        TtsWrapper.GetInstance().Play(readContentText,false);
      }
    }

    //~~~~~~~~other feature - timer ~~~~~~~~//for stop and start
    private void startTimer(uint millisecond = 60000)
    {
      // Stopping first keeps at most one timer alive, and each call restarts the full countdown.
      stopTimer();

      SAFLogger.Log("CreateTimer! ");
      timer = new Timer(millisecond);
      timer.Tick += TimerTick;
      timer.Start();
      SAFLogger.Log("");
    }

    private void stopTimer()
    {
      SAFLogger.Log("");
      // Unhooking and disposing means a stopped timer cannot call TimerTick again.
      if (timer != null)
      {
        SAFLogger.Log("");
        timer.Stop();
        timer.Tick -= TimerTick;
        timer.Dispose();
        timer = null;
      }
    }

    /// <summary>
    /// On timeout the popup closes, all subscribers are dropped, and then they get TimeOut with the
    /// last key-down seen (null if none).
    /// </summary>
    private bool TimerTick(object source, EventArgs e)
    {
      SAFLogger.Log("");
      this.hideView();
      SAFPinpopupEventHdl callbacks = this.eventCallbacks;
      unRegisterEventCB();
      callbacks?.Invoke(SAFPinPopup.PinResultEventType.TimeOut, this.lastKeyType);
      SAFLogger.Log("");
      // Returning false tells the timer not to repeat.
      return false;
    }
    private Timer timer;
    private  SAFPinpopupEventHdl eventCallbacks;
    private static SAFPinPopupEx PinpopupInstance = new SAFPinPopupEx();

    /// <summary>
    /// keyEv may be null when TimeOut or another result arrives before any key-down has been
    /// recorded.
    /// </summary>
    public delegate void SAFPinpopupEventHdl(SAFPinPopup.PinResultEventType eventType, View.KeyEventArgs keyEv);
  }
}

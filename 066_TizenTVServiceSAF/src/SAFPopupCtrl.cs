/*
 * Shows one modal pop-up at a time, a message box or a PIN pop-up, over a dim on a shared layer,
 * and reports the outcome to the caller's handler. Show stores the handler and parameter, closes
 * any open pop-up, adds the layer to the window's default layer and hands it to the chosen pop-up.
 * The pop-up's events arrive in onMsgBoxEvtCB or onPinPopupEvtCB, which build a
 * SAFPopupEventParam, restore focus, clear the current type and remove the layer before calling
 * the handler. Hide does the same cleanup when the caller closes the pop-up, but calls no handler.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class SAFPopupCtrl : IDisposable
    {
        /// <summary>
        /// Single shared instance, so curType, the layer and the stored handler are shared by every
        /// caller.
        /// </summary>
        public static readonly SAFPopupCtrl Instance = new SAFPopupCtrl();

        /// <summary>
        /// Outcome passed to the handler: pop-up type, what ended it, the pressed button index (-1
        /// when no button applies) and the parameter given to Show.
        /// </summary>
        public class SAFPopupEventParam
        {
            public PopupType Type { get; internal set; }
            public ActionType ActType { get; internal set; }
            public int BtnIndex { get; internal set; }
            public object ObjParam { get; internal set; } 
        }
        public delegate void SAFPopupCtrlEventHdl(object sender, SAFPopupEventParam parameter);

        public PopupType CurType { get { return curType; } }

        /// <summary>
        /// NONE means no pop-up is open. Show sets it last, and Hide and both event handlers set it
        /// back to NONE.
        /// </summary>
        private PopupType curType = PopupType.NONE;

        private object popupParam = null;
        /// <summary>
        /// One layer is reused for every pop-up: it is added to the default layer on each Show and
        /// removed on each close.
        /// </summary>
        private View popupLayer = new View();
        /// <summary>
        /// Widget to refocus on close, taken only from a Show made while no pop-up is open. A chain
        /// of pop-ups therefore returns focus to the widget from before the first one.
        /// </summary>
        private View lastFocusWdt = null;
        private SAFPopupCtrlEventHdl popupActionCallBack = null;

        /// <summary>
        /// Only BTN_TTSTEXT is handled, and its value goes to both pop-up kinds; a value that is
        /// not a string arrives as null.
        /// </summary>
        public void SetConfig(PopupConfType type, object value)
        {
            switch (type)
            {
                case PopupConfType.BTN_TTSTEXT:
                    string strTTS = value as string;
                    SAFPinPopupEx.Instance.SetBtnTtsText(strTTS);
                    SAFMessageBoxEx.Instance.SetBtnTtsText(strTTS);
                    break;
                default:
                    break;
            }
        }

        public bool Show(PopupType type, object param, View lastFocusWidget = null, SAFPopupCtrlEventHdl ActionCB = null)
        {
            SAFLogger.Log("type = " + type + ", lastfocusWidget = " + lastFocusWidget);
            // Handler and parameter are replaced before the old pop-up is hidden. Hide calls no
            // handler, so the replaced pop-up's handler is not told.
            popupActionCallBack = ActionCB;

            popupParam = param;
            if (curType != PopupType.NONE)
            {
                // Replacing an open pop-up destroys it and restores focus, while lastFocusWdt
                // keeps its widget from the earlier Show.
                Hide(ActionType.NEWPOPUP);
            }
            else
            {
                lastFocusWdt = lastFocusWidget;
            }
            Boolean ret = true;

            Container win = Window.Instance.GetDefaultLayer();
            win.Add(popupLayer);
            
            SAFLogger.Log("show dim");
            SAFDimView.Instance.RenderDim(popupLayer);
            SAFDimView.Instance.ShowDim();
            SAFLogger.Log("show dim end");
            switch (type)
            {
                case PopupType.MSGBOX:
                    SAFLogger.Log("Show messagebox");
                    SAFMessageBoxEx.Instance.SAFMsgBoxEvent += onMsgBoxEvtCB;
                    try
                    {
                        SAFMessageBox.MessageBoxParam mp = null;
                        if (param != null)
                        {
                            // A parameter of any other type becomes null through the as cast and
                            // is shown with a null MessageBoxParam.
                            mp = param as SAFMessageBox.MessageBoxParam;
                        }
                        else
                        {
                            SAFLogger.Log("param is null");
                        }
                        SAFMessageBoxEx.Instance.Show(popupLayer, mp);

                    }
                    catch (Exception e)
                    {
                        SAFLogger.Log("Show messagebox exception = " + e.Message);
                    }
                    break;
                case PopupType.PINPOPUP:
                    SAFLogger.Log("Show pinpopup");
                    // Removing before adding leaves one subscription of onPinPopupEvtCB across
                    // repeated shows.
                    SAFPinPopupEx.Instance.SAFPinpopupEvent -= onPinPopupEvtCB;
                    SAFPinPopupEx.Instance.SAFPinpopupEvent += onPinPopupEvtCB;
                    try
                    {
                        SAFPinPopup.PinPopupParam pp = null;
                        if (param != null)
                        {
                            pp = param as SAFPinPopup.PinPopupParam;
                        }
                        else
                        {
                            SAFLogger.Log("param is null");
                        }
                        SAFPinPopupEx.Instance.Show(popupLayer, pp);
                    }
                    catch (Exception e)
                    {
                        SAFLogger.Log("Show messagebox exception = " + e.Message);
                    }
                    break;
                // TOAST shows only the dim and the layer; curType still becomes TOAST, so Hide
                // removes them later.
                case PopupType.TOAST:
                    break;
                default:
                    break;
            }

            // curType is set even if the pop-up's Show threw, and the method always returns true.
            curType = type;
            return ret;
        }

        public Boolean Hide(ActionType hideReason)
        {
            SAFLogger.Log("hideReason = " + hideReason);
            // With no open pop-up, nothing is removed and false is returned.
            if (curType == PopupType.NONE)
            {
                return false;
            }
            SAFDimView.Instance.HideDim();
            // Hide
            switch (curType)
            {
                case PopupType.MSGBOX:
                    SAFLogger.Log("Will destory MessageBox");
                    SAFMessageBoxEx.Instance.Destory();
                    break;
                case PopupType.PINPOPUP:
                    SAFPinPopupEx.Instance.Destory();
                    break;
                case PopupType.TOAST:
                    break;
                default:
                    break;
            }

            // Remove
            SAFLogger.Log("Will remove popup layer from window");
            Window.Instance.Remove(popupLayer);

            curType = PopupType.NONE;
            // Focus returns after the layer is removed, to the widget saved by the first Show of
            // the chain.
            SAFFocusMgr.GetInstance().SetFocus(lastFocusWdt);
            return true;
        }

        public void Dispose()
        {
        }

        private void onPinPopupEvtCB(SAFPinPopup.PinResultEventType eventType, View.KeyEventArgs keyEv)
        {
            SAFLogger.Log("eventType = " + eventType);

            SAFPopupEventParam actionResult = new SAFPopupEventParam();
            actionResult.Type = PopupType.PINPOPUP;
            actionResult.ObjParam = popupParam;
            // PIN pop-ups have no buttons to report, so the index is always -1.
            actionResult.BtnIndex = -1;
            
            if (eventType == SAFPinPopup.PinResultEventType.PasswordAccepted)
            {
                actionResult.ActType = ActionType.PSWDACCPT;
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWdt);
            }
            else if (eventType == SAFPinPopup.PinResultEventType.ClickCancel)
            {
                actionResult.ActType = ActionType.BTNCLICK;
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWdt);
            }
            else if (eventType == SAFPinPopup.PinResultEventType.PasswordFailed)
            {
                // A wrong PIN keeps the pop-up open: the handler is told, but curType, dim, layer
                // and focus stay as they are.
                actionResult.ActType = ActionType.PSWDFAILED;
                popupActionCallBack?.Invoke(this, actionResult);
                return;
            }
            else if (eventType == SAFPinPopup.PinResultEventType.Return)
            {
                actionResult.ActType = ActionType.RETURN;
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWdt);
            }
            else if (eventType == SAFPinPopup.PinResultEventType.TimeOut)
            {
                actionResult.ActType = ActionType.TIMEOUT;
                SAFFocusMgr.GetInstance().SetFocus(lastFocusWdt);
            }

            // Cleared before the handler runs, so a Show called from the handler does not Hide
            // this finished pop-up. That Show stores its own focus widget instead.
            curType = PopupType.NONE;
            
            SAFDimView.Instance.HideDim();
            Window.Instance.Remove(popupLayer);
            popupActionCallBack?.Invoke(this, actionResult);
        }

        private void onMsgBoxEvtCB(object sender, int btnIndex)
        {
            SAFLogger.Log(" index = " + btnIndex);

            curType = PopupType.NONE;
            SAFPopupEventParam actionResult = new SAFPopupEventParam();
            actionResult.Type = PopupType.MSGBOX;
            actionResult.ObjParam = popupParam;
            // A negative index, e.g. -1, is reported as RETURN; 0 or more is reported as a click
            // on that button.
            if (btnIndex >= 0)
            {
                actionResult.BtnIndex = btnIndex;
                actionResult.ActType = ActionType.BTNCLICK;
            }
            else
            {
                actionResult.BtnIndex = -1;
                actionResult.ActType = ActionType.RETURN;
            }
            SAFLogger.Log("Messagebox hide, set focus to: " + lastFocusWdt);

            SAFFocusMgr.GetInstance().SetFocus(lastFocusWdt);

            SAFLogger.Log("will invoke callback of messagebox");
            // Dim and layer are removed before the callback, so a pop-up shown by the callback
            // keeps its dim and layer.
            SAFDimView.Instance.HideDim();
            Window.Instance.Remove(popupLayer);
            popupActionCallBack?.Invoke(this, actionResult);
        }
    }
}

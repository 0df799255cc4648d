/*
 * Turns app-control launch requests into one of three outcomes: tuning a channel, handing a detail
 * or deep-link request to another application, or showing a modal popup whose chosen button is
 * reported back through WebsocketConnection. OnAppControlReceived parses the extra data into
 * launchBridgeModel and instance fields such as eActionType, contentID and tuneData. OnSealReady
 * does the actual work, either when the Seal ready event fires or directly when Seal is already
 * ready. A parental-lock PIN popup can come first: while isPinPopup is set, OnSealReady returns
 * early, and OnPinPopupEvent runs it again after a correct PIN. Popups need RenderBackgroundView
 * before RenderPopup, and two NUI timers end the program, one after a launch handoff and one when
 * a popup goes unanswered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.SAF;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using System.Collections;
using Tizen.TV.Service.Seal;
using JsonHelper = Tizen.TV.Service.SAF.JsonHelper;
using Tizen.Applications;
using LitJson;
using System.Threading.Tasks;
using TextResources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;

namespace com.quavilor.tv.safLaunchBridge
{
        /// <summary>
        /// Application class running in a transparent window. All per-request state lives in the
        /// instance fields declared near the end of the class, and OnAppControlReceived,
        /// OnSealReady and OnPinPopupEvent pass it between each other through those fields rather
        /// than through parameters.
        /// </summary>
        internal class Program : SAFUIApplication
        {
                /// <summary>
                /// Passes the application id, a flag and the transparent window mode to
                /// SAFUIApplication. The body only logs.
                /// </summary>
                public Program() : base("com.quavilor.tv.safLaunchBridge", true, NUIApplication.WindowMode.Transparent)
                {
                        LaunchBridgeLogger.Log("initalize !!!");
                        LaunchBridgeLogger.Log("version : 0202.0");
                }

                /// <summary>
                /// TTS is initialised here, before any popup can speak, because RenderPopup and
                /// ButtonAddTts both play through TtsWrapper. The Seal handler is attached at
                /// creation, so the first ready notification reaches OnSealReady even if no app
                /// control has arrived yet. In that case eActionType still holds its default, Tune.
                /// </summary>
                protected override void OnCreate()
                {
                        base.OnCreate();

                        LaunchBridgeLogger.Log("start !!!");
                        
                        // Initialize SAF TTS
                        TtsWrapper.GetInstance().Init();

                        // Subscribe Seal ready event
                        SealReadyEvent += new SAFUIApplication.SealEventHandler(OnSealReady);
                }

                /// <summary>
                /// Dispatches on eActionType, with each branch ending in return. It reads
                /// contentID, appIDForDeeplink, LastFocusInfo and tuneData, which
                /// OnAppControlReceived set earlier. It is called in three ways: by the Seal ready
                /// event, directly from OnAppControlReceived when Seal is already ready, and from
                /// OnPinPopupEvent after a correct PIN.
                /// </summary>
                void OnSealReady(object sender, bool isReady)
                {
                        LaunchBridgeLogger.Log("Seal init Ready: " + isReady);

                        // The stored flag lets OnAppControlReceived decide whether to call this
                        // method itself or to wait for the event.
                        isSealReady = isReady;
                        LaunchBridgeLogger.Log("isSealready = " + isSealReady);

                        #region Regular case
                        // While a PIN popup is pending nothing is launched. The accepted-PIN
                        // callback calls this method again with isPinPopup cleared.
                        if (isPinPopup)
                        {
                                LaunchBridgeLogger.Log("pinpopup show need return");
                                return;
                        }
                        else if (eActionType == CommonDefines.ActionType.eActionTypeDetail)
                        {
                                LaunchBridgeLogger.Log("OnSealReady UG Detail");
                                // Hands the detail request to the ContentsBrowserDetail
                                // application. "PAYLOAD" carries the content id and "PayLoad"
                                // carries the last-focus text. These are two distinct extra-data
                                // keys that differ only in letter case.
                                AppControl appControl = new AppControl();
                                appControl.ApplicationId = "com.quavilor.tv.ContentsBrowserDetail";
                                appControl.ExtraData.Add("DeepLink_Type", "detail");
                                appControl.ExtraData.Add("CallerId", "com.quavilor.tv.safLaunchBridge");
                                appControl.ExtraData.Add("PAYLOAD", contentID);      // Input ID
                                appControl.ExtraData.Add("PayLoad", LastFocusInfo);       // last_focus_info

                                LaunchBridgeLogger.Log("AppControl.SendLaunchRequest Value : " + contentID);

                                try
                                {
                                        LaunchBridgeLogger.Log("OnSealReady send launch request!");
                                        AppControl.SendLaunchRequest(appControl);
                                        LaunchBridgeLogger.Log("OnSealReady StartTimerForExit(10 * 1000) ");
                                        // The program stays alive for 10 * 1000 ms after the
                                        // handoff, after which TimerTickForExit calls ExitProgram.
                                        // A new app control inside that window stops this timer at
                                        // its start.
                                        StartTimerForExit(10 * 1000);
                                }
                                catch (Exception exp)
                                {
                                        LaunchBridgeLogger.Log(exp.Message);
                                }
                                return;
                        }
                        else if (eActionType == CommonDefines.ActionType.eActionTypeTune)
                        {
                                LaunchBridgeLogger.Log("OnSealReady-Tune");
                                // tuneData holds the whole parsed PayLoad text, which
                                // OnAppControlReceived assigned. A request without PayLoad never
                                // assigns tuneData, so "values" is then normally absent and this
                                // block is skipped.
                                if (tuneData != null && tuneData.ContainsKey("values"))
                                {
                                        LaunchBridgeLogger.Log("It's From EdenPreview!!");
                                        try
                                        {
                                                LaunchBridgeLogger.Log("OnAppControlReceived, tuneData = " + tuneData.ToString());
                                                if (tuneData.ContainsKey("values"))
                                                {
                                                        // When setTune succeeds, the payload is cleared and
                                                        // the program exits. When it returns false, a local
                                                        // error popup model is built instead. An exception
                                                        // thrown inside setTune, such as int.Parse rejecting
                                                        // a channel number, ends in the catch below, which
                                                        // only logs.
                                                        if (setTune(tuneData.GetValue("values")))
                                                        {
                                                                tuneData.Clear();
                                                                ExitProgram();
                                                                return;
                                                        }
                                                        else
                                                        {
                                                                // launchBridgeModel is static and starts as null, so
                                                                // it can still be null here if the Seal event fires
                                                                // before any app control has been received.
                                                                if (launchBridgeModel == null)
                                                                {
                                                                        launchBridgeModel = new LaunchBridgeModel();
                                                                }
                                                                launchBridgeModel.popupDetail = "TVPLUS_ERROR";
                                                                launchBridgeModel.titleText = TextResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR;
                                                                launchBridgeModel.descText = TextResources.TextResources.Resources.COM_TV_SID_CANNOT_CHANGE_CHANNEL + "\n" + TextResources.TextResources.Resources.COM_TV_SID_NO_STORED_CHANNELS;
                                                                launchBridgeModel.button1Text = TextResources.TextResources.Resources.SID_OK;
                                                                LaunchBridgeLogger.Log("after get keys, aulEventArgs :" + launchBridgeModel?.ToString() + ",aulEventArgs.popupdetail :" + launchBridgeModel.popupDetail);
                                                                // DefineMessageType maps "TVPLUS_ERROR" to
                                                                // eMsgBoxTypeTvplusTune, which RenderButtons draws
                                                                // as a single OK button. The text set above supplies
                                                                // the title and description.
                                                                isNeedPopup = true;
                                                                DefineMessageType();
                                                        }
                                                }
                                        }
                                        catch
                                        {
                                                LaunchBridgeLogger.Log("PAYLOAD has error");
                                        }
                                }
                                //HighContrast state and enlarge state value
                                int highContrastValue = 0;
                                // GetValueInt writes highContrastValue through its out parameter.
                                // Convert.ToBoolean turns 0 into false and any other integer into
                                // true, and the zoom vconf value is converted the same way. These
                                // two fields are read only on this branch, and RenderContentText
                                // uses them.
                                int errCode = SystemSettings.GetValueInt(SystemSettingsKey.DB_MENU_SYSTEM_ACCESSIBILITY_HIGH_CONTRAST, out highContrastValue);
                                highContrast = Convert.ToBoolean(highContrastValue);
                                enlarge = Convert.ToBoolean(SealVconf.GetVconfInt(VconfKey.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
                                // Popups are drawn here only if one is still wanted, Seal is ready
                                // and no PIN popup is pending. A plain popup request that arrived
                                // before Seal was ready also gets drawn here, because eActionType
                                // keeps its default of Tune and DefineMessageType has already set
                                // msgType.
                                if (isNeedPopup == true && isSealReady == true && isPinPopup == false)
                                {
                                        RenderBackgroundView();
                                        RenderPopup();
                                }
                                return;
                        }
                        else if (eActionType == CommonDefines.ActionType.eActionTypeDeepLink)
                        {
                                LaunchBridgeLogger.Log("OnSealReady App Deeplink");
                                // Launches the target application with the "deeplink" type, the
                                // app id and the content id from the payload. This call sits
                                // outside the try, so only starting the exit timer is guarded.
                                SealLaunchHelper.LaunchApp("deeplink", appIDForDeeplink, "com.quavilor.tv.safLaunchBridge", contentID, "", "", null);
                                LaunchBridgeLogger.Log("AppControl.SendLaunchRequest Value : " + appIDForDeeplink + " - " + contentID);

                                try
                                {
                                        LaunchBridgeLogger.Log("OnSealReady StartTimerForExit(10 * 1000) ");
                                        StartTimerForExit(10 * 1000);
                                }
                                catch (Exception exp)
                                {
                                        LaunchBridgeLogger.Log(exp.Message);
                                }
                                return;
                        }
                        #endregion

                }
                /// <summary>
                /// Pulls the "tvplus_deeplink_server_info" value out of a payload whose "values"
                /// member is JSON text. It returns that value as text and sets isTVPlusV2 to true.
                /// Any parse or lookup failure sets isTVPlusV2 to false and returns an empty
                /// string, so the flag always reflects the most recent call.
                /// </summary>
                public string TryDeepLinkTVPlusDeepLinkServerInfo(string tvplus_deeplink_str_from_server)
                {

                        string strout = "";

                        try
                        {
                                LaunchBridgeLogger.Log("tvplus_deeplink_str_from_server = " + tvplus_deeplink_str_from_server);
                                strout = tvplus_deeplink_str_from_server;
                                strout = strout.Replace("\\\\", "\\");  // fix "Map TVPlus Detail button" problem
                                LaunchBridgeLogger.Log("strout : " + strout);

                                JsonData jsonAll = JsonMapper.ToObject(strout);
                                JsonData jdata = jsonAll.GetValue("values");
                                LaunchBridgeLogger.Log("jdata = " + jdata.ToString());
                                string query2 = jdata.ToString();
                                // Every double quote in the "values" text becomes an escaped
                                // quote. The two replacements that follow then unescape only the
                                // key, the opening quote of its value and the final closing quote,
                                // which turns the embedded object into a JSON string value.
                                query2 = query2.Replace("\"", "\\\"");
                                LaunchBridgeLogger.Log(query2);
                                // Example with "values" text
                                // {"tvplus_deeplink_server_info":"{"a":"b"}"}. Escaping gives
                                // {\"tvplus_deeplink_server_info\":\"{\"a\":\"b\"}\"}. This
                                // replace gives {"tvplus_deeplink_server_info":"{\"a\":\"b\"}\"}.
                                // The next one gives
                                // {"tvplus_deeplink_server_info":"{\"a\":\"b\"}"}, which is valid
                                // JSON. If the inner object ends with a number, as in {"a":1}, the
                                // tail pattern finds no match, parsing throws, and the method
                                // returns empty.
                                query2 = query2.Replace("\\\"tvplus_deeplink_server_info\\\":\\", "\"tvplus_deeplink_server_info\":"); // 맨앞 불필요 
                                query2 = query2.Replace("\\\"}\\\"", "\\\"}\"");// 맨 뒤 서버에서 받은 값 그대로 넣기 위한 처리
                                LaunchBridgeLogger.Log(query2);

                                JsonData jsonout = JsonMapper.ToObject(query2);
                                JsonData jdata2 = jsonout.GetValue("tvplus_deeplink_server_info");
                                LaunchBridgeLogger.Log(jdata2.ToString());
                                // Success is recorded only after both parses and the key lookup
                                // have succeeded. CheckIsTVPlusPayload reads this flag right after
                                // the call.
                                isTVPlusV2 = true;
                                return jdata2.ToString();
                        }
                        catch (Exception ex)
                        {
                                LaunchBridgeLogger.Log(ex.Message);
                                isTVPlusV2 = false;
                        }

                        return string.Empty;

                }
                
                /// <summary>
                /// Runs the same quote rewriting as the server-info variant, but for the key
                /// "tvplus_deeplink_info". It then deserializes the inner object into TVOD with
                /// Newtonsoft.Json and rebuilds it as LitJson text. The result is returned,
                /// isTVPlus is set to true, and any exception on the way leaves isTVPlus false and
                /// returns an empty string.
                /// </summary>
                public string TryGetTVPlusDeepLinkInfo(string tvplus_deeplink_str)
                {
                        string strout = "";

                        try
                        {
                                strout = tvplus_deeplink_str;
                                strout = strout.Replace("\\\\", "\\");  // fix "Map TVPlus Detail button" problem
                                LaunchBridgeLogger.Log("strout : " + strout);

                                JsonData jsonAll = JsonMapper.ToObject(strout);
                                JsonData jdata = jsonAll.GetValue("values");
                                LaunchBridgeLogger.Log("jdata = " + jdata.ToString());
                                string query2 = jdata.ToString();
                                query2 = query2.Replace("\"", "\\\"");
                                LaunchBridgeLogger.Log(query2);
                                query2 = query2.Replace("\\\"tvplus_deeplink_info\\\":\\", "\"tvplus_deeplink_info\":"); // 맨앞 불필요 
                                query2 = query2.Replace("\\\"}\\\"", "\\\"}\"");// 맨 뒤 서버에서 받은 값 그대로 넣기 위한 처리
                                LaunchBridgeLogger.Log(query2);
                                
                                JsonData jsonout = JsonMapper.ToObject(query2);
                                JsonData jdata2 = jsonout.GetValue("tvplus_deeplink_info");
                                LaunchBridgeLogger.Log(jdata2.ToString());
                                // Deserialization uses the same text that LitJson just produced
                                // for the key. Deserialization failures or a missing property
                                // access are caught below like every other failure in this method.
                                TVOD result = JsonConvert.DeserializeObject<TVOD>(jdata2.ToString());

                                LaunchBridgeLogger.Log(result.TCServiceId);

                                // The output is rebuilt from eight fixed TVOD properties. Any
                                // other members of the inner object are dropped, and the key names
                                // here are what SetTVPlusDetail passes on to SealOntv.SetDeepLink.
                                JsonData model = new JsonData();

                                model["TCServiceId"] = result.TCServiceId;
                                model["cert_flag"] = result.cert_flag;
                                model["link_type"] = result.link_type;
                                model["program_id"] = result.program_id;
                                model["provider_id"] = result.provider_id;
                                model["sequence"] = result.sequence;
                                model["service_id"] = result.service_id;
                                model["title"] = result.title;
                                isTVPlus = true;

                                return model.ToJson();
                        }
                        catch(Exception ex)
                        {
                                LaunchBridgeLogger.Log(ex.Message);
                                isTVPlus = false;
                        }
                        return string.Empty;
                }

                /// <summary>
                /// Entry point for every launch request. It resets per-request state, copies popup
                /// texts from the extra data into a fresh model, and then takes one of two paths:
                /// the PayLoad path (deep links, tune or detail) or the plain popup path. A request
                /// with no extra data at all exits immediately.
                /// </summary>
                protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
                {
                        LaunchBridgeLogger.Log("OnAppControlReceived");
                        // A new request discards any PIN state left from an earlier one, so
                        // OnSealReady is not blocked by a stale flag.
                        isPinPopup = false;
                        // Cancels a pending 10-second exit that an earlier detail or deep-link
                        // handoff started, so this request is not cut off.
                        if (timerForExit != null)
                        {
                                LaunchBridgeLogger.Log("stop timer!");
                                StopTimerForExit();
                        }
                        AppControl.ExtraDataCollection potentialKeys = e.ReceivedAppControl.ExtraData;

                        IEnumerable<string> keys = potentialKeys.GetKeys();
                        LaunchBridgeLogger.Log("OnAppControlReceived, key.num = " + potentialKeys.Count());


                        int keyCount = potentialKeys.Count();
                        if (keyCount > 0)
                        {
                                // A new model is created for each request and replaces the static
                                // field. Keys that are absent leave their text null.
                                launchBridgeModel = new LaunchBridgeModel();
                                string keyDeviceType = string.Empty;
                                // Only the listed popup keys are copied. Every other key,
                                // including "PayLoad", is ignored in this loop and read separately
                                // below.
                                foreach (string a_key in keys)
                                {
                                        string val;
                                        potentialKeys.TryGet(a_key, out val);
                                        LaunchBridgeLogger.Log("OnAppControlReceived, key = " + a_key + ",value = " + val);
                                        switch (a_key)
                                        {
                                                case "popup_detail":
                                                        LaunchBridgeLogger.Log("popupdetail value = " + val);
                                                        launchBridgeModel.popupDetail = val;
                                                        break;
                                                case "title":
                                                        LaunchBridgeLogger.Log("title value = " + val);
                                                        launchBridgeModel.titleText = val;
                                                        break;
                                                case "desc":
                                                        LaunchBridgeLogger.Log("desc value = " + val);
                                                        launchBridgeModel.descText = val;
                                                        break;
                                                case "button1":
                                                        LaunchBridgeLogger.Log("button1 value = " + val);
                                                        launchBridgeModel.button1Text = val;
                                                        break;
                                                case "button2":
                                                        LaunchBridgeLogger.Log("button2 value = " + val);
                                                        launchBridgeModel.button2Text = val;
                                                        break;
                                                case "button3":
                                                        LaunchBridgeLogger.Log("button3 value = " + val);
                                                        launchBridgeModel.button3Text = val;
                                                        break;
                                                // keyDeviceType is only logged further down and does
                                                // not affect any branch.
                                                case "KeyDeviceType":
                                                        keyDeviceType = val;
                                                        break;
                                        }
                                }

                                #region EdenPreview cases
                       
                                string key = "PayLoad";
                                // A non-empty "PayLoad" selects the launch path. Without it, the
                                // request is treated as a popup described by the keys read above.
                                if (potentialKeys.TryGet(key, out string strPayload) && !string.IsNullOrEmpty(strPayload))
                                {
                                        LaunchBridgeLogger.Log("It's From EdenPreview!!");
                                        LaunchBridgeLogger.Log(" keyDeviceType === " + keyDeviceType);
                                        // Both deep-link parsers run on the raw payload. When
                                        // either one recognises it, the SealOntv and tv-viewer
                                        // calls have already been made inside
                                        // CheckIsTVPlusPayload, so the only thing left is to exit.
                                        if (CheckIsTVPlusPayload(strPayload))
                                        {
                                                ExitProgram();
                                        }
                                        else
                                        {
                                                // The "values" member is itself JSON text, so it is
                                                // parsed a second time to get at fields such as
                                                // DeepLink_Type, isLock and svcid.
                                                JsonData jsonAll = JsonMapper.ToObject(strPayload);
                                                JsonData jData = jsonAll.GetValue("values");
                                                LaunchBridgeLogger.Log(
                                                        "jData === " + jData.ToString()); 
                                                JsonData previewPayload = JsonMapper.ToObject(jData.ToString());
                                                LaunchBridgeLogger.Log(
                                                        "previewPayload === " + previewPayload.ToString());

                                                // Each GetValue falls back to an empty string when
                                                // the key is absent or null, so the comparisons
                                                // below never see null.
                                                string actionType = string.Empty;
                                                actionType = previewPayload.GetValue("DeepLink_Type")?.ToString() ?? "";
                                                LastFocusInfo = previewPayload.GetValue("last_focus_info")?.ToString() ?? ""; 
                                                string contentRating = string.Empty;
                                                contentRating = previewPayload.GetValue("content_rating")?.ToString() ?? "";
                                                string isLock = string.Empty;
                                                isLock = previewPayload.GetValue("isLock")?.ToString() ?? "";
                                                string svcid =
                                                        string.Empty; // CHG TVPLUS TUNE
                                                svcid = previewPayload.GetValue("svcid")?.ToString() ?? "";

                                                LaunchBridgeLogger.Log("actionType = " + actionType);
                                                LaunchBridgeLogger.Log("contentRating = " + contentRating);
                                                LaunchBridgeLogger.Log("svcid = " + svcid);             // CHG TVPLUS TUNE

                                                // A non-empty svcid tunes straight away.
                                                // SetTVPlusTune ends with ExitProgram, and when
                                                // safLaunchBridgeProgram is set that kills the
                                                // process. The switch below is therefore reached
                                                // only when ExitProgram does not end it.
                                                if (svcid != string.Empty)
                                                {
                                                        LaunchBridgeLogger.Log("ContentsBrowser TVPlus Tune case");
                                                        SetTVPlusTune(svcid);                       // CHG TVPLUS TUNE
                                                }

                                                // "Detail" and "Deeplink" store their ids for
                                                // OnSealReady. "TVPlus", an empty type and any other
                                                // value all become Tune, which OnSealReady handles
                                                // with setTune on the stored payload.
                                                switch (actionType)
                                                {
                                                        case "Detail":
                                                                eActionType = CommonDefines.ActionType.eActionTypeDetail;
                                                                contentID = previewPayload.GetValue("PAYLOAD")?.ToString() ?? "";
                                                                LaunchBridgeLogger.Log("contentID = " + contentID);
                                                                break;
                                                        case "Deeplink":

                                                                eActionType = CommonDefines.ActionType.eActionTypeDeepLink;
                                                                contentID = previewPayload.GetValue("content_id")?.ToString() ?? "";
                                                                appIDForDeeplink = previewPayload.GetValue("app_id")?.ToString() ?? "";
                                                                LaunchBridgeLogger.Log("contentID = " + contentID);
                                                                LaunchBridgeLogger.Log("appIDForDeeplink = " + appIDForDeeplink);
                                                                break;
                                                        case "TVPlus":
                                                                eActionType = CommonDefines.ActionType.eActionTypeTune;
                                                                break;
                                                        default:
                                                                eActionType = CommonDefines.ActionType.eActionTypeTune;
                                                                break;
                                                }
                                                //parental lock check when radio button clicked.
                                                if (eActionType == CommonDefines.ActionType.eActionTypeTune && Util.NeedToShowAdultLockPopUpWhenTune() && "true" == isLock)
                                                {
                                                        // The view has to exist before the popup is shown,
                                                        // because ShowAdultLockPinPopup hands PinView to
                                                        // UBPinPopupEx.
                                                        isPinPopup = true;
                                                        RenderPinPopupView();
                                                        ShowAdultLockPinPopup();
                                                }
                                                else if (eActionType == CommonDefines.ActionType.eActionTypeDetail && "true" == isLock)
                                                {
                                                        isPinPopup = true;
                                                        RenderPinPopupView();
                                                        ShowAdultLockPinPopup();
                                                }
                                                else
                                                {
                                                        // When Seal is already ready, OnSealReady runs
                                                        // immediately with the payload in tuneData.
                                                        // Otherwise the fields set here wait for the Seal
                                                        // ready event.
                                                        if (isSealReady)
                                                        {
                                                                try
                                                                {
                                                                        // tuneData must hold the whole payload before
                                                                        // OnSealReady runs, because its Tune branch looks up
                                                                        // "values" in it.
                                                                        tuneData.Clear();
                                                                        tuneData = JsonMapper.ToObject(strPayload);
                                                                        OnSealReady("com.quavilor.tv.safLaunchBridge", isSealReady);
                                                                }
                                                                catch
                                                                {
                                                                        LaunchBridgeLogger.Log("PAYLOAD has error");
                                                                }
                                                                //show detail case return
                                                                if (eActionType != CommonDefines.ActionType.eActionTypeDetail)
                                                                {
                                                                        ExitProgram();
                                                                }
                                                        }
                                                        else
                                                        {
                                                                LaunchBridgeLogger.Log("wait seal ready!");     
                                                        }

                                                }

                                                // tuneData is set again on every PayLoad path,
                                                // including when Seal is not ready or a PIN popup is
                                                // pending. This way a later OnSealReady, whether
                                                // from the event or from OnPinPopupEvent, finds the
                                                // payload.
                                                try
                                                {
                                                        tuneData.Clear();
                                                        tuneData = JsonMapper.ToObject(strPayload);
                                                }
                                                catch
                                                {
                                                        LaunchBridgeLogger.Log("PAYLOAD has error");
                                                }
                                        }
                                }
                                else
                                {
                                        // Plain popup path: no payload was sent, so the keys
                                        // copied into launchBridgeModel describe the dialog.
                                        LaunchBridgeLogger.Log("after get keys, aulEventArgs :" + launchBridgeModel?.ToString() + ",aulEventArgs.popupdetail :" + launchBridgeModel.popupDetail);
                                        isNeedPopup = true;
                                        // DefineMessageType can end the program ("EXIT_POPUP") or
                                        // show a toast and clear isNeedPopup ("TOAST_POPUP"). In
                                        // either case the check below does not draw a regular
                                        // popup.
                                        DefineMessageType();        // from edenpreview(called OnSealReady) case does not have popupdetail 
                                        LaunchBridgeLogger.Log(isPinPopup.ToString());
                                        if (isNeedPopup == true && isSealReady == true && isPinPopup == false)
                                        {
                                                RenderBackgroundView();
                                                RenderPopup();
                                        }
                                }

                                #endregion
                        }
                        else
                        {
                                LaunchBridgeLogger.Log("count is 0 exit program");
                                ExitProgram();
                        }
                }

                /// <summary>
                /// Tries both deep-link formats on the same payload, and each attempt sets its own
                /// flag. When both succeed, the tvplus_deeplink_info form wins and only
                /// SetTVPlusDetail runs. It returns true only when one of the two handlers ran.
                /// </summary>
                private bool CheckIsTVPlusPayload(String payload)
                {
                        LaunchBridgeLogger.Log("");

                        string payloadParamForTVPlus = payload;
                        string payloadParamForDeeplinkSvr = payload;
                        string deeplinkParam = string.Empty;

                        deeplinkParam = TryGetTVPlusDeepLinkInfo(payloadParamForTVPlus);

                        LaunchBridgeLogger.Log("");

                        string deeplinkParamForDeeplinkSvr = string.Empty;
                        deeplinkParamForDeeplinkSvr = TryDeepLinkTVPlusDeepLinkServerInfo(payloadParamForDeeplinkSvr);

                        if (isTVPlus == true)
                        {
                                LaunchBridgeLogger.Log("ContentsBrowser TVPlus Detail case");//V1 형식 처리
                                SetTVPlusDetail(deeplinkParam);
                                return true;
                        }
                        else if (isTVPlusV2 == true)
                        {
                                LaunchBridgeLogger.Log("ContentsBrwoser TVPlus V2 DeepLink Case");
                                SetDeepLinkTVPlusServer(deeplinkParamForDeeplinkSvr); //V2 형식 처리
                                return true;
                        }

                        return false;
                }

                /// <summary>
                /// Resolves a TCServiceId for the server-info deep link and uses it twice. One
                /// lookup through Util.GetTCServiceIdForVC writes TCServiceId into a local JSON
                /// object that is used to tune tv-viewer. A second value, from Util.GetTCServiceId,
                /// goes into the detail model sent to SealOntv.SetDeepLink with cert_flag "Yes".
                /// </summary>
                private void SetDeepLinkTVPlusServer(string deeplinkInfo)
                {
                        LaunchBridgeLogger.Log("SetDeepLinkTVPlusServer");
                        TVOD result = JsonConvert.DeserializeObject<TVOD>(deeplinkInfo);
                        
                        LaunchBridgeLogger.Log("program_id = " + result.program_id);
                        LaunchBridgeLogger.Log("service_id = " + result.service_id);
                        LaunchBridgeLogger.Log("provider_id = " + result.provider_id );

                        string TCSvcID = Util.GetTCServiceId(result.provider_id, result.service_id);
                        // An "error" result is only logged. The model built below still carries
                        // whatever string came back.
                        if (TCSvcID == "error")
                        {
                                LaunchBridgeLogger.Log("GetTCServiceId Error" );
                        }
                        LaunchBridgeLogger.Log("get TCServiceId success : " + TCSvcID );
                        //Set VC
                        JsonData json = new JsonData();
                        json["provider_id"] = result.provider_id;
                        json["service_id"] = result.service_id;

                        // If the service-id lookup for tuning fails, the method returns before
                        // both the tv-viewer launch and SetDeepLink.
                        bool getSvcIDRet = Util.GetTCServiceIdForVC(ref json);
                        if (!getSvcIDRet)
                        {
                                //error: Invalid Service Id!!. Failed to TVPlus Tune
                                LaunchBridgeLogger.Log("Invalid Service Id!!. Failed to TVPlus Tune." );
                                return;
                        }
                        JsonData svcidParam = new JsonData();
                        svcidParam["svcid"] = json["TCServiceId"].ToString();
                        bool ret = SealAul.LaunchApp("org.tizen.tv-viewer", svcidParam);    // IPC: tunes vcore2
                        LaunchBridgeLogger.Log("vc tuning ret: " + ret);

                        // Fields are copied from the deserialized TVOD. cert_flag is fixed to
                        // "Yes" and TCServiceId comes from the separate Util.GetTCServiceId call
                        // above.
                        JsonData model = new JsonData
                        {
                                ["TCServiceId"] = TCSvcID,
                                ["cert_flag"] = "Yes",
                                ["link_type"] = result.link_type,
                                ["provider_id"] = result.provider_id,
                                ["service_id"] = result.service_id,
                                ["program_id"] = result.program_id,
                                ["title"] = result.title
                        };

                        LaunchBridgeLogger.Log("SealOntv.SetDeepLink tvodParam: " + model.ToString());

                        string ret2 = SealOntv.SetDeepLink(Util.Convert2Json(model));    // IPC: set detail info. UX

                        LaunchBridgeLogger.Log("TryDeepLinkTVPlusDeepLinkServerInfo Result = " + ret2);
                }

                /// <summary>
                /// Forwards the JSON rebuilt by TryGetTVPlusDeepLinkInfo unchanged and ignores the
                /// result.
                /// </summary>
                private void SetTVPlusDetail(String deeplinkInfo)
                {
                        LaunchBridgeLogger.Log("params : " + deeplinkInfo);
                        SealOntv.SetDeepLink(deeplinkInfo);                // IPC: set detail info. UX
                }

                /// <summary>
                /// Launches tv-viewer with the service id from the preview payload and then ends
                /// through ExitProgram, so callers should expect nothing after this call to run
                /// when the process is killed.
                /// </summary>
                private void SetTVPlusTune(string svcid)     // CHG TVPLUS TUNE
                {               
                        JsonData svcidParam = new JsonData();
                        svcidParam["svcid"] = svcid;
                        SealAul.LaunchApp("org.tizen.tv-viewer", svcidParam);    // IPC: tunes vcore2
                        ExitProgram();
                }

                /// <summary>
                /// Builds the PIN dialog texts, choosing the default-PIN prompt when
                /// Util.IsDefaultPinCode reports the default code. RenderPinPopupView must run
                /// first, because PinView is the parent passed to Show together with the currently
                /// focused view. The result arrives through UBPinpopupEvent, which is subscribed
                /// right after Show.
                /// </summary>
                private void ShowAdultLockPinPopup()
                {
                        LaunchBridgeLogger.Log("");
                        SAFPinPopup.PinPopupParam param = new SAFPinPopup.PinPopupParam();
                        param.title = TextResources.TextResources.Resources.COM_SID_PIN;
                        if (Util.IsDefaultPinCode())
                        {
                                param.contentText = TextResources.TextResources.Resources.COM_SID_ENTER_YOUR_PIN_DEFAULT_0000;
                        }
                        else
                        {
                                param.contentText = TextResources.TextResources.Resources.COM_ENTER_YOUR_PIN;
                        }
                        param.buttonText = TextResources.TextResources.Resources.COM_SID_CANCEL;
                        param.inPutErrorText = TextResources.TextResources.Resources.COM_TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN;
                        
                        UBPinPopupEx.Instance.Show(PinView, SAFFocusMgr.GetInstance().GetFocus(), param);
                        UBPinPopupEx.Instance.UBPinpopupEvent += new UBPinPopupEx.UBPinpopupEventHdl(OnPinPopupEvent);
                }
                /// <summary>
                /// Accepted PIN: isPinPopup is cleared so the early return in OnSealReady no longer
                /// applies, and the stored request is replayed. Detail keeps running until its
                /// 10-second exit timer fires, and every other action exits at once. A rejected or
                /// cancelled PIN exits without launching anything.
                /// </summary>
                private void OnPinPopupEvent(bool bAccepted, View.KeyEventArgs keyEv)
                {
                        LaunchBridgeLogger.Log("OnPinPopupEvent - accepted : " + bAccepted);

                        if (bAccepted == true)
                        {
                                isPinPopup = false;
                                // isSealReady is passed as it stands. If Seal is not ready yet,
                                // OnSealReady still takes the branch chosen by eActionType,
                                // because none of its branches check the readiness argument before
                                // launching.
                                OnSealReady("com.quavilor.tv.safLaunchBridge", isSealReady);
                                if (eActionType != CommonDefines.ActionType.eActionTypeDetail)
                                {
                                        ExitProgram();
                                }
                        }
                        else
                        {
                                LaunchBridgeLogger.Log("OnPinPopupEvent - accepted false and exit program!");
                                ExitProgram();
                        }
                }

                /// <summary>
                /// Looks up TCServiceId for the provider_id and service_id stored in model and
                /// writes it back into model under "TCServiceId". Both ids are read outside the
                /// try, so any exception from reading them reaches the caller. It returns false
                /// when SealOntv answers "error" or when the reply cannot be parsed or has no
                /// TCServiceId.
                /// </summary>
                public static bool GetTCServiceIdForVC(ref JsonData model)
                {
                        LaunchBridgeLogger.Log("in");

                        string ServiceId = model["service_id"].ToString();
                        string ProviderId = model["provider_id"].ToString();

                        JsonData mapSvcIdInputData = new JsonData();
                        mapSvcIdInputData["onTvProviderId"] = ProviderId;
                        mapSvcIdInputData["onTvServiceId"] = ServiceId;

                        LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService inputData: " + JsonHelper.Convert2Json(mapSvcIdInputData));
                        string getSvcIdOutStr = SealOntv.GetServiceIdFromOnTVProviderAndService(JsonHelper.Convert2Json(mapSvcIdInputData));
                        LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService output: " + getSvcIdOutStr);

                        // SealOntv signals failure with the literal text "error" instead of JSON.
                        if (getSvcIdOutStr == "error")
                        {
                                return false;
                        }

                        try
                        {
                                JsonData SvcIdJson = JsonHelper.ParseJson(getSvcIdOutStr);
                                string getTCServiceId = SvcIdJson["TCServiceId"].ToString();
                                model["TCServiceId"] = getTCServiceId;
                        }
                        catch (Exception exp)
                        {
                                LaunchBridgeLogger.Log("error: " + exp);
                                return false;
                        }

                        return true;
                }

                /// <summary>
                /// Sends the same provider/service lookup as GetTCServiceIdForVC but returns the id
                /// as text. On failure it returns the literal "error", which callers compare
                /// against.
                /// </summary>
                public static string GetTCServiceId(string provider_id, string service_id)
                {
                        JsonData mapSvcIdInputData = new JsonData();
                        mapSvcIdInputData["onTvProviderId"] = provider_id;
                        mapSvcIdInputData["onTvServiceId"] = service_id;

                        LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService inputData: " + JsonHelper.Convert2Json(mapSvcIdInputData));
                        string getSvcIdOutStr = SealOntv.GetServiceIdFromOnTVProviderAndService(JsonHelper.Convert2Json(mapSvcIdInputData));
                        LaunchBridgeLogger.Log("GetServiceIdFromOnTVProviderAndService output: " + getSvcIdOutStr);

                        if (getSvcIdOutStr == "error")
                        {
                                LaunchBridgeLogger.Log("GetTCServiceId outputStr is error");
                                return "error";
                        }
                        try
                        {
                                JsonData SvcIdJson = JsonHelper.ParseJson(getSvcIdOutStr);
                                string getTCServiceId = SvcIdJson["TCServiceId"].ToString();
                                getSvcIdOutStr = getTCServiceId;
                        }
                        catch (Exception exp)
                        {
                                LaunchBridgeLogger.Log("error: " + exp);
                                return "error";
                        }

                        return getSvcIdOutStr;
                }


                /// <summary>
                /// Tunes from the preview "values" object. For the "tvplus_detail" and "TVPlus"
                /// deep-link types it tunes tv-viewer through service-id lookups. Otherwise it
                /// builds a TUNE or TuneHelper query for WebsocketConnection that is chosen by
                /// actionType, then launches tv-viewer. It returns false only when a service-id
                /// lookup fails on the deep-link path, and exceptions, for example from int.Parse,
                /// propagate to the caller.
                /// </summary>
                private bool setTune(JsonData jData)
                {
                        // jData is rendered as text and parsed again so its fields can be read as
                        // a standalone object. Missing fields become empty strings.
                        JsonData jsonAll = JsonMapper.ToObject(jData.ToString());

                        LaunchBridgeLogger.Log("setTune : " + jsonAll.ToString());

                        string strAction = jsonAll.GetValue("action")?.ToString() ?? "";
                        string strActionType = jsonAll.GetValue("actionType")?.ToString() ?? "";
                        string strChannelNum = jsonAll.GetValue("channelNum")?.ToString() ?? "";
                        string strProgramSourceId = jsonAll.GetValue("programSourceId")?.ToString() ?? "";
                        string strSource = jsonAll.GetValue("source")?.ToString() ?? "";
                        string strCallerid = jsonAll.GetValue("callerid")?.ToString() ?? "";
                        string deepLinkType = jsonAll.GetValue("DeepLink_Type")?.ToString() ?? "";



                        LaunchBridgeLogger.Log("strAction : " + strAction);
                        LaunchBridgeLogger.Log("strActionTypen : " + strActionType);
                        LaunchBridgeLogger.Log("strChannelNum : " + strChannelNum);
                        LaunchBridgeLogger.Log("strSource : " + strSource);
                        LaunchBridgeLogger.Log("strCallerid : " + strCallerid);
                        LaunchBridgeLogger.Log("deepLinkType : " + deepLinkType);

                        int source = 0;

                        // When the payload names no source, the "config.source" value in the
                        // mso_config vconf JSON is used. If that key path is absent, strSource
                        // stays empty and source stays 0.
                        if (strSource == null || strSource.Length == 0)
                        {
                                JsonData jsonMSO_config = JsonMapper.ToObject(SealVconf.GetVconfString("db/mw/mso_config"));

                                if (jsonMSO_config.ContainsKey("config") && jsonMSO_config.GetValue("config").ContainsKey("source"))
                                {
                                        strSource = jsonMSO_config.GetValue("config").GetValue("source").ToString();
                                        LaunchBridgeLogger.Log("source!!!  :" + strSource);
                                }
                        }
                        #region Localhost case (Target case!!!!!!)

                        JsonData query = new JsonData();
                        JsonData param = new JsonData();

                        LaunchBridgeLogger.Log("strSource : " + strSource);
                        query["module"] = "TUNE";

                        string strFunc = "";

                        int major = 0;
                        int minor = 0;

                        // Channel text is split on '-' or '.'. "7-2" and "7.2" give major 7 and
                        // minor 2, and "11" gives major 11 and minor 0. Empty, "0", "-" and "."
                        // skip parsing and leave both at 0. Text such as "5." splits into "5" and
                        // an empty part, and int.Parse throws on the empty minor.
                        if (strChannelNum != null && strChannelNum.Length > 0 && strChannelNum != "0" && strChannelNum != "-" && strChannelNum != ".")
                        {

                                char[] delimiterChars = { '-', '.' };
                                string[] words = strChannelNum.Split(delimiterChars);

                                if (words != null && words.Length > 1)
                                {
                                        major = int.Parse(words[0]);
                                }
                                else
                                {
                                        major = int.Parse(strChannelNum);
                                }

                                if (words != null && words.Length > 1)
                                {
                                        minor = int.Parse(words[1]);
                                }
                        }
                        else
                        {
                                LaunchBridgeLogger.Log("major/minor is 0. Use strProgramSourceId !! : " + strProgramSourceId);
                        }

                        LaunchBridgeLogger.Log("Channel Number - major(" + major + "), minor(" + minor + "), source(" + strSource + ")");

                        // A numeric source such as "13" becomes 13. Text such as "livetv_dish"
                        // fails int.Parse, is logged, and leaves source at 0. The text itself is
                        // still compared later on the HTTP_REQUEST branch.
                        if (strSource != null && strSource.Length != 0)
                        {

                                try
                                {
                                        source = int.Parse(strSource);
                                        LaunchBridgeLogger.Log("TV source, Tune to " + major + "-" + minor + "/source:" + source);
                                }
                                catch (Exception exp)
                                {
                                        LaunchBridgeLogger.Log("Exception message : " + exp.Message);

                                        LaunchBridgeLogger.Log("strSource is not INT Type!!");
                                }
                        }
                        query["module"] = "TUNE";

                        // Deep-link items skip the channel-number logic entirely and tune by
                        // service id. Both lookups below use the same provider_id and service_id.
                        if (deepLinkType == "tvplus_detail" ||
                            deepLinkType == "TVPlus")   // adding
                        {
                                LaunchBridgeLogger.Info("It's TVPlus Item!!");

                                string programId = jsonAll.GetValue("program_id")?.ToString() ?? "";
                                string link_type = jsonAll.GetValue("link_type")?.ToString() ?? "";
                                string provider_id = jsonAll.GetValue("provider_id")?.ToString() ?? "";
                                string service_id = jsonAll.GetValue("service_id")?.ToString() ?? "";

                                LaunchBridgeLogger.Log("programId : " + programId);
                                LaunchBridgeLogger.Log("linkType : " + link_type);
                                LaunchBridgeLogger.Log("providerId : " + provider_id);
                                LaunchBridgeLogger.Log("serviceId : " + service_id);

                                // The first lookup gives the id used in the SetDeepLink
                                // parameters. The second writes TCServiceId into json, which the
                                // non-detail branch reads. A failure in either lookup returns
                                // false, so OnSealReady shows the TVPLUS_ERROR popup.
                                string TCSvcID = GetTCServiceId(provider_id, service_id);
                                if (TCSvcID == "error")
                                {
                                        LaunchBridgeLogger.Fatal("GetTCServiceId Error");
                                        return false;
                                }

                                //Set VC
                                JsonData json = new JsonData();
                                json["link_type"] = link_type;
                                json["provider_id"] = provider_id;
                                json["service_id"] = service_id;
                                json["program_id"] = programId;
                                bool getSvcIDRet = GetTCServiceIdForVC(ref json);
                                if (!getSvcIDRet)
                                {
                                        LaunchBridgeLogger.Fatal("Invalid Service Id!!. Failed to TVPlus Tune.");
                                        return false;
                                }

                                // For "detail" links the detail parameters are registered first.
                                // On a "success" reply the setservice_caller vconf key is set, and
                                // tv-viewer is then launched with an empty parameter object and no
                                // svcid.
                                if (link_type == "detail")
                                {
                                        

                                        JsonData tvodParam = new JsonData()
                                        {
                                                ["TCServiceId"] = TCSvcID,
                                                ["cert_flag"] = "",
                                                ["link_type"] = link_type,
                                                ["program_id"] = programId,
                                                ["provider_id"] = provider_id,
                                                ["service_id"] = service_id,
                                                ["title"] = "tvplus"
                                        };

                                        LaunchBridgeLogger.Log("SealOntv.SetDeepLink tvodParam: " + tvodParam.ToString());
                                        string deepLinkResult = SealOntv.SetDeepLink(JsonHelper.Convert2Json(tvodParam));
                                        LaunchBridgeLogger.Log("deepLinkResult" + deepLinkResult);

                                        if (deepLinkResult == "success")
                                        {
                                                LaunchBridgeLogger.Log("set vconf string memory/applications/setservice_caller");
                                                SealVconf.SetVconfString("memory/applications/setservice_caller", "universal_guide_preview");
                                        }
                                        JsonData svcidParam_TVOD = new JsonData();    //To launch VC
                                        SealAul.LaunchApp("org.tizen.tv-viewer", svcidParam_TVOD);    // IPC: tunes vcore2
                                        

                                }
                                else
                                {
                                        // Other link types tune tv-viewer directly with the
                                        // TCServiceId that GetTCServiceIdForVC stored in json.
                                        JsonData svcidParam = new JsonData();
                                        svcidParam["svcid"] = json["TCServiceId"].ToString();

                                        bool ret = SealAul.LaunchApp("org.tizen.tv-viewer", svcidParam);    // IPC: tunes vcore2
                                        LaunchBridgeLogger.Log("vc tuning ret: " + ret);

                                }

                                return true;
                        }
                        else
                        {

                                // Picks the websocket function from actionType. With any other
                                // actionType value, strFunc stays empty but the query is still
                                // sent and tv-viewer is still launched.
                                if (strActionType == "TUNER_REQUEST")
                                {
                                        strFunc = "setChannel";

                                        param["major"] = major;
                                        param["minor"] = minor;

                                        // A zero major with a program source id switches to the
                                        // TuneHelper module. For example, channel "0" with
                                        // programSourceId "P1" sends module TuneHelper, params
                                        // major 0, minor 0, tuneType "Antenna", and a channel
                                        // object holding major 0, minor 0 and programId "P1".
                                        if ((major == 0) && (strProgramSourceId != null) && (strProgramSourceId.Length > 0))
                                        {
                                                query["module"] = "TuneHelper";
                                                JsonData paramForProgSrc = new JsonData();
                                                paramForProgSrc.SetJsonType(JsonType.Object);

                                                paramForProgSrc.Add("major", major);
                                                paramForProgSrc.Add("minor", minor);
                                                paramForProgSrc.Add("programId", strProgramSourceId);

                                                param["channel"] = paramForProgSrc;
                                                param["tuneType"] = "Antenna";
                                        }
                                }
                                else if (strActionType == "RVU_REQUEST")
                                {
                                        LaunchBridgeLogger.Log("rvu source");
                                        strFunc = "setRVUChannel";

                                        param["chnum"] = strChannelNum;
                                }
                                else if (strActionType == "HTTP_REQUEST")
                                {
                                        LaunchBridgeLogger.Log("Is Ipcontrol");

                                        // The brand path segment comes from the three livetv_*
                                        // source names. Any other source leaves branName null, and
                                        // string concatenation puts nothing in its place.
                                        string branName = null;
                                        if (strSource == "livetv_directv")
                                        {
                                                LaunchBridgeLogger.Log("directv");
                                                branName = "directv";
                                        }
                                        else if (strSource == "livetv_dish")
                                        {
                                                LaunchBridgeLogger.Log("dish");
                                                branName = "dish";
                                        }
                                        else if (strSource == "livetv_twc")
                                        {
                                                LaunchBridgeLogger.Log("twc");
                                                branName = "twc";
                                        }

                                        // The numeric source is read again from mso_config,
                                        // because the earlier int.Parse fails on livetv_* text and
                                        // leaves source at 0 unless this lookup succeeds.
                                        JsonData jsonMSO_config = JsonMapper.ToObject(SealVconf.GetVconfString("db/mw/mso_config"));

                                        if (jsonMSO_config.ContainsKey("config") && jsonMSO_config.GetValue("config").ContainsKey("source"))
                                        {
                                                strSource = jsonMSO_config.GetValue("config").GetValue("source").ToString();
                                                LaunchBridgeLogger.Log("source!!!  :" + strSource);

                                                try
                                                {
                                                        source = int.Parse(strSource);
                                                        LaunchBridgeLogger.Log("TV source, Tune to " + major + "-" + minor + "/source:" + source);
                                                }
                                                catch (Exception exp)
                                                {
                                                        LaunchBridgeLogger.Log("Exception message : " + exp.Message);

                                                        LaunchBridgeLogger.Log("strSource is not INT Type!!");
                                                }
                                        }
                                        // The local URL joins branName and the major channel
                                        // number as path segments. SealTvs.SetSource switches to
                                        // the numeric source before the query goes out.
                                        string fullurl = "http://localhost:4000/api/v1/" + branName + "/tune/" + major;
                                        LaunchBridgeLogger.Fatal("SetSource : " + source);
                                        LaunchBridgeLogger.Fatal("MVPD Full URL : " + fullurl);
                                        SealTvs.SetSource("com.quavilor.tv.UniversalBrowse", source);
                                        strFunc = "setMVPDChannel";
                                        param["churl"] = fullurl;


                                }
                                else if (strActionType == "MBR_REQUEST")
                                {
                                        // The source is passed on as parsed above, with no range
                                        // check against the HDMI values named in the log.
                                        LaunchBridgeLogger.Log("nSliveTVSource : " + source + "==> 13 ~ 16 (HDMI 1~4)");
                                        LaunchBridgeLogger.Log("MBR source, Tune to " + major + "-" + minor + "/source:" + source);
                                        strFunc = "setChannelNumberInfo";
                                        param["major"] = major;
                                        param["minor"] = minor;
                                        param["source"] = source;
                                }

                                query["func"] = strFunc;
                                query["params"] = param;

                                // SendAsync is given a null callback, so the reply is not awaited.
                                // The tv-viewer launch is then requested, with failures only
                                // logged, and true is returned in both cases.
                                WebsocketConnection.SendAsync(query.ToJson(), null);
                                AppControl appControl = new AppControl();
                                appControl.ApplicationId = "org.tizen.tv-viewer";
                                try
                                {
                                        AppControl.SendLaunchRequest(appControl);
                                }
                                catch (Exception exp)
                                {
                                        LaunchBridgeLogger.Log(exp.Message);
                                }

                                return true;
                        }

                        #endregion
                }

                /// <summary>
                /// Needs view from RenderBackgroundView, launchBridgeModel and msgType from
                /// DefineMessageType. RenderButtons runs before the text, and for an unknown
                /// msgType it calls ExitProgram. The 60-second timer ends an unanswered popup
                /// through TimerTick.
                /// </summary>
                private void RenderPopup()
                {
                        popupCtr = new Popup("C_PopupBasic_WhiteBottom");

                        view.Add(popupCtr);
                        popupCtr.Focusable = true;
                        popupCtr.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                        popupCtr.PivotPoint = Tizen.NUI.PivotPoint.Center;
                        popupCtr.Size2D = new Tizen.NUI.Size2D(966, 440);
                        popupCtr.Position = new Position(0, -20, 0);

                        popupCtr.TitleText = launchBridgeModel.titleText;
                        popupCtr.ShowWithAnimation("Basic", 0, 700, 0.5f, 1.0f, "Elastic", 0, 700, 0.98f, 1.00f);

                        RenderButtons();

                        RenderContentText();
                        StartTimer(60 * 1000);
                        // Title, description and first button text are joined with no separator
                        // and spoken once. The other buttons are spoken only when ButtonAddTts
                        // runs after later key events.
                        TtsWrapper.GetInstance().Play(
                                launchBridgeModel.titleText +
                                launchBridgeModel.descText +
                                launchBridgeModel.button1Text

                                , false);

                        FocusManager.Instance.SetCurrentFocusView(popupCtr);
                }

                /// <summary>
                /// Pin security popup view
                /// </summary>
                private void RenderPinPopupView()
                {
                        // Full-size transparent host placed at the top left of the default layer.
                        // ShowAdultLockPinPopup needs it as its parent.
                        PinView = new View();
                        PinView.BackgroundColor = Color.Transparent;
                        PinView.Focusable = true;
                        PinView.PositionUsesPivotPoint = true;
                        PinView.ParentOrigin = ParentOrigin.TopLeft;
                        PinView.PivotPoint = PivotPoint.TopLeft;
                        PinView.Size2D = new Size2D(980, 400);

                        Window.Instance.BackgroundColor = Color.Transparent;
                        Window.Instance.GetDefaultLayer().Add(PinView);
                }

                private void RenderBackgroundView()
                {
                        // Transparent container centred in the window that receives key events
                        // through OnKeyPressed. The previously focused view is kept in
                        // lastFocusWgt before focus moves to this container. RenderPopup and
                        // RenderToastPopup both add their controls to it.
                        view = new View();
                        view.BackgroundColor = Color.Transparent;
                        view.Focusable = true;
                        view.PositionUsesPivotPoint = true;
                        view.ParentOrigin = ParentOrigin.Center;
                        view.PivotPoint = PivotPoint.Center;
                        view.Size2D = new Size2D(980, 400);

                        view.KeyEvent += OnKeyPressed;

                        Window.Instance.BackgroundColor = Color.Transparent;
                        Window.Instance.GetDefaultLayer().Add(view);
                        lastFocusWgt = FocusManager.Instance.GetCurrentFocusView();
                        FocusManager.Instance.SetCurrentFocusView(view);
                }

                private void RenderContentText()
                {
                        // The description is drawn as multi-line centred text inside the popup's
                        // 800 by 180 area.
                        textContent = new TextLabel();
                        textContent.PositionUsesPivotPoint = false;
                        textContent.ParentOrigin = ParentOrigin.TopLeft;
                        textContent.PivotPoint = PivotPoint.TopLeft;
                        textContent.Position = new Position(70, 120, 0);
                        textContent.Size2D = new Size2D(800, 180);
                        textContent.MultiLine = true;
                        textContent.Text = launchBridgeModel.descText;
                        // highContrast is a nullable bool. Until the Tune branch of OnSealReady
                        // has read the setting it is null, which fails the == true test and gives
                        // black text, and enlarge likewise gives the 25-point size.
                        if (highContrast == true)
                        {
                                LaunchBridgeLogger.Log("HighContrast !!!");
                                textContent.TextColor = Color.White;
                        }
                        else {
                                LaunchBridgeLogger.Log("Not HighContrast !!!");
                                textContent.TextColor = Color.Black;
                        }
                        if (enlarge == true)
                        {
                                LaunchBridgeLogger.Log("enlarge !!!");
                                textContent.PointSize = 35.0f;
                        }
                        else
                        {
                                LaunchBridgeLogger.Log("Not enlarge !!!");
                                textContent.PointSize = 25.0f;
                        }
                        textContent.BackgroundColor = Color.Transparent;
                        textContent.VerticalAlignment = VerticalAlignment.Center;
                        textContent.HorizontalAlignment = HorizontalAlignment.Center;

                        popupCtr.Add(textContent);
                }

                private void RenderButtons()
                {
                        // Button count and texts follow msgType, and focus always starts on the
                        // first button. Remote and TvplusTune ignore the model texts and show a
                        // single OK.
                        switch (msgType)
                        {

                                case CommonDefines.MsgBoxType.eMsgBoxTypeAuthenticate:
                                        btnCount = 2;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, launchBridgeModel.button1Text);
                                        popupCtr.SetButtonText(1, launchBridgeModel.button2Text);

                                        popupCtr.FocusedButtonIndex = 0;
                                        break;
                                case CommonDefines.MsgBoxType.eMsgBoxTypeCertificate:
                                        btnCount = 1;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, launchBridgeModel.button1Text);
                                        popupCtr.FocusedButtonIndex = 0;
                                        break;
                                case CommonDefines.MsgBoxType.eMsgBoxTypeGamepad:
                                        btnCount = 3;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, launchBridgeModel.button1Text);
                                        popupCtr.SetButtonText(1, launchBridgeModel.button2Text);
                                        popupCtr.SetButtonText(2, launchBridgeModel.button3Text);

                                        popupCtr.FocusedButtonIndex = 0;
                                        break;
                                case CommonDefines.MsgBoxType.eMsgBoxTypeLogin:
                                        btnCount = 2;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, launchBridgeModel.button1Text);
                                        popupCtr.SetButtonText(1, launchBridgeModel.button2Text);

                                        popupCtr.FocusedButtonIndex = 0;
                                        break;
                                case CommonDefines.MsgBoxType.eMsgBoxTypeTerminate:
                                        btnCount = 2;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, launchBridgeModel.button1Text);
                                        popupCtr.SetButtonText(1, launchBridgeModel.button2Text);


                                        popupCtr.FocusedButtonIndex = 0;
                                        break;
                                case CommonDefines.MsgBoxType.eMsgBoxTypeUpdate:
                                        btnCount = 2;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, launchBridgeModel.button1Text);
                                        popupCtr.SetButtonText(1, launchBridgeModel.button2Text);

                                        popupCtr.FocusedButtonIndex = 0;
                                        break;
                                case CommonDefines.MsgBoxType.eMsgBoxTypeRemote:
                                        btnCount = 1;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, TextResources.TextResources.Resources.SID_OK);
                                        popupCtr.FocusedButtonIndex = 0;
                                        break;

                                case CommonDefines.MsgBoxType.eMsgBoxTypeTvplusTune:
                                        btnCount = 1;
                                        popupCtr.ButtonCount = btnCount;

                                        popupCtr.SetButtonText(0, TextResources.TextResources.Resources.SID_OK);
                                        popupCtr.FocusedButtonIndex = 0;
                                        break;

                                // msgType is still eMsgBoxTypeNone, or another unlisted type, when
                                // popupDetail matched none of the strings in DefineMessageType, so
                                // no dialog is drawn and the program exits.
                                default:
                                        LaunchBridgeLogger.Log("There is not such msgType: " + msgType.ToString());
                                        ExitProgram();
                                        break;
                        }
                }

                /// <summary>
                /// Maps the popupDetail text to a message-box type. "EXIT_POPUP" exits, and
                /// "TOAST_POPUP" shows the toast after clearing isNeedPopup. Any other text leaves
                /// msgType unchanged, which at the start is eMsgBoxTypeNone, so a later
                /// RenderButtons exits.
                /// </summary>
                private void DefineMessageType()
                {
                        LaunchBridgeLogger.Log("launchBridgeModel.popupDetail = " + launchBridgeModel.popupDetail.ToString());
                        switch (launchBridgeModel.popupDetail)
                        {
                                case "AUTHENTICATE":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeAuthenticate;
                                        break;
                                case "CERTIFICATE":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeCertificate;
                                        break;
                                case "UPDATE":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeUpdate;
                                        break;
                                case "LOGIN":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeLogin;
                                        break;
                                case "TERMINATE":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeTerminate;
                                        break;
                                case "GAMEPAD":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeGamepad;
                                        break;
                                case "EXIT_POPUP":
                                        ExitProgram();
                                        break;
                                case "TOAST_POPUP":
                                        isNeedPopup = false;
                                        RenderToastPopup();
                                        break;
                                case "MBRREMOTE":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeRemote;
                                        break;
                                case "TVPLUS_ERROR":
                                        msgType = CommonDefines.MsgBoxType.eMsgBoxTypeTvplusTune;
                                        break;
                                default:
                                        break;
                        }
                }

                /// <summary>
                /// Creates its own background view, adds a toast with empty text for 3 * 1000 ms,
                /// and then calls ExitProgram.
                /// </summary>
                private void RenderToastPopup()
                {
                        string popupText = string.Empty;

                        RenderBackgroundView();
                        toastPopup = new ToastPopup("C_PopupToast_White");


                        toastPopup.ParentOrigin = ParentOrigin.TopLeft;
                        toastPopup.PivotPoint = PivotPoint.TopLeft;
                        toastPopup.Text = popupText;
                        toastPopup.Size2D = new Size2D(500, 100);
                        toastPopup.Position = new Position(250, 150, 0);

                        toastPopup.RaiseToTop();
                        view.Add(toastPopup);
                        toastPopup.Show(3 * 1000, true);

                        ExitProgram();
                }

                /// <summary>
                /// Acts only on key-down. Back reports "RETURN" over the websocket and exits.
                /// Return reports the focused button as a 1-based number, for example focus index 1
                /// on a LOGIN popup sends button 2. It then hides the view, and only the GAMEPAD
                /// popup exits at that point. The handler returns false in every case, so it does
                /// not consume the event.
                /// </summary>
                private bool OnKeyPressed(object source, View.KeyEventArgs e)
                {
                        LaunchBridgeLogger.Log("keypress : " + e.Key.KeyPressedName.ToString());
                        LaunchBridgeLogger.Log("Key State : " + e.Key.State.ToString());

                        if (e.Key.State == Key.StateType.Down)
                        {
                                if (e.Key.KeyPressedName.Equals("XF86Back"))
                                {
                                        LaunchBridgeLogger.Log("back key pressed");
                                        string query = "{\"module\": \"LaunchHelper\",\"popup\": \"RETURN\"}";
                                        WebsocketConnection.SendAsync(query, null);
                                        ExitProgram();
                                }
                                else if (e.Key.KeyPressedName.Equals("Return"))
                                {
                                        LaunchBridgeLogger.Log("Return !!!!!!!");
                                        // FocusedButtonIndex is zero-based, and the number sent
                                        // over the websocket is one-based.
                                        int button_i = popupCtr.FocusedButtonIndex + 1;
                                        LaunchBridgeLogger.Log("button index = " + button_i.ToString());
                                        var query = "{\"module\": \"LaunchHelper"
                                                                        + "\",\"popup\": \"" + launchBridgeModel.popupDetail
                                                                        + "\",\"button\":" + button_i + "}";
                                        LaunchBridgeLogger.Log(query);
                                        WebsocketConnection.SendAsync(query, null);
                                        HideView();
                                        if (launchBridgeModel.popupDetail == "GAMEPAD")
                                        {
                                                ExitProgram();
                                        }
                                        return false;
                                }
                        }
                        // Runs for every other key event, including key-up events, and speaks the
                        // button that is focused when this handler runs.
                        ButtonAddTts();
                        return false;
                }

                /// <summary>
                /// Indexes 0 to 2 map to button1Text to button3Text. Any other index speaks
                /// nothing.
                /// </summary>
                private void ButtonAddTts()
                {
                        LaunchBridgeLogger.Log("");
                        if (popupCtr.FocusedButtonIndex == 0)
                        {
                                TtsWrapper.GetInstance().Play(launchBridgeModel.button1Text, false);
                        }
                        else if (popupCtr.FocusedButtonIndex == 1)
                        {
                                TtsWrapper.GetInstance().Play(launchBridgeModel.button2Text, false);
                        }
                        else if (popupCtr.FocusedButtonIndex == 2)
                        {
                                TtsWrapper.GetInstance().Play(launchBridgeModel.button3Text, false);
                        }
                }

                /// <summary>
                /// Static, so timer callbacks and instance methods can all call it. It releases
                /// TTS, then calls Exit on the static safLaunchBridgeProgram instance and kills the
                /// current process. When that field is null, only the TTS release happens and
                /// execution continues in the caller.
                /// </summary>
                private static void ExitProgram()
                {
                        LaunchBridgeLogger.Log("ExitProgram");
                        TtsWrapper.GetInstance().Deinitialize();
                        if (safLaunchBridgeProgram != null)
                        {
                                safLaunchBridgeProgram.Exit();
                                System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                }

                /// <summary>
                /// Stops the popup timeout first, so TimerTick cannot fire on disposed views. The
                /// text label is disposed only while popupCtr is still a valid handle. The key
                /// handler is then detached from view before view is disposed, which requires view
                /// to have been created.
                /// </summary>
                public void HideView()
                {
                        LaunchBridgeLogger.Log("");
                        StopTimer();
                        if (popupCtr)
                        {
                                if (textContent)
                                {
                                        disposeView(textContent);
                                }
                                
                        }

                        view.KeyEvent -= OnKeyPressed;
                        disposeView(popupCtr);
                        disposeView(view);
                }

                /// <summary>
                /// Detaches the view from its parent when it has one, then hides and disposes it.
                /// The if uses the implicit bool conversion of the NUI handle, so an invalid or
                /// null view is only logged.
                /// </summary>
                private void disposeView(View view)
                {
                        if (view)
                        {
                                var container = view.GetParent();
                                if (container == null)
                                {
                                }
                                else
                                {
                                        container.Remove(view);
                                }
                                view.Hide();
                                view.Dispose();
                                view = null;
                        }
                        else
                        {
                                LaunchBridgeLogger.Log("");
                        }
                }

                /// <summary>
                /// These lifecycle overrides only forward to SAFUIApplication.
                /// </summary>
                protected override void OnPause()
                {
                        base.OnPause();
                }

                protected override void OnResume()
                {
                        base.OnResume();
                }

                protected override void OnTerminate()
                {
                        base.OnTerminate();
                }

                protected override void OnLowMemory(LowMemoryEventArgs e)
                {
                        base.OnLowMemory(e);
                }

                protected override void OnLocaleChanged(LocaleChangedEventArgs e)
                {
                        base.OnLocaleChanged(e);
                }


                /// <summary>
                /// Logs and returns an empty string without looking at InValue.
                /// </summary>
                private static string SetSealInitCallback(JsonData InValue)
                {
                        LaunchBridgeLogger.Log("SetSealInitCallback IN");
                        return "";
                }

                /// <summary>
                /// Stops any running exit timer first, so at most one exists. TimerTickForExit then
                /// ends the program once the delay passes.
                /// </summary>
                private void StartTimerForExit(uint millisecond = 60 * 1000)
                {
                        StopTimerForExit();

                        LaunchBridgeLogger.Log("CreateTimer! ");
                        timerForExit = new Timer(millisecond);
                        timerForExit.Tick += TimerTickForExit;
                        timerForExit.Start();
                }

                private void StopTimerForExit()
                {

                        if (timerForExit != null)
                        {
                                timerForExit.Stop();
                                timerForExit.Tick -= TimerTickForExit;
                                timerForExit.Dispose();
                                timerForExit = null;
                        }
                }

                /// <summary>
                /// Returning false tells the NUI timer not to repeat. In practice ExitProgram
                /// normally ends the process before that matters.
                /// </summary>
                private bool TimerTickForExit(object source, EventArgs e)
                {
                        LaunchBridgeLogger.Log("");
                        ExitProgram();
                        return false;
                }

                /// <summary>
                /// Popup timeout, kept separate from timerForExit so HideView can cancel it without
                /// touching a pending launch exit.
                /// </summary>
                private void StartTimer(uint millisecond = 60 * 1000)
                {
                        StopTimer();

                        LaunchBridgeLogger.Log("CreateTimer! ");
                        timer = new Timer(millisecond);
                        timer.Tick += TimerTick;
                        timer.Start();
                }

                private void StopTimer()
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
                /// Hides the unanswered popup, reports "TIMEOUT" over the websocket, and exits.
                /// </summary>
                private bool TimerTick(object source, EventArgs e)
                {
                        LaunchBridgeLogger.Log("");
                        HideView();
                        var query = "{\"module\": \"LaunchHelper"
                                                        + "\",\"popup\": \"TIMEOUT\"}";
                        WebsocketConnection.SendAsync(query, null);
                        ExitProgram();
                        return false;
                }

                /// <summary>
                /// Window size read once, when the class's static fields are initialised.
                /// </summary>
                private static int LANDCONTAINER_W = Window.Instance.Size.Width;
                private static int LANDCONTAINER_H = Window.Instance.Size.Height;

                /// <summary>
                /// Shared by OnAppControlReceived, OnSealReady and the render and key methods. It
                /// is null until the first request, or until OnSealReady builds an error model.
                /// </summary>
                public static LaunchBridgeModel launchBridgeModel = null;

                #region Variable initializer
                /// <summary>
                /// Popup timeout started by RenderPopup. timerForExit below is the post-launch exit
                /// delay.
                /// </summary>
                Timer timer;
                Timer timerForExit;
                ToastPopup toastPopup;
                View view = null;
                View PinView = null;// pin security popup
                Popup popupCtr = null;
                TextLabel textContent = null;

                View lastFocusWgt = null;



                int btnCount = 0;
                /// <summary>
                /// Starts true and is set again on each popup request. DefineMessageType clears it
                /// for toasts, so the render checks skip the regular popup.
                /// </summary>
                bool isNeedPopup = true;
                /// <summary>
                /// Holds the whole PayLoad JSON from the latest launch request. OnSealReady's Tune
                /// branch looks for "values" in it.
                /// </summary>
                JsonData tuneData = new JsonData();
                /// <summary>
                /// Stays eMsgBoxTypeNone until DefineMessageType recognises a popupDetail.
                /// RenderButtons exits on that value.
                /// </summary>
                CommonDefines.MsgBoxType msgType = CommonDefines.MsgBoxType.eMsgBoxTypeNone;

                bool? highContrast = null;
                bool? enlarge = null;
                bool isSealReady = false;
                bool isPinPopup = false;
                bool isTVPlus = false;
                bool isTVPlusV2 = false;
                /// <summary>
                /// Default Tune means that a Seal ready event with no launch request pending takes
                /// the Tune branch, which is also how deferred plain popups get drawn.
                /// </summary>
                CommonDefines.ActionType eActionType = CommonDefines.ActionType.eActionTypeTune;
                string contentID = "";
                string appIDForDeeplink = "";
                string LastFocusInfo = "";
                #endregion
                /// <summary>
                /// Creates the application and runs it. The websocket library is loaded on a
                /// thread-pool task at the same time as Run starts, and nothing waits for that
                /// task. Run returns only when the application main loop ends, after which the
                /// instance is disposed.
                /// </summary>
                private static void Main(string[] args)
                {
                        LaunchBridgeLogger.Log("main function !!!");

                        Program myProgram = new Program();
                        var task = Task.Factory.StartNew(() =>
                        {
                                LaunchBridgeLogger.Log("Performance Test : LoadWebsocketSO IN");
                                WebsocketConnection.LoadWebsocketSO("com.quavilor.tv.UniversalBrowser");
                                LaunchBridgeLogger.Log("Performance Test : LoadWebsocketSO OUT");
                        });

                        if (myProgram != null)
                        {
                                LaunchBridgeLogger.Log("myProgram runing");
                                myProgram.Run(args);
                                myProgram.Dispose();
                        }
                }
                /// <summary>
                /// ExitProgram calls Exit on this static instance, which is separate from the
                /// instance Main creates and runs.
                /// </summary>
                public static Program safLaunchBridgeProgram = new Program();

        }
}

/*
 * Requests ads for one category and placement through SealAdAgent and reports ad actions back for
 * them. RequestAD builds a JSON request, and the reply arrives in RequestADCallback. That callback
 * keeps the returned ad list, reads video details from the first ad, and raises ADEvent with
 * success or failure. ImpressionAD, HoverAD and ClickAD each send a report for one ad through
 * ExcuteAD. CloseAD reports every stored ad and then drops the list, so later CloseAD calls do
 * nothing until a new reply arrives.
 */
using System;
using Tizen.TV.Service.Seal;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using LitJson;

namespace Tizen.TV.Service.SAF
{
    // 广告信息封装类
    public class ADWrapper
    {
        public delegate void ADDelegate(ADEventType type, JsonData data);
        public enum ADEventType
        {
            NONE = 0,
            RequestADSuccess,
            RequestADFail,
            MAX
        }

        /// <summary>
        /// Starts as a delegate to the empty _onADEvent, so raising it with no listener added does
        /// nothing. Callers add or replace handlers here.
        /// </summary>
        public ADDelegate ADEvent = null;

        /// <summary>
        /// Holds the ad_list array from the last successful reply; CloseAD sets it back to null.
        /// </summary>
        private JsonData ADList = null;

        private string name = null;
        private string ID = null;

        private Boolean isContainVideo = false;
        private string videoUrl = null;
        private string videoImageUrl = null;
        

        public ADWrapper(string name, string id)
        {
            ADEvent = new ADDelegate(_onADEvent);

            this.name = name;
            this.ID = id;
        }

        public void _onADEvent(ADEventType type, JsonData data)
        {
        }

        public void RequestAD()
        {
            SAFLogger.Log("");
            JsonData requestParam = new JsonData();
            requestParam["param_exec_type"] = 0;
            requestParam["param_reqs_cat"] = name;
            // Only the exact name "Apps" picks the apps package id; any other name, including
            // null, uses the other package id.
            if (name == "Apps")
            {
                requestParam["param_reqs_appid"] = SAFBannerCommonDefines.AppsPackageName;
            }
            else
            {
                requestParam["param_reqs_appid"] = SAFBannerCommonDefines.UGPackageName;
            }
            requestParam["param_reqs_pid"] = ID;

            SealAdAgent.AdExecute(requestParam.ToString(), RequestADCallback);
        }

        public void RefreshAD()
        {
            SAFLogger.Log("");
            RequestAD();
        }

        private void RequestADCallback(Int32 type, JsonData obj) {
            SAFLogger.Log("type = " + type + ", obj = " + obj);
            // A non-success type or a null body both raise RequestADFail with the raw reply, which
            // may itself be null.
            if (type != SealAdAgent.ADAG_REQUEST_SUCESS || obj == null) {
                ADEvent(ADEventType.RequestADFail, obj);
                return;
            }
            // A null or empty ad_list also fails, leaving ADList and the video state from the
            // previous reply unchanged.
            if (obj["ad_list"] != null && obj["ad_list"].Count>0) {
                ADList = obj["ad_list"];
                // Video details are parsed before the event fires, so handlers can call
                // IsContainVideo and GetVideoUrl for this reply.
                ParseVideoInfo();
                ADEvent(ADEventType.RequestADSuccess, ADList);
            } else {
                ADEvent(ADEventType.RequestADFail, obj);
            }
        }


        private void ParseVideoInfo()
        {
            SAFLogger.Log("");
            if (ADList != null)
            {
                // Video state is reset for each reply, so only the current first ad decides it.
                isContainVideo = false;
                videoUrl = null;
                videoImageUrl = null;
                // Only the first ad is inspected; a videoinfo without videourl leaves the reply
                // treated as having no video.
                if (ADList[0].ContainsKey("videoinfo") == true)
                {
                    if(ADList[0]["videoinfo"].ContainsKey("videourl") == true)
                    {
                        SAFLogger.Log("videourl = " + ADList[0]["videoinfo"]["videourl"]);

                        isContainVideo = true;
                        videoUrl = ADList[0]["videoinfo"]["videourl"].ToString();
                        videoImageUrl = ADList[0]["imageinfo"]["imageurl"].ToString();
                    }                    
                }
            }
        }

        public Boolean IsContainVideo()
        {
            return isContainVideo;
        }

        public string GetVideoUrl()
        {
            return videoUrl;
        }

        public string GetVideoImageUrl()
        {
            return videoImageUrl;
        }

        /// <summary>
        /// Impression, hover and click reports differ only in exec type: 2, 3 and 1.
        /// </summary>
        public void ImpressionAD(string adid, string cid="")
        {
            SAFLogger.Log("");
            ExcuteAD(2, adid, cid);
        }

        public void HoverAD(string adid, string cid="")
        {
            SAFLogger.Log("");
            ExcuteAD(3, adid, cid);
        }

        public void ClickAD(string adid, string cid="")
        {
            SAFLogger.Log("");
            ExcuteAD(1, adid, cid);
        }

        public void CloseAD()
        {
            SAFLogger.Log("");
            if (ADList == null)
            {
                SAFLogger.Log("ADList is null");
                return;
            }
            // Each stored ad gets a type 4 report; ads without an adid are dropped inside
            // ExcuteAD.
            foreach (JsonData ad in ADList)
            {
                string adid = ad["adid"] != null ? ad["adid"].ToString() : "";
                string cid = ad["cid"] != null ? ad["cid"].ToString() : "";
                ExcuteAD(4, adid, cid);
            }
            ADList = null;
        }

        private void ExcuteAD(int type, string adid, string cid = "")
        {
            SAFLogger.Log("type = " + type + ", adid = "+ adid + ", cid = " + cid);
            // Reports without an ad id stop here, before any JSON is built.
            if (null == adid || adid.Length <= 0)
            {
                SAFLogger.Log("adid is empty!!!");
                return;
            }

            JsonData reportParam = new JsonData();
            reportParam["param_exec_type"] = type;
            reportParam["param_reqs_adid"] = adid;
            // The cid string is sent as an integer: "17" becomes 17, and a null or empty cid
            // becomes 0.
            reportParam["param_click_id"] = (cid != null && cid.Length > 0) ? int.Parse(cid) : 0;

            SAFLogger.Log("ExcuteAD param = " + reportParam );

            // Exceptions from the agent call are logged and not passed on to the caller.
            try {
                SealAdAgent.AdExecute(reportParam.ToString(), ReportADCallback);
            }catch ( Exception e) {
                SAFLogger.Log("ExcuteAD error : "+e.Message);
            }
        }

        private void ReportADCallback(Int32 type, JsonData obj)
        {
            SAFLogger.Log(" type = " + type);
        }
    }
}

/*
 * Registers notification services that installed Tizen applications declare. An application names
 * a JSON file under a fixed metadata key; RegisterService resolves that path against the app's
 * shared resource directory and ParseServiceInfo reads it into a ServiceInfo. The result is stored
 * through ServiceManager. Services are registered either for one app on request or for every
 * installed app once the default disclaimer setting allows it. VerifyService goes the other way
 * and removes stored service ids whose application can no longer be found.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tizen.Applications;
using LitJson;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    class ServiceController
    {
        public static void AddServiceToDB(ServiceInfo service)
        {
            ServiceManager.AddService(service);
        }

        /// <summary>
        /// The id is removed from ServiceDB only when IsExistService reports no remaining entry for
        /// it after the ServiceManager deletion.
        /// </summary>
        public static void DeleteServiceFromDB(string serviceId)
        {
            ServiceManager.DeleteService(serviceId);
            if (!ServiceDB.Instance.IsExistService(serviceId))
            {
                ServiceDB.Instance.DeleteServiceId(serviceId);
                ComUtil.LOGI("delete service id:" + serviceId);
            }
        }

        /// <summary>
        /// Checks each stored service id against the installed applications and deletes the ones
        /// whose app lookup returns null or throws.
        /// </summary>
        public static void VerifyService()
        {

            IList<string> serviceIdList = ServiceDB.Instance.GetServiceIdList();
            if (serviceIdList == null || serviceIdList.Count == 0)
            {
                return;
            }

            foreach (string id in serviceIdList)
            {
                bool isDelete = false;
                ComUtil.LOGI("service id: " + id);
                

                try
                {
                    ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(id);
                    if (appInfo == null)
                    {
                        isDelete = true;
                    }
                }
                catch (Exception e)
                {
                    // A lookup that throws removes the id, except for the id returned by
                    // SmartThingsNotification.GetServiceId(), which is kept even though no
                    // installed application matches it.
                    if(id != SmartThingsNotification.GetServiceId())
                    {
                        ComUtil.LOGE(e.Message);
                        isDelete = true;
                    }
                }

                if (isDelete)
                {
                    DeleteServiceFromDB(id);
                }
            }

            serviceIdList.Clear();
            serviceIdList = null;
        }

        /// <summary>
        /// Metadata key whose value is the path of the JSON file describing the app's service.
        /// </summary>
        static readonly string REGISTER_NOTI_SERVICE = "http://quavilor.com/tv/metadata/register_noti_service";

        /// <summary>
        /// Apps without the metadata key, or not reported as installed by AppManagerExtension, are
        /// skipped. Only ArgumentException is caught here.
        /// </summary>
        private static void RegisterService(ApplicationInfo appInfo)
        {
            try
            {
                string value;
                if (appInfo.Metadata != null && appInfo.Metadata.TryGetValue(REGISTER_NOTI_SERVICE, out value))
                {
                    if (Tizen.TV.Application.AppManagerExtension.IsApplicationInstalled(appInfo.ApplicationId) == false)
                    {
                        return;
                    }

                    ComUtil.LOGI("appid: " + appInfo.PackageId + ", out value:" + value);
                    // A relative value is made absolute by plain concatenation with no separator
                    // added. For example, "noti.json" becomes SharedResourcePath followed directly
                    // by "noti.json".
                    if (!value.Contains(appInfo.SharedResourcePath))
                    {
                        value = appInfo.SharedResourcePath + value;
                        ComUtil.LOGI("modified value: " + value);
                    }

                    ServiceInfo service = ParseServiceInfo(value);
                    if (service != null)
                    {
                        AddServiceToDB(service);
                    }
                }
            }
            catch (ArgumentException ae)
            {
                ComUtil.LOGE(ae.Message);
            }
        }

        /// <summary>
        /// The ApplicationInfo built from the app id is disposed as soon as registration returns.
        /// </summary>
        public static void RegisterServiceByWas(string appid)
        {
            using (ApplicationInfo appInfo = new ApplicationInfo(appid))
            {
                ComUtil.LOGI("appid:" + appid);
                RegisterService(appInfo);
            }
        }

        public static void RegisterServiceByDisclaimerAgree()
        {

            int defaultDisclaimerAgree;
            // Registration is skipped only when the setting is read successfully (return 0) and
            // its value is 0. If reading the setting fails, registration goes ahead.
            if (Tizen.TV.System.Information.SystemSettings.GetValueInt(Tizen.TV.System.Information.SystemSettingsKey.System_DefaultDisclaimerAgree, out defaultDisclaimerAgree) == 0)
            {
                if (defaultDisclaimerAgree == 0)
                {
                    ComUtil.LOGE("DefaultDisclaimerAgree " + defaultDisclaimerAgree);
                    return;
                }
            }

            // The async query is started on a thread-pool thread, and Result blocks the caller
            // until the full application list is available.
            var ret = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync());
            IEnumerable<ApplicationInfo> appList = ret.Result;
            foreach (ApplicationInfo appInfo in appList)
            {
                RegisterService(appInfo);
            }

            ComUtil.LOGI("done");
        }

        /// <summary>
        /// Returns null when the file is missing, unreadable, empty or not valid JSON. Otherwise it
        /// returns a ServiceInfo in which any missing key keeps its default, so "{}" still yields a
        /// non-null object.
        /// </summary>
        private static ServiceInfo ParseServiceInfo(string path)
        {
            if (!File.Exists(path))
            {
                ComUtil.LOGE(path + " not exist");
                return null;
            }

            string metadata = string.Empty;
            try
            {
                metadata = File.ReadAllText(path);
            }
            catch (ArgumentException ae)
            {
                ComUtil.LOGE(ae.Message);
                return null;
            }
            catch (IOException ioe)
            {
                ComUtil.LOGE(ioe.Message);
                return null;
            }
            catch(UnauthorizedAccessException uae)
            {
                ComUtil.LOGE(uae.Message);
                return null;
            }
            catch (NotSupportedException nse)
            {
                ComUtil.LOGE(nse.Message);
                return null;
            }
            catch (System.Security.SecurityException se)
            {
                ComUtil.LOGE(se.Message);
                return null;
            }

            if (string.IsNullOrEmpty(metadata))
            {
                ComUtil.LOGE("service info is null");
                return null;
            }

            JsonData jsonData;
            try
            {
                jsonData = JsonMapper.ToObject(metadata);
            }
            catch (JsonException je)
            {
                ComUtil.LOGE(je.Message);
                return null;
            }

            ServiceInfo service = new ServiceInfo();
            JsonData value;
            if (GetValueFromJsonData(jsonData, "service_id", out value))
            {
                service.service_id = value.ToString();
                ComUtil.LOGI("service_id:" + value.ToString());
            }
            if (GetValueFromJsonData(jsonData, "service_name", out value))
            {
                service.service_name = value.ToString();
                ComUtil.LOGI("service_name:" + value.ToString());
            }
            if (GetValueFromJsonData(jsonData, "service_name_sid", out value))
            {
                service.service_name_sid = value.ToString();
                ComUtil.LOGI("service_name_sid:" + value.ToString());
            }
            if (GetValueFromJsonData(jsonData, "service_icon", out value))
            {
                service.service_icon = value.ToString();
                ComUtil.LOGI("service_icon:" + value.ToString());
            }
            if (GetValueFromJsonData(jsonData, "service_default_option", out value))
            {
                // The two option fields are converted from their text form through
                // ServiceManager.StringToBoolean; the other fields keep their text form.
                service.service_default_option = ServiceManager.StringToBoolean(value.ToString());
                ComUtil.LOGI(string.Format("service_default_option:{0}", service.service_default_option));
            }
            if (GetValueFromJsonData(jsonData, "service_show_popup", out value))
            {
                service.service_show_popup = ServiceManager.StringToBoolean(value.ToString());
                ComUtil.LOGI(string.Format("service_show_popup:{0}", service.service_show_popup));
            }
            if (GetValueFromJsonData(jsonData, "service_popup_name", out value))
            {
                service.service_popup_name = value.ToString();
                ComUtil.LOGI("service_popup_name:" + value.ToString());
            }
            return service;
        }

        /// <summary>
        /// Returns true with the field's value when the key is present. Otherwise it logs, sets
        /// value to null and returns false; a JsonException raised during the lookup ends the same
        /// way.
        /// </summary>
        static bool GetValueFromJsonData(JsonData jsData, string fieldName, out JsonData value)
        {
            try
            {
                if (jsData.ContainsKey(fieldName))
                {
                    value = jsData.GetValue(fieldName);
                    return true;
                }
                else
                {
                    ComUtil.LOGE("field name is null:" + fieldName);
                }
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
            }

            value = null;
            return false;
        }

    }

}

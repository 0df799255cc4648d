/*
 * Wraps ServiceDB with the rules for adding, updating and removing services, keeping the
 * service_list id table and the service_info detail table in step. It also converts flag text to
 * and from bool. Every method is static and goes through ServiceDB.Instance.
 */
using System;
using System.Collections.Generic;
using Tizen;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    class ServiceManager
    {
        /// <summary>
        /// Returns false when the id is already listed; otherwise inserts it and returns true.
        /// </summary>
        public static bool AddServiceId(string serviceId)
        {
            if (!ServiceDB.Instance.IsExistServiceId(serviceId))
            {
                ServiceDB.Instance.InsertServiceId(serviceId);
                ComUtil.LOGI("add " + serviceId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes sure the id is in service_list, then either inserts or updates the full
        /// service_info row.
        /// </summary>
        public static void AddService(ServiceInfo service)
        {
            if (!ServiceDB.Instance.IsExistServiceId(service.service_id))
            {
                ServiceDB.Instance.InsertServiceId(service.service_id);
                ComUtil.LOGI("add " + service.service_id);
            }
            else
            {
                ComUtil.LOGI(service.service_id + " already exists");
            }

            if (!ServiceDB.Instance.IsExistService(service.service_id))
            {
                // A new service starts with on/off equal to its default option; this also changes
                // the caller's object.
                service.service_onoff_option = service.service_default_option;
                ServiceDB.Instance.InsertService(service);
                ComUtil.LOGI("add " + service.service_id);
            }
            else
            {
                // For a known service the stored on/off value is kept and every other field is
                // overwritten from the incoming object; if the stored value cannot be read,
                // GetOnOffOption gives false.
                service.service_onoff_option = GetOnOffOption(service.service_id);
                UpdateService(service);
                ComUtil.LOGI(service.service_id + " already exists. service has been updated");
            }
        }

        public static void DeleteService(string serviceId)
        {
            // Only ids present in service_info are deleted; an id found only in service_list stays
            // there.
            if (ServiceDB.Instance.IsExistService(serviceId))
            {
                ComUtil.LOGI("delete service id:" + serviceId);
                ServiceDB.Instance.DeleteService(serviceId);
                ServiceDB.Instance.DeleteServiceId(serviceId);
            }
        }

        public static void UpdateService(ServiceInfo service)
        {
            ServiceDB.Instance.UpdateService(service);
            ComUtil.LOGI("update " + service.service_id);
        }

        public static void UpdateItem(string serviceId, string key, string newValue)
        {
            ServiceDB.Instance.UpdateItem(serviceId, key, newValue);
            ComUtil.LOGI("update " + serviceId);
        }

        public static bool GetOnOffOption(string serviceId)
        {
            string option = ServiceDB.Instance.GetItem(serviceId, "service_onoff_option");
            // A missing row, an unknown id or a caught database error all yield null here, which
            // counts as off.
            if (string.IsNullOrEmpty(option))
            {
                return false;
            }
            else
            {
                ComUtil.LOGI("option:" + option);
                return StringToBoolean(option);
            }
        }

        public static ServiceInfo GetService(string serviceId)
        {
            ComUtil.LOGI(serviceId ?? "");
            ServiceInfo service = ServiceDB.Instance.GetService(serviceId);
            if (service == null)
            {
                ComUtil.LOGE("not found");
            }
            return service;
        }

        public static List<ServiceInfo> GetServicesList()
        {
            return ServiceDB.Instance.GetServices();
        }

        public static bool IsExistService(string serviceId)
        {
            return ServiceDB.Instance.IsExistService(serviceId);
        }

        public static bool StringToBoolean(string option)
        {
            // Accepts any text starting with "Tr" or "tr", so "True", "true" and "Tree" give true,
            // while "TRUE", "1" and null give false.
            return option != null && (option.StartsWith("Tr") || option.StartsWith("tr"));
        }


        public static string BooleanToString(bool option)
        {
            // Writes lowercase "true" or "false", unlike bool.ToString; both forms read back
            // correctly through StringToBoolean.
            return option == true ? "true" : "false";
        }

        public static string StringToStringBoolean(string value)
        {
             // Normalizes only the exact spellings True/true and False/false to lowercase; any
             // other text, such as "TRUE" or "1", is returned unchanged.
             if (value.Equals("True") || value.Equals("true"))
             {
                 return "true"; 
             }
             else if (value.Equals("False") || value.Equals("false"))
             {
               return "false";
             }
             else
             {
               return value;
             }
        }

        public static string GetItem(string serviceId, string key)
        {
            string value = ServiceDB.Instance.GetItem(serviceId, key);
            ComUtil.LOGI("get " + serviceId + ". key:" + key + ", value:" + value);
            return value;
        }
    }
}

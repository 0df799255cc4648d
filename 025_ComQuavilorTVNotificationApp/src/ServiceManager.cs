/*
 * Wraps ServiceDB calls in static operations that do not pass exceptions on: each catches any
 * exception, logs it, and returns false, null or an empty list instead. AddService keeps
 * service_list and service_info in step and decides the on/off flag. The two string converters
 * define how flags are read from and written as text.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    class ServiceManager
    {
        /// <summary>
        /// Registers a service in two steps and returns true once both have run. A new service
        /// starts with on/off equal to its default option. For a service already present, the
        /// stored on/off value replaces the incoming one before the other fields are overwritten,
        /// so a stored "False" stays false even when the default is true. The passed object is
        /// changed in both cases.
        /// </summary>
        public static Boolean AddService(ServiceInfo service)
        {
            try
            {
                //First, add new service id
                if (!ServiceDB.Instance.IsExistServiceId(service.service_id))
                {
                    ServiceDB.Instance.InsertServiceId(service.service_id);
                    NotiLogger.Info("add " + service.service_id);
                }
                else
                {
                    NotiLogger.Info(service.service_id + " aleady exists");
                }

                //Second, add service info if it doesn't exit or update if it exits already
                if (!ServiceDB.Instance.IsExistService(service.service_id))
                {
                    service.service_onoff_option = service.service_default_option;
                    ServiceDB.Instance.InsertService(service);
                    NotiLogger.Info("add " + service.service_id);
                }
                else
                {
                    service.service_onoff_option = GetOnOffOption(service.service_id);
                    UpdateService(service);
                    NotiLogger.Info(service.service_id + " aleady exists. service has been updated");
                }
                return true;
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed to add service:{0}", e));
            }
            return false;
        }

        /// <summary>
        /// Deletes from both tables only when a service_info row exists, so an id found only in
        /// service_list is left in place. Returns true also when nothing was deleted.
        /// </summary>
        public static Boolean DeleteService(string serviceid)
        {
            try
            {
                if (ServiceDB.Instance.IsExistService(serviceid))
                {
                    NotiLogger.Info("delete service id:" + serviceid);
                    ServiceDB.Instance.DeleteService(serviceid);
                    ServiceDB.Instance.DeleteServiceId(serviceid);
                }
                return true;
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed to delete service id:{0}", e));
            }
            return false;
        }

        public static Boolean UpdateService(ServiceInfo service)
        {
            try
            {
                ServiceDB.Instance.UpdateService(service);
                NotiLogger.Info("update " + service.service_id);
                return true;
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed update value:{0}", e));
            }
            return false;
        }

        public static Boolean UpdateItem(string serviceid, string key, string newValue)
        {
            try
            {
                ServiceDB.Instance.UpdateItem(serviceid, key, newValue);
                NotiLogger.Info("update " + serviceid);
                return true;
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed update value:{0}", e));
            }
            return false;
        }

        /// <summary>
        /// Reads the stored flag text; a missing row, empty text or any error gives false.
        /// </summary>
        public static Boolean GetOnOffOption(string serviceid)
        {
            try
            {
                string option = ServiceDB.Instance.GetItem(serviceid, "service_onoff_option");
                if (!string.IsNullOrEmpty(option))
                {
                    NotiLogger.Info("option:" + option);
                    return StringToBoolean(option);
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed to get on/off option:{0}", e));
            }
            return false;
        }

        /// <summary>
        /// Returns null both when no row exists and when the query fails; only the log tells the
        /// two apart.
        /// </summary>
        public static ServiceInfo GetService(string serviceid)
        {
            try
            {
                NotiLogger.Info(serviceid ?? "");
                ServiceInfo service = ServiceDB.Instance.GetService(serviceid);
                if (service == null)
                {
                    NotiLogger.Error("Not found");
                }
                return service;
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed to get service info:{0}", e));
            }
            return null;
        }

        /// <summary>
        /// An error gives an empty list rather than null, so callers can iterate without checking.
        /// </summary>
        public static List<ServiceInfo> GetServicesList()
        {
            try
            {
                return ServiceDB.Instance.GetServices();
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed to get service info:{0}", e));
            }
            return new List<ServiceInfo>();
        }

        public static bool IsExistService(string serviceid)
        {
            try
            {
                return ServiceDB.Instance.IsExistService(serviceid);
            }
            catch (Exception e)
            {
                NotiLogger.Error(string.Format("Failed to get service info:{0}", e));
            }
            return false;
        }

        /// <summary>
        /// Checks only the first two letters and their case: "True" and "true" give true, while
        /// "TRUE", "False", "" and null give false.
        /// </summary>
        public static bool StringToBoolean(string option)
        {
            return (option?.StartsWith("Tr") == true) || (option?.StartsWith("tr") == true);
        }

        /// <summary>
        /// Writes lowercase text, which StringToBoolean reads back as the same value.
        /// </summary>
        public static string BooleanToString(bool option)
        {
            return option ? "true" : "false";
        }
    }
}

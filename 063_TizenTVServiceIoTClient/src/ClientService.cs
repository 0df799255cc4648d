/*
 * Wraps the boolean-returning SESClient calls so that callers get exceptions instead of flags.
 * When SESClient reports false, a ClientException is thrown; its message names the call and, where
 * one is given, the argument. Out values pass straight through from SESClient to the caller. The
 * only shared state is callbackRef: SubscribeClientEvent records each event callback there, and
 * UnsubscribeClientEvent removes it. Unsubscribe and UnsubscribeClientEvent do not check
 * SESClient's result.
 */
using System;
using System.Collections.Concurrent; 
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.IoT.Client
{
    internal class ClientService
    {
        /// <summary>
        /// Maps each subscribed callback to a pair of itself and its native function pointer.
        /// Holding the delegate here keeps it reachable, so the garbage collector cannot reclaim it
        /// while native code may still call through that pointer. The map is static and concurrent,
        /// so every caller and thread shares it.
        /// </summary>
        public static ConcurrentDictionary<SESClient.EventCallback, Tuple<SESClient.EventCallback, IntPtr>> callbackRef = new ConcurrentDictionary<SESClient.EventCallback, Tuple<SESClient.EventCallback, IntPtr>>();

        public static void InitClient()
        {
            SESClient.InitClient();
        }

        public static void DeinitClient()
        {
            SESClient.DeinitClient();
        }

        public static void GetClientInfo(out string client_info)
        {
            if (!SESClient.GetClientInfo(out client_info))
            {
                throw new ClientException("Fail to SESClient.GetClientInfo");
            }
        }

        public static void GetConnectionStatus(out bool is_connected)
        {
            if (!SESClient.GetConnectionStatus(out is_connected))
            {
                throw new ClientException("Fail to SESClient.GetConnectionStatus");
            }
        }

        public static void GetClientStatus(out ClientStatus clientStatus)
        {
            // SESClient reports the status as an int. The cast below does no range check, so a
            // number that is not a defined ClientStatus member still becomes that numeric enum
            // value.
            int client_status = 0;
            if (!SESClient.GetClientStatus(out client_status))
            {
                throw new ClientException("Fail to SESClient.GetConnectionStatus");
            }

            clientStatus = (ClientStatus)client_status;
        }

        public static void GetValue(string properties, out string value)
        {
            if (!SESClient.GetValue(properties, out value))
            {
                throw new ClientException("Fail to SESClient.GetValue: " + properties);
            }
        }

        /// <summary>
        /// Only asks SESClient to refresh the value; nothing is read back here.
        /// </summary>
        public static void RequestValueRefresh(string properties)
        {
            if (!SESClient.RequestValue(properties))
            {
                throw new ClientException("Fail to SESClient.RequestValue: " + properties);
            }
        }

        public static void SetValue(string properties)
        {
            if (!SESClient.SetValue(properties))
            {
                throw new ClientException("Fail to SESClient.SetValue: " + properties);
            }
        }

        public static void GetUiMeta(string mnmn, string vid, out string ui_meta)
        {
            if (!SESClient.GetUiMeta(mnmn, vid, out ui_meta))
            {
                throw new ClientException("Fail to SESClient.GetUiMeta: " + mnmn + " : " + vid);
            }
        }

        public static void RequestAccessoryList()
        {
            if (!SESClient.RequestAccessoryList())
            {
                throw new ClientException("Fail to SESClient.GetAccessoryList");
            }
        }

        public static void GetConnectedSsoUid(out string uid)
        {
            if (!SESClient.GetConnectedSsoUid(out uid))
            {
                throw new ClientException("Fail to SESClient.GetConnectedSsoUid");
            }
        }

        public static void SetAppLaunchCondition(string applaunchdata)
        {
            if (!SESClient.SetAppLaunchCondition(applaunchdata))
            {
                throw new ClientException("Fail to SESClient.SetAppLaunchCondition");
            }
        }

        public static void UnsetAppLaunchCondition(string applaunchdata)
        {
            if (!SESClient.UnsetAppLaunchCondition(applaunchdata))
            {
                throw new ClientException("Fail to SESClient.UnsetAppLaunchCondition");
            }
        }

        public static void IsConditionRegistered(string applaunchdata, out bool isRegistered)
        {
            if (!SESClient.IsConditionRegistered(applaunchdata, out isRegistered))
            {
                throw new ClientException("Fail to SESClient.IsConditionRegistered");
            }
        }            
           
        public static void SubscribeClientEvent(SESClient.EventCallback cb, IntPtr user_data)
        {
            if (!SESClient.SubscribeClientEvent(cb, user_data))
            {
                throw new ClientException("Fail to SESClient.SubscribeClientEvent");
            }

            // The callback is recorded only after SESClient has accepted the subscription, so a
            // failed subscribe leaves no entry. If the same delegate is subscribed twice, TryAdd
            // keeps the existing entry.
            callbackRef.TryAdd(cb, new Tuple<SESClient.EventCallback, IntPtr>(cb, Marshal.GetFunctionPointerForDelegate(cb)));
        }

	public static void UnsubscribeClientEvent(SESClient.EventCallback cb)
        {
            // SESClient is called whether or not cb was ever recorded. Its result is not checked,
            // so a SESClient failure does not make this method throw.
            SESClient.UnsubscribeClientEvent(cb);

            // Dropping the entry lets the delegate be collected once nothing else references it.
            if (callbackRef.ContainsKey(cb))
            {
                Tuple<SESClient.EventCallback, IntPtr> value;
                callbackRef.TryRemove(cb, out value);
            }
        }

        public static void Subscribe(string subscribe_info)
        {
            if (!SESClient.Subscribe(subscribe_info))
            {
                throw new ClientException("Fail to SESClient.Subscribe: " + subscribe_info);
            }
        }

        public static void Unsubscribe(string subscribe_info)
        {
            // Unlike Subscribe, this method ignores the result from SESClient.
            SESClient.Unsubscribe(subscribe_info);
        }

        public static void RegisterAppForNotification(string noti_param)
        {
            if (!SESClient.RegisterAppForNotification(noti_param))
            {
                throw new ClientException("Fail to SESClient.RegisterAppForNotification: " + noti_param);
            }
        }

        public static void UnregisterAppForNotification(string noti_param)
        {
            if (!SESClient.UnregisterAppForNotification(noti_param))
            {
                throw new ClientException("Fail to SESClient.UnregisterAppForNotification: " + noti_param);
            }
        }

        public static void IsNotificationRegistered(string noti_param, out bool isRegistered)
        {
            if (!SESClient.IsNotificationRegistered(noti_param, out isRegistered))
            {
                throw new ClientException("Fail to SESClient.IsNotificationRegistered: " + noti_param);
            }
        }
    }
}

/*
 * Wraps a native resource-center library so managed callers can read and set audio focus, list
 * zones, bind apps to zones, and switch or restore a best-quality zone. Each public static method
 * first asks PrivilegeUtil whether the process holds the platform privilege. If it does not, the
 * method throws MethodAccessException; otherwise it forwards to Interop.RscCenter and returns the
 * native code. GetZoneList walks a native list and turns each handle into an RscZone, which copies
 * the zone id and app id right away. The two public events register one native callback when the
 * first handler is added and unregister it when the last one is removed.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;
using System.Collections.Generic;

namespace Tizen.TV.System.RscManCenter
{
    public class RscZone
    {
        private int zoneId;
        private string appId;

        /// <summary>
        /// Counts bytes up to the first zero byte, then decodes that many as UTF-8. For example,
        /// bytes 'a','b',0 give len 2 and "ab". A null pointer or a zero-length string gives "".
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return "";
            }

            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            if (len == 0)
            {
                return "";
            }
            byte[] array = new byte[len];
            Marshal.Copy(ptr, array, 0, len);
            return global::System.Text.Encoding.UTF8.GetString(array);
        }

        /// <summary>
        /// Copies the id and app id out of the native zone handle, so the handle is not needed
        /// after construction. If rc_get_zone_id fails, the constructor returns early, leaving
        /// zoneId at 0 and appId null, and the object is still created.
        /// </summary>
        internal RscZone(IntPtr zPtr)
        {
            int id = 0;

            int ret = Interop.RscCenter.rc_get_zone_id(zPtr, out id);
            if (ret != (int)rc_error_e.RC_ERROR_NONE)
            {
                Logger.Info("rc_get_zone_id Fails");
                return;
            }

            zoneId = id;
            appId = PtrToStringUtf8(Interop.RscCenter.rc_zone_get_app_id(zPtr));

            Logger.Info("zone id: " + zoneId + ", app id : " + appId);
        }

        public int GetZoneId()
        {
            return zoneId;
        }

        public string GetAppId()
        {
            return appId;
        }
    }

    public class RscCenter
    {
        /// <summary>
        /// The privilege that each public static method of RscCenter checks before it calls into
        /// native code.
        /// </summary>
        private static String PlatformPrivilege =
            "http://tizen.org/privilege/internal/default/platform";
        /// \internal
        /// Privilege verification utility class.
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession;

            /// <summary>
            /// Created once, when PrivilegeUtil is first used. If its constructor throws, the first
            /// IsAllowedStatic call fails with a TypeInitializationException.
            /// </summary>
            static private PrivilegeUtil privUtil = new PrivilegeUtil();

            /// @brief Constructor.
            internal PrivilegeUtil()
            {
                if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != Tizen.TV.Security.CynaraBindings.cynara_sbox_error.CYNARA_API_SUCCESS)
                {
                    throw new global::System.IO.IOException("Cynara initialization failed");
                }

                // The process's security label from procfs, the uid from Cynara and an empty
                // client session together identify the caller to CynaraCheck.
                smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
                uid = Tizen.TV.Security.Privilege.Cynara.GetUid();
                clientSession = "";
            }

            /// @brief Destructor.
            ~PrivilegeUtil()
            {
                // Runs only when the instance is collected; the one held in the static field stays
                // reachable for the life of the application domain.
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
            }

            /// @brief Check whether the app has privilege.
            /// @param privilegeName name of privilege
            public bool IsAllowed(string privilegeName)
            {
                // Any result other than ACCESS_ALLOWED, error codes included, counts as denied.
                if (Tizen.TV.Security.Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName)
                    != Tizen.TV.Security.CynaraBindings.cynara_sbox_error.CYNARA_API_ACCESS_ALLOWED)
                {
                    return false;
                }

                return true;
            }

            static public bool IsAllowedStatic(string privilegeName)
            {
                return privUtil.IsAllowed(privilegeName);
            }
        }

        /// <summary>
        /// A null delegate maps to IntPtr.Zero. A function pointer from a delegate stays valid only
        /// while the delegate is reachable, which is why the listeners live in static fields.
        /// </summary>
        internal static IntPtr DelegateToPtr(Delegate callback)
        {
            return callback == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(callback);
        }

        public static int SetResourcePolicy(rc_rsc_policy_e policy)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_resource_policy(policy);
        }

        /// <summary>
        /// Sets resource audio focus.
        /// </summary>
        /// <param name="zone_id"></param>
        /// <returns>0 on success, otherwise a negative error value.</returns>
        public static int SetAudioFocus(int zone_id)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_audio_focus(zone_id);
        }

        /// <summary>
        /// The zone must be non-null. A zone whose id read failed sends id 0.
        /// </summary>
        public static int SetAudioFocus(RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_audio_focus(zone.GetZoneId());
        }

        /// <summary>
        /// zone_id is written by the native call; the return value is its error code, unchanged.
        /// </summary>
        public static int GetAudioFocus(out int zone_id)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_get_audio_focus(out zone_id);
        }

        public static unsafe List<RscZone> GetZoneList()
        {
            List<RscZone> list = new List<RscZone>();
            // Two pointer-sized unmanaged buffers: hPtr receives the list handle, and hNextPtr is
            // freed and reassigned before it is used.
            IntPtr hNextPtr = Marshal.AllocHGlobal(sizeof(IntPtr));
            IntPtr hPtr = Marshal.AllocHGlobal(sizeof(IntPtr));
            RscZone zone;

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            // rc_get_zone_list writes the list handle into the buffer at hPtr. On failure, both
            // buffers are released and the method returns null rather than an empty list.
            int ret = Interop.RscCenter.rc_get_zone_list(hPtr);
            if (ret != (int)rc_error_e.RC_ERROR_NONE)
            {
                Logger.Info("Native Fails");
                Marshal.FreeHGlobal(hPtr);
                Marshal.FreeHGlobal(hNextPtr);
                return null;
            }

            Marshal.FreeHGlobal(hNextPtr);
            // Reads the handle out of the buffer. From here on, hNextPtr is the native list
            // handle, and the same value is passed to every rc_get_next_zone call and finally to
            // rc_free_zone_list.
            hNextPtr = (IntPtr)Marshal.PtrToStructure(hPtr, typeof(IntPtr));
            Marshal.FreeHGlobal(hPtr);

            // The only exit is a non-NONE result from rc_get_next_zone. If that happens on the
            // first call, the method returns an empty list.
            while (true)
            {
                // Each step gets a fresh pointer-sized buffer for the zone handle and frees it
                // once the RscZone has copied its data.
                IntPtr tmpPtr = Marshal.AllocHGlobal(sizeof(IntPtr));

                int err = Interop.RscCenter.rc_get_next_zone(hNextPtr, tmpPtr);
                if (err != (int)rc_error_e.RC_ERROR_NONE)
                {
                    Marshal.FreeHGlobal(tmpPtr);
                    break;
                }

                zone = new RscZone((IntPtr)Marshal.PtrToStructure(tmpPtr, typeof(IntPtr)));
                Marshal.FreeHGlobal(tmpPtr);
                list.Add(zone);
            }

            // Called after every zone has been copied into managed objects, so the list is no
            // longer read after this.
            Interop.RscCenter.rc_free_zone_list(hNextPtr);
            return list;
        }

        /// <summary>
        /// Sets resource zone info.
        /// </summary>
        /// <param name="app_id"></param>
        /// <param name="zone_id"></param>
        /// <returns>0 on success, otherwise a negative error value.</returns>
        public static int SetAppZoneInfo(string app_id, int zone_id)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_app_zone_info(app_id, zone_id);
        }

        public static int SetAppZoneInfo(string app_id, RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_app_zone_info(app_id, zone.GetZoneId());
        }

        /// <summary>
        /// Same shape as SetAppZoneInfo with a zone, but calls the pre-assigned variant. zone must
        /// be non-null.
        /// </summary>
        public static int SetPreAssignedAppZoneInfo(string app_id, RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_set_pre_assigned_app_zone_info(app_id, zone.GetZoneId());
        }

        public static int SwitchBestQualityZone(RscZone cur_zone, RscZone next_zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_switch_best_quality_zone(cur_zone.GetZoneId(), next_zone.GetZoneId());
            // Any native result at or above RC_ERROR_NONE is reported as RC_ERROR_NONE; only
            // results below it pass through unchanged.
            return (ret >= (int)rc_error_e.RC_ERROR_NONE ? (int)rc_error_e.RC_ERROR_NONE : ret);
        }

        public static int RestoreBestQualityZone()
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return Interop.RscCenter.rc_restore_best_quality_zone();
        }

        public static event EventHandler<RscAudioFocusEventArgs> RscAudioFocusCb
        {
            // Registration happens before the handler is stored. If it throws, the handler list
            // stays null and the next add tries to register again.
            add
            {
                if (RscAudioFocusHandlers == null)
                {
                    StartAudioFocusRegister();
                }
                RscAudioFocusHandlers += value;

            }

            remove
            {
                // Removing the last handler leaves the delegate null, which triggers native
                // unregistration. Removing a handler that was never added also reaches this check.
                RscAudioFocusHandlers -= value;
                if (RscAudioFocusHandlers == null)
                {
                    StopAudioFocusRegister();
                }
            }
        }

        /// <summary>
        /// Occurs when the audio focus changed.
        /// </summary>
        private static event EventHandler<RscAudioFocusEventArgs> RscAudioFocusHandlers;

        private static RscAudioFocusChangedCb RscAudioFocusEventListener = null;

        private static void StartAudioFocusRegister()
        {
            // Builds a new listener on each start. It wraps the native zone id and user data in
            // event args and raises the event with a null sender.
            RscAudioFocusEventListener = (int zone_id, IntPtr userData) => {
                RscAudioFocusEventArgs e = new RscAudioFocusEventArgs
                {
                     zone_id = zone_id,
                     UserData = userData
            };
                RscAudioFocusHandlers?.Invoke(null, e);
            };

            try
            {
                // The user data passed at registration is IntPtr.Zero.
                Interop.RscCenter.rc_register_audio_focus_changed_callback(DelegateToPtr(RscAudioFocusEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception that keeps only the message, not the original
                // type.
                throw new global::System.Exception(e.Message);
            }
        }

        private static void StopAudioFocusRegister()
        {
            try
            {
                // Uses the function pointer of the same listener that StartAudioFocusRegister
                // stored, so it matches the one registered.
                Interop.RscCenter.rc_unregister_audio_focus_changed_callback(DelegateToPtr(RscAudioFocusEventListener));
            }
            catch (Exception e)
            {
                throw new global::System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Occurs when the best quality zone is switched.
        /// </summary>
        private static event EventHandler<RscBestQualityZoneSwitchedEventArgs> RscBestQualityZoneHandlers;

        /// <summary>
        /// Holds the native-facing delegate so its function pointer stays valid while registered.
        /// </summary>
        private static RscBestQualityZoneSwitchedCb RscBestQualityZoneEventListener = null;

        public static event EventHandler<RscBestQualityZoneSwitchedEventArgs> RscBestQualityZoneCb
        {
            add
            {
                if (RscBestQualityZoneHandlers == null)
                {
                    StartBestQualityZoneRegister();
                }
                RscBestQualityZoneHandlers += value;
            }

            remove
            {
                RscBestQualityZoneHandlers -= value;
                if (RscBestQualityZoneHandlers == null)
                {
                    StopBestQualityZoneRegister();
                }
            }
        }

        private static void StartBestQualityZoneRegister()
        {
            // Forwards the previous and current zone ids and normalizes result in the same way as
            // SwitchBestQualityZone.
            RscBestQualityZoneEventListener = (int prev_zone_id, int cur_zone_id, int result, IntPtr userData) => {
                RscBestQualityZoneSwitchedEventArgs e = new RscBestQualityZoneSwitchedEventArgs
                {
                     prev_zone_id = prev_zone_id,
                     cur_zone_id = cur_zone_id,
                     result = (result >= (int)rc_error_e.RC_ERROR_NONE ? (int)rc_error_e.RC_ERROR_NONE : result),
                     UserData = userData
            };
                RscBestQualityZoneHandlers?.Invoke(null, e);
            };

            try
            {
                Interop.RscCenter.rc_register_best_quality_zone_switched_callback(DelegateToPtr(RscBestQualityZoneEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new global::System.Exception(e.Message);
            }
        }

        private static void StopBestQualityZoneRegister()
        {
            try
            {
                // Unregisters using the pointer of the listener created by the most recent
                // StartBestQualityZoneRegister.
                Interop.RscCenter.rc_unregister_best_quality_zone_switched_callback(DelegateToPtr(RscBestQualityZoneEventListener));
            }
            catch (Exception e)
            {
                throw new global::System.Exception(e.Message);
            }
        }
    }
}

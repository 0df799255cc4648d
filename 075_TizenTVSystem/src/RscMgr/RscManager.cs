using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.RscMgr
{
    /// <summary>
    /// Class to provide resource management functions
    /// Its role is managing and arbitrating resources required by several application.
    /// </summary>
    public class RscManager
    {
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession;

            /// <summary>
            /// Created once, on first use of PrivilegeUtil, and shared by every privilege check in
            /// RscManager. If the constructor throws, the runtime wraps the error in a
            /// TypeInitializationException, and every later check fails the same way.
            /// </summary>
            private static PrivilegeUtil privUtil = new PrivilegeUtil();

            internal PrivilegeUtil()
            {
                // Cynara has to be initialized before CynaraCheck can be used, so a failure here
                // stops construction and no check can run.
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    throw new IOException("Cynara initialization failed");
                }

                // The process's own security label is read once and reused for every check. This
                // means the checks test this process, not the caller of the public methods.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                // The user id is also cached for the lifetime of the instance, together with the
                // label.
                uid = Cynara.GetUid();
                clientSession = "";
            }

            /// <summary>
            /// Releases the Cynara state opened in the constructor. Because the instance sits in a
            /// static field, this runs only when the finalizer runs at process teardown, if it runs
            /// at all.
            /// </summary>
            ~PrivilegeUtil()
            {
                Cynara.CynaraFinish();
            }

            public bool IsAllowed(string privilegeName)
            {
                // Only an explicit allow result grants access. Every other result, whether deny or
                // an error code, is treated as not allowed.
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName) != (int)Cynara.CynaraResult.CynaraAllow)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Static entry used by the public methods, so that callers do not have to hold an
            /// instance.
            /// </summary>
            public static bool IsAllowedStatic(string privilegeName)
            {
                return privUtil.IsAllowed(privilegeName);
            }
        }


        /// <summary>
        /// Global callback definition
        /// </summary>
        private static Interop.ResourceManager.ConflictEventCb ConflictEventListener = null;
        /// <summary>
        /// Must match the native callback signature. The state pointer is only meaningful inside
        /// the callback, where it is passed to the ResourceStateGet* methods.
        /// </summary>
        public delegate void StateChangeCb(IntPtr state, IntPtr userData);
        /// <summary>
        /// Keyed by category and then by delegate. Holding the delegate here keeps it reachable
        /// while native code holds its function pointer, and the same entry is handed back on
        /// unsubscribe.
        /// </summary>
        private static Dictionary<RmRscCategory, Dictionary<StateChangeCb, StateChangeCb>> StateChangeCallBack = new Dictionary<RmRscCategory, Dictionary<StateChangeCb, StateChangeCb>>();
        /// <summary>
        /// Guards StateChangeCallBack. The conflict event fields are not taken under this lock.
        /// </summary>
        private static readonly object _locker = new object();

        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Reads a NUL-terminated UTF-8 string from native memory. Both a null pointer and an empty
        /// string give "".
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return "";

            int len = 0;

            while (Marshal.ReadByte(ptr, len) != 0) len++;

            if (len == 0)
            {
                return "";
            }

            byte[] array = new byte[len];
            Marshal.Copy(ptr, array, 0, len);
            return Encoding.UTF8.GetString(array);
        }

        internal static IntPtr DelegateToPtr(Delegate callback)
        {
            // A null delegate maps to a null function pointer. The delegate itself must stay
            // referenced elsewhere for as long as native code may call the pointer.
            return callback == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(callback);
        }

        /// <summary>
        /// A method to get the conflict resource category Id
        /// </summary>
        /// <param name="rsc">Conflict Resource handle </param>
        /// <returns>RM_RSC_CATEGORY Returns conflict resource category Id.</returns>
        public static int ConflictGetCategoryId(IntPtr rsc)
        {
            // Every public entry point performs this same platform privilege check first, and
            // throws MethodAccessException, carrying the privilege name, when access is denied.
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg rsc: " + rsc);
            return global::Interop.RscManager.rm_conflict_get_category_id(rsc);
        }

        /// <summary>
        /// A method to get the conflict device Id
        /// </summary>
        /// <param name="rsc">Resource handle </param>
        /// <returns> RM_DEVICE Returns conflict device Id on successful operation.</returns>
        public static int ConflictGetDeviceId(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg rsc: " + rsc);
            return global::Interop.RscManager.rm_conflict_get_device_id(rsc);
        }

        /// <summary>
        /// A method to get the conflict consumer Id
        /// </summary>
        /// <param name="rsc">Resource handle </param>
        /// <returns> RM_CONSUMER Returns conflict consumer Id on successful operation.</returns>
        public static int ConflictGetConsumerId(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg rsc: " + rsc);
            return global::Interop.RscManager.rm_conflict_get_consumer_id(rsc);
        }

        /// <summary>
        /// A method to get the Id of the zone currently owning the resource.
        /// </summary>
        /// <param name="rsc">Resource handle </param>
        /// <returns> RmMultiviewZoneId Returns ID of the zone owning the resource is returned on successful operation.</returns>
        public static int ConflictGetMultiviewZoneIdConsumer(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg rsc: " + rsc);
            return global::Interop.RscManager.rm_conflict_get_multiview_zone_id_consumer(rsc);
        }

        /// <summary>
        /// A method to get the ID of the zone requesting control.
        /// </summary>
        /// <param name="rsc">Resource handle </param>
        /// <returns>RmMultiviewZoneId Returns the ID of the zone requesting control is returned on successful operation.</returns>
        public static int ConflictGetMultiviewZoneIdRequester(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg rsc: " + rsc);
            return global::Interop.RscManager.rm_conflict_get_multiview_zone_id_requester(rsc);
        }

        /// <summary>
        /// A method to get the application ID
        /// </summary>
        /// <param name="rsc">Resource handle </param>
        /// <returns> String Returns application ID.</returns>
        /// Returns an empty string if no application was specified when the resource was requested.
        public static string ConflictGetAppId(IntPtr rsc)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            IntPtr buffer;
            Logger.Info("arg rsc: " + rsc);
            // The returned buffer is only read and converted; it is not freed here.
            buffer = global::Interop.RscManager.rm_conflict_get_app_id(rsc);
            return PtrToStringUtf8(buffer);
        }

        /// <summary>
        /// A method to get the resource state
        /// </summary>
        /// <param name="rsc_id">Resource Device Id </param>
        /// <param name="state">state a pointer to store the resource state </param>
        /// <returns> int Returns 0 on success, otherwise a negative error value.</returns>
        public static int GetResourceState(RmDevice rsc_id, out RmResourceState state)
        {
            // The privilege is checked before anything is logged or any native call is made, so a
            // denied caller never reaches the native state query.
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg rsc_id: " + rsc_id);
            return global::Interop.RscManager.rm_get_resource_state((int)rsc_id, out state);
        }

        /// <summary>
        /// A method to subscribes for the resource state change event.
        /// </summary>
        /// <param name="category">Resource category  </param>
        /// <param name="callback">Callback to be called when resource state event occurs </param>
        /// <param name="userData">User data to be passed to the callback function </param>
        /// <returns> int Returns 0 on success, otherwise a negative error value.</returns>
        /// If the callback is already registered for the category, the new registration will be rejected and the function will return -1
        public static int SubscribeResourceStateChange(RmRscCategory category, StateChangeCb callback, IntPtr userData)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            // A null callback is rejected before the lock, so no empty entry for the category is
            // created by a null call.
            if (callback == null)
            {
                throw new ArgumentNullException("Input value is Null");
            }
            Logger.Info("arg category: " + category + " callback: " + callback + " userData: " + userData);
            lock (_locker)
            {
                // Creates the inner dictionary lazily, the first time a category is used.
                if (!StateChangeCallBack.ContainsKey(category))
                {
                    StateChangeCallBack.Add(category, new Dictionary<StateChangeCb, StateChangeCb>());
                }
                try
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key. That exception
                    // is how a second registration of the same delegate for the same category is
                    // detected.
                    StateChangeCallBack[category].Add(callback, callback);  // Register the callback
                }
                catch (ArgumentException)
                {
                    Logger.Info("Already added callback: " + callback);
                    // A duplicate returns -1 without calling native code, so native code sees each
                    // delegate only once per category.
                    return -1; // It means that callback is already there
                }
            }
            // The native call is made outside the lock. The dictionary entry has already been
            // added at this point, whatever this call returns.
            return global::Interop.RscManager.rm_subscribe_resource_state_change(category, callback, userData);
        }

        /// <summary>
        /// A method to unsubscribes the resource state change event.
        /// </summary>
        /// <param name="category">Resource category </param>
        /// <param name="callback">Callback to unsubscribe a resource state change event </param>
        /// <returns> int Returns 0 on success, otherwise a negative error value.</returns>
        public static int UnsubscribeResourceStateChange(RmRscCategory category, StateChangeCb callback)
        {
            // Overwritten by the native result whenever a registered callback is found. Every
            // other path throws instead of returning this value.
            int ret = -1;
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            if (callback == null)
            {
                throw new ArgumentNullException("Input value is Null");
            }
            Logger.Info("arg category: " + category + " callback: " + callback);
            lock (_locker)
            {
                // An unknown category and an unknown callback both throw the same generic
                // Exception rather than returning an error code.
                if (!StateChangeCallBack.ContainsKey(category))
                {
                    throw new Exception("cannot find registered callback");
                }
                if (!StateChangeCallBack[category].ContainsKey(callback))
                {
                    throw new Exception("cannot find registered callback");
                }
                // Passes the stored delegate instance that was registered, so native code is given
                // the same function pointer it saw at subscribe time.
                ret = global::Interop.RscManager.rm_unsubscribe_resource_state_change(category, StateChangeCallBack[category][callback]);
                // Removed only after the native unsubscribe call, so the delegate stays reachable
                // while native code may still use it. It is removed even if ret reports an error.
                StateChangeCallBack[category].Remove(callback); // Delete the callback from the callbacklist
            }
            return ret;
        }

        /// <summary>
        /// A method to gets the resource category Id that belongs to the event
        /// </summary>
        /// <param name="state">Event info  </param>
        /// <returns> RM_RSC_CATEGORY Returns resource category Id.</returns>
        public static int ResourceStateGetCategory(IntPtr state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg state: " + state);
            return global::Interop.RscManager.rm_rsc_state_get_category(state);
        }

        /// <summary>
        /// A method to gets the resource device Id that belongs to the event
        /// </summary>
        /// <param name="state">Event info </param>
        /// <returns> RM_DEVICE Returns resource device Id .</returns>
        public static int ResourceStateGetDeviceId(IntPtr state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg state: " + state);
            return global::Interop.RscManager.rm_rsc_state_get_device_id(state);
        }

        /// <summary>
        /// A method to gets the resource state that belongs to the event
        /// </summary>
        /// <param name="state">Event info  </param>
        /// <returns> int Returns resource state.</returns>
        public static int ResourceStateGetState(IntPtr state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg state: " + state);
            return global::Interop.RscManager.rm_rsc_state_get_state(state);
        }

        /// <summary>
        /// A method to get a resources which corresponds with the given category.
        /// </summary>
        /// <param name="category">Resource category  </param>
        /// <param name="list">Pointer to a resource list where resources matching category are </param>
        /// <returns> int Returns 0 on success, otherwise a negative error value.</returns>
        /// When the function returned 0, list should be checked whether it is NULL before using.
        public static int GetResourceList(RmRscCategory category, out IntPtr list)
        {
            Logger.Info("arg category: " + category);
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            // On success, list may still be null, as the remarks above say. A non-null list
            // belongs to the caller, who releases it with FreeResourceList.
            int ret = global::Interop.RscManager.rm_get_resource_list(category, out list);
            if (ret != 0)
            {
                Logger.Info("rm_get_resource_list Fails");
                return ret;
            }
            Logger.Info("list: " + list);
            return 0;
        }

        /// <summary>
        /// A method to free the memory of the resource list.
        /// </summary>
        /// <param name="list">The pointer of resource list </param>
        public static void FreeResourceList(IntPtr list)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg list: " + list);
            // Releases the whole list, so resource handles taken from it must not be used after
            // this call.
            global::Interop.RscManager.rm_free_resource_list(list);
        }

        /// <summary>
        /// A method to get the next resource
        /// </summary>
        /// <param name="list">Resource list </param>
        /// <returns> Resource handle Returns resource handle of the next resource</returns>
        public static IntPtr ResourceListGetNext(IntPtr list)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg list: " + list);
            // Iteration goes through the list with ResourceListGetFirst and then
            // ResourceListGetNext. Whether a null result marks the end is decided by the native
            // library.
            return global::Interop.RscManager.rm_resource_list_get_next(list);
        }

        /// <summary>
        /// A method to get the first resource from the resource list
        /// </summary>
        /// <param name="list">Resource list </param>
        /// <returns> Resource handle Returns the first resource handle in the resource list.</returns>
        public static IntPtr ResourceListGetFirst(IntPtr list)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg list: " + list);
            return global::Interop.RscManager.rm_resource_list_get_first(list);
        }

        /// <summary>
        /// A method to get the resource device Id
        /// </summary>
        /// <param name="resource">Resource handle </param>
        /// <returns> RM_DEVICE Returns resource device Id on successful operation.</returns>
        public static int ResourceGetId(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg resource: " + resource);
            return global::Interop.RscManager.rm_resource_get_id(resource);
        }

        /// <summary>
        /// A method to get the maximum resolution supported by resource(device)
        /// </summary>
        /// <param name="resource">Resource handle </param>
        /// <returns> RM_RESOLUTION Returns maximum supported resolution by resource.</returns>
        public static RmResolution ResourceGetMaxResolution(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg resource: " + resource);
            return global::Interop.RscManager.rm_resource_get_max_resolution(resource);
        }

        /// <summary>
        /// A method to get whether the resource(device) supports transparent overlay
        /// </summary>
        /// <param name="resource">Resource handle </param>
        /// <returns> bool Returns true if the device supports transparent overlay otherwise false.</returns>
        public static bool ResourceSupportOverlay(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg resource: " + resource);
            return global::Interop.RscManager.rm_resource_support_overlay(resource);
        }

        /// <summary>
        /// A method to get the maximum sampling format supported by resource(device)
        /// </summary>
        /// <param name="resource">Resource handle </param>
        /// <returns>RM_SAMPLING_FORMAT Returns the maximum sampling format supported by the resource.</returns>
        public static RmSamplingFormat ResourceMaxSamplingFormat(IntPtr resource)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            Logger.Info("arg resource: " + resource);
            return global::Interop.RscManager.rm_resource_get_max_sampling_format(resource);
        }

        /// <summary>
        /// The private backing event for ConflictCb. A null value means no handlers are attached,
        /// and the accessors use that to decide when the native subscription starts and stops.
        /// </summary>
        private static event EventHandler<RscManConflictEventArgs> ConflictEventHandlers;

        /// <summary>
        /// Register a Callback for resource conflict event
        /// </summary>
        public static event EventHandler<RscManConflictEventArgs> ConflictCb
        {
            add
            {
                // Native subscription happens only when the first handler is added. If it throws,
                // the handler is not attached.
                if (ConflictEventHandlers == null)
                {
                    StartConflictEventRegister();
                }
                ConflictEventHandlers += value;
            }
            remove
            {
                // The native unsubscribe runs only when the last handler is removed. Removing a
                // handler that was never added, when none remain, also triggers it.
                ConflictEventHandlers -= value;
                if (ConflictEventHandlers == null)
                {
                    StopConflictEventRegister();
                }
            }
        }

        private static void StartConflictEventRegister()
        {
            // Stored in a static field so the delegate is not garbage-collected while native code
            // holds its function pointer.
            ConflictEventListener = delegate (IntPtr rm_conflict_resource_h, IntPtr userData)
            {
                RscManConflictEventArgs args = new RscManConflictEventArgs();
                args.rm_conflict_resource_h = rm_conflict_resource_h;
                args.UserData = userData;
                // The handler list is read when the native callback fires, so handlers added later
                // still receive events. The sender is always null.
                ConflictEventHandlers?.Invoke(null, args);
            };

            try
            {
                // No user data is passed to native code. For this subscription, UserData in the
                // event args is whatever the native library supplies.
                global::Interop.RscManager.rm_subscribe_resource_conflict_event(DelegateToPtr(ConflictEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                // Only the message is kept. The original exception type and stack trace are lost.
                throw new Exception(e.Message);
            }
        }

        private static void StopConflictEventRegister()
        {
            try
            {
                // Uses the same ConflictEventListener instance as the subscribe call, so native
                // code is given the same function pointer.
                global::Interop.RscManager.rm_unsubscribe_resource_conflict_event(DelegateToPtr(ConflictEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}

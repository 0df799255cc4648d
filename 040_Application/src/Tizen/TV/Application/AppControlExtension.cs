/*
 * Wraps native virtual geometry control for TV applications: setting or clearing an application's
 * geometry, one result callback for those requests, and four events raised when geometry changes
 * are requested. Each event maps to one VirtualGeometryRequestedCallbackType. All four share a
 * dictionary from type to combined handler, plus one static native delegate. A type's native
 * callback is registered when its first handler is added and deregistered when its last is
 * removed, with all dictionary access under thisLock. The native delegate dispatches by the type
 * value that native code passes back.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Application
{
    /// <summary>
    /// Values are passed to native code as int and cast back in VirtualGeometryRequested, so they
    /// must stay 0 to 3 in this order.
    /// </summary>
    public enum VirtualGeometryRequestedCallbackType
    {
        SetPre = 0,
        SetPost,
        UnsetPre,
        UnsetPost
    }

    public class VirtualGeometryRequestedEventArgs : EventArgs
    {
        public VirtualGeometryRequestedEventArgs(VirtualGeometryRequestedCallbackType callbackType,
            string applicationId, int x, int y, int w, int h)
        {
            CallbackType = callbackType;
            ControllerApplicationId = applicationId;
            XCoordinate = x;
            YCoordinate = y;
            Width = w;
            Height = h;
        }
        public VirtualGeometryRequestedCallbackType CallbackType { get; }

        public string ControllerApplicationId { get; }

        public int XCoordinate { get; }
        public int YCoordinate { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public static class AppControlExtension
    {
        /// <summary>
        /// The privilege check runs before argument validation, so an unprivileged caller gets
        /// MethodAccessException even for a null ID. Both null and empty IDs throw
        /// ArgumentNullException. Any negative native result becomes InvalidOperationException.
        /// </summary>
        public static void SetVirtualGeometry(string applicationId, int x, int y, int w, int h)
        {
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.APP_LAUNCH_PRIVILEGE);
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentNullException(nameof(applicationId));
            }
            int ret = Interop.AppControlExtension.SetVirtualGeometry(applicationId, x, y, w, h);
            if (ret < 0)
            {
                throw new InvalidOperationException("failed to set Virtual geometry of " + applicationId);
            }
        }

        /// <summary>
        /// Uses the same checks and error mapping as SetVirtualGeometry, sending only the
        /// application ID.
        /// </summary>
        public static void UnsetVirtualGeometry(string applicationId)
        {
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.APP_LAUNCH_PRIVILEGE);
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentNullException(nameof(applicationId));
            }

            int ret = Interop.AppControlExtension.UnsetVirtualGeometry(applicationId);
            if (ret < 0)
            {
                throw new InvalidOperationException("failed to unset Virtual geometry of " + applicationId);
            }
        }

        private static readonly object thisLock = new object();
        /// <summary>
        /// Holds at most one entry per callback type, and an entry exists exactly while that type's
        /// native callback is registered.
        /// </summary>
        private static Dictionary<VirtualGeometryRequestedCallbackType, EventHandler<VirtualGeometryRequestedEventArgs>> virtualGeometryRequestedHandlers
            = new Dictionary<VirtualGeometryRequestedCallbackType, EventHandler<VirtualGeometryRequestedEventArgs>>();
        /// <summary>
        /// Kept in a static field so the reference held by native code stays valid for the
        /// program's life. When native code invokes it and no managed callback was stored, it does
        /// nothing.
        /// </summary>
        private static Interop.AppControlExtension.ReplyCallback replyNativeCallback = (launchHandle, replyHandle, result, userData) =>
        {
            if (appControlReplyCallback != null)
            {
                SafeAppControlHandle requestHandle;
                // Each handle is cloned so the two AppControl objects own their own handles rather
                // than the pointers native code passed in.
                Interop.AppControlExtension.CloneAppControl(out requestHandle, launchHandle);

                SafeAppControlHandle replyHandleClone;
                Interop.AppControlExtension.CloneAppControl(out replyHandleClone, replyHandle);
                // The int result is cast to AppControlReplyResult without a range check.
                appControlReplyCallback(new AppControl(requestHandle), new AppControl(replyHandleClone), (AppControlReplyResult)result);
            }
        };

        /// <summary>
        /// Set by RegisterVirtualGeometryResultCallback, where a later registration replaces it
        /// rather than adding to it.
        /// </summary>
        private static Tizen.Applications.AppControlReplyCallback appControlReplyCallback;

        public static void RegisterVirtualGeometryResultCallback(AppControlReplyCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Stored before the native registration, so it stays set even if that call fails and
            // this method throws.
            appControlReplyCallback = callback;
            int ret = Interop.AppControlExtension.RegisterVirtualGeometryResultCb(replyNativeCallback, IntPtr.Zero);
            if (ret < 0)
            {
                throw new InvalidOperationException("failed to register Virtual geometry result callback");
            }
        }

        public static void DeregisterVirtualGeometryResultCallback()
        {
            Interop.AppControlExtension.DeregisterVirtualGeometryResultCb();
        }

        /// <summary>
        /// All four events follow the same pattern and differ only in the callback type they pass
        /// to the add and remove helpers.
        /// </summary>
        public static event EventHandler<VirtualGeometryRequestedEventArgs> VirtualGeometryRequestedSetPre
        {
            add
            {
                AddVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.SetPre, value);
            }
            remove
            {
                RemoveVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.SetPre, value);
            }
        }

        public static event EventHandler<VirtualGeometryRequestedEventArgs> VirtualGeometryRequestedSetPost
        {
            add
            {
                AddVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.SetPost, value);
            }
            remove
            {
                RemoveVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.SetPost, value);
            }
        }

        public static event EventHandler<VirtualGeometryRequestedEventArgs> VirtualGeometryRequestedUnsetPre
        {
            add
            {
                AddVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.UnsetPre, value);
            }
            remove
            {
                RemoveVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.UnsetPre, value);
            }
        }

        public static event EventHandler<VirtualGeometryRequestedEventArgs> VirtualGeometryRequestedUnsetPost
        {
            add
            {
                AddVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.UnsetPost, value);
            }
            remove
            {
                RemoveVirtualGeometryRequestedEventHandler(VirtualGeometryRequestedCallbackType.UnsetPost, value);
            }
        }

        /// <summary>
        /// Runs on whatever thread native code uses. Holding thisLock means handlers run one at a
        /// time and block any add or remove from other threads until they return.
        /// </summary>
        private static void VirtualGeometryRequested(int callbackType,
            string applicationId, int x, int y, int w, int h, IntPtr userData)
        {
            lock (thisLock)
            {
                VirtualGeometryRequestedEventArgs e = new VirtualGeometryRequestedEventArgs(
                  (VirtualGeometryRequestedCallbackType)callbackType, applicationId, x, y, w, h);
                // A type with no registered handler leaves the handler null, and the ?. then skips
                // the call.
                virtualGeometryRequestedHandlers.TryGetValue((VirtualGeometryRequestedCallbackType)callbackType, out EventHandler<VirtualGeometryRequestedEventArgs> handler);
                handler?.Invoke(null, e);
            }
        }

        /// <summary>
        /// Held in a static field so the delegate passed to native code stays alive while it is
        /// registered.
        /// </summary>
        private static readonly Interop.AppControlExtension.VirtualGeometryRequestedCallback virtualGeometryRequestedNativeCallback = VirtualGeometryRequested;

        private static void RegisterVirtualGeometryRequestedCallback(VirtualGeometryRequestedCallbackType callbackType)
        {
            // The same delegate instance is passed for every type, and the type argument is what
            // native code reports back to VirtualGeometryRequested.
            Interop.AppControlExtension.RegisterVirtualGeometryRequestedCb((int)callbackType, virtualGeometryRequestedNativeCallback, IntPtr.Zero);
        }
        private static void DeregisterVirtualGeometryRequestedCallback(VirtualGeometryRequestedCallbackType callbackType)
        {
            Interop.AppControlExtension.DeregisterVirtualGeometryRequestedCb((int)callbackType, virtualGeometryRequestedNativeCallback);
        }

        /// <summary>
        /// Example: adding handler A for SetPre when there is no entry registers native type 0 and
        /// stores A. Adding B later stores A+B without another native registration.
        /// </summary>
        private static void AddVirtualGeometryRequestedEventHandler(
            VirtualGeometryRequestedCallbackType cbType, EventHandler<VirtualGeometryRequestedEventArgs> handler)
        {
            lock (thisLock)
            {
                if (!virtualGeometryRequestedHandlers.ContainsKey(cbType))
                {
                    RegisterVirtualGeometryRequestedCallback(cbType);
                    virtualGeometryRequestedHandlers.Add(cbType, handler);
                }
                else
                {
                    virtualGeometryRequestedHandlers[cbType] += handler;
                }
            }
        }

        /// <summary>
        /// Delegates are immutable, so -= builds a new combined delegate that must be written back
        /// or removed. Example: with A+B stored, removing A stores B, and removing B then leaves
        /// null, so the entry is removed and native type 0 is deregistered. Removing a handler that
        /// was never added writes the entry back unchanged.
        /// </summary>
        private static void RemoveVirtualGeometryRequestedEventHandler(
            VirtualGeometryRequestedCallbackType cbType, EventHandler<VirtualGeometryRequestedEventArgs> handler)
        {
            lock (thisLock)
            {
                if (virtualGeometryRequestedHandlers.TryGetValue(cbType, out EventHandler<VirtualGeometryRequestedEventArgs> evtHandler))
                {
                    evtHandler -= handler;
                    if (evtHandler == null)
                    {
                        virtualGeometryRequestedHandlers.Remove(cbType);
                        DeregisterVirtualGeometryRequestedCallback(cbType);
                    }
                    else
                    {
                        virtualGeometryRequestedHandlers[cbType] = evtHandler;
                    }
                }
            }
        }
    }
}

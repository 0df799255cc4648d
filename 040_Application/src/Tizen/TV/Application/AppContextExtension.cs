/*
 * Exposes UI type control for TV applications: a caller can set its own UI type, look up another
 * application's UI type, and subscribe to UI type changes. Every member first passes the static
 * constructor's platform privilege check. The public event wraps a private handler list under one
 * lock. The first subscriber registers one native callback, and removing the last subscriber
 * unregisters it. The native callback builds event arguments and raises the private event while
 * holding the same lock.
 */
using System;

namespace Tizen.TV.Application
{
    public enum UIType
    {
        /// <summary>
        /// GetUITypeByApplicationId treats a native result of -1 as failure, and SetUIType rejects
        /// this value.
        /// </summary>
        Unknown = -1,
        Fullscreen = 0,
        Partial,
        Popup,
        Control,
        Notice,
        Single,
        Multi,
        Menu,
        Quasi
    }

    public class AppUITypeChangeEventArgs : EventArgs
    {
        public string ApplicationId { get; internal set; }

        public UIType Type { get; internal set; }

    }

    public static class AppContextExtension
    {
        
        static AppContextExtension()
        {
            // A failed check throws here, so the runtime wraps it in TypeInitializationException
            // and every later use of this class fails.
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.PLATFORM_PRIVILEGE);
        }
        public static void SetUIType(UIType type)
        {
            // Rejects Unknown and any cast integer outside the enum, for example (UIType)42,
            // before calling native code.
            if (type == UIType.Unknown || !Enum.IsDefined(typeof(UIType), type))
            {
                throw new ArgumentException("type is invalid.");
            }

            int ret = Interop.AppContextExtension.SetUIType((int)type);
            if (ret < 0)
            {
                throw new InvalidOperationException("Failed to set UI type.");
            }
        }

        public static UIType GetUITypeByApplicationId(string applicationId)
        {
            if (applicationId == null)
            {
                throw new ArgumentNullException(nameof(applicationId));
            }

            // Any int is cast, and only -1 is treated as failure, so other values outside the enum
            // reach the caller as they are.
            UIType retUIType = (UIType)Interop.AppContextExtension.GetUITypeByApplicationId(applicationId);
            if (retUIType == UIType.Unknown)
            {
                throw new InvalidOperationException("Failed to get UI type.");
            }

            return retUIType;
        }

        private static readonly object thisLock = new object();

        public static event EventHandler<AppUITypeChangeEventArgs> AppUITypeChanged
        {
            add
            {
                lock (thisLock)
                {
                    if (AppUITypeChangedHandlers == null)
                    {
                        RegisterUITypeChangedCallback();
                    }
                    AppUITypeChangedHandlers += value;
                }
            }
            remove
            {
                lock (thisLock)
                {
                    AppUITypeChangedHandlers -= value;
                    if (AppUITypeChangedHandlers == null)
                    {
                        UnregisterUITypeChangedCallback();
                    }
                }
            }
        }

        private static event EventHandler<AppUITypeChangeEventArgs> AppUITypeChangedHandlers;
        /// <summary>
        /// Kept in a static field so the delegate passed to native code is not collected while it
        /// is registered.
        /// </summary>
        private static Interop.AppContextExtension.AppUITypeChangedCallback appUITypeChangedCallback;

        private static void RegisterUITypeChangedCallback()
        {
            appUITypeChangedCallback = delegate (string applicationId, int type, IntPtr userData)
            {
                AppUITypeChangeEventArgs args = new AppUITypeChangeEventArgs()
                {
                    ApplicationId = applicationId,
                    Type = (UIType)type
                };
                lock (thisLock)
                {
                    AppUITypeChangedHandlers?.Invoke(null, args);
                }
            };
            Interop.AppContextExtension.RegisterUITypeChangedCb(appUITypeChangedCallback, IntPtr.Zero);
        }
        private static void UnregisterUITypeChangedCallback()
        {
            Interop.AppContextExtension.UnregisterUITypeChangedCb(appUITypeChangedCallback);
        }
    }
}

using System;

using Tizen.TV.Application.Utility;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// The InstallControl class is intended to provide install an app function.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class InstallControl
    {
        /// <summary>
        /// The internal constructor is gated by the platform privilege and throws before any field
        /// is set.
        /// </summary>
        internal InstallControl()
        {
            // The check must come first, so an unprivileged caller gets no usable instance.
            if (PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform") == false)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// Enumerations for the app ID type and run title type.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public enum TypeEnum
        {
            /// <summary>
            /// App ID type
            /// </summary>
            TypeId = 0,
            /// <summary>
            /// Run title type
            /// </summary>
            TypeRuntitle = 1
        }

        /// <summary>
        /// The InstallControl constructor.
        /// </summary>
        /// <param name="storeId"> The id of the app.</param>
        /// <since_tizen> 4 </since_tizen>
        public InstallControl(string storeId)
        {
            // The given store ID is taken as an app ID, so type is fixed to TypeId. There is no
            // public way to pick TypeRuntitle, because the setter is internal.
            Id = storeId;
            type = TypeEnum.TypeId;
            // The paths start as empty strings rather than null. Code reading them gets a string
            // either way.
            PkgPath = "";
            InstallPath = "";
            // Installs are not forced unless the caller sets IsForced after construction.
            IsForced = false;
            // UserData starts as a null pointer. This class never reads it or frees anything it
            // points to.
            UserData = IntPtr.Zero;
        }

        /// <summary>
        /// UserData.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public IntPtr UserData;

        /// <summary>
        /// The ID of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string Id { get; internal set; }

        /// <summary>
        /// The type of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public TypeEnum type { get; internal set; }

        /// <summary>
        /// The package path of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string PkgPath { get; set; }

        /// <summary>
        /// The installed path of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string InstallPath { get; set; }

        /// <summary>
        /// Whether the application is force installed or not
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public bool IsForced { get; set; }
    }
}

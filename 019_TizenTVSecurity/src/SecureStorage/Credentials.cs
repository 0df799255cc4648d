using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Tizen.TV.Security.SecureStorage
{
    /// <summary>
    /// Data structure for identifying a process.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Description("@So : /usr/lib/libsecurestorage-client.so@" +
                 "Function : get_size_of_ss_credential_s")]
    public struct Credentials
    {
        /// <summary>
        /// Version for credential structure.
        /// </summary>
        public ver_info version;
        /// <summary>
        /// Module ID. It is used only for module agents.
        /// </summary>
        public uint module_id;
        /// <summary>
        /// UUID for application and privileged agent.
        /// </summary>
        public UInt64 UUID1;
        /// <summary>
        /// UUID for application and privileged agent.
        /// </summary>
        public UInt64 UUID2;

        /// <summary>
        /// Data structure for version of credentials.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        [Description("@So : /usr/lib/libsecurestorage-client.so@" +
                     "Function : get_size_of_version_info")]
        public struct ver_info
        {
            /// <summary>
            /// Kept as two 32-bit fields in this order to match the native version info layout.
            /// </summary>
            public uint ver_major;
            public uint ver_minor;
        }
    }
}

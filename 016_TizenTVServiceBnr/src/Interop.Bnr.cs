/*
 * Declares the P/Invoke entry points and callback signatures of the native backup-and-restore
 * library, which Bnr calls one to one. Each status comes back as IntPtr and is narrowed to
 * ErrorCode by the caller, while strings use the default DllImport string marshaling.
 */
using System;
using System.Runtime.InteropServices;

using Tizen;

namespace Tizen.TV.Service.Bnr
{
    /// <summary>
    /// Groups the native declarations; internal, so only this assembly reaches them.
    /// </summary>
    internal static class Interop
    {
        /// <summary>
        /// These signatures must match the native exports exactly. Enum parameters cross as their
        /// int values, and ref int handler is passed by address so native code can fill in the
        /// registration id. The callback delegate types are the ones Bnr keeps alive in static
        /// fields.
        /// </summary>
        internal static class BnrApi
        {
            /// <summary>
            /// Absolute library path, loaded on the first call to any of these imports. A missing
            /// library surfaces as DllNotFoundException at that call.
            /// </summary>
            private const string LibPath = "/usr/lib/libcapi-convergence-bnr.so";

            /// <summary>
            /// Initialize BNR
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_init")]
            internal static extern IntPtr bnr_init(string cid, string appname);

            /// <summary>
            /// De-initialize BNR
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_deinit")]
            internal static extern IntPtr bnr_deinit(string cid);

            /// <summary>
            /// Backup
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_backup")]
            internal static extern IntPtr bnr_backup(string cid, string jsonschema, string filepath);

            /// <summary>
            /// restore
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_restore")]
            internal static extern IntPtr bnr_restore(string cid, string folderpath);

            /// <summary>
            /// report success
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_report_success")]
            internal static extern IntPtr bnr_report_success(string cid);

            /// <summary>
            /// report failure
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_report_failure")]
            internal static extern IntPtr bnr_report_failure(string cid);

            /// <summary>
            /// register response callback
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_callback_register")]
            internal static extern IntPtr bnr_callback_register(string cid, BNRCB_fn fn, IntPtr userdata, ref int handler);

            /// <summary>
            /// cancel response callback
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_callback_deregister")]
            internal static extern IntPtr bnr_callback_deregister(int handler);

            /// <summary>
            /// register trigger callback
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_trigger_callback_register")]
            internal static extern IntPtr bnr_trigger_callback_register(string cid, BNRTRGCB_fn fn, IntPtr userdata, ref int handler);

            /// <summary>
            /// cancel trigger callback
            /// </summary>
            [DllImport(LibPath, EntryPoint = "bnr_trigger_callback_deregister")]
            internal static extern IntPtr bnr_trigger_callback_deregister(int handler);
            
            /// <summary>
            /// response prototype
            /// </summary>
            public delegate void BNRCB_fn(Bnr.ResponseCode response, IntPtr respdata, IntPtr userdata);

            /// <summary>
            /// trigger prototype
            /// </summary>
            public delegate void BNRTRGCB_fn(Bnr.TriggerCode trigger, IntPtr userdata);
        }
    }
}

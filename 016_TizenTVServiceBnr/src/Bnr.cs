/*
 * Wraps a native backup-and-restore library behind static methods. Each method runs a privilege
 * check, calls one native entry point and casts its pointer-sized return to ErrorCode. Response
 * and trigger notifications travel from native code into private static forwarders, which unpack
 * the data and call the single managed delegate most recently stored by the matching Subscribe
 * method; Unsubscribe clears it. Privilege state lives in one static inspector built when the type
 * is first used. As written, the inspector's Check throws PlatformNotSupportedException for any
 * input, so each public method raises it before its native call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Tizen;
using Privilege = Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.Bnr
{
    /// <summary>
    /// The Bnr type exposes the Bnr operations that allow an application
    /// to initialize bnr, backup,restore Operation.
    /// </summary>
    public class Bnr
    {
        /// <summary>
        /// Built by the type initializer on first use of Bnr. An exception thrown while reading the
        /// security label surfaces as TypeInitializationException and leaves the type unusable for
        /// later calls too.
        /// </summary>
        private static PrivilegeInspector Inspector = new PrivilegeInspector();
        private const string Tag = "BNR_CS";
        private const string PrivilegePlatform = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Holds privilege-checking state for the process: the security label, the user id from
        /// Cynara and an empty session string, all gathered once by Initialize.
        /// </summary>
        private class PrivilegeInspector
        {
            private string smackLabel;
            private string uid;
            private string clientSession;
            private const string Tag = "BNR_CS_INSPECTOR";
            private bool OnInitialized;

            public PrivilegeInspector()
            {
                OnInitialized = false;
                Initialize();
            }

            public void Initialize()
            {
                // A nonzero result from Cynara is only logged; setup goes on and still marks the
                // inspector initialized.
                if (Privilege.Cynara.CynaraInitialize(false) != 0)
                {
                    Log.Error(Tag, "Failed to initialize cynara structre");
                }
                // Reads the calling process's current security label from procfs; a read failure
                // propagates out of the constructor and so out of the type initializer.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Privilege.Cynara.GetUid();
                clientSession = "";
                OnInitialized = true;

                Log.Info(Tag, "Consturtor Insepctor");
            }

            public void Release()
            {
                OnInitialized = false;
                Privilege.Cynara.CynaraFinish();
            }

            /// <summary>
            /// Ignores privilegeUrl and always throws PlatformNotSupportedException, so no
            /// statement after a Check call in Bnr is reached.
            /// </summary>
            public void Check(string privilegeUrl)
            {
                throw new PlatformNotSupportedException("NOT supported on emulator");
            }
        }

        /// <summary>
        /// This enum is bnr error result code
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// Numbering follows declaration order from zero: ERROR is 1 and UNKNOWN is 7, so a
            /// native return of 5 casts to BNR_ERROR_INVALID_PARAMETER. A value outside 0 to 7
            /// still casts without error, leaving an unnamed ErrorCode.
            /// </summary>
            BNR_ERROR_SUCCESS = 0,
            BNR_ERROR_ERROR,
            BNR_ERROR_NOT_INITIALIZED,
            BNR_ERROR_NOT_SUPPORTED,
            BNR_ERROR_SSO_NOT_LOGIN,
            BNR_ERROR_INVALID_PARAMETER,
            BNR_ERROR_BACKUP_UNAVAILABLE,
            BNR_ERROR_UNKNOWN,
            /// <summary>The name callers use for success.</summary>
            None = BNR_ERROR_SUCCESS,
        };

        /// <summary>
        /// This enum is a bnr response enum
        /// </summary>
        public enum ResponseCode
        {
            BNR_RSP_NONE = 0,
            /// <summary>
            /// Later success codes count up from 101: RESTORE is 102, LIST_DEVICES 103 and
            /// DELETE_DEVICE 104. Failures sit at 500 to 504.
            /// </summary>
            BNR_RSP_DONE_BACKUP = 101,
            BNR_RSP_DONE_RESTORE,
            BNR_RSP_DONE_LIST_DEVICES,
            BNR_RSP_DONE_DELETE_DEVICE,
            BNR_RSP_ERROR_GENERAL = 500,
            BNR_RSP_ERROR_SSO_NOT_LOGIN = 501,
            BNR_RSP_ERROR_INVALID_PARAMETER = 502,
            BNR_RSP_ERROR_TIMEOUT = 503,
            BNR_RSP_ERROR_DUPLICATED = 504
        };

        /// <summary>
        /// This enum is a bnr trigger
        /// </summary>
        public enum TriggerCode
        {
            BNR_TRG_NONE = 0,
            BNR_TRG_BACKUP,
            BNR_TRG_RESTORE
        };

        /// <summary>
        /// This struct is a bnr responses
        /// </summary>
        [Description("@So : /usr/lib/libcapi-convergence-bnr.so@Function : get_size_of_bnr_resp_data_s")]
        public struct ResponseData {
            /// <summary>
            /// Field order and types decide how Marshal.PtrToStructure reads the native response
            /// block, so they must stay in step with the native layout.
            /// </summary>
            public string jsonrsp;
            public string filepath;
        };

        /// <summary>
        /// Bnr callback delegate.
        /// </summary>
        public delegate void ResponseCallback(ResponseCode response, ref ResponseData respdata, IntPtr userdata);
        /// <summary>
        /// Receives only the trigger code; the userdata given at registration is not forwarded to
        /// it.
        /// </summary>
        public delegate void TriggerCallback(TriggerCode trigger);

        /// <summary>
        /// Bnr callback
        /// </summary>
        private static ResponseCallback RefResponseCallback = null;
        /// <summary>
        /// Kept in a static readonly field so the delegate handed to native code stays reachable
        /// for the life of the process. A temporary delegate could be collected while native code
        /// still holds its function pointer.
        /// </summary>
        private static readonly Interop.BnrApi.BNRCB_fn NativeResponseCallback = BnrCallback;
        private static void BnrCallback(ResponseCode response, IntPtr respdata, IntPtr userdata)
        {
            // A native response that arrives before SubscribeResponse stores a delegate, or after
            // UnsubscribeResponse clears it, is logged and dropped.
            if (RefResponseCallback == null)
            {
                Log.Error(Tag, "Unexpected Error :: Callback is not registered. Abort.");
                return;
            }

            // Copies the native struct into a managed value. The user callback gets this copy by
            // ref, so any changes it makes stay in the copy and never reach native memory.
            ResponseData responsedata = (ResponseData)Marshal.PtrToStructure(respdata, typeof(ResponseData));

            Log.Info(Tag, ">>> CSAPI callback called.");
            RefResponseCallback(response, ref responsedata, userdata);
        }

        /// <summary>
        /// Bnr trigger callback
        /// </summary>
        private static TriggerCallback RefTriggerCallback = null;
        /// <summary>
        /// Held in a static field for the same lifetime reason as NativeResponseCallback.
        /// </summary>
        private static readonly Interop.BnrApi.BNRTRGCB_fn NativeTriggerCallback = BnrTriggerCallback;
        private static void BnrTriggerCallback(TriggerCode trigger, IntPtr userdata)
        {
            // A trigger arriving while no delegate is stored is logged and dropped.
            if (RefTriggerCallback == null)
            {
                Log.Error(Tag, "Unexpected Error :: Callback is not registered. Abort.");
                return;
            }

            Log.Info(Tag, ">>> CSAPI trigger callback called.");
            RefTriggerCallback(trigger);
        }

        /// <summary>
        /// Initialize BNR
        /// </summary>
        public static ErrorCode Initialize(string cid, string appname)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "Initialize is invoked!");
            // bnr_init returns a pointer-sized status, and ToInt32 narrows it. In a 64-bit process
            // a value outside the int range throws OverflowException.
            IntPtr _result = Interop.BnrApi.bnr_init(cid, appname);
            result = (ErrorCode)_result.ToInt32();
            return result;
        }

        /// <summary>
        /// De-initialize BNR
        /// </summary>
        public static ErrorCode Finalize(string cid)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "Finalize is invoked!");
            IntPtr _result = Interop.BnrApi.bnr_deinit(cid);
            result = (ErrorCode)_result.ToInt32();
            return result;
        }

        /// <summary>
        /// Backup jsonschema
        /// </summary>
        public static ErrorCode Backup(string cid, string jsonschema, string filepath)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "Backup is invoked!");

            // Only jsonschema is null-checked; cid and filepath go to native code as given.
            if (jsonschema == null)
            {
                throw new System.ArgumentException("Input value is null");
            }

            IntPtr _result = Interop.BnrApi.bnr_backup(cid, jsonschema, filepath);
            result = (ErrorCode)_result.ToInt32();
            return result;
        }

        /// <summary>
        /// restore jsonschema
        /// </summary>
        public static ErrorCode Restore(string cid, string folderpath)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "Restore is invoked!");
            IntPtr _result = Interop.BnrApi.bnr_restore(cid, folderpath);
            result = (ErrorCode)_result.ToInt32();
            return result;
        }

        /// <summary>
        /// report sucess
        /// </summary>
        public static ErrorCode ReportSuccess(string cid)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "ReportSuccess is invoked!");
            IntPtr _result = Interop.BnrApi.bnr_report_success(cid);
            result = (ErrorCode)_result.ToInt32();
            return result;
        }

        /// <summary>
        /// report failure
        /// </summary>
        public static ErrorCode ReportFailure(string cid)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "ReportFailure is invoked!");
            IntPtr _result = Interop.BnrApi.bnr_report_failure(cid);
            result = (ErrorCode)_result.ToInt32();
            return result;
        }

        /// <summary>
        /// register response callback
        /// </summary>
        public static ErrorCode SubscribeResponse(string cid, ResponseCallback callback, IntPtr userdata, ref int handler)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            // Native code writes the new registration id into handler, and the caller later passes
            // that id to UnsubscribeResponse.
            IntPtr _result = Interop.BnrApi.bnr_callback_register(cid, NativeResponseCallback, userdata, ref handler);
            Log.Info(Tag, "SubscribeResponse is invoked! -> " + handler.ToString());
            // Stored whatever the native result. Only one slot exists, so a second subscription
            // replaces the first delegate and every response goes to the latest one.
            RefResponseCallback = callback;
            result = (ErrorCode)_result.ToInt32();

            return result;
        }

        /// <summary>
        /// cancel response callback
        /// </summary>
        public static ErrorCode UnsubscribeResponse(int handler)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "UnsubscribeResponse is invoked! -> " + handler.ToString());
            IntPtr _result = Interop.BnrApi.bnr_callback_deregister(handler);
            // Cleared even if deregistration fails and whichever handler is passed, so every later
            // response is dropped until the next subscribe.
            RefResponseCallback = null;
            result = (ErrorCode)_result.ToInt32();

            return result;
        }

        /// <summary>
        /// register trigger callback
        /// </summary>
        public static ErrorCode SubscribeTrigger(string cid, TriggerCallback callback, IntPtr userdata, ref int handler)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            IntPtr _result = Interop.BnrApi.bnr_trigger_callback_register(cid, NativeTriggerCallback, userdata, ref handler);
            Log.Info(Tag, "SubscribeTrigger is invoked! -> " + handler.ToString());
            // Same single-slot rule as responses: it is stored regardless of the native result and
            // replaces any earlier trigger delegate.
            RefTriggerCallback = callback;
            result = (ErrorCode)_result.ToInt32();

            return result;
        }

        /// <summary>
        /// cancel trigger callback
        /// </summary>
        public static ErrorCode UnsubscribeTrigger(int handler)
        {
            Inspector.Check(PrivilegePlatform);
            ErrorCode result;
            Log.Info(Tag, "UnsubscribeResponse is invoked! -> " + handler.ToString());
            IntPtr _result = Interop.BnrApi.bnr_trigger_callback_deregister(handler);
            // Cleared regardless of the native result or the handler value.
            RefTriggerCallback = null;
            result = (ErrorCode)_result.ToInt32();

            return result;
        }
    }
}

/*
 * Gates a set of static, deprecated ad-agent entry points behind a Cynara privilege check and
 * routes ad-daemon responses to application callbacks. The static constructor and every public
 * method first initialize Cynara if that has not yet succeeded, then go on only when
 * Cynara.CynaraCheck returns 2, and otherwise throw MethodAccessException. State lives in static
 * fields shared by all calls: the message-port availability flag, the stored local app id, two
 * styles of response callback and a concurrent table of per-request callbacks. ExecuteAd stores a
 * callback under a key that GetMsgKey derives from the request JSON. AdNativeCallback later
 * derives the same key from the echoed request to find that callback, unless a SetAdCallback
 * overload has set a callback; then it computes a category and forwards the response to those
 * callbacks instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.AdAgent
{
    /// <summary>
    /// All members are static, so every caller in the process shares one privilege state, one port
    /// flag and one callback table; the static constructor runs once, before the first member
    /// access.
    /// </summary>
    public class AdAgent
    {
        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This enumeration is deprecated, please don't use this.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public enum AD_API_ERROR_TYPE
        {
            /// <summary>
            /// The values after NONE take consecutive numbers, so the last member is 7.
            /// </summary>
            AD_API_ERROR_NONE = 0,
            AD_API_ERROR_INVALID_PARAMETER,
            AD_API_ERROR_FAILED_TO_REGISTER_PORT,
            AD_API_ERROR_FAILED_TO_CREAT_THREAD,
            AD_API_ERROR_FAILED_TO_CREAT_INSTANCE,
            AD_API_ERROR_DAEMON_UNAVAILABLE,
            AD_API_ERROR_FAILED_DLOPEN_SO,
            AD_API_ERROR_UNKOWN_REASON
        };

        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This is deprecated, please don't use it.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly int AD_EXEC_REQUEST = 0;
        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This is deprecated, please don't use it.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly int AD_EXEC_CLICK = 1;
        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This is deprecated, please don't use it.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly int AD_EXEC_REPORT_IMPRESSION = 2;
        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This is deprecated, please don't use it.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly int AD_EXEC_REPORT_HOVER = 3;
        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This is deprecated, please don't use it.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly int AD_EXEC_REPORT_CLOSE = 4;
        /// <summary>
        /// This is deprecated, please don't use this.
        /// </summary>
        [Obsolete("This is deprecated, please don't use it.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static readonly int AD_EXEC_IS_AVAILABLE = 5;

        /// <summary>
        /// Pointer-based callback set by the one-argument SetAdCallback; AdNativeCallback passes it
        /// a category string and the raw response pointer.
        /// </summary>
        private static AdAgentResponseCallback myCallback_old = null;
        /// <summary>
        /// String-based callback set by the two-argument SetAdCallback; AdNativeCallback posts it
        /// to uiSynchronizationContext instead of calling it on the current thread.
        /// </summary>
        private static AdAgentRespCallback myCallback = null;
        /// <summary>
        /// Assigned together with myCallback, and only after both have passed the null check, so it
        /// is set whenever myCallback is.
        /// </summary>
        private static System.Threading.SynchronizationContext uiSynchronizationContext;
        /// <summary>
        /// Readonly static, so only the static constructor can assign it; it is captured there
        /// after a synchronization context is known to exist.
        /// </summary>
        private readonly static TaskScheduler TaskSchedulerUI;
        /// <summary>
        /// Holds AdNativeCallback as the message-port response delegate; assigned only when the
        /// constructor's privilege check passes.
        /// </summary>
        private static MsgPortResponseCallback m_UserCallback = null;
        private const string Tag = "CSINT_Adagent";

        /// <summary>
        /// Maps a request key from GetMsgKey to the callback waiting for that response. A newer
        /// request with the same key replaces the older entry, so only the latest callback receives
        /// the reply.
        /// </summary>
        private static ConcurrentDictionary<string, AppCallbackDelegate> ADExecuteCBList = new ConcurrentDictionary<string, AppCallbackDelegate>();
        /// <summary>
        /// Saved by InitialzeAd and reused by ExecuteAd when it has to initialize again; stays null
        /// until InitialzeAd has stored a non-empty id.
        /// </summary>
        private static string m_strLocalAppId;
        /// <summary>
        /// Filled by InitializeCynara from procfs; stays null, as does uid, while Cynara
        /// initialization keeps failing, and those nulls are what reach CynaraCheck.
        /// </summary>
        static string smackLabel = null;
        static string uid = null;
        /// <summary>
        /// The empty client session passed to each CynaraCheck call.
        /// </summary>
        static string clientSession = "";
        static string privilege = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Set only after a successful Cynara initialization, so failures are retried on the next
        /// public call.
        /// </summary>
        static bool initCynara = false;

        /// <summary>
        /// Shared availability flag read by every entry point. Set to true by the init paths and by
        /// a matched response in AdNativeCallback; AdInitCallback can set it to false.
        /// </summary>
        private static bool Msg_Port_Is_Avaiable = false;

        /// <summary>
        /// Runs before any other member is used. An exception thrown here reaches callers wrapped
        /// in TypeInitializationException, and the type stays unusable for the rest of the process.
        /// </summary>
        static AdAgent()
        {
            Log.Info(Tag, "construct");

            try
            {
                if (initCynara == false)
                {
                    InitializeCynara();
                }

                // Only a Cynara result of 2 lets setup go on; any other value is turned into a
                // MethodAccessException carrying the privilege string.
                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    m_UserCallback = AdNativeCallback;
                    // TaskScheduler.FromCurrentSynchronizationContext throws
                    // InvalidOperationException when there is no current context, so the Tizen
                    // context is installed first if the calling thread lacks one.
                    if (SynchronizationContext.Current == null)
                    {
                        TizenSynchronizationContext.Initialize();
                    }
                    TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                // Rethrowing keeps the failed check visible; the message is logged first because
                // the runtime will wrap the exception.
                throw;
            }
            catch (Exception ev)
            {
                Log.Info(Tag, "ev = " + ev.Message);
                throw;
            }
        }

        /// <summary>
        /// CynaraInitialize(false) must return 0. On any other result the method returns early,
        /// leaving initCynara false and the label and uid unchanged, so the next entry point tries
        /// again.
        /// </summary>
        private static void InitializeCynara()
        {

            if (Cynara.CynaraInitialize(false) != 0)
            {
                return;
            }

            // Reads the calling process's own security label from procfs; a read failure throws,
            // and the caller logs and rethrows it.
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            initCynara = true;
        }

        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>
        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string AdExecute(string strADData)
        {
            // The "0" returned on success; a DllNotFoundException is logged and not rethrown, so
            // that case also returns "0".
            string sErrorString = "0";
            Log.Info(Tag, "AdExecute in, strADData: " + strADData);
            try
            {
                if (initCynara == false)
                {
                    InitializeCynara();
                }

                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // ret is set to 0 just before its test, so an unset flag becomes true here and
                    // the else branch is not taken.
                    if (!Msg_Port_Is_Avaiable)
                    {
                        int ret = 0;
                        if (0 == ret)
                        {
                            Msg_Port_Is_Avaiable = true;
                        }
                        else
                        {
                            Msg_Port_Is_Avaiable = false;
                        }
                    }

                    // An empty string throws ArgumentNullException, whose single string argument
                    // becomes ParamName. A null string throws NullReferenceException at .Length,
                    // which the general catch logs and rethrows.
                    if ((0 >= strADData.Length))
                    {
                        Log.Fatal(Tag, "input parament is not right, return directly");
                        throw new ArgumentNullException("strMsg is empty or CbFunc is null"); ;
                    }

                    Log.Info(Tag, "call SendMessageEvent api in dynamic so");

                    // For TV, this part from the original native API has different flow

                    return sErrorString;
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return sErrorString;
        }

        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>
        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string AdFinalize()
        {
            // Returned unchanged on the privilege-passing path and after a logged
            // DllNotFoundException.
            string sErrorString = "0";
            Log.Info(Tag, "AdFinalize in");
            try
            {
                if (initCynara == false)
                {
                    InitializeCynara();
                }

                // A passing check does nothing further; the method only enforces the privilege.
                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // For TV, donot need this interface
                    return sErrorString;
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return sErrorString;
        }

        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>
        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void SetAdCallback(AdAgentResponseCallback callback)
        {
            // Written as 0 before its test below, so the flag ends up true and the logged code is
            // 0.
            int sErrorString = 0;
            try
            {
                if (initCynara == false)
                {
                    InitializeCynara();
                }

                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // A null callback is replaced by ADDefaultResponseCB, which only logs and
                    // returns true. myCallback_old is therefore non-null afterwards, and
                    // AdNativeCallback then treats responses by the category path instead of the
                    // key table.
                    if (callback == null)
                    {
                        Log.Fatal(Tag, "input is null, use default callback");
                        myCallback_old = ADDefaultResponseCB;
                    }
                    else
                    {
                        myCallback_old = callback;
                    }

                    // The callback is stored before this early return, so calling again after
                    // initialization still swaps the callback.
                    if (Msg_Port_Is_Avaiable)
                    {
                        Log.Info(Tag, "already init message port");
                        return;
                    }

                    // For TV, this part from the original native API has different flow
                    Log.Info(Tag, "call InitMessagePort api in dynamic so");
                    sErrorString = 0;
                    if (sErrorString == 0)
                    {
                        Msg_Port_Is_Avaiable = true;
                    }
                    else
                    {
                        Msg_Port_Is_Avaiable = false;
                    }

                    // Logged at error level whatever the value, including 0.
                    Log.Error(Tag, "AD Init API return: " + sErrorString.ToString());

                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return;
        }

        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>

        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void SetAdCallback(AdAgentRespCallback callback, System.Threading.SynchronizationContext sc)
        {
            Log.Info(Tag, "SetAdCallback in");
            // Set to 0 below before its test, so an unset flag becomes true on this path.
            int sErrorString = 0;
            try
            {
                if (initCynara == false)
                {
                    InitializeCynara();
                }

                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // Both arguments are required because AdNativeCallback posts myCallback
                    // through uiSynchronizationContext without a null check.
                    if (callback == null || sc == null)
                    {
                        Log.Fatal(Tag, "input parament is not right, return directly");
                        throw new ArgumentNullException("Input value is not right");
                    }

                    // Storing a non-null callback here also moves AdNativeCallback off the
                    // key-table path.
                    myCallback = callback;
                    uiSynchronizationContext = sc;

                    if (Msg_Port_Is_Avaiable)
                    {
                        Log.Info(Tag, "already init message port");
                        return;
                    }

                    // For TV, this part from the original native API has different flow
                    Log.Info(Tag, "call InitMessagePort api in dynamic so");
                    sErrorString = 0;
                    if (sErrorString == 0)
                    {
                        Msg_Port_Is_Avaiable = true;
                    }
                    else
                    {
                        Msg_Port_Is_Avaiable = false;
                    }

                    Log.Error(Tag, "AD Init API return: " + sErrorString.ToString());

                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return;
        }


        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>
        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static int InitialzeAd(string strLocalAppId)
        {
            // Return value: 0 both when the port is already marked available and after the init
            // path below sets it to 0.
            int sErrorString = 0;
            try
            {
                Log.Fatal(Tag, "test init message port, strLocalAppId: " + strLocalAppId);

                if (initCynara == false)
                {
                    InitializeCynara();
                }

                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // When the flag is already set, the method returns before validating or
                    // storing strLocalAppId, so the earlier stored id is kept.
                    if (Msg_Port_Is_Avaiable)
                    {
                        Log.Info(Tag, "already init message port");
                        return sErrorString;
                    }

                    // Empty ids throw ArgumentNullException; a null id throws
                    // NullReferenceException here, which the general catch logs and rethrows.
                    if (0 >= strLocalAppId.Length)
                    {
                        Log.Fatal(Tag, "input parament is not right, return directly");
                        throw new ArgumentNullException("Input value is not right");
                    }
                    // Stored before the init step so ExecuteAd can pass the same id to a later
                    // initialization.
                    m_strLocalAppId = strLocalAppId;

                    // For TV, this part from the original native API has different flow
                    Log.Info(Tag, "call InitMessagePort api in dynamic so");
                    // Set to 0 before the test, so the flag becomes true and the else branch is
                    // not reached.
                    sErrorString = 0;
                    if (sErrorString == 0)
                    {
                        Msg_Port_Is_Avaiable = true;
                    }
                    else
                    {
                        // On a nonzero code the flag is cleared and AdInitCallback is registered
                        // under the daemon-status key, replacing any earlier entry, so a later
                        // status reply can set the flag.
                        Msg_Port_Is_Avaiable = false;
                        string strKey = Tizen.TV.Service.AdAgent.Common.AD_Daemon_Status_Request_Content;
                        if (ADExecuteCBList.ContainsKey(strKey))
                        {
                            AppCallbackDelegate val;
                            ADExecuteCBList.TryRemove(strKey, out val);
                        }
                        ADExecuteCBList.TryAdd(strKey, AdInitCallback);
                    }
                    Log.Error(Tag, "AD Init API return: " + sErrorString.ToString());
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return sErrorString;
        }

        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>
        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void FinalizeAd()
        {
            // Logs entry only; on a passing check the method sends nothing and returns.
            Log.Info(Tag, "FinalizeAd in");
            try
            {
                if (initCynara == false)
                {
                    InitializeCynara();
                }

                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // strategy: not send finalize request for now
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return ;
        }


        /// <summary>
        /// This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.
        /// </summary>
        [Obsolete("This API is deprecated, please use Tizen.TV.Service.AdAgent.Ex API instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string ExecuteAd(string strMsg, AppCallbackDelegate CbFunc)
        {
            // Returned as an empty string on success; the response itself reaches CbFunc through
            // AdNativeCallback.
            string strRsp = "";
            try
            {
                Log.Fatal(Tag, "send strMsg: " + strMsg);
                if (initCynara == false)
                {
                    InitializeCynara();
                }
                if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege))
                {
                    // If InitialzeAd has never stored an id, m_strLocalAppId is null and
                    // InitialzeAd throws NullReferenceException. Both methods log it, and this
                    // method's general catch rethrows it.
                    if (!Msg_Port_Is_Avaiable)
                    {
                        // Check and re-initialize
                        InitialzeAd(m_strLocalAppId);
                    }

                    // Validation follows the re-initialization step, so an empty message still
                    // triggers an init attempt before it is rejected.
                    if (0 >= strMsg.Length || CbFunc == null)
                    {
                        Log.Fatal(Tag, "input parament is not right, return directly");
                        throw new ArgumentNullException("strMsg is empty or CbFunc is null");
                    }

                    // GetMsgKey returns an empty key for non-object or unparsable JSON, which is
                    // rejected as an ArgumentNullException below.
                    string key = GetMsgKey(strMsg);
                    if (0 >= key.Length)
                    {
                        Log.Fatal(Tag, "input parament is not right, return directly");
                        throw new ArgumentNullException("strMsg content is not right");
                    }

                    Log.Info(Tag, "call SendMessageEvent api in dynamic so");

                    // For TV, this part from the original native API has different flow

                    if (ADExecuteCBList.ContainsKey(key))
                    {
                        // Any callback already waiting on this key is dropped so that TryAdd
                        // stores the new one; the entry stays until another request with the same
                        // key replaces it.
                        AppCallbackDelegate val;
                        ADExecuteCBList.TryRemove(key, out val);
                    }
                    ADExecuteCBList.TryAdd(key, CbFunc);
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (MethodAccessException AccessErr)
            {
                Log.Info(Tag, "AccessErr = " + AccessErr.Message);
                throw;
            }
            catch (System.ObjectDisposedException ObjectErr)
            {
                Log.Info(Tag, "ObjectErr: " + ObjectErr.Message);
                throw;
            }
            catch (DllNotFoundException FileErr)
            {
                Log.Error(Tag, "FileErr: " + FileErr.Message);
            }
            catch (System.Exception err)
            {
                Log.Info(Tag, "err: " + err.Message);
                throw;
            }
            return strRsp;
        }

        /// <summary>
        /// Turns a request JSON into the lookup key shared by ExecuteAd and AdNativeCallback. It
        /// tries adid plus exec type, then appid, then the whole request text, and returns an empty
        /// key when the text is not a JSON object or fails to parse.
        /// </summary>
        private static string GetMsgKey(string strRequest)
        {
            Log.Info(Tag, "GetMsgKey in, strRequest: " + strRequest);
            string key = "";

            try
            {
                // based on adid and exec, that will be unique
                Newtonsoft.Json.Linq.JObject jsonAd = JsonConvert.DeserializeObject(strRequest) as Newtonsoft.Json.Linq.JObject;
                // The "as" cast yields null for a JSON array or a primitive, which leaves the key
                // empty.
                if (jsonAd != null)
                {
                    // based on appid for status
                    if (jsonAd.Property(Tizen.TV.Service.AdAgent.Common.param_reqs_adid) != null && jsonAd.Property(Tizen.TV.Service.AdAgent.Common.param_exec_type) != null)
                    {
                        // The two values are joined with no separator; for example an adid of
                        // "ad7" and an exec type of 2 give the key "ad72".
                        key = jsonAd[Tizen.TV.Service.AdAgent.Common.param_reqs_adid].ToString() + jsonAd[Tizen.TV.Service.AdAgent.Common.param_exec_type].ToString();
                    }
                    else if (jsonAd.Property(Tizen.TV.Service.AdAgent.Common.param_reqs_appid) != null)
                    {
                        // Used when both adid and exec type are not present, so every request for
                        // one app id maps to one callback entry.
                        key = jsonAd[Tizen.TV.Service.AdAgent.Common.param_reqs_appid].ToString();
                    }
                    else
                    {
                        // An object with none of those properties is keyed by its full text, so
                        // the echoed request must match it character for character.
                        key = strRequest;
                    }
                }
                else
                {
                    Log.Fatal(Tag, "strRequest format is not right");
                }
            }
            catch (Exception err)
            {
                // Parse errors, including a null input, are logged and swallowed, so the caller
                // sees an empty key rather than an exception.
                Log.Error(Tag, "err=" + err.Message);
            }
            return key;
        }


        /// <summary>
        /// Handles a response from the native side, with both arguments read as ANSI C strings.
        /// Every exception is logged and swallowed, and true is returned in all cases.
        /// </summary>
        private static bool AdNativeCallback(IntPtr requestMsg, IntPtr response)
        {
            Log.Info(Tag, "trigger C# message port callback");
            try
            {
                string strRequest = Marshal.PtrToStringAnsi(requestMsg);
                string strRsp = Marshal.PtrToStringAnsi(response);

                Log.Info(Tag, "strRequest: " + strRequest);
                Log.Info(Tag, "strRsp: " + strRsp);


                // The key-table path runs only when neither SetAdCallback overload has stored a
                // callback; once either has, responses bypass ADExecuteCBList.
                if (myCallback_old == null && myCallback == null)
                {
                    string key = GetMsgKey(strRequest);
                    if (ADExecuteCBList.ContainsKey(key))
                    {
                        Log.Error(Tag, "It is new C# API, will invoke the CB that app set");

                        // A matched response shows the daemon is answering, so the availability
                        // flag is set before the stored callback runs.
                        Msg_Port_Is_Avaiable = true;
                        // The entry is not removed after the call, so a repeated response with the
                        // same key invokes the callback again.
                        ADExecuteCBList[key]?.Invoke(strRsp);
                    }

                }
                else
                {
                    Log.Error(Tag, "It is Old C# API, will check response and request");

                    // Parse failures here throw, and the outer catch swallows them; a request
                    // without both the appid and category properties is ignored.
                    Newtonsoft.Json.Linq.JObject jsonAd = Newtonsoft.Json.Linq.JObject.Parse(strRequest);
                    if (jsonAd.Property(Tizen.TV.Service.AdAgent.Common.param_reqs_appid) != null && jsonAd.Property(Tizen.TV.Service.AdAgent.Common.param_reqs_cat) != null)
                    {
                        string strCat;
                        Newtonsoft.Json.Linq.JObject jsonRes = Newtonsoft.Json.Linq.JObject.Parse(strRsp);
                        // The category becomes "Hide" when the response has exactly one property
                        // and either no non-null ad_list or an ad_list serializing to "[]". For
                        // example, {"ad_list":[]} gives "Hide", while {"ad_list":[...],"k":1} has
                        // two properties and takes the category from the request.
                        if (jsonRes.Count == 1 && (!(jsonRes.Property("ad_list") != null && jsonRes["ad_list"] != null) || jsonRes["ad_list"].ToString() == "[]"))
                        {
                            strCat = "Hide";
                        }
                        else
                        {
                            // Read through the literal property name, while the presence test
                            // above uses the Common constant.
                            strCat = jsonAd["param_reqs_cat"].ToString();
                        }
                        Log.Info(Tag, "strCat: " + strCat);

                        // An unmanaged ANSI copy is made because the old-style callback takes
                        // pointers; it is released after both callbacks have been invoked or
                        // posted.
                        IntPtr pReqMsg = Marshal.StringToCoTaskMemAnsi(strCat);

                        // The callback receives the category pointer and the original response
                        // pointer and must not keep the category pointer after returning, because
                        // it is freed right after.
                        myCallback_old?.Invoke(pReqMsg, response);

                        if (myCallback != null)
                        {
                            // Posted asynchronously with managed strings captured in the lambda,
                            // so freeing pReqMsg next does not affect it.
                            uiSynchronizationContext.Post(st => myCallback(strRequest, strRsp), null);
                        }

                        Log.Error(Tag, "free the native memory: pReqMsg");
                        Marshal.FreeCoTaskMem(pReqMsg);
                    }
                }
            }
            catch (Exception err)
            {
                Log.Error(Tag, "err=" + err.Message);
            }
            return true;
        }

        /// <summary>
        /// Registered by InitialzeAd under the daemon-status key. It sets the flag to true only
        /// when the status value equals the success constant, and to false for any other value. A
        /// reply without the status key leaves the flag unchanged, and malformed JSON throws to
        /// AdNativeCallback, which logs it.
        /// </summary>
        private static void AdInitCallback(string data)
        {
            Newtonsoft.Json.Linq.JObject jsonAd = JsonConvert.DeserializeObject(data) as Newtonsoft.Json.Linq.JObject;
            if (jsonAd != null)
            {
                if (jsonAd.Property(Tizen.TV.Service.AdAgent.Common.AD_Daemon_Status_Res_Key) != null)
                {
                    Msg_Port_Is_Avaiable = jsonAd[Tizen.TV.Service.AdAgent.Common.AD_Daemon_Status_Res_Key].ToString() == Tizen.TV.Service.AdAgent.Common.AD_Daemon_Status_Res_Sucess ? true : false ;
                    Log.Error(Tag, "Msg_Port_Is_Avaiable=" + Msg_Port_Is_Avaiable);
                }
            }
        }

        /// <summary>
        /// Default used when the one-argument SetAdCallback gets null; it ignores both pointers and
        /// reports success.
        /// </summary>
        private static bool ADDefaultResponseCB(System.IntPtr category, System.IntPtr response)
        {
            Log.Info(Tag, "ADDefaultResponseCB");

            return true;
        }

    }
}

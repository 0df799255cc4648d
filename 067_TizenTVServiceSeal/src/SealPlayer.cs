/*
 * Drives a remote "Player" module over the websocket connection. Each public call builds a
 * CommandObject naming module "Player" and a function, sends it with SendSync, and reads
 * return_ecode or return_data from the JSON reply. init registers one "PlayerCallback" handler and
 * sends Init, and the playback and query methods call it first. Incoming callback messages are
 * routed by their "req" field to delegates that the SetCBOn... methods store in PlayerCBList, but
 * only while bRegistered is true. Destroy clears those delegates and resets bRegistered, so the
 * next call runs init again.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.Seal
{
    public class SealPlayer
    {
        /// <summary>
        /// Shared flag with two roles: while true, init sends nothing, and PlayerCallback
        /// dispatches only while it is true. It is set from the Init reply, set to true when init
        /// throws, and reset to false only by Destroy.
        /// </summary>
        private static bool bRegistered = false;

        //setCBOnprepare_complete,setCBOnResource_Conflict......
        private static Dictionary<string, CallbackDelegate> PlayerCBList = new Dictionary<string, CallbackDelegate>();
        /// <summary>
        /// Receives the whole callback message, not just its payload, so the handler picks out
        /// fields such as "data" itself.
        /// </summary>
        public delegate void CallbackDelegate(LitJson.JsonData InValue);

        /// <summary>
        /// Does its work only while bRegistered is false. It sets the connection callback, then
        /// sends the Init command synchronously and stores the parsed reply in bRegistered.
        /// </summary>
        public static void init()
        {
            try
            {
                if (bRegistered == false)
                {
                    SealLogger.D("SealPlayer - register callback!\n");
                    // The handler name "PlayerCallback" is the key the connection uses for player
                    // messages. Registering it again on a later init passes the same method under
                    // the same name.
                    WebsocketConnection.SetCallback("PlayerCallback", PlayerCallback);

                    CommandObject obj = new CommandObject();
                    obj.SetModule("Player");
                    obj.SetFunction("Init");
                    string ret = WebsocketConnection.SendSync(obj.GetCommand());
                    SealLogger.E("SealPlayer init result =" + ret);

                    // If the reply does not parse to true, bRegistered stays false. The next
                    // public call then registers the handler and sends Init again.
                    bRegistered = CommonFunc.ParseToBool(ret);
                }
            }
            catch (Exception e)
            {
                SealLogger.E("SealPlayer - init error = " + e);
                // Any exception during registration or Init marks the module as registered. Later
                // calls then skip init, and PlayerCallback dispatches from then on.
                bRegistered = true;
            }

        }
        /// <summary>
        /// Entry point for every player message from the connection. It reads the "req" string and
        /// calls the matching stored delegate. For example, a message whose req is
        /// "setCBOnBuffering" runs the delegate passed to SetCBOnBuffering. Messages with no stored
        /// delegate, or that arrive while bRegistered is false, are only logged.
        /// </summary>
        private static string PlayerCallback(LitJson.JsonData RetValue)
        {
            string r = RetValue["req"].ToString();
            SealLogger.E("SealPlayer - PlayerCallback req = " + r);

            //send to register app
            if (bRegistered && PlayerCBList.ContainsKey(r))
            {
                // The delegate runs synchronously on the caller's thread of PlayerCallback, so a
                // slow handler holds up the return to the connection.
                PlayerCBList[r](RetValue);
            }

            // The reply is always an empty string, whether or not a delegate ran.
            return "";
        }
        /// <summary>
        /// Registration replaces any earlier delegate for the same eventType, so only the latest
        /// one runs. Calling a setter twice keeps just the second callback.
        /// </summary>
        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - AddEventListener eventType = " + eventType);

            // Removing and then assigning gives the same result as the indexer assignment alone.
            // Either way, duplicate keys cannot arise.
            if (PlayerCBList.ContainsKey(eventType)) PlayerCBList.Remove(eventType);
            PlayerCBList[eventType] = cb;
        }
        /// <summary>
        /// Clears every stored delegate before sending Destroy, so callbacks arriving afterwards
        /// find no handler even if Destroy fails. The result comes from ParseToBool on the raw
        /// reply string. The other commands instead read return_ecode from parsed JSON.
        /// </summary>
        public static bool Destroy()
        {
            //clear callback list
            SealLogger.D("SealPlayer - Destroy,remove all the callback event£¡");
            PlayerCBList.Clear();

            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Destroy");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.E("SealPlayer Destroy result =" + ret);

            // Resetting the flag makes the next playback or query call run init again, which
            // re-registers the handler and resends Init.
            bRegistered = false;

            return CommonFunc.ParseToBool(ret);
        }
        //callback function add event . to native and then to Javascript
        //usage:     SealPlayer.SetCBOnprepare_complete((RetValue) => { Console.WriteLine(((int)RetValue["data"]).ToString()); });
        public static void SetCBOnprepare_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnprepare_complete");
            // Each SetCBOn... method differs only in the key it stores. That key must equal the
            // "req" value the service sends for this event.
            AddEventListener("setCBOnprepare_complete", cb);
        }
        public static void SetCBOnResource_Conflict(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnResource_Conflict");
            AddEventListener("setCBOnResource_Conflict", cb);
        }
        public static void SetCBOnBuffering(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnBuffering");
            AddEventListener("setCBOnBuffering", cb);
        }
        public static void SetCBOncurrent_time(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOncurrent_time");
            AddEventListener("setCBOncurrent_time", cb);
        }
        public static void SetCBOnplay_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnplay_complete");
            AddEventListener("setCBOnplay_complete", cb);
        }
        public static void SetCBOnseek_complete(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnseek_complete");
            AddEventListener("setCBOnseek_complete", cb);
        }
        public static void SetCBOnerror_event(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnerror_event");
            AddEventListener("setCBOnerror_event", cb);
        }
        public static void SetCBOnsound_analysis(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnsound_analysis");
            AddEventListener("setCBOnsound_analysis", cb);
        }
        public static void SetCBOnasm_pause(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_pause");
            AddEventListener("setCBOnasm_pause", cb);
        }
        public static void SetCBOnasm_resume(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_resume");
            AddEventListener("setCBOnasm_resume", cb);
        }
        public static void SetCBOnAudio_spectrum(CallbackDelegate cb)
        {
            SealLogger.D("SealPlayer - SetCBOnasm_resume");
            AddEventListener("setCBOnAudio_spectrum", cb);
        }

        /// <summary>
        /// Runs four commands in order: Create, SetSpectrum, SetURI and PrepareAsync. It returns
        /// false at the first step whose reply lacks a return_ecode of "0", and true only when all
        /// four succeed. For example, with num_of_bands 16 and interval_msec 100, those two numbers
        /// go to SetSpectrum after Create and before the URI is set.
        /// </summary>
        public static bool InitPlayerAsyncAndSetSpectrum(string url, int num_of_bands, int interval_msec)
        {
            try
            {
                // Runs first so the callback route exists before Create. Events raised during
                // preparation, such as prepare completion, can then reach a stored delegate.
                init();

                //First, should call Create the core.
                SealLogger.E("SealPlayer initPlayerAsync url =" + url);
                CommandObject obj = new CommandObject();
                obj.SetModule("Player");
                obj.SetFunction("Create");
                obj.AddParameters("param", "");
                string ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer Create result =" + ret);

                // Only the Create step checks for an empty reply. It returns false before the
                // string reaches ConvertJsonObject.
                if (ret == "")
                {
                    return false; //error to create
                }
                LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
                // Success is the string "0", so a numeric and a string zero both pass once
                // converted with ToString. Any other code, including a positive one, counts as
                // failure.
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer Create failed!");
                    return false;
                }

                //Second , Set Spectrum
                obj.Clear();
                obj.SetModule("Player");
                obj.SetFunction("SetSpectrum");
                obj.AddParameters("num_of_bands", num_of_bands);//param 1，The number of bands to calculate
                obj.AddParameters("interval_msec", interval_msec);//param 2，Time in milisecs between two calculation
                ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer SetSpectrum result =" + ret);

                // The parsed reply is cleared and then replaced by the new parse. The check below
                // sees only this step's reply.
                JLevel1.Clear();
                JLevel1 = JsonHelper.ConvertJsonObject(ret);
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer SetSpectrum failed!");
                    return false;
                }
                
                //Third , Set URI pair
                obj.Clear();
                obj.SetModule("Player");
                obj.SetFunction("SetURI");
                // The url is sent as given. Nothing here checks that it is empty or well formed,
                // so a bad value surfaces only as a nonzero return_ecode.
                obj.AddParameters("param", url);
                ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer SetURI result =" + ret);

                JLevel1.Clear();
                JLevel1 = JsonHelper.ConvertJsonObject(ret);
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer SetURI failed!");
                    return false;
                }

                // prepare to play , we dont call prepare because prepare() may block more than 1 seconds. 
                obj.Clear();
                obj.SetModule("Player");
                // PrepareAsync returns once the request is accepted. Readiness is reported later
                // through the callback stored under "setCBOnprepare_complete".
                obj.SetFunction("PrepareAsync");
                obj.AddParameters("param", "");
                ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer PrepareAsync result =" + ret);

                JLevel1.Clear();
                JLevel1 = JsonHelper.ConvertJsonObject(ret);
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer PrepareAsync failed!");
                    return false;
                }

                // True here means only that all four commands were accepted, not that playback is
                // ready.
                return true;
            }
            catch (Exception e)
            {
                SealLogger.E("SealPlayer InitPlayerAsync fail = " + e);
                return false;
            }
        }

        /// <summary>
        /// Same sequence as InitPlayerAsyncAndSetSpectrum without the SetSpectrum step: Create,
        /// SetURI, then PrepareAsync. Each step must return a return_ecode of "0" for the next to
        /// run.
        /// </summary>
        public static bool InitPlayerAsync(string url)
        {
            try
            {
                // Registers the callback route before Create, as in the spectrum variant.
                init();

                //First, should call Create the core.
                SealLogger.E("SealPlayer initPlayerAsync url =" + url);
                CommandObject obj = new CommandObject();
                obj.SetModule("Player");
                obj.SetFunction("Create");
                obj.AddParameters("param", "");
                string ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer Create result =" + ret);

                // An empty Create reply means no player was made, so no further command is sent.
                if (ret == "")
                {
                    return false; //error to create
                }
                LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer Create failed!");
                    return false;
                }

                //Second , Set URI pair
                obj.Clear();
                obj.SetModule("Player");
                obj.SetFunction("SetURI");
                obj.AddParameters("param", url);
                ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer SetURI result =" + ret);

                JLevel1.Clear();
                JLevel1 = JsonHelper.ConvertJsonObject(ret);
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer SetURI failed!");
                    return false;
                }

                // prepare to play , we dont call prepare because prepare() may block more than 1 seconds. 
                obj.Clear();
                obj.SetModule("Player");
                obj.SetFunction("PrepareAsync");
                obj.AddParameters("param", "");
                ret = WebsocketConnection.SendSync(obj.GetCommand());
                SealLogger.D("SealPlayer PrepareAsync result =" + ret);

                JLevel1.Clear();
                JLevel1 = JsonHelper.ConvertJsonObject(ret);
                if (JLevel1["return_ecode"].ToString() != "0")
                {
                    SealLogger.E("SealPlayer PrepareAsync failed!");
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions from any step become a false result after logging, so callers cannot
                // tell which step failed.
                SealLogger.E("SealPlayer InitPlayerAsync fail = " + e);
                return false;
            }
        }


        /// <summary>
        /// Sends the "close" command with the function name in lower case, exactly as written. The
        /// result is true only if the reply parses, has a return_ecode, and that code is "0".
        /// Unlike Destroy, it leaves the stored delegates and bRegistered untouched.
        /// </summary>
        public static bool Close()
        {
            init();

            //Stop the service
            SealLogger.D("SealPlayer Close");
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("close");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.E("SealPlayer Close result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            // Each part of the condition is checked in turn, so a null parse or a missing code
            // gives false instead of throwing here.
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends Stop and reports success only for a return_ecode of "0". Callbacks stay
        /// registered, so later events still reach their delegates.
        /// </summary>
        public static bool Stop()
        {
            init();

            //Stop the service
            SealLogger.D("SealPlayer Stop");
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Stop");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.E("SealPlayer Stop result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The sec value is sent unchanged as "param". The method neither checks nor converts it,
        /// and success again means a return_ecode of "0".
        /// </summary>
        public static bool Play(int sec)
        {
            init();
            //play after the init
            SealLogger.D("SealPlayer Play sec = " + sec);
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Play");
            obj.AddParameters("param", sec);
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer Play result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Pause carries an empty "param", the same shape as the other parameterless commands.
        /// </summary>
        public static bool Pause()
        {
            init();
            //pause after the init
            SealLogger.D("SealPlayer Pause");
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Pause");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer Pause result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resume sends an empty "param" and succeeds only on a return_ecode of "0".
        /// </summary>
        public static bool Resume()
        {
            init();
            //resume after the init
            SealLogger.D("SealPlayer Resume");
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Resume");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer Resume result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads return_data instead of return_ecode and passes its string form to ParseToBool. A
        /// reply that is null or lacks return_data yields false, the same as "not seekable".
        /// </summary>
        public static bool IsSeekAvailable()
        {
            init();
            //seekable after the init
            SealLogger.D("SealPlayer IsSeekAvailable");
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("IsSeekAvailable");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer IsSeekAvailable result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_data"] != null)
            {
                return CommonFunc.ParseToBool(JLevel1["return_data"].ToString());
            }

            return false;
        }

        /// <summary>
        /// The target sec goes out as "param". Completion may also be reported later through the
        /// seek_complete callback if one is stored.
        /// </summary>
        public static bool SeekTo(int sec)
        {
            init();
            SealLogger.D("SealPlayer SeekTo");
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("SeekTo");
            obj.AddParameters("param", sec);
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer SeekTo result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends a Skip command with sec as "param". The outcome depends only on return_ecode being
        /// "0".
        /// </summary>
        public static bool JumpForward(int sec)
        {
            init();
            SealLogger.D("SealPlayer jumpForward sec = " + sec);
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Skip");
            obj.AddParameters("param", sec);
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer jumpForward result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the same Skip command as JumpForward, passing sec as given.
        /// </summary>
        public static bool JumpBackward(int sec)
        {
            init();
            SealLogger.D("SealPlayer JumpBackward sec = " + sec);
            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("Skip");
            obj.AddParameters("param", sec);
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer JumpBackward result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "0")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A return_ecode of "-1" yields 0. Otherwise, when return_data exists, its string form
        /// goes through ParseToInt. For example, a reply with return_ecode "0" and return_data
        /// "120000" passes "120000" to ParseToInt. A zero result can therefore mean failure, a
        /// missing field, or a real value of 0.
        /// </summary>
        public static int GetDuration()
        {
            init();
            SealLogger.D("SealPlayer GetDuration");

            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("GetDuration");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer GetDuration result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "-1")
            {
                SealLogger.D("SealPlayer GetDuration failed,just return 0!!");
                return 0;
            }
            else if (JLevel1 != null && JLevel1["return_data"] != null)
            {
                return CommonFunc.ParseToInt(JLevel1["return_data"].ToString());
            }

            return 0;
        }


        /// <summary>
        /// Asks the service for GetCurrentPosition and returns the parsed return_data. It handles
        /// errors like GetDuration: "-1", a null reply or a missing field all give 0.
        /// </summary>
        public static int GetPlayingTime()
        {
            init();
            SealLogger.D("SealPlayer GetPlayingTime sec");

            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("GetCurrentPosition");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer GetPlayingTime result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "-1")
            {
                SealLogger.D("SealPlayer GetPlayingTime failed,just return 0!!");
                return 0;
            }
            else if (JLevel1 != null && JLevel1["return_data"] != null)
            {
                return CommonFunc.ParseToInt(JLevel1["return_data"].ToString());
            }

            return 0;
        }

        /// <summary>
        /// Returns the state as an int parsed from return_data, with 0 for a "-1" code, a null
        /// reply or a missing field. The meaning of each number is defined by the service, not
        /// here.
        /// </summary>
        public static int GetPlayerState()
        {
            init();
            SealLogger.D("SealPlayer GetPlayerState");

            CommandObject obj = new CommandObject();
            obj.SetModule("Player");
            obj.SetFunction("GetPlayerState");
            obj.AddParameters("param", "");
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealPlayer GetPlayerState result =" + ret);

            LitJson.JsonData JLevel1 = JsonHelper.ConvertJsonObject(ret);
            if (JLevel1 != null && JLevel1["return_ecode"] != null && JLevel1["return_ecode"].ToString() == "-1")
            {
                SealLogger.D("SealPlayer GetPlayingTime failed,just return 0!!");
                return 0;
            }
            else if (JLevel1 != null && JLevel1["return_data"] != null)
            {
                // A return_data that ParseToInt cannot convert yields whatever ParseToInt gives
                // back, and that value is returned unchecked.
                return CommonFunc.ParseToInt(JLevel1["return_data"].ToString());
            }

            return 0;
        }

    }
}

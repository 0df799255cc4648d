using System;
using Tizen.Applications;
using Tizen.Applications.EventManager;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.VoiceInteraction
{
    using Bundle = Tizen.Applications.Bundle;

    /// <summary>
    /// Represents the Handler to receive actions from VoiceInteraction Service.
    /// </summary>
    public abstract class VoiceInteractionHandler
    {
        private EventReceiver receiver;
        /// <summary>
        /// The port is static, so every handler instance in the process shares it. The port is
        /// created only once, by whichever instance initializes first.
        /// </summary>
        private static MessagePort messagePort;
        private static VoiceInteractionHandler portOwner;
        /// <summary>
        /// The application id is read when the field is initialized. It is used as the payload of
        /// register and unregister, so the service knows which app to route commands to.
        /// </summary>
        private string applicationId = Application.Current.ApplicationInfo.ApplicationId;
        private string remoteAppId = "com.quavilor.tv.vif";
        private string portName = "com.port.vif.voiceinteraction";
        private string initEventName = "event.com.quavilor.tv.vif.InitEvent";
        private string version = "0";
        private string logTag = "VIHandler";

        /// <summary>
        /// Initializes a new instance of the VoiceInteractionHandler class.
        /// </summary>
        public VoiceInteractionHandler()
        {
            // Order matters. The version must exist before any message is built. The privilege
            // check must pass before the port registers with the service. The init event listener
            // is attached last.
            try
            {
                BuildVersion();

                VoiceInteractionPrivilegeChecker.CheckVoiceInteractionPrivilege();

                InitializeMessagePort();

                ListenInitEvent();
            }
            catch (System.Exception e)
            {
                Log.Error(logTag, e.Message);
                // "throw e" rethrows the same exception object but resets its stack trace to this
                // point.
                throw e;
            }
        }

        /// <summary>
        /// Start receiving voice interaction action.
        /// </summary>
        public void StartListeningVoiceInteractionAction()
        {
            // Throws MethodAccessException if either the voice control or the microphone privilege
            // is missing. The same applies to the check in StopListeningVoiceInteractionAction.
            VoiceInteractionPrivilegeChecker.CheckVoiceInteractionPrivilege();

            using (Bundle message = BuildMsg("register", applicationId))
            {
                SendMessage(message);
            }
        }

        /// <summary>
        /// Stop receiving voice interaction action.
        /// </summary>
        public void StopListeningVoiceInteractionAction()
        {
            VoiceInteractionPrivilegeChecker.CheckVoiceInteractionPrivilege();

            using (Bundle message = BuildMsg("unregister", applicationId))
            {
                SendMessage(message);
            }
        }

        private void BuildVersion()
        {
            var thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var thisAssemblyName = thisAssembly.GetName();
            var v = thisAssemblyName.Version;

            version = v.Major.ToString() + "." + v.Minor.ToString() + "." + v.Build.ToString(); ;
            Log.Error(logTag, "[" + version + "]Initialized [" + thisAssemblyName.Name + "] from [" + System.Reflection.Assembly.GetCallingAssembly().FullName + "]");
        }

        ~VoiceInteractionHandler()
        {
            Log.Error(logTag, "[" + version + "]Finalized");
            StopListeningInitEvent();
            if (ReferenceEquals(portOwner, this))
            {
                ClearMessagePort();
            }
        }

        /// <summary>
        /// Every outgoing message has the same three string items: command, strData and sdkVersion.
        /// The caller disposes the bundle after sending it.
        /// </summary>
        private Bundle BuildMsg(string command, string strData)
        {
            Bundle message = new Bundle();
            message.AddItem("command", command);
            message.AddItem("strData", strData);
            message.AddItem("sdkVersion", version);

            return message;
        }

        /// <summary>
        /// Does nothing if the shared port already exists. On failure it logs the error and leaves
        /// the port null, so the next SendMessage tries to create it again instead of failing.
        /// </summary>
        private void InitializeMessagePort()
        {
            if (messagePort != null)
            {
                return;
            }

            try
            {
                // The second argument is false, which makes this a non-trusted local port. Replies
                // are sent to a port with the same name in the remote app.
                messagePort = new MessagePort(portName, false);
                // The handler is attached before Listen so that no incoming message arrives
                // without a receiver.
                messagePort.MessageReceived += MessageReceivedCallback;
                portOwner = this;
                messagePort.Listen();

                // The app registers as soon as the port is listening. Whichever instance creates
                // the port therefore registers without calling
                // StartListeningVoiceInteractionAction.
                using (Bundle message = BuildMsg("register", applicationId))
                {
                    SendMessage(message);
                }
            }
            catch (ArgumentException e)
            {
                Log.Error(logTag, "[" + version + "]" + e.Message);
                if (messagePort != null)
                {
                    messagePort.Dispose();
                    messagePort = null;
                }
            }
            catch (InvalidOperationException e)
            {
                Log.Error(logTag, "[" + version + "]" + e.Message);
                if (messagePort != null)
                {
                    messagePort.Dispose();
                    messagePort = null;
                }
            }
        }

        private void ListenInitEvent()
        {
            receiver = new EventReceiver(initEventName);
            receiver.Received += OnInitEventReceived;
        }

        private void StopListeningInitEvent()
        {
            if (receiver == null)
            {
                Log.Info(logTag, "[" + version + "]EventReceiver is not initialized");
                return;
            }

            receiver.Received -= OnInitEventReceived;
            receiver.Dispose();
            receiver = null;
        }

        /// <summary>
        /// When the service's init event arrives, the port is torn down and built again. Building
        /// it again resends register, so the app is known to the service anew.
        /// </summary>
        private void OnInitEventReceived(object sender, EventManagerEventArgs e)
        {
            Log.Info(logTag, "[" + version + "]OnInitEventReceived");

            ClearMessagePort();
            InitializeMessagePort();
        }

        /// <summary>
        /// Stops listening before detaching the handler and disposing the port. The port is set
        /// back to null so that InitializeMessagePort can build a fresh one.
        /// </summary>
        private void ClearMessagePort()
        {
            if (messagePort != null)
            {
                messagePort.StopListening();
                messagePort.MessageReceived -= MessageReceivedCallback;
                messagePort.Dispose();
                messagePort = null;
            }
        }

        /// <summary>
        /// Creates the port on demand if it is missing. If creation fails, the port stays null and
        /// the message is silently dropped through "?.".
        /// </summary>
        private void SendMessage(Bundle message)
        {
            if (messagePort == null)
            {
                InitializeMessagePort();
            }
            messagePort?.Send(message, remoteAppId, portName);
        }

        /// <summary>
        /// Runs once for each incoming bundle and always answers it. Three data requests reply with
        /// their own payload and return early. Every other command replies with a "result" of
        /// "success" or "not_support".
        /// </summary>
        private void MessageReceivedCallback(object sender, MessageReceivedEventArgs e)
        {
            VoiceInteractionAppAction appAction = GetVoiceInteractionAppActionFromMessage(e);

            if (VoiceInteractionAppAction.ACTION_REQUEST_APP_CONTEXT == appAction)
            {
                // The app state goes back as its wire string, such as "Player", and the command
                // name is "appContext" rather than "result".
                using (Bundle message = BuildMsg("appContext", VoiceApplicationStateDictionary.GetStateString(AppState())))
                {
                    SendMessage(message);
                }
                return;
            }

            if (VoiceInteractionAppAction.ACTION_SEARCH_COLLECTION == appAction)
            {
                // The search collection reply carries the handler's JSON string directly. The
                // decoded bundle passed to the handler is not disposed here.
                using (Bundle message = BuildMsg("result", OnSearchCollection(GetBundleDataFromMessage(e))))
                {
                    SendMessage(message);
                }
                return;
            }
            if (VoiceInteractionAppAction.ACTION_REQUEST_CONTENT_CONTEXT == appAction)
            {
                using (Bundle message = BuildMsg("result", OnRequestContentContext()))
                {
                    SendMessage(message);
                }
                return;
            }

            // The flag starts out false, so unknown commands, handlers that return false and
            // handlers that throw all reply "not_support".
            bool result = false;
            try
            {
                switch (appAction)
                {
                    case VoiceInteractionAppAction.ACTION_PLAY:
                        result = OnPlay();
                        break;
                    case VoiceInteractionAppAction.ACTION_STOP:
                        result = OnStop();
                        break;
                    case VoiceInteractionAppAction.ACTION_PAUSE:
                        result = OnPause();
                        break;
                    case VoiceInteractionAppAction.ACTION_EXIT:
                        result = OnExit();
                        break;

                    case VoiceInteractionAppAction.ACTION_FAST_FORWARD:
                        result = OnFastForward();
                        break;

                    case VoiceInteractionAppAction.ACTION_REWIND:
                        result = OnRewind();
                        break;

                    case VoiceInteractionAppAction.ACTION_NAVIGATION:
                        result = OnNavigation(GetVoiceNavigationFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_SELECTION:
                        result = OnSelection(GetVoiceSelectionFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_TITLE_SELECTION:
                        result = OnTitleSelection(GetStringDataFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_DEFAULT_SEARCH:
                        using (Bundle bundle = GetBundleDataFromMessage(e))
                        {
                            result = OnDefaultSearch(bundle);
                        }
                        break;
                    case VoiceInteractionAppAction.ACTION_DEFAULT_SEARCH_ADD_RESULT:
                        result = OnDefaultSearchAddResult(GetStringDataFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_SEARCH:
                        using (Bundle bundle = GetBundleDataFromMessage(e))
                        {
                            result = OnSearch(bundle);
                        }
                        break;
                    case VoiceInteractionAppAction.ACTION_CHANGE_APP_STATE:
                        result = OnChangeAppState(GetApplicationStateFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_TRACK_PREVIOUS:
                        result = OnChangePreviousTrack();
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_TRACK_NEXT:
                        result = OnChangeNextTrack();
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_RESTART:
                        result = OnRestart();
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SKIP_BACKWARD:
                        result = OnSkipBackward(GetSecondsFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SKIP_FORWARD:
                        result = OnSkipForward(GetSecondsFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_PLAY_POSITION:
                        result = OnSetPlayPosition(GetSecondsFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_SUBTITLE:
                        result = OnChangeSubtitleMode(GetMediaFunctionModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_SHUFFLE:
                        result = OnChangeSuffleMode(GetMediaFunctionModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_SCREEN_FIT:
                        result = OnChangeScreenFitMode(GetMediaFunctionModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_ZOOM:
                        result = OnZoom(GetMediaZoomModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_ROTATE:
                        result = OnRotate(GetMediaRotateModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_360_MODE:
                        result = OnChange360Mode(GetMediaFunctionModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_SET_REPEAT:
                        result = OnChangeRepeatMode(GetMediaRepeatModeFromMessage(e));
                        break;
                    case VoiceInteractionAppAction.ACTION_MEDIA_CONTINUE_WATCHING:
                        result = OnContinueWatching();
                        break;

                    case VoiceInteractionAppAction.ACTION_CUSTOM:
                        using (Bundle bundle = GetBundleDataFromMessage(e))
                        {
                            result = OnCustomAction(bundle);
                        }
                        break;
                    default: //unsupported action
                        result = false;
                        break;
                }
            }
            catch (System.Exception exception)
            {
                result = false;
                // The exception is logged here and not passed on. The finally block sends the
                // "not_support" reply.
                Log.Error(logTag, "[" + version + "]" + exception.Message);
            }
            finally
            {
                // This runs after every switch outcome, including exceptions. The service
                // therefore always gets exactly one result for each command.
                using (Bundle message = BuildMsg("result", result ? "success" : "not_support"))
                {
                    SendMessage(message);
                }
            }
        }

        /// <summary>
        /// Reads strData as whole seconds. A missing or non-numeric value gives 0. For example,
        /// "30" gives 30 and "1.5" gives 0.
        /// </summary>
        private int GetSecondsFromMessage(MessageReceivedEventArgs e)
        {
            int seconds = 0;

            string msg;
            e.Message.TryGetItem("strData", out msg);
            int.TryParse(msg, out seconds);

            return seconds;
        }

        private VoiceApplicationState GetApplicationStateFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);
            return VoiceApplicationStateDictionary.GetVoiceApplicationState(msg);
        }

        private MediaFunctionMode GetMediaFunctionModeFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);
            return VoiceApplicationMediaControlDictionary.GetFunctionMode(msg);
        }

        private MediaRotateMode GetMediaRotateModeFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);
            return VoiceApplicationMediaControlDictionary.GetRotateMode(msg);
        }

        private MediaRepeatMode GetMediaRepeatModeFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);
            return VoiceApplicationMediaControlDictionary.GetRepeatMode(msg);
        }

        private MediaZoomMode GetMediaZoomModeFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);
            return VoiceApplicationMediaControlDictionary.GetZoomMode(msg);
        }

        /// <summary>
        /// Decodes strData into a bundle that the caller owns. If decoding throws, an empty bundle
        /// is returned so the handlers always receive a non-null bundle.
        /// </summary>
        private Bundle GetBundleDataFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);

            Bundle receiveBundle = new Bundle();
            try
            {
                receiveBundle = Bundle.Decode(msg);
            }
            catch (System.Exception exception)
            {
                Log.Error(logTag, exception.Message);
            }
            Log.Info(logTag, receiveBundle.ToString());

            return receiveBundle;
        }

        private string GetStringDataFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);
            return msg.Trim();
        }

        private VoiceNavigation GetVoiceNavigationFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);

            VoiceNavigation vn = VoiceNavigationDictionary.GetVoiceNavigation(msg);

            Log.Error(logTag, "[" + version + "]Received Navigation [" + msg + "], Found Command [" + vn.ToString() + "]");
            return vn;
        }

        /// <summary>
        /// Matches the "command" item against the enum member names exactly, including case. For
        /// example, "ACTION_PLAY" maps to ACTION_PLAY. A name that matches nothing leaves i at the
        /// last enum value enumerated.
        /// </summary>
        private VoiceInteractionAppAction GetVoiceInteractionAppActionFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("command", out msg);

            int i = 0;
            Array values = Enum.GetValues(typeof(VoiceInteractionAppAction));
            foreach (int val in values)
            {
                i = val;
                if (((VoiceInteractionAppAction)i).ToString() == msg)
                {
                    break;
                }
            }
            Log.Error(logTag, "[" + version + "]Received Command [" + msg + "], Found Command [" + ((VoiceInteractionAppAction)i).ToString() + "]");

            return (VoiceInteractionAppAction)i;
        }

        /// <summary>
        /// strData must be an integer. It is cast straight to VoiceSelection without a range check.
        /// int.Parse throws on any other text, and that throw reaches the dispatcher's catch, which
        /// replies "not_support".
        /// </summary>
        private VoiceSelection GetVoiceSelectionFromMessage(MessageReceivedEventArgs e)
        {
            string msg;
            e.Message.TryGetItem("strData", out msg);

            int i = int.Parse(msg);

            Log.Error(logTag, "[" + version + "]Received Navigation [" + msg + "], Found Command [" + ((VoiceSelection)i).ToString() + "]");

            return (VoiceSelection)i;
        }

        /// <summary>
        /// Returns the state of application to Voice interaction service.
        /// </summary>
        /// <returns>State of application.</returns>
        protected virtual VoiceApplicationState AppState()
        {
            return VoiceApplicationState.STATE_NONE;
        }

        /// <summary>
        /// Occurs when Play is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if play is successful, otherwise false.</returns>
        protected virtual bool OnPlay()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Stop is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if stop is successful, otherwise false.</returns>
        protected virtual bool OnStop()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Pause is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if pause is successful, otherwise false.</returns>
        protected virtual bool OnPause()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Exit is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if exit is successful, otherwise false.</returns>
        protected virtual bool OnExit()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Navigation is requested from Voice interaction service.
        /// </summary>
        /// <param name="vn">Navigation Enum.</param>
        /// <returns>True if navigation is successful, otherwise false.</returns>
        protected virtual bool OnNavigation(VoiceNavigation vn)
        {
            return false;
        }

        /// <summary>
        /// Occurs when Selection is requested from Voice interaction service.
        /// </summary>
        /// <param name="vo">Selection Enum.</param>
        /// <returns>True if Selection is successful, otherwise false.</returns>
        protected virtual bool OnSelection(VoiceSelection vo)
        {
            return false;
        }

        /// <summary>
        /// Occurs when Search is requested from Voice interaction service.
        /// </summary>
        /// <param name="vt">VoiceSearchTerm.</param>
        /// <returns>True if search is successful, otherwise false.</returns>
        protected virtual bool OnSearch(Bundle vt)
        {
            return false;
        }

        /// <summary>
        /// Occurs when title selection is requested from Voice interaction service.
        /// </summary>
        /// <param name="title">Title of content to be selected.</param>
        /// <returns>True if titleselection is successful, otherwise false.</returns>
        protected virtual bool OnTitleSelection(string title)
        {
            return false;
        }

        /// <summary>
        /// Occurs when Fast Forward is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if fast forward is successful, otherwise false.</returns>
        protected virtual bool OnFastForward()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Rewind is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if rewind is successful, otherwise false.</returns>
        protected virtual bool OnRewind()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Default Search is requested from Voice interaction service.
        /// </summary>
        /// <param name="vt">VoiceSearchTerm.</param>
        /// <returns>True if default search is successful, otherwise false.</returns>
        protected virtual bool OnDefaultSearch(Bundle vt)
        {
            return false;
        }

        /// <summary>
        /// Occurs when Result of Default Search is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if Add Result is successful, otherwise false.</returns>
        protected virtual bool OnDefaultSearchAddResult(string result)
        {
            return false;
        }

        /// <summary>
        /// Occurs when search collection is requested from Voice interaction service.
        /// </summary>
        /// <param name="vt">VoiceSearchTerm.</param>
        /// <returns>JSON string describing search results. Return "[]" if no search result.</returns>
        protected virtual string OnSearchCollection(Bundle vt)
        {
            return "[]";
        }

        /// <summary>
        /// Occurs when change player state is requested from Voice interaction service.
        /// </summary>
        /// <param name="state">State to change to.</param>
        /// <returns>True if change player state is successful, otherwise false.</returns>
        protected virtual bool OnChangeAppState(VoiceApplicationState state)
        {
            return false;
        }

        /// <summary>
        /// Occurs when change previous track is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if change previous track is successful, otherwise false.</returns>
        protected virtual bool OnChangePreviousTrack()
        {
            return false;
        }

        /// <summary>
        /// Occurs when change next track is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if change next track is successful, otherwise false.</returns>
        protected virtual bool OnChangeNextTrack()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Restart is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if restart is successful, otherwise false.</returns>
        protected virtual bool OnRestart()
        {
            return false;
        }

        /// <summary>
        /// Occurs when Skip Backward is requested from Voice interaction service.
        /// </summary>
        /// <param name="offsetSeconds">The offset to be skipped.</param>
        /// <returns>True if skip backward is successful, otherwise false.</returns>
        protected virtual bool OnSkipBackward(int offsetSeconds)
        {
            return false;
        }

        /// <summary>
        /// Occurs when Skip Forward is requested from Voice interaction service.
        /// </summary>
        /// <param name="offsetSeconds">The offset to be skipped.</param>
        /// <returns>True if skip forward is successful, otherwise false.</returns>
        protected virtual bool OnSkipForward(int offsetSeconds)
        {
            return false;
        }

        /// <summary>
        /// Occurs when set position is requested from Voice interaction service.
        /// </summary>
        /// <param name="position">The position to be set.</param>
        /// <returns>True if set position is successful, otherwise false.</returns>
        protected virtual bool OnSetPlayPosition(int position)
        {
            return false;
        }

        /// <summary>
        /// Occurs when change subtitle mode is requested from Voice interaction service.
        /// </summary>
        /// <param name="value">'off' , or 'on'.</param>
        /// <returns>True if change subtitle mode is successful, otherwise false.</returns>
        protected virtual bool OnChangeSubtitleMode(MediaFunctionMode value)
        {
            return false;
        }

        /// <summary>
        /// Occurs when change shuffle mode is requested from Voice interaction service.
        /// </summary>
        /// <param name="value">'off' , or 'on'.</param>
        /// <returns>True if change shuffle mode is successful, otherwise false.</returns>
        protected virtual bool OnChangeSuffleMode(MediaFunctionMode value)
        {
            return false;
        }

        /// <summary>
        /// Occurs when change screen fit mode is requested from Voice interaction service.
        /// </summary>
        /// <param name="value">'off' , or 'on'.</param>
        /// <returns>True if change screen fit mode is successful, otherwise false.</returns>
        protected virtual bool OnChangeScreenFitMode(MediaFunctionMode value)
        {
            return false;
        }

        /// <summary>
        /// Occurs when zoom is requested from Voice interaction service.
        /// </summary>
        /// <param name="zoom">'in' , or 'out'.</param>
        /// <returns>True if zoom is successful, otherwise false.</returns>
        protected virtual bool OnZoom(MediaZoomMode zoom)
        {
            return false;
        }

        /// <summary>
        /// Occurs when rotate is requested from Voice interaction service.
        /// </summary>
        /// <param name="direction">'Left' , or 'Right'.</param>
        /// <returns>True if rotate is successful, otherwise false.</returns>
        protected virtual bool OnRotate(MediaRotateMode direction)
        {
            return false;
        }

        /// <summary>
        /// Occurs when change 360 mode is requested from Voice interaction service.
        /// </summary>
        /// <param name="value">'off' , or 'on'.</param>
        /// <returns>True if change 360 mode is successful, otherwise false.</returns>
        protected virtual bool OnChange360Mode(MediaFunctionMode value)
        {
            return false;
        }

        /// <summary>
        /// Occurs when change repeat mode is requested from Voice interaction service.
        /// </summary>
        /// <param name="mode">'off' , 'one' , or 'all'.</param>
        /// <returns>True if change repeat mode is successful, otherwise false.</returns>
        protected virtual bool OnChangeRepeatMode(MediaRepeatMode mode)
        {
            return false;
        }

        /// <summary>
        /// Occurs when continue watching is requested from Voice interaction service.
        /// </summary>
        /// <returns>True if continue watching is successful, otherwise false.</returns>
        protected virtual bool OnContinueWatching()
        {
            return false;
        }

        /// <summary>
        /// Occurs when custom action is requested from Voice interaction service.
        /// </summary>
        /// <param name="param">Bundle type parameter.</param>
        /// <returns>True if custom action is successful, otherwise false.</returns>
        protected virtual bool OnCustomAction(Bundle param)
        {
            return false;
        }

        /// <summary>
        /// Occurs when Content context is requested from Voice interaction service.
        /// </summary>
        /// <returns>JSON string describing list of VoiceInteractionContentContext.</returns>
        protected virtual string OnRequestContentContext()
        {
            return "[]";
        }
    }

    /// <summary>
    /// Represents the class of Voice Interaction privilege checker.
    /// </summary>
    internal class VoiceInteractionPrivilegeChecker
    {
        /// <summary>
        /// Checks whether the application has a privilege of voice interaction.
        /// </summary>
        public static void CheckVoiceInteractionPrivilege()
        {
            string result;
            string w_str;
            string cyn_privilege;
            String Privilege = "http://developer.quavilor.com/privilege/voicecontrol";
            String MicPrivilege = "http://developer.quavilor.com/privilege/microphone";

            // If initialization fails, the method throws before the try block. In that case
            // CynaraFinish is never called.
            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new MethodAccessException("Cynara Initialization Fail");
            }
            try
            {
                // The process's own security label is used as the client identity for the check.
                result = System.IO.File.ReadAllText("/proc/self/attr/current");
                w_str = "";
                cyn_privilege = Tizen.TV.Security.Privilege.Cynara.GetUid();

                // Any return value other than 2 counts as denied.
                if (Tizen.TV.Security.Privilege.Cynara.CynaraCheck(result, w_str, cyn_privilege, Privilege) != 2)
                {
                    throw new MethodAccessException(Privilege);
                }

                if (Tizen.TV.Security.Privilege.Cynara.CynaraCheck(result, w_str, cyn_privilege, MicPrivilege) != 2)
                {
                    throw new MethodAccessException(MicPrivilege);
                }

            }
            finally
            {
                // Called on success and on a denied privilege alike, so each successful
                // initialization is paired with a finish.
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
            }

        }
    }

    /// <summary>
    /// Represents the class of Voice Interaction search term.
    /// </summary>
    public class VoiceInteractionSearchTerm
    {
        /// <summary>
        /// Returns a string value of a given voice search term field from a search term bundle.
        /// </summary>
        /// <param name="st">The search term bundle.</param>
        /// <param name="field">Desired field to get.</param>
        /// <returns>String value of the given field.</returns>
        public static string GetStringDataFromSearchTerm(Bundle st, VoiceSearchTermField field)
        {
            VoiceInteractionPrivilegeChecker.CheckVoiceInteractionPrivilege();

            string result = string.Empty;

            if (st == null)
                throw new ArgumentNullException("Bundle is null or invalid");

            st.TryGetItem(VoiceSearchTermDictionary.GetFieldString(field), out result);

            return result;
        }
    }
}

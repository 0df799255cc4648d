/*
 * Base class for a full-screen OpenTK content app that runs under a host ambient app. It builds a
 * transparent or opaque GL window, reads launch options from each app control and owns a
 * background-music helper. Unless the launch is standalone, it also opens a message port that
 * talks to the host app. Control flows in two ways: host messages go through OnMessage and
 * ReceivedEventMessage into virtual hooks and the private appEventHandler event, and music
 * start/end events from the helper go through OnUtilEvent back to the host. OnCreate must run
 * before OnAppControlReceived, PlayAudio or StopAudio, because it creates bgMusic.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Platform;
using OpenTK.Platform.Tizen;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.Ambient.Util;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Multimedia;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Event payload: eventType picks the kind of event, and value carries text. In the shown code
    /// value is filled only for key events (the key string from the host) and is left unset for
    /// font-color changes.
    /// </summary>
    public class ContentAppEventArgs : EventArgs
    {
        public EContentAppEvent eventType;
        public string value;
    }

    /// <summary>
    /// Subclasses supply the rendering and override the virtual On* hooks to react to host
    /// messages. The base versions only log.
    /// </summary>
    public abstract class OpenTKContentAppBase : TizenGameApplication
    {
        /// <summary>
        /// Stays E_INVALID_FONT until an app control or a BgImageUpdate message sets it.
        /// GetFontColor returns this field as it stands.
        /// </summary>
        private EFontStyle fontColor = EFontStyle.E_INVALID_FONT;
        /// <summary>
        /// Private event whose only subscriber is OnEvent, added in OnCreate, so subclasses receive
        /// key and font-color events by overriding OnEvent.
        /// </summary>
        private event EventHandler<ContentAppEventArgs> appEventHandler;

        /// <summary>
        /// Created only on a non-standalone launch, in InitMessageHandling, and used both to listen
        /// and to send. FiniMessageHandling sets it back to null.
        /// </summary>
        private MessagePort msgPort;
        /// <summary>
        /// Used both as the local listening port and as the remote port name in Send, so both apps
        /// share one name.
        /// </summary>
        private const string portName = "AmbientMessage";
        /// <summary>
        /// Both the only sender OnMessage accepts and the only target SendMessageToAmbientApp sends
        /// to.
        /// </summary>
        private const string AmbientAppId = "org.tizen.ambientapp";

        /// <summary>
        /// Created in OnCreate. PlayAudio, StopAudio, OnTerminate and OnAppControlReceived all
        /// dereference it, so they rely on OnCreate having run first.
        /// </summary>
        private BGMusicUtil bgMusic;
        /// <summary>
        /// Fixed at construction. It picks the colour depth of the GraphicsMode here and the window
        /// opacity in OnCreate.
        /// </summary>
        private bool isTransparency;
        /// <summary>
        /// When true, the port is never opened and SendMessageToAmbientApp sends nothing.
        /// </summary>
        private bool isStandAlone = false;

        /// <summary>
        /// Re-evaluated on every app control: E_LAUNCH_FIRST_RENDER_PAUSE only for
        /// LaunchStyle=FirstRenderPause, and normal otherwise.
        /// </summary>
        private ELaunchStyle firstRender = ELaunchStyle.E_LAUNCH_NORMAL;
        public ELaunchStyle FirstRender
        {
            get { return firstRender; }
            set { firstRender = value; }
        }

        /// <summary>
        /// Set from the WallMotionSensor app-control extra ("on") or message ("On"/"Off").
        /// Subclasses can read it from their OnWallMotionSensorChanged override.
        /// </summary>
        private bool useWallMotionSensor = false;
        public bool UseWallMotionSensor
        {
            get { return useWallMotionSensor; }
            set { useWallMotionSensor = value; }
        }

        /// <summary>
        /// GraphicsMode takes colour bits, depth bits, stencil bits and samples. A transparent
        /// window gets 32-bit colour so it has an alpha channel, and an opaque one gets 24-bit.
        /// Both use a 24-bit depth buffer, no stencil and nSample multisampling.
        /// </summary>
        public OpenTKContentAppBase(int width = 1920, int height = 1080, bool isTransparent = true,
                    string windowTitle = "OpenTKContentApp", string windowClassName = "OpenTKContentAppClass", int nSample = 1)
        {
            isTransparency = isTransparent;

            if (isTransparent)
            {
                GraphicsMode = new GraphicsMode(32, 24, 0, nSample);
            }
            else
            {
                GraphicsMode = new GraphicsMode(24, 24, 0, nSample);
            }
        }

        /// <summary>
        /// Play Background audio file.
        /// </summary>
        /// <param name = "path">Audio file path to be played </param>
        /// <param name = "isLooping">Repeat audio playback</param>
        public void PlayAudio(string path, bool isLooping)
        {
            HWLog.Info("[HW][TOMATO][ContentAppBase] PlayAudio ");
            // Passes the request to the helper. Music start and end events come back through
            // OnUtilEvent.
            bgMusic.RequestAudioPlay(path, isLooping);
        }

        /// <summary>
        /// Stop Background audio file.
        /// </summary>
        public void StopAudio()
        {
            HWLog.Info("[HW][TOMATO][ContentAppBase] StopAudio ");
            bgMusic.RequestAudioStop();
        }

        /// <summary>
        /// Retrieve the font color setting for the Screen Saver.
        /// </summary>
        public EFontStyle GetFontColor()
        {
            HWLog.Info("[HW][TOMATO][ContentAppBase] GetFontColor ");
            // Before any app control or BgImageUpdate has set a colour, this returns
            // E_INVALID_FONT.
            return fontColor;
        }

        protected override void OnCreate()
        {
            // Base initialisation runs first so the window attributes set below already exist.
            base.OnCreate();
            SerialLog.Info("[TOMATO] OnCreate");
            HWLog.Info("[HW][TOMATO][ContentAppBase] OnCreate ");

            // Window-manager auxiliary hints, passed as key/value strings exactly as written.
            WindowAttributes.AddAuxiliaryHint("wm.hwc.window", "2");
            WindowAttributes.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");

            // Opacity 0 for a transparent app and 1 for an opaque one, matching the 32/24-bit
            // colour choice made in the constructor.
            float windowOpacity = 0f;
            if (isTransparency)
            {
                windowOpacity = 0f;
            }
            else
            {
                windowOpacity = 1f;
            }
            WindowAttributes.WindowOpacity = windowOpacity;

            SerialLog.Info(" Create API");
            // Must run before the first app control, which sets bgMusic.MusicFeasibility.
            InitBackgroundAudio();

            //EventHandler
            appEventHandler += OnEvent;

            // The handler only logs the stack trace. An unhandled exception still ends the
            // process.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += ExceptionHandler;
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            SerialLog.Info("OnTerminate");
            HWLog.Info("[HW][TOMATO][ContentAppBase] OnTerminate ");
            // In a standalone launch msgPort was never created, so the call in FiniMessageHandling
            // fails and is absorbed by its general catch block.
            bgMusic.RequestAudioStop();
            FiniMessageHandling();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            SerialLog.Info("[TOMATO] OnAppControlReceived");
            HWLog.Info("[HW][TOMATO][ContentAppBase] OnAppControlReceived ");

            string tmpStr;
            string tmpStr2;
            string tmpStr3;
            string tmpStr4;
            string tmpStr5;

            // Logs every extra on each app control, before any of them is interpreted.
            foreach (string key in e.ReceivedAppControl.ExtraData.GetKeys())
            {
                string tmp;
                e.ReceivedAppControl.ExtraData.TryGet(key, out tmp);
                SerialLog.Info(key + " : " + tmp);
            }

            // Order of precedence: a FontColor extra wins. BackgroundImage alone leaves fontColor
            // as it was (E_INVALID_FONT on the first launch). With neither extra, the colour
            // becomes black.
            if (e.ReceivedAppControl.ExtraData.TryGet("FontColor", out tmpStr) == true)
            {
                fontColor = CheckFontStyleUtil.ConverFontStyle(tmpStr);
            }
            else if (e.ReceivedAppControl.ExtraData.TryGet("BackgroundImage", out string tmpStr6) == true)
            {
                SerialLog.Info(" Don't support color pick!!!");
            }
            else
            {
                fontColor = EFontStyle.E_BLACK_FONT;
            }

            // Each flag is rebuilt on every app control, and a missing key or any other value
            // means false. The string compare is ordinal, so "True" gives false.
            if (e.ReceivedAppControl.ExtraData.TryGet("MusicFeasibility", out tmpStr2) == true
                && tmpStr2 == "true")
            {
                bgMusic.MusicFeasibility = true;
            }
            else
            {
                bgMusic.MusicFeasibility = false;
            }

            // This extra expects lowercase "on", while the WallMotionSensor message expects "On".
            if (e.ReceivedAppControl.ExtraData.TryGet("WallMotionSensor", out tmpStr3) == true
                && tmpStr3 == "on")
            {
                UseWallMotionSensor = true;
            }
            else
            {
                UseWallMotionSensor = false;
            }

            if (e.ReceivedAppControl.ExtraData.TryGet("LaunchStyle", out tmpStr4) == true
                && tmpStr4 == "FirstRenderPause")
            {
                FirstRender = ELaunchStyle.E_LAUNCH_FIRST_RENDER_PAUSE;
            }
            else
            {
                FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;
            }

            // On a non-standalone launch the port must be listening before SendMessageToAmbientApp
            // uses msgPort. Every such app control recreates the port and sends AppLaunched again.
            if (e.ReceivedAppControl.ExtraData.TryGet("StandAlone", out tmpStr5) == true
                && tmpStr5 == "true")
            {
                isStandAlone = true;
            }
            else
            {
                isStandAlone = false;
                WindowAttributes.AddAuxiliaryHint("wm.ambient.app.type", "template");
                InitMessageHandling();
                InitKeyHandling();
                // This launch notice is sent under the "Status" key. All other outgoing messages
                // use "Event".
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH);
            }
            SerialLog.Info("[TOMATO] OnAppControlReceived DONE");
        }

        /// <summary>
        /// Inherited methods that handle static high contrast setting.
        /// </summary>
        /// <param name = "isHighContrast">High contrast setting.</param>
        protected virtual void OnHighContrastChanged(bool isHighContrast)
        {
            SerialLog.Info(" High contrast changed : " + isHighContrast.ToString());
        }

        /// <summary>
        /// Inherited methods that handle WallMotionSensor setting.
        /// </summary>
        /// <param name = "isUseWallMotionSensor">WallMotionSensor setting.</param>
        protected virtual void OnWallMotionSensorChanged(bool isUseWallMotionSensor)
        {
            SerialLog.Info(" Wall Motion Sensor changed : " + isUseWallMotionSensor.ToString());
        }

        /// <summary>
        /// Called for a ConfigUpdate message, which carries no value. Overrides decide what to
        /// reload.
        /// </summary>
        protected virtual void OnConfigUpdated()
        {
            SerialLog.Info(" OnConfigUpdated");
        }

        /// <summary>
        /// Inherited methods that app iconified.
        /// </summary>
        protected virtual void OnIconified()
        {
            SerialLog.Info(" OnIconified");
        }

        /// <summary>
        /// Inherited methods that handle Message key
        /// </summary>
        protected virtual void OnEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.Info(" Event Type : " + e.eventType.ToString());
            HWLog.Info("[HW][TOMATO][ContentAppBase] OnEvent ");

            switch (e.eventType)
            {
                case EContentAppEvent.E_EVENT_BG_MUSIC_START:
                {
                    break;
                }
                case EContentAppEvent.E_EVENT_BG_MUSIC_END:
                {
                    break;
                }
                case EContentAppEvent.E_EVENT_FONT_COLOR_CHANGED:
                {
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Inherited methods that handle the transition status of Window Event.
        /// </summary>
        protected virtual void OnWindowTransitionEnd()
        {
            SerialLog.Info(" On Window Transiton End");
        }

        /// <summary>
        /// Inherited methods that handle tts type
        /// </summary>
        protected virtual void OnTTS(ETTSType type)
        {
            SerialLog.Info(" TTS TYPE : " + type.ToString());
        }

        /// <summary>
        /// Drops messages with no remote or from any other app id. It then logs every key and
        /// dispatches only the "Event" item.
        /// </summary>
        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            SerialLog.Info(" Message Get");
            HWLog.Info("[HW][TOMATO][ContentAppBase] OnMessage ");
            if (e.Remote == null || e.Remote.AppId != AmbientAppId)
            {
                SerialLog.Info(" Message ignored");
                return;
            }
            foreach (string key in e.Message.Keys)
            {
                SerialLog.Info(key + " : " + e.Message.GetItem(key));
            }

            string tmpStr;
            if (e.Message.TryGetItem("Event", out tmpStr) == true)
            {
                ReceivedEventMessage(tmpStr, e);
            }
        }

        /// <summary>
        /// Event names and values are matched case-sensitively. Unknown events are ignored, and
        /// unrecognised values (for example "on" instead of "On") leave the state unchanged.
        /// </summary>
        private void ReceivedEventMessage(string evt, MessageReceivedEventArgs e)
        {
            switch (evt)
            {
                case "ConfigUpdate":
                {
                    OnConfigUpdated();
                    break;
                }
                case "BgImageUpdate":
                {
                    string path, fontColor;
                    // Both Value and fontValue must be present, or nothing happens.
                    if (e.Message.TryGetItem("Value", out path) == true
                       && e.Message.TryGetItem("fontValue", out fontColor) == true)
                    {
                        SerialLog.Info("Value : " + path + ", font Color Value : " + fontColor);
                        UpdateBgImage(path, fontColor);
                    }
                    break;
                }
                case "HighContrast":
                {
                    string sentValue;
                    if (e.Message.TryGetItem("Value", out sentValue) == true)
                    {
                        SerialLog.Info("Value : " + sentValue);
                        if (sentValue == "On")
                        {
                            OnHighContrastChanged(true);
                        }
                        else if (sentValue == "Off")
                        {
                            OnHighContrastChanged(false);
                        }
                    }
                    break;
                }
                case "MusicStatus":
                {
                    string sentValue;
                    if (e.Message.TryGetItem("Value", out sentValue) == true)
                    {
                        SerialLog.Info("Value : " + sentValue);
                        if (sentValue == "RequestPlay")
                        {
                            bgMusic.PlayWithVolumeIncrease();
                        }
                        else if (sentValue == "RequestStop")
                        {
                            bgMusic.StopWithVolumeDecrease();
                        }
                    }
                    break;
                }
                case "TemplateAppKey":
                {
                    string sentValue;
                    if (e.Message.TryGetItem("Value", out sentValue) == true)
                    {
                        // Raises the key event for every TemplateAppKey message. Input arrives
                        // this way because InitKeyHandling disallows window focus.
                        sentValue = (string) e.Message.GetItem("Value");
                    }
                    SerialLog.Info("Value : " + sentValue);
                    // Send Key Event
                    ContentAppEventArgs contentAppEvent = new ContentAppEventArgs();
                    contentAppEvent.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                    contentAppEvent.value = sentValue;
                    appEventHandler(this, contentAppEvent);
                    break;
                }
                // Unlike the app-control path, any value other than "true" or "false" leaves
                // MusicFeasibility unchanged.
                case "MusicFeasibility":
                {
                    string sentValue;
                    if (e.Message.TryGetItem("Value", out sentValue) == true)
                    {
                        SerialLog.Info("Value : " + sentValue);
                        if (sentValue == "true")
                        {
                            bgMusic.MusicFeasibility = true;
                        }
                        else if (sentValue == "false")
                        {
                            bgMusic.MusicFeasibility = false;
                        }
                    }
                    break;
                }
                case "WallMotionSensor" :
                {
                    string sentValue;
                    if (e.Message.TryGetItem("Value", out sentValue) == true)
                    {
                        SerialLog.Info("Value : " + sentValue);
                        if (sentValue == "On")
                        {
                            // The property is updated before the hook runs, so overrides see the
                            // new value.
                            UseWallMotionSensor = true;
                            OnWallMotionSensorChanged(true);
                        }
                        else if (sentValue == "Off")
                        {
                            UseWallMotionSensor = false;
                            OnWallMotionSensorChanged(false);
                        }
                    }
                    break;
                }
                case "finishtransition":
                {
                    OnWindowTransitionEnd();
                    break;
                }
                case "OnPause":
                {
                    SerialLog.Info("Message : OnPause");
                    // The host drives pause and resume through messages that call these lifecycle
                    // handlers.
                    OnPause();
                    break;
                }
                case "OnResume":
                {
                    SerialLog.Info("Message : OnResume");
                    OnResume();
                    break;
                }
                case "OnIconified":
                {
                    SerialLog.Info("Message : OnIconified");
                    OnIconified();
                    break;
                }
                case "OnEnteredTTS":
                {
                    SerialLog.Info("Message : OnEnteredTTS");
                    OnTTS(ETTSType.E_EVENT_ENTERED_TTS);
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Stops the window from taking focus, so key input is handled only through TemplateAppKey
        /// messages.
        /// </summary>
        private void InitKeyHandling()
        {
            // Disable Key Event
            WindowAttributes.IsFocusAllowed = false;
        }

        private void InitMessageHandling()
        {
            try
            {
                SerialLog.Info("Message PortName : " + portName);
                // Closes any earlier port first, so repeated app controls leave a single listener.
                if (msgPort != null)
                {
                    SerialLog.Info(" remove msgport");
                    msgPort.StopListening();
                    msgPort.Dispose();
                    msgPort = null;
                }

                // The port is local, not trusted; OnMessage acts only on messages sent by the host
                // app, and only on their "Event" key.
                msgPort = new MessagePort(portName, false);
                msgPort.MessageReceived += OnMessage;

                msgPort.Listen();
            }
            catch (InvalidOperationException e)
            {
                // The failure is logged and not rethrown, so the launch continues without a
                // listening port.
                SerialLog.Info(" error : " + e.ToString());
            }
        }

        /// <summary>
        /// The helper's start and end events go to OnUtilEvent, which reports them to the host.
        /// </summary>
        private void InitBackgroundAudio()
        {
            bgMusic = new BGMusicUtil();
            bgMusic.utilEventHandler += OnUtilEvent;
        }

        /// <summary>
        /// Translates helper events into host messages: music start becomes MusicPlay and music end
        /// becomes MusicStop. Other types are ignored, and in standalone mode
        /// SendMessageToAmbientApp drops both.
        /// </summary>
        private void OnUtilEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.Info(" Event Type : " + e.eventType.ToString());
            HWLog.Info("[HW][TOMATO][ContentAppBase] OnEvent ");

            switch (e.eventType)
            {
                case EContentAppEvent.E_EVENT_BG_MUSIC_START:
                {
                    SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY);
                    break;
                }

                case EContentAppEvent.E_EVENT_BG_MUSIC_END:
                {
                    SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP);
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Example: fontColorString "" with path "a.jpg" returns without raising an event. A
        /// non-empty fontColorString is converted and the event is raised. If both are empty, the
        /// event is raised with the current colour.
        /// </summary>
        private void UpdateBgImage(string path, string fontColorString)
        {
            SerialLog.Info(" path : " + path + ", fontColorString : " + fontColorString);

            if (fontColorString != "")
            {
                fontColor = CheckFontStyleUtil.ConverFontStyle(fontColorString);
            }
            else if (path != "")
            {
                SerialLog.Info(" Don't support color pick!!!");
                return;
            }

            // Send Font Color Event
            ContentAppEventArgs contentAppEvent = new ContentAppEventArgs();
            contentAppEvent.eventType = EContentAppEvent.E_EVENT_FONT_COLOR_CHANGED;
            appEventHandler?.Invoke(this, contentAppEvent);

            SerialLog.Info(" Font color : " + fontColor.ToString());
        }

        /// <summary>
        /// NUI timer tick handler that logs the port's listening state. Returning true keeps the
        /// timer running.
        /// </summary>
        private bool OnLaunchAppIdler(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            SerialLog.Info("msgPort status : " + msgPort.Listening.ToString());
            return true;
        }

        /// <summary>
        /// The finally block clears msgPort whether StopListening or Dispose succeeded or threw.
        /// </summary>
        private void FiniMessageHandling()
        {
            try
            {
                msgPort.StopListening();
                msgPort.Dispose();
            }
            catch (InvalidOperationException e)
            {
                SerialLog.Info("error : " + e.ToString());
            }
            catch (Exception e)
            {
                SerialLog.Info("error : " + e.ToString());
            }
            finally
            {
                msgPort = null;
            }
        }

        /// <summary>
        /// Sends nothing in standalone mode. A message type not listed below sends an empty bundle,
        /// and the using block disposes the bundle after Send.
        /// </summary>
        private void SendMessageToAmbientApp(EMessageToAmbientApp messageType)
        {
            if (!isStandAlone)
            {
                using (Bundle bundle = new Bundle())
                {
                    switch (messageType)
                    {
                        case EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH:
                        {
                            bundle.AddItem("Status", "AppLaunched");
                            break;
                        }
                        case EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY:
                        {
                            bundle.AddItem("Event", "MusicPlay");
                            break;
                        }
                        case EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP:
                        {
                            bundle.AddItem("Event", "MusicStop");
                            break;
                        }
                        case EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH:
                        {
                            bundle.AddItem("Event", "FirstRenderingFinish");
                            break;
                        }
                    }
                    SerialLog.Info("portName :  [" + portName + "] Message Type : " + messageType.ToString());
                    try
                    {
                        // Targets the host app's port of the same name. Send errors are logged and
                        // never reach the caller.
                        msgPort.Send(bundle, AmbientAppId, portName);
                    }
                    catch (InvalidOperationException e)
                    {
                        SerialLog.Info("error : " + e.ToString());
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        SerialLog.Info("error : " + e.ToString());
                    }
                    catch (Exception e)
                    {
                        SerialLog.Info("error : " + e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Logs only the stack trace, not the exception message.
        /// </summary>
        private static void ExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception exception = (Exception) args.ExceptionObject;
            SerialLog.Info("Exception Handler caught : " + exception.StackTrace);
        }
    }
}

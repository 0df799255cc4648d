// Stand-in for the TV's voice interaction app (com.quavilor.tv.vif), a device program: apps register
// with it on its port "com.port.vif.voiceinteraction" and answer the voice actions it sends them. There
// is no speech recognizer here, so it sends nothing by itself (the app host's "message" command hands
// an action to an app's own port); it records each message that reaches it, one line
// "<sender app id> <command> <strData>", in <TvRoot>/device/vif/messages.log.
using System.IO;

namespace Tizen.Applications.Messages
{
    internal static class VoiceInteractionService
    {
        internal const string AppId = "com.quavilor.tv.vif";
        internal const string PortName = "com.port.vif.voiceinteraction";
        private static MessagePort port;

        /// <summary>The app runs from the device's start: its port is there before anyone sends to it.</summary>
        internal static void EnsureStarted()
        {
            if (port != null)
                return;
            port = new MessagePort(AppId, PortName, false);
            port.MessageReceived += OnMessage;
            port.Listen();
        }

        private static void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            e.Message.TryGetItem("command", out string command);
            e.Message.TryGetItem("strData", out string data);
            string log = Path.Combine(AppHost.DeviceRoot, "vif", "messages.log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            lock (port)
                File.AppendAllText(log, e.Remote.AppId + " " + command + " " + data?.Replace('\n', ' ') + "\n");
        }
    }
}

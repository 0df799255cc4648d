// Stand-in for Tizen.Messaging.Push (the push service and its server): the push server is a stand-in on
// this device. An app connects with its push app id; it is registered once it asked the server to
// register it, and its registration id is kept in <TvRoot>/device/push/<app id> (so it stays registered
// across its runs). A message that the server pushes to the connected app comes from standard input:
//   push <payload json>
// and reaches the app's NotificationReceived with the payload as its AppData. State changes and messages
// are raised on the main loop, as the platform raises them.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;

namespace Tizen.Messaging.Push
{
    public class PushConnectionStateEventArgs : EventArgs
    {
        public enum PushState
        {
            Unregistered,
            Registered,
            Deregistered,
            StateError,
        }

        internal PushConnectionStateEventArgs(PushState state, string error)
        {
            State = state;
            Error = error;
        }

        public PushState State { get; }
        public string Error { get; }
    }

    public class PushMessageEventArgs : EventArgs
    {
        public string AppData { get; internal set; }
        public string Message { get; internal set; }
        public uint Type { get; internal set; }
        public string Sender { get; internal set; }
        public string SessionInfo { get; internal set; }
        public string RequestId { get; internal set; }
        public DateTime ReceivedAt { get; internal set; }
    }

    public class ServerResponse
    {
        public enum Result
        {
            Success,
            Timeout,
            OtherError,
        }

        public Result ServerResult { get; internal set; }
        public string ServerMessage { get; internal set; }
    }

    public static class PushClient
    {
        private static string connectedAppId;
        private static int messageCount;

        public static event EventHandler<PushConnectionStateEventArgs> StateChanged;
        public static event EventHandler<PushMessageEventArgs> NotificationReceived;

        private static string RegistrationFile(string pushAppId) => Path.Combine(AppHost.DeviceRoot, "push", Caller.ApplicationId + "@" + pushAppId);

        /// <summary>Connects the app to the push service; it is told whether the server knows it.</summary>
        public static void PushServiceConnect(string pushAppId)
        {
            if (string.IsNullOrEmpty(pushAppId))
                throw new ArgumentException("Invalid parameter: push app id");
            connectedAppId = pushAppId;
            AppHost.AddCommand("push", Push);
            RaiseState(File.Exists(RegistrationFile(pushAppId)) ? PushConnectionStateEventArgs.PushState.Registered : PushConnectionStateEventArgs.PushState.Unregistered);
        }

        public static void PushServiceDisconnect()
        {
            connectedAppId = null;
        }

        /// <summary>The server registers the app: it gets a registration id, and the state becomes Registered.</summary>
        public static Task<ServerResponse> PushServerRegister()
        {
            string appId = Connected();
            string file = RegistrationFile(appId);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            RaiseState(PushConnectionStateEventArgs.PushState.Registered);
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Success, ServerMessage = "registered" });
        }

        public static Task<ServerResponse> PushServerUnregister()
        {
            File.Delete(RegistrationFile(Connected()));
            RaiseState(PushConnectionStateEventArgs.PushState.Unregistered);
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Success, ServerMessage = "unregistered" });
        }

        public static string GetRegistrationId()
        {
            string file = RegistrationFile(Connected());
            if (!File.Exists(file))
                throw new InvalidOperationException("not registered");
            return File.ReadAllText(file);
        }

        /// <summary>Asks for the messages that came while the app was not connected: this server pushes only to a connected app, so none wait.</summary>
        public static void GetUnreadNotifications()
        {
            Connected();
        }

        private static string Connected()
        {
            return connectedAppId ?? throw new InvalidOperationException("not connected to the push service");
        }

        private static void RaiseState(PushConnectionStateEventArgs.PushState state)
        {
            AppHost.Post(() => StateChanged?.Invoke(null, new PushConnectionStateEventArgs(state, null)));
        }

        private static void Push(string[] words)
        {
            if (connectedAppId == null)
            {
                Log.Error("PUSH", "the app is not connected: message dropped");
                return;
            }
            var args = new PushMessageEventArgs
            {
                AppData = string.Join(" ", words),
                Message = "",
                Type = 0,
                Sender = "push-server",
                SessionInfo = "",
                RequestId = Interlocked.Increment(ref messageCount).ToString(),
                ReceivedAt = DateTime.Now,
            };
            NotificationReceived?.Invoke(null, args);
        }
    }
}

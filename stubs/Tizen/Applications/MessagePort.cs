// Stand-in for Tizen.Applications.Messages.MessagePort: a registry of this process's listening ports,
// by application id and port name. A message sent to a port of the registry is delivered to its
// MessageReceived on the main loop; the app host's "message <port> <key>=<value> ..." command
// delivers to a local port of this program. The device's own peers that the programs talk to
// through ports are hosted here too: the content tiles provider (see ContentTilesProvider below).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Tizen.Applications.Messages
{
    public class RemoteValues
    {
        public string AppId { get; set; }
        public string PortName { get; set; }
        public bool Trusted { get; set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(Bundle message, RemoteValues remote)
        {
            Message = message;
            Remote = remote;
        }

        public Bundle Message { get; }
        public RemoteValues Remote { get; }
    }

    public class MessagePort : IDisposable
    {
        private static readonly Dictionary<(string appId, string portName, bool trusted), MessagePort> ports =
            new Dictionary<(string, string, bool), MessagePort>();
        private readonly string appId;
        private readonly bool trusted;
        private bool listening;

        /// <summary>The application id of this process, as its launcher gave it.</summary>
        private static string OwnAppId =>
            AppHost.Current?.ApplicationIds.FirstOrDefault() ?? AppHost.Current?.PackageId ?? AppDomain.CurrentDomain.FriendlyName;

        // The content tiles provider is a device daemon, up (with its ready mark) from the device's start.
        static MessagePort() => ContentTilesProvider.EnsureStarted();

        [ModuleInitializer]
        internal static void AddHostCommand()
        {
            AppHost.AddCommand("message", words =>
            {
                MessagePort port;
                lock (ports)
                    port = words.Length == 0 ? null : ports.Values.FirstOrDefault(p => p.appId == OwnAppId && p.PortName == words[0]);
                if (port == null)
                {
                    Log.Error("APPHOST", "message: no local port " + (words.Length == 0 ? "given" : words[0]));
                    return;
                }
                var message = new Bundle();
                foreach (var w in words.Skip(1))
                {
                    int eq = w.IndexOf('=');
                    if (eq > 0)
                        message.AddItem(w.Substring(0, eq), w.Substring(eq + 1));
                }
                port.MessageReceived?.Invoke(port, new MessageReceivedEventArgs(message, new RemoteValues { AppId = "apphost", PortName = "" }));
            });
        }

        public MessagePort(string portName, bool trusted) : this(OwnAppId, portName, trusted)
        {
        }

        /// <summary>
        /// A port of another application hosted in this process (a device peer's port): its messages
        /// are handled at once, on the sender's thread, as the peer's own loop would.
        /// </summary>
        internal MessagePort(string appId, string portName, bool trusted)
        {
            if (string.IsNullOrEmpty(portName))
                throw new ArgumentException("Invalid PortName", nameof(portName));
            this.appId = appId;
            PortName = portName;
            this.trusted = trusted;
        }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public string PortName { get; }

        /// <summary>Whether the port listens.</summary>
        public bool Listening => listening;

        public void Listen()
        {
            lock (ports)
            {
                if (listening)
                    throw new InvalidOperationException("Already listening");
                ports[(appId, PortName, trusted)] = this;
                listening = true;
            }
        }

        public void StopListening()
        {
            lock (ports)
            {
                if (!listening)
                    throw new InvalidOperationException("Already stopped");
                if (ports.TryGetValue((appId, PortName, trusted), out var p) && p == this)
                    ports.Remove((appId, PortName, trusted));
                listening = false;
            }
        }

        /// <summary>Stops listening, if the port listens.</summary>
        public void Dispose()
        {
            if (listening)
                StopListening();
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName) => Send(message, remoteAppId, remotePortName, false);

        /// <summary>Delivers a copy of the message to the remote port (on the main loop for this program's ports); throws when no such port listens.</summary>
        public void Send(Bundle message, string remoteAppId, string remotePortName, bool trusted)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (string.IsNullOrEmpty(remoteAppId) || string.IsNullOrEmpty(remotePortName))
                throw new ArgumentException("Invalid remote application id or port name");
            MessagePort remote;
            lock (ports)
            {
                ContentTilesProvider.EnsureStarted();
                AmbientApp.EnsureStarted();
                VoiceInteractionService.EnsureStarted();
                ports.TryGetValue((remoteAppId, remotePortName, trusted), out remote);
            }
            if (remote == null)
                throw new InvalidOperationException("The remote port " + remoteAppId + "/" + remotePortName + " is not found");
            var copy = Copy(message);
            var sender = new RemoteValues { AppId = appId, PortName = PortName, Trusted = this.trusted };
            if (remote.appId != OwnAppId)
                remote.MessageReceived?.Invoke(remote, new MessageReceivedEventArgs(copy, sender));
            else
                AppHost.Post(() => remote.MessageReceived?.Invoke(remote, new MessageReceivedEventArgs(copy, sender)));
        }

        private static Bundle Copy(Bundle message)
        {
            var copy = new Bundle();
            foreach (var key in message.Keys)
            {
                switch (message.GetItem(key))
                {
                    case string s:
                        copy.AddItem(key, s);
                        break;
                    case byte[] b:
                        copy.AddItem(key, (byte[])b.Clone());
                        break;
                    case IEnumerable<string> list:
                        copy.AddItem(key, list);
                        break;
                }
            }
            return copy;
        }
    }

    /// <summary>
    /// Stand-in for the TV's content tiles provider (org.tizen.content-tiles-provider), a device
    /// daemon: an application subscribes to preview events by sending {request_type:
    /// SubscribePreviewEvent} to its port "preview-event-receiver" (UnsubscribePreviewEvent ends it).
    /// It watches the content database's folder (<TvRoot>/device/contentdb, one
    /// "<package id>.json" a package, kept by libcontent-db-api) and sends each subscriber
    /// {app_pkg_name, section_id: "", OPERATION: ""} when a package's metadata is written, and
    /// section_id "delete" when it is removed.
    /// </summary>
    internal static class ContentTilesProvider
    {
        internal const string AppId = "org.tizen.content-tiles-provider";
        internal const string PortName = "preview-event-receiver";
        private static readonly List<(string appId, string portName, bool trusted)> subscribers = new List<(string, string, bool)>();
        private static readonly Dictionary<string, string> known = new Dictionary<string, string>();
        private static MessagePort port;
        private static FileSystemWatcher watcher;

        /// <summary>The daemon runs from the device's start: its port is there before anyone sends to it.</summary>
        internal static void EnsureStarted()
        {
            if (port != null)
                return;
            port = new MessagePort(AppId, PortName, false);
            port.MessageReceived += OnRequest;
            port.Listen();
            // Up: the content service's ready mark, which the home screen's previews wait for.
            Directory.CreateDirectory("/run/user/5001");
            File.WriteAllText("/run/user/5001/.contentservice_ready", "");
        }

        private static string Folder => Path.Combine(AppHost.DeviceRoot, "contentdb");

        private static void OnRequest(object sender, MessageReceivedEventArgs e)
        {
            e.Message.TryGetItem("request_type", out string request);
            var subscriber = (e.Remote.AppId, e.Remote.PortName, e.Remote.Trusted);
            lock (subscribers)
            {
                if (request == "SubscribePreviewEvent" && !subscribers.Contains(subscriber))
                {
                    subscribers.Add(subscriber);
                    StartWatching();
                }
                else if (request == "UnsubscribePreviewEvent")
                {
                    subscribers.Remove(subscriber);
                }
            }
        }

        private static void StartWatching()
        {
            if (watcher != null)
                return;
            Directory.CreateDirectory(Folder);
            foreach (var file in Directory.GetFiles(Folder, "*.json"))
                known[Path.GetFileNameWithoutExtension(file)] = Read(file);
            watcher = new FileSystemWatcher(Folder, "*.json");
            watcher.Changed += (s, e) => OnChanged(e.FullPath);
            watcher.Created += (s, e) => OnChanged(e.FullPath);
            watcher.Renamed += (s, e) => OnChanged(e.FullPath);
            watcher.Deleted += (s, e) => OnChanged(e.FullPath);
            watcher.EnableRaisingEvents = true;
        }

        private static string Read(string file)
        {
            try
            {
                return File.ReadAllText(file);
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>Tells the subscribers of a package whose metadata differs from what was last seen.</summary>
        private static void OnChanged(string file)
        {
            if (Path.GetExtension(file) != ".json")
                return;
            string package = Path.GetFileNameWithoutExtension(file);
            string metadata = Read(file);
            List<(string appId, string portName, bool trusted)> to;
            lock (subscribers)
            {
                known.TryGetValue(package, out var last);
                if (metadata == last)
                    return;
                known[package] = metadata;
                to = subscribers.ToList();
            }
            var message = new Bundle();
            message.AddItem("app_pkg_name", package);
            message.AddItem("section_id", metadata == null ? "delete" : "");
            message.AddItem("OPERATION", "");
            foreach (var s in to)
            {
                try
                {
                    port.Send(message, s.appId, s.portName, s.trusted);
                }
                catch (InvalidOperationException)
                {
                    lock (subscribers)
                        subscribers.Remove(s);
                }
            }
        }
    }
}

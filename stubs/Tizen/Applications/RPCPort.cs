// Stand-in for Tizen.Applications.RPCPort, the platform's port-to-port IPC. The app host runs one program
// per process, so ports connect within the process: a stub listens under (its app id, port name); a
// proxy that connects to it gets a main and a callback port pair, and each parcel sent on a port arrives at
// its peer, where the receiving side is told (the stub for its main port, the proxy for its callback
// port) and reads it with new Parcel(port). A proxy whose stub does not listen here is rejected.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tizen.Applications.RPCPort
{
    public class NotConnectedSocketException : InvalidOperationException
    {
    }

    public class InvalidProtocolException : InvalidOperationException
    {
    }

    public class InvalidIOException : InvalidOperationException
    {
    }

    public class InvalidCallbackException : InvalidOperationException
    {
    }

    public class Port
    {
        public enum Type
        {
            Main,
            Callback,
        }

        internal Port Peer;
        internal readonly BlockingCollection<byte[]> Inbox = new BlockingCollection<byte[]>();
        internal Action Arrived;
        internal readonly object DispatchLock = new object();
        internal bool Closed;

        internal static void Pair(out Port a, out Port b)
        {
            a = new Port();
            b = new Port();
            a.Peer = b;
            b.Peer = a;
        }
    }

    public class Parcel : IDisposable
    {
        private readonly MemoryStream stream;
        private readonly BinaryWriter writer;
        private readonly BinaryReader reader;

        public Parcel()
        {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream);
        }

        /// <summary>The next parcel that arrived at the port (waits for one).</summary>
        public Parcel(Port port)
        {
            if (port == null || (port.Closed && port.Inbox.Count == 0))
                throw new InvalidIOException();
            stream = new MemoryStream(port.Inbox.Take());
            reader = new BinaryReader(stream);
        }

        public void Send(Port port)
        {
            if (port?.Peer == null || port.Closed)
                throw new InvalidIOException();
            writer.Flush();
            Port peer = port.Peer;
            peer.Inbox.Add(stream.ToArray());
            // The receiving side handles its parcels one at a time, in order.
            lock (peer.DispatchLock)
                peer.Arrived?.Invoke();
        }

        public void WriteInt(int value) => writer.Write(value);
        public void WriteBool(bool value) => writer.Write(value);
        public void WriteString(string value) => writer.Write(value ?? "");
        public int ReadInt() => reader.ReadInt32();
        public bool ReadBool() => reader.ReadBoolean();
        public string ReadString() => reader.ReadString();

        public void WriteBundle(Bundle bundle)
        {
            var keys = bundle?.Keys.ToList() ?? new List<string>();
            writer.Write(keys.Count);
            foreach (string key in keys)
            {
                writer.Write(key);
                object item = bundle.GetItem(key);
                if (item is byte[] bytes)
                {
                    writer.Write(1);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
                else if (item is IEnumerable<string> strings && !(item is string))
                {
                    var list = strings.ToList();
                    writer.Write(2);
                    writer.Write(list.Count);
                    foreach (string s in list)
                        writer.Write(s ?? "");
                }
                else
                {
                    writer.Write(0);
                    writer.Write(item?.ToString() ?? "");
                }
            }
        }

        public Bundle ReadBundle()
        {
            var bundle = new Bundle();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                switch (reader.ReadInt32())
                {
                    case 1:
                        bundle.AddItem(key, reader.ReadBytes(reader.ReadInt32()));
                        break;
                    case 2:
                        int n = reader.ReadInt32();
                        var list = new List<string>();
                        for (int j = 0; j < n; j++)
                            list.Add(reader.ReadString());
                        bundle.AddItem(key, list);
                        break;
                    default:
                        bundle.AddItem(key, reader.ReadString());
                        break;
                }
            }
            return bundle;
        }

        public void Dispose()
        {
            writer?.Dispose();
            reader?.Dispose();
            stream.Dispose();
        }
    }

    public abstract class StubBase : IDisposable
    {
        private static readonly ConcurrentDictionary<string, StubBase> listening = new ConcurrentDictionary<string, StubBase>();
        private readonly ConcurrentDictionary<string, Port[]> connections = new ConcurrentDictionary<string, Port[]>();
        private string endPoint;

        internal static string OwnAppId => AppHost.Current?.ApplicationIds.FirstOrDefault() ?? AppHost.Current?.PackageId ?? "";

        public StubBase(string portName)
        {
            PortName = portName;
        }

        public string PortName { get; }

        internal static StubBase Find(string appId, string portName) =>
            listening.TryGetValue(appId + "::" + portName, out StubBase stub) ? stub : null;

        protected void Listen()
        {
            endPoint = OwnAppId + "::" + PortName;
            listening[endPoint] = this;
        }

        protected Port GetPort(Port.Type type, string instance) =>
            connections.TryGetValue(instance, out Port[] ports) ? ports[(int)type] : throw new InvalidIOException();

        internal void Accept(string sender, string instance, Port main, Port callback)
        {
            connections[instance] = new[] { main, callback };
            main.Arrived = () => OnReceivedEvent(sender, instance, main);
            OnConnectedEvent(sender, instance);
        }

        internal void Drop(string sender, string instance)
        {
            if (connections.TryRemove(instance, out Port[] ports))
            {
                foreach (Port port in ports)
                    port.Closed = true;
                OnDisconnectedEvent(sender, instance);
            }
        }

        protected abstract bool OnReceivedEvent(string sender, string instance, Port port);
        protected abstract void OnConnectedEvent(string sender, string instance);
        protected abstract void OnDisconnectedEvent(string sender, string instance);
        protected abstract void OnTerminatedEvent();

        public void Dispose()
        {
            if (endPoint != null && listening.TryRemove(endPoint, out _))
                OnTerminatedEvent();
        }
    }

    public abstract class ProxyBase : IDisposable
    {
        private StubBase stub;
        private string instance;

        protected Port Port { get; private set; }
        protected Port CallbackPort { get; private set; }

        /// <summary>Connects to the stub that listens as the app's port; the outcome comes as an event.</summary>
        protected void Connect(string appid, string port)
        {
            StubBase target = StubBase.Find(appid, port);
            if (target == null)
            {
                OnRejectedEvent(appid, port);
                return;
            }
            Port.Pair(out Port main, out Port stubMain);
            Port.Pair(out Port callback, out Port stubCallback);
            callback.Arrived = () => OnReceivedEvent(appid, port);
            Port = main;
            CallbackPort = callback;
            stub = target;
            instance = StubBase.OwnAppId + "@" + Guid.NewGuid().ToString("N");
            target.Accept(StubBase.OwnAppId, instance, stubMain, stubCallback);
            // OnConnectedEvent is called before Connect returns, and OnRejectedEvent is called the
            // same way. In Tizen, Connect only starts the connection, and these events arrive
            // later through the main loop.
            OnConnectedEvent(appid, port, main);
        }

        protected abstract void OnConnectedEvent(string endPoint, string portName, Port port);
        protected abstract void OnDisconnectedEvent(string endPoint, string portName);
        protected abstract void OnRejectedEvent(string endPoint, string portName);
        protected abstract void OnReceivedEvent(string endPoint, string portName);

        public void Dispose()
        {
            if (stub != null)
            {
                Port.Closed = true;
                CallbackPort.Closed = true;
                stub.Drop(StubBase.OwnAppId, instance);
                stub = null;
            }
        }
    }
}

// Stand-in for the TV's IoT server (Tizen.TV.Service.IoT.Server), whose named channels carry JSON between
// the TV and the phones paired with it. There is no phone here: the app host's command
// "iot <channel> <json>" is a message that a phone sends on the channel, and each message the TV sends on
// a channel is printed as one line "iot <channel>: <json>".
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.IoT.Server
{
    public class ReceivedDataEventArgs : EventArgs
    {
        public ReceivedDataEventArgs(string data) => Data = data;

        public string Data { get; }
    }

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(string data) => Data = data;

        public string Data { get; }
    }

    public interface IChannel
    {
        event EventHandler<ReceivedDataEventArgs> OnReceived;
        event EventHandler<ConnectionEventArgs> OnConnectionChanged;
        void Send(string data);
    }

    public interface IServer
    {
        IChannel Channel(string name);
    }

    public static class ServerFactory
    {
        private static readonly Server server = new Server();

        public static IServer Create() => server;

        private class Server : IServer
        {
            private readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

            public IChannel Channel(string name)
            {
                if (!channels.TryGetValue(name, out var channel))
                {
                    channels[name] = channel = new Channel(name);
                    AppHost.AddCommand("iot", Receive);
                }
                return channel;
            }

            /// <summary>"iot channel json": the json (the rest of the line) from a phone, on the main loop.</summary>
            private void Receive(string[] words)
            {
                if (words.Length < 2 || !channels.TryGetValue(words[0], out var channel))
                {
                    Log.Error("IOT", "no such channel: " + string.Join(" ", words));
                    return;
                }
                channel.Receive(string.Join(" ", words, 1, words.Length - 1));
            }
        }

        private class Channel : IChannel
        {
            private readonly string name;

            public Channel(string name) => this.name = name;

            public event EventHandler<ReceivedDataEventArgs> OnReceived;
            public event EventHandler<ConnectionEventArgs> OnConnectionChanged;

            public void Receive(string data) => OnReceived?.Invoke(this, new ReceivedDataEventArgs(data));

            /// <summary>Printed on one line: JSON holds no line break but between its tokens.</summary>
            public void Send(string data) => Console.WriteLine("iot " + name + ": " + data.Replace("\r", "").Replace("\n", " "));
        }
    }
}

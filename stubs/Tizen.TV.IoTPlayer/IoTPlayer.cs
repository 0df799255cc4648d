// Stand-in for Tizen.TV.Service.IoTPlayer, the TV's player service for IoT camera streams (RTSP). There
// is no streaming engine here: each step moves the player to the state its name tells and reports that
// state to the listener at once (Prepare: PREPARED, Connect: CONNECTED, Start: STARTED, Disconnect:
// STOPPED, Unprepare: NULL); no frame is drawn. Each step is written to standard error as "iotplayer: ...".
using System;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerState
    {
        TZ_TV_IOTPLAYERSTATE_NONE,
        TZ_TV_IOTPLAYERSTATE_NULL,
        TZ_TV_IOTPLAYERSTATE_PREPARED,
        TZ_TV_IOTPLAYERSTATE_CONNECTED,
        TZ_TV_IOTPLAYERSTATE_STARTED,
        TZ_TV_IOTPLAYERSTATE_STOPPED,
        TZ_TV_IOTPLAYERSTATE_RELEASED,
    }

    public enum IoTPlayerError
    {
        TZ_TV_IOTPLAYERERROR_NONE,
        TZ_TV_IOTPLAYERERROR_INVALID_STATE,
        TZ_TV_IOTPLAYERERROR_INVALID_URI,
    }

    public enum IoTPlayerEvent
    {
        TZ_TV_IOTPLAYEREVENT_NONE,
    }

    public enum IoTPlayerMode
    {
        TZ_TV_IOTPLAYERMODE_LIVE,
    }

    public enum IoTPlayerRtspLowerTransport
    {
        TZ_TV_IOTPLAYERRTSPLOWERTRANSPORT_UDP,
        TZ_TV_IOTPLAYERRTSPLOWERTRANSPORT_TCP,
    }

    public interface IIoTPlayerListener
    {
        void ProcessEvent(IIoTPlayer player, IoTPlayerEvent ev);

        void ProcessStateEvent(IIoTPlayer player, IoTPlayerState state, IoTPlayerError error);
    }

    public interface IIoTPlayer : IDisposable
    {
        void SetListener(IIoTPlayerListener listener);
        void UnsetListener();
        void SetRtspLowerTransport(IoTPlayerRtspLowerTransport transport);
        void SetAudioMute(bool mute);
        void Prepare(IoTPlayerMode mode);
        void Connect(string uri);
        bool AllocatePipResource();
        void Start();
        void Disconnect();
        void Unprepare();
        IVideoWindowControl GetVideoWindowControl();
    }

    public static class IoTPlayerFactory
    {
        public static IIoTPlayer Create() => new Player();

        private class Player : IIoTPlayer, IVideoWindowControl
        {
            private IIoTPlayerListener listener;
            private IoTPlayerState state = IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL;

            public void SetListener(IIoTPlayerListener l) => listener = l;
            public void UnsetListener() => listener = null;
            public void SetRtspLowerTransport(IoTPlayerRtspLowerTransport transport) { }
            public void SetAudioMute(bool mute) { }

            public void Prepare(IoTPlayerMode mode) => Move("prepare", IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL, IoTPlayerState.TZ_TV_IOTPLAYERSTATE_PREPARED);

            public void Connect(string uri)
            {
                if (string.IsNullOrEmpty(uri))
                    throw new ArgumentException("Invalid parameter: uri is empty");
                Console.Error.WriteLine("iotplayer: connect " + uri);
                Move("connect", IoTPlayerState.TZ_TV_IOTPLAYERSTATE_PREPARED, IoTPlayerState.TZ_TV_IOTPLAYERSTATE_CONNECTED);
            }

            public bool AllocatePipResource() => state != IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL;

            public void Start() => Move("start", IoTPlayerState.TZ_TV_IOTPLAYERSTATE_CONNECTED, IoTPlayerState.TZ_TV_IOTPLAYERSTATE_STARTED);

            public void Disconnect() => Move("disconnect", state, IoTPlayerState.TZ_TV_IOTPLAYERSTATE_STOPPED);

            public void Unprepare() => Move("unprepare", state, IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL);

            public IVideoWindowControl GetVideoWindowControl() => this;

            public void Dispose() => listener = null;

            public void SetDisplayArea(int x, int y, int width, int height) =>
                Console.Error.WriteLine("iotplayer: display area " + x + "," + y + " " + width + "x" + height);

            public void SetEcoreWindowHandle(IntPtr handle) { }

            private void Move(string step, IoTPlayerState from, IoTPlayerState to)
            {
                if (state != from)
                {
                    listener?.ProcessStateEvent(this, state, IoTPlayerError.TZ_TV_IOTPLAYERERROR_INVALID_STATE);
                    return;
                }
                Console.Error.WriteLine("iotplayer: " + step);
                state = to;
                listener?.ProcessStateEvent(this, to, IoTPlayerError.TZ_TV_IOTPLAYERERROR_NONE);
            }
        }
    }
}

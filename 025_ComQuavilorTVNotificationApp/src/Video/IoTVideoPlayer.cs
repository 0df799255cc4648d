/*
 * Plays a notification video through the TV IoT player service by following the state changes the
 * player reports back. Start asks the player to prepare in live mode on a background task. The
 * player then calls ProcessStateEvent for each state. Once prepared, that method connects to the
 * video URI and allocates a PIP resource; once connected, it starts playback, raising the matching
 * events on the UI synchronization context. _playerState holds the last reported state, and Stop
 * reads it to pick the teardown calls. Dispose detaches and drops the player, and a later Start
 * rebuilds it from the video info given to the constructor.
 */
using Com.Quavilor.TV.NotificationApp.Interfaces;
using Tizen.TV.NUI.VideoWindowControl;
using System.Threading.Tasks;
using Tizen.TV.Service.IoTPlayer;
using System.Threading;
using System;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Video
{
    public class IoTVideoPlayer : IVideoPlayer, IIoTPlayerListener
    {
        public event Action Started;
        public event Action Stopped;
        public event Action<string> ErrorOccured;
        public event Action Prepared;
        public event Action Playing;

        /// <summary>
        /// Null after Dispose; Start creates a new one in that case.
        /// </summary>
        private IIoTPlayer ioTPlayer;
        private Models.NotificationInfo.Video videoInfo;
        /// <summary>
        /// Kept separately because Dispose clears videoInfo, and Start restores it from here before
        /// re-creating the player.
        /// </summary>
        private readonly Models.NotificationInfo.Video initialVideoInfo;

        /// <summary>
        /// Last state reported through ProcessStateEvent on the player's callback thread; Stop
        /// reads it to choose the teardown calls.
        /// </summary>
        private IoTPlayerState _playerState = IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL;

        public void Dispose()
        {
            // The listener is removed first so no further state callbacks reach this object while
            // the player is being disposed.
            ioTPlayer?.UnsetListener();
            // An exception from the player's Dispose is logged and swallowed so the fields below
            // are still cleared.
            try
            {
                ioTPlayer?.Dispose();
            }
            catch (Exception)
            {
                NotiLogger.Error("Already disposed");
            }
            videoInfo = null;
            ioTPlayer = null;
        }

        public IVideoWindowControl GetVideoWindowControl()
        {
            // Returns null when no player exists, for example after Dispose.
            return ioTPlayer?.GetVideoWindowControl();
        }

        public IoTVideoPlayer(Models.NotificationInfo.Video video)
        {
            videoInfo = video;
            initialVideoInfo = video;
            CreatePlayer();
        }

        public async Task Start(System.Threading.CancellationToken ct)
        {
            try
            {
                // After Dispose the player is null, so a fresh one is built from the constructor's
                // video info and registered as this listener.
                if (ioTPlayer == null)
                {
                    NotiLogger.Error("player is null");
                    videoInfo = initialVideoInfo;
                    CreatePlayer();
                }
                // Prepare runs on a pool task; the token passed to StartNew skips the delegate if
                // already cancelled, and any cancellation is only logged, so the caller's await
                // completes normally.
                await System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    if (ioTPlayer == null)
                    {
                        return;
                    }
                    NotiLogger.Debug("Start Prepare");
                    ioTPlayer.Prepare(IoTPlayerMode.TZ_TV_IOTPLAYERMODE_LIVE);
                    ct.ThrowIfCancellationRequested();
                }, ct);
            }
            catch (OperationCanceledException)
            {
                NotiLogger.Info("Caceled");
            }
        }

        public void Stop()
        {
            if (ioTPlayer == null)
            {
                NotiLogger.Error("Failed to stop. player is null");
                return;
            }
            NotiLogger.Debug("Stop player");
            // Teardown depends on how far the player got: after CONNECTED, STARTED or STOPPED it
            // disconnects and then unprepares; after PREPARED or RELEASED it only unprepares; in
            // NONE or NULL nothing is done.
            switch (_playerState)
            {
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NONE:
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL:
                    return;
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_CONNECTED:
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_STARTED:
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_STOPPED:
                    ioTPlayer.Disconnect();
                    ioTPlayer.Unprepare();
                    break;
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_PREPARED:
                case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_RELEASED:
                    ioTPlayer.Unprepare();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Player events other than state changes are only logged.
        /// </summary>
        public void ProcessEvent(IIoTPlayer player, IoTPlayerEvent ev)
        {
            NotiLogger.Debug("IoTPlayerEvent : " + ev.ToString());
        }

        public void ProcessStateEvent(IIoTPlayer player, IoTPlayerState state, IoTPlayerError error)
        {
            if (player == null || this == null)
            {
                NotiLogger.Error("player is null !!");
                return;
            }
            NotiLogger.Error("state : " + state + " error : " + error + " (ThreadNum : " + Thread.CurrentThread.ManagedThreadId + ")");
            // The state is recorded before the error check, so Stop also sees states that arrived
            // with an error.
            _playerState = state;
            // Any error skips the state progression below and posts ErrorOccured with the error's
            // name.
            if (error != IoTPlayerError.TZ_TV_IOTPLAYERERROR_NONE)
            {
                AppMain.UISynchronizationContext.Post(delegate (object d)
                {
                    if (this == null)
                    {
                        NotiLogger.Error("invalid state");
                        return;
                    }
                    ErrorOccured?.Invoke(error.ToString());
                }, null);
            }
            else
            {
                switch (state)
                {
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NONE:
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_NULL:
                        NotiLogger.Info("None/Null");
                        return;
                    // Prepared is raised directly on the callback thread; the connect and PIP
                    // allocation also run here, and a failure in either unprepares the player and
                    // posts ErrorOccured.
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_PREPARED:
                        Prepared?.Invoke();
                        NotiLogger.Debug("Prepare done. start Connect");
                        try
                        {
                            player.Connect(videoInfo.Uri);
                            // A false result is turned into an exception so it takes the same
                            // unprepare-and-report path as a failed Connect.
                            bool ret = player.AllocatePipResource();
                            if (!ret)
                            {
                                NotiLogger.Error("Failed to AllocatePipResource");
                                throw new Exception("(NotificationApp Exception) AllocatePipResource failed");
                            }
                        }
                        catch (Exception e)
                        {
                            NotiLogger.Error(e.ToString());
                            player.Unprepare();
                            AppMain.UISynchronizationContext.Post(delegate (object d)
                            {
                                if (this == null)
                                {
                                    NotiLogger.Error("invalid state");
                                    return;
                                }
                                ErrorOccured?.Invoke(error.ToString());
                            }, null);
                        }
                        break;
                    // Started is raised and player.Start is called together on the UI thread; a
                    // failing Start is only logged, with no ErrorOccured.
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_CONNECTED:
                        AppMain.UISynchronizationContext.Post(delegate (object e)
                        {
                            if (this == null)
                            {
                                NotiLogger.Error("invalid state");
                                return;
                            }
                            Started?.Invoke();
                            try
                            {
                                player.Start();
                            }
                            catch (Exception)
                            {
                                NotiLogger.Error("Failed to start");
                            }
                        }, null);
                        return;
                    // STARTED means the stream is playing, so Playing is posted to the UI thread.
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_STARTED:
                        AppMain.UISynchronizationContext.Post(delegate (object d)
                        {
                            if (this == null)
                            {
                                NotiLogger.Error("invalid state");
                                return;
                            }
                            Playing?.Invoke();
                        }, null);
                        return;
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_STOPPED:
                        AppMain.UISynchronizationContext.Post(delegate (object d)
                        {
                            if (this == null)
                            {
                                NotiLogger.Error("invalid state");
                                return;
                            }
                            Stopped?.Invoke();
                        }, null);
                        break;
                    // A released player is unprepared without raising any event.
                    case IoTPlayerState.TZ_TV_IOTPLAYERSTATE_RELEASED:
                        player?.Unprepare();
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Registers this object as listener before Start calls Prepare, so every later state
        /// change arrives in ProcessStateEvent; RTSP runs over TCP and audio is muted.
        /// </summary>
        private void CreatePlayer()
        {
            ioTPlayer = IoTPlayerFactory.Create();
            ioTPlayer.SetRtspLowerTransport(IoTPlayerRtspLowerTransport.TZ_TV_IOTPLAYERRTSPLOWERTRANSPORT_TCP);
            ioTPlayer.SetListener(this);
            ioTPlayer.SetAudioMute(true);
        }
    }

}

/*
 * Plays a background music file through a single Tizen TV media player that is held in static
 * fields, so every instance shares it. It also reports start and end to subscribers through
 * utilEventHandler. RequestAudioPlay checks MusicFeasibility and that the file exists, then on a
 * thread-pool task releases any earlier player, builds and prepares a new one and starts it.
 * PlayWithVolumeIncrease replays the last requested path and raises the volume in timer steps.
 * StopWithVolumeDecrease lowers the volume the same way until the player is torn down.
 * RequestAudioStop tears down at once, and both ways of stopping raise the end event.
 */
using System;
using System.IO;
using System.Timers;
using System.Threading.Tasks;
using Tizen.Multimedia;
namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// BackGround Music Utility.
    /// </summary>
    internal class BGMusicUtil
    {
        /// <summary>
        /// Enum for background music status.
        /// </summary>
        public enum E_BG_MUSIC_STATUS
        {
            /// <summary>
            /// BackGround Music is stopped
            /// </summary>
            E_BG_MUSIC_STOP = 0,

            /// <summary>
            /// BackGround Music is playing
            /// </summary>
            E_BG_MUSIC_PLAY = 1,

            /// <summary>
            /// BackGround Music is requested to stop
            /// </summary>
            E_BG_MUSIC_REQUEST_STOP = 2,

            /// <summary>
            /// BackGround Music is requested to play
            /// </summary>
            E_BG_MUSIC_REQUEST_PLAY = 3,
        }

        /// <summary>
        /// The event handler for background music.
        /// </summary>
        public event EventHandler<ContentAppEventArgs> utilEventHandler;
        /// <summary>
        /// Static, so every BGMusicUtil instance shares one player; a new request releases the
        /// previous player before creating the next one.
        /// </summary>
        private static MediaUriSource uriSoruce;
        /// <summary>
        /// Shared across instances, and read and replaced both by thread-pool tasks and by timer
        /// callbacks; null means no player exists.
        /// </summary>
        private static TV.Multimedia.Player player;
        /// <summary>
        /// Fade-in and fade-out timers; each is created by the method that starts its fade and is
        /// disposed and nulled by its Cancel method.
        /// </summary>
        private Timer startPlayTimer;
        private Timer endPlayTimer;
        /// <summary>
        /// Fade-in begins at 0.1 and rises by 0.1 every 100 ms, so it reaches full volume 1.0 in
        /// about nine ticks, or roughly 0.9 s.
        /// </summary>
        private const float startVolume = 0.1f;
        private const int timeInterval = 100;
        private const float volumeInterval = 0.1f;
        /// <summary>
        /// Set at the start of a fade-in and shown in fade log lines.
        /// </summary>
        private float currentVolume;
        /// <summary>
        /// <para>
        /// The bool field to check whether to play bg music or not while events occur, e.g. call, alarm.
        /// </para> 
        /// </summary>
        public bool MusicFeasibility
        {
            get
            {
                return musicFeasibility;
            }
            set
            {
                musicFeasibility = value;
            }
        }
        /// <summary>
        /// Defaults to false, so RequestAudioPlay does nothing until a caller sets MusicFeasibility
        /// to true.
        /// </summary>
        private bool musicFeasibility = false;
        /// <summary>
        /// Remember the last requested file and loop flag so that PlayWithVolumeIncrease can replay
        /// them; RequestAudioStop clears audioPath.
        /// </summary>
        private string audioPath = null;
        private bool isLooping = false;

        /// <summary>
        /// <para>
        /// The API handles client's request to play music.
        /// </para>
        /// </summary>
        /// <param name="bgMusicPath">BackGround music file path </param>
        /// <param name="isLooping">Whether the music player Looping</param>
        internal void RequestAudioPlay([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string bgMusicPath, bool isLooping)
        {
            if (!MusicFeasibility)
            {
                SerialLog.E("MusicFeasibility == false");
                return;
            }
            SerialLog.E("bgMusicPath" + bgMusicPath);
            // A missing file also tears down any current player and raises the end event, even
            // when nothing was playing.
            if (!File.Exists(bgMusicPath))
            {
                RequestAudioStop();
                SerialLog.E("Invalid Sound file Path (" + bgMusicPath + ")");
                return;
            }

            // Work runs in the background and the method returns before playback starts; the start
            // event is raised later from a pool thread.
            Task.Run(async () =>
            {
                try
                {
                    audioPath = bgMusicPath;
                    this.isLooping = isLooping;
                    // Because the player is static, the old one must be stopped and disposed
                    // before the field is overwritten.
                    ReleasePlayer();
                    uriSoruce = new MediaUriSource(bgMusicPath);
                    player = await CreatePreparedPlayerAsync(uriSoruce);

                    // Indicates whether to play repeatedly
                    player.IsLooping = this.isLooping;
                    player.Start();

                    ContentAppEventArgs eventData = new ContentAppEventArgs();
                    eventData.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_START;
                    // Raised only once Start has returned without throwing.
                    utilEventHandler?.Invoke(this, eventData);
                }
                catch (Exception e)
                {
                    SerialLog.E(e.ToString());
                    // Any failure in creating, preparing or starting falls back to a stop, so
                    // subscribers get an end event instead of a start.
                    this.RequestAudioStop();
                }
            });
            return;
        }

        /// <summary>
        /// Listens to ErrorOccurred while PrepareAsync runs. If preparation throws and the player
        /// reported an error code, it throws a new Exception that carries that code; otherwise it
        /// rethrows the original exception. The finally block unsubscribes the handler so it does
        /// not outlive this call.
        /// </summary>
        private static async Task PreparePlayerAsync(Multimedia.Player player)
        {
            PlayerError? error = null;
            EventHandler<PlayerErrorOccurredEventArgs> handler = (s, e) => error = e.Error;
            player.ErrorOccurred += handler;
            try
            {
                await player.PrepareAsync();
            }
            catch
            {
                if (error.HasValue)
                {
                    string message = string.Format("Failed to prepare the player. Error : {0}.", error);
                    throw new Exception(message);
                }
                throw;
            }
            finally
            {
                player.ErrorOccurred -= handler;
            }
        }
        /// <summary>
        /// The order is fixed: create the player, set the source, then prepare; the caller receives
        /// a player that is ready for Start.
        /// </summary>
        private static async Task<TV.Multimedia.Player> CreatePreparedPlayerAsync(MediaSource source)
        {
            SerialLog.E("start preparing");

            var player = new TV.Multimedia.Player();
            SerialLog.E("player creation done");
            player.SetSource(source);
            SerialLog.E("set source done");
            await PreparePlayerAsync(player);
            SerialLog.E("player prepare done");
            return player;
        }

        /// <summary>
        /// <para>
        /// The API handles client's request to stop music.
        /// </para>
        /// </summary>
        internal void RequestAudioStop()
        {
            // Without a player, only the end event is raised. Clearing audioPath makes a later
            // PlayWithVolumeIncrease fail its File.Exists check, because File.Exists returns false
            // for null.
            if (player != null)
            {
                audioPath = null;
                // Teardown happens only in the Playing state; otherwise the player stays
                // referenced.
                if (player.State == PlayerState.Playing)
                {
                    player.Stop();
                    player.Unprepare();
                    player.Dispose();
                    player = null;
                }
            }
            ContentAppEventArgs eventData = new ContentAppEventArgs();
            eventData.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_END;
            utilEventHandler?.Invoke(this, eventData);
        }
        /// <summary>
        /// Replays the path stored by the last RequestAudioPlay. Unlike that method, it does not
        /// consult MusicFeasibility.
        /// </summary>
        internal void PlayWithVolumeIncrease()
        {
            if (!File.Exists(audioPath))
            {
                RequestAudioStop();
                SerialLog.E(" audio Path is Invalid !!! return !!! ");
                return;
            }

            Task.Run(async () =>
            {
                try
                {
                    SerialLog.E(" Audio Path : " + this.audioPath);
                    ReleasePlayer();
                    uriSoruce = new MediaUriSource(this.audioPath);
                    player = await CreatePreparedPlayerAsync(uriSoruce);

                    // Indicates whether to play repeatedly
                    player.IsLooping = this.isLooping;
                    player.Start();

                    ContentAppEventArgs eventData = new ContentAppEventArgs();
                    eventData.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_START;
                    utilEventHandler?.Invoke(this, eventData);

                    // Volume is lowered right after Start, and the timer then raises it step by
                    // step through OnPlayBgMusic.
                    player.Volume = startVolume;
                    this.currentVolume = player.Volume;
                    startPlayTimer = new Timer(timeInterval);
                    startPlayTimer.Elapsed += this.OnPlayBgMusic;
                    startPlayTimer.Start();
                }
                catch (Exception e)
                {
                    SerialLog.E(e.ToString());
                    this.RequestAudioStop();
                }
            });
        }
        /// <summary>
        /// Only starts the fade-out timer; stopping, disposal and the end event happen in
        /// OnStopBgMusic once the volume reaches zero.
        /// </summary>
        internal void StopWithVolumeDecrease()
        {
            try
            {
                endPlayTimer = new Timer(timeInterval);
                endPlayTimer.Elapsed += this.OnStopBgMusic;
                endPlayTimer.Start();
            }
            catch (Exception e)
            {
                SerialLog.E(e.StackTrace);
                this.RequestAudioStop();
            }

        }
        /// <summary>
        /// Runs on a timer thread every 100 ms. For example, volume goes 0.1, 0.2, up to 1.0; on
        /// the next tick 1.0 + 0.1 exceeds 1.0, so the timer is cancelled and the volume is pinned
        /// at 1.0.
        /// </summary>
        private void OnPlayBgMusic(object source, ElapsedEventArgs e)
        {
            if (player == null)
            {
                SerialLog.E(" Player is null !!! Stop timer !!! ");
                CancelStartPlayTimer();
                return;
            }
            SerialLog.E(" start volume : " + this.currentVolume + " volume : " + player.Volume);
            if (player.Volume + volumeInterval <= 1.0f)
            {
                player.Volume = player.Volume + volumeInterval;
            }
            else
            {
                CancelStartPlayTimer();
                // Pinning absorbs float drift from repeated additions of 0.1.
                player.Volume = 1.0f;
            }
        }
        /// <summary>
        /// Stops only a playing player but disposes it in any state, then nulls the shared field.
        /// </summary>
        private static void ReleasePlayer()
        {
            if (player != null)
            {
                if (player.State == PlayerState.Playing)
                {
                    player.Stop();
                }
                player.Dispose();
                player = null;
            }
        }
        /// <summary>
        /// Safe to call repeatedly; the null check makes later calls do nothing.
        /// </summary>
        private void CancelStartPlayTimer()
        {
            SerialLog.E("Remove Start Play Timer");
            if (startPlayTimer != null)
            {
                startPlayTimer.Stop();
                startPlayTimer.Dispose();
                startPlayTimer = null;
            }
        }

        /// <summary>
        /// Every 100 ms, lowers the volume by 0.1 while the result stays above zero; the tick that
        /// would reach zero or less stops, unprepares and disposes the player and raises the end
        /// event.
        /// </summary>
        private void OnStopBgMusic(object source, ElapsedEventArgs e)
        {
            if (player == null)
            {
                SerialLog.E(" Player is null !!! Stop timer !!! ");
                CancelEndPlayTimer();
                return;
            }
            SerialLog.E(" Start volume : " + currentVolume + " volume : " + player.Volume);
            // If the player was stopped by other means, the fade ends without teardown and without
            // an end event.
            if (player.State != PlayerState.Playing)
            {
                SerialLog.E(" bg is not playing state");
                CancelEndPlayTimer();
                return;
            }
            if (player.Volume - volumeInterval > 0.0f)
            {
                player.Volume = player.Volume - volumeInterval;
            }
            else
            {
                SerialLog.E(" Stop Timer");
                CancelEndPlayTimer();
                player.Volume = 0.0f;
                player.Stop();
                player.Unprepare();
                player.Dispose();
                player = null;

                ContentAppEventArgs eventData = new ContentAppEventArgs();
                eventData.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_END;
                utilEventHandler?.Invoke(this, eventData);
            }
        }
        /// <summary>
        /// Same idempotent pattern as CancelStartPlayTimer, applied to the fade-out timer.
        /// </summary>
        private void CancelEndPlayTimer()
        {
            SerialLog.E("Remove End Play Timer");
            if (endPlayTimer != null)
            {
                endPlayTimer.Stop();
                endPlayTimer.Dispose();
                endPlayTimer = null;
            }
        }
    }
}

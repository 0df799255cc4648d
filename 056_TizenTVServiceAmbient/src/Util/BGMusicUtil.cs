/*
 * Plays a background audio file through one shared platform player and reports start and end to
 * listeners through utilEventHandler. RequestAudioPlay records the path and looping flag and, when
 * MusicFeasibility is true, starts playback on a thread-pool task. PlayWithVolumeIncrease replays
 * the recorded path with a timer-driven fade-in, and StopWithVolumeDecrease fades out on a timer
 * before tearing the player down. Each start builds a fresh player with CreatePreparedPlayerAsync
 * after ReleasePlayer drops the previous one. Caught failures are logged and routed to
 * DisposePlayer, which raises the END event, so listeners get an end notice after an error as well
 * as after a stop.
 */
using System;
using System.IO;
using System.Timers;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.TV.Multimedia;
using Tizen.Multimedia;

namespace Tizen.TV.Service.Ambient.Util
{
    class BGMusicUtil
    {
        public enum E_BG_MUSIC_STATUS
        {
            E_BG_MUSIC_STOP,
            E_BG_MUSIC_PLAY,
            E_BG_MUSIC_REQUEST_STOP,
            E_BG_MUSIC_REQUEST_PLAY
        }

        /// <summary>
        /// Kept between calls: RequestAudioPlay stores it even when playback is refused,
        /// PlayWithVolumeIncrease reads it later, and RequestAudioStop clears it.
        /// </summary>
        private string audioPath = null;
        /// <summary>
        /// Written by RequestAudioPlay only after the file check passes; PlayWithVolumeIncrease
        /// reuses whatever value the last such request left.
        /// </summary>
        private bool isLooping = false;
        /// <summary>
        /// Static, so every instance shares one source and one player; a new request releases the
        /// earlier player before creating the next one.
        /// </summary>
        private static MediaUriSource uriSoruce;
        private static Tizen.TV.Multimedia.Player player;
        private global::System.Timers.Timer startPlayTimer;
        private global::System.Timers.Timer endPlayTimer;
        /// <summary>
        /// Fade settings: the volume starts at 0.1 and moves by 0.1 every 100 ms. A fade-in from
        /// 0.1 to 1.0 therefore takes about nine ticks (roughly 0.9 s), and a fade-out from 1.0
        /// takes about ten.
        /// </summary>
        private const float startVolume = 0.1f;
        private const int timeInterval = 100;
        private const float volumeInterval = 0.1f;
        /// <summary>
        /// Set from the player's volume at the start of a fade-in; after that it only appears in
        /// log lines.
        /// </summary>
        private float currentVolume;

        /// <summary>
        /// Gates RequestAudioPlay alone; the fade-in and stop paths do not check it.
        /// </summary>
        public bool MusicFeasibility { get; set; }

        /// <summary>
        /// Raised from thread-pool threads (the Task.Run bodies and the timer callbacks), so
        /// handlers must not assume they run on the caller's thread.
        /// </summary>
        public event EventHandler<ContentAppEventArgs> utilEventHandler;


        internal void RequestAudioPlay(string bgMusicPath, bool isLooping)
        {
            // The path is stored before the feasibility check, so a refused request still leaves a
            // path for a later PlayWithVolumeIncrease.
            audioPath = bgMusicPath;
            if(this.MusicFeasibility == false)
            {
                SerialLog.E("MusicFeasibility == false");
                return;
            }
            // The media playing invokes blocked action So it allocate To other thread.
            Task.Run(async () =>
            {
                try
                {
                    SerialLog.E("audioPath : " + audioPath);
                    // A missing file is turned into an exception, so the catch below handles it
                    // like any other failure and reports BG_MUSIC_END.
                    if (!File.Exists(audioPath))
                    {
                        throw new Exception("Invalid Sound file Path (" + audioPath + ")");
                    }

                    this.isLooping = isLooping;
                    // Drops any earlier shared player before the static field is overwritten with
                    // the new one.
                    ReleasePlayer();
                    uriSoruce = new MediaUriSource(audioPath);
                    player = await CreatePreparedPlayerAsync(uriSoruce);
                    player.IsLooping = this.isLooping;
                    player.Start();
                    // event callback
                    ContentAppEventArgs args = new ContentAppEventArgs();
                    args.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_START;
                    utilEventHandler?.Invoke(this, args);
                    // end
                }
                catch (Exception err)
                {
                    SerialLog.E(err.ToString());
                    DisposePlayer();
                    return;
                }
            });
        }

        internal void RequestAudioStop()
        {
            // Clearing the path makes a later PlayWithVolumeIncrease fail its file check
            // (File.Exists returns false for null) until RequestAudioPlay supplies a path again.
            audioPath = null;
            DisposePlayer();
        }

        internal void PlayWithVolumeIncrease()
        {
            // The media playing invokes blocked action So it allocate To other thread.
            Task.Run(async() =>
            {
                try
                {
                    // Check Audio File
                    if (!File.Exists(audioPath))
                    {
                        throw new Exception(" audio Path is Invalid !!! return !!! ");
                    }

                    SerialLog.E(" Audio Path : " + audioPath);
                    ReleasePlayer();
                    uriSoruce = new MediaUriSource(audioPath);
                    player = await CreatePreparedPlayerAsync(uriSoruce);
                    player.IsLooping = isLooping;
                    player.Start();
                    // event callback
                    ContentAppEventArgs args = new ContentAppEventArgs();
                    args.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_START;
                    utilEventHandler?.Invoke(this, args);
                    // end 

                    player.Volume = startVolume;
                    currentVolume = player.Volume;
                    startPlayTimer = new global::System.Timers.Timer(timeInterval);
                    startPlayTimer.Elapsed += OnPlayBgMusic;
                    startPlayTimer.Start();
                }
                catch (Exception err)
                {
                    SerialLog.E(err.ToString());
                    DisposePlayer();
                    return;
                }
            });
        }

        internal void StopWithVolumeDecrease()
        {
            // Dont' check audio Path !!! if audio Path is invalid Stop sound and dispose Player!!!
            try
            {
                // Returns at once, with the player still alive. OnStopBgMusic does the fade and
                // the final DisposePlayer on timer threads.
                endPlayTimer = new global::System.Timers.Timer(timeInterval);
                endPlayTimer.Elapsed += OnStopBgMusic;
                endPlayTimer.Start();
            }
            catch (Exception e)
            {
                SerialLog.E(e.StackTrace);
                DisposePlayer();
                return;
            }
        }

        private static async Task PreparePlayerAsync(Tizen.TV.Multimedia.Player player)
        {
            // Captures the error code that the player reports through ErrorOccurred while
            // preparing, so a failed PrepareAsync can be rethrown with that code in its message.
            PlayerErrorCode? error = null;

            EventHandler<PlayerErrorOccurredEventArgs> errorHandler = new EventHandler<PlayerErrorOccurredEventArgs>(
                (s, e) => { error = e.Error; });

            player.ErrorOccurred += errorHandler;

            try
            {
                await player.PrepareAsync();
            }
            catch
            {
                if (error != null)
                {
                    string msg = string.Format("Failed to prepare the player. Error : {0}.", error);
                    throw new Exception(msg);
                }
                else
                {
                    // With no recorded error code, the original exception is rethrown unchanged
                    // with its stack.
                    throw;
                }
            }
            finally
            {
                // Unsubscribing in finally detaches the handler whether preparation succeeded or
                // failed, so it does not stay attached to the player.
                player.ErrorOccurred -= errorHandler;
            }
        }

        private static async Task<Tizen.TV.Multimedia.Player> CreatePreparedPlayerAsync(MediaSource source)
        {
            SerialLog.E("start preparing");
            var player = new TV.Multimedia.Player();
            SerialLog.E("player creation done");
            // The source must be set before preparation, hence the order: create, set source,
            // prepare.
            player.SetSource(source);
            SerialLog.E("set source done");
            await PreparePlayerAsync(player);
            SerialLog.E("player prepare done");

            return player;
        }

        /// <summary>
        /// Tears the player down only when it is Playing; in any other state the shared player is
        /// left in place. The BG_MUSIC_END event is raised in every case, including when no player
        /// exists.
        /// </summary>
        private void DisposePlayer()
        {
            // Proper ; In case of Task.Run. Task library invokes thread now So it do not block.
            if (player != null)
            {
                // PlayerState.Stopped has no rights for invoke releasing
                if (player.State == PlayerState.Playing)
                {
                    player.Stop();
                    player.Unprepare();
                    player.Dispose();
                    player = null;
                }
            }

            ContentAppEventArgs e = new ContentAppEventArgs();
            e.eventType = EContentAppEvent.E_EVENT_BG_MUSIC_END;
            utilEventHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Unlike DisposePlayer, this disposes the player in any state, skips Unprepare and raises
        /// no event. It is called just before a replacement player is created.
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

        private void OnPlayBgMusic(Object source, global::System.Timers.ElapsedEventArgs e)
        {
            if (player == null)
            {
                SerialLog.E(" Player is null !!! Stop timer !!! ");
                CancelStartPlayTimer();
                return;
            }
            SerialLog.E(" start volume : " + currentVolume.ToString() + " volume : " + player.Volume.ToString());
            // Steps up while the next value stays at or below 1. Otherwise it cancels the timer
            // and pins the volume to exactly 1, so rounding never leaves it just short of full.
            if ((player.Volume + volumeInterval) <= 1)
            {
                player.Volume = player.Volume + volumeInterval;
            }
            else
            {
                CancelStartPlayTimer();
                player.Volume = 1f;
            }
        }

        /// <summary>
        /// Stops and disposes the timer and nulls the field, so a second call does nothing.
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
            return;
        }

        private void OnStopBgMusic(Object source, global::System.Timers.ElapsedEventArgs e)
        {
            if (player == null)
            {
                SerialLog.E(" Player is null !!! Stop timer !!! ");
                CancelEndPlayTimer();
                DisposePlayer();
                return;
            }
            SerialLog.E(" Start volume : " + currentVolume.ToString() + " volume : " + player.Volume.ToString());
            // A player that is no longer Playing is torn down at once, without further fading.
            if (player.State != PlayerState.Playing)
            {
                SerialLog.E(" bg is not playing state");
                CancelEndPlayTimer();
                DisposePlayer();
            }
            else if (player.Volume - volumeInterval > 0)
            {
                // Reached only while the lowered value stays above 0. At 0.1 the difference is 0,
                // so the else branch cancels the timer and disposes the player instead.
                player.Volume = player.Volume - volumeInterval;
            }
            else
            {
                SerialLog.E(" Stop Timer");
                CancelEndPlayTimer();
                DisposePlayer();
            }
        }

        private void CancelEndPlayTimer()
        {
            SerialLog.E("Remove End Play Timer");
            if (endPlayTimer != null)
            {
                endPlayTimer.Stop();
                endPlayTimer.Dispose();
                endPlayTimer = null;
            }
            return;
        }
    }
}

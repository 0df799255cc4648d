/*
 * Plays a video clip from a URL on a NUI window through the TV player, which is created lazily on
 * the first Play. The caller sets the window, scaler and URL with SetWindow, SetScaler and Prepare
 * before Play, because InitPlayer reads them when it builds the player. Completion and
 * interruption are posted to the synchronization context captured at construction, and
 * PlayFinished is raised there. An interruption disposes the player, so the next Play builds a
 * fresh one.
 */
using System;
using System.Threading;
using Tizen.NUI;
using Tizen.TV.Multimedia;

using TVPlayer = Tizen.TV.Multimedia.Player;
using PlayerState = Tizen.Multimedia.PlayerState;
using MultimediaMediaUriSource = Tizen.Multimedia.MediaUriSource;
using MultimediaMediaSource = Tizen.Multimedia.MediaSource;
using MultimediaDisplay = Tizen.Multimedia.Display;
using PlayerErrorOccurredEventArgs = Tizen.Multimedia.PlayerErrorOccurredEventArgs;
using PlaybackInterruptedEventArgs = Tizen.Multimedia.PlaybackInterruptedEventArgs;

namespace Tizen.TV.System.PAM
{
    class VideoClipEngine
    {
        private TVPlayer player = null;
        private Window window = null;
        private PAMResource scalerType = PAMResource.None;
        private bool muted = false;
        /// <summary>
        /// A public field rather than an event, so any holder can replace the handler; invoked only
        /// through DoGUIAction.
        /// </summary>
        public EventHandler PlayFinished;
        private SynchronizationContext guiCtx;
        private string url = null;
        /// <summary>
        /// Write-only; the value is stored so that a player created later by InitPlayer starts with
        /// it, and it is applied at once if a player already exists.
        /// </summary>
        public bool Muted
        {
            set
            {
                muted = value;
                if (player != null)
                    player.Muted = value;
            }
        }
        public VideoClipEngine()
        {
            // The engine must be constructed on a thread whose context should receive
            // PlayFinished, since every DoGUIAction posts here.
            guiCtx = SynchronizationContext.Current;
        }

        /// <summary>
        /// Post is asynchronous: act runs later on the captured context and the calling player
        /// callback does not wait for it.
        /// </summary>
        private void DoGUIAction(Action act)
        {
            guiCtx.Post(obj =>
            {
                act();
            }, null);
        }

        /// <summary>
        /// Does nothing if a player exists, so a window or scaler set after creation takes effect
        /// only once the player is destroyed and rebuilt.
        /// </summary>
        private void InitPlayer()
        {
            if (player == null)
            {
                player = new TVPlayer();
                player.PlaybackCompleted += OnPlaybackCompleted;
                player.PlaybackInterrupted += OnPlaybackInterrupted;
                player.ErrorOccurred += OnErrorOccurred;
                player.Display = new MultimediaDisplay(window);
                // Only SubScaler1 switches the player to its alternative video resource; every
                // other scaler value keeps the default.
                if (scalerType == PAMResource.SubScaler1) {
                    player.StreamControl.Video.UseAlternativeResource();
                }
                player.Muted = muted;
            }
        }

        /// <summary>
        /// Unlike Destroy, this neither stops nor unprepares the player; it detaches the three
        /// handlers so the old player no longer reaches this engine.
        /// </summary>
        private void DestroyPlayer()
        {
            if (player != null)
            {
                player?.Dispose();
                player.PlaybackCompleted -= OnPlaybackCompleted;
                player.PlaybackInterrupted -= OnPlaybackInterrupted;
                player.ErrorOccurred -= OnErrorOccurred;
                player = null;
            }
        }

        private void OnErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            Log.Error(Define.LogTag, player.State.ToString());
        }

        /// <summary>
        /// An interruption drops the player so the next Play starts from a new one, then reports
        /// the end of playback on the GUI context.
        /// </summary>
        private void OnPlaybackInterrupted(object sender, PlaybackInterruptedEventArgs e)
        {
            Log.Error(Define.LogTag, player.State.ToString());
            DestroyPlayer();

            DoGUIAction(() =>
            {
                PlayFinished?.Invoke(this, e);
            });
        }

        /// <summary>
        /// Completion keeps the player; the next Play reuses it and unprepares it first if it is
        /// Ready.
        /// </summary>
        private void OnPlaybackCompleted(object sender, EventArgs e)
        {
            Log.Info(Define.LogTag, player.State.ToString());
            DoGUIAction(() =>
            {
                PlayFinished?.Invoke(this, e);
            });
        }

        public void SetScaler(PAMResource scalerType)
        {
            this.scalerType = scalerType;
        }

        /// <summary>
        /// Stops only a Playing or Paused player, then unprepares and disposes it, leaving the next
        /// Play to create a new one.
        /// </summary>
        public void Destroy()
        {
            if (player != null && (player.State == PlayerState.Playing || player.State == PlayerState.Paused))
                player.Stop();
            player?.Unprepare();
            player?.Dispose();
            player = null;
        }

        /// <summary>
        /// Only a Playing player is stopped and unprepared; a Paused or Ready player is left as it
        /// is, and the player object is kept in every case.
        /// </summary>
        public void Stop()
        {
            if (player == null)
                return;
            if (player.State == PlayerState.Playing)
            {
                player.Stop();
                player.Unprepare();
            }
            Log.Info(Define.LogTag, "[" + player.State.ToString() + "]stop done");
        }

        public void Pause()
        {
            player?.Pause();
        }

        /// <summary>
        /// With no player one is built; a Ready player is unprepared first so a new source can be
        /// set. If SetSource throws InvalidOperationException, the player is rebuilt and the source
        /// set once more; a second failure propagates to the caller.
        /// </summary>
        public void Play()
        {
            if (player == null)
            {
                InitPlayer();
            }
            else if (player.State == PlayerState.Ready)
            {
                player.Unprepare();
            }
            try
            {
                player.SetSource(new MultimediaMediaUriSource(url));
            }
            catch (InvalidOperationException e)
            {
                Log.Error(Define.LogTag, "[" + player.State.ToString() + "]" + e.Message);
                DestroyPlayer();
                InitPlayer();
                player.SetSource(new MultimediaMediaUriSource(url));
            }
            // Wait blocks the calling thread until preparation ends; a failed preparation surfaces
            // as an AggregateException from Wait, and Start is never reached.
            player.PrepareAsync().Wait();
            Log.Info(Define.LogTag, "prepare done");
            player.Start();
        }
        public void SetWindow(Window window)
        {
            this.window = window;
        }

        /// <summary>
        /// Only records the URL; nothing is loaded until Play passes it to a new media source.
        /// </summary>
        internal void Prepare(string clipUrl)
        {
            url = clipUrl;
        }
    }
}

/*
 * Wraps a TV media player in a NUI view that renders video into a child VideoImageView and drives
 * it through a prepare, play, pause and stop cycle. Callers set a URL, call Prepare, then call
 * Play. Prepare keeps its in-flight task so that Play, Pause and Stop can await it first instead
 * of acting on a half-prepared player. The video surface stays hidden until a one-shot timer sees
 * the player in Playing. An optional repeating timer records playback progress as a percentage
 * into a shared integer store, which is only ever raised. An InvalidOperationException from the
 * player is handled by destroying and recreating the player, and a power-manager shutdown tears
 * down both the view and the player.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.NUI;
using Player = Tizen.TV.Multimedia.Player;
using Timer = Tizen.NUI.Timer;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Enhancement for FSVideoView
    /// </summary>
    internal class FSFluxVideoView : View, FSPowerManager.IListener
    {
        /// <summary>
        /// Read-only access to the URL last accepted by SetVideoUrl; it is null until the first
        /// call.
        /// </summary>
        public string VideoUrl => videoUrl;

        #region private members
        /// <summary>
        /// Created by InitPlayer and released by DestroyPlayer; it is null between those calls, and
        /// GetPlayerState reports Idle while it is null.
        /// </summary>
        private Player player;
        /// <summary>
        /// The surface the player renders into; it is bound to the player handle at init and again
        /// after SetSource. It is set to null once disposed, and Stop checks for that to return
        /// early.
        /// </summary>
        private VideoImageView videoView;
        private string videoUrl;
        /// <summary>
        /// Non-null only while Prepare is awaiting PreparePlayerImpl; AwaitPrepareIfNeeded waits on
        /// it so other operations do not touch the player mid-prepare.
        /// </summary>
        private Task prepareTask;
        #endregion

        #region NUI interface variables
        /// <summary>
        /// Invoked by CbPlaybackCompleted through FSEventManager, not inside the player's own
        /// completion handler.
        /// </summary>
        internal Action PlayBackCompleted = null;
        #endregion

        #region EdenView variables

        /// <summary>
        /// One-shot timer started by Play; its tick shows the video view only if the player has
        /// reached Playing by then.
        /// </summary>
        private Timer showVideoViewTimer = null;
        /// <summary>
        /// Repeating progress timer, created by Play when a nonzero interval is given, and disposed
        /// by Stop, Pause and Dispose.
        /// </summary>
        private Timer notiIntervalTimer = null;
        /// <summary>
        /// Registered in the constructor so OnPowerChange is delivered; unregistered in Dispose.
        /// </summary>
        private FSPowerManager powerManager = null;

        //For debug
        private int label = -1;
        #endregion

        /// <summary>
        /// Represents the FSVideoView constructor
        /// </summary>
        public FSFluxVideoView(int label) : base()
        {
            this.label = label;

            FSLogger.Debug($"[{label}] create");
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);

            // Fills the parent and is anchored top-left at the origin, so the video covers the
            // whole view.
            videoView = new VideoImageView();
            videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
            videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
            videoView.PositionUsesPivotPoint = true;
            videoView.PivotPoint = PivotPoint.TopLeft;
            videoView.Position2D = new Position2D(0, 0);
            base.Add(videoView);

            // If the first InitPlayer throws InvalidOperationException, any partly built player is
            // cleared and InitPlayer is retried once; a second failure propagates out of the
            // constructor.
            try
            {
                InitPlayer();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error($"[{label}] InvalidOperationException occured when invoking API, need check : {e}");
                DestroyPlayer();
                InitPlayer();
            }

            FSLogger.Debug($"[{label}] .");
        }

        private void InitPlayer()
        {
            FSLogger.Debug($"[{label}] InitPlayer");

            // Guard makes repeated calls do nothing; callers must run DestroyPlayer first to get a
            // fresh instance.
            if (player != null)
            {
                FSLogger.Error($"[{label}] player exist!");
                return;
            }

            player = new Player();
            player.IsLooping = false;
            // Kept hidden until ShowVideoViewTimerTick or UpdateCanvasVisibility sees Playing, so
            // nothing is shown before playback is confirmed.
            videoView.Hide();
            videoView.SetPlayerHandle(player.GetType(), player.Handle);

            player.ErrorOccurred += PlayerOnErrorOccurred;
            player.PlaybackCompleted += PlayerOnPlaybackCompleted;
            player.PlaybackInterrupted += PlayerOnPlaybackInterrupted;

            FSLogger.Debug($"[{label}] .");
        }

        private void DestroyPlayer()
        {
            FSLogger.Debug($"[{label}] DestroyPlayer");
            if (player != null)
            {
                // The view is unbound and the handlers are detached before Dispose, so the view
                // keeps no handle to a released player and no callbacks arrive from it.
                videoView?.UnSetPlayerHandle();

                player.ErrorOccurred -= PlayerOnErrorOccurred;
                player.PlaybackCompleted -= PlayerOnPlaybackCompleted;
                player.PlaybackInterrupted -= PlayerOnPlaybackInterrupted;

                player.Dispose();
                player = null;
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Only logs the interruption; it leaves the player and the view's visibility unchanged.
        /// </summary>
        private void PlayerOnPlaybackInterrupted(object sender, PlaybackInterruptedEventArgs playbackInterruptedEventArgs)
        {
            FSLogger.Error($"[{label}] PlayerOnPlaybackInterrupted");
        }

        /// <summary>
        /// Rebuilds the player from scratch, using the same single retry on
        /// InvalidOperationException as the constructor.
        /// </summary>
        private void CbPlaybackInterrupted(object o)
        {
            DestroyPlayer();

            try
            {
                InitPlayer();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error($"[{label}] InvalidOperationException occured when invoking API, need check : {e}");
                DestroyPlayer();
                InitPlayer();
            }
        }

        /// <summary>
        /// Records 100 percent first, then hands completion to FSEventManager at high priority, so
        /// PlayBackCompleted runs from that queue.
        /// </summary>
        private void PlayerOnPlaybackCompleted(object o, EventArgs eventArgs)
        {
            FSLogger.Debug($"[{label}] PlayerOnPlaybackCompleted");
            WritePlayPercent(true);
            FSEventManager.Send(CbPlaybackCompleted, o, FSEventManager.Priority.HIGH, nameof(PlayerOnPlaybackCompleted));
        }

        private void CbPlaybackCompleted(object o)
        {
            PlayBackCompleted?.Invoke();
        }

        /// <summary>
        /// Hides the surface but leaves the player as it is; a later Stop or Prepare decides what
        /// happens to it.
        /// </summary>
        private void PlayerOnErrorOccurred(object o, PlayerErrorOccurredEventArgs playerErrorOccurredEventArgs)
        {
            FSLogger.Error($"[{label}] PlayerOnErrorOccurred");
            videoView.Hide();
        }

        /// <summary>
        /// Teardown order: Stop needs both the view and the player, so it runs first, then the view
        /// and timers are released, then the player and the power listener. Because the method is
        /// async void, the steps after await Stop() may finish after Dispose has returned to its
        /// caller.
        /// </summary>
        protected override async void Dispose(DisposeTypes type)
        {
            FSLogger.Debug($"[{label}] Dispose");

            await Stop();

            if (videoView != null)
            {
                base.Remove(videoView);

                videoView.Dispose();
            }

            if (showVideoViewTimer != null)
            {
                showVideoViewTimer.Stop();
                showVideoViewTimer.Tick -= ShowVideoViewTimerTick;
                showVideoViewTimer.Dispose();
                showVideoViewTimer = null;
            }

            if (notiIntervalTimer != null)
            {
                notiIntervalTimer.Stop();
                notiIntervalTimer.Tick -= NotiIntervalTimerTick;
                notiIntervalTimer.Dispose();
                notiIntervalTimer = null;
            }

            // Nulling the field makes any later Stop return at its first check.
            videoView = null;

            DestroyPlayer();

            powerManager.RemoveListener(this);
            powerManager = null;

            base.Dispose(type);

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// The view is shown only when the canvas is visible and the player is Playing; every other
        /// combination hides it.
        /// </summary>
        internal void UpdateCanvasVisibility(bool isVisible)
        {
            FSLogger.Debug($"[{label}] Canvas visibility change : {isVisible}, isPlaying : {IsVideoPlaying()}");

            if (isVisible && IsVideoPlaying())
            {
                videoView.Show();
            }
            else
            {
                videoView.Hide();
            }
        }

        /// <summary>
        /// A null player is reported as Idle, so Prepare will try to prepare. An
        /// InvalidOperationException while reading the state recreates the player and also reports
        /// Idle; the new player has no source, so it must be prepared again.
        /// </summary>
        public PlayerState GetPlayerState()
        {
            FSLogger.Debug($"[{label}] GetPlayerState");

            try
            {
                if (player == null)
                {
                    FSLogger.Error($"[{label}] Player is null!");
                    return PlayerState.Idle;
                }

                return player.State;
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error($"[{label}] Can't get player state from player: " + $"{e}");
                DestroyPlayer();
                InitPlayer();

                return PlayerState.Idle;
            }
        }

        private bool IsVideoPlaying()
        {
            return (GetPlayerState() == PlayerState.Playing);
        }

        public async Task SetVideoUrl(string videoUrl)
        {
            // The same URL, including null to null, is a no-op, so a running playback is not
            // interrupted. A new URL is only stored, and the current playback is stopped;
            // preparation waits for Prepare.
            if (this.videoUrl == videoUrl)
            {
                FSLogger.Debug($"[{label}] video url are same");
                return;
            }

            FSLogger.Debug($"[{label}] FSVideoView.SetVideoUrl {videoUrl}");

            this.videoUrl = videoUrl;
            await Stop();
        }

        public async Task Prepare(CancellationToken ct)
        {
            FSLogger.Debug($"[{label}] Try Preparing, state = {GetPlayerState()}");

            // A null, empty or whitespace URL returns quietly without touching the player.
            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                FSLogger.Debug($"[{label}] video url is null");
                return;
            }

            // Only an Idle player is prepared; Ready, Playing or Paused players skip straight
            // through, so repeated Prepare calls are cheap.
            if (GetPlayerState() == PlayerState.Idle)
            {
                try
                {
                    prepareTask = PreparePlayerImpl(videoUrl, ct);
                    await prepareTask;
                    // Cancellation is checked after prepare finishes. The player may already be
                    // Ready at that point, and a later Stop unprepares it.
                    ct.ThrowIfCancellationRequested();
                }
                finally
                {
                    // Cleared in finally so AwaitPrepareIfNeeded never waits on a task left over
                    // from an earlier call.
                    prepareTask = null;
                }
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Returns true only when the player is Ready or Paused after any pending prepare;
        /// otherwise it returns false with no side effects. A notiInterval of 0 disables progress
        /// recording.
        /// </summary>
        public async Task<bool> Play(CancellationToken ct, uint notiInterval)
        {
            FSLogger.Debug($"[{label}] Play");

            await AwaitPrepareIfNeeded();
            ct.ThrowIfCancellationRequested();

            PlayerState playerState = GetPlayerState();
            FSLogger.Debug($"[{label}] playerState = " + $"{playerState.ToString()}");
            if (playerState == PlayerState.Ready || playerState == PlayerState.Paused)
            {
                FSLogger.Debug($"[{label}] Start");

                player.Start();

                // The 150 ms wait comes after Start, so cancellation here throws with the player
                // already running and no timers started.
                await Task.Delay(150, ct);
                ct.ThrowIfCancellationRequested();

                // The show timer is created once and reused across Play calls; Stop and Pause only
                // stop it.
                if (showVideoViewTimer == null)
                {
                    showVideoViewTimer = new Timer(GUIDef.VIDEO_PLAY_PREPARE_TIME);
                    showVideoViewTimer.Tick += ShowVideoViewTimerTick;
                }

                // Example: a notiInterval of 5000 gives a timer ticking every 5000 ms that records
                // the play percent while playing.
                if (notiInterval != 0)
                {
                    if (notiIntervalTimer == null)
                    {
                        notiIntervalTimer = new Timer(notiInterval);
                        notiIntervalTimer.Tick += NotiIntervalTimerTick;
                    }
                    notiIntervalTimer.Start();
                }

                showVideoViewTimer.Start();

                FSLogger.Debug($"[{label}] Success");
                return true;
            }

            FSLogger.Debug($"[{label}] Fail");
            return false;
        }


        /// <summary>
        /// Returning false ends the timer after one tick, so the state is checked once per Play. If
        /// the player is not yet Playing, the view stays hidden until UpdateCanvasVisibility shows
        /// it.
        /// </summary>
        bool ShowVideoViewTimerTick(Object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug($"[{label}] ShowVideoViewTimerTick");

            if (GetPlayerState() == PlayerState.Playing)
            {
                FSLogger.Debug($"[{label}] VideoView.Show");
                videoView.Show();
            }

            FSLogger.Debug($"[{label}] .");

            return false;
        }

        /// <summary>
        /// Returns true to keep repeating while Playing, and false to end the timer once playback
        /// is no longer Playing.
        /// </summary>
        bool NotiIntervalTimerTick(Object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug($"[{label}] NotiIntervalTimerTick");

            if (GetPlayerState() == PlayerState.Playing)
            {
                FSLogger.Debug($"[{label}] WritePlayPercent");
                WritePlayPercent();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stop()
        /// videoView.Hide() pass through player.Stop()
        /// </summary>
        public async Task Stop(CancellationToken? ct = null)
        {
            // Order: the timers are halted, progress is saved while the player still has a
            // position, any prepare is awaited, the view is hidden, then Stop and Unprepare return
            // the player to Idle.
            FSLogger.Debug($"[{label}] Stop");

            if (videoView == null)
            {
                FSLogger.Error($"[{label}] Already videoView was disposed.");
                return;
            }

            if (showVideoViewTimer != null)
            {
                showVideoViewTimer.Stop();
            }

            if (notiIntervalTimer != null)
            {
                notiIntervalTimer.Stop();
                notiIntervalTimer.Tick -= NotiIntervalTimerTick;
                notiIntervalTimer.Dispose();
                notiIntervalTimer = null;
            }

            // Progress is read here, before player.Stop, while a Playing or Paused player still
            // reports a position.
            PlayerState playerState = GetPlayerState();
            if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
            {
                FSLogger.Debug($"[{label}] Player WritePlayPercent");
                WritePlayPercent();
            }

            await AwaitPrepareIfNeeded();
            ct?.ThrowIfCancellationRequested();

            // Checked again because the view may have been disposed, by Dispose or a shutdown,
            // during the await.
            if (videoView == null)
            {
                FSLogger.Error($"[{label}] Already videoView was disposed.");
                return;
            }

            bool isAcceleratorShown = videoView.Visibility;
            FSLogger.Debug($"[{label}] VideoView.Hide, before hide its visibility = {isAcceleratorShown}");
            videoView.Hide();
            // A pending cancellation throws here only if the view had been visible, leaving the
            // player playing; otherwise the stop continues.
            if (isAcceleratorShown)
            {
                ct?.ThrowIfCancellationRequested();
            }

            // Read again because a prepare that finished during the await may have moved the
            // player from Idle to Ready.
            playerState = GetPlayerState();
            if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
            {
                using (new CheckTime($"[{label}] player.Stop"))
                {
                    player.Stop();
                }
                // The local state is set to Ready after Stop, so the next block unprepares in the
                // same call; a player that was only Ready is unprepared too.
                playerState = PlayerState.Ready;
            }

            if (playerState == PlayerState.Ready)
            {
                using (new CheckTime($"[{label}] player.Unprepare"))
                {
                    player.Unprepare();
                }
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Percent is position divided by duration times 100, truncated and capped at 100; for
        /// example, 45000 of 60000 ms gives 75. The stored TUTORIAL_BAR value is only ever raised,
        /// never lowered.
        /// </summary>
        private void WritePlayPercent(bool isPlayCompleted = false)
        {
            FSLogger.Debug($"[{label}] WritePlayPercent");

            int percent = 0;

            if (isPlayCompleted)
            {
                FSLogger.Debug($"[{label}] Video play is completed, percent: 100");
                percent = 100;
            }
            else
            {
                try
                {
                    // Missing stream info or a non-positive duration returns without writing
                    // anything, which also avoids dividing by zero.
                    int totalDuration = player.StreamInfo?.GetDuration() ?? 0;
                    if (totalDuration <= 0)
                    {
                        return;
                    }

                    double positionMs = player.GetPlayPosition();

                    percent = (int)((positionMs / totalDuration) * 100);

                    FSLogger.Debug($"[{label}] totalDuration: {totalDuration}, duration: {positionMs}, percent: {percent}");
                    percent = (percent > 100 ? 100 : percent);
                }
                catch (Exception e)
                {
                    // An error before the percent is computed leaves it at 0, which never replaces
                    // a stored value of 0 or more.
                    FSLogger.Error(e);
                }
            }

            if (percent > Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.TUTORIAL_BAR))
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.TUTORIAL_BAR, percent);
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Stops both timers and disposes the progress timer, so the next Play must pass the
        /// interval again. It pauses only a Playing player. Passing updateCanvans as false leaves
        /// the view's visibility to the caller.
        /// </summary>
        public async Task Pause(bool updateCanvans = true)
        {
            FSLogger.Debug($"[{label}] Pause");

            if (showVideoViewTimer != null)
            {
                showVideoViewTimer.Stop();
            }

            if (notiIntervalTimer != null)
            {
                notiIntervalTimer.Stop();
                notiIntervalTimer.Tick -= NotiIntervalTimerTick;
                notiIntervalTimer.Dispose();
                notiIntervalTimer = null;
            }

            await AwaitPrepareIfNeeded();

            if (GetPlayerState() == PlayerState.Playing)
            {
                FSLogger.Debug($"[{label}] Player.Pause");
                if (updateCanvans)
                {
                    UpdateCanvasVisibility(false);
                }
                player.Pause();
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Selects the alternative video resource, sets the source, rebinds the view handle, sets
        /// buffering, then prepares. Any exception is logged and swallowed, so a failed prepare
        /// leaves the player not Ready and Play returns false.
        /// </summary>
        private async Task PreparePlayerImpl(string videoUrl, CancellationToken ct)
        {
            FSLogger.Debug($"[{label}] PreparePlayerImpl");

            try
            {
                player.StreamControl.Video.UseAlternativeResource();

                MediaUriSource uri = new MediaUriSource(videoUrl);

                FSLogger.Debug($"[{label}] Player.SetSource({uri.Uri})");

                player.SetSource(uri);
                videoView.SetPlayerHandle(player.GetType(), player.Handle);

                // Buffering times are in milliseconds: 3000 before playback starts and 5000 after
                // a rebuffer.
                player.BufferingTime = new PlayerBufferingTime(3000, 5000);

                FSLogger.Debug($"[{label}] Player.PrepareAsync");
                await player.PrepareAsync();
            }
            catch (Exception e)
            {
                FSLogger.Error($"[{label}] Couldn't prepare player: {e}");
            }

            ct.ThrowIfCancellationRequested();
            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Returns true if a prepare was in flight, even one that was cancelled, and false if none
        /// was. A cancellation is swallowed here; other exceptions propagate to the caller.
        /// </summary>
        public async Task<bool> AwaitPrepareIfNeeded()
        {
            FSLogger.Debug($"[{label}] AwaitPrepareIfNeeded");

            if (prepareTask != null)
            {
                try
                {
                    await prepareTask;
                }
                catch (OperationCanceledException)
                {
                    FSLogger.Error($"[{label}] Prepare was cancelled");
                    prepareTask = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// On SHUTDOWN, playback is stopped, then the view is removed and disposed and the player
        /// destroyed; other states are ignored. Nulling the view makes any later Stop return early.
        /// </summary>
        public async void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            FSLogger.Debug($"[{label}] OnPowerChange, curState={curState}");

            if (curState == FSPowerManager.State.SHUTDOWN)
            {
                await Stop(null);
                Remove(videoView);
                videoView.Dispose();
                videoView = null;
                DestroyPlayer();
            }
        }
    }
}

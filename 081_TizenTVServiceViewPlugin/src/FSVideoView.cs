/*
 * Hosts a media player inside a NUI view and drives one video URL through set, prepare, play,
 * pause and stop, rendering it through a VideoImageView that stays hidden until playback is
 * confirmed. Callers set a URL with SetVideoUrl, which also stops the current playback, then call
 * Prepare and Play. The pending prepare task is stored in a field, so Play, Pause, Stop and the
 * buffering handler can all wait for it first. Player events hand their work to
 * FSEventManager.Send callbacks, and an interruption tears the player down and rebuilds it.
 * Playback progress is saved to a Vdb integer key only when it is higher than the stored value,
 * and a power suspend frees both the view and the player.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Tizen.TV.NUI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Multimedia;
using DisposeTypes = Tizen.NUI.DisposeTypes;
using Timer = Tizen.NUI.Timer;
using Player = Tizen.TV.Multimedia.Player;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class FSVideoView : View, FSPowerManager.IListener
    {
        /// <summary>
        /// Set to null by DestroyPlayer and rebuilt by InitPlayer, so any method may find it null;
        /// GetPlayerState reports a null player as Idle.
        /// </summary>
        private Player player;
        private VideoImageView videoView;
        private string videoUrl;
        /// <summary>
        /// Non-null only while Prepare is awaiting PreparePlayerImpl, and cleared in Prepare's
        /// finally block; AwaitPrepareIfNeeded waits on it.
        /// </summary>
        private Task prepareTask;
        /// <summary>
        /// Single-shot timer of 1000 created by Play and reused on later plays; it is stopped by
        /// Stop and Pause but disposed only in Dispose.
        /// </summary>
        private Timer showVideoViewTimer = null;
        /// <summary>
        /// Repeating progress timer; Stop and Pause dispose it and null it, so every new start
        /// builds a fresh one.
        /// </summary>
        private Timer notiIntervalTimer = null;
        /// <summary>
        /// Stored by Prepare and read only by the buffering handler; zero means no progress timer
        /// is started there.
        /// </summary>
        private uint notiIntervalTime = 0;
        private FSPowerManager powerManager = null;
        private int label = -1;
        /// <summary>
        /// When false, the player is muted here and its audio stream is deactivated when it is
        /// prepared.
        /// </summary>
        private bool onSound = false;

        /// <summary>
        /// Raised after completion has been recorded as 100 percent.
        /// </summary>
        internal global::System.Action PlayBackCompleted = null;

        /// <summary>
        /// When true, playback that the buffering handler starts is paused straight away.
        /// </summary>
        public bool PausePlayer { get; set; } = false;

        public FSVideoView(int label, bool sound = false)
        {
            this.label = label;
            FSLogger.Info($"[{label}] create");

            powerManager = new FSPowerManager();
            powerManager.SetListener(this);

            videoView = new VideoImageView();
            videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
            videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
            videoView.PositionUsesPivotPoint = true;
            videoView.PivotPoint = PivotPoint.TopLeft;
            videoView.Position2D = new Position2D(0, 0);

            Add(videoView);

            onSound = sound;
            // InitPlayer returns early if a player already exists, so DestroyPlayer must run
            // before the retry; a second InvalidOperationException escapes the constructor.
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
            using (var ct = new CheckTime($"[{label}] InitPlayer"))
            {
                if (player != null)
                {
                    FSLogger.Error($"[{label}] player exist!");
                    return;
                }

                player = new Player();
                player.IsLooping = false;
                if (!onSound)
                {
                    player.Muted = true;
                }
                ct.Check();

                videoView.Hide();//videoView.Hide() is needed as the videoView will create an accelerator inherently, it cause the flickering issue in platform UX.Reopen Notification window panel

                // The view is bound to the new native handle here and bound again in
                // PreparePlayerImpl after the source is set.
                videoView.SetPlayerHandle(player.GetType(), player.Handle);
                player.ErrorOccurred += PlayerOnErrorOccurred;
                player.PlaybackCompleted += PlayerOnPlaybackCompleted;
                player.PlaybackInterrupted += PlayerOnPlaybackInterrupted;
                player.BufferingProgressChanged += BufferingProgressChanged;
            }
        }

        private void DestroyPlayer()
        {
            using (var ct = new CheckTime($"[{label}] DestroyPlayer"))
            {
                // The view is unbound before the player is disposed, and the handlers are detached
                // so a disposed player cannot call back into this view.
                if (player != null)
                {
                    videoView?.UnSetPlayerHandle();

                    player.ErrorOccurred -= PlayerOnErrorOccurred;
                    player.PlaybackCompleted -= PlayerOnPlaybackCompleted;
                    player.PlaybackInterrupted -= PlayerOnPlaybackInterrupted;
                    player.BufferingProgressChanged -= BufferingProgressChanged;

                    player.Dispose();
                    player = null;
                }
            }
        }

        private void PlayerOnPlaybackInterrupted(object sender, PlaybackInterruptedEventArgs playbackInterruptedEventArgs)
        {
            FSLogger.Error($"[{label}] PlayerOnPlaybackInterrupted");
            // Clearing the URL means a later SetVideoUrl with the same URL is not skipped as
            // unchanged.
            videoUrl = null;
            //recreate player
            FSEventManager.Send<object>(CbPlaybackInterrupted, sender);
        }

        //Starts the animation video when the buffering reached 100% complete.
        private void BufferingProgressChanged(object sender, BufferingProgressChangedEventArgs bufferingProgressChangedEventArgs)
        {
            // Only exactly 100 percent starts playback, and it does so on its own, without Play
            // being called.
            if (bufferingProgressChangedEventArgs.Percent == 100)
            {
                FSLogger.Info($"[{label}] BufferingProgressChanged bufferingProgressChangedEventArgs {bufferingProgressChangedEventArgs.Percent}");

                FSEventManager.Send<FSEventManager.Object>(async (FSEventManager.Object o) =>
                {
                    try
                    {
                        // Waits for any pending prepare so the state read next reflects its
                        // result.
                        await AwaitPrepareIfNeeded();

                        PlayerState state = GetPlayerState();

                        FSLogger.Info($"[{label}] playerState = " + state.ToString());
                        if (state == PlayerState.Ready || state == PlayerState.Paused)
                        {
                            FSLogger.Info($"[{label}] Start");
                            using (var ct = new CheckTime($"[{label}] videoView.Play"))
                            {
                                if (player != null && videoView != null)
                                {
                                    player.Start();
                                    videoView.Show();

                                    // Uses the interval saved by Prepare, whereas Play uses its
                                    // own argument.
                                    if (notiIntervalTime != 0)
                                    {
                                        if (notiIntervalTimer == null)
                                        {
                                            notiIntervalTimer = new Timer(notiIntervalTime);
                                            notiIntervalTimer.Tick += NotiIntervalTimerTick;
                                        }
                                        notiIntervalTimer.Start();
                                    }
                                    // The player is started and shown first, and then paused if
                                    // PausePlayer is set.
                                    if (PausePlayer)
                                    {
                                        await Pause();
                                    }
                                }
                            }
                            FSLogger.Debug($"[{label}] Success");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure in this callback hides the view and is logged but not
                        // rethrown.
                        videoView.Hide();
                        FSLogger.Error($"[{label}] : {e}");
                    }
                });

            }
        }

        private void CbPlaybackInterrupted(object o)
        {
            // videoView is null after Dispose or a power suspend, so the player is not rebuilt for
            // a view that is gone.
            if (videoView == null)
            {
                FSLogger.Info($"[{label}] this is already disposed.");
                return;
            }
            DestroyPlayer();
            // Uses the same single retry as the constructor.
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

        private void PlayerOnPlaybackCompleted(object o, EventArgs eventArgs)
        {
            FSLogger.Info($"[{label}] PlayerOnPlaybackCompleted");
            FSEventManager.Send<object>(CbPlaybackCompleted, o);
        }

        private void CbPlaybackCompleted(object o)
        {
            // Completion is always recorded as 100, whatever the last position was.
            WritePlayPercent(true);
            this.PlayBackCompleted?.Invoke();
        }

        private void PlayerOnErrorOccurred(object o, PlayerErrorOccurredEventArgs playerErrorOccurredEventArgs)
        {
            FSLogger.Error($"[{label}] PlayerOnErrorOccurred");
            videoView.Hide();
        }

        /// <summary>
        /// Because this is async void, the caller's Dispose returns at the first incomplete await
        /// in Stop, and the rest of the teardown, including base.Dispose, runs later.
        /// </summary>
        protected override async void Dispose(DisposeTypes type)
        {
            FSLogger.Info($"[{label}] Dispose");
            //Stop before removing videoView to make sure player.Stop() completed
            await Stop();
            if (videoView != null)
            {
                Remove(videoView);
                videoView.UnSetPlayerHandle();
                videoView.Dispose();
                videoView = null;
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

            // DestroyPlayer uses videoView?., so it still works after the view has been nulled
            // above.
            DestroyPlayer();

            if (powerManager != null)
            {
                powerManager.RemoveListener(this);
                powerManager = null;
            }

            base.Dispose(type);
            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Shows the view only when it is visible and the player is playing; this assumes videoView
        /// has not been disposed.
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
                //videoView.Hide() is needed as the videoView will create an accelerator inherently, it cause the flickering issue in platform UX.Reopen Notification window panel
                videoView.Hide();
            }
        }

        /// <summary>
        /// Querying the state can replace the player: if the query throws
        /// InvalidOperationException, the player is rebuilt and Idle is returned, so Prepare will
        /// load it again.
        /// </summary>
        public PlayerState GetPlayerState()
        {

            FSLogger.Info($"[{label}] GetPlayerState");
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
                FSLogger.Error($"[{label}] Can't get player state from player: " + e);
                DestroyPlayer();
                InitPlayer();
                return PlayerState.Idle;
            }
        }

        private bool IsVideoPlaying()
        {
            return GetPlayerState() == PlayerState.Playing;
        }

        public string VideoUrl => videoUrl;

        /// <summary>
        /// An unchanged URL, including null to null, does nothing; otherwise the new URL is stored
        /// before Stop, which unprepares the player so the next Prepare finds it Idle.
        /// </summary>
        public async Task SetVideoUrl(string videoUrl)
        {
            if (this.videoUrl == videoUrl)
            {
                FSLogger.Debug($"[{label}] video url are same");
                return;
            }

            FSLogger.Debug($"[{label}] FSVideoView.SetVideoUrl {videoUrl}");
            this.videoUrl = videoUrl;
            await Stop();
        }

        /// <summary>
        /// Prepares only a non-blank URL on an Idle player; in any other state it returns without
        /// doing anything.
        /// </summary>
        public async Task Prepare(CancellationToken ct, uint notiInterval = 0)
        {
            FSLogger.Info($"[{label}] Try Preparing, state = {GetPlayerState()}");
            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                FSLogger.Debug($"[{label}] video url is null");
                return;
            }
            else if (GetPlayerState() == PlayerState.Idle)
            {
                try
                {
                    notiIntervalTime = notiInterval;
                    // The task is stored before it is awaited so other calls can wait on the same
                    // prepare.
                    prepareTask = PreparePlayerImpl(videoUrl, ct);
                    await prepareTask;
                    // Cancellation is checked only after prepare has finished, so a cancelled
                    // token does not stop PrepareAsync.
                    ct.ThrowIfCancellationRequested();
                }
                finally
                {
                    prepareTask = null;
                }
            }
            FSLogger.Debug($"[{label}] .");
        }

        public async Task<bool> Play(CancellationToken ct, uint notiInterval = 0)
        {
            FSLogger.Info($"[{label}] Play");
            await AwaitPrepareIfNeeded();
            ct.ThrowIfCancellationRequested();
            PlayerState state = GetPlayerState();
            FSLogger.Info($"[{label}] playerState = " + state.ToString());
            // Returns true only from Ready or Paused; every other state returns false without
            // touching the player.
            if (state == PlayerState.Ready || state == PlayerState.Paused)
            {
                FSLogger.Info($"[{label}] Start");
                // Ready or Paused can only come from a live player, because a null player reads as
                // Idle.
                player.Start();
                // If the token is cancelled during this 150 wait, Task.Delay throws after Start
                // has already been called.
                await Task.Delay(150, ct);
                ct.ThrowIfCancellationRequested();
                if (showVideoViewTimer == null)
                {
                    // The view is shown one tick later, and only if the player is still Playing
                    // then.
                    showVideoViewTimer = new Timer(1000);
                    showVideoViewTimer.Tick += ShowVideoViewTimerTick;
                }
                if (notiInterval != 0)
                {
                    // An existing timer keeps the interval it was created with; a new interval
                    // takes effect only after Stop or Pause has disposed the old timer.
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

        private bool ShowVideoViewTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Info($"[{label}] ShowVideoViewTimerTick");
            if (GetPlayerState() == PlayerState.Playing)
            {
                FSLogger.Debug($"[{label}] VideoView.Show");
                videoView.Show();
            }

            FSLogger.Debug($"[{label}] .");
            // Returning false stops the timer, so it fires once for each Start.
            return false;
        }

        private bool NotiIntervalTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug($"[{label}] NotiIntervalTimerTick");
            // The timer keeps repeating while the player is playing and stops itself on the first
            // tick when it is not.
            if (GetPlayerState() == PlayerState.Playing)
            {
                WritePlayPercent();
                return true;
            }
            return false;

        }

        public async Task Stop(CancellationToken? ct = default)
        {
            FSLogger.Info($"[{label}] Stop");
            // Returns early after Dispose or a suspend, so repeated or late Stop calls do nothing.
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

            //need record percent when stop
            PlayerState playerState = GetPlayerState();
            // Progress is read only in Playing or Paused, before the player is stopped and
            // unprepared.
            if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
            {
                WritePlayPercent();
            }

            // Waits for any pending prepare; a cancellation of that prepare is handled inside
            // AwaitPrepareIfNeeded.
            await AwaitPrepareIfNeeded();
            ct?.ThrowIfCancellationRequested();

            // Checked again because Dispose or a suspend may have nulled the view during the
            // await.
            if (videoView == null)
            {
                FSLogger.Error($"[{label}] Already videoView was disposed.");
                return;
            }

            // Visibility is captured before the view is hidden, and the token is checked only if
            // the view was visible.
            bool isAcceleratorShown = videoView.Visibility;
            FSLogger.Info($"[{label}] VideoView.Hide, before hide its visibility = {isAcceleratorShown}");
            //videoView.Hide() is needed as the videoView will create an accelerator inherently, it cause the flickering issue in platform UX.Reopen Notification window panel
            videoView.Hide();
            if (isAcceleratorShown)
            {
                ct?.ThrowIfCancellationRequested();
            }

            try
            {
                playerState = GetPlayerState();
                // From Playing or Paused the player is stopped and then unprepared; from Ready it
                // is only unprepared; other states are left as they are.
                if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
                {
                    using (var time = new CheckTime($"[{label}] player.Stop"))
                    {
                        player.Stop();
                    }
                    //player.Stop() will change state to Ready, it need to change to idle state.
                    playerState = PlayerState.Ready;
                }

                if (playerState == PlayerState.Ready)
                {
                    using (var time = new CheckTime($"[{label}] player.Unprepare"))
                    {
                        player.Unprepare();
                    }
                }
            }
            catch (Exception e)
            {
                // Player errors here are logged and swallowed, so Stop always completes normally.
                FSLogger.Error(e);
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Progress is position divided by duration, times 100, truncated and capped at 100; for
        /// example, a position of 12000 against a duration of 30000 gives 40. It is written only
        /// when it exceeds the stored value, so this method never lowers it.
        /// </summary>
        private void WritePlayPercent(bool isPlayCompleted = false)
        {
            FSLogger.Info($"[{label}] WritePlayPercent");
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
                    int totalDuration = player.StreamInfo?.GetDuration() ?? 0;
                    // A missing or non-positive duration returns without writing anything.
                    if (totalDuration <= 0)
                    {
                        return;
                    }

                    double duration = player.GetPlayPosition();
                    percent = (int)(duration / (totalDuration) * 100);
                    FSLogger.Debug($"[{label}] totalDuration: {totalDuration}, duration: {duration}, percent: {percent}");
                    percent = percent > 100 ? 100 : percent;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }

            if (percent > Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.RetrievedVideoPercent))
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.RetrievedVideoPercent, percent);
            }
            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// Tears down the timers the same way Stop does; the player is paused only if it is
        /// Playing, and passing false keeps the view visible.
        /// </summary>
        public async Task Pause(bool updateCanvans = true)
        {
            FSLogger.Info($"[{label}] Pause");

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

            //need record percent when pause
            PlayerState playerState = GetPlayerState();
            if (playerState == PlayerState.Playing || playerState == PlayerState.Paused)
            {
                WritePlayPercent();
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
        /// All exceptions from the player setup are logged and swallowed, so a failed prepare
        /// leaves the player in whatever state it reached; only the cancellation check at the end
        /// can throw.
        /// </summary>
        private async Task PreparePlayerImpl(string videoUrl,
            CancellationToken ct)
        {
            FSLogger.Info($"[{label}] PreparePlayerImpl");
            try
            {
                player.StreamControl.Video.UseAlternativeResource();
                if (!onSound)
                {
                    player.StreamControl.Audio.Deactivate();
                }
                var uri = new MediaUriSource(videoUrl);
                FSLogger.Info($"[{label}] Player.SetSource({uri.Uri})");
                player.SetSource(uri);
                // Rebinds the view to the player handle after the new source is set.
                videoView.SetPlayerHandle(player.GetType(), player.Handle);

                // 3s is minimum buffering time in VideoStreaming plugin. Limits are between 3s and 5s(or 3s and 10% of file size).
                player.BufferingTime = new PlayerBufferingTime(3000, 5000);

                FSLogger.Info($"[{label}] Player.PrepareAsync");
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
        /// Returns true whenever a prepare was pending, whether it succeeded or not; a cancelled
        /// prepare is logged and its task cleared, while any other exception propagates.
        /// </summary>
        public async Task<bool> AwaitPrepareIfNeeded()
        {
            FSLogger.Info($"[{label}] AwaitPrepareIfNeeded");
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

        public async void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            FSLogger.Debug($"[{label}] OnPowerChange, curState={curState}");

            // On SUSPEND the player is stopped first, and then the view and the player are freed;
            // every other power state is ignored.
            if (curState == FSPowerManager.State.SUSPEND)
            {
                await Stop();
                if (videoView != null)
                {
                    Remove(videoView);
                    videoView.UnSetPlayerHandle();
                    videoView.Dispose();
                    videoView = null;
                }

                DestroyPlayer();
            }
        }
    }
}

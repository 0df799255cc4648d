/*
 * Plays a video preview inside an image tile view plugin, driven by visibility and focus events.
 * UpdateView reads videoUrl and on_hover from the entity's UI JSON. A one-shot 150 ms timer then
 * calls PlayVideo, which creates, rebinds or removes the FSVideoView child and starts playback.
 * Without on_hover, the first time the tile becomes visible starts the timer; with on_hover, focus
 * starts it and unfocus pauses. Three cancellation token sources (play, resume-from-pause, stop)
 * let a newer request cancel an older one, and Destroy stops the timer and removes the video view.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.ViewPlugin
{
    using Tizen.NUI;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.FLUX;
    using Tizen.TV.Service.CoBA;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    internal class VPVideoTileView : VPAcceleratorImageView
   {
        /// <summary>
        /// Static counter shared by every instance; each constructor pre-increments it, so the
        /// first tile gets label 1, the next 2, and so on, and every log line is tagged with it.
        /// </summary>
        private static int baseLabel = 0;
        private int label;
        private FSVideoView videoView;
        /// <summary>
        /// Token source for the current fresh play; replaced on each fresh start, cancelled on
        /// pause, hide or view removal.
        /// </summary>
        private CancellationTokenSource playVideoCts;
        /// <summary>
        /// Left non-null after a stop is issued; VisibilityChanged treats that as already stopped,
        /// and StartVideoPlay clears it.
        /// </summary>
        private CancellationTokenSource stopVideoCts;
        private CancellationTokenSource pauseVideoCts;
        private string videoUrl;
        /// <summary>
        /// Last isVisible value from VisibilityChanged; PlayVideo only starts playback while it is
        /// true.
        /// </summary>
        private bool videoVisible = false;
        private bool onHover = false;
        private Tizen.NUI.Timer playVideoTimer = null;
        /// <summary>
        /// True until PlayVideo runs once and set back to true when hidden; it decides whether
        /// showing the tile starts a fresh play or only resumes or pauses one.
        /// </summary>
        private bool isFirstPlay = true;

        public VPVideoTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            this.label = ++baseLabel;
            FSLogger.Info($"[{this.label}] new create");
            this.Focusable = true;
        }

        /// <summary>
        /// Factory that hides the base one; CLASS_ID here resolves to this class's "AdsPreview".
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPVideoTileView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Returning false ends the NUI timer after this tick, so each Start gives one play
        /// attempt. PlayVideo is not awaited.
        /// </summary>
        private bool PlayVideoTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Info($"[{this.label}] PlayVideoTimerTick");
            SetPausePlayer(false);
            PlayVideo();
            return false;
        }

        private async Task PlayVideo()
        {
            FSLogger.Info($"[{this.label}] PlayVideo {videoView != null}, {videoVisible}, url = {videoUrl}");
            await BindVideoUrl();
            // Cleared even when nothing plays because the view is hidden or has no URL.
            isFirstPlay = false;
            if (videoView != null && videoVisible)
            {
                await StartVideoPlay();
            }
            FSLogger.Debug($"[{this.label}] .");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Info($"[{this.label}] Create: {this.ClassID}");
            base.Create(myView, entity);
            if (playVideoTimer == null)
            {
                // Guarded so a repeated Create does not attach a second Tick handler to a new
                // timer.
                playVideoTimer = new Tizen.NUI.Timer(150);
                playVideoTimer.Tick += PlayVideoTimerTick;
            }
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            // on_hover must be exactly the string "1" to select hover mode; any other value or a
            // missing extension means playback starts on visibility.
            var uiComp = JObject.Parse(entity?.CurrentElement?.UIJson);
            var extension = uiComp["extension"]?.ToObject<VideoExtension>();
            videoUrl = extension?.videoUrl;
            onHover = extension?.on_hover == "1";
            FSLogger.Info($"[{this.label}] videoUrl = {videoUrl}, onHover={onHover}");
        }

        public override void Destroy()
        {
            FSLogger.Info($"[{this.label}] Destroy {this.ClassID}");

            // The timer is stopped and disposed first so no tick can recreate playback after the
            // view is removed.
            if (playVideoTimer != null)
            {
                playVideoTimer.Stop();
                playVideoTimer.Dispose();
                playVideoTimer = null;
            }

            RemoveVideoViewIfExists();

            base.Destroy();
        }

        private void CreateVideoViewIfNotExists()
        {
            FSLogger.Info($"[{this.label}] CreateVideoViewIfNotExists");
            if (videoView == null)
            {
                // The view fills the tile and is raised to the top so it draws over the tile's
                // image content.
                this.videoView = new FSVideoView(label, false);
                this.videoView.PlayBackCompleted += OnVideoPlayCompleted;
                this.videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
                this.videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
                this.MyFluxView.Add(videoView);
                this.videoView.RaiseToTop();
            }
        }

        private void RemoveVideoViewIfExists()
        {
            FSLogger.Info($"[{this.label}] RemoveVideoViewIfExists");

            // Destory video view

            var prevVideoView = this.videoView;
            // The field is cleared before disposal so pending continuations that check videoView
            // == null see the removal, and cancelling the play token aborts an in-flight
            // StartVideoPlay.
            this.videoView = null;
            playVideoCts?.Cancel();
            playVideoCts = null;
            if (prevVideoView != null)
            {
                prevVideoView.PlayBackCompleted -= OnVideoPlayCompleted;
                DisposeAndErase(ref prevVideoView);
            }
        }



        private async Task BindVideoUrl()
        {
            FSLogger.Info($"[{this.label}] BindVideoUrl");

            // Also true when there is no view and videoUrl is null (null == null), so nothing is
            // created or removed in that case.
            if (videoUrl == videoView?.VideoUrl)
            {
                FSLogger.Debug($"[{this.label}] same video url - {videoUrl}");
                return;
            }

            // A blank URL removes any existing view instead of binding it.
            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                RemoveVideoViewIfExists();
                FSLogger.Debug($"[{this.label}] videoUrl is null");
            }
            else
            {
                CreateVideoViewIfNotExists();
                await this.videoView.SetVideoUrl(videoUrl);
            }
        }

        /// <summary>
        /// Playback end is handled like a pause: the play token is cancelled and the player is
        /// stopped.
        /// </summary>
        private async void OnVideoPlayCompleted()
        {
            FSLogger.Info($"[{this.label}] OnVideoPlayCompleted");
            if (videoView != null)
            {
                await PauseVideoPlay();
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Info($"[{this.label}] OnFocused {this.ClassID}");
            base.OnFocused(notifyEvent);
            // In hover mode focus only schedules the timer when the player is not already in the
            // Playing state.
            if (onHover)
            {
                if (!IsVideoPlaying())
                {
                    playVideoTimer.Start();
                }

            }
        }

        private async Task StartVideoPlay()
        {
            FSLogger.Info($"[{this.label}] StartVideoPlay");

            if (string.IsNullOrWhiteSpace(videoView.VideoUrl))
            {
                FSLogger.Debug($"[{this.label}] videoUrl is null");
                return;
            }

            // A Paused player state selects the resume path; any other state is treated as a fresh
            // start.
            var paused = videoView.GetPlayerState() == Tizen.Multimedia.PlayerState.Paused;

            this.pauseVideoCts?.Cancel();

            // A fresh start cancels the previous play and gets a new play token; a resume creates
            // only a pause token and reuses the existing play token.
            if (!paused)
            {
                this.pauseVideoCts = null;
                this.playVideoCts?.Cancel();
                this.playVideoCts = new CancellationTokenSource();
            }
            else
            {
                this.pauseVideoCts = new CancellationTokenSource();
            }
            // Cancels a pending stop so it cannot stop the play started here.
            this.stopVideoCts?.Cancel();
            this.stopVideoCts = null;

            var playCt = this.playVideoCts.Token;

            try
            {
                // Resume waits at least 1000 ms, a fresh start at least 10 ms; each delay is
                // cancelled by its own token.
                var delayTask = paused
                    ? Task.Delay(1000, this.pauseVideoCts.Token)
                    : Task.Delay(10, playCt); // Latency for preparing buffer to avoid seek failed error.

                var prepareTask = this.videoView.AwaitPrepareIfNeeded();

                // Waits for whichever finishes first, then awaiting prepareTask ensures any
                // pending prepare has completed and rethrows its failure.
                await Task.WhenAny(delayTask, prepareTask);

                await prepareTask;

                // This case is possible when another view plugin is shown while prepare on netfllix and
                // A view plugin is invisible because of unmountIndex.
                // Currently, Invisible videoView under another netflix video view can remove the others's prepared, it's platform issue.
                // If video view is removed intentionally, StartVideoPlay()'s next code will work by itself in UnmountIndex.
                if (this.videoView == null)
                {
                    FSLogger.Error($"[{this.label}] videoView has been removed, no need try preparing now");
                    return;
                }

                var prepareTask2 = this.videoView.Prepare(playCt);

                // WhenAll also waits out the delay, so a resume cannot play before its 1000 ms
                // have passed; cancelling either token lands in the catch below.
                await Task.WhenAll(prepareTask2, delayTask);
                this.pauseVideoCts = null;
                // A fresh start is begun by FSVideoView itself once buffering reaches 100; only a
                // resume from pause has Play queued here.
                if (this.videoView != null && paused)
                {
                    // Play is posted as an event and runs later, so the pause flag and the view
                    // are checked again when it runs.
                    FSEventManager.Send<FSEventManager.Object>(eventObject =>
                    {
                        using (new CheckTime($"[{label}] videoView.Play"))
                        {
                            if (this.GetPausePlayer())
                            {
                                FSLogger.Debug($"[{label}] paused");
                                return;
                            }
                            if (this.videoView != null)
                            {
                                this.videoView.Play(playCt);
                            }
                            else
                            {
                                FSLogger.Error($"[{label}] Video view is removed during event received");
                            }
                        }
                    }, null, FSEventManager.Priority.Normal);
                }
                else if (this.videoView == null)
                {
                    FSLogger.Error($"[{this.label}] Video view is removed during current prepare!");
                }


                delayTask = null;
                prepareTask = null;
                prepareTask2 = null;
            }
            catch (OperationCanceledException e)
            {
                // The stop is issued only when the cancelled token is still the current play
                // token; if a newer play replaced it or it was cleared, the old play is left for
                // the new one.
                if (paused)
                {
                    FSLogger.Error($"[{this.label}] Player is paused and not restarted.");
                }
                else if (this.playVideoCts?.Token == playCt)
                {
                    FSLogger.Error($"[{this.label}] Cancelled previous Play.");
                    await InvokeCancelableStop();
                }
                else
                {
                    FSLogger.Error($"[{this.label}] Player another video, but not stop previous one.");
                }
            }
            FSLogger.Debug($"[{this.label}] .");
        }

        /// <summary>
        /// Despite the name, this cancels the play, stops the timer and stops the player.
        /// </summary>
        private async Task PauseVideoPlay()
        {
            FSLogger.Info($"[{this.label}] PauseVideoPlay");
            this.playVideoCts?.Cancel();
            playVideoTimer?.Stop();
            await InvokeCancelableStop();
        }

        private async Task InvokeCancelableStop()
        {
            FSLogger.Info($"[{this.label}] InvokeCancelableStop");
            if (videoView == null)
            {
                FSLogger.Debug($"[{this.label}] videoView is null");
                return;
            }


            // Each stop cancels the previous one, so only the latest stop request runs to
            // completion.
            this.stopVideoCts?.Cancel();
            this.stopVideoCts = new CancellationTokenSource();

            try
            {
                await this.videoView.Stop(this.stopVideoCts.Token);
            }
            catch (OperationCanceledException)
            {
                FSLogger.Error($"[{this.label}] Cancelled previous Stop");
            }
        }

        /// <summary>
        /// The flag lives on the video view, so it is lost when the view is removed, and
        /// GetPausePlayer reports false without a view.
        /// </summary>
        private void SetPausePlayer(bool pausePlayer)
        {
            if (this.videoView != null)
            {
                this.videoView.PausePlayer = pausePlayer;
            }
        }

        private bool GetPausePlayer()
        {
            if (this.videoView != null)
            {
                return this.videoView.PausePlayer;
            }
            return false;
        }

        public override async void VisibilityChanged(bool isVisible, bool isEntirely)
        {
            FSLogger.Info($"[{this.label}] VideoTileView AcceleratorShown isVisible : {isVisible} isEntirely: {isEntirely} isfirstPlay : {isFirstPlay}");
            {
                // Recorded before any branch so a queued PlayVideo sees the new visibility.
                videoVisible = isVisible;
                if (isVisible)
                {
                    // First show after creation or after hiding: in visibility mode the pause flag
                    // is cleared and the timer starts; in hover mode nothing happens until focus.
                    if (isFirstPlay)
                    {
                        if (!onHover)
                        {
                            FSLogger.Debug($"[{this.label}] VideoTileView AcceleratorShown");
                            SetPausePlayer(false);
                            playVideoTimer.Start();
                        }
                    }
                    else
                    {
                        // Fully visible resumes only if an earlier partial view set the pause
                        // flag; partial visibility sets that flag and pauses.
                        if (isEntirely)
                        {
                            if (GetPausePlayer())
                            {
                                SetPausePlayer(false);
                                if (!IsVideoPlaying())
                                {
                                    playVideoTimer.Start();
                                }
                            }
                        }
                        else
                        {
                            if (!GetPausePlayer())
                            {
                                if (videoView != null)
                                {
                                    SetPausePlayer(true);
                                    playVideoTimer.Stop();
                                    await videoView.Pause(false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    FSLogger.Debug($"[{this.label}] VideoTileView AcceleratorHidden");
                    // Reset so the next show starts playback from scratch.
                    isFirstPlay = true;
                    playVideoTimer?.Stop();
                    if (videoView == null)
                    {
                        FSLogger.Info($"[{this.label}] videoView is null");
                        return;
                    }


                    this.playVideoCts?.Cancel();
                    this.playVideoCts = null;
                    this.pauseVideoCts?.Cancel();
                    this.pauseVideoCts = null;

                    // A stop issued with no play since needs no second stop.
                    if (this.stopVideoCts != null)
                    {
                        FSLogger.Debug($"[{this.label}] Video has been stopped before, no need to stop again.");
                        return;
                    }

                    if (videoView == null)
                    {
                        FSLogger.Error($"[{this.label}] Already videoView was disposed.");
                        return;
                    }

                    await this.videoView.Stop();
                }
            }

            // The early returns above skip this base call.
            base.VisibilityChanged(isVisible, isEntirely);
            FSLogger.Debug($"[{this.label}] .");
        }

        private bool IsVideoPlaying()
        {
            // Without a view the comparison is null against Playing, so this returns false.
            return videoView?.GetPlayerState() == Tizen.Multimedia.PlayerState.Playing;
        }

        public override async void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug($"[{this.label}] OnUnfocused {this.ClassID}");
            base.OnUnfocused(selected, notifyEvent);
            // Only hover mode reacts to losing focus: the timer is stopped and the player paused.
            if (onHover)
            {
                playVideoTimer?.Stop();
                if (videoView != null)
                {
                    await videoView.Pause(true);
                }
            }
        }

        public override void OnSelected()
        {
            FSLogger.Debug($"[{this.label}] OnSelected {this.ClassID}");
            base.OnSelected();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug($"[{this.label}] Update {this.ClassID}");
            base.Update(entity);
            // Only the stored URL and hover flag change; the video view is rebound on the next
            // PlayVideo.
            UpdateView(entity);
        }
        public static new readonly string CLASS_ID = "AdsPreview";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to Play the Ads Video.\n@Extension : videoUrl(Required), onHover";
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Field names match the extension's JSON keys so ToObject can fill them.
        /// </summary>
        private class VideoExtension
        {
            public string videoUrl;
            public string on_hover;
        }
    }
}

/*
 * Extends the image tile with a video preview that starts after the tile has kept focus for a
 * while. BindData reads the element's UI extension for the video URL, hover flag, hover time and
 * notification interval. When hover is on, focusing starts a timer whose tick calls PlayVideo,
 * which binds the URL (creating or removing a child FSFluxVideoView) and then prepares and plays
 * it. Unfocus, playback completion and disposal cancel pending work through shared
 * CancellationTokenSources and stop the player. The `paused` flag lets a queued play event see
 * that focus was lost before it ran.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Timer = Tizen.NUI.Timer;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentVideoView : ContentImageView
    {
        /// <summary>
        /// Shape of the element's UiExtension data, filled by ToObject in BindData; every value is
        /// a string and is parsed or compared there.
        /// </summary>
        private class Extension
        {
            public string videoUrl { get; set; }

            public string on_hover { get; set; }
            public string audio_on { get; set; }
            public string video_playback_noti_interval { get; set; }
            public string hover_time { get; set; }
        }

        public ContentVideoView()
        {
            // Pre-increment of the shared counter gives the first instance label 1; the label tags
            // every log line and is passed to the video view.
            label = ++baseLabel;
        }

        private static int baseLabel = 0;
        private int label;

        private FSFluxVideoView videoView;
        /// <summary>
        /// Cancels the current prepare/play; StartVideoPlay replaces it on a fresh start, and
        /// pause, unfocus and removal cancel it.
        /// </summary>
        private CancellationTokenSource playVideoCts;
        /// <summary>
        /// Lets a newer stop, or a new start, cancel a Stop that is still running.
        /// </summary>
        private CancellationTokenSource stopVideoCts;
        private string videoUrl;
        private bool onHover = false;
        private Timer playVideoTimer = null;
        /// <summary>
        /// Live only while a paused player is being resumed, so a later start can cut the
        /// one-second resume delay short.
        /// </summary>
        private CancellationTokenSource pauseVideoCts;
        /// <summary>
        /// Set on unfocus and cleared on a timer tick; the queued play event checks it before
        /// calling Play.
        /// </summary>
        private bool paused = false;
        private bool playAudio = false;
        /// <summary>
        /// BindData never lets this go below 1000.
        /// </summary>
        private uint hoverTime = 1000;
        /// <summary>
        /// Stays 0 unless the extension supplies an interval, which is then at least 1000.
        /// </summary>
        private uint notiInterval = 0;


        /// <summary>
        /// Returning false stops the NUI timer, so each Start yields one tick; PlayVideo is not
        /// awaited, so the tick returns at once.
        /// </summary>
        private bool PlayVideoTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug($"[{label}] PlayVideoTimerTick");
            paused = false;
            PlayVideo();
            return false;
        }

        private async Task PlayVideo()
        {
            FSLogger.Debug($"[{label}] PlayVideo {videoView != null}, url = {this.videoUrl}");

            // BindVideoUrl may create or remove videoView, so the null check has to come after it.
            await BindVideoUrl();

            if (videoView != null)
            {
                await StartVideoPlay();
            }

            FSLogger.Debug($"[{label}] .");
        }

        /// <summary>
        /// The view fills ImageBackground and is raised to the top so the video covers the still
        /// image.
        /// </summary>
        private void CreateVideoViewIfNotExists()
        {
            FSLogger.Debug($"[{label}] CreateVideoViewIfNotExists");
            if (videoView == null)
            {
                videoView = new FSFluxVideoView(label);
                videoView.PlayBackCompleted += OnVideoPlayCompleted;

                videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
                videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
                this.ImageBackground.Add(videoView);
                videoView.RaiseToTop();
            }
        }

        private void RemoveVideoViewIfExists()
        {
            FSLogger.Debug($"[{label}] RemoveVideoViewIfExists");
            // The field is cleared before disposal so async continuations that check videoView
            // find null and stop; cancelling playVideoCts aborts any pending delay or prepare.
            var temp = videoView;
            videoView = null;
            playVideoCts?.Cancel();
            playVideoCts = null;

            if (temp != null)
            {
                temp.PlayBackCompleted -= OnVideoPlayCompleted;
                TileView.DisposeAndErase(ref temp);
            }
        }

        private async Task BindVideoUrl()
        {
            FSLogger.Debug($"[{label}] BindVideoUrl");
            // Also returns early when there is no URL and no view, since null equals null.
            if (videoUrl == videoView?.VideoUrl)
            {
                FSLogger.Debug($"[{label}] same video url - {videoUrl}");
                return;
            }

            // An empty or whitespace URL removes any existing view instead of binding.
            if (string.IsNullOrWhiteSpace(videoUrl))
            {
                RemoveVideoViewIfExists();

                FSLogger.Debug($"[{label}] videoUrl is null");
                return;
            }
            CreateVideoViewIfNotExists();

            await videoView.SetVideoUrl(videoUrl);
        }

        /// <summary>
        /// On playback end the video is paused, which cancels play, stops the timer and stops the
        /// player.
        /// </summary>
        private async void OnVideoPlayCompleted()
        {
            FSLogger.Debug($"[{label}] OnVideoPlayCompleted");
            if (videoView != null)
            {
                await PauseVideoPlay();
            }
        }

        private async Task StartVideoPlay()
        {
            FSLogger.Debug($"[{label}] StartVideoPlay");
            if (string.IsNullOrWhiteSpace(this.videoView.VideoUrl))
            {
                FSLogger.Debug($"[{label}] videoUrl is null");
                return;
            }

            // A paused player resumes under a new pauseVideoCts with a 1000 ms delay and keeps the
            // existing playVideoCts; a fresh start replaces playVideoCts and waits only 10 ms.
            var resumeFromPause = videoView.GetPlayerState() == PlayerState.Paused;

            pauseVideoCts?.Cancel();
            if (!resumeFromPause)
            {
                pauseVideoCts = null;
                playVideoCts?.Cancel();
                playVideoCts = new CancellationTokenSource();
            }
            else
            {
                pauseVideoCts = new CancellationTokenSource();
            }
            // Starting cancels any stop that is still running.
            stopVideoCts?.Cancel();
            stopVideoCts = null;
            var playCt = playVideoCts.Token;

            const int CONSTANT_RESUME_PLAY_DELAY_MILLISECONDS = 1000;
            const int CONSTANT_PLAY_DELAY_MILLISECONDS = 10;
            try
            {
                var delayTask = resumeFromPause ? Task.Delay(CONSTANT_RESUME_PLAY_DELAY_MILLISECONDS, pauseVideoCts.Token) : Task.Delay(CONSTANT_PLAY_DELAY_MILLISECONDS, playCt);
                var prepare = this.videoView.AwaitPrepareIfNeeded();
                // The delay runs alongside any pending prepare; awaiting prepare afterwards waits
                // for it in full, and the delay is awaited again with Prepare below, so Play never
                // comes sooner than the delay.
                await Task.WhenAny(delayTask, prepare);
                await prepare;

                // The view may have been removed while the awaits above were pending.
                if (this.videoView == null)
                {
                    FSLogger.Error($"[{label}] videoView has been removed, no need try preparing now");
                    return;
                }
                var doPrepare = this.videoView.Prepare(playCt);

                await Task.WhenAll(doPrepare, delayTask);

                // The resume window has ended, so a later start no longer has a resume delay to
                // cancel.
                pauseVideoCts = null;

                if (this.videoView != null)
                {
                    // Play is posted as an event, so the lambda checks paused and videoView again
                    // because focus loss or removal can happen before it runs; Play receives this
                    // start's token, so a later cancel still reaches it.
                    FSEventManager.Send((o) =>
                    {
                        using var check = new CheckTime($"[{label}] videoView.Play");
                        if (paused)
                        {
                            FSLogger.Debug($"[{label}] paused");
                            return;
                        }
                        if (this.videoView != null)
                        {
                            videoView.Play(playCt, notiInterval);
                        }
                        else
                        {
                            FSLogger.Error($"[{label}] Video view is removed during event received");
                        }
                    }, null);
                }
                else
                {
                    FSLogger.Error($"[{label}] Video view is removed during current prepare!");
                }

                delayTask = null;
                prepare = null;
                doPrepare = null;
            }
            catch (OperationCanceledException e)
            {
                // If a cancelled resume is involved, only a log is written. If playVideoCts still
                // holds this start's token, this start itself was cancelled and the player is
                // stopped. Otherwise a newer start or a removal has replaced the source and
                // nothing is stopped.
                if (resumeFromPause)
                {
                    FSLogger.Error($"[{label}] Player is paused and not restarted.");
                }
                else if (playVideoCts?.Token == playCt)
                {
                    FSLogger.Error($"[{label}] Cancelled previous Play.");
                    await InvokeCancelableStop();
                }
                else
                {
                    FSLogger.Error($"[{label}] Player another video, but not stop previous one.");
                }
            }

            FSLogger.Debug($"[{label}] .");
        }

        private async Task PauseVideoPlay()
        {
            FSLogger.Debug($"[{label}] PauseVideoPlay");
            playVideoCts?.Cancel();

            playVideoTimer?.Stop();

            await InvokeCancelableStop();
        }

        /// <summary>
        /// Each call cancels the previous Stop so that only the latest one runs to completion; it
        /// does nothing once the view is removed.
        /// </summary>
        private async Task InvokeCancelableStop()
        {
            FSLogger.Debug($"[{label}] InvokeCancelableStop");
            if (videoView == null)
            {
                FSLogger.Debug($"[{label}] videoView is null");
                return;
            }

            stopVideoCts?.Cancel();
            stopVideoCts = new CancellationTokenSource();
            try
            {
                await videoView.Stop(stopVideoCts.Token);
            }
            catch (OperationCanceledException)
            {
                FSLogger.Error($"[{label}] Cancelled previous Stop");
            }
        }

        public async override void DisposeItem()
        {
            FSLogger.Debug($"[{label}] Destroy");
            // The timer is stopped and disposed first so that no tick can play into a view that is
            // being removed.
            if (playVideoTimer != null)
            {
                playVideoTimer.Stop();
                playVideoTimer.Dispose();
                playVideoTimer = null;
            }
            RemoveVideoViewIfExists();
            base.DisposeItem();
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);

            // If the element or its UiExtension is missing, extension is null and every setting
            // falls back to its default.
            var extension = data.CurrentElement?.UiExtension?.ToObject<Extension>();
            this.videoUrl = extension?.videoUrl;
            this.onHover = extension?.on_hover == "1";
            this.playAudio = extension?.audio_on == "true";
            // Example: hover_time "500" becomes 1000, and a missing value gives 1000; a
            // non-numeric value makes uint.Parse throw.
            hoverTime = uint.Parse(extension?.hover_time ?? "1000");
            if (hoverTime < 1000)
            {
                hoverTime = 1000;
            }
            // notiInterval is overwritten only when the extension supplies it, so without it the
            // previous value is kept.
            if (extension?.video_playback_noti_interval != null)
            {
                notiInterval = uint.Parse(extension.video_playback_noti_interval);
                if (notiInterval < 1000)
                {
                    notiInterval = 1000;
                }
            }
            FSLogger.Debug($"onHover={onHover}, audio={playAudio}, hoverTime={hoverTime}, notiInterval={notiInterval}");
        }

        private bool IsVideoPlaying()
        {
            // Returns false when no video view exists.
            return videoView?.GetPlayerState() == PlayerState.Playing;
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null,string buttonText=null)
        {
            FSLogger.Debug("ContentVideoView OnFocused " + tile?.Tile?.ID);
            base.OnFocused(tile, ttsMode, groupCount, groupTile, buttonText);
            if (onHover)
            {
                if (!IsVideoPlaying())
                {
                    if (playVideoTimer == null)
                    {
                        // The interval is hoverTime minus GUIDef.VIDEO_PLAY_PREPARE_TIME, so play
                        // starts early enough to allow for prepare. The timer is created once and
                        // reused, so a hoverTime changed by a later BindData does not change it.
                        playVideoTimer = new Timer(hoverTime - GUIDef.VIDEO_PLAY_PREPARE_TIME);
                        playVideoTimer.Tick += PlayVideoTimerTick;
                    }
                    playVideoTimer.Start();
                }
            }
        }

        /// <summary>
        /// Sets paused so that an already queued play event skips Play, then cancels the pending
        /// start and stops the player.
        /// </summary>
        public override async void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.Debug($"ContentVideoView OnUnfocused {tile?.Tile?.ID}, selected = {selected}");
            base.OnUnfocused(tile, selected);
            if (onHover)
            {
                playVideoTimer?.Stop();
                paused = true;
                playVideoCts?.Cancel();
                if (videoView != null)
                {
                    await videoView.Stop();
                }
            }
        }
    }
}

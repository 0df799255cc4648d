/*
 * Shows a preview video on top of a content image tile. UpdateView reads the entity's UI JSON
 * "extension" object into a video URL, a hover flag, an audio flag, a hover delay and a
 * notification interval. When hover is on, focus starts a one-shot timer. Its tick binds the URL,
 * which creates or removes an FSVideoView inside ImageBackground, and then starts playback.
 * Unfocus stops the timer and the video. Three cancellation sources let a newer play, pause or
 * stop request cancel the wait of an older one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPContentVideoView : VPContentImageView
    {
        // To check whether they are same instance or not.
        private int label;
        /// <summary>
        /// Pre-incremented in the constructor, so the first instance gets label 1, the second gets
        /// 2, and so on; the label tags every log line and the FSVideoView.
        /// </summary>
        private static int baseLabel = 0;

        public static readonly string CLASS_ID = "VideoContentPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Content Video in Contents Browser.";

        /// <summary>
        /// Deserialized from the "extension" JSON object by ToObject, so the property names must
        /// match the JSON keys; every value arrives as a string and is converted in UpdateView.
        /// </summary>
        internal class ContentVideoViewUiExtension
        {
            public string videoUrl { get; set; }
            public string on_hover { get; set; }
            public string audio_on { get; set; }
            public string video_playback_noti_interval { get; set; }
            public string hover_time { get; set; }
        }

        private FSVideoView videoView;
        /// <summary>
        /// Its token is what Prepare and the short start delay observe; a non-paused start replaces
        /// it, while PauseVideoPlay and RemoveVideoViewIfExists cancel it.
        /// </summary>
        private CancellationTokenSource playVideoCts;
        /// <summary>
        /// Cancelled by every new start and every new stop, so only the latest stop request is
        /// waited on.
        /// </summary>
        private CancellationTokenSource stopVideoCts;
        private CancellationTokenSource pauseVideoCts; // While Video is being paused, Play stops but Pause still remains.

        private string videoUrl;
        private bool onHover = false;
        private Tizen.NUI.Timer playVideoTimer = null;
        private bool paused = false;
        private bool playAudio = false;
        /// <summary>
        /// Milliseconds, as NUI timers take them; UpdateView raises any smaller value to 1000.
        /// </summary>
        private uint hoverTime = 1000; // The default hover time
        /// <summary>
        /// Stays 0 until the extension supplies a value; it is then clamped to at least 1000 and
        /// passed to Prepare.
        /// </summary>
        private uint notiInterval = 0;

        public VPContentVideoView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            using (var t = new CheckTime("Create ContentVideoView"))
            {
                label = ++baseLabel;
            }
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPContentVideoView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Returning false ends the timer after this tick, so each focus gives one attempt;
        /// PlayVideo is started without being awaited.
        /// </summary>
        private bool PlayVideoTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Debug($"[{label}] PlayVideoTimerTick");
            paused = false;
            PlayVideo();
            return false;
        }

        /// <summary>
        /// Binding comes first because it may create the view or remove it (empty URL); playback
        /// starts only if a view is left.
        /// </summary>
        private async Task PlayVideo()
        {
            FSLogger.Debug($"[{label}] PlayVideo {videoView != null}, url = {videoUrl}");
            await BindVideoUrl();
            if (videoView != null)
            {
                await StartVideoPlay();
            }
            FSLogger.Debug($"[{label}] .");
        }

        private void CreateVideoViewIfNotExists()
        {
            FSLogger.Debug($"[{label}] CreateVideoViewIfNotExists");
            if (videoView == null)
            {
                // Added to ImageBackground and raised to the top, so the video covers the image at
                // full parent size.
                videoView = new FSVideoView(label, true);

                videoView.PlayBackCompleted += OnVideoPlayCompleted;

                videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
                videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
                ImageBackground.Add(videoView);
                videoView.RaiseToTop();
            }
        }

        private void RemoveVideoViewIfExists()
        {
            FSLogger.Debug($"[{label}] RemoveVideoViewIfExists");
            // The field is cleared before disposal so that StartVideoPlay, resuming after its
            // await, sees null and returns instead of using a disposed view.
            var cachedVideoView = videoView;
            videoView = null;
            playVideoCts?.Cancel();
            playVideoCts = null;
            if (cachedVideoView != null)
            {
                cachedVideoView.PlayBackCompleted -= OnVideoPlayCompleted;
                VPTileView.DisposeAndErase(ref cachedVideoView);
            }
        }

        private async Task BindVideoUrl()
        {
            FSLogger.Debug($"[{label}] BindVideoUrl");
            // Returns early when the URL already matches, including when both are null. Example:
            // no view and a null URL give null == null, so nothing happens.
            if (videoUrl == videoView?.VideoUrl)
            {
                FSLogger.Debug($"[{label}] same video url - {videoUrl}");
                return;
            }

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
        /// Runs when playback ends and pauses through the cancelable stop path.
        /// </summary>
        private async void OnVideoPlayCompleted()
        {
            FSLogger.Debug($"[{label}] OnVideoPlayCompleted");
            if (videoView != null)
            {
                // Stop didn't afford to play loop video, so call PauseVideoPlay here also.
                await PauseVideoPlay();
            }
        }

        private async Task StartVideoPlay()
        {
            FSLogger.Debug($"[{label}] StartVideoPlay");
            if (string.IsNullOrWhiteSpace(videoView.VideoUrl))
            {
                FSLogger.Debug($"[{label}] videoUrl is null");
                return;
            }

            // A paused player keeps the current playVideoCts and waits 1000 ms on a fresh pause
            // token. Any other state replaces playVideoCts and waits only 10 ms.
            var player_state_is_paused = videoView.GetPlayerState() == PlayerState.Paused;
            pauseVideoCts?.Cancel();
            if (!player_state_is_paused)
            {
                pauseVideoCts = null;
                playVideoCts?.Cancel();
                playVideoCts = new CancellationTokenSource();
            }
            else
            {
                pauseVideoCts = new CancellationTokenSource();
            }

            stopVideoCts?.Cancel();
            stopVideoCts = null;
            // Captured so the catch block can tell whether this call's source is still the current
            // one.
            var token = playVideoCts.Token;

            try
            {
                // Prepare is always awaited in full. The delay is awaited again in WhenAll, so
                // play finishes no sooner than 10 or 1000 ms, and cancelling either token raises
                // OperationCanceledException here.
                var timeOut = player_state_is_paused ? Task.Delay(1000, pauseVideoCts.Token) : Task.Delay(10, token);
                var prepare = videoView.AwaitPrepareIfNeeded();
                await Task.WhenAny(timeOut, prepare);
                await prepare;
                // check whether videoView has been removed inside 'await prepare'
                if (videoView == null)
                {
                    FSLogger.Error($"[{label}] videoView has been removed, no need try preparing now");
                    return;
                }
                var play = videoView.Prepare(token, notiInterval);
                await Task.WhenAll(play, timeOut);
                pauseVideoCts = null;
            }
            catch (global::System.OperationCanceledException)
            {
                //Player is paused and not restarted.
                if (player_state_is_paused)
                {
                    FSLogger.Error($"[{label}] Player is paused and not restarted.");
                }
                else if (playVideoCts?.Token == token)
                {
                    // Cancelled previous Play.
                    FSLogger.Error($"[{label}] Cancelled previous Play.");
                    await InvokeCancelableStop();
                }
                else
                {
                    FSLogger.Error($"[{label}] Player another video, but not stop previous one.");
                }
            }
            FSLogger.Debug($"[{label}] .");
        } //End of StartVideoPlay method

        /// <summary>
        /// Cancels any pending start and the hover timer before stopping, so a tick or prepare
        /// can't restart the video after the stop.
        /// </summary>
        private async Task PauseVideoPlay()
        {
            FSLogger.Debug($"[{label}] PauseVideoPlay");
            playVideoCts?.Cancel();
            playVideoTimer?.Stop();
            await InvokeCancelableStop();
        }

        private async Task InvokeCancelableStop()
        {
            FSLogger.Debug($"[{label}] InvokeCancelableStop");
            if (videoView == null)
            {
                FSLogger.Debug($"[{label}] videoView is null");
                return;
            }

            // A newer stop cancels the previous one's wait; that cancellation is caught and only
            // logged.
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

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            // The base class is created first, then the extension settings are read from the same
            // entity.
            base.Create(myView, entity);
            using (var t = new CheckTime("Create ContentImageView"))
            {
                UpdateView(entity);
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug($"[{label}] Destroy");
            // The timer is stopped and disposed before the view is removed, so no tick can create
            // a new view during teardown.
            if (playVideoTimer != null)
            {
                playVideoTimer.Stop();
                playVideoTimer.Dispose();
                playVideoTimer = null;
            }
            RemoveVideoViewIfExists();
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
            if (onHover)
            {
                // if already IsPlaying, no replay again.
                if (!IsVideoPlaying())
                {
                    if (playVideoTimer == null)
                    {
                        // Created lazily once and reused; Start on later focuses restarts the
                        // hover countdown.
                        playVideoTimer = new Tizen.NUI.Timer(hoverTime);
                        playVideoTimer.Tick += PlayVideoTimerTick;
                    }
                    playVideoTimer.Start();
                }
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
            if (onHover)
            {
                playVideoTimer?.Stop();
                if (videoView != null)
                {
                    // This stop takes no token and is not tracked by stopVideoCts.
                    videoView.Stop();
                }
            }
        }

        public void UpdateView(Entity entity)
        {
            using (var t = new CheckTime("BindData ContentImageView"))
            {
                JObject jsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);
                var extension = jsonObject["extension"]?.ToObject<ContentVideoViewUiExtension>();
                videoUrl = extension?.videoUrl;
                // Only the exact string "1" turns hover on, and only "true" turns audio on.
                onHover = "1" == extension?.on_hover;
                playAudio = "true" == extension?.audio_on;
                // A missing hover_time gives 1000. Example: "500" becomes 1000 and "2500" stays
                // 2500; a non-numeric or negative string makes uint.Parse throw.
                hoverTime = uint.Parse(extension?.hover_time ?? "1000");
                if (hoverTime < 1000)
                {
                    hoverTime = 1000;
                }
                // When the key is absent, notiInterval keeps its previous value across updates.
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
        }

        private bool IsVideoPlaying()
        {
            // A missing view gives null, which is not equal to Playing, so the result is false.
            return videoView?.GetPlayerState() == PlayerState.Playing;
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            // Only the fields are refreshed; a changed URL is bound on the next PlayVideo, not
            // here.
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        } //End of Doxygen method
    }
}

/*
 * Shows a notification's video inside a fixed layout and falls back to a thumbnail image when
 * there is no video or playback fails. Start shows a loading circle and arms a one-second timer.
 * That timer's tick creates an IoT or MM player by video type, arms a 30-second connection timer
 * and starts the player with a cancellation token. The player's Started event moves PlayerState to
 * Prepared and binds a hidden canvas view; its Playing event moves it to Playing, cancels the
 * connection timer and swaps the loading circle and thumbnail for the canvas. An error or an
 * expired timer tears down the player and shows the thumbnail.
 */
using Com.Quavilor.TV.NotificationApp.Interfaces;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using Com.Quavilor.TV.NotificationApp.Video;
using System;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ImageBox;
using static Com.Quavilor.TV.NotificationApp.Models.NotificationInfo;
using static Tizen.NUI.Timer;
using FVC = Tizen.TV.FLUX.Component;
using Timer = Tizen.NUI.Timer;
using TVWindow = Tizen.NUI.TVWindow;

namespace Com.Quavilor.TV.NotificationApp.UI.Components
{
    public class RichVideo : FVC.Layout
    {
        /// <summary>
        /// Stopped is the initial and fallback state. Start sets Preparing, the player's Started
        /// event sets Prepared, and its Playing event sets Playing.
        /// </summary>
        public enum State
        {
            Stopped,
            Preparing,
            Prepared,
            Playing
        }
        private string thumnailUrl = " ";
        /// <summary>
        /// How long, in milliseconds (30 s), the player may take from start to its Playing event
        /// before it is torn down and the thumbnail is shown.
        /// </summary>
        private const int PLAYER_CONNECTION_TIMEOUT_MS = 30000;
        internal IVideoPlayer player;
        private NotificationInfo.Video videoInfo;
        private Timer prepareVideoTimer;
        private Timer stateCheckTimer;
        private FVC.Layout loadingCirclLayout;

        public string ThumbnailUrl
        {
            get => thumnailUrl;
            // Null is replaced by a single space so the thumbnail ImageBox is never given a null
            // URL.
            set
            {
                if(value == null)
                {
                    NotiLogger.Warn("Thumbnail is null!!");
                    thumnailUrl = " ";
                }    
                else
                {
                    thumnailUrl = value;
                }    
                
            }
        }
        public State PlayerState { get; private set; } = State.Stopped;
        internal VideoCanvasView videoCanvasView;
        private ImageBox thumbnailView;
        private Loading loadingCircle;
        /// <summary>
        /// Cancelled by RemovePlayer, so the pending player Start call receives cancellation
        /// through its token.
        /// </summary>
        private CancellationTokenSource playCts = null;

        public RichVideo(NotificationInfo.Video videoInfo) : base(LayoutTypes.RelativeFixed)
        {
            this.videoInfo = videoInfo;
            BackgroundColor = new Color(0, 0, 0, 0.25f);
        }

        /// <summary>
        /// Without video info only the thumbnail is shown and PlayerState is not changed. Otherwise
        /// the player is not created here but later, when the one-second prepare timer fires.
        /// </summary>
        public void Start()
        {
            if (videoInfo == null)
            {
                ShowThumbnailImage();
                return;
            }

            NotiLogger.Info("Start");

            EnableProgressCircle();
            StartPrepareVideoTimer();
            this.PlayerState = State.Preparing;
        }

        /// <summary>
        /// In Preparing only the loading circle and any pending prepare timer are removed. In
        /// Prepared or Playing the player is stopped but kept. No branch changes PlayerState.
        /// </summary>
        public void Stop()
        {
            switch (PlayerState)
            {
                case State.Stopped:
                    break;
                case State.Preparing:
                    DisableProgressCircle();
                    UnsetPrepareTimer();
                    return;
                case State.Prepared:
                case State.Playing:
                    UnsetPrepareTimer();
                    player.Stop();
                    break;
            }
        }

        /// <summary>
        /// State is reset before teardown. RemovePlayer also stops the connection timer, cancels
        /// the play token and disposes the canvas view.
        /// </summary>
        protected override void Dispose(DisposeTypes types)
        {
            this.PlayerState = State.Stopped;
            UnsetPrepareTimer();

            RemovePlayer();
            RemoveThumbnailImage();
            videoInfo = null;

            if (loadingCircle != null)
            {
                loadingCircle.Hide();
                Extensions.UnparentAndDispose(loadingCircle);
                loadingCircle = null;
            }
                

            base.Dispose(types);
        }

        private void StartPrepareVideoTimer()
        {
            // Delays player creation by 1000 ms after Start.
            prepareVideoTimer = new Timer(1000);
            prepareVideoTimer.Tick += OnPrepareTimer;
            prepareVideoTimer.Start();
        }

        private void UnsetPrepareTimer()
        {
            if (prepareVideoTimer == null)
                return;
            prepareVideoTimer.Stop();
            prepareVideoTimer.Tick -= OnPrepareTimer;
            prepareVideoTimer.Dispose();
            prepareVideoTimer = null;
        }

        /// <summary>
        /// Returning false stops the NUI timer after this one tick, and UnsetPrepareTimer then
        /// detaches and disposes it.
        /// </summary>
        bool OnPrepareTimer(object source, TickEventArgs e)
        {
            StartVideo();
            UnsetPrepareTimer();
            return false;
        }

        /// <summary>
        /// The connection timer is armed before the awaited Start, so a start that never reaches
        /// Playing is cut off after the timeout. As an async void method, its awaited result is not
        /// observed by callers.
        /// </summary>
        private async void StartVideo()
        {
            NotiLogger.Info("Uri : " + videoInfo.Uri);

            CreateVideoPlayer();
            StartPlayerStateCheckTimer();

            playCts = new CancellationTokenSource();
            await this.player.Start(playCts.Token);
        }

        /// <summary>
        /// An existing player is reused. The new player's video window control is given the native
        /// handle of the application's main window, and OnPlayerStarted later binds that control to
        /// the canvas view.
        /// </summary>
        private void CreateVideoPlayer()
        {
            if (player != null)
                return;

            switch (videoInfo.Type)
            {
                case NotificationInfo.Video.VideoType.IoT:
                    player = new IoTVideoPlayer(videoInfo);
                    break;
                case NotificationInfo.Video.VideoType.MM:
                    player = new MMVideoPlayer(videoInfo);
                    break;
            }

            player.Started += OnPlayerStarted;
            player.Playing += OnPlayerPlaying;
            player.ErrorOccured += OnPlayerErrorOccured;

            player.GetVideoWindowControl().SetEcoreWindowHandle(TVWindow.GetWindowHandle(Tizen.NUI.Window.Instance));
        }

        /// <summary>
        /// Arms at most one connection timer; a second call while one is running does nothing.
        /// </summary>
        private void StartPlayerStateCheckTimer()
        {
            if (stateCheckTimer != null)
                return;
            stateCheckTimer = new Timer(PLAYER_CONNECTION_TIMEOUT_MS);
            stateCheckTimer.Tick += OnPlayerStateCheckTimerTick;
            stateCheckTimer.Start();
        }

        private void UnsetPlayerStateCheckTimer()
        {
            if (stateCheckTimer == null)
                return;

            stateCheckTimer.Stop();
            stateCheckTimer.Tick -= OnPlayerStateCheckTimerTick;
            stateCheckTimer.Dispose();
            stateCheckTimer = null;
        }

        /// <summary>
        /// Fires only if the Playing event did not cancel the timer within 30 s. The player is then
        /// removed and the error path shows the thumbnail.
        /// </summary>
        private bool OnPlayerStateCheckTimerTick(object source, TickEventArgs e)
        {
            string msg = "The Connection timeout or the response is not valid";
            NotiLogger.Error(msg);
            UnsetPlayerStateCheckTimer();
            RemovePlayer();
            OnPlayerErrorOccured(msg);

            return false;
        }

        /// <summary>
        /// The canvas view is created hidden and bound to the player's window control here. It is
        /// shown only once Playing arrives.
        /// </summary>
        private void OnPlayerStarted()
        {
            this.PlayerState = State.Prepared;
            NotiLogger.Error("Start");
            CreateVideoCanvasView();
            this.videoCanvasView.SetPlayer(player.GetVideoWindowControl());
        }

        private void OnPlayerPlaying()
        {
            this.PlayerState = State.Playing;
            UnsetPlayerStateCheckTimer();
            // Re-adds the canvas view if it lost its parent after creation.
            if (this.videoCanvasView.GetParent() == null)
            {
                this.Add(this.videoCanvasView);
            }

            DisableProgressCircle();
            RemoveThumbnailImage();
            videoCanvasView.Show();
        }

        /// <summary>
        /// Shared by player errors and the connection timeout. The thumbnail replaces the video
        /// area, and ShowThumbnailImage also removes any remaining player.
        /// </summary>
        private void OnPlayerErrorOccured(string reason)
        {
            NotiLogger.Error(reason);

            this.PlayerState = State.Stopped;
            UnsetPlayerStateCheckTimer();
            DisableProgressCircle();

            ShowThumbnailImage();
        }

        private void OnThumbnailImageLoad(object sender, EventArgs e)
        {
            ImageBox imageView = sender as ImageBox;
            if (imageView == null)
            {
                NotiLogger.Error("imageView is null!");
                return;
            }
            NotiLogger.Info($"ThumbnailImageLoad Status : {imageView.LoadingStatus}");
            // Preparing is handled like Succeed, so the thumbnail stays up while it loads, and
            // Failed removes it. Other statuses are ignored.
            switch (imageView.LoadingStatus)
            {
                case LoadingStatusTypes.Preparing:
                case LoadingStatusTypes.Succeed:
                    OnThumbnailLoadSuccess();
                    break;

                case LoadingStatusTypes.Failed:
                    OnThumbnailLoadFail();
                    break;
            }
        }

        private void OnThumbnailLoadSuccess()
        {
            ShowThumbnailImage();
        }

        private void OnThumbnailLoadFail()
        {
            RemoveThumbnailImage();
            DrawNotAvailableText();
        }

        /// <summary>
        /// Removes the player first so the image is not left behind a video canvas. The ImageBox is
        /// created only once; later calls, such as the one after a successful load event, only
        /// refresh the layout.
        /// </summary>
        private void ShowThumbnailImage()
        {
            NotiLogger.Info("(show image) path : " + ThumbnailUrl);
            RemovePlayer();
            RemoveNotAvailableVideoText();

            if (thumbnailView == null)
            {
                NotiLogger.Info("Create Image");

                thumbnailView = new ImageBox()
                {
                    ScaleType = ImageBox.ScaleTypes.CenterCrop
                };

                // The load handler is attached before ResourceUrl is set, so the result of this
                // load reaches OnThumbnailImageLoad.
                thumbnailView.ResourceReady += OnThumbnailImageLoad;
                thumbnailView.ResourceUrl = ThumbnailUrl;
                Add(thumbnailView);
            }
            UpdateLayout();
        }

        private void RemoveThumbnailImage()
        {
            if (thumbnailView == null)
                return;
            NotiLogger.Info("remove thumnail");
            // Detached before disposal so no further load events for this view reach the layout.
            thumbnailView.ResourceReady -= OnThumbnailImageLoad;
            Extensions.UnparentAndDispose(thumbnailView);
            thumbnailView = null;
        }

        private void DrawNotAvailableText()
        {

        }

        private void RemoveNotAvailableVideoText()
        {

        }

        /// <summary>
        /// Can be called repeatedly. With no player it still resets the state, stops the connection
        /// timer and disposes any canvas view.
        /// </summary>
        public void RemovePlayer()
        {
            this.PlayerState = State.Stopped;
            UnsetPlayerStateCheckTimer();

            playCts?.Cancel();
            playCts = null;

            if (player != null)
            {
                // Handlers are detached before Stop and Dispose, so events raised during teardown
                // don't reach the OnPlayer handlers.
                player.ErrorOccured -= OnPlayerErrorOccured;
                player.Started -= OnPlayerStarted;
                player.Playing -= OnPlayerPlaying;

                player.Stop();
                player.Dispose();
                player = null;
            }

            videoCanvasView?.UnparentAndDispose();
            videoCanvasView = null;
        }

        private void CreateVideoCanvasView()
        {
            // At most one canvas view exists, and it stays hidden until OnPlayerPlaying shows it.
            if (this.videoCanvasView != null)
                return;

            this.videoCanvasView = new VideoCanvasView()
            {
                UnitSize = new UnitSize(44, 25)
            };
            this.videoCanvasView.Hide();
            this.Add(videoCanvasView);
        }

        private void EnableProgressCircle()
        {
            NotiLogger.Info("Show loading circle");
            // Both parts are rebuilt if either is missing. RaiseToTop keeps the circle above the
            // thumbnail and the canvas.
            if (loadingCircle == null || loadingCirclLayout == null)
            {
                loadingCirclLayout = new FVC.Layout(LayoutTypes.Linear);
                loadingCirclLayout.LayoutParam.Align = Aligns.Center;
                this.Add(loadingCirclLayout);

                loadingCircle = new Loading("C_Loading_01")
                {
                    UnitSize = new UnitSize(10, 10),
                };

                loadingCirclLayout.Add(loadingCircle);
            }

            loadingCircle.Show();
            loadingCirclLayout.RaiseToTop();
        }

        /// <summary>
        /// Disposes the circle and its layout so EnableProgressCircle builds fresh ones next time.
        /// Does nothing if either is already gone.
        /// </summary>
        private void DisableProgressCircle()
        {
            NotiLogger.Info("Remove loading circle");
            if (loadingCircle == null || loadingCirclLayout == null)
                return;
            loadingCircle.Hide();
            Extensions.UnparentAndDispose(loadingCircle);
            loadingCircle = null;
            Extensions.UnparentAndDispose(loadingCirclLayout);
            loadingCirclLayout = null;
        }

        public void Update(string mainUri)
        {

        }
    }
}

/*
 * Plays the notification video through the Tizen TV multimedia Player, looping and muted in the
 * NUI window. Start runs Prepare and then Play. Prepare sets the video URI as source, with the
 * alternative video resource and audio deactivated, and awaits PrepareAsync; Play starts only if
 * the player reached Ready. Player errors and prepare failures are posted to ErrorOccured on the
 * UI synchronization context, and a cancellation ends Start quietly. Dispose stops playback and
 * releases the player.
 */
using System;
using Com.Quavilor.TV.NotificationApp.Interfaces;
using System.Threading.Tasks;
using Tizen.TV.Multimedia;
using System.Threading;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.Multimedia;
using Tizen.NUI;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Video
{
    public class MMVideoPlayer : IVideoPlayer
    {
        public event Action Started;
        public event Action Stopped;
        public event Action<string> ErrorOccured;
        public event Action Prepared;
        public event Action Playing;

        private Tizen.TV.Multimedia.Player mmPlayer;
        /// <summary>
        /// Holds the in-flight prepare; Prepare's finally clears it, so it is set only while
        /// Prepare is awaiting.
        /// </summary>
        private Task prepareTask = null;
        private Models.NotificationInfo.Video videoInfo;

        public MMVideoPlayer(Models.NotificationInfo.Video videoInfo)
        {
            this.videoInfo = videoInfo ?? throw new ArgumentNullException("videoInfo is null");

            mmPlayer = new Tizen.TV.Multimedia.Player()
            {
                Display = new Tizen.Multimedia.Display(Tizen.NUI.Window.Instance),
                IsLooping = true,
                Muted = true
            };
            // Player errors raised after construction are relayed through OnPlayerErrorOccurred.
            mmPlayer.ErrorOccurred += OnPlayerErrorOccurred;
        }

        public void Dispose()
        {
            // Stopping first lets Stopped be posted when the player was still playing or paused.
            Stop();
            videoInfo = null;
            if (mmPlayer != null)
            {
                mmPlayer.Dispose();
                mmPlayer.ErrorOccurred -= OnPlayerErrorOccurred;
                mmPlayer = null;
            }
        }


        public async Task Start(CancellationToken ct)
        {
            NotiLogger.Info("########### Start Prepare");
            try
            {
                if (mmPlayer == null)
                {
                    // This exception is not an OperationCanceledException, so it is not caught
                    // below and reaches the caller.
                    throw new Exception("mmplayer is null");
                }
                // A failed or cancelled prepare throws OperationCanceledException, so Play is
                // skipped and the catch only logs it.
                await Prepare(ct);
                await Play(ct);
            }
            catch (OperationCanceledException)
            {
                NotiLogger.Info("canceled");
            }
        }

        private async Task Prepare(CancellationToken ct)
        {
            if (mmPlayer == null || videoInfo == null)
            {
                NotiLogger.Error("Failed to prepare MMPlayer");
                return;
            }
            try
            {
                prepareTask = RunPrepareTask();
                await prepareTask;
                // A cancellation requested while preparing still stops before Play, even though
                // the player is prepared.
                ct.ThrowIfCancellationRequested();
            }
            finally
            {
                if (prepareTask != null)
                    prepareTask = null;
            }
        }

        private async Task RunPrepareTask()
        {
            Exception ex = null;
            string msg;
            try
            {
                mmPlayer.StreamControl.Video.UseAlternativeResource();
                mmPlayer.StreamControl.Audio.Deactivate();
                mmPlayer.SetSource(new MediaUriSource(videoInfo.Uri));
                NotiLogger.Debug("########### await PrepareAsync");
                await mmPlayer.PrepareAsync();
                // Prepared is raised on the continuation's thread, not posted to the UI context.
                Prepared?.Invoke();
            }
            catch (Exception e)
            {
                ex = e;
                msg = "Prepare Failed. ";
                NotiLogger.Error(msg + ex?.ToString());
                // Any prepare failure is reported through ErrorOccured and then turned into a
                // cancellation, so Start stops without playing.
                var reason = msg + ex.Message;
                AppMain.UISynchronizationContext.Post((d) => { ErrorOccured?.Invoke(reason); }, null);
                // The failure has already been reported above, so rethrowing it as a cancellation
                // makes Start end without playing and without a second error.
                throw new OperationCanceledException(msg, ex);
            }
        }

        private async Task Play(CancellationToken ct)
        {
            if (mmPlayer == null)
            {
                NotiLogger.Error("invalid state");
                return;
            }
            // When called from Start, Prepare has already cleared prepareTask, so this await only
            // matters if a prepare is still pending.
            await AWaitPrepare();
            ct.ThrowIfCancellationRequested();
            // A player that is not Ready, for example after a failed source, gets ErrorOccured
            // raised directly with the state name and is not started.
            if (mmPlayer.State != PlayerState.Ready)
            {
                ErrorOccured?.Invoke("Invalid state " + mmPlayer.State.ToString());
                return;
            }
            // Both Started and Playing are raised synchronously around mmPlayer.Start, unlike the
            // posted events elsewhere.
            Started?.Invoke();
            mmPlayer.Start();
            Playing?.Invoke();
        }

        private async Task AWaitPrepare()
        {
            // A cancelled prepare is swallowed and cleared here; other exceptions from it
            // propagate to Play.
            if (prepareTask != null)
            {
                try
                {
                    await prepareTask;
                }
                catch (OperationCanceledException)
                {
                    prepareTask = null;
                }
            }
        }

        public void Stop()
        {
            if (mmPlayer == null)
            {
                return;
            }
            // Only Playing or Paused players are stopped; in any other state nothing happens and
            // no Stopped event is posted.
            switch(mmPlayer.State)
            {
                case PlayerState.Playing:
                case PlayerState.Paused:
                    mmPlayer.Stop();
                    AppMain.UISynchronizationContext.Post((d) => { Stopped?.Invoke(); }, null);
                    break;
            }
        }

        public IVideoWindowControl GetVideoWindowControl()
        {
            return mmPlayer?.DisplaySettings.GetVideoWindowControl();
        }

        /// <summary>
        /// The reason string is built on the raising thread and the handler is invoked later on the
        /// UI thread.
        /// </summary>
        private void OnPlayerErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
        {
            var reason = e.Error.ToString();
            NotiLogger.Error("########### error " + reason);
            AppMain.UISynchronizationContext.Post((d) => { ErrorOccured?.Invoke(reason); }, null);
        }
    }

}

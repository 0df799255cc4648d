using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI;

namespace Tizen.TV.Service.VIV.Voice
{
    /// <summary>
    /// Reads text aloud through TtsWrapper after a 100 ms delay, only when TTS is enabled and the
    /// power state is NORMAL.
    /// </summary>
    internal class TtsPlayer
    {
        internal enum Mode
        {
            FirstPlay,
            CategoryChange,
            PreviewChange
        }

        private static PowerManager pm = new PowerManager();

        /// <summary>Gets a value indicating whether this power state is on.</summary>
        /// <value>true if this power state is on, false if not.</value>
        private static bool IsPowerStateOn
        {
            get
            {
                return pm.PowerState() == PowerManager.State.NORMAL;
            }
        }

        internal static Timer ttsPlayerTimer = null;

        // To fix only first time play tts content.
        // There was issue that first time play tts, sounds absent the tts.
        // So makes Timer of 100ms and play inside Hadler.
        internal static void Play(string tts)
        {
            if (TtsWrapper.GetInstance().FlagEnable() == false || IsPowerStateOn == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(tts) == true)
            {
                return;
            }

            FSLogger.Debug("Play tts: " + tts);

            // A new request cancels any pending one, so only the latest text is read when calls
            // come within 100 ms.
            if (ttsPlayerTimer != null)
            {
                ttsPlayerTimer.Stop();
                ttsPlayerTimer.Dispose();
                ttsPlayerTimer = null;
            }

            // The delay avoids the first playback coming out silent.
            ttsPlayerTimer = new Timer(100);

            ttsPlayerTimer.Tick += (source, args) =>
            {
                TtsWrapper.GetInstance().Play(tts, TtsWrapper.ContentPosition.Total);
                // Returning false makes the timer fire only once.
                return false;
            };

            ttsPlayerTimer.Start();
        }
    }
}

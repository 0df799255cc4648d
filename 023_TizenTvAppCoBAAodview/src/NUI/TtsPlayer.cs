/*
 * Builds a spoken summary of the focused tile and passes it to TtsWrapper after a 100 ms delay.
 * Play returns early unless the TTS config flag is on and the power state is On. It then builds a
 * comma-separated string whose parts depend on the mode. The static timer is shared across calls,
 * so a new call cancels any pending one and only the latest text is spoken.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    internal class TtsPlayer
    {
        internal enum Mode
        {
            FirstPlay,
            CategoryChange,
            PreviewChange,
        }

        /// <summary>
        /// Holds the pending one-shot timer for the latest request, or null when nothing is
        /// waiting.
        /// </summary>
        internal static Timer ttsPlayerTimer = null;
        static PowerManager pm = new PowerManager();
        static bool IsPowerStateOn => pm.PowerState() == PowerManager.State.On;

        internal static void Play(Tile tile, Mode mode, Tile groupTile)
        {
            if (!TtsWrapper.GetInstance().FlagEnable() || !IsPowerStateOn)
            {
                return;
            }
            string tts = "";

            switch (mode)
            {
                case Mode.FirstPlay:
                    tts = ResourceAod.Text(ResourceAod.TextType.Title) + ", ";
                    // Only totalGroupNum is used here. A value above one picks the MixItems format
                    // with the count filled in; one or less picks OneItem. Example: 3 groups gives
                    // the MixItems text for 3, followed by ", ".
                    Singleton.Resolve<ViewController>().GetGroupPosition(tile, out int currentGroupPos, out int totalGroupNum);
                    if (totalGroupNum > 1)
                    {
                        tts += string.Format(ResourceAod.Text(ResourceAod.TextType.MixItems), totalGroupNum) + ", ";
                    }
                    else
                    {
                        tts += ResourceAod.Text(ResourceAod.TextType.OneItem) + ", ";
                    }

                    if (!string.IsNullOrWhiteSpace(groupTile?.CurrentElement?.Title))
                    {
                        tts += groupTile?.CurrentElement?.Title + ", ";
                    }

                    if (!string.IsNullOrWhiteSpace(tile?.CurrentElement?.Title))
                    {
                        tts += tile?.CurrentElement?.Title + ", ";
                    }

                    if (!string.IsNullOrWhiteSpace(tile?.CurrentElement?.Subtitle))
                    {
                        // Blank parts are skipped, so without a subtitle the text ends with a
                        // trailing ", ".
                        tts += (tile?.CurrentElement?.Subtitle);
                    }

                    break;

                case Mode.CategoryChange:
                    // The group title is assigned here, not appended. If it and the tile's title
                    // and subtitle are all blank, the string stays empty.
                    if (!string.IsNullOrWhiteSpace(groupTile?.CurrentElement?.Title))
                    {
                        tts = groupTile?.CurrentElement?.Title + ", ";
                    }

                    if (!string.IsNullOrWhiteSpace(tile?.CurrentElement?.Title))
                    {
                        tts += tile?.CurrentElement?.Title + ", ";
                    }

                    if (!string.IsNullOrWhiteSpace(tile?.CurrentElement?.Subtitle))
                    {
                        tts += (tile?.CurrentElement?.Subtitle);
                    }

                    break;

                case Mode.PreviewChange:
                    if (!string.IsNullOrWhiteSpace(tile?.CurrentElement?.Title))
                    {
                        tts = tile?.CurrentElement?.Title + ", ";
                    }

                    if (!string.IsNullOrWhiteSpace(tile?.CurrentElement?.Subtitle))
                    {
                        tts += (tile?.CurrentElement?.Subtitle);
                    }

                    break;

                default:
                    break;
            }
            FSLogger.Debug("Play tts: " + tts);
            // Cancels a timer that has not fired yet, so rapid changes within 100 ms speak only
            // the last text.
            if (ttsPlayerTimer != null)
            {
                ttsPlayerTimer.Stop();
                ttsPlayerTimer.Dispose();
                ttsPlayerTimer = null;
            }
            ttsPlayerTimer = new Timer(100);
            ttsPlayerTimer.Tick += ((object source, Timer.TickEventArgs args) =>
            {
                TtsWrapper.GetInstance().Play(tts, TtsWrapper.ContentPosition.Total);
                // Returning false stops the timer after its first tick, making it one-shot.
                return false;
            });
            ttsPlayerTimer.Start();
        }
    }
}

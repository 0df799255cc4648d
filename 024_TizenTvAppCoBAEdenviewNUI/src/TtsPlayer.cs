/*
 * Builds a spoken description of the focused tile and hands it, 200 ms later, to a singleton
 * wrapper around the Tizen TTS client. TtsPlayer.Play gives up unless TTS is on, power is on and
 * the view is not in moving mode. It then joins the group title, tile title, description, content
 * details, subtitle, tooltip and dim or row text, and records where the group count and title go.
 * Each call discards the previous pending timer, so only the latest description is spoken.
 * TtsWrapper can join a front and a back part, creates its client on first use, and stops any
 * current speech before playing.
 */
using System;
using System.Threading.Tasks;

using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Framework;

using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class TtsPlayer
    {
        /// <summary>
        /// Selects which parts Play adds; Content is another name for ContentInfo.
        /// </summary>
        internal enum Mode
        {
            None = 0,
            Short = 1,
            FirstPlay = 2,
            PlayIndex = 3,
            SetupPreview = 4,
            PlayIndexWithContentInfo = 5,
            ContentInfo = 6,
            Content = ContentInfo,
        }

        /// <summary>
        /// Holds the one pending delayed speech; every Play stops and disposes it before starting a
        /// new one.
        /// </summary>
        internal static Timer ttsPlayerTimer = null;

        /// <summary>
        /// Spoken once by the next Play and then cleared, so it never carries over to a later tile.
        /// </summary>
        internal static string Description { get; set; } = null;
        /// <summary>
        /// Set by each Play, read when its timer fires, then cleared by that tick.
        /// </summary>
        internal static string Title { get; set; } = null;
        internal static string ID { get; set; } = null;
        /// <summary>
        /// Play takes a snapshot of this flag; if it differs when the timer fires, the group count
        /// is moved by one.
        /// </summary>
        internal static bool isAds = false;

        private static FSPowerManager pm = new FSPowerManager();

        private static bool IsPowerStateOn {
            get {
              return (FSPowerManager.State.On == pm.PowerState());
            }
        }

        /// <summary>
        /// Builds tts in order from the mode and tile. Parts that need late values (group count,
        /// title) are not added yet; only their offsets are kept, and the timer tick inserts them.
        /// The finished text goes to TtsWrapper.Play.
        /// </summary>
        internal static void Play(TileViewModel tile, Mode mode, int groupCount, TileViewModel groupTile, string buttonText = null)
        {
            // Is ttsOn
            if(!TtsWrapper.GetInstance().FlagEnable() || mode == Mode.None)
                return;

            // Is power state On(display and voice)
            if(!IsPowerStateOn)
                return;

            // Is moving mode
            if(Singleton.Resolve<ViewController>()?.IsMovingMode() == true) {
                return;
            }

            string tts = "";
            bool useGroupCount = false;
            // Compared with isAds in the tick; see the count adjustment there.
            bool preIsAds = isAds;
            bool existTitle = false;
            // Where the count text and the title go into tts when the timer fires; the rest of tts is
            // free text and is never used as a format.
            int followAt = 0;
            int titleAt = 0;

            // Cleared first so ID holds nothing from an earlier tile while this call runs.
            ID = "";

            // Only the first play speaks the app title, with the wall mode before it when that
            // flag is set.
            if(mode == Mode.FirstPlay) {
                if(GUIDef.THE_WALL_FLAG && GUIDef.WALL_MODE != null){
                    tts += GUIDef.WALL_MODE + ", ";
                }
                tts += GUIDef.APP_TITLE + ", ";
            }

            // SetupPreview speaks the group title but gets no count slot, so useGroupCount stays
            // false for it.
            if(mode == Mode.FirstPlay || mode == Mode.PlayIndex || mode == Mode.SetupPreview || mode == Mode.PlayIndexWithContentInfo) {
                if(groupTile != null) {
                    if(!string.IsNullOrWhiteSpace(groupTile?.CurrentElement?.Title))
                        tts += groupTile?.CurrentElement?.Title + " ";
                }

                if(mode != Mode.SetupPreview) {
                    // Example: group title "Movies" makes tts "Movies " (length 7), so followAt is
                    // 7; the extra space keeps later text apart from the count inserted there.
                    followAt = tts.Length;
                    tts += " ";
                    useGroupCount = true;
                }
            }

            ID = tile?.Tile?.ID;
            Title = tile?.CurrentElement?.Title;

            // Only video content previews in the content modes speak the program line from the UI
            // extension, falling back to the title.
            if((mode == Mode.ContentInfo || mode == Mode.PlayIndexWithContentInfo) && tile.Type == VModelType.VideoContentPreview) {
                ContentImageView.ContentPreviewUiExtension contentExt = tile?.CurrentElement?.UiExtension?.ToObject<ContentImageView.ContentPreviewUiExtension>();
                if(!string.IsNullOrEmpty(contentExt?.displayText))
                    tts += " " + string.Format(ResourceTts.Text(ResourceTts.TextType.Program), (contentExt.displayText));
                else if(!string.IsNullOrEmpty(Title))
                    tts += " " + string.Format(ResourceTts.Text(ResourceTts.TextType.Program), Title);
                // The program line already contains the title, so no title is added in this
                // branch.
                existTitle = false;
            }
            else {
                // titleAt is always taken after followAt and its space, so titleAt is greater than
                // followAt whenever both are used.
                if(!string.IsNullOrEmpty(Title)) {
                    // The title is put in only when the timer fires, so the title used is whatever
                    // Title holds then.
                    titleAt = tts.Length;
                    existTitle = true;
                }
            }

            // Appended after the title slot and before the details.
            if(!string.IsNullOrEmpty(Description)) {
               tts += " " + Description.ToString();
               Description = null;
            }

            if(mode == Mode.ContentInfo || mode == Mode.PlayIndexWithContentInfo) {
                // Non-preview content speaks season, episode and rating, then the channel name
                // when on air, otherwise the price.
                if(tile.Type != VModelType.VideoContentPreview) {
                    ContentImageView.ContentDetail contentDetail = tile?.CurrentElement?.ContentDetail?.ToObject<ContentImageView.ContentDetail>();

                    if(!string.IsNullOrEmpty(contentDetail?.season))
                        tts += " " + string.Format(ResourceTts.Text(ResourceTts.TextType.Season), contentDetail.season);
                    if(!string.IsNullOrEmpty(contentDetail?.episode))
                        tts += " " + string.Format(ResourceTts.Text(ResourceTts.TextType.Episode), contentDetail.episode);
                    if(!string.IsNullOrEmpty(contentDetail?.parental_rating))
                        tts += " " + contentDetail.parental_rating;
                    if(contentDetail?.on_air == true) {
                        if(!string.IsNullOrEmpty(contentDetail?.ch_name))
                            tts += " " + ResourceTts.Text(ResourceTts.TextType.Ch) + " " + contentDetail.ch_name;
                    }
                    else{
                        if(!string.IsNullOrEmpty(contentDetail?.price))
                            tts += " " + contentDetail.price;
                    }
                }
            }
            else {
                // Outside the content modes the subtitle is spoken instead of the content details.
                if(!string.IsNullOrEmpty(tile?.CurrentElement?.Subtitle))
                    tts += " " + tile?.CurrentElement?.Subtitle;
            }

            if(!string.IsNullOrEmpty(tile?.CurrentElement?.TooltipMsg))
                tts += " " + tile?.CurrentElement?.TooltipMsg;

            if(tile?.CurrentElement?.UiExtension != null) {
                FluxSystemView.Extension ext = tile.CurrentElement.UiExtension.ToObject<FluxSystemView.Extension>();
                int sec = 0;

               if(sec > 0)
                    tts += " " + sec.ToString();
            }

            // Reads the dim flag from the tile's UI extension; a dim tile speaks the dim text in
            // place of any row position.
            bool dim = false;
            if(tile?.CurrentElement?.UiExtension != null) {
                AcceleratorTileWrapper.AcceleratorTileWrapperExtension ext = tile.CurrentElement.UiExtension.ToObject<AcceleratorTileWrapper.AcceleratorTileWrapperExtension>();
                dim = ext?.dim == true;
            }

            if(dim) {
                tts += ResourceTts.Text(ResourceTts.TextType.Dim);
            }
            else if(tile?.CurrentElement?.IndexInAllElements != null) {
                // Item1 is a zero-based index and Item2 the total. Example: Item1 2 and Item2 5
                // format RowCount with "3" and "5"; nothing is added when the total is 1 or less.
                int max = tile.CurrentElement.IndexInAllElements.Item2;
                if(max > 1) {
                    tts += " " + ResourceTts.Text(ResourceTts.TextType.Row);
                    tts += " " + string.Format(ResourceTts.Text(ResourceTts.TextType.RowCount), (tile.CurrentElement.IndexInAllElements.Item1 + 1).ToString(), max.ToString());
                }
            }

            // Only the setup preview names the focused button.
            if(mode == Mode.SetupPreview) {
                if(buttonText != null) {
                    tts += ", " + buttonText + " button";
                }
            }

            // add wait timer for avoid both FullListRow and FullListGrid's focus timer
            if(ttsPlayerTimer != null) {
                ttsPlayerTimer.Stop();
                ttsPlayerTimer.Dispose();
                ttsPlayerTimer = null;
            }
            // One tick after 200 ms; a newer Play within that time replaces this timer, so its
            // text is never spoken.
            ttsPlayerTimer = new Timer(200);
            // The lambda captures tts, groupCount, offsets and flags from this call, so a later
            // Play cannot change them; Title and isAds are static and are read as they stand at
            // the tick.
            ttsPlayerTimer.Tick += (object source, Timer.TickEventArgs args) => {
                if(useGroupCount) {
                    // Example: groupCount 4, isAds false at Play and true at the tick gives 5; the
                    // reverse change gives 3.
                    if(preIsAds != isAds) {
                        if(isAds)
                            groupCount++;
                        else
                            groupCount--;
                    }
                    // The title goes in first at the later offset titleAt, so followAt still
                    // points at the right place for the count inserted next.
                    if(existTitle && !string.IsNullOrEmpty(Title))
                        tts = tts.Insert(titleAt, " " + Title);
                    // A missing FollowContent text formats to an empty string, so no count is
                    // spoken.
                    tts = tts.Insert(followAt, string.Format(ResourceTts.Text(ResourceTts.TextType.FollowContent) ?? "", groupCount.ToString()));
                }
                else if(existTitle && !string.IsNullOrEmpty(Title)) {
                    tts = tts.Insert(titleAt, " " + Title);
                }

                Title = null;

                FSLogger.Debug("ttsPlayer.cs time is up, start to play content! tts: "+ tts + string.Format(", whether need toast popup = {0}", MessageBoxView.Instance.IsWaitToastPopup));

                // While a toast popup is awaited the text is sent as the back part, to be joined
                // with the popup's front part; otherwise it plays whole.
                TtsWrapper.GetInstance().Play(tts, MessageBoxView.Instance.IsWaitToastPopup ? TtsWrapper.ContentPosition.Back : TtsWrapper.ContentPosition.Total);
                // Returning false ends the timer after this single tick.
                return false;
            };
            ttsPlayerTimer.Start();
        }
    }

    public class TtsWrapper
    {
        /// <summary>
        /// Standalone is another name for Total.
        /// </summary>
        public enum ContentPosition { Front, Back, Total, Standalone = Total }

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        private Tizen.Uix.Tts.TtsClient client = null;
        /// <summary>
        /// Created once with the class; GetInstance always returns this same object.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();
        /// <summary>
        /// Gives a back part 500 ms to receive its front part before it is spoken alone.
        /// </summary>
        private Timer waitFrontContentTimer = null;
        private string frontContent = null;
        private string backContent = null;

        private TtsWrapper()
        {
            waitFrontContentTimer = new Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        /// <summary>
        /// Unprepares the client only when it left the Created and Unavailable states, then
        /// disposes it.
        /// </summary>
        ~TtsWrapper()
        {
            if(client != null)
            {
                if(client.CurrentState != Tizen.Uix.Tts.State.Created && client.CurrentState != Tizen.Uix.Tts.State.Unavailable)
                {
                    FSLogger.Debug("client.CurrentState: "+ client.CurrentState.ToString());
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Returns the TtsOn config value read into enable.
        /// </summary>
        public bool FlagEnable()
        {
            bool enable;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TtsOn, out enable);
            return enable;
        }
        /// <summary>
        /// Joins parts as "front, back". A front with no pending back is only stored and waits,
        /// with no timer. A back with no front starts the 500 ms timer. A back arriving while
        /// another back is pending is spoken alone. Every path that reaches speech clears both
        /// parts.
        /// </summary>
        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            if(Singleton.Resolve<ViewController>()?.TtsEnabled != true) {
                FSLogger.Debug("daldatra isn't focused, no need play tts");
            }
            else if(!FlagEnable())
            {
                FSLogger.Debug("ttsOn is false do nothing");
            }
            else
            {
                // Empty or null text becomes one space.
                if(contents == null || contents == "")
                {
                    contents = " ";
                }

                if(position == ContentPosition.Front)
                {
                    if(backContent == null)
                    {
                        FSLogger.Debug("Wait back content, current content is " + contents);
                        frontContent = contents;
                        return;
                    }
                    else
                    {
                        contents = contents + ", " + backContent;
                    }
                }
                else if(position == ContentPosition.Back)
                {
                    if(backContent == null)
                    {
                        if(frontContent == null)
                        {
                            FSLogger.Debug("Wait front content, current content is " + contents);
                            backContent = contents;
                            waitFrontContentTimer.Start();
                            return;
                        }
                        else
                        {
                            contents = frontContent + ", " + contents;
                        }
                    }
                }
                else
                {
                    FSLogger.Debug("Current call plays total content = " + contents);
                }

                // Reset before speaking so a later call starts with no pending parts and no toast
                // wait.
                frontContent = null;
                backContent = null;
                MessageBoxView.Instance.IsWaitToastPopup = false;
                waitFrontContentTimer.Stop();

                // The client is created lazily on the first spoken line. First this waits up to
                // 10000 ms for the user bus event. A return of 258 is logged and ends this call.
                if(client == null)
                {
                    using(new CheckTime("CT:Wait dbus_launch_user ready"))
                    {
                        const UInt32 NOTIFY_TIMEOUT  = 10000;  // Wait until timeout
                        int _ret = Tizen.TV.System.Framework.Lwipc.Lwipc.WaitEvent("/tmp/dbus_launch_user", NOTIFY_TIMEOUT);
                        if (_ret == 258)
                        {
                            FSLogger.Error("/tmp/dbus_launch_user is not ready");
                            return;
                        }
                    }

                    // If construction throws, client stays null, and Run then polls for up to 10 s
                    // and logs that nothing played.
                    try {
                        client = new Tizen.Uix.Tts.TtsClient();
                        client.CurrentMode = Tizen.Uix.Tts.Mode.ScreenReader;
                        client.Prepare();
                    }
                    catch (global::System.InvalidOperationException e) {
                        if(e.Message == "AudioPolicyBlocked") {
                            // AudioPolicyBlocked error
                            // AudioManager blocks playing audio , when vconf setting value(key: memory/sysman/mmc ) is [ full || warning normal critical ]
                            FSLogger.Error("AudioPolicyBlocked do nothing");
                        }
                        else {
                            FSLogger.Exception(e);
                        }
                    }
                    catch (global::System.Exception e) {
                        FSLogger.Exception(e);
                    }
                }

                // Runs the speech steps with the client as it now stands.
                await Run(contents);
            }
        }
        /// <summary>
        /// Drives the client to Ready: Created is prepared, Playing or Paused is stopped so the new
        /// text replaces the old. It then adds the text and plays only if Ready; otherwise it logs
        /// the state.
        /// </summary>
        private async Task Run(string contents)
        {
            FSLogger.Debug("Contents : "+contents);
            try
            {
                FSLogger.Debug("currentState: " + client?.CurrentState);

                global::System.Nullable<Tizen.Uix.Tts.State> currentState = client?.CurrentState;
                if(currentState != null) {
                    Tizen.Uix.Tts.State state = (Tizen.Uix.Tts.State)currentState;
                    switch(state)
                    {
                        case Tizen.Uix.Tts.State.Created:
                            client.Prepare();
                            break;
                        case Tizen.Uix.Tts.State.Playing:
                        case Tizen.Uix.Tts.State.Paused:
                            client.Stop();
                            break;
                    }
                }

                if(client?.CurrentState != Tizen.Uix.Tts.State.Ready) {
                    // Waits up to 10 one-second polls for Ready.
                    await WaitFlag(10);
                }

                if(client?.CurrentState == Tizen.Uix.Tts.State.Ready) {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else {
                    FSLogger.Debug("tts is not played current state: " + client?.CurrentState);
                }
            }
            catch (global::System.InvalidOperationException e)
            {
                // AudioPolicyBlocked error
                // AudioManager blocks playing audio , when vconf setting value(key: memory/sysman/mmc ) is [ full || warning normal critical ]
                if(e.Message == "AudioPolicyBlocked") {
                    FSLogger.Error("AudioPolicyBlocked do nothing");
                }
                else {
                    FSLogger.Exception(e);
                }
            }
            catch (global::System.Exception e) {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Sleeps 1000 ms before each check, so it waits at least one second even if the client is
        /// already Ready. It ends on Ready or after times polls, for example 10 polls or about 10
        /// s.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int count = 0;
            while(true)
            {
                FSLogger.Debug("Wait currentState: " + client?.CurrentState.ToString() + " /count: "+count);
                await Task.Delay(1000);
                count++;

                // True only when the client exists and is Ready; a null client keeps the loop
                // going until the count runs out.
                if(!(client?.CurrentState != Tizen.Uix.Tts.State.Ready))
                {
                    break;
                }
                else if(count == times)
                {
                    FSLogger.Debug("count : " + times + "   expired");
                    break;
                }
            }
        }

        /// <summary>
        /// Fires when no front part came within 500 ms; it speaks the stored back part as whole
        /// text, which also clears it, and returns false so the timer stops.
        /// </summary>
        private bool WaitFrontContentTimerTick(object o, global::System.EventArgs args) {
            Play(backContent);
            return false;
        }
    }
}

/*
 * Shows one saved recent search as a selectable component whose single RecentElement renders its
 * preview. Run looks up the entry by instance ID. When the entry is marked adult, the component
 * listens to parental-control settings and calls UpdateAll on each change, and OnExit removes
 * those listeners. RecentElement builds the preview JSON and decides whether the preview is
 * flagged as adult, combining the entry's rating with program-lock vconf values or FSConfigAdapter
 * locks depending on region. Selecting the component relaunches the search unless a Valsalin popup
 * is shown, and the element's context menu offers Clear All and Remove.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class CompSearchRecent : Component, IConfigIntListener, IConfigBoolListener
    {
        public static readonly string CLASS_ID = "s/search.layer.recent";

        /// <summary>
        /// Starts as an empty SearchData so the accelerator getters have an object before Run. Run
        /// replaces it with the stored entry, which is null if the ID is not found, hence the
        /// null-conditional reads below.
        /// </summary>
        private SearchData searchData = new SearchData();
        /// <summary>
        /// Set once in Run and never cleared, so OnExit unregisters exactly the listeners Run
        /// registered.
        /// </summary>
        private bool adultFlag = false;

        public CompSearchRecent(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] {
                new RecentElement(this, instanceId)
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSearchRecent(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            searchData = SearchManager.GetInstance().SearchDataById(InstanceID);
            // The match ignores case, so "TRUE" or "True" set the flag; a null entry, a null flag
            // or any other text leaves it false.
            if (searchData?.adultFlag?.ToLowerInvariant() == "true") {
                adultFlag = true;
            }
            FSLogger.Debug(string.Format("adultFlag: {0}", adultFlag));

            // Registration must follow the adultFlag assignment, because it depends on that flag.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();

            UnregisterUpdateHandler();
        }

        private void RegisterUpdateHandler()
        {
            // Only adult entries react to these settings; RatingLockDvb and BlockChannelLockStatus
            // are two of the values GetAdultFlag reads in its numeric-rating branch.
            if (adultFlag) {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.RatingLockDvb, this);
                FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.BlockChannelLockStatus, this);
                FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.BlockProgramStatus, this);
            }
        }

        private void UnregisterUpdateHandler()
        {
            if (adultFlag) {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.RatingLockDvb, this);
                FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.BlockChannelLockStatus, this);
                FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.BlockProgramStatus, this);
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("OnChange key : {0} /changedValue: {1}", key, changedValue));
            // Any change to the watched int setting triggers UpdateAll, whatever its new value.
            UpdateAll();
        }

        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.Debug(string.Format("OnChange key : {0} /changedValue: {1}", key, changedValue));
            // Bool settings are handled the same way; the key and value are only logged.
            UpdateAll();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // When Valsalin.ShowPopup() returns true the selection stops here: no KPI select event
            // is sent and no search is launched.
            if (Valsalin.ShowPopup())
            {
#pragma warning disable CS0642 // Possible mistaken empty statement
                ; // Block to prevent Search start on Valsalin
#pragma warning restore CS0642 // Possible mistaken empty statement
            }
            else 
            {
                KPIManager.SendSelect(this);

                // The launcher is built from the entry cached in Run; a false result from Launch
                // is only logged and is not retried.
                SearchLauncher searchLauncher = new SearchLauncher(searchData);
                if (searchLauncher?.Launch() == false) {
                    //fail to launch
                    FSLogger.Debug("Launch Failed!!!");
                }
            }
        }

        public override string ContentInfo()
        {
            return "com.quavilor.tv.searchall";
        }

        public override string ContentType()
        {
            return "search";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Recent Searches";
        }

        public override string AcceleratorInfo()
        {
            // Uses the entry's name and falls back to the title when the name is null or empty.
            // The result can still be null, for example when Run found no entry.
            string value = searchData?.name;
            if (value == null || value == "") {
                value = searchData?.title;
            }
            return value;
        }

        public override string AcceleratorType()
        {
            // Null when Run found no entry.
            return searchData?.type;
        }
    }

    internal sealed class RecentElement : Element
    {
        /// <summary>
        /// Added to the configured RatingLockDvb value to get the lowest numeric rating that is
        /// flagged.
        /// </summary>
        private static readonly int VCONF_MAGIC_NUM = 3;
        /// <summary>
        /// RatingLockDvb value for which no numeric rating is flagged.
        /// </summary>
        private static readonly int NO_LOCK = 255;

        private string instanceId;
        private FSDownloadManager downLoadManager = new FSDownloadManager();

        public RecentElement(Component parent, string id) : base(parent, null)
        {
            instanceId = id;
            Menu = new List<MenuItem>();
            // Menu order is Clear All then Remove; both receive the parent component for their KPI
            // events.
            Menu.Add(new ClearAllMenuItem(parent));
            Menu.Add(new RemoveMenuItem(instanceId, parent));

            // Hide all context menu items on TheWall devices
            if (FSSystemProperty.IsTheWall)
            {
                foreach (MenuItem item in Menu)
                {
                    item.Visible = false;
                }
            }
        }

        public override void Update()
        {
            // UIJson becomes null when no entry is found for this ID.
            UIJson = UIData(instanceId);
        }

        private string UIData(string instanceId)
        {
            FSLogger.Debug("Search Instance ID: " + instanceId);
            // The entry is looked up again on each Update rather than cached, so the preview
            // reflects what is currently stored under this ID.
            SearchData searchData = SearchManager.GetInstance().SearchDataById(instanceId);
            if (searchData == null)
            {
                FSLogger.Debug("data is NULL");
                return null;
            }

            ResourceSearch.PreviewData data = new ResourceSearch.PreviewData();
            data.type = searchData.type;
            data.title = searchData.title;
            data.name = searchData.name;
            // The preview carries the flag computed by GetAdultFlag, not the entry's raw adultFlag
            // string.
            data.adultFlag = GetAdultFlag(searchData);
            data.poster = searchData.poster;

            FSLogger.Debug($"type: {data.type}");
            FSLogger.Debug($"title: {data.title}");
            FSLogger.Debug($"name: {data.name}");
            FSLogger.Debug($"adultFlag: {data.adultFlag}");
            FSLogger.Debug($"contentRating: {searchData.contentRating}");
            FSLogger.Debug($"poster: {searchData.poster}");

            return ResourceSearch.Data(ResourceSearch.UIType.RecentPreview, data);
        }

        private bool GetAdultFlag(SearchData data)
        {
            // ATSC systems outside Korea (US and Canada, per the note below) use the vconf program
            // lock and the original rating text. Every other system compares the numeric
            // contentRating.
            if (TVSystemInfo.IsATSC && ! TVSystemInfo.IsKOR) {
                Tizen.TV.System.Vconf.GetBool(ProgramLockKey.PROGRAMLOCK, out bool programLock);
                FSLogger.Debug($"programLock: {programLock}");
                // A null original rating is never flagged, but an empty one is flagged while the
                // program lock is on.
                if (data.orgContentRating == null) {
                    return false;
                } else {
                    if (programLock) {
                        if (string.IsNullOrEmpty(data.orgContentRating)) {
                            return true; //Filter NR content when adult filter is 'on' in US & CAN market
                        }

                        List<string> restrictedRatingsList = GetCurrentUSRestrictedRatingsList();
                        // The rating is normalized before lookup. For example, "tv-14" becomes
                        // "TV14" and matches a list entry when the TV-14 lock is set.
                        if (restrictedRatingsList.Contains(RemoveSpecialCharacters(data.orgContentRating).ToUpper())) {
                            return true;
                        }
                    }
                    return false;
                }
            } else {
                if (string.IsNullOrEmpty(data.contentRating)) {
                    return false;
                }
                // Parsed with the invariant culture; a negative value is never flagged.
                var intRating = int.Parse(data.contentRating, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                if (intRating < 0) {
                    return false;
                }
                if (TVSystemInfo.IsKOR) {
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.BlockChannelLockStatus, out bool isChannelBlockStatus);
                    FSLogger.Debug($"channelLock: {isChannelBlockStatus}");
                    // In Korea, any non-negative rating is flagged while channel lock status is
                    // on, whatever the rating value.
                    if (isChannelBlockStatus) {
                        return true;
                    }
                } else {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RatingLockDvb, out int ratingLockDvb);
                    FSLogger.Debug($"ratingLockDvb: {ratingLockDvb}");
                    int intParentalRating = ratingLockDvb + VCONF_MAGIC_NUM;
                    // Example: a ratingLockDvb of 12 gives a threshold of 15, so ratings 15 and 16
                    // are flagged and 14 is not. A value of 255 turns the check off.
                    if (ratingLockDvb != NO_LOCK && intRating >= intParentalRating) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the list of normalized rating strings that are currently locked, reading vconf on
        /// every call.
        /// </summary>
        public List<string> GetCurrentUSRestrictedRatingsList()
        {
            List<string> restrictedRatingsList = new List<string>();

            string[][] mapping = new string[][]
            {
                new string[] { ProgramLockKey.TV_Y, "TVY" },
                new string[] { ProgramLockKey.TV_Y7, "TVY7" },
                new string[] { ProgramLockKey.TV_G, "TVG" },
                new string[] { ProgramLockKey.TV_PG, "TVPG" },
                new string[] { ProgramLockKey.TV_14, "TV14" },
                new string[] { ProgramLockKey.TV_MA, "TVMA" }
            };

            foreach (var map in mapping)
            {
                string vconfKey = map[0];
                string classification = map[1];

                // Each TV rating is added on its own when its vconf value is positive.
                Vconf.GetInt(vconfKey, out int vconfValue);
                if (vconfValue > 0)
                {
                    restrictedRatingsList.Add(classification);
                }
            }

            Vconf.GetInt(ProgramLockKey.MOVIE_RATING, out int movieRating);
            // Movie locks add every rating from X down to the chosen level; for example, value 3
            // adds X, NC17, R and PG13. Value 0 and any value outside 1 to 6 add nothing.
            switch (movieRating) {
                case 0: // No Lock
                    break;
                case 6: // X
                    restrictedRatingsList.Add("X");
                    break;
                case 5: // NC17
                    restrictedRatingsList.Add("X");
                    restrictedRatingsList.Add("NC17");
                    break;
                case 4: // R
                    restrictedRatingsList.Add("X");
                    restrictedRatingsList.Add("NC17");
                    restrictedRatingsList.Add("R");
                    break;
                case 3: // PG13
                    restrictedRatingsList.Add("X");
                    restrictedRatingsList.Add("NC17");
                    restrictedRatingsList.Add("R");
                    restrictedRatingsList.Add("PG13");
                    break;
                case 2: // PG
                    restrictedRatingsList.Add("X");
                    restrictedRatingsList.Add("NC17");
                    restrictedRatingsList.Add("R");
                    restrictedRatingsList.Add("PG13");
                    restrictedRatingsList.Add("PG");
                    break;
                case 1: // G
                    restrictedRatingsList.Add("X");
                    restrictedRatingsList.Add("NC17");
                    restrictedRatingsList.Add("R");
                    restrictedRatingsList.Add("PG13");
                    restrictedRatingsList.Add("PG");
                    restrictedRatingsList.Add("G");
                    break;
            }

            Vconf.GetInt(ProgramLockKey.MOVIE_RATING_NR, out int movieRatingNR);
            // NR is added when its own lock is positive, separately from the movie level.
            if (movieRatingNR > 0)
            {
                restrictedRatingsList.Add("NR");
            }
            return restrictedRatingsList;
        }

        public static string RemoveSpecialCharacters(string str)
        {
            // Removes every run of characters other than ASCII letters and digits without changing
            // case; for example, "TV-Y7" becomes "TVY7". The caller upper-cases the result.
            return global::System.Text.RegularExpressions.Regex.Replace(str, "[^a-zA-Z0-9]+", "", global::System.Text.RegularExpressions.RegexOptions.Compiled);
        }
    }
}

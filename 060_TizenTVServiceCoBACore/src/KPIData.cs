/*
 * Collects the details of one user-interface event in public fields and turns them into an event
 * name, a category code and a description string. A caller fills the fields for the event, sets
 * which event it is, and calls GetEventInformation, which picks one builder method for that event.
 * Each builder joins key=value pairs through Combine. Most builders then add the sign-in and
 * remote-type pairs from DefaultDescription. Each builder ends by cutting off the final semicolon
 * and wrapping the text in braces, so the fields must be set before the call.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    class KPIData
    {
        /// <summary>
        /// Each member that has a case in GetEventInformation gets an event name spelled like the
        /// member and the category code written beside it. SELECT_SAVE, GAME_POPUP, GAME_EXE,
        /// GAME_CLICK and NONE have no case, so they fall to the default branch and report "NONE"
        /// with an empty description.
        /// </summary>
        public enum TcNameType
        {
            SMARTHUB_LAUNCHER,              // PG001
            SMARTHUB_ACCEL,                 // PG002
            VW_SMARTHUB_ACCEL,              // PG002_VW

            LIVETV_ACCEL,                   // PG003

            SELECT_LAUNCHER,                // EV001
            SELECT_ACCEL,                   // EV002
            VW_SELECT_ACCEL,                // EV002_VW
            SELECT_MOVE,                    // EV003
            DEL_LAUNCHER,                   // EV004
            SELECT_ADDTOHOME,               // EV005
            VW_SELECT_ADDTOHOME,            // EV005_VW
            DEL_ACCEL,                      // EV006
            VW_DEL_ACCEL,                   // EV006_VW
            EDIT_ACCEL,                     // EV007
            VW_EDIT_ACCEL,                  // EV007_VW
            SELECT_MAXPOP,                  // EV008
            CLEARALL_ACCEL,                 // EV009
            VW_CLEARALL_ACCEL,              // EV009_VW
            SELECT_SAVE,                    // EV010
            SELECT_VIEWINFO,                // EV011
            SELECT_MORESETTING,             // EV012
            GAME_POPUP,                     // none
            GAME_EXE,                       // none
            GAME_CLICK,                     // none

            SHOW_CONTENT_BROWSER,           // PG004
            HIDE_CONTENT_BROWSER,           // PG005
            FIRST_ENTER_CONTENT_BROWSER,    // PG006
            CONTENT_BROWSER_LANDING,        // PG502
            VW_CONTENT_BROWSER_LANDING,     // PG502_VW

            DISABLE_TVPLUS, // EV013
            NONE,// DoNothing
        }

        /// <summary>
        /// Starts as NONE, which GetEventInformation reports as name and category "NONE" with an
        /// empty description.
        /// </summary>
        public TcNameType TcName = TcNameType.NONE;
        /// <summary>
        /// Written under the key "inref" by most launcher, accelerator and Smart Hub builders; null
        /// or empty comes out as "inref= ;".
        /// </summary>
        public string InReference = null;
        public int TileCount = 0;
        public int AcceleratorTileCount = 0;
        /// <summary>
        /// Written under "oposidx" by SelectMove only, next to the new position in "posidx".
        /// </summary>
        public int OrigianlPositionIndex = 0; // EV003
        /// <summary>
        /// Written as "posidx" by the launcher builders. GetEventInformation also passes it as the
        /// index for DISABLE_TVPLUS.
        /// </summary>
        public int PositionIndex = 0;
        public int AcceleratorPositionIndex = 0;
        public string AcceleratorType = null;
        /// <summary>
        /// Written as "acinfo" only by the viewing variants of the accelerator builders, after all
        /// their other event-specific keys.
        /// </summary>
        public string AcceleratorInfo = null;
        public string AcceleratorSectionInfo = null;
        public string ContentType = null;
        public string ContentInfo = null;
        public RemoteType CurrentRemoteType = RemoteType.None;
        /// <summary>
        /// Written as "count" by SelectViewInfo.
        /// </summary>
        public int Count = 0; // EV011
        /// <summary>
        /// Written as "popcnt" by SelectMaxPop.
        /// </summary>
        public int PopupCount = 0; // EV008
        public string HideReason = null;
        /// <summary>
        /// Written as "du" in the Smart Hub, Live TV and hide builders, as "time" in
        /// FirstEnterContentBrowser and as "duration_time" in ContentBrowserLanding.
        /// </summary>
        public int Duration = 0; // common details of Response Time
        /// <summary>
        /// Only the value 1 is written as "opt=y"; 0 or any other number is written as "n".
        /// </summary>
        public int AutoStart = 0;
        /// <summary>
        /// Same rule as AutoStart under the key "appbooting": 1 gives "y", anything else gives "n".
        /// </summary>
        public int AppBooting = 0;
        public string ContentTypeList = null; // PG001
        public string ContentInfoList = null; // PG001
        public int SectionCount = 0; // PG002, PG003
        /// <summary>
        /// Written as "actypelist" by SmartHubAccelerator in both variants.
        /// </summary>
        public string PreviewTypeList = null; // PG002
        /// <summary>
        /// Written as "acinfolist" only when SmartHubAccelerator runs its viewing variant.
        /// </summary>
        public string PreviewInfoList = null; // PG002
        /// <summary>
        /// Written as "qsetlist_pre" by SmartHubAccelerator; QuickSettingAfter goes next to it as
        /// "qsetlist_set".
        /// </summary>
        public string QuickSettingBefore = null; // PG002
        public string QuickSettingAfter = null; // PG002
        /// <summary>
        /// Written as "aos" by LiveTvAccelerator.
        /// </summary>
        public int AccelOnScreen = 0; // PG003
        /// <summary>
        /// LiveTvAccelerator writes this as "artilecnt", not under a name like its own.
        /// </summary>
        public int RecommendCount = 0; // PG003
        public string RecommendList = null;
        /// <summary>
        /// Written as "alidx" by LiveTvAccelerator.
        /// </summary>
        public string RecommendSelected = null; // PG003
        /* Content Browser */
        public string ShowCBReason = null; // PG004
        /// <summary>
        /// Written as "reason" by HideContentBrowser; ShowCBReason uses the same key in
        /// ShowContentBrowser.
        /// </summary>
        public string HideCBReason = null; // PG005
        /// <summary>
        /// StartTime, EndTime, TargetGroup and UgAppVersion are read only by ContentBrowserLanding.
        /// They are written as "start_time", "end_time", "target_group" and "ug_app_version".
        /// </summary>
        public string StartTime = null; // TVP-UG Events
        public string EndTime = null;
        public string TargetGroup = null; // TVP-UG Landing
        public string UgAppVersion = null;
        /* More settings */
        public string SelectedQs = null; // EV012
        /// <summary>
        /// SelectedQs and SelectedFn are written as "selectedqs" and "selectedfn".
        /// SelectMoreSetting adds no default pairs after them.
        /// </summary>
        public string SelectedFn = null; // EV012

        /// <summary>
        /// Reads only the tcName argument, not the TcName field, so the caller must pass the event
        /// it wants. Every branch sets eventName and category. The builder it calls fills desc
        /// through its own out parameter, so desc always comes back set.
        /// </summary>
        public void GetEventInformation(TcNameType tcName, out string eventName, out string category, out string desc)
        {
            // Gives desc a value before the switch. The builder calls then overwrite it, and the
            // default branch sets it to empty again.
            desc = "";

            switch (tcName)
            {
                case TcNameType.SELECT_LAUNCHER:
                    eventName = "SELECT_LAUNCHER";
                    category = "EV001";
                    SelectLauncher(out desc);
                    break;
                case TcNameType.SELECT_ACCEL:
                    eventName = "SELECT_ACCEL";
                    category = "EV002";
                    // The false argument selects the plain variant. The VW_ case below passes
                    // true, which adds the "acinfo" pair.
                    SelectAccelerator(out desc, false);
                    break;
                case TcNameType.VW_SELECT_ACCEL:
                    eventName = "VW_SELECT_ACCEL";
                    category = "EV002_VW";
                    SelectAccelerator(out desc, true);
                    break;
                case TcNameType.SELECT_MOVE:
                    eventName = "SELECT_MOVE";
                    category = "EV003";
                    SelectMove(out desc);
                    break;
                case TcNameType.DEL_LAUNCHER:
                    eventName = "DEL_LAUNCHER";
                    category = "EV004";
                    DeleteLauncher(out desc);
                    break;
                case TcNameType.SELECT_ADDTOHOME:
                    eventName = "SELECT_ADDTOHOME";
                    category = "EV005";
                    SelectAddToHome(out desc, false);
                    break;
                case TcNameType.VW_SELECT_ADDTOHOME:
                    eventName = "VW_SELECT_ADDTOHOME";
                    category = "EV005_VW";
                    SelectAddToHome(out desc, true);
                    break;
                case TcNameType.DEL_ACCEL:
                    eventName = "DEL_ACCEL";
                    category = "EV006";
                    DeleteAccelerator(out desc, false);
                    break;
                case TcNameType.VW_DEL_ACCEL:
                    eventName = "VW_DEL_ACCEL";
                    category = "EV006_VW";
                    DeleteAccelerator(out desc, true);
                    break;
                case TcNameType.EDIT_ACCEL:
                    eventName = "EDIT_ACCEL";
                    category = "EV007";
                    EditAccelerator(out desc, false);
                    break;
                case TcNameType.VW_EDIT_ACCEL:
                    eventName = "VW_EDIT_ACCEL";
                    category = "EV007_VW";
                    EditAccelerator(out desc, true);
                    break;
                case TcNameType.SELECT_MAXPOP:
                    eventName = "SELECT_MAXPOP";
                    category = "EV008";
                    SelectMaxPop(out desc);
                    break;
                case TcNameType.CLEARALL_ACCEL:
                    eventName = "CLEARALL_ACCEL";
                    category = "EV009";
                    ClearAllAccelerator(out desc, false);
                    break;
                case TcNameType.VW_CLEARALL_ACCEL:
                    eventName = "VW_CLEARALL_ACCEL";
                    category = "EV009_VW";
                    ClearAllAccelerator(out desc, true);
                    break;
                case TcNameType.SELECT_VIEWINFO:
                    eventName = "SELECT_VIEWINFO";
                    category = "EV011";
                    SelectViewInfo(out desc);
                    break;
                case TcNameType.SELECT_MORESETTING:
                    eventName = "SELECT_MORESETTING";
                    category = "EV012";
                    SelectMoreSetting(out desc);
                    break;
                case TcNameType.SMARTHUB_LAUNCHER:
                    eventName = "SMARTHUB_LAUNCHER";
                    category = "PG001";
                    SmartHubLauncher(out desc);
                    break;
                case TcNameType.SMARTHUB_ACCEL:
                    eventName = "SMARTHUB_ACCEL";
                    category = "PG002";
                    SmartHubAccelerator(out desc, false);
                    break;
                case TcNameType.VW_SMARTHUB_ACCEL:
                    eventName = "VW_SMARTHUB_ACCEL";
                    category = "PG002_VW";
                    SmartHubAccelerator(out desc, true);
                    break;
                case TcNameType.LIVETV_ACCEL:
                    eventName = "LIVETV_ACCEL";
                    category = "PG003";
                    LiveTvAccelerator(out desc);
                    break;
                case TcNameType.SHOW_CONTENT_BROWSER:
                    eventName = "SHOW_CONTENT_BROWSER";
                    category = "PG004";
                    ShowContentBrowser(out desc);
                    break;
                case TcNameType.HIDE_CONTENT_BROWSER:
                    eventName = "HIDE_CONTENT_BROWSER";
                    category = "PG005";
                    HideContentBrowser(out desc);
                    break;
                case TcNameType.FIRST_ENTER_CONTENT_BROWSER:
                    eventName = "FIRST_ENTER_CONTENT_BROWSER";
                    category = "PG006";
                    FirstEnterContentBrowser(out desc);
                    break;
                case TcNameType.CONTENT_BROWSER_LANDING:
                    eventName = "CONTENT_BROWSER_LANDING";
                    category = "PG502";
                    ContentBrowserLanding(out desc, false);
                    break;
                case TcNameType.VW_CONTENT_BROWSER_LANDING:
                    eventName = "VW_CONTENT_BROWSER_LANDING";
                    category = "PG502_VW";
                    ContentBrowserLanding(out desc, true);
                    break;
                case TcNameType.DISABLE_TVPLUS:
                    eventName = "DISABLE_TVPLUS";
                    category = "EV013";
                    // The position comes from the PositionIndex field, so it must be set before
                    // this event is reported.
                    DisableTVPlus(out desc, PositionIndex);
                    break;
                default:
                    // Reached for NONE and for every member without its own case, including
                    // SELECT_SAVE and the GAME_ members.
                    eventName = "NONE";
                    category = "NONE";
                    desc = "";
                    break;
            }
        }

        /// <summary>
        /// Formats one pair with a trailing semicolon, for example ("tilecnt", "5") gives
        /// "tilecnt=5;". A null or empty value keeps the key and gives "ctype= ;", and logs a debug
        /// line. Number fields are passed through ToString, which never returns empty, so only
        /// string fields reach that branch.
        /// </summary>
        private string Combine(string s1, string s2)
        {
            // Keeping the key when the value is missing means every pair always ends with a
            // semicolon. The trimming step in each builder depends on that.
            if (!string.IsNullOrEmpty(s2))
            {
                return s1 + "=" + s2 + ";";
            }
            else
            {
                FSLogger.Debug(s1 + " is null or empty");
                return s1 + "= ;";
            }
        }

        /// <summary>
        /// Builds the two pairs shared by most events, "ssoact" and "rctype", from values read
        /// through FSConfigAdapter. It adds no braces or trimming of its own; callers append its
        /// text before they trim.
        /// </summary>
        public void DefaultDescription(out string desc)
        {
            int ssoFlag;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SSO_SIGN_IN, out ssoFlag);
            // Turns the sign-in setting into a 0/1 flag. Only the value 1 counts as signed in, so
            // 2 or -1 both become 0.
            ssoFlag = ssoFlag == 1 ? 1 : 0;

            string remoteType;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.REMOTE_TYPE, out remoteType);

            string remoteVersion;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.REMOTE_VERSION, out remoteVersion);
            remoteVersion = remoteVersion == "0" ? "1.000" : remoteVersion;

            // The sign-in flag comes first and the remote type second. An empty remote type comes
            // out as "rctype= ;".
            desc = Combine("ssoact", ssoFlag.ToString()) + Combine("rctype", remoteType);
        }

        /// <summary>
        /// The keys appear in a fixed order: inref, tilecnt, atilecnt, posidx, ctype, cinfo, then
        /// the default pairs. The resulting string depends on this order.
        /// </summary>
        public void SelectLauncher(out string desc)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString())
                + Combine("posidx", PositionIndex.ToString()) + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            // Every Combine result ends in a semicolon, so the last one is the final character and
            // this removes only it. A description with no pair would give -1 here and make
            // Substring throw, so each builder must add at least one pair.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            // The result looks like "{inref=x;tilecnt=5;...;rctype=abc}": key=value pairs
            // separated by semicolons inside braces, with no quotes.
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Adds the accelerator keys aposidx, actype and asecinfo to the launcher keys. posidx
        /// comes before aposidx here, but SelectAddToHome uses the reverse order.
        /// </summary>
        public void SelectAccelerator(out string desc, bool viewing)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString())
                + Combine("posidx", PositionIndex.ToString()) + Combine("aposidx", AcceleratorPositionIndex.ToString()) + Combine("actype", AcceleratorType)
                + Combine("asecinfo", AcceleratorSectionInfo) + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);
            // The viewing variant adds "acinfo" after cinfo and before the default pairs.
            if (viewing)
            {
                desc += Combine("acinfo", AcceleratorInfo);
            }

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes both the old position (oposidx) and the new one (posidx), but not the accelerator
        /// tile count.
        /// </summary>
        public void SelectMove(out string desc)
        {
            FSLogger.Debug("");

            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("oposidx", OrigianlPositionIndex.ToString())
                + Combine("posidx", PositionIndex.ToString()) + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes the launcher keys without atilecnt.
        /// </summary>
        public void DeleteLauncher(out string desc)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("posidx", PositionIndex.ToString())
                + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Uses the same keys as SelectAccelerator, but aposidx is written before posidx.
        /// </summary>
        public void SelectAddToHome(out string desc, bool viewing)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString())
                + Combine("aposidx", AcceleratorPositionIndex.ToString()) + Combine("posidx", PositionIndex.ToString()) + Combine("actype", AcceleratorType)
                + Combine("asecinfo", AcceleratorSectionInfo) + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);
            if (viewing)
            {
                desc += Combine("acinfo", AcceleratorInfo);
            }

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Unlike SelectAccelerator, it writes no posidx; the accelerator position is the only
        /// index it sends.
        /// </summary>
        public void DeleteAccelerator(out string desc, bool viewing)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString())
                + Combine("aposidx", AcceleratorPositionIndex.ToString()) + Combine("actype", AcceleratorType) + Combine("asecinfo", AcceleratorSectionInfo)
                + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);
            if (viewing)
            {
                desc += Combine("acinfo", AcceleratorInfo);
            }

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes exactly the same keys in the same order as DeleteAccelerator; only the event name
        /// and category that GetEventInformation attaches are different.
        /// </summary>
        public void EditAccelerator(out string desc, bool viewing)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString())
                + Combine("aposidx", AcceleratorPositionIndex.ToString()) + Combine("actype", AcceleratorType) + Combine("asecinfo", AcceleratorSectionInfo)
                + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);
            if (viewing)
            {
                desc += Combine("acinfo", AcceleratorInfo);
            }

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Example: with PopupCount 3, sign-in flag 1 and remote type "abc", the text is
        /// "popcnt=3;ssoact=1;rctype=abc;". Trimming and wrapping turn it into
        /// "{popcnt=3;ssoact=1;rctype=abc}".
        /// </summary>
        public void SelectMaxPop(out string desc)
        {
            desc = Combine("popcnt", PopupCount.ToString());

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes the same keys as DeleteAccelerator and EditAccelerator, with "acinfo" added in
        /// the viewing variant.
        /// </summary>
        public void ClearAllAccelerator(out string desc, bool viewing)
        {
            desc = Combine("inref", InReference) + Combine("tilecnt", TileCount.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString())
                + Combine("aposidx", AcceleratorPositionIndex.ToString()) + Combine("actype", AcceleratorType) + Combine("asecinfo", AcceleratorSectionInfo)
                + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);
            if (viewing)
            {
                desc += Combine("acinfo", AcceleratorInfo);
            }

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes a single count pair followed by the default pairs, for example
        /// "{count=2;ssoact=0;rctype=abc}".
        /// </summary>
        public void SelectViewInfo(out string desc)
        {
            desc = Combine("count", Count.ToString());

            string defaultDesc = "";
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// One of the builders that skips DefaultDescription, so its result has no ssoact or
        /// rctype.
        /// </summary>
        public void SelectMoreSetting(out string desc)
        {
            desc = Combine("selectedqs", SelectedQs) + Combine("selectedfn", SelectedFn);
            // If both values are missing the result is "{selectedqs= ;selectedfn= }". Only the
            // final semicolon is removed, and the space before it stays.
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes duration, tile count, the y/n flags for auto start and app booting, the content
        /// lists, the hide reason and the current content, then the default pairs.
        /// </summary>
        public void SmartHubLauncher(out string desc)
        {
            desc = Combine("du", Duration.ToString()) + Combine("tilecnt", TileCount.ToString()) + Combine("opt", (AutoStart == 1) ? "y" : "n") + Combine("appbooting", (AppBooting == 1) ? "y" : "n") + Combine("inref", InReference) + Combine("ctypelist", ContentTypeList)
                + Combine("cinfolist", ContentInfoList) + Combine("hidreason", HideReason) + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo);

            // SSO
            string defaultDesc;
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// The accelerator list goes under "actypelist" in both variants. The viewing variant also
        /// writes PreviewInfoList as "acinfolist" before the default pairs.
        /// </summary>
        public void SmartHubAccelerator(out string desc, bool viewing)
        {
            desc = Combine("du", Duration.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString()) + Combine("seccnt", SectionCount.ToString()) + Combine("opt", (AutoStart == 1) ? "y" : "n") + Combine("appbooting", (AppBooting == 1) ? "y" : "n") + Combine("inref", InReference) + Combine("ctype", ContentType)
                + Combine("cinfo", ContentInfo) + Combine("qsetlist_pre", QuickSettingBefore) + Combine("qsetlist_set", QuickSettingAfter) + Combine("actypelist", PreviewTypeList) + Combine("hidreason", HideReason);
            if (viewing)
            {
                desc += Combine("acinfolist", PreviewInfoList);
            }

            // SSO
            string defaultDesc;
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Besides the shared timing and flag keys, it writes the recommendation count as
        /// "artilecnt", the accelerator count on screen as "aos" and the selected recommendation as
        /// "alidx".
        /// </summary>
        public void LiveTvAccelerator(out string desc)
        {
            desc = Combine("du", Duration.ToString()) + Combine("atilecnt", AcceleratorTileCount.ToString()) + Combine("artilecnt", RecommendCount.ToString()) + Combine("seccnt", SectionCount.ToString())
                + Combine("opt", (AutoStart == 1) ? "y" : "n") + Combine("appbooting", (AppBooting == 1) ? "y" : "n") + Combine("inref", InReference) + Combine("ctype", ContentType) + Combine("cinfo", ContentInfo)
                + Combine("hidreason", HideReason) + Combine("aos", AccelOnScreen.ToString()) + Combine("alidx", RecommendSelected);

            // SSO
            string defaultDesc;
            DefaultDescription(out defaultDesc);
            desc += defaultDesc;

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes only the show reason and ContentInfo, renamed to "prev_item". No default pairs
        /// are added.
        /// </summary>
        public void ShowContentBrowser(out string desc)
        {
            desc = Combine("reason", ShowCBReason) + Combine("prev_item", ContentInfo);

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes the hide reason and the duration only. With Duration 1200 and reason "back" the
        /// result is "{reason=back;du=1200}".
        /// </summary>
        public void HideContentBrowser(out string desc)
        {
            desc = Combine("reason", HideCBReason) + Combine("du", Duration.ToString());

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes Duration under the key "time" instead of "du".
        /// </summary>
        public void FirstEnterContentBrowser(out string desc)
        {
            desc = Combine("time", Duration.ToString()); // duration from app launch to landing

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Writes the start and end times, the duration, the target group and the app version. No
        /// default pairs are added.
        /// </summary>
        public void ContentBrowserLanding(out string desc, bool viewing)
        {
            desc = Combine("start_time", StartTime) + Combine("end_time", EndTime) + Combine("duration_time", Duration.ToString()) + Combine("target_group", TargetGroup) + Combine("ug_app_version", UgAppVersion);
            if (viewing)
            {
                // Passes null on purpose, so Combine writes "providerset= ;" with an empty value
                // and logs the debug line.
                desc += (Combine("providerset", null));
            }

            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }

        /// <summary>
        /// Takes the index as an argument instead of reading a field. With idx 4 the result is
        /// "{posidx=4}".
        /// </summary>
        public void DisableTVPlus(out string desc, int idx)
        {
            desc = Combine("posidx", idx.ToString());
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}"; // convert to json format
        }
    }
}

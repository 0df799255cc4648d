/*
 * Builds the launcher tile for a LiveTV component: Update reads the parent CompLiveTV's parameter,
 * fills a UIDataLauncher with movability, source and title, adds source-specific logo, category or
 * subtitle, and turns the result into UIJson through ResourceLiveTV. For HDMI, AV, COMP and RVU
 * sources, the logo and category come from the SourceInfo that SourceManager returns. For the
 * antenna source, the tile shows either the parent's TVKey operator branding or a subtitle
 * describing the antenna or satellite service. That subtitle is cached in a field: the first time
 * it is computed on a parallel task, and if the value changes, the task posts an event that reruns
 * Update and UpdateItem so the tile picks it up.
 */
using System;
using System.Threading.Tasks;
namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Core.Manager;
    using Tizen.TV.Broadcast.TVService.Types;
    using Tizen.TV.System.Config;

    /// <summary>
    /// LiveTV Element class for component caching
    /// </summary>
    public class CompLiveTVElement : Element
    {
        // Element for Launcher item updating
        public LiveTVParameter Param = null;
        /// <summary>
        /// Set from the constructor's parent with "as", so it is null when the parent is not a
        /// Component; Update further requires it to be a CompLiveTV.
        /// </summary>
        public Component ParentComp = null;

        /// <summary>
        /// Cached RF subtitle, null until GetSubtitle first stores a value; SetLauncherDataRF
        /// checks it to choose between computing on a background task (null) and computing
        /// synchronously (set).
        /// </summary>
        string subtitle = null;

        /// <summary>
        /// CompLiveTV Class constructor
        /// </summary>
        public CompLiveTVElement(Entity parent, LiveTVParameter param) : base(parent)
        {
            this.Param = param;
            this.ParentComp = parent as Component;
        }

        /// <summary>
        /// CompLiveTV Class destructor
        /// </summary>
        ~CompLiveTVElement()
        {
        }

        /// <summary>
        /// The UI component tree has call this function to update element info.
        /// </summary>
        public override void Update()
        {
            using (new CheckTime("LiveTV::Update", "Update"))
            {
                var compLiveTV = this.ParentComp as CompLiveTV;
                if (compLiveTV == null)
                {
                    throw new Exception("parent is null");
                }
                // Param is re-read from the parent on every update, so the constructor's value
                // only serves until the first Update.
                this.Param = compLiveTV.Param;

                UIDataLauncher launcherData = new UIDataLauncher();
                // Computed before the source switch because both helpers choose their logo from
                // is_moveable.
                launcherData.is_moveable = IsMovableState();
                launcherData.source = this.Param.Source.ToString();

                // The STB helper only runs its lookups when this title is non-null, and the RF
                // helper may replace it with the TVKey operator name.
                launcherData.title = LiveTVUtil.GetLauncherText(this.Param.Source, this.Param.HdmiPort, this.Param.MbrIndex);

                FSLogger.Error($"{this.Param.Source}, {this.Param.HdmiPort}, {this.Param.MbrIndex} => {launcherData.source}, {launcherData.title}");

                // TVPlus and Unknown match no case, so their tile keeps only the fields set above.
                switch (this.Param.Source)
                {
                    case ParamSource.RF:
                        SetLauncherDataRF(ref launcherData);
                        break;

                    case ParamSource.HDMI:
                    case ParamSource.AV:
                    case ParamSource.COMP:
                    case ParamSource.RVU:
                        SetLauncherDataSTB(ref launcherData);
                        break;

                }
                // Generated after the switch so that the logo, category, subtitle or TVKey fields
                // written through ref are included in the icon JSON.
                this.UIJson = ResourceLiveTV.GenerateLauncherIcon(launcherData);
            }
        }

        private bool IsMovableState()
        {
            // Returns true only while the parent is in WaitingForUserResponse; every other status
            // yields false.
            if (this.ParentComp.GetStatus() == Component.Status.WaitingForUserResponse)
            {
                FSLogger.Debug(this.ParentComp.ID + " is MovableState.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Icon path to logo
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="isMovable"></param>
        /// <returns></returns>
        string GetLogoIconPath(string sourceName, bool isMovable)
        {
            SourceInfo sourceInfo;
            // The lookup key is derived from Param's Source, HdmiPort and MbrIndex; sourceName is
            // used only in log messages.
            SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(this.Param.Source, this.Param.HdmiPort, this.Param.MbrIndex), out sourceInfo);

            FSLogger.Error($"[Check SourceInfo] Conditions:{sourceInfo?.Conditions}, IconPath:{sourceInfo?.IconPath}, OrgIconPath:{sourceInfo?.OrgIconPath}");


            if (sourceInfo != null)
            {
                // When IconPath is null, the ?. gives null, which does not equal false, so this
                // block is entered only when IconPath is set and differs from OrgIconPath.
                if (sourceInfo.IconPath?.Equals(sourceInfo.OrgIconPath) == false)
                {
                    if (isMovable)
                    {
                        return sourceInfo.IconPath;
                    }
                    else
                    {
                        // removed duplicated normal brand logo
                        if ((sourceInfo.Conditions.HasFlag(SourceCondition.BrandLogo) == false) ||
                            (sourceInfo.Conditions.HasFlag(SourceCondition.Edited) == true))
                        {
                            // A changed icon on a non-movable tile yields no logo unless
                            // Conditions has BrandLogo and not Edited; in that case control falls
                            // through to the brand-logo check, so the tile can still show
                            // LauncherFocusedIconPath.
                            return null;
                        }
                    }
                }

                // A brand logo exists only when LauncherFocusedIconPath is non-empty.
                bool hasBrandLogo = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath);
                FSLogger.Debug($"[Check Brand Logo] {sourceName} => {hasBrandLogo}");

                if (hasBrandLogo)
                {
                    // A movable tile shows the plain IconPath, and a resting tile shows the
                    // focused launcher logo.
                    string iconPath = isMovable ? sourceInfo.IconPath : sourceInfo.LauncherFocusedIconPath;
                    FSLogger.Debug($"[Set Brand Logo Image Path] - [{iconPath}]");
                    return iconPath;
                }
                else if (isMovable)
                {
                    FSLogger.Info($"isMovable [{isMovable}] hasBrandLogo [{hasBrandLogo}]. return {sourceInfo.IconPath}");
                    return sourceInfo.IconPath;
                }
            }
            else
            {
                FSLogger.Error($"Cannot find - [{sourceName}]");
            }

            // Reached when the source is not found, or when a non-movable tile has no brand logo.
            return null;
        }

        private void SetLauncherDataSTB(ref UIDataLauncher launcherData)
        {
            // A null title leaves focused_icon and source_category unset.
            if (launcherData.title != null)
            {
                launcherData.focused_icon = this.GetLogoIconPath(launcherData.title, launcherData.is_moveable);
                SourceInfo tmp;
                // Repeats the same SourceManager lookup as GetLogoIconPath; the ?. leaves
                // source_category null when no SourceInfo is returned.
                SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(this.Param.Source, this.Param.HdmiPort, this.Param.MbrIndex), out tmp);
                launcherData.source_category = tmp?.SourceCategory.ToString();
                FSLogger.Info($"source category: {launcherData.source_category}");
            }
        }

        void OnAntennaCountChanged(int count)
        {
            FSLogger.Debug($"OnAntennaCountChanged {count}");

            // Registered as the callback in SetLauncherDataRF; it rebuilds UIJson, then asks the
            // parent to refresh its item.
            this.Update();
            this.ParentComp.UpdateItem();
        }

        void ReadyToUpdateSubtitle()
        {
            FSLogger.Debug("ReadyToUpdateSubtitle");

            // Reached from the event posted by a lazy GetSubtitle run. By then the field is set,
            // so Update's RF path takes the synchronous branch and writes the subtitle into the
            // tile.
            this.Update();
            this.ParentComp.UpdateItem();
        }

        /// <summary>
        /// Update launcherData to RF.
        /// </summary>
        private void SetLauncherDataRF(ref UIDataLauncher launcherData)
        {
            CompLiveTV comp = this.ParentComp as CompLiveTV;
            // A non-null TVKey operator name selects operator branding instead of the antenna
            // subtitle.
            if (comp?.TVKeyOperatorName != null)
            {
                FSLogger.Debug("Set LiveTV element to TVKey [" + comp?.TVKeyOperatorName + ", " + comp?.TVKeyOperatorLogo + ", " + comp?.TVKeyOperatorSourceLogo + "]");

                launcherData.source = "TVKEY";
                launcherData.title = comp?.TVKeyOperatorName;
                // Cleared so that a TVKey tile never shows an antenna or satellite subtitle.
                launcherData.subtitle = null;
                if (launcherData.is_moveable)
                {
                    launcherData.focused_icon = comp?.TVKeyOperatorSourceLogo;
                }
                else
                {
                    launcherData.focused_icon = comp?.TVKeyOperatorLogo;
                }
            }
            else
            {
                // Reads the antenna count and also hands OnAntennaCountChanged to LiveTVUtil.
                int antennaCount = LiveTVUtil.GetAntennaCountForKOR(OnAntennaCountChanged);
                int digitalCountryCode = LiveTVUtil.GetDigitalCountryCode();

                FSLogger.Debug($"[DigitalCountryCode] {digitalCountryCode}, [AntennaCount] {antennaCount}");

                // Outside Korea a subtitle is always produced. In Korea it is produced only with
                // more than one antenna, so a Korean set with one antenna gets no subtitle.
                if (digitalCountryCode != (int)SystemInfoCountryE.KOREA || (digitalCountryCode == (int)SystemInfoCountryE.KOREA && antennaCount > 1))
                {
                    // Packs the country code and the lazy flag into an object array, which
                    // GetSubtitle unpacks by position.
                    object[] param = new[] { (object)digitalCountryCode, null };

                    if (this.subtitle == null)
                    {
                        // lazy update
                        FSLogger.Info($"lazy update");
                        // On the first pass the subtitle is computed on a parallel task, and
                        // launcherData.subtitle stays unset until ReadyToUpdateSubtitle triggers
                        // another Update.
                        param[1] = true;

                        FSParallelThread.Task((o) => { GetSubtitle(param); return null; });
                    }
                    else
                    {
                        // On later passes the subtitle is recomputed synchronously with lazy off,
                        // so no event is posted, and the refreshed cached value is used at once.
                        param[1] = false;
                        GetSubtitle(param);
                        launcherData.subtitle = this.subtitle;
                    }
                }
            }
        }

        void GetSubtitle(object obj)
        {
            // Expects an object array of an int and a bool in that order; any other shape throws
            // an InvalidCastException.
            object[] objArray = (object[])obj;
            int digitalCountryCode = (int)objArray[0];
            bool lazyUpdate = (bool)objArray[1];

            var antennaMode = Singleton<TVServiceManager>.GetInstance().GetAntennaMode();
            var serviceMode = Singleton<TVServiceManager>.GetInstance().GetServiceMode();

            FSLogger.Info($"[antennaMode] {antennaMode}, [serviceMode] {serviceMode}, [digitalCountryCode] {digitalCountryCode}, [lazyUpdate] {lazyUpdate}");

            // This local hides the field and starts empty, so antenna modes outside the three
            // cases below produce an empty string, which is still non-null once stored.
            string subtitle = "";

            switch (antennaMode)
            {
                // Terrestrial antenna: the listed countries show the Air text, and all other
                // countries fall to the default.
                case AntennaMode.AntennaAir:
                    switch (digitalCountryCode)
                    {
                        case (int)SystemInfoCountryE.ALGERIA:
                        case (int)SystemInfoCountryE.BAHRAIN:
                        case (int)SystemInfoCountryE.EGYPT:
                        case (int)SystemInfoCountryE.ISRAEL:
                        case (int)SystemInfoCountryE.KOREA:
                        case (int)SystemInfoCountryE.SLOVAKIA:
                        case (int)SystemInfoCountryE.YEMEN:
                        case (int)SystemInfoCountryE.SRI_LANKA:
                        case (int)SystemInfoCountryE.ARGENTINA:
                        case (int)SystemInfoCountryE.BRAZIL:
                        case (int)SystemInfoCountryE.CHILE:
                        case (int)SystemInfoCountryE.COLOMBIA:
                        case (int)SystemInfoCountryE.DOMINICAN_REPUBLIC:
                        case (int)SystemInfoCountryE.JAMAICA:
                        case (int)SystemInfoCountryE.PERU:
                        case (int)SystemInfoCountryE.US:
                        case (int)SystemInfoCountryE.URUGUAY:
                            subtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.Air);  // Air
                            break;
                        default:
                            subtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.Cable);        // Cable, Website User Guide indicated as Business at off-country
                            break;
                    }
                    break;
                case AntennaMode.None:
                    subtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.CATE_BUTTON_CABOX);       // cable box
                    break;
                case AntennaMode.Satellite:
                    subtitle = SatelliteServiceName(serviceMode, digitalCountryCode);       // satellite service name
                    break;
            }

            FSLogger.Error($"LiveTV subtitle [{subtitle}]");

            // Compares with the cached field and stores only a changed value, so an unchanged
            // subtitle causes no further update.
            if (this.subtitle != subtitle)
            {
                this.subtitle = subtitle;

                if (lazyUpdate)
                {
                    // Only a lazy run posts this event; the synchronous run from Update passes
                    // false, so Update and GetSubtitle never re-trigger each other in a loop.
                    FSEventManager.Send<FSEventManager.Object>((o) => { ReadyToUpdateSubtitle(); }, new FSEventManager.Object() { });
                }
            }
        }

        /// <summary>
        /// Maps the satellite service mode to the provider text shown as the subtitle; several
        /// generic modes and the default share the plain Satellite text.
        /// </summary>
        string SatelliteServiceName(ServiceMode serviceMode, int digitalCountryCode)
        {
            string str;
            switch (serviceMode)
            {
                case ServiceMode.SERVICE_MODE_DVBS:
                case ServiceMode.SERVICE_MODE_DVBS2:
                case ServiceMode.SERVICE_MODE_DVBSS:
                case ServiceMode.SERVICE_MODE_RCT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.Satellite);
                    break;
                case ServiceMode.SERVICE_MODE_CDIGITALMODE:
                case ServiceMode.SERVICE_MODE_DIRECTV:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.DIRECTV);
                    break;
                case ServiceMode.SERVICE_MODE_DISH:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.DISH_NETWORK);
                    break;
                case ServiceMode.SERVICE_MODE_EXTERNALQUAVILOR:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TOPFIELD);
                    break;
                case ServiceMode.SERVICE_MODE_ARIB_DVBS:
                    // For this mode the text depends on the country: France and Italy each have
                    // their own text, and every other country uses the third.
                    if (digitalCountryCode == (int)SystemInfoCountryE.FRANCE)
                    {
                        str = ResourceLiveTV.Text(ResourceLiveTV.TextType.CANALSAT);
                    }
                    else if (digitalCountryCode == (int)SystemInfoCountryE.ITALY)
                    {
                        str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SID_TIVU);
                    }
                    else
                    {
                        str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SID_CANAL_DIGITAL_SAT);
                    }
                    break;
                case ServiceMode.SERVICE_MODE_OI_OLAN:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.OI_OLAN);
                    break;
                case ServiceMode.SERVICE_MODE_TT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_TONGA);
                    break;
                case ServiceMode.SERVICE_MODE_TELELIBERTY_DIRECTV:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TELELIBERTY_DIRECTV);
                    break;
                case ServiceMode.SERVICE_MODE_ONECABLE:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.ONECABLE);
                    break;
                case ServiceMode.SERVICE_MODE_MATV:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.MATV);
                    break;
                case ServiceMode.SERVICE_MODE_ALT_BOX_FR:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.ALT_BOX_FR);
                    break;
                case ServiceMode.SERVICE_MODE_MEXICO:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SERVICE_MODE_MEXICO);
                    break;
                case ServiceMode.SERVICE_MODE_ARGENTINA:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SERVICE_MODE_ARGENTINA);
                    break;
                case ServiceMode.SERVICE_MODE_TURKEY:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TURKSAT);
                    break;
                case ServiceMode.SERVICE_MODE_CNS:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.CNS);
                    break;
                case ServiceMode.SERVICE_MODE_CNS_QUAVILORTV:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.CNS_QUAVILORTV);
                    break;
                case ServiceMode.SERVICE_MODE_SKYITALIA:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKYITALIA);
                    break;
                case ServiceMode.SERVICE_MODE_FREESAT:
                case ServiceMode.SERVICE_MODE_ASTRA:
                case ServiceMode.SERVICE_MODE_HOTBIRD:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.Satellite);
                    break;
                case ServiceMode.SERVICE_MODE_DIGITURK:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_DIGITURK);
                    break;
                case ServiceMode.SERVICE_MODE_DSMART:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_DSMART);
                    break;
                case ServiceMode.SERVICE_MODE_NTVPLUS:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_NTV_PLUS);
                    break;
                case ServiceMode.SERVICE_MODE_TRICOLOR:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_TRICOLOR_TV);
                    break;
                case ServiceMode.SERVICE_MODE_CYFROWY_POLSAT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_CYFROWY_POLSAT);
                    break;
                case ServiceMode.SERVICE_MODE_NC_PLUS:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_NNK);
                    break;
                case ServiceMode.SERVICE_MODE_SKYLINK:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_DNT_SKYLINK);
                    break;
                case ServiceMode.SERVICE_MODE_FRANSAT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_FRANSAT);
                    break;
                case ServiceMode.SERVICE_MODE_EUTELSAT:
                case ServiceMode.SERVICE_MODE_HISPASAT:
                case ServiceMode.SERVICE_MODE_AMOS:
                case ServiceMode.SERVICE_MODE_NILESAT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.Satellite);
                    break;
                case ServiceMode.SERVICE_MODE_TNTSAT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TNTSAT);
                    break;
                case ServiceMode.SERVICE_MODE_HD_PLUS:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SID_ASTRA_HD_PLUS);
                    break;
                case ServiceMode.SERVICE_MODE_TV_VLAANDEREN:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_NON_TV_VLAANDEREN);
                    break;
                case ServiceMode.SERVICE_MODE_CANALDIGITAAL:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_NON_CANALDIGITAAL);
                    break;
                case ServiceMode.SERVICE_MODE_FOCUS_SAT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_COUNTRY_CAJUL_FOCUS_SAT);
                    break;
                case ServiceMode.SERVICE_MODE_DIGI_TV:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_CAAPR_DIGI_SLOVAKIA);
                    break;
                case ServiceMode.SERVICE_MODE_MOVISTAR:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.MOVISTAR);
                    break;
                case ServiceMode.SERVICE_MODE_SKY_DEUTSCHLAND:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKY_DEUTSCHLAND);
                    break;
                case ServiceMode.SERVICE_MODE_ORANGE:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.ORANGE);
                    break;
                case ServiceMode.SERVICE_MODE_UPC_DIRECT:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_COUNTRY_CAJUL_UPC_DIRECT);
                    break;
                case ServiceMode.SERVICE_MODE_TELEKOM:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_CAAPR_SLOVAK_TELEKOM);
                    break;
                case ServiceMode.SERVICE_MODE_SKY_UK:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKY_UK);
                    break;
                case ServiceMode.SERVICE_MODE_SKY_MEXICO:
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKY_MEXICO);
                    break;
                default:
                    // Any service mode not listed above falls back to the generic Satellite text.
                    str = ResourceLiveTV.Text(ResourceLiveTV.TextType.Satellite);
                    break;
            }
            return str;
        }

    }
}

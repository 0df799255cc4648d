/*
 * Gathers static helpers that the setting components use to read TV state and to hand control to
 * the system menu app. Broadcast state comes from TVServiceAPI objects (current source, master
 * audio) and from the TVServiceManager singleton (current service ID). Device settings such as
 * sound mode, region, country and screen sharing come from FSConfigAdapter keys that are read
 * again on every call, so the class caches nothing and each result reflects the moment it is asked
 * for. CurrentSource and CurrentServiceId catch failures and fall back to Source.Invalid or 0. The
 * launch helpers build an optional string bundle and start "org.tizen.menu" through AppLauncher,
 * LanguageCodeText turns a broadcast language code into a localized display name, and a small
 * extension reads a WeakReference target as a nullable value.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Holds no fields, only static helpers, so calls share no state beyond the configuration and
    /// TV service singletons they query.
    /// </summary>
    public sealed class CompSettingCommon
    {
        /// <summary>
        /// Returns the source of the Main profile as reported by the TV service, or Source.Invalid
        /// in three cases: the service reports it has terminated, an exception is thrown anywhere
        /// in the query, or GetCurrentSourceInfo leaves the initial Invalid value untouched.
        /// </summary>
        public static Source CurrentSource()
        {
            try
            {
                // The CheckDeadlock object is labelled with this method's name and is disposed on
                // every exit from the block, including the early return when the service has
                // terminated.
                using (new Tizen.TV.Service.CoBA.Common.CheckDeadlock("Check Current Source", nameof(CurrentSource)))
                {
                    Source currentSource = Source.Invalid;
                    IServiceUtility mTVServiceUtility = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance().CreateServiceUtility();
                    bool isTvsTerminated = false;
                    // The termination check runs before any source control is created, so a
                    // terminated service gets no source query and the caller simply sees
                    // Source.Invalid.
                    mTVServiceUtility.IsTvsTerminated(ref isTvsTerminated);
                    if (isTvsTerminated)
                    {
                        return Source.Invalid;
                    }

                    // Profile.Main with index 0 selects the main view, and the using block
                    // disposes the source control before the result is logged and returned.
                    using (ISourceControl tvsSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
                    {
                        tvsSourceControl.GetCurrentSourceInfo(ref currentSource);
                    }

                    FSLogger.Info(string.Format("currentSource: {0}", currentSource));
                    return currentSource;
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged, and control falls through to the final return, so
                // callers never see an exception from this method and must treat Source.Invalid as
                // the failure value.
                FSLogger.Exception(ex);
            }

            return Source.Invalid;
        }

        /// <summary>
        /// Returns false only when the screen sharing configuration is a JSON object whose "mode"
        /// property is exactly "on"; a null or empty value, a missing "mode" property or any other
        /// mode (for example "off" or "ON", since the comparison is case-sensitive) returns true.
        /// </summary>
        public static bool IsQuickSetting()
        {
            string multiscreenInfo;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_SCREENSHARING_INFO, out multiscreenInfo);
            // A null or empty configuration string is taken as screen sharing not set, so the
            // method returns true without parsing anything.
            if (String.IsNullOrEmpty(multiscreenInfo))
            {
                return true;
            }

            FSLogger.Debug("multiscreenInfo:" + multiscreenInfo);
            // JObject.Parse throws on text that is not a valid JSON object, and nothing here
            // catches it, so a malformed configuration value reaches the caller as an exception
            // instead of a true or false result.
            JObject multiscreen = JObject.Parse(multiscreenInfo);
            // The null check keeps a missing "mode" key from causing a null dereference; for a
            // string value ToString yields the raw text, so {"mode":"on"} matches.
            if ((multiscreen["mode"] != null) && (multiscreen["mode"].ToString() == "on"))
            {
                FSLogger.Info("multiscreen type is on");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Profile.SoundSharing only when the DTV sound mode configuration equals 1 and the
        /// TV service reports SoundSharing as the master audio profile; every other combination
        /// returns Profile.Main.
        /// </summary>
        public static Profile CurrentSoundProfie()
        {
            int dtvSoundMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_DTV_SOUNDMODE, out dtvSoundMode);
            Profile soundProfile = Profile.Main;
            // Only a sound mode of exactly 1 triggers the master audio query; for any other value,
            // such as 0, the utility object is never created and Main is returned.
            if (dtvSoundMode == 1)
            {
                using (IUtil mUtil = TVServiceAPI.Instance().CreateUtil())
                {
                    Profile masterAudioProfile = Profile.Main;
                    int descriptorId = -1;
                    // The descriptor ID is filled in by the call but not used afterwards; only the
                    // profile decides the result, and the using block disposes the utility once
                    // the check is done.
                    mUtil.GetMasterAudio(ref masterAudioProfile, ref descriptorId);
                    FSLogger.Debug(string.Format("masterAudioProfile: {0}", masterAudioProfile));
                    if (masterAudioProfile == Profile.SoundSharing)
                    {
                        soundProfile = Profile.SoundSharing;
                    }
                }
            }

            FSLogger.Debug(string.Format("soundProfile: {0}", soundProfile));
            return soundProfile;
        }

        /// <summary>
        /// Returns the service ID of the current service for the given profile, or 0 when
        /// TVServiceManager throws, so callers cannot tell a failed lookup from a service whose ID
        /// is 0.
        /// </summary>
        public static UInt64 CurrentServiceId(Profile profile)
        {
            FSLogger.Debug(string.Format("profile: {0}", profile));
            UInt64 currentServiceId = 0;
            try
            {
                // If GetCurrentServiceData returns null, the using statement accepts it but the
                // GetServiceId call throws a NullReferenceException, which the catch below turns
                // into the 0 result.
                using (ServiceData mServiceData = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData(profile))
                {
                    currentServiceId = mServiceData.GetServiceId();
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged here, not the stack trace, unlike the full
                // exception logging in CurrentSource.
                FSLogger.Error("Can't get service ID from TVService " + e.Message);
            }

            FSLogger.Debug(string.Format("currentServiceId: {0}", currentServiceId));
            return currentServiceId;
        }

        /// <summary>
        /// Shows the localized "function not available" text as a toast through the BPI factory
        /// instance; it does not return anything or block the caller.
        /// </summary>
        public static void ShowDisableMessage()
        {
            string message = ResourceMessage.Text(ResourceMessage.TextType.FunctionNotAvailable);
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(message));
        }

        /// <summary>
        /// Launches the menu app with no bundle, first setting the "wait_pause" custom key when the
        /// pincode restriction configuration flag is true.
        /// </summary>
        public static void LaunchSettingApp()
        {
            bool selectedMenuNoti = true;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.KEY_AVAILABLE_PINCODE_RESTRICT, out selectedMenuNoti);
            // The custom key is written before LaunchApp so that it is already set when the menu
            // app starts; when the flag is false the key is left as it was, not reset.
            if (selectedMenuNoti)
            {
                Singleton<Vdb>.GetInstance().SetCustomKey("wait_pause", true);
            }

            AppLauncher.LaunchApp("org.tizen.menu");
        }

        /// <summary>
        /// Casts the region configuration integer straight to SystemInfoRegionE with no range
        /// check, so a value with no named member is returned unchanged and simply matches no case
        /// in FlagIsdbRegion.
        /// </summary>
        internal static SystemInfoRegionE GetSystemRegion()
        {
            int regionKind;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_REGION_KIND, out regionKind);
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)regionKind;
            FSLogger.Debug(string.Format("KEY_REGION_KIND: {0} /systemInfoRegion: {1}", regionKind, systemInfoRegion));
            return systemInfoRegion;
        }

        /// <summary>
        /// Returns true for exactly eight ISDB region values and false for every other value,
        /// including integers that have no named member.
        /// </summary>
        internal static bool FlagIsdbRegion(SystemInfoRegionE systemInfoRegion)
        {
            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.REGION_ISDB_BRAZIL:
                case SystemInfoRegionE.REGION_ISDB_PARAGUAY:
                case SystemInfoRegionE.REGION_ISDB_ARGENTINA:
                case SystemInfoRegionE.REGION_ISDB_PERU:
                case SystemInfoRegionE.REGION_ISDB_BOLIVIA:
                case SystemInfoRegionE.REGION_ISDB_CHILE:
                case SystemInfoRegionE.REGION_ISDB_COSTARICA:
                case SystemInfoRegionE.REGION_ISDB_ECUADOR:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads and casts the region key the same way GetSystemRegion does, then returns true only
        /// for the three ATSC regions listed: North America, South Korea and Mexico.
        /// </summary>
        internal static bool FlagATSC()
        {
            int regionKind;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_REGION_KIND, out regionKind);
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)regionKind;
            FSLogger.Debug(string.Format("KEY_REGION_KIND: {0} /systemInfoRegion: {1}", regionKind, systemInfoRegion));
            if (systemInfoRegion == SystemInfoRegionE.REGION_ATSC_NORTH_AMERICA ||
                systemInfoRegion == SystemInfoRegionE.REGION_ATSC_SOUTH_KOREA ||
                systemInfoRegion == SystemInfoRegionE.REGION_ATSC_MEXICO)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses how the bundle for the menu app is built in the two-argument LaunchSettingApp
        /// overload; None is the default.
        /// </summary>
        public enum RelocateType
        {
            Below,
            None
        };

        /// <summary>
        /// Launches the menu app with a one- or two-entry bundle; for example LaunchSettingApp("x")
        /// sends {"menuitem": "x"}, while LaunchSettingApp("x", RelocateType.Below) sends {"type":
        /// "x", "__K_RELOCATE_BELOW": DB.PACKAGE_NAME}.
        /// </summary>
        public static void LaunchSettingApp(string value, RelocateType relocateType = RelocateType.None)
        {
            Dictionary<string, string> bundle = new Dictionary<string, string>();
            if (relocateType == RelocateType.Below)
            {
                bundle.Add("type", value);
                // The relocation entry carries this package's name from DB.PACKAGE_NAME, so the
                // menu app receives the caller's package alongside the requested type.
                bundle.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            }
            else /* Default */
            {
                bundle.Add("menuitem", value);
            }

            AppLauncher.LaunchApp("org.tizen.menu", bundle);
        }

        /// <summary>
        /// Maps a broadcast language code to a localized language name from ResourceLanguage; every
        /// unlisted code, and the CHS code under the Taiwan country setting, returns the Undefined
        /// text.
        /// </summary>
        public static string LanguageCodeText(Tizen.TV.Broadcast.TVService.Types.LanguageCode code)
        {
            FSLogger.Debug("LanguageCode : " + code.ToString());
            int countryKind;
            // The country setting is read once, before the switch, and is used only by the CHI and
            // CHS cases; all other codes ignore it.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_COUNTRY_SETTING, out countryKind);
            SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)countryKind;
            FSLogger.Debug("KEY_COUNTRY_SETTING: " + countryKind.ToString() + " /systemInfoCountry: " + systemInfoCountry.ToString());

            switch (code)
            {
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.KOR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Korean);
                // Several languages have two codes, and each pair returns the same text: DEU and
                // GER, FRA and FRE, HRV and SCR, MAY and MSA.
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.DEU:
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GER:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.German);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ENG:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.English);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SPA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Spanish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.FRA:
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.FRE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.French);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.JPN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Japanese);
                // For CHI, a Hong Kong country setting gives the TChinese text and any other
                // country gives the plain Chinese text.
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.CHI:
                    if (systemInfoCountry == SystemInfoCountryE.HONGKONG)
                    {
                        return ResourceLanguage.Text(ResourceLanguage.TextType.TChinese);
                    }
                    else
                    {
                        return ResourceLanguage.Text(ResourceLanguage.TextType.Chinese);
                    }
                // For CHS, Hong Kong gives SChinese, Taiwan gives Undefined, and every other
                // country gives Chinese; for example CHS with a Taiwan setting shows the same text
                // as an unknown code.
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.CHS:
                    if (systemInfoCountry == SystemInfoCountryE.HONGKONG)
                    {
                        return ResourceLanguage.Text(ResourceLanguage.TextType.SChinese);
                    }
                    else if (systemInfoCountry == SystemInfoCountryE.TAIWAN)
                    {
                        return ResourceLanguage.Text(ResourceLanguage.TextType.Undefined);
                    }
                    else
                    {
                        return ResourceLanguage.Text(ResourceLanguage.TextType.Chinese);
                    }
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ITA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Italian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.RUS:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Russian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.DUT:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Dutch);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.POR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Portuguese);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SWE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Swedish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.BUL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Bulgarian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.HRV:
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SCR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Croatian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.CZE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Czech);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GRE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Greek);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.HUN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Hungarian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.POL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Polish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.RUM:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Romanian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.TUR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Turkish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.DAN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Danish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.FIN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Finnish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.NOR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Norwegian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SRP:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Serbian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.CYM:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Welsh);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GDH:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Gaelic);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.IRI:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Irish);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SLK:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Slovakia);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MAO:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Maori);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.CMN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Mandarin);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.YUE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Cantonese);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.HIN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Hindi);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.QAA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Qaa);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.QAB:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Qab);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.QAC:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Qac);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.AD:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Ad);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.CAT:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Catalan);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.VAL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Valenciano);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GLG:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Galician);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.EUS:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Basque);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.TAM:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Tamil);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.YYY:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Auto);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.EST:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Estonian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ARA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Arabic);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.THA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Thai);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.HEB:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Hebrew);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.IND:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Indonesian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.VIE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Vietnamese);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.AFR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Afrikaans);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ZUL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Zulu);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.XHO:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Xhosa);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.YOR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Yoruba);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.IGB:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Igbo);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.HAU:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Hausa);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SCA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Swahili);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.AMH:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Amharic);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.LIT:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Lithuanian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.LAV:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Latvian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.NBL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Ndebele);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.NSO:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.SohoNorthern);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SOT:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.SohoSouthern);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SSW:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Swati);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.TSO:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Tsonga);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.TSN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Tswana);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.VEN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Venda);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MUL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Multiple);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.UKR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Ukraine);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.PER:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Persian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GAA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Gaa);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.NZI:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Nzema);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.DAG:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Dagbani);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.BEN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Bengali);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.TEL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Telugu);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MAR:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Marathi);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.KOK:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Konkani);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GUJ:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Gujarati);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.KAN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Kannada);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MAL:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Malaylam);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ORI:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Oriya);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.PAN:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Punjabi);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ASM:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Assmese);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SLV:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Slovenian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.AKA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Akan);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.TWI:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Twi);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.EWE:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Ewe);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.XSM:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Kasem);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ZHO:
                    // ZHO always maps to the plain Chinese text, with no country check, unlike CHI
                    // and CHS.
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Chinese);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MAY:
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MSA:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Malay);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.LANG888:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Valsalin888);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.GOS:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Gos);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.ALB:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Albanian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.MKD:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Macedonian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.BOS:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Bosnian);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.KAZ:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Kazakhstan);
                case Tizen.TV.Broadcast.TVService.Types.LanguageCode.SMO:
                    return ResourceLanguage.Text(ResourceLanguage.TextType.Smo);
                // Unlisted codes are logged and break out of the switch, so they reach the
                // Undefined return after it instead of throwing.
                default:
                    FSLogger.Debug("Undefiend Code or Wrong type !!!: " + code.ToString());
                    break;
            }
            return ResourceLanguage.Text(ResourceLanguage.TextType.Undefined);
        }
    }

    /// <summary>
    /// Holds extension methods for this namespace only, since the class is internal.
    /// </summary>
    internal static class Ext
    {
        /// <summary>
        /// Returns the live target of a weak reference, or null once it has been collected; calling
        /// it on a null reference throws, because the extension calls TryGetTarget on the reference
        /// itself.
        /// </summary>
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            T target;
            target = null;
            if (reference.TryGetTarget(out target))
            {
                return target;
            }
            else
            {
                return null;
            }
        }
    }
}

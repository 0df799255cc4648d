/*
 * Menu entry that opens the audio-language settings page. It starts enabled unless dimmed. On
 * selection it reports the selection, stops if AudioLangCommon.ShowDisableInfomation returns true,
 * and otherwise launches the setting app with either the ISDB or the DVB entry, chosen from the
 * configured region and, for some regions, the country.
 */
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AudioLangMenuItem : CompSettingMenuBase
    {
        private bool flagDim;
        private Element parent;

        /// <summary>
        /// flagDim is kept for OnSelected, which passes it to AudioLangCommon, and its inverse
        /// becomes Enable, so a dimmed entry is created disabled.
        /// </summary>
        public AudioLangMenuItem(Element parent, bool flagDim)
        {
            FSLogger.Debug($"flagDim: {flagDim}");
            ID = "AudioLanguageSetting";
            this.parent = parent;
            this.flagDim = flagDim;
            Enable = (!flagDim);
        }

        override public void Update()
        {
            Title = ResourceAudioLang.Text(ResourceAudioLang.TextType.AudioOption);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EDEN_GO_TO_AUDIO_OPTIONS";
        }

        /// override MenuItem default action
        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);

            // A true result ends the selection here, so no setting app is launched for that case.
            if (AudioLangCommon.ShowDisableInfomation(flagDim))
            {
                FSLogger.Debug("ShowDisableInfomation");
                return;
            }

            if (IsIsdbAudioSpec())
            {
                FSLogger.Debug("Launch menu with value of audio-language-isdb");
                CompSettingCommon.LaunchSettingApp("audio-language-isdb", CompSettingCommon.RelocateType.None);
            }
            else
            {
                FSLogger.Debug("Launch menu with value of audio-language-dvb-entry");
                CompSettingCommon.LaunchSettingApp("audio-language-dvb-entry", CompSettingCommon.RelocateType.None);
            }
        }

        /// <summary>
        /// Returns true when the REGION_KIND config value, cast to SystemInfoRegionE, is one of the
        /// regions listed under the ISDB spec; any region not listed falls to default and returns
        /// false.
        /// </summary>
        private bool IsIsdbAudioSpec()
        {
            int systemInfoRegion;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.REGION_KIND, out systemInfoRegion);
            SystemInfoRegionE region = (SystemInfoRegionE)systemInfoRegion;
            FSLogger.Debug("KEY_REGION_KIND: " + systemInfoRegion + " /systemInfoRegion: " + region);

            switch (region)
            {
                /* ISDB Audio Language Spec */
                case SystemInfoRegionE.ARG:
                case SystemInfoRegionE.BR:
                case SystemInfoRegionE.CH__:
                case SystemInfoRegionE.CO_:
                case SystemInfoRegionE.CR_:
                case SystemInfoRegionE.DR_:
                case SystemInfoRegionE.ELS:
                case SystemInfoRegionE.PA_:
                    return true;

                /* Latin AMERICA region = v4 need to check detail country */
                case SystemInfoRegionE.LATIN2:
                case SystemInfoRegionE.LATIN3:
                case SystemInfoRegionE.LATIN5:
                    // For these regions the region alone does not decide, so COUNTRY_SETTING is
                    // read. BRAZIL or SOUTH_KOREA choose the DVB entry, and any other country
                    // chooses ISDB; for example, LATIN3 with country BRAZIL returns false.
                    int countrySetting;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COUNTRY_SETTING, out countrySetting);
                    SystemInfoCountryE country = (SystemInfoCountryE)countrySetting;
                    FSLogger.Debug("KEY_COUNTRY_SETTING: " + countrySetting + " /systemInfoCountry: " + country);

                    if (country == SystemInfoCountryE.BRAZIL ||
                        country == SystemInfoCountryE.SOUTH_KOREA)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                /* NOT ISDB Audio Language Spec */
                case SystemInfoRegionE.AP_:
                case SystemInfoRegionE.CL_:
                case SystemInfoRegionE.EG_:
                case SystemInfoRegionE.EU_:
                case SystemInfoRegionE.LA_:
                case SystemInfoRegionE.MA_:
                case SystemInfoRegionE.MX_:
                case SystemInfoRegionE.RUS:
                case SystemInfoRegionE.UA_:
                    return false;

                default:
                    return false;
            }
        }
    }
}

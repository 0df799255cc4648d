/*
 * Decides which function service and channel service should handle a Live TV launch parameter, and
 * which key to use for provider-database channel requests. GetBindedService dispatches on the
 * parameter's source. The RF and HDMI paths read tuner and IP/MBR control configuration, the
 * provider source type and the disclaimer state. Each runs a special-case check first and applies
 * the general rule only when that check returns false. The TV Plus path depends on the digital
 * country code and an installed web app, and every result comes back through out parameters that
 * the helpers overwrite by ref.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class LiveTVLayer
    {
        /// <summary>
        /// Define service binding case by param value
        /// </summary>
        /// <param name="param">param data</param>
        /// <param name="funcService">functions service</param>
        /// <param name="chService">channel service</param>
        /// <param name="pdbKey">channel key for pdb request</param>
        public static void GetBindedService(LiveTVParameter param, out FuncService funcService,
            out ChannelService chService, out string pdbKey)
        {
            // Each output starts as Unknown or null, so sources with no case below (RVU, Unknown)
            // return these values, and any helper that leaves an output untouched passes the
            // default through.
            funcService = FuncService.Unknown;
            chService = ChannelService.Unknown;
            pdbKey = null;

            switch (param.Source)
            {
                case ParamSource.RF:
                    BindServiceRFSource(param, ref funcService, ref chService, ref pdbKey);
                    break;
                case ParamSource.TVPlus:
                    BindServiceTVPlus(ref funcService, ref chService, ref pdbKey);
                    break;
                // AV and composite inputs are bound the same way without reading any
                // configuration, and pdbKey stays null for both.
                case ParamSource.AV:
                    funcService = FuncService.Mbr;
                    chService = ChannelService.ContextAware;
                    break;
                case ParamSource.COMP:
                    funcService = FuncService.Mbr;
                    chService = ChannelService.ContextAware;
                    break;
                case ParamSource.HDMI:
                    BindServiceHDMISource(param, ref funcService, ref chService, ref pdbKey);
                    break;
            }
        }

        /// <summary>
        /// Reads a device feature flag from custom system info, logs it at debug level and returns
        /// it unchanged.
        /// </summary>
        public static bool IsDataServiceListSupported()
        {
            var support = system_info.GetCustomBoolean(
                "com.quavilor/featureconf/broadcasting.support_ginga_ncl");
            FSLogger.Debug(string.Format("[support] {0}", support));
            return support;
        }

        private static void BindServiceRFSource(LiveTVParameter param, ref FuncService funcService,
            ref ChannelService chService, ref string pdbKey)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TUNER_CONFIG_SELECTED_MVPD,
                out var selectedMVPD);

            // An enabled TVKey operator overrides every other RF rule, so when this returns true
            // the provider source, IP control and disclaimer checks below are skipped.
            if (CheckServiceTVKeyCase(selectedMVPD, ref funcService, ref chService, ref pdbKey))
            {
                return; //no need further check
            }

            SourceManager.GetInstance().GetProviderSourceType(out var msoSource);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SFGW_IP_MBR_CONTROL,
                out var ipControl);
            var defaultDisclaimer = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();

            FSLogger.Info(string.Format(
                "<<<< {0}.{1} : [MSO Source] {2}, [selected_mvpd] {3} [ipControl] {4} [defaultDisclaimer] {5} >>>>",
                param.Source, param.HdmiPort, msoSource, selectedMVPD, ipControl, defaultDisclaimer));
            // Outside the TVKey case RF always uses the TV app function service, and only the
            // channel service varies.
            funcService = FuncService.TvApp;

            // The provider database is used only when all four conditions hold: the provider
            // source is TV, the disclaimer default is agreed, IP/MBR control is "RF" and the
            // selected MVPD is "livetv_antenna". Any mismatch gives context-aware.
            if (msoSource == SourceType.TV && defaultDisclaimer && ipControl == "RF" &&
                selectedMVPD == "livetv_antenna")
            {
                chService = ChannelService.PdbLiveTV;
                pdbKey = selectedMVPD;
            }
            else
            {
                chService = ChannelService.ContextAware;
            }
        }

        private static bool CheckServiceTVKeyCase(string selectedMVPD, ref FuncService funcService,
            ref ChannelService chService, ref string pdbKey)
        {
            // The operator out values are not used here; only the boolean result decides whether
            // the TVKey case applies.
            if (Singleton<TVKeyManager>.GetInstance().GetTVKeyOperatorInfo(out var name, out var countryCode,
                out var selfMadeCountryCode))
            {
                FSLogger.Info("TVKey operator is enabled. [selected_mvpd] " + selectedMVPD + " ");
                funcService = FuncService.TvKey;
                // With TVKey active, the selected MVPD decides only the channel service, and the
                // function service is TvKey either way.
                if (selectedMVPD == "livetv_tvkey")
                {
                    chService = ChannelService.PdbLiveTV;
                    pdbKey = "livetv_tvkey";
                }
                else
                {
                    chService = ChannelService.ContextAware;
                }

                return true;
            }

            return false;
        }

        private static void BindServiceTVPlus(ref FuncService funcService, ref ChannelService chService,
            ref string pdbKey)
        {
            // These starting values stand whenever the digital country code is non-zero, and in
            // that case pdbKey keeps the null set by GetBindedService.
            funcService = FuncService.TvApp;
            chService = ChannelService.PdbTVPlus;

            var curCountry = LiveTVUtil.GetDigitalCountryCode();
            // A country code of zero switches to an installed-app lookup by store id. If the app
            // is found, its package id becomes pdbKey and the channel service combines web app and
            // database. Otherwise the channel service is database only and pdbKey is null.
            if (curCountry == 0)
            {
                pdbKey = "";
                var appInfo = Singleton<WebAppCommon>.GetInstance()
                    .GetInstalledApplicationByStoreId("3201608010239");
                if (appInfo != null)
                {
                    chService = ChannelService.WebAppAndPdbTVPlus;
                    pdbKey = appInfo.PackageId;
                }
                else
                {
                    chService = ChannelService.PdbTVPlus;
                    pdbKey = null;
                }
            }

            FSLogger.Info(string.Format("TVPlus Channel Layer {0} / {1}", chService, pdbKey));
        }

        private static void BindServiceHDMISource(LiveTVParameter param, ref FuncService funcService,
            ref ChannelService chService, ref string pdbKey)
        {
            SourceManager.GetInstance().GetProviderSourceType(out var msoSource);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SFGW_IP_MBR_CONTROL,
                out var ipControl);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TUNER_CONFIG_SELECTED_MVPD,
                out var selectedMVPD);
            var defaultDisclaimer = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            FSLogger.Info(string.Format(
                "<<<< {0}.{1} : [MSO Source] {2}, [selected_mvpd] {3} [ipControl] {4} [defaultDisclaimer] {5} >>>>",
                param.Source, param.HdmiPort, msoSource, selectedMVPD, ipControl, defaultDisclaimer));

            // MVPD exceptions are checked first, and when one matches, the MBR rule below must not
            // run so that it cannot overwrite the services already chosen.
            if (CheckServiceMVPDCase(
                param,
                msoSource,
                ipControl,
                selectedMVPD,
                ref funcService,
                ref chService,
                ref pdbKey)
            )
            {
                return; // no need further check
            }

            CheckServiceMbrCase(
                param,
                msoSource,
                ipControl,
                selectedMVPD,
                defaultDisclaimer,
                ref funcService,
                ref chService,
                ref pdbKey);
        }

        private static bool CheckServiceMVPDCase(LiveTVParameter param, SourceType msoSource,
            string ipControl, string selectedMVPD,
            ref FuncService funcService, ref ChannelService chService, ref string pdbKey)
        {
            // Exceptions apply only when the provider's source type equals the source this
            // parameter maps to, so for HDMI port 2 the provider must be on that same HDMI input.
            if (msoSource == param.SourceType)
            {
                switch (selectedMVPD)
                {
                    case "livetv_twc":
                        // This case returns true even when ipControl is not "MBR". Then
                        // funcService and chService keep their Unknown defaults and the MBR
                        // fallback is not reached.
                        FSLogger.Info("Exceptional Case [TWC] force to set function & channel service");
                        if (ipControl == "MBR")
                        {
                            funcService = FuncService.Mbr;
                            chService = ChannelService.PdbLiveTV;
                            pdbKey = selectedMVPD;
                        }

                        return true;
                    case "livetv_dish":
                    case "livetv_directv":
                        // These two MVPDs use the HTTP function service only under "IP" control.
                        // Otherwise they still return true and leave the services Unknown.
                        FSLogger.Info(
                            "Exceptional Case [Dish or DirecTV] force to set function & channel service");
                        if (ipControl == "IP")
                        {
                            funcService = FuncService.Http;
                            chService = ChannelService.PdbLiveTV;
                            pdbKey = selectedMVPD;
                        }

                        return true;
                }
            }

            return false;
        }

        private static void CheckServiceMbrCase(LiveTVParameter param, SourceType msoSource,
            string ipControl, string selectedMVPD, bool defaultDisclaimer, ref FuncService funcService,
            ref ChannelService chService, ref string pdbKey)
        {
            // Every HDMI input that reaches this point gets the MBR function service, and the
            // condition below picks only the channel service.
            funcService = FuncService.Mbr;
            // The selected MVPD must name this exact port: for HdmiPort 2 it must equal
            // "livetv_mbr_2", so a provider configured on another port gives context-aware.
            if (msoSource == param.SourceType && defaultDisclaimer && ipControl == "MBR" &&
                selectedMVPD == "livetv_mbr_" + param.HdmiPort)
            {
                chService = ChannelService.PdbLiveTV;
                pdbKey = selectedMVPD;
            }
            else
            {
                chService = ChannelService.ContextAware;
            }
        }
    }
}

/*
 * Wraps single calls to the Hybridcast TVPlus and Live APIs behind static helpers. The three
 * TVPlus helpers each fetch the API, return quietly if it is unavailable, log the boolean result,
 * and log and swallow any exception, so callers get no success signal. The MSO helpers share
 * GetMSOConfig, which queries the full live content config and logs it; HasMSO and GetMSOSource
 * each make their own query.
 */
using System;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class SLiveUtil
    {
        public static void InvokeMyTVPlus()
        {
            try
            {
                FSLogger.Error("InvokeMyTVPlus");
                ITVPlus hcTVPlus = HybridcastAPIFactory.GetTVPlusAPI();
                if (hcTVPlus == null)
                {
                    FSLogger.Error("Can't get TVPlus API.");
                    return;
                }

                // The result is only logged, not returned.
                bool bResult = hcTVPlus.SetMyTvplus(true);
                FSLogger.Error($"SetMyTvplus return: {bResult}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public static void InvokeSetDeeplink(string deeplink)
        {
            try
            {
                FSLogger.Error($"InvokeSetDeeplink '{deeplink}'");
                ITVPlus hcTVPlus = HybridcastAPIFactory.GetTVPlusAPI();
                if (hcTVPlus == null)
                {
                    FSLogger.Error("Can't get TVPlus API.");
                    return;
                }

                // The deeplink is passed through unchanged, including null or empty values, and
                // the result is only logged.
                bool bResult = hcTVPlus.SetDeepLink(deeplink);
                FSLogger.Error($"SetDeepLink return: {bResult}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public static void TuneToLastTVPlus()
        {
            try
            {
                FSLogger.Error($"TuneToLastTVPlus");

                ITVPlus hcTVPlus = HybridcastAPIFactory.GetTVPlusAPI();
                if (hcTVPlus == null)
                {
                    FSLogger.Error("Can't get TVPlus API.");
                    return;
                }

                // The call made is LaunchTVPlusHomeScreen, and this helper passes no channel.
                bool bResult = hcTVPlus.LaunchTVPlusHomeScreen();
                FSLogger.Error($"LaunchTVPlusHomeScreen return: {bResult}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public static bool HasMSO()
        {
            LiveMSOConfigAttribute hcMsoCfg = GetMSOConfig();
            if (hcMsoCfg != null)
            {
                // A config object alone is not enough: MSO counts as set only when its JSON
                // additional info is non-null, even if that string is empty.
                if (hcMsoCfg.AdditionalInfoWithJsonFormat != null)
                {
                    FSLogger.Debug($"MSO is SET in this target.");
                    return true;
                }
            }

            FSLogger.Debug($"MSO is NOT SET in this target.");
            return false;
        }

        public static SourceType GetMSOSource()
        {
            LiveMSOConfigAttribute hcMsoCfg = GetMSOConfig();
            if (hcMsoCfg != null)
            {
                FSLogger.Debug($"MSO IS SET to {hcMsoCfg.SourceType}.");
                return (SourceType)hcMsoCfg.SourceType;
            }
            else
            {              
                FSLogger.Debug($"MSO is NOT SET in this target.");
                // -1 signals that no MSO config could be read; callers must test for it before
                // using the value as a real source.
                return (SourceType)(-1); 
            }
        }

        private static LiveMSOConfigAttribute GetMSOConfig()
        {
            LiveMSOConfigAttribute configMsoAttribute = null;

            try
            {
                ILive hcLive = HybridcastAPIFactory.GetLiveAPI();
                if (hcLive != null)
                {
                    // Returns null when the Live API is unavailable; exceptions from this query
                    // are logged below, not rethrown.
                    hcLive.GetLiveContentConfig(LiveContentActivity.Full, out configMsoAttribute);
                    DumpMSOInfo(configMsoAttribute);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return configMsoAttribute;
        }

        private static void DumpMSOInfo(LiveMSOConfigAttribute msoAttr)
        {
            FSLogger.Debug($"------------------ MSO Info --------------------- BEGIN");
            FSLogger.Debug($"[AntennaMode] " + msoAttr.AntennaMode.ToString());
            FSLogger.Debug($"[DeviceType] " + msoAttr.DeviceType);
            FSLogger.Debug($"[SourceType] " + msoAttr.SourceType.ToString());
            FSLogger.Debug($"[ServiceMode] " + msoAttr.ServiceMode.ToString());
            FSLogger.Debug($"[Headend] " + msoAttr.Headend);
            FSLogger.Debug($"[ZipCode] " + msoAttr.ZipCode);

            FSLogger.Debug($"[AdditionalInfoWithJsonFormat] BEGIN");
            if (msoAttr.AdditionalInfoWithJsonFormat != null)
            {
                // The verbatim string matches a literal backslash followed by n, so escaped line
                // breaks in the JSON are expanded into real ones for readable log output; the
                // attribute's own string is left as it was.
                string replaced = msoAttr.AdditionalInfoWithJsonFormat.Replace(@"\n", "\n");
                FSLogger.Debug(replaced);
            }
            FSLogger.Debug($"[AdditionalInfoWithJsonFormat] END");

            FSLogger.Debug($"------------------ MSO Info --------------------- END");
        }
    }
}

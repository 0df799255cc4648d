/*
 * The private constructor of the singleton chooses the channel-number formatting rules once. It
 * reads the region and country settings and stores one factory in channelInfoFactory, which
 * ChannelNumberString then uses. Region decides first. Country is consulted only for the
 * Australia/New Zealand DVB-T group and for regions that have no case of their own. A setting
 * changed later has no effect on an instance that already exists.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class ChannelInfo : Singleton<ChannelInfo>
    {
        private ChannelInfo()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RegionKind, out int regionKind);
            SystemInfoRegionE systemInfoRegion = (SystemInfoRegionE)regionKind;
            FSLogger.Debug(string.Format("reginKind: {0}, systemInfoRegion: {1}", regionKind, systemInfoRegion));

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CountrySetting, out int country);
            SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)country;
            FSLogger.Debug(string.Format("country: {0}, systemInfoCountry: {1}", country, systemInfoCountry));

            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.BR:
                case SystemInfoRegionE.DVB_PT:
                case SystemInfoRegionE.DVB_ES:
                case SystemInfoRegionE.DVB_IT:
                case SystemInfoRegionE.DVB_DE:
                case SystemInfoRegionE.DVB_HU:
                case SystemInfoRegionE.DVB_FR:
                case SystemInfoRegionE.DVB_TR:
                case SystemInfoRegionE.DVB_EG:
                    // The BR factory gives a dot separator and a two-digit major, so major 7 with
                    // minor 1 reads "07.1". Minor validity stays the base rule of 1 to 999.
                    channelInfoFactory = new ChannelInfoFactoryBR();
                    break;
                case SystemInfoRegionE.Australia_DVBT:
                case SystemInfoRegionE.Australia_DVBT2:
                case SystemInfoRegionE.NewZeland_DVBT2:
                    // Within this group, NZ, FI, SE and DK get the BR format. Every other country
                    // gets DVB, which never shows a minor.
                    switch (systemInfoCountry)
                    {
                        // DVB_T_BR
                        case SystemInfoCountryE.NZ:
                        case SystemInfoCountryE.FI:
                        case SystemInfoCountryE.SE:
                        case SystemInfoCountryE.DK:
                            channelInfoFactory = new ChannelInfoFactoryBR();
                            break;
                        // DVB_T_ELSE
                        default:
                            channelInfoFactory = new ChannelInfoFactoryDVB();
                            break;
                    }
                    break;
                case SystemInfoRegionE.US:
                case SystemInfoRegionE.Canada:
                case SystemInfoRegionE.Mexico:
                    // ATSC keeps the hyphen but accepts minor 0 for Air and Cable0 channels, so
                    // major 5 with minor 0 gives "5-0".
                    channelInfoFactory = new ChannelInfoFactoryATSC();
                    break;
                case SystemInfoRegionE.EU_OUV_1:
                case SystemInfoRegionE.EU_OUV_3:
                case SystemInfoRegionE.Ukraine:
                    // The base factory prints an unpadded major and a hyphen, and shows the minor
                    // only when it is 1 to 999.
                    channelInfoFactory = new ChannelInfoFactoryBase();
                    break;
                default:
                    // A region without its own case is decided by country: PR gets ATSC, and all
                    // others get DVB.
                    switch (systemInfoCountry)
                    {
                        // Use ATSC
                        case SystemInfoCountryE.PR:
                            channelInfoFactory = new ChannelInfoFactoryATSC();
                            break;
                        // Use DVB
                        default:
                            channelInfoFactory = new ChannelInfoFactoryDVB();
                            break;
                    }
                    break;
            }
        }
    }
}

/*
 * ATSC minor rule: Air and Cable0 channels accept any minor below 1000, including 0, so major 7
 * and minor 0 show as "7-0". Other channel types keep the 1-to-999 range. The channel type comes
 * from the preceding Reset call.
 */
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class ChannelInfoFactoryATSC : ChannelInfoFactoryBase
    {
        public ChannelInfoFactoryATSC()
        {
        }

        public override bool CheckValidMinor(int minor)
        {
            FSLogger.Debug(string.Format("currentChannelType: {0}, minor: {1}", currentChannelType, minor));
            if (currentChannelType == ChannelType.Air || currentChannelType == ChannelType.Cable0)
            {
                if (minor < 1000)
                {
                    return true;
                }
            }
            else
            {
                if (minor > 0 && minor < 1000)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Rejects every minor, so channels print as the bare major, padded to four digits only for ASVC
 * 1100–1999.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    // Use DVB
    internal class ChannelInfoFactoryDVB : ChannelInfoFactoryBase
    {
        public ChannelInfoFactoryDVB()
        {
        }

        public override bool CheckValidMinor(int minor)
        {
            return false;
        }
    }
}

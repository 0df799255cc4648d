/*
 * Zero-padded two-digit major with a dot separator, so 7 and 1 give "07.1". Minors still need to
 * be 1 to 999.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    // Use BR, DVB_T etc
    internal class ChannelInfoFactoryBR : ChannelInfoFactoryBase
    {
        public ChannelInfoFactoryBR()
        {
        }

        public override string Separator()
        {
            return ".";
        }

        public override int MajorDigit()
        {
            return 2;
        }
    }
}

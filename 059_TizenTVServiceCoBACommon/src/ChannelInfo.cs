/*
 * Turns a major/minor pair into display text through the factory the constructor chose. The
 * factory supplies the major padding, whether the minor counts as valid, and the separator.
 */
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class ChannelInfo : Singleton<ChannelInfo>
    {
        /// <summary>
        /// Set once by the constructor and never replaced; every formatting call goes through it.
        /// </summary>
        private ChannelInfoFactoryBase channelInfoFactory;

        public string ChannelNumberString(ServiceMode serviceMode, ChannelType channelType, int major, int minor)
        {
            FSLogger.Debug(string.Format("serviceMode: {0}, channelType: {1}, major: {2}, minor: {3}", serviceMode, channelType, major, minor));
            // Reset must come first, because ATSC's CheckValidMinor reads the channel type that
            // Reset stores.
            channelInfoFactory.Reset(channelType, major, minor);

            string channelString;
            int majorDigit = channelInfoFactory.MajorDigit();
            var displayMinor = true;
            if (channelInfoFactory.CheckValidMinor(minor) == false)
            {
                displayMinor = false;
                // When the minor is rejected, only the major is shown. An ASVC major in 1100..1999
                // drops 1000 and pads to four digits, so 1105 becomes "0105". Any other major
                // prints unpadded.
                if (serviceMode == ServiceMode.ASVC && major >= 1100 && major <= 1999)
                {
                    majorDigit = 4;
                    major = major - 1000;
                }
                else
                {
                    majorDigit = 0;
                }
            }

            // Only 2 and 4 pad; 1 and 0 both print the plain number. With BR, major 3 and minor 2
            // give "03.2".
            switch (majorDigit)
            {
                case 2:
                    channelString = major.ToString("D2");
                    break;
                case 4:
                    channelString = major.ToString("D4");
                    break;
                default:
                    channelString = major.ToString();
                    break;
            }

            if (displayMinor)
            {
                channelString += channelInfoFactory.Separator() + minor.ToString();
            }

            FSLogger.Debug("channelString: " + channelString);

            return channelString;
        }
    }
}

/*
 * Default rules that ChannelNumberString reaches through virtual methods: hyphen separator,
 * unpadded major, and a minor shown only when it is 1 to 999, so 0 or 1000 hides it. Subclasses
 * replace single methods.
 */
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class ChannelInfoFactoryBase
    {
        /// <summary>
        /// -1 marks that Reset has not run yet; Reset overwrites all three fields on every format
        /// call.
        /// </summary>
        protected ChannelType currentChannelType = (ChannelType)(-1);
        protected int currentMajor = -1;
        protected int currentMinor = -1;

        public virtual string Separator()
        {
            return "-";
        }

        public virtual bool CheckValidMinor(int minor)
        {
            FSLogger.Debug(string.Format("minor: {0}", minor));
            if (minor > 0 && minor < 1000)
            {
                return true;
            }
            return false;
        }

        public virtual void Reset(ChannelType channelType, int major, int minor)
        {
            FSLogger.Debug(string.Format("channelType: {0}, major: {1}, minor: {2}", channelType, major, minor));
            currentChannelType = channelType;
            currentMajor = major;
            currentMinor = minor;
        }

        public virtual int MajorDigit()
        {
            return 1;
        }
    }
}

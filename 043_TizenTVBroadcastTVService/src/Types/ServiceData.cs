using System;
using System.Reflection;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The tags of a service's data. A tag is also the criteria column of the same datum, so a
    /// Fetch, Where or OrderBy on a column works on the value of the same number.
    /// </summary>
    public enum ServiceDataTag
    {
        ChannelType = 1,
        ServiceId = 2,
        Major = 4,
        Minor = 5,
        ServiceName = 9,
        ColorRemoteChannelCaption = 10,
    }

    /// <summary>
    /// One service (channel) as the TV service describes it. Each datum is a tagged field, so a reply
    /// fills it node by node and Get reads any of them by its tag.
    /// </summary>
    public class ServiceData : IDisposable
    {
        [Tag((short)ServiceDataTag.ChannelType)]
        public ChannelType channelType = ChannelType.INVALID;

        [Tag((short)ServiceDataTag.ServiceId)]
        public ulong serviceId;

        [Tag((short)ServiceDataTag.Major)]
        public ushort major;

        [Tag((short)ServiceDataTag.Minor)]
        public int minor;

        [Tag((short)ServiceDataTag.ServiceName)]
        public string serviceName = "";

        [Tag((short)ServiceDataTag.ColorRemoteChannelCaption)]
        public string colorRemoteChannelCaption = "";

        /// <summary>The datum of the tag, or null when the service carries no such datum.</summary>
        public object Get(ServiceDataTag tag)
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                TagAttribute attribute = field.GetCustomAttribute<TagAttribute>(false);
                if (attribute != null && attribute.Tag == (short)tag)
                {
                    return field.GetValue(this);
                }
            }

            return null;
        }

        public ulong GetServiceId() => serviceId;

        public void SetServiceId(ulong value) => serviceId = value;

        public ushort GetMajor() => major;

        public void SetMajor(ushort value) => major = value;

        public int GetMinor() => minor;

        public void SetMinor(int value) => minor = value;

        public ChannelType GetChannelType() => channelType;

        public void SetChannelType(ChannelType value) => channelType = value;

        public string GetServiceName() => serviceName;

        public void SetServiceName(string value) => serviceName = value;

        /// <summary>The data are managed only; there is nothing native to release.</summary>
        public void Dispose()
        {
        }
    }
}

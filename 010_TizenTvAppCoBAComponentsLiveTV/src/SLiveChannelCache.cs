/*
 * Plain data holders with no logic: SLiveChannelInfo carries one channel's name, numbers, service
 * ID and icon URL, and SLiveChannelCache keys such entries by string under one source.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class SLiveChannelInfo
    {
        public string ChannelName = null;
        public int Major = 0;
        public int Minor = 0;
        public string ServiceID = null;
        public string IconUrl = null;
    }

    public class SLiveChannelCache
    {
        public SourceType MSOSource = SourceType.Undefined;
        public Dictionary<string, SLiveChannelInfo> Entry = new Dictionary<string, SLiveChannelInfo>();
    }
}

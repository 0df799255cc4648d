using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    /// <summary>
    /// The live channels of the broadcast service and its operator (MSO) configuration.
    /// </summary>
    public interface ILive
    {
        bool GetTunableChannelList(LiveContentActivity activityID, out List<LiveChannelAttribute> channels);

        bool GetFeaturedChannels(LiveContentActivity activityID, out List<LiveChannelAttribute> channels);

        bool GetLiveContentConfig(LiveContentActivity activityID, out LiveMSOConfigAttribute config);
    }

    /// <summary>
    /// Maps the service's channels to the TV's broadcast service ids.
    /// </summary>
    public interface IServiceFinder
    {
        bool GetServiceIDByLiveChannel(LiveContentActivity activityID, LiveChannelAttribute liveChannel, out ulong serviceID);
    }
}

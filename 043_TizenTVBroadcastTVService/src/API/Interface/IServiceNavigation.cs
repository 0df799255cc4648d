/*
 * Contract for navigation state with int status returns. Results go into caller-supplied objects,
 * such as a ServiceData or a List of ServiceData, or into ref parameters. The list, count and
 * current-service queries come in pairs, one taking an explicit TvMode and list type and one
 * without them. A CriteriaHelper chooses which services are fetched or counted.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The TV mode, the current service and the service lists of one profile.</summary>
    public interface IServiceNavigation : IDisposable
    {
        int GetTvMode(TvMode tvMode);

        /// <summary>
        /// A caller that does not name itself is passed as the literal NoAppId.
        /// </summary>
        int SetTvMode(TvMode tvMode, string appID = "NoAppId");

        int SetTvModeInfo(TvMode tvMode, bool cacheOnly);

        int GetCurrentServiceInfo(TvMode tvMode, CriteriaHelper fetchCriteria, ServiceData service);

        int GetCurrentServiceInfo(CriteriaHelper fetchCriteria, ServiceData service);

        /// <summary>
        /// The list type defaults to Displayable, and includeDefaultCurrent defaults to false.
        /// </summary>
        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services, TvMode tvMode, ServiceListType serviceListType = ServiceListType.Displayable, bool includeDefaultCurrent = false);

        int GetServiceList(CriteriaHelper criteria, List<ServiceData> services);

        int GetServiceCount(CriteriaHelper criteria, ref int count, TvMode tvMode, ServiceListType serviceListType = ServiceListType.Displayable);

        int GetServiceCount(CriteriaHelper criteria, ref int count);

        int GetLatestRFService(ref ulong serviceId, TvMode tvMode);

        int GetLatestTvPlusService(ref ulong serviceId, TvMode tvMode);
    }
}

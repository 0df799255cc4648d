/*
 * Contract of int-returning calls in which a CriteriaHelper selects the services to find, count or
 * delete. FindService fills the ServiceData it is given rather than returning a new one.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The stored services (channel list): find and count services.</summary>
    public interface IService : IDisposable
    {
        int FindService(CriteriaHelper criteria, ServiceData service, bool onlyStored);

        int GetServiceCount(CriteriaHelper criteria, ref int Count);

        int InsertServiceList(List<ServiceData> services);

        int DeleteServiceList(CriteriaHelper criteria, bool forceDelete);
    }
}

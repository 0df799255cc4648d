/*
 * Contract for looking up service names. Each method returns a bool and writes the name through a
 * ref string, and GetServiceName defaults remembered to true.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The names of services.</summary>
    public interface IServiceDataUtility : IDisposable
    {
        bool GetServiceName(ulong serviceId, ref string serviceName, bool remembered = true);

        bool GetMultilanguageServiceName(ServiceData serviceData, ref string serviceName, LanguageCode preferLang);
    }
}

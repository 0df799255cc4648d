/*
 * Carries a service count as event data, defaulting to zero.
 */
using System;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class ServiceListChangedEventArgs : EventArgs
    {
        public int TotalServiceData = 0;
    }
}

// Stand-in for Tizen.Applications.Exceptions.LaunchRejectedException: what a launch request that the
// platform refuses throws.
using System;

namespace Tizen.Applications.Exceptions
{
    public class LaunchRejectedException : InvalidOperationException
    {
        public LaunchRejectedException(string message) : base(message)
        {
        }
    }
}

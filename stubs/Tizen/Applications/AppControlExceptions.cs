// Stand-in for the exceptions of Tizen.Applications.Exceptions that a launch request can throw beside
// LaunchRejectedException: the caller lacks the privilege, or no application takes the request.
using System;

namespace Tizen.Applications.Exceptions
{
    public class PermissionDeniedException : InvalidOperationException
    {
        public PermissionDeniedException(string message) : base(message)
        {
        }
    }

    public class AppNotFoundException : InvalidOperationException
    {
        public AppNotFoundException(string message) : base(message)
        {
        }
    }
}

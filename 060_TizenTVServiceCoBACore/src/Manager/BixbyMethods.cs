/*
 * Indexes Bixby handler methods; NumOfBixbyMethods equals 3, the count of entries before it.
 */
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal enum BixbyMethods
    {
        CompleteApplicationStateRequestHandler = 0,
        CompleteExecutionRequestHandler,
        Dispose,
        NumOfBixbyMethods
    }
}

/*
 * Maps a native connection result code to a .NET exception and throws it. Every path throws,
 * including for a success code, so this should be called only after a call has failed.
 */
using System;
using Tizen.Network.Connection;

namespace Tizen.TV.Network.TVConnection
{
    /// <summary>
    /// Turns a failed network call's ConnectionError code into the exception the APIs throw.
    /// </summary>
    internal static class TVConnectionErrorFactory
    {
        internal static void ThrowConnectionException(int errorCode)
        {
            // The cast never fails. A value with no named member stays as its number, reaches the
            // default case and appears in the message as digits.
            ConnectionError error = (ConnectionError)errorCode;
            // A named code puts the member's name in the message; for example, InvalidParameter
            // gives "Invalid parameter: InvalidParameter".
            switch (error)
            {
                case ConnectionError.InvalidParameter:
                    throw new ArgumentException("Invalid parameter: " + error);
                case ConnectionError.OutOfMemory:
                    throw new OutOfMemoryException("Out of memory: " + error);
                case ConnectionError.PermissionDenied:
                    throw new UnauthorizedAccessException("Permission denied: " + error);
                case ConnectionError.NotSupported:
                    throw new NotSupportedException("Not supported: " + error);
                default:
                    throw new InvalidOperationException("Network operation failed: " + error);
            }
        }
    }
}

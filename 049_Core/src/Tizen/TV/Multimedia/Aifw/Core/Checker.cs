/*
 * Extension helpers that turn native failure codes and zero handles into exceptions. VerifyHandle
 * routes through VerifyOperation, so both throw InvalidOperationException carrying the caller's
 * message.
 */
using System;
using static Interop;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    static class Checker
    {
        internal static void VerifyOperation(this AifwCoreResult result, string message)
        {
            if (result == AifwCoreResult.Fail)
            {
                throw new InvalidOperationException(message);
            }
        }

        internal static void VerifyHandle(this IntPtr ptr, string message)
        {
            if (ptr == IntPtr.Zero)
            {
                AifwCoreResult.Fail.VerifyOperation(message);
            }
        }

        /// <summary>
        /// Throws ObjectDisposedException when the handle is zero or the disposed flag is set. The
        /// ref parameter is only read.
        /// </summary>
        internal static void ValidateObject(ref IntPtr obj, bool disposed)
        {
            if ((obj == IntPtr.Zero) || disposed)
                throw new ObjectDisposedException("The instance is disposed or not created yet.");
        }
    }
}

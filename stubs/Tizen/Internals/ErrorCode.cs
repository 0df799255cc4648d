// Stand-in for the platform's common error codes (Tizen.Internals.Errors): the values that native
// libraries return, from the C library's errno numbers.
namespace Tizen.Internals.Errors
{
    public enum ErrorCode
    {
        None = 0,
        OutOfMemory = -12,
        PermissionDenied = -13,
        InvalidParameter = -22,
        NotSupported = -95,
    }
}

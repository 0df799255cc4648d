namespace Tizen.TV.Security.SecureIME
{
    /// <summary>
    /// Result of the secure input calls; None is success.
    /// </summary>
    public enum ErrorType
    {
        None = 0,
    }
}

namespace Tizen.TV.Security.SecureStorage
{
    /// <summary>
    /// Result of the secure storage calls; None is success.
    /// </summary>
    public enum ErrorType
    {
        None = 0,
    }

    /// <summary>
    /// Where in the item a read or write starts.
    /// </summary>
    public enum OffsetType
    {
        Zero = 0,
    }

    /// <summary>
    /// How an item is stored.
    /// </summary>
    public enum OptionType
    {
        None = 0,
    }
}

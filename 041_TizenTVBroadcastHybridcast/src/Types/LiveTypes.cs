namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    /// <summary>
    /// The content activity (the screen slot) a live request is made for.
    /// </summary>
    public enum LiveContentActivity
    {
        SlotUnknown = -1,
        Full = 0,
        OTHER = 1,
    }

    /// <summary>
    /// The TV source of an operator's channels.
    /// </summary>
    public enum Source
    {
        Undefined = -1,
    }

    public enum AntennaMode
    {
        Undefined = -1,
    }

    public enum ServiceMode
    {
        Unknown = -1,
    }
}

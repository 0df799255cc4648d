namespace Tizen.TV.Broadcast.TVService.Types.Exceptions
{
    /// <summary>The result of a source change.</summary>
    public enum SourceError
    {
        NO_ERROR = 0,
    }
}

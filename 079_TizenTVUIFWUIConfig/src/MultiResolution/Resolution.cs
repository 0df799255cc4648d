namespace Tizen.TV.UIFW.UIConfig.MultiResolution
{
    /// <summary>
    /// The UI's resolutions. Its one importer (013's Program) names nothing of it yet: this class
    /// only holds the namespace.
    /// </summary>
    internal static class Resolution
    {
    }
}

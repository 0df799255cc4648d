namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>
    /// The UI's units. Its one importer (047's Selection, by a static import) asks nothing of it yet.
    /// </summary>
    public static class UnitManager
    {
    }
}

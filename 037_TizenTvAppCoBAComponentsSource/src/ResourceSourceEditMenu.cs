namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static partial class ResourceSource
    {
    }
}

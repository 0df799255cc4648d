/*
 * Enums for where a banner appears and whether an instance exists.
 */
namespace Com.Quavilor.TV.NotificationApp
{
    public enum BannerDisplayLocation
    {
        Center,
        TopRight
    }
    public enum InstanceState
    {
        Destroyed,
        Created
    }
}

/*
 * Callbacks that BixbyManager calls with a voice item; returning true reports success.
 */
namespace Com.Quavilor.TV.Aod.Voice
{
    public interface IBixbyListener
    {
        bool BixbyLauncherOpen(string command);
        bool BixbySettingsOpen(string command);

        bool BixbySettingsClose(string command);
    }
}

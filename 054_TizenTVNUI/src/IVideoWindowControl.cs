using System;

namespace Tizen.TV.NUI.VideoWindowControl
{
    /// <summary>
    /// The window that a player's video is shown in: its area and the native window that holds it.
    /// Implemented by the TV player's display settings (050 Tizen.TV.Multimedia.PlayerDisplaySettings).
    /// </summary>
    public interface IVideoWindowControl
    {
        void SetDisplayArea(int x, int y, int width, int height);

        void SetEcoreWindowHandle(IntPtr handle);
    }
}

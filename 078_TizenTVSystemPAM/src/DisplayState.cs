/*
 * Three states the display can be in: none, video, graphics.
 */
using Tizen.NUI;
using Tizen.TV.Multimedia;

namespace Tizen.TV.System.PAM
{
    public enum DisplayState
    {
        DisplayNone,
        DisplayVideo,
        DisplayGraphics
    }
}

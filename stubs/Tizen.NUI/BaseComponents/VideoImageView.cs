// Stand-in for the TV toolkit's VideoImageView: an image view that shows the frames of a media player
// (Tizen.Multimedia.Player) given by its native handle. Nothing is decoded or drawn: it keeps the
// player it is set to show.
using System;

namespace Tizen.NUI.BaseComponents
{
    public class VideoImageView : ImageView
    {
        /// <summary>The kind and native handle of the player shown, or null and zero.</summary>
        public Type PlayerType { get; private set; }
        public IntPtr PlayerHandle { get; private set; }

        public void SetPlayerHandle(Type playerType, IntPtr handle)
        {
            PlayerType = playerType;
            PlayerHandle = handle;
        }

        public void UnSetPlayerHandle()
        {
            PlayerType = null;
            PlayerHandle = IntPtr.Zero;
        }
    }
}

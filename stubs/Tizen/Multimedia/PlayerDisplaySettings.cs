// Stand-in for Tizen.Multimedia.PlayerDisplaySettings and its geometry types: the display mode and
// the region of interest of a player's video, kept; nothing is shown.
using System;

namespace Tizen.Multimedia
{
    public struct Rectangle
    {
        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public override string ToString() => $"X={X}, Y={Y}, Width={Width}, Height={Height}";
    }

    public struct Size
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public override string ToString() => $"Width={Width}, Height={Height}";
    }

    public enum PlayerDisplayMode
    {
        LetterBox,
        Roi = 5,
    }

    public class PlayerDisplaySettings
    {
        protected internal PlayerDisplaySettings(Player player)
        {
            Player = player ?? throw new ArgumentNullException(nameof(player));
        }

        public Player Player { get; }

        public PlayerDisplayMode Mode { get; set; } = PlayerDisplayMode.LetterBox;

        private Rectangle roi;

        /// <summary>Sets the region of interest of the video; the mode must be Roi.</summary>
        public void SetRoi(Rectangle roi)
        {
            if (Mode != PlayerDisplayMode.Roi)
                throw new InvalidOperationException("Mode is not set to Roi");
            if (roi.Width <= 0 || roi.Height <= 0)
                throw new ArgumentOutOfRangeException(nameof(roi), roi, "The width and the height must be greater than zero.");
            this.roi = roi;
        }
    }
}

// Stand-in for the TV's photo analysis service (Tizen.TV.Service.PhotoAnalysis), which finds the part of a
// photo worth keeping when it is cut to another shape. There is no analysis engine here: Run answers the
// largest region of the asked shape in the middle of the photo, whose size it reads from the file's PNG or
// JPEG header.
using System;
using System.IO;

namespace Tizen.TV.Service.PhotoAnalysis
{
    /// <summary>The shape asked for (Width x Height) and, in a result, a region of the photo.</summary>
    public class PhotoRect
    {
        public int Sx { get; set; }
        public int Sy { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>The regions found, one per photo.</summary>
    public class TypeResultInfo
    {
        public int[] Sx { get; set; } = new int[0];
        public int[] Sy { get; set; } = new int[0];
        public int[] Width { get; set; } = new int[0];
        public int[] Height { get; set; } = new int[0];
    }

    public static class PhotoAnalysis
    {
        public static void Init()
        {
        }

        /// <summary>For each of the first count photos, the region of its rectangle's shape.</summary>
        public static void Run(string[] src, PhotoRect[] dstRect, ref TypeResultInfo result, int count = 1)
        {
            result = new TypeResultInfo { Sx = new int[count], Sy = new int[count], Width = new int[count], Height = new int[count] };
            for (int i = 0; i < count; i++)
            {
                ReadSize(src[i], out int width, out int height);
                double shape = (double)dstRect[i].Width / dstRect[i].Height;
                int w = Math.Min(width, (int)(height * shape));
                int h = Math.Min(height, (int)(width / shape));
                result.Sx[i] = (width - w) / 2;
                result.Sy[i] = (height - h) / 2;
                result.Width[i] = w;
                result.Height[i] = h;
            }
        }

        private static void ReadSize(string path, out int width, out int height)
        {
            byte[] data = File.ReadAllBytes(path);
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return;
            }
            // JPEG: the frame header (SOF0..SOF15 but DHT, JPG and DAC) holds the height, then the width.
            for (int at = 2; at + 9 < data.Length && data[at] == 0xFF; at += 2 + (data[at + 2] << 8 | data[at + 3]))
            {
                byte marker = data[at + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = data[at + 5] << 8 | data[at + 6];
                    width = data[at + 7] << 8 | data[at + 8];
                    return;
                }
            }
            throw new InvalidDataException("not a PNG or JPEG photo: " + path);
        }
    }
}

/*
 * Decodes a PNG file with BigGustave and averages its pixels, each channel weighted by the pixel's
 * alpha. Example: an opaque red pixel and a fully transparent white one give r = 255·1 + 255·0 =
 * 255 and weight 1. That makes Color(1, 0, 0, 1). An image with no visible pixel gives transparent
 * black; any other result is opaque.
 */
using System.IO;
using BigGustave;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Picks the colour of an image: the mean of its pixels, weighted by their opacity (a PNG file).
    /// </summary>
    public class ImageColorPicker
    {
        public static ImageColorPicker Instance { get; } = new ImageColorPicker();

        public Tizen.NUI.Color GetImageColorPick(string imagePath)
        {
            Png png;
            // The file is closed once it is decoded, before the pixel loop; a missing path throws
            // from File.OpenRead.
            using (FileStream file = File.OpenRead(imagePath))
            {
                png = Png.Open(file);
            }

            double r = 0, g = 0, b = 0, weight = 0;
            for (int y = 0; y < png.Height; y++)
            {
                for (int x = 0; x < png.Width; x++)
                {
                    Pixel pixel = png.GetPixel(x, y);
                    double a = pixel.A / 255.0;
                    r += pixel.R * a;
                    g += pixel.G * a;
                    b += pixel.B * a;
                    weight += a;
                }
            }
            if (weight == 0)
            {
                return new Tizen.NUI.Color(0, 0, 0, 0);
            }
            return new Tizen.NUI.Color((float)(r / weight / 255), (float)(g / weight / 255), (float)(b / weight / 255), 1);
        }
    }
}

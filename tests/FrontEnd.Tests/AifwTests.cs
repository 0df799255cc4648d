/*
 * Runs the Aifw picture enhancer over a small picture written to a GUID-named temporary folder,
 * which the finally block deletes even when an assertion fails. The picture is enhanced once to a
 * PNG and once to a JPEG, each output is checked by its leading bytes, and a missing input must
 * throw.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.TV.Multimedia.Aifw.Api;
using Xunit;

namespace FrontEnd.Tests
{
    public class AifwTests
    {
        // An 8x8 RGB picture as a downloaded file would hold it.
        private const string Picture =
            "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAnElEQVR42gXBQUtCURSF0fvLNEQuJVJn5ItvFLnfrDaSDa4gJRdzIGfSwN7fba0yr0RlUxkr+8qhcq5MlXIXRGgIb4N96BTOYAqVBazwgF7hE3+hM/ziMhP34lm8iJ34FlfxJ8rCPFkbezTvVrMvZrLKvLFupkmNj+ZT07Vxay7LzmNn6Iydt86xc+ncOmWZPKSGtJJd6pD+SabUP4DMTMNRBP4DAAAAAElFTkSuQmCC";

        [Fact]
        public void DownloadedImageIsEnhancedToANewFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "aifw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                byte[] source = Convert.FromBase64String(Picture);
                string src = Path.Combine(dir, "tile.origin.png");
                File.WriteAllBytes(src, source);

                using (var enhancer = new PictureEnhancer())
                {
                    enhancer.Init(PictureEnhancerType.CNN8BitSmooth);
                    enhancer.RunFile(src, Path.Combine(dir, "tile.png"));
                    enhancer.RunFile(src, Path.Combine(dir, "tile.jpg"));

                    byte[] png = File.ReadAllBytes(Path.Combine(dir, "tile.png"));
                    // Every PNG begins with the same eight-byte signature, so matching those bytes
                    // while the whole file differs shows that a PNG was written with changed
                    // content.
                    Assert.Equal(source.Take(8), png.Take(8));
                    Assert.NotEqual(source, png);
                    // FF D8 is the JPEG start-of-image marker, so the .jpg output is a real JPEG.
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(Path.Combine(dir, "tile.jpg")).Take(2));

                    Assert.Throws<InvalidOperationException>(() => enhancer.RunFile(Path.Combine(dir, "missing.jpg"), Path.Combine(dir, "out.jpg")));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}

// Stand-in for Tizen.NUI.ImageBuffer: pixels that an image view shows through a texture url. There is no
// texture store here: a buffer keeps its size and names itself by a url of its own.
namespace Tizen.NUI
{
    public class ImageBuffer : BaseHandle
    {
        private static int lastId;
        private readonly int id;
        private readonly Size2D size;

        public ImageBuffer(int width, int height)
        {
            id = ++lastId;
            size = new Size2D(width, height);
        }

        public Size2D GetSize() => new Size2D(size.Width, size.Height);

        public string GetTextureUrl() => "buffer://" + id;
    }
}

// Stand-in for Tizen.NUI's visual description keys (Visual, BorderVisualProperty, VisualMap): the keys
// of the property maps that views keep; nothing renders them.
namespace Tizen.NUI
{
    public struct Visual
    {
        public enum Type
        {
            Border,
            Color,
            Gradient,
            Image,
            Mesh,
            Primitive,
            Text,
            NPatch,
            SVG,
            AnimatedImage,
        }

        public struct Property
        {
            public static readonly int Type = 0;
            public static readonly int Shader = 1;
            public static readonly int Transform = 2;
            public static readonly int PremultipliedAlpha = 3;
            public static readonly int MixColor = 4;
            public static readonly int Opacity = 5;
        }
    }

    public struct BorderVisualProperty
    {
        public static readonly int Color = 1000;
        public static readonly int Size = 1001;
        public static readonly int AntiAliasing = 1002;
    }

    public class VisualMap
    {
        public float Opacity { get; set; } = 1.0f;
        /// <summary>
        /// This is always the same empty map, and Opacity never reaches it; Tizen.NUI builds this
        /// map from the visual's properties.
        /// </summary>
        public PropertyMap OutputVisualMap { get; } = new PropertyMap();
    }
}

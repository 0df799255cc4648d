// Stand-in for the TV toolkit's graphics effects on views (ColorBlendEffect, TVView.ApplyEffect): a
// renderer effect; here the effect keeps its image, border and colour and a view keeps the effects
// applied to it. Nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class ColorBlendEffect
    {
        public enum ImageTypes
        {
            ImageTypeRegular,
            ImageTypeRegularNPatch,
        }

        public string ImageUrl { get; private set; }
        public ImageTypes ImageType { get; private set; }
        public Rectangle Border { get; private set; }
        public Color Color { get; private set; }

        public void SetImage(string url, ImageTypes type)
        {
            ImageUrl = url;
            ImageType = type;
        }

        public void SetBorder(Rectangle border) => Border = border;

        public void SetColor(Color color) => Color = color;
    }

    public static class TVView
    {
        private static readonly ConditionalWeakTable<View, List<ColorBlendEffect>> effects = new ConditionalWeakTable<View, List<ColorBlendEffect>>();

        public static void ApplyEffect(View view, ColorBlendEffect effect)
        {
            var list = effects.GetOrCreateValue(view);
            if (!list.Contains(effect))
                list.Add(effect);
        }

        public static void RemoveEffect(View view, ColorBlendEffect effect)
        {
            if (effects.TryGetValue(view, out var list))
                list.Remove(effect);
        }
    }
}

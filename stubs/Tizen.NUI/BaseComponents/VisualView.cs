// Stand-in for Tizen.NUI.BaseComponents.VisualView and Tizen.NUI.BorderVisual: a view that holds named
// visuals (here, a border around an area). Nothing is drawn: the view keeps its visuals by name.
using System.Collections.Generic;

namespace Tizen.NUI.BaseComponents
{
    public class VisualView : View
    {
        private readonly Dictionary<string, VisualMap> visuals = new Dictionary<string, VisualMap>();

        public void AddVisual(string visualName, VisualMap visualMap) => visuals[visualName] = visualMap;

        public void RemoveVisual(string visualName) => visuals.Remove(visualName);

        public VisualMap GetVisual(string visualName) => visuals.TryGetValue(visualName, out var map) ? map : null;
    }
}

namespace Tizen.NUI
{
    public class BorderVisual : VisualMap
    {
        public Color Color { get; set; }
        public float BorderSize { get; set; }
        public bool AntiAliasing { get; set; }
        public Vector2 Size { get; set; }
    }
}

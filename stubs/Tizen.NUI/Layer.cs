// Stand-in for Tizen.NUI.Layer: a window's top-level holder of views, kept in the window's layer order.
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Layer : Container
    {
        internal Window window;

        public Layer()
        {
        }

        public string Name { get; set; } = "";

        /// <summary>A layer is shown while it is on a window.</summary>
        public bool Visibility => window != null;

        public override Container GetParent() => null;

        internal override bool IsOnWindow => window != null;

        public Window Window => window;

        public void RaiseToTop() => window?.MoveLayer(this, int.MaxValue);
        public void LowerToBottom() => window?.MoveLayer(this, 0);

        public void Raise()
        {
            if (window != null)
                window.MoveLayer(this, (int)GetDepth() + 1);
        }

        public void Lower()
        {
            if (window != null)
                window.MoveLayer(this, (int)GetDepth() - 1);
        }

        private uint GetDepth() => window == null ? 0u : (uint)window.layers.IndexOf(this);

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;
            window?.RemoveLayer(this);
            base.Dispose(type);
        }
    }
}

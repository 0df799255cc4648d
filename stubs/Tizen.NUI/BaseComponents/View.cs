// Stand-in for Tizen.NUI.BaseComponents.View: a node of the view tree that keeps its properties and
// children and draws nothing. Focus and key events come from FocusManager and Window (FeedKey); there
// is no pointer device, so touch and gesture events never come.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.NUI.BaseComponents
{
    public class View : Container
    {
        private static uint lastId;

        internal Container parent;
        private float width, height, depth;
        private float x, y, z;
        private bool onWindow;
        private bool focusable;
        private bool visible = true;

        public View()
        {
            ID = ++lastId;
        }

        public uint ID { get; }

        public string GetTypeName() => GetType().Name;
        public string Name { get; set; } = "";

        // ---- the tree ----
        public override Container GetParent() => parent;

        public View Parent => parent as View;

        internal override bool IsOnWindow => onWindow;

        /// <summary>The layer that holds this view, if any.</summary>
        public Layer Layer
        {
            get
            {
                Container c = parent;
                while (c is View v)
                    c = v.parent;
                return c as Layer;
            }
        }

        public void Unparent() => parent?.Remove(this);

        public View FindChildByName(string childName)
        {
            foreach (var child in children)
            {
                if (child.Name == childName)
                    return child;
                var found = child.FindChildByName(childName);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void RaiseToTop() => parent?.MoveChild(this, int.MaxValue);
        public void LowerToBottom() => parent?.MoveChild(this, 0);

        public void Raise()
        {
            if (parent != null)
                parent.MoveChild(this, parent.children.IndexOf(this) + 1);
        }

        public void Lower()
        {
            if (parent != null)
                parent.MoveChild(this, parent.children.IndexOf(this) - 1);
        }

        public event EventHandler AddedToWindow;

        internal void Connect()
        {
            if (onWindow)
                return;
            onWindow = true;
            AddedToWindow?.Invoke(this, EventArgs.Empty);
            Relayout?.Invoke(this, EventArgs.Empty);
            foreach (var child in children.ToArray())
                child.Connect();
        }

        internal void Disconnect()
        {
            if (!onWindow)
                return;
            onWindow = false;
            foreach (var child in children.ToArray())
                child.Disconnect();
            if (FocusManager.Instance.GetCurrentFocusView() == this)
                FocusManager.Instance.ClearFocus();
        }

        // ---- geometry ----
        public Size Size
        {
            get => new Size(width, height, depth);
            set
            {
                if (value == null)
                    return;
                width = value.Width;
                height = value.Height;
                depth = value.Depth;
                OnSizeChanged();
            }
        }

        public Size2D Size2D
        {
            get => new Size2D((int)width, (int)height);
            set
            {
                if (value == null)
                    return;
                width = value.Width;
                height = value.Height;
                OnSizeChanged();
            }
        }

        public float SizeWidth
        {
            get => width;
            set { width = value; OnSizeChanged(); }
        }

        public float SizeHeight
        {
            get => height;
            set { height = value; OnSizeChanged(); }
        }

        public Size2D NaturalSize2D => new Size2D((int)NaturalSize.Width, (int)NaturalSize.Height);

        /// <summary>The size the view asks for when nothing is set: its own size.</summary>
        public virtual Size NaturalSize => new Size(width, height, depth);

        /// <summary>The height the view needs at the given width: its own height.</summary>
        public virtual float GetHeightForWidth(float width) => height;

        public Size MinimumSize { get; set; }

        public ResizePolicyType WidthResizePolicy { get; set; } = ResizePolicyType.Fixed;
        public ResizePolicyType HeightResizePolicy { get; set; } = ResizePolicyType.Fixed;
        /// <summary>The offset or factor that the SizeFixedOffsetFromParent / SizeRelativeToParent policies apply.</summary>
        public Vector3 SizeModeFactor { get; set; }

        public event EventHandler Relayout;

        /// <summary>The view is laid out when it joins the window and when its size changes there.</summary>
        private void OnSizeChanged()
        {
            // Relayout fires synchronously inside the size setters and in Connect, even when the
            // size has not changed. Tizen.NUI instead emits Relayout later, during its
            // size-negotiation pass.
            if (onWindow)
                Relayout?.Invoke(this, EventArgs.Empty);
        }

        public Position Position
        {
            get => new Position(x, y, z);
            set
            {
                if (value == null)
                    return;
                x = value.X;
                y = value.Y;
                z = value.Z;
            }
        }

        public Position2D Position2D
        {
            get => new Position2D((int)x, (int)y);
            set
            {
                if (value == null)
                    return;
                x = value.X;
                y = value.Y;
            }
        }

        public float PositionX { get => x; set => x = value; }
        public float PositionY { get => y; set => y = value; }
        public float PositionZ { get => z; set => z = value; }

        /// <summary>
        /// CurrentSize here is the set Size at once; in Tizen.NUI it is the size as of the last
        /// rendered frame, so it can lag behind a newly set Size.
        /// </summary>
        public Size CurrentSize => Size;

        public Position ParentOrigin { get; set; } = Tizen.NUI.ParentOrigin.TopLeft;
        public Position PivotPoint { get; set; } = Tizen.NUI.PivotPoint.Center;
        public Position AnchorPoint { get => PivotPoint; set => PivotPoint = value; }
        public bool PositionUsesPivotPoint { get; set; }
        public bool PositionUsesAnchorPoint { get => PositionUsesPivotPoint; set => PositionUsesPivotPoint = value; }

        /// <summary>The top-left corner on the window, from the parents' origins, pivots and positions.</summary>
        public Vector2 ScreenPosition
        {
            get
            {
                float px = 0, py = 0, pw = 0, ph = 0;
                if (Parent != null)
                {
                    var ps = Parent.ScreenPosition;
                    px = ps.X;
                    py = ps.Y;
                    pw = Parent.SizeWidth;
                    ph = Parent.SizeHeight;
                }
                else if (Layer != null)
                {
                    pw = Window.Instance.WindowSize.Width;
                    ph = Window.Instance.WindowSize.Height;
                }
                // This sum leaves out Scale, Orientation and InheritPosition. Tizen.NUI takes the
                // screen position from the view's world transform, which includes the scale.
                float sx = px + ParentOrigin.X * pw + x;
                float sy = py + ParentOrigin.Y * ph + y;
                if (PositionUsesPivotPoint)
                {
                    sx -= PivotPoint.X * width;
                    sy -= PivotPoint.Y * height;
                }
                return new Vector2(sx, sy);
            }
        }

        public Extents Padding { get; set; } = new Extents();
        public Extents Margin { get; set; } = new Extents();

        public Vector3 Scale { get; set; } = new Vector3(1, 1, 1);

        public float ScaleX
        {
            get => Scale.X;
            set => Scale = new Vector3(value, Scale.Y, Scale.Z);
        }

        public float ScaleY
        {
            get => Scale.Y;
            set => Scale = new Vector3(Scale.X, value, Scale.Z);
        }

        public ClippingModeType ClippingMode { get; set; } = ClippingModeType.Disabled;

        public Rotation Orientation { get; set; } = new Rotation();

        /// <summary>Whether the view takes its parent's position and scale on top of its own.</summary>
        public bool InheritPosition { get; set; } = true;
        public bool InheritScale { get; set; } = true;

        /// <summary>The scale the view shows at: its own, times its parents' while it inherits them.</summary>
        public Vector3 WorldScale
        {
            get
            {
                var scale = new Vector3(Scale.X, Scale.Y, Scale.Z);
                if (InheritScale && Parent != null)
                {
                    var parentScale = Parent.WorldScale;
                    scale = new Vector3(scale.X * parentScale.X, scale.Y * parentScale.Y, scale.Z * parentScale.Z);
                }
                return scale;
            }
        }

        /// <summary>Where the view sits in its table cell.</summary>
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; } = HorizontalAlignmentType.Left;
        public VerticalAlignmentType CellVerticalAlignment { get; set; } = VerticalAlignmentType.Top;

        // ---- looks ----
        public float Opacity { get; set; } = 1.0f;
        public Color Color { get; set; } = new Color(1, 1, 1, 1);
        public Color BackgroundColor { get; set; }
        public string BackgroundImage { get; set; }

        /// <summary>The line around the view's edge (a width of 0: none).</summary>
        public float BorderWidth { get; set; }
        public Color BorderColor { get; set; }

        /// <summary>Takes the background (colour or image) off the view.</summary>
        public void ClearBackground()
        {
            BackgroundColor = null;
            BackgroundImage = null;
        }

        public bool Visibility => visible;

        public void Show()
        {
            if (!visible)
            {
                visible = true;
                VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { View = this, Visibility = visible });
            }
        }

        public void Hide()
        {
            if (visible)
            {
                visible = false;
                if (FocusManager.Instance.GetCurrentFocusView() == this)
                    FocusManager.Instance.ClearFocus();
                VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { View = this, Visibility = visible });
            }
        }

        public class VisibilityChangedEventArgs : EventArgs
        {
            public View View { get; set; }
            public bool Visibility { get; set; }
        }

        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;

        /// <summary>Shows or hides the view.</summary>
        public void SetVisible(bool visible)
        {
            if (visible)
                Show();
            else
                Hide();
        }

        // ---- focus and keys ----
        public enum FocusDirection
        {
            Left,
            Right,
            Up,
            Down,
            PageUp,
            PageDown,
        }

        public bool Focusable
        {
            get => focusable;
            set
            {
                focusable = value;
                if (!value && FocusManager.Instance.GetCurrentFocusView() == this)
                    FocusManager.Instance.ClearFocus();
            }
        }

        public View LeftFocusableView { get; set; }
        public View RightFocusableView { get; set; }
        public View UpFocusableView { get; set; }
        public View DownFocusableView { get; set; }

        public bool HasFocus() => FocusManager.Instance.GetCurrentFocusView() == this;

        public event EventHandler FocusGained;
        public event EventHandler FocusLost;

        internal void EmitFocusGained() => FocusGained?.Invoke(this, EventArgs.Empty);
        internal void EmitFocusLost() => FocusLost?.Invoke(this, EventArgs.Empty);

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent;

        /// <summary>Hands a key to the view's KeyEvent handlers; true when one of them took it.</summary>
        internal bool EmitKeyEvent(Key key)
        {
            var handlers = KeyEvent;
            if (handlers == null)
                return false;
            var e = new KeyEventArgs { Key = key };
            bool consumed = false;
            foreach (EventHandlerWithReturnType<object, KeyEventArgs, bool> h in handlers.GetInvocationList())
                consumed |= h(this, e);
            return consumed;
        }

        // ---- pointer (there is no pointer device here: these never fire) ----
        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;

        // ---- disposal ----
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;
            Unparent();
            base.Dispose(type);
        }

        public override string ToString() => GetType().Name + (string.IsNullOrEmpty(Name) ? "" : " '" + Name + "'");
    }
}

// Stand-in for Tizen.NUI.Window: the program's one window, with its layers (a default layer first). It
// draws nothing. Keys come from FeedKey (the app host's "key" command): to the focused view and up its
// parents, then to the window's KeyEvent, then arrow keys move the focus (FocusManager).
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;

namespace Tizen.NUI
{
    public enum WindowType
    {
        Normal,
        Notification,
        Utility,
        Dialog,
    }

    public enum NotificationLevel
    {
        None = -1,
        Base = 10,
        Medium = 20,
        High = 30,
        Top = 40,
    }

    public class Window : BaseHandle, Tizen.Multimedia.IWindowProvider
    {
        private static Window instance;
        internal readonly List<Layer> layers = new List<Layer>();
        private readonly HashSet<string> grabbedKeys = new HashSet<string>();

        internal Window(string name, Rectangle positionSize)
        {
            Name = name;
            WindowPosition = new Position2D(positionSize.X, positionSize.Y);
            WindowSize = new Size2D(positionSize.Width, positionSize.Height);
            AddLayer(new Layer { Name = "DefaultLayer" });
        }

        /// <summary>The program's window (a 1920x1080 screen, as the TV's).</summary>
        public static Window Instance => instance ??= new Window("", new Rectangle(0, 0, 1920, 1080));

        public string Name { get; }
        public string Title { get; set; }
        public Size2D WindowSize
        {
            get => windowSize;
            set
            {
                bool changed = windowSize != null && value != null && !windowSize.EqualTo(value);
                windowSize = value;
                if (changed)
                    Resized?.Invoke(this, new ResizedEventArgs { WindowSize = value });
            }
        }
        private Size2D windowSize;
        public Position2D WindowPosition { get; set; }
        public Size2D Size { get => WindowSize; set => WindowSize = value; }
        public Color BackgroundColor { get; set; } = new Color(0, 0, 0, 1);
        public bool Visible { get; private set; } = true;

        /// <summary>Whether the window is there: the program's one window always is.</summary>
        public static bool IsInstalled() => true;

        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }

        /// <summary>Raised when the window's size is set to another size.</summary>
        public event EventHandler<ResizedEventArgs> Resized;

        /// <summary>The key repeat the window asks of the input: repeats a second (rate) and the delay before the first.</summary>
        public float KeyboardRepeatRate { get; private set; }
        public float KeyboardRepeatDelay { get; private set; }

        public bool SetKeyboardRepeatInfo(float rate, float delay)
        {
            KeyboardRepeatRate = rate;
            KeyboardRepeatDelay = delay;
            return true;
        }

        private readonly List<KeyValuePair<string, string>> auxiliaryHints = new List<KeyValuePair<string, string>>();

        /// <summary>Adds a hint for the window manager; answers its id.</summary>
        public uint AddAuxiliaryHint(string hint, string value)
        {
            auxiliaryHints.Add(new KeyValuePair<string, string>(hint, value));
            return (uint)auxiliaryHints.Count - 1;
        }

        public bool SetAuxiliaryHintValue(uint id, string value)
        {
            if (id >= auxiliaryHints.Count)
                return false;
            auxiliaryHints[(int)id] = new KeyValuePair<string, string>(auxiliaryHints[(int)id].Key, value);
            return true;
        }

        public string GetAuxiliaryHintValue(uint id) => id < auxiliaryHints.Count ? auxiliaryHints[(int)id].Value : "";

        /// <summary>The id of a hint added before, or 0 when there is none by that name.</summary>
        public uint GetAuxiliaryHintId(string hint)
        {
            int id = auxiliaryHints.FindIndex(h => h.Key == hint);
            return id < 0 ? 0 : (uint)id;
        }

        /// <summary>Whether the window tells the compositor that it covers what is below it, and whether it is see-through.</summary>
        public bool IsOpaqueState() => opaque;
        public void SetOpaqueState(bool opaque) => this.opaque = opaque;
        private bool opaque;
        public bool Transparency { get; private set; }
        public void SetTransparency(bool transparent) => Transparency = transparent;

        public bool AcceptsFocus { get; private set; } = true;
        public void SetAcceptFocus(bool accept) => AcceptsFocus = accept;

        public WindowType Type { get; set; } = WindowType.Normal;
        public NotificationLevel NotificationLevel { get; private set; } = NotificationLevel.None;

        /// <summary>The level of a Notification window; other windows have none.</summary>
        public bool SetNotificationLevel(NotificationLevel level)
        {
            if (Type != WindowType.Notification && level != NotificationLevel.None)
                return false;
            NotificationLevel = level;
            return true;
        }

        public Rectangle WindowPositionSize
        {
            get => new Rectangle(WindowPosition.X, WindowPosition.Y, WindowSize.Width, WindowSize.Height);
            set
            {
                WindowPosition = new Position2D(value.X, value.Y);
                WindowSize = new Size2D(value.Width, value.Height);
            }
        }

        public void Show()
        {
            Visible = true;
            SetFocused(!lowered);
            AppHost.OnWindowShown();
        }

        public void Hide()
        {
            Visible = false;
            SetFocused(false);
        }

        public bool IsVisible() => Visible;

        // ---- the window manager's input focus: a shown window has it, a hidden or lowered one loses it ----
        public class FocusChangedEventArgs : EventArgs
        {
            public bool FocusGained { get; set; }
        }

        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        private bool focused;

        private void SetFocused(bool gained)
        {
            if (focused == gained)
                return;
            focused = gained;
            AppHost.Post(() => FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = gained }));
            if (gained)
                AppHost.OnWindowShown();
            else
                AppHost.OnWindowHidden();
        }

        /// <summary>The screen's orientations, in degrees of rotation.</summary>
        public enum WindowOrientation
        {
            Portrait = 0,
            Landscape = 90,
            PortraitInverse = 180,
            LandscapeInverse = 270,
        }

        /// <summary>The orientation the window asks the screen for (the TV turns its panel to it).</summary>
        internal WindowOrientation PreferredOrientation { get; private set; } = WindowOrientation.Landscape;

        public void SetPreferredOrientation(WindowOrientation orientation) => PreferredOrientation = orientation;

        public void Raise()
        {
            lowered = false;
            if (Visible)
                SetFocused(true);
        }

        /// <summary>Sends the window behind the others (the TV picture): it is not seen, and loses the focus.</summary>
        public void Lower()
        {
            lowered = true;
            SetFocused(false);
        }

        /// <summary>Lower puts the window under the others (shown or not) until Raise or Activate.</summary>
        private bool lowered;

        /// <summary>Shows the window on top of the others.</summary>
        public void Activate()
        {
            lowered = false;
            Show();
        }

        // ---- layers ----
        public Layer GetDefaultLayer() => layers.FirstOrDefault(l => l.Name == "DefaultLayer") ?? layers.FirstOrDefault();

        public uint LayerCount => (uint)layers.Count;

        public uint GetLayerCount() => LayerCount;

        public Layer GetLayer(uint depth) => depth < layers.Count ? layers[(int)depth] : null;

        public void AddLayer(Layer layer)
        {
            if (layer == null || layers.Contains(layer))
                return;
            layer.window?.RemoveLayer(layer);
            layers.Add(layer);
            layer.window = this;
            foreach (var child in layer.children.ToArray())
                child.Connect();
        }

        public void RemoveLayer(Layer layer)
        {
            if (layer == null || !layers.Remove(layer))
                return;
            layer.window = null;
            foreach (var child in layer.children.ToArray())
                child.Disconnect();
        }

        internal void MoveLayer(Layer layer, int index)
        {
            if (layers.Remove(layer))
                layers.Insert(Math.Clamp(index, 0, layers.Count), layer);
        }

        public void Add(View view) => GetDefaultLayer().Add(view);

        public void Remove(View view) => view?.GetParent()?.Remove(view);

        // ---- keys ----
        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public event EventHandler<KeyEventArgs> KeyEvent;

        /// <summary>
        /// A key from the input: the focused view and then its parents get it until one takes it; if none
        /// does, the window's KeyEvent handlers get it, and an arrow key press moves the focus.
        /// </summary>
        public void FeedKey(Key keyEvent)
        {
            if (keyEvent == null || !ReceivesKeys)
                return;
            bool consumed = false;
            for (View view = FocusManager.Instance.GetCurrentFocusView(); view != null && !consumed; view = view.Parent)
                consumed = view.EmitKeyEvent(keyEvent);
            if (consumed)
                return;
            KeyEvent?.Invoke(this, new KeyEventArgs { Key = keyEvent });
            if (keyEvent.State == Key.StateType.Down)
                FocusManager.Instance.MoveFocusByKey(keyEvent.KeyPressedName);
        }

        /// <summary>Nothing is drawn here: a frame rendered at once is a frame not rendered.</summary>
        public void RenderOnce() { }

        /// <summary>Whether keys reach the window (TVWindow.IgnoreKeyEvent / ReceiveKeyEvent).</summary>
        internal bool ReceivesKeys { get; set; } = true;

        internal void GrabKey(string keyName) => grabbedKeys.Add(keyName);
        internal bool UnGrabKey(string keyName) => grabbedKeys.Remove(keyName);
        internal bool IsKeyGrabbed(string keyName) => grabbedKeys.Contains(keyName);
        internal void UnGrabAllKeys() => grabbedKeys.Clear();

        // ---- the view tree as text (the app host's "dump" command) ----
        /// <summary>
        /// The window (shown or hidden), the keys it grabbed if any, then one line a view, indented by
        /// depth: type, Name, position, size, visibility, "focused" for the view that has the focus, and
        /// its text or image.
        /// </summary>
        internal IEnumerable<string> DumpTree()
        {
            yield return "Window " + (!Visible ? "hidden" : lowered ? "lowered" : "shown");
            if (grabbedKeys.Count > 0)
                yield return "Keys grabbed: " + string.Join(" ", grabbedKeys.OrderBy(k => k, StringComparer.Ordinal));
            foreach (var layer in layers)
            {
                yield return "Layer '" + layer.Name + "'";
                foreach (var child in layer.children)
                    foreach (var line in DumpView(child, 1))
                        yield return line;
            }
        }

        private static IEnumerable<string> DumpView(View view, int depth)
        {
            string line = new string(' ', depth * 2) + view.GetType().Name + " '" + view.Name + "'" +
                " pos=" + view.PositionX + "," + view.PositionY + " size=" + view.SizeWidth + "x" + view.SizeHeight +
                (view.Visibility ? " shown" : " hidden") +
                (FocusManager.Instance.GetCurrentFocusView() == view ? " focused" : "");
            if (view is TextLabel label && !string.IsNullOrEmpty(label.Text))
                line += " text=\"" + label.Text + "\"";
            else if (view is ImageView image && !string.IsNullOrEmpty(image.ResourceUrl))
                line += " url=" + image.ResourceUrl;
            yield return line;
            foreach (var child in view.Children)
                foreach (var sub in DumpView(child, depth + 1))
                    yield return sub;
        }
    }
}

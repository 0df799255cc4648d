// Stand-in for Tizen.NUI.NUIApplication: a UI application on the app host (CoreUIApplication: OnCreate,
// the launch AppControl, OnResume, the main loop, OnTerminate) with the program's window, and the host
// commands "key <KeyName>" (a press and a release, fed to the window) and "dump" (the window's view tree,
// one line a view).
using System;
using System.Reflection;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class NUIApplication : CoreUIApplication
    {
        public enum WindowMode
        {
            Opaque = 0,
            Transparent = 1,
        }

        public NUIApplication() : this("", WindowMode.Opaque) { }

        public NUIApplication(string styleSheet) : this(styleSheet, WindowMode.Opaque) { }

        public NUIApplication(string styleSheet, WindowMode windowMode)
        {
            if (windowMode == WindowMode.Transparent)
                Window.Instance.BackgroundColor = new Color(0, 0, 0, 0);
        }

        public NUIApplication(Size2D windowSize, Position2D windowPosition) : this("", WindowMode.Opaque)
        {
            Window.Instance.WindowSize = windowSize;
            Window.Instance.WindowPosition = windowPosition;
        }

        public Window Window => Window.Instance;

        /// <summary>Runs the work on the main loop when it is next idle.</summary>
        public bool AddIdle(Delegate func)
        {
            if (func == null)
                return false;
            Tizen.Applications.AppHost.Post(() => func.DynamicInvoke());
            return true;
        }

        public static Window GetDefaultWindow() => Window.Instance;

        private static readonly System.Collections.Generic.List<Assembly> registeredAssemblies = new System.Collections.Generic.List<Assembly>();

        /// <summary>Registers an assembly whose view types the toolkit resolves by name.</summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            if (assembly != null && !registeredAssemblies.Contains(assembly))
                registeredAssemblies.Add(assembly);
        }

        public override void Run(string[] args)
        {
            AppHost.AddCommand("key", words =>
            {
                if (words.Length == 0)
                    return;
                foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
                    Window.Instance.FeedKey(new Key { KeyPressedName = words[0], LogicalKey = words[0], State = state });
            });
            AppHost.AddCommand("dump", words =>
            {
                foreach (var line in Window.Instance.DumpTree())
                    Console.WriteLine(line);
                Console.Out.Flush();
            });
            OnPreCreate();
            base.Run(args);
        }

        /// <summary>Called before OnCreate, before the main loop runs.</summary>
        protected virtual void OnPreCreate()
        {
        }
    }
}

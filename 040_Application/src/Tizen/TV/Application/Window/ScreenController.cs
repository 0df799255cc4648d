/*
 * Wraps the native screen controller as a process-wide singleton that tracks dim and PIG window
 * status. Intialize_Ecore captures the caller's SynchronizationContext and hands native code one
 * callback. OnStatusChanged then runs the fan-out on that context, or inline on the native thread
 * when none was captured, calling every registered callback of the matching kind with its own data
 * pointer. Callers add or remove callbacks as callback and data pairs and can query the status
 * synchronously. Dispose ends the native side, drops all callbacks and clears the singleton.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Tizen.TV.Application.Window
{
    public enum RegistrationInfo
    {
        ADD,
        REMOVE,
    }

    /// <summary>Whether a dim window (which darkens the screen under a popup) is shown.</summary>
    public enum DimWindowStatus
    {
        INVISIBLE = 0,
        VISIBLE = 1,
    }

    /// <summary>Whether a PIG window (the broadcast picture inside the graphics) is shown.</summary>
    public enum PigClientStatus
    {
        INVISIBLE = 0,
        VISIBLE = 1,
    }

    public delegate int DimStateChangedCallback(IntPtr data, DimWindowStatus state);

    public delegate int PigStateChangedCallback(IntPtr data, PigClientStatus state);

    /// <summary>
    /// The window manager's state of the screen: dim and PIG windows. The callbacks are called on the
    /// main loop of the thread that initialized the controller.
    /// </summary>
    public class ScreenController : IDisposable
    {
        /// <summary>
        /// Kind numbers shared with the native callback and GetStatus: 0 is dim and 1 is PIG.
        /// </summary>
        private const int Dim = 0;
        private const int Pig = 1;
        private static ScreenController instance;
        /// <summary>
        /// Each entry keeps the data pointer given at registration and passes it back unchanged.
        /// The same pair may be added twice, and it then fires twice.
        /// </summary>
        private readonly List<(DimStateChangedCallback callback, IntPtr data)> dimCallbacks = new List<(DimStateChangedCallback, IntPtr)>();
        private readonly List<(PigStateChangedCallback callback, IntPtr data)> pigCallbacks = new List<(PigStateChangedCallback, IntPtr)>();
        /// <summary>
        /// Held in a field so that the delegate given to native code stays reachable while the
        /// controller lives.
        /// </summary>
        private readonly Interop.ScreenController.StatusChangedCallback statusChanged;
        private SynchronizationContext mainLoop;

        private ScreenController()
        {
            statusChanged = OnStatusChanged;
        }

        /// <summary>
        /// Created lazily on the first call. After Dispose sets the field to null, the next call
        /// creates a fresh controller that needs Intialize_Ecore again before any callbacks arrive.
        /// </summary>
        public static ScreenController Instance() => instance ??= new ScreenController();

        /// <summary>Connects to the window manager from the calling thread's main loop.</summary>
        public void Intialize_Ecore()
        {
            // Captured before the native registration, so even the first reported change is posted
            // to this thread. On a thread without a context this is null.
            mainLoop = SynchronizationContext.Current;
            Check(Interop.ScreenController.Initialize(statusChanged, IntPtr.Zero));
        }

        public void RegisterDimStateChange(DimStateChangedCallback callback, IntPtr data, RegistrationInfo info)
        {
            if (info == RegistrationInfo.ADD)
                dimCallbacks.Add((callback, data));
            else
                dimCallbacks.RemoveAll(c => c.callback == callback && c.data == data);
        }

        public void RegisterPigStateChange(PigStateChangedCallback callback, IntPtr data, RegistrationInfo info)
        {
            if (info == RegistrationInfo.ADD)
                pigCallbacks.Add((callback, data));
            else
                pigCallbacks.RemoveAll(c => c.callback == callback && c.data == data);
        }

        public bool GetCurrentDimStatus() => GetStatus(Dim);

        public bool GetCurrentPigStatus() => GetStatus(Pig);

        private static bool GetStatus(int kind)
        {
            Check(Interop.ScreenController.GetStatus(kind, out int status));
            // Any nonzero status counts as visible. A negative return from the native call throws
            // before the status is read.
            return status != 0;
        }

        private void OnStatusChanged(int kind, int status, IntPtr unused)
        {
            void Notify()
            {
                // Any kind other than 0 goes to the PIG callbacks.
                if (kind == Dim)
                    foreach (var c in dimCallbacks.ToArray())
                        c.callback(c.data, (DimWindowStatus)status);
                else
                    foreach (var c in pigCallbacks.ToArray())
                        c.callback(c.data, (PigClientStatus)status);
            }
            // Post queues Notify and returns at once. The closure captures kind and status, and it
            // reads the callback lists only when it runs.
            if (mainLoop != null)
                mainLoop.Post(_ => Notify(), null);
            else
                Notify();
        }

        private static void Check(int ret)
        {
            // Only negative returns are failures, so 0 and positive values pass. For example, -5
            // throws with -5 in the message.
            if (ret < 0)
                throw new InvalidOperationException("The screen controller failed: " + ret);
        }

        public void Dispose()
        {
            // The native side is ended first. A Notify already posted reads the lists when it
            // runs, so after the clears below it calls nothing.
            Interop.ScreenController.Finalize();
            dimCallbacks.Clear();
            pigCallbacks.Clear();
            instance = null;
        }
    }
}

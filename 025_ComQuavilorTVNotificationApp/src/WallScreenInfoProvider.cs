/*
 * Exposes the wall screen state stored as a JSON string in a vconf key, both as an on-demand
 * snapshot and as change events. The singleton's constructor registers the vconf callback and
 * initializes WallScreenState.Condition. Each read or notification builds a new WallScreenState
 * from the string.
 */
using System;
using System.Runtime.InteropServices;
using TVSystem = Tizen.TV.System;

namespace Com.Quavilor.TV.NotificationApp
{
    public class WallScreenInfoProvider
    {
        private const string keyWallScreenState = "db/wallscreen/state";
        /// <summary>
        /// Static so the delegate stays reachable while native vconf holds it.
        /// </summary>
        private static TVSystem.Vconf.VconfCallBack wallScreenStateChangeCallback;
        private static WallScreenInfoProvider instance;
        public event EventHandler<WallScreenState> OnScreenStateChanged;

        public static WallScreenInfoProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WallScreenInfoProvider();
                }

                return instance;
            }
        }

        private WallScreenInfoProvider()
        {
            RegisterWallScreenStateChangeEvent();
            WallScreenState.Condition.Init();
        }

        public WallScreenState CurrentState
        {
            get
            {
                // Reads vconf on every access and returns a fresh object each time.
                return new WallScreenState(GetWallStateJsonString());
            }
        }

        private void OnWallScreenStateChanged(IntPtr node, IntPtr userData)
        {
            // Takes the string straight from the native key node passed to the callback.
            // Subscribers receive null as the sender.
            var keyNode = Marshal.PtrToStructure<TVSystem.VconfKeyNode>(node);
            string jsonString = Marshal.PtrToStringAnsi(keyNode.strValue);
            OnScreenStateChanged?.Invoke(null, new WallScreenState(jsonString));
        }

        private void RegisterWallScreenStateChangeEvent()
        {
            wallScreenStateChangeCallback = new TVSystem.Vconf.VconfCallBack(OnWallScreenStateChanged);
            TVSystem.Vconf.NotifyKeyChanged(keyWallScreenState, wallScreenStateChangeCallback, IntPtr.Zero);
        }

        private static string GetWallStateJsonString()
        {
            return TVSystem.Vconf.GetString(keyWallScreenState);
        }
    }
}

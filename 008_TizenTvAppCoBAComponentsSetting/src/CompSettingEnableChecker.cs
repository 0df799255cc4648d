using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Whether each settings menu behind a quick settings tile is enabled, as the TV's settings
    /// service answers it. The last answer of each menu is cached, and the listeners of a menu are
    /// told when a new answer differs from the cached one. The menu ids are those of the settings
    /// app, which the tiles also launch it with.
    /// </summary>
    public sealed class CompSettingEnableChecker : Singleton<CompSettingEnableChecker>
    {
        public const string PICTURE_MODE_MENU_ID = "picture-mode";
        public const string PICTURE_EXPERT_SETTING = "picture-expert-setting";
        public const string PICTURE_SIZE_MENU_ID = "picture-size";
        public const string AUTO_MOTION = "auto-motion-plus";
        public const string COLOR_SPACE = "color-space";
        public const string SOUND_MODE_MENU_ID = "sound-mode";
        public const string EXTERNAL_SOUND_MODE_MENU_ID = "external-sound-mode";
        public const string TV_EQUALIZER = "tv-equalizer";
        public const string EXTENAL_EQUALIZER = "external-equalizer";
        public const string GAME_MODE = "game-mode";
        public const string GAME_MODE_AUTO = "game-mode-auto";
        public const string GAME_MODE_SETTING = "game-mode-setting";
        public const string AUDIO_LANGUAGE_DVB_MENU_ID = "audio-language-dvb-entry";
        public const string AUDIO_LANGUAGE_ISDB_MENU_ID = "audio-language-isdb";
        public const string SUBTITLE_MENU_ID = "subtitle";
        public const string CAPTION_MENU_ID = "caption";
        public const string PIP_MENU_ID = "pip-shortcuts";
        public const string OFF_TIMER = "offtimer";
        public const string NETWORK_MENU_ID = "network";

        private const int READY_POLL_MS = 500;

        private readonly Dictionary<string, bool> cache = new Dictionary<string, bool>();
        private readonly Dictionary<string, List<IEnableListener>> listeners = new Dictionary<string, List<IEnableListener>>();
        private bool waiting = false;

        /// <summary>
        /// Raised once the settings service is ready, after WaitSettingServiceReady.
        /// </summary>
        public event Action SettingsServiceReadyDoneEvent;

        private CompSettingEnableChecker()
        {
        }

        public bool IsReady()
        {
            return Settings.FlagServiceReady();
        }

        /// <summary>
        /// Waits on a worker thread until the settings service is ready, then raises
        /// SettingsServiceReadyDoneEvent; a second call while waiting starts no second wait.
        /// </summary>
        public void WaitSettingServiceReady()
        {
            lock (cache)
            {
                if (waiting)
                {
                    return;
                }
                waiting = true;
            }

            new Thread(() =>
            {
                while (!IsReady())
                {
                    Thread.Sleep(READY_POLL_MS);
                }
                lock (cache)
                {
                    waiting = false;
                }
                FSLogger.Info("Settings service is ready");
                SettingsServiceReadyDoneEvent?.Invoke();
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Asks the settings service; false when it cannot answer for the menu.
        /// </summary>
        public bool FlagMenuEnable(string menuId, out bool enable)
        {
            if (!Settings.GetMenuEnable(menuId, out enable))
            {
                FSLogger.Error("No enable state of " + menuId);
                return false;
            }
            lock (cache)
            {
                cache[menuId] = enable;
            }
            return true;
        }

        /// <summary>
        /// The last answer for the menu, or a new one when none was cached yet.
        /// </summary>
        public bool FlagMenuEnableCache(string menuId, out bool enable)
        {
            lock (cache)
            {
                if (cache.TryGetValue(menuId, out enable))
                {
                    return true;
                }
            }
            return FlagMenuEnable(menuId, out enable);
        }

        /// <summary>
        /// Asks the service again and tells the menu's listeners when the answer changed.
        /// </summary>
        public void UpdateMenuEnable(string menuId)
        {
            bool known;
            bool previous;
            lock (cache)
            {
                known = cache.TryGetValue(menuId, out previous);
            }
            if (!FlagMenuEnable(menuId, out bool enable) || (known && previous == enable))
            {
                return;
            }

            List<IEnableListener> list;
            lock (listeners)
            {
                list = listeners.TryGetValue(menuId, out var registered) ? new List<IEnableListener>(registered) : new List<IEnableListener>();
            }
            foreach (IEnableListener listener in list)
            {
                listener.OnChange(menuId, enable);
            }
        }

        public void RegisterEnableChanged(string menuId, IEnableListener listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(menuId, out var list))
                {
                    list = new List<IEnableListener>();
                    listeners[menuId] = list;
                }
                if (!list.Contains(listener))
                {
                    list.Add(listener);
                }
            }
        }

        public void UnregisterEnableChanged(string menuId, IEnableListener listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(menuId, out var list))
                {
                    list.Remove(listener);
                }
            }
        }
    }
}

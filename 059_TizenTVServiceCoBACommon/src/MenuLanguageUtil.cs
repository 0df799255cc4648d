/*
 * Keeps a cached menu-language string, loaded from FSConfigAdapter at construction, and hands it
 * out under a lock with a bounded wait. UpdateMenuLanguage overwrites the cache from a Vconf key.
 * MenuLanguage returns the cache, re-reading the config first if the cache is empty.
 */
using System;
using Tizen.TV.System;
using Tizen.Applications.Messages;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class MenuLanguageUtil : Singleton<MenuLanguageUtil>
    {

        private string menuLanguage = "";

        private MenuLanguageUtil()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out menuLanguage);
            FSLogger.Error("Menu Language : " + menuLanguage);
        }

        ~MenuLanguageUtil()
        {
        }

        /// <summary>
        /// Replaces the cache with the Vconf value, which may be null. A null or empty value makes
        /// the next MenuLanguage call re-read the config.
        /// </summary>
        public void UpdateMenuLanguage()
        {
            menuLanguage = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
            FSLogger.Debug(menuLanguage ?? "");
        }

        private object autolock = new object();
        public String MenuLanguage()
        {

            bool lockTaken = false;
            String result = null;
            try
            {
                Action f = () =>
                {
                    if (String.IsNullOrEmpty(menuLanguage))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out menuLanguage);
                        FSLogger.Error("Menu Language : " + menuLanguage);
                    }
                    result = menuLanguage;
                };

                // Waits at most five seconds for the lock. On timeout, the current cached value is
                // returned without the config re-read.
                Monitor.TryEnter(autolock, TimeSpan.FromMilliseconds(5000), ref lockTaken);
                if (lockTaken)
                {
                    f();
                }
                else
                {
                    FSLogger.Error("Cannot TryEnter!!! Use Previous Value");
                    result = menuLanguage;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(autolock);
                }
            }

            return result;

        }
    }
}

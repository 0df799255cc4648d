/*
 * Picks the language that voice features should use, as a CultureInfo, by matching the TV's menu
 * language against the languages the voice service reports. The constructor first initializes the
 * voice control client when its state is neither Initialized nor Ready, then copies the supported
 * languages into a list. CurrentCultureInfo reads the menu language from the config, trims it, and
 * falls back to a related or default language when the list lacks it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Uix.VoiceControl;
using Logger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class VoiceLocale : Singleton<VoiceLocale>
    {
        /// <summary>
        /// Filled by the constructor; CurrentCultureInfo only reads it.
        /// </summary>
        List<string> SupportedLanguageList = new List<string>();

        VoiceLocale()
        {
            if (VoiceControlClient.State != Tizen.Uix.VoiceControl.State.Initialized
                && VoiceControlClient.State != Tizen.Uix.VoiceControl.State.Ready)
            {
                Logger.Debug("Voice Service isn't intialized. Try to init.");
                VoiceControlClient.Initialize();
            }

            foreach (string language in VoiceControlClient.GetSupportedLanguages())
            {
                Logger.Debug("Voice Service Supported Language: " + language);
                SupportedLanguageList.Add(language);
            }
            Logger.Debug($"Voice Service Supported Language Count: {SupportedLanguageList.Count}");
        }

        public CultureInfo CurrentCultureInfo()
        {
            string language;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out language);
            Logger.Debug("Current Menu Lagnuage: " + language);
            // Only the first five characters are compared, so "en_US.UTF-8" is looked up as
            // "en_US".
            if (language.Length > 5)
            {
                language = language.Substring(0, 5);
            }

            if (!SupportedLanguageList.Contains(language))
            {
                Logger.Debug(language + " is NOT supported in Voice Service.");
                // Three regional languages fall back to a sibling region; any other unsupported
                // language becomes en_US.
                if (language == "es_MX")
                {
                    language = "es_ES";
                }
                else if (language == "pt_PT")
                {
                    language = "pt_BR";
                }
                else if (language == "fr_CA")
                {
                    language = "fr_FR";
                }
                else
                {
                    language = "en_US";
                }
                Logger.Debug("Voice Language is changing to " + language + ".");
            }
            else
            {
                Logger.Debug(language + " is supported in Voice Service.");
            }

            // CultureInfo takes hyphens, so "pt_BR" becomes "pt-BR".
            return new CultureInfo(language.Replace('_', '-'));
        }

    }
}

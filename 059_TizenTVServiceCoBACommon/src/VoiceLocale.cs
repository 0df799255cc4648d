using System.Collections.Generic;
using System.Globalization;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The culture voice commands are registered in: the menu language when the voice service supports
    /// it, else the nearest one it does (es_MX to es_ES, pt_PT to pt_BR, fr_CA to fr_FR, else en_US).
    /// </summary>
    public sealed class VoiceLocale : Singleton<VoiceLocale>
    {
        List<string> SupportedLanguageList = new List<string>();

        VoiceLocale()
        {
            if (VoiceControlClient.State != Tizen.Uix.VoiceControl.State.Initialized
                && VoiceControlClient.State != Tizen.Uix.VoiceControl.State.Ready)
            {
                FSLogger.Debug("Voice Service isn't intialized. Try to init.");
                VoiceControlClient.Initialize();
            }

            foreach (string language in VoiceControlClient.GetSupportedLanguages())
            {
                SupportedLanguageList.Add(language);
            }
            FSLogger.Debug($"Voice Service Supported Language Count: {SupportedLanguageList.Count}");
        }

        public CultureInfo CurrentCultureInfo()
        {
            string language;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out language);
            // Only the "xx_YY" part is compared.
            if (language.Length > 5)
            {
                language = language.Substring(0, 5);
            }

            if (!SupportedLanguageList.Contains(language))
            {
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
                FSLogger.Debug("Voice Language is changing to " + language + ".");
            }

            // "en_US" becomes the culture name "en-US".
            return new CultureInfo(language.Replace('_', '-'));
        }
    }
}

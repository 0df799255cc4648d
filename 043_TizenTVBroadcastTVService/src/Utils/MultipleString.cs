using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Utils
{
    /// <summary>Language codes of the multiple-sound (audio and subtitle) lists.</summary>
    public static class MultipleString
    {
        /// <summary>
        /// The language of a packed ISO 639-2 code as the audio and subtitle lists give it; a code
        /// that is no known language is Unknown.
        /// </summary>
        public static LanguageCode MultipleSound(uint code)
        {
            if (Enum.IsDefined(typeof(LanguageCode), (int)code))
            {
                return (LanguageCode)code;
            }

            return LanguageCode.Unknown;
        }
    }
}

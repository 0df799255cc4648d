namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>One audio track of a service.</summary>
    public class AudioInformation
    {
        [Tag(1)]
        public LanguageCode multiSound = LanguageCode.Unknown;

        [Tag(2)]
        public AudioEncodeType decodeType = AudioEncodeType.Unsupported;

        [Tag(3)]
        public string audioName = "";

        [Tag(4)]
        public string apdPresentationName = "";

        [Tag(5)]
        public bool audioDescription;

        [Tag(6)]
        public bool spokenSubtitles;

        [Tag(7)]
        public bool dialogueEnhancement;

        /// <summary>The track describes the picture for the visually impaired.</summary>
        public bool IsAudioDescription() => audioDescription;

        /// <summary>The track speaks the subtitles.</summary>
        public bool IsSpokenSubtitles() => spokenSubtitles;

        /// <summary>The track carries enhanced dialogue.</summary>
        public bool IsDialogueEnhancement() => dialogueEnhancement;
    }

    /// <summary>One hybrid (broadcast-broadband) subtitle track of a service.</summary>
    public class HybridSBT
    {
        [Tag(1)]
        public LanguageCode language = LanguageCode.Unknown;

        [Tag(2)]
        public int sbtMode;
    }

    /// <summary>A programme of the guide.</summary>
    public class ProgramData
    {
    }

    /// <summary>The details of the current video resolution.</summary>
    public class ResolutionInformation
    {
    }

    /// <summary>The data a signal carries beside its type, profile and screen.</summary>
    public class SignalData
    {
    }

}

/*
 * Accelerator element for one audio-language track. It keeps the track's data, owns a single
 * AudioLangMenuItem, and renders the track through ResourceAudioLang as UI JSON. The element is
 * dimmed when it was built or later updated as disabled, or when the track data itself carries
 * flagDim.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class AudioLanguageElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Per-track values that UIData copies into ResourceAudioLang.InputData; flagDim marks a
        /// track that must be shown dimmed.
        /// </summary>
        public class AudioLanguageElementData
        {
            public int index;
            public int languageCode;
            public string languageName;
            public string descriptor;
            public string formatName;
            public bool flagDim = false;

        }

        private AudioLanguageElementData audioLanguageElementData;

       private bool flagDim = false;
        public AudioLanguageElement(Component parent, AudioLanguageElementData data, bool enable)
            : base(parent)
        {
            flagDim = !enable;
            audioLanguageElementData = data;
            Menu = new List<MenuItem>();
            // The menu item is dimmed if the element is disabled or if the track data is dimmed.
            Menu.Add(new AudioLangMenuItem(this, (flagDim || audioLanguageElementData.flagDim)));
            ChangeMenuVisibility();
        }


        public override void Update()
        {
            UIJson = UIData(audioLanguageElementData);
        }

        public AudioLanguageElementData ElementData()
        {
            return audioLanguageElementData;
        }

        private string UIData(AudioLanguageElementData audioLanguageElementData)
        {
            ResourceAudioLang.InputData inputData = new ResourceAudioLang.InputData();
            inputData.languageName = audioLanguageElementData.languageName;
            inputData.descriptor = audioLanguageElementData.descriptor;
            inputData.formatName = audioLanguageElementData.formatName;
            inputData.languageIndex = audioLanguageElementData.index;
            FSLogger.Debug("inputData.languageName: " + inputData.languageName);
            FSLogger.Debug("inputData.descriptor: " + inputData.descriptor);
            FSLogger.Debug("inputData.formatName: " + inputData.formatName);
            FSLogger.Debug($"inputData.languageIndex: {inputData.languageIndex}");
            FSLogger.Debug($"inputData.flagDim: {audioLanguageElementData.flagDim}");
            // OR-ing keeps a dimmed track dimmed even after UpdateEnable has reset flagDim from
            // the enable value, since every Update passes through here.
            flagDim |= audioLanguageElementData.flagDim;
            return ResourceAudioLang.Data(inputData, flagDim);

        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}

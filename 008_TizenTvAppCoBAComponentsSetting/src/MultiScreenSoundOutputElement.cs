/*
 * Renders one sound output entry as UI JSON. Update converts the held SoundOutputElementData into
 * ResourceSoundOutput input, sets the UI type, subtitle, selection and loading flag, and stores
 * the result in UIJson. UpdateData only swaps the held data, so Update must run afterwards before
 * the UI reflects the new data.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class MultiScreenSoundOutputElement: Element
    {
        /// <summary>
        /// Speaker config value that marks a multiroom speaker as still loading.
        /// </summary>
        private static readonly int MULTI_ROOM_SPEAKER_LOADING = 2;

        private SoundOutputElementCommon.SoundOutputElementData soundOutputElementData;

        public MultiScreenSoundOutputElement(Component parent, SoundOutputElementCommon.SoundOutputElementData data) : base(parent)
        {
            soundOutputElementData = data;
        } 

        public override void Update()
        {
            UIJson = UIData(soundOutputElementData);
        }
        
        private string UIData(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData)
        {
            FSLogger.Debug(string.Format("soundOutputType: {0}", soundOutputElementData.soundOutputType));
            FSLogger.Debug(string.Format("flagSelect: {0}", soundOutputElementData.flagSelect));
            // Names can be null; coalescing keeps the log readable instead of printing an empty
            // value.
            FSLogger.Debug("deviceName: " + (soundOutputElementData.deviceName ?? "null"));
            FSLogger.Debug("modelName: " + (soundOutputElementData.modelName ?? "null"));
            ResourceSoundOutput.InputData data = new ResourceSoundOutput.InputData();
            data.uiType = SoundOutputElementCommon.GenerateUiType(soundOutputElementData);
            data.subtitle = SoundOutputElementCommon.GenerateSubtile(soundOutputElementData);
            data.currentSelect = soundOutputElementData.flagSelect;
            // Only MultiroomLink entries read the config, so other types leave flagLoading at its
            // InputData default.
            if (soundOutputElementData.soundOutputType == SoundOutputElementCommon.SoundOutput.MultiroomLink)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FSCONFIG_KEY_SPEAKER, out int tempInt);
                // A config value of 2 sets flagLoading, and any other value clears it.
                data.flagLoading = tempInt == MULTI_ROOM_SPEAKER_LOADING;
            }
            data.useTitle = false;
            FSLogger.Debug(string.Format("uiType: {0}", data.uiType));
            FSLogger.Debug("subtitle: " + (data.subtitle ?? "null"));
            FSLogger.Debug(string.Format("flagLoading: {0}", data.flagLoading));
            return ResourceSoundOutput.Data(data);
        }

        /// <summary>
        /// Does not refresh UIJson; the caller must call Update for the change to show.
        /// </summary>
        internal void UpdateData(SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputElementData = soundOutputData;
        }
    }
}

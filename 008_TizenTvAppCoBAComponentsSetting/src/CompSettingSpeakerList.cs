/*
 * Provides a settings entry with a single SpeakerListElement that opens the speaker list when
 * selected. The element is created in the constructor, so it exists before any run. Whether focus
 * is kept depends on SoundOutputCommon reporting a return from that list.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingSpeakerList : Component
    {
        #region Member variable

        /// <summary>
        /// Class ID of component.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.speakerlist";
        #endregion

        #region Constructor

        public CompSettingSpeakerList(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompSettingSpeakerList");
            Elements = new Element[] { new SpeakerListElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompSettingSpeakerList()
        {
        }
        #endregion

        #region Public Method

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("CompSettingSpeakerList Alloc");
            return new CompSettingSpeakerList(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("CompSettingSpeakerList OnSelected");
            base.OnSelected(element);
            // The base selection handling runs first, then the speaker list is launched.
            SoundOutputCommon.LaunchSpeakerList();
        }
        #endregion

        #region Override

        public override string AcceleratorInfo()
        {
            // Fixed accelerator key, unlike the multi-screen sound output entry, whose key depends
            // on the current output.
            return "SPLIST";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Keeps the last focus only when SoundOutputCommon reports that the user came back
            // from the speaker list.
            return SoundOutputCommon.CheckReturnFromSpeakerList();
        }
        #endregion
    }
}

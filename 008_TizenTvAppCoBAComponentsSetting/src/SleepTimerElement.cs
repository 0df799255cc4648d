/*
 * Represents one sleep timer choice that shows either the fixed label of its UI type or a label
 * built from a remaining-time value. It remembers which label is in use so that Update can redraw
 * the same one.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SleepTimerElement : SettingAcceleratorElementBase
    {
        ResourceSleepTimer.UIType defaultUiType;
        /// <summary>
        /// A remainTime of INVALID_TIME marks that the fixed label is in use.
        /// </summary>
        const int INVALID_TIME = -1;
        int remainTime = INVALID_TIME;

        public SleepTimerElement(Entity parent, ResourceSleepTimer.UIType uiType) : base(parent)
        {
            defaultUiType = uiType;

            // Setting all about item menu
            Menu = new global::System.Collections.Generic.List<MenuItem>();
            Menu.Add(new SleepTimerMenuItem(this));
            ChangeMenuVisibility();
        }

        public override void Update()
        {
            FSLogger.Debug($"Update defaultUiType: {defaultUiType} remainTime: {remainTime}");
            // Rebuilds UIJson in whichever mode the last SetDefaultData or SetCustomData call
            // chose.
            if( remainTime == INVALID_TIME)
            {
                SetDefaultData();
            } else {
                SetCustomData(remainTime);
            }
        }

        public void SetDefaultData()
        {
            FSLogger.Debug($"SetDefaultData defaultUiType: {defaultUiType}, remainTime: {remainTime}");
            remainTime = INVALID_TIME;
            UIJson = ResourceSleepTimer.Data(defaultUiType);
        }

        public void SetCustomData(int remainTime)
        {
            FSLogger.Debug($"SetCustomData defaultUiType: {defaultUiType}, remainTime: {remainTime}");
            this.remainTime = remainTime;
            UIJson = ResourceSleepTimer.Data(remainTime);
        }
    }
}

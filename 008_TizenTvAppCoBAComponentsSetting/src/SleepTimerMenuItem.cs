/*
 * Provides the single "TimerSetting" submenu entry under each sleep timer element. Update checks
 * the off-timer enable flag through FSParallelThread.Task and, when the flag changes, posts a
 * refresh of the grandparent component via FSEventManager. Selecting the entry opens the
 * "offtimer" settings page if it is enabled and shows the disabled message otherwise.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SleepTimerMenuItem : CompSettingMenuBase
    {
        Element parent;

        public SleepTimerMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "TimerSetting";
        }

        public override void Update()
        {
            FSParallelThread.Task(o => {
                bool bFlag;
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.OFF_TIMER, out bFlag);
                // The parent is refreshed only when the enable state actually changes.
                if (Enable != bFlag)
                {
                    Enable = bFlag;
                    FSLogger.Debug($"Enable: {Enable}");
                    FSEventManager.Send(oo => {
                        try
                        {
                            (parent.Parent as Component).UpdateItem();
                        }
                        catch (global::System.Exception e)
                        {
                            // A failed refresh is logged so that it does not escape the event
                            // callback.
                            FSLogger.Exception(e);
                        }
                    });
                }
                return null;
            }, waitMs:5000);

			// The title is set on the calling path, separately from the enable check.
			Title = ResourceSleepTimer.Text(ResourceSleepTimer.TextType.SetupSleepTimer);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EDEN_SETUP_OFF_TIMER";
        }

        public override void OnSelected()
        {
            base.OnSelected();
			KPIManager.SendMenuSelect(this, parent);
            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("offtimer", CompSettingCommon.RelocateType.Below);
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
            }
        }
    }
}

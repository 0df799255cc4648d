/*
 * Builds the sleep timer preview tile as JSON, either for a chosen duration or for the time still
 * remaining. Both Data overloads fill a ResourcePreview with a localized title and subtitle and
 * the icon json path. They also set frame settings in extension: the resting frame shown when
 * unfocused, the start and end frames of the focused animation, and the number of frames it plays.
 * Text resolves the single setup label through ResourceSettingHelper.Text.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSleepTimer
    {
        public enum TextType
        {
            SetupSleepTimer,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.SetupSleepTimer:
                    return ResourceSettingHelper.Text("TV_SID_EDEN_SETUP_OFF_TIMER");
	            default:
		            FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }
        
        public enum UIType
        {
            Timer30,
            Timer60,
            Timer120,
            Timer180,
            TimerOff,
        }
        
        public static string Data(UIType type)
        {
            var data = new ResourcePreview();

            data.title = ResourceSettingHelper.Text("SID_SLEEP_TIMER");
            // These values form the focused-animation range for every timed case, frames 60
            // through 119; only TimerOff replaces them.
            data.extension.focused_icon_animation_end_index = 59;
            data.extension.focused_icon_animation_start_index = 60;
            data.extension.focused_icon_animation_end_index = 119;

            switch (type)
            {
                // Each timed case sets the frame count to its minutes plus one. Timer30 plays 31
                // frames and rests unfocused on frame 30, while the longer cases rest on frame 0.
                case UIType.Timer30:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_30_MIN");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.extension.unfocused_icon_index = 30;
                    data.extension.focused_icon_animation_count = 31;
                    break;

                case UIType.Timer60:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_60_MIN");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.extension.unfocused_icon_index = 0;
                    data.extension.focused_icon_animation_count = 61;
                    break;

                case UIType.Timer120:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_120_MIN");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.extension.unfocused_icon_index = 0;
                    data.extension.focused_icon_animation_count = 121;
                    break;

                case UIType.Timer180:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_180_MIN");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
                    data.extension.unfocused_icon_index = 0;
                    data.extension.focused_icon_animation_count = 181;
                    break;

                // Off uses its own icon json, with an animation spanning frames 1 to 60 over 60
                // frames.
                case UIType.TimerOff:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                    data.extension.unfocused_icon_index = 0;
                    data.extension.focused_icon_animation_start_index = 1;
                    data.extension.focused_icon_animation_end_index = 60;
                    data.extension.focused_icon_animation_count = 60;
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/55_sleeptimer_Off.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/55_sleeptimer_Off.json");
                    break;

                // Only a value outside the declared members reaches this branch, and it returns ""
                // without serializing anything.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }

            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// remainTime is inserted as the first format argument of the localized template.
        /// ResourceSettingHelper.Text throws if that template is missing, so no JSON is produced.
        /// </summary>
        public static string Data(int remainTime)
        {
            var data = new ResourcePreview();

            data.title = ResourceSettingHelper.Text("SID_SLEEP_TIMER");
            data.subtitle = string.Format(ResourceSettingHelper.Text("TV_SID_MIX_MIN_REMANING"), remainTime.ToString());

            // The resting frame wraps every 60: remainTime 75 gives frame 15 and an animation
            // count of 76, while 60 gives frame 0 and 61. A negative remainTime gives a negative
            // frame, because C# % keeps the sign of the dividend.
            int timerLastIndex = remainTime % 60;
            data.extension.unfocused_icon_index = timerLastIndex;
            data.extension.focused_icon_animation_start_index = 60;
            data.extension.focused_icon_animation_end_index = 119;
            data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
            data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/54_sleeptimer_On.json");
            data.extension.focused_icon_animation_count = remainTime + 1;
            return JsonConvert.SerializeObject(data);
        }
    }
}

/*
 * Drives the sleep timer quick setting, which steps the saved timer through off, 30, 60, 120 and
 * 180 minutes each time it is selected and shows how much time is left. The saved choice is an int
 * config key and the remaining minutes are a string config key. Selection writes both keys. Change
 * callbacks read them back and switch the element for the saved choice between its fixed label and
 * a remaining-time label. The fields sleepTimerType, sleepTime and remainSleepTime are shared by
 * these paths and are refreshed by CurrentSleepTimerType and ToggleSleepTimerType.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingSleepTimer : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.sleeptimer";

        /// <summary>
        /// Declaration order matters: the numeric value of each member is the value stored in the
        /// save-time key and the index into Elements. TimerMax is used only as the count for
        /// wrap-around.
        /// </summary>
        enum SleepTimerType
        {
            TimerOff,
            Timer30Min,
            Timer60Min,
            Timer120Min,
            Timer180Min,
            TimerMax
        }

        SleepTimerType sleepTimerType;
        /// <summary>
        /// Minutes left as last read from the remain-time key or written by a toggle, compared with
        /// sleepTime to decide between the default and the custom label.
        /// </summary>
        int remainSleepTime = 0;
        /// <summary>
        /// Full duration in minutes of the saved timer type, for example 60 for Timer60Min.
        /// </summary>
        int sleepTime = 0;
        Dictionary<SleepTimerType, int> sleepTimeData = new Dictionary<SleepTimerType, int>();
        /// <summary>
        /// Keeps the save-time listener from being registered twice across repeated unfocus events.
        /// </summary>
        bool flagRegisterSaveTime = false;

        public CompSettingSleepTimer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            InitializeSleepTimeData();

            // Elements are indexed by SleepTimerType, so element i must match type i.
            Elements = new Element[]
            {
                new SleepTimerElement(this, ResourceSleepTimer.UIType.TimerOff),
                new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer30),
                new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer60),
                new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer120),
                new SleepTimerElement(this, ResourceSleepTimer.UIType.Timer180)
            };

            // CurrentSleepTimerType also sets the sleepTimerType and sleepTime fields as a side
            // effect.
            sleepTimerType = CurrentSleepTimerType();
            CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
        }

        ~CompSettingSleepTimer()
        {
        }

        public override void OnExit()
        {
            base.OnExit();

            // The remain-time listener and the save-time listener that unfocus added are removed.
            UnregisterUpdateHandler();
            // With true, the save-time listener is removed only if the flag shows it is
            // registered.
            UnregisterUpdateHandler(true);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSleepTimer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            UpdateCurrentItemInformation();
            // Only the remain-time listener is added here; the save-time listener is added on
            // unfocus.
            RegisterUpdateHandler();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateSubMenu();
            UpdateCurrentItemInformation();
        }

        void UpdateSubMenu()
        {
            foreach (Element element in Elements)
            {
                if (element.Menu == null)
                    continue;

                foreach (MenuItem m in element.Menu)
                {
                    m.Update();
                }
            }
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("offtimer");
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_SLEEP_TIMER";
        }

        void UpdateCurrentItemInformation()
        {
            // Nothing is read or redrawn in standby; the values are picked up again on the next
            // show.
            if (IsStandByMode()) {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }
            InitializeSleepRemainTime(CurrentSleepTimerType());
            UpdateItem();
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);

            // While the item has focus the component is not registered for save-time changes,
            // including the ones OnSelected writes.
            UnregisterUpdateHandler(true);
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);

            RegisterUpdateHandler(true);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            sleepTimerType = CurrentSleepTimerType();
            FSLogger.Debug($"remainSleepTime: {remainSleepTime} /sleepTimerType: {sleepTimerType}");

            // A running timer whose remaining time differs from its full duration is switched off
            // instead of advanced. For example, saved Timer60Min with remainSleepTime 42 goes to
            // TimerOff, while remainSleepTime 60 goes on to Timer120Min.
            if (sleepTimeData.ContainsKey(sleepTimerType) && sleepTimeData[sleepTimerType] != remainSleepTime)
            {
                sleepTimerType = ToggleSleepTimerType(true);
            }
            else
            {
                sleepTimerType = ToggleSleepTimerType();
            }

            // The new element starts from its fixed label because a fresh selection has its full
            // duration left.
            CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
            ((SleepTimerElement)CurrentElement).SetDefaultData();
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            switch (sleepTimerType)
            {
                case SleepTimerType.TimerOff:
                    return "ST_Off";
                case SleepTimerType.Timer30Min:
                    return "ST_30";
                case SleepTimerType.Timer60Min:
                    return "ST_60";
                case SleepTimerType.Timer120Min:
                    return "ST_120";
                case SleepTimerType.Timer180Min:
                    return "ST_180";
                default:
                    FSLogger.Error("Wrong Type: " + sleepTimerType.ToString());
                    // Any value outside the five types is logged and reported as "n".
                    return "n";
            }
        }

        void InitializeSleepTimeData()
        {
            sleepTimeData.Add(SleepTimerType.TimerOff, 0);
            sleepTimeData.Add(SleepTimerType.Timer30Min, 30);
            sleepTimeData.Add(SleepTimerType.Timer60Min, 60);
            sleepTimeData.Add(SleepTimerType.Timer120Min, 120);
            sleepTimeData.Add(SleepTimerType.Timer180Min, 180);
        }

        void InitializeSleepRemainTime(SleepTimerType sleepTimerType)
        {
            string sRemainTime;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_REMAIN_TIME, out sRemainTime);
            FSLogger.Debug($"remainTime: {sRemainTime}, sleepTimerType: {sleepTimerType}");

            // The custom label is used only for a running timer whose stored remaining minutes
            // differ from its full duration. For example, Timer60Min with "42" shows 42 on the
            // current element, while "60" or TimerOff shows the fixed label of that type's
            // element. The string is expected to parse as an int.
            if (sleepTimerType != SleepTimerType.TimerOff && sleepTimeData.ContainsKey(sleepTimerType) && sleepTimeData[sleepTimerType] != int.Parse(sRemainTime))
            {
                remainSleepTime = int.Parse(sRemainTime);
                FSLogger.Debug($"SetCustomData: {remainSleepTime}");
                ((SleepTimerElement)CurrentElement).SetCustomData(remainSleepTime);
            }
            else
            {
                CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
                ((SleepTimerElement)CurrentElement).SetDefaultData();
            }
        }

        SleepTimerType CurrentSleepTimerType()
        {
            int sleepSaveTime;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, out sleepSaveTime);
            // The cast does not check the range. A stored value outside 0 to 4 has no entry in
            // sleepTimeData, so the next lookup throws KeyNotFoundException.
            sleepTimerType = (SleepTimerType)sleepSaveTime;
            FSLogger.Debug("KEY_SLEEPTIMER_SAVETIME: " + sleepSaveTime.ToString() + " /sleepTimerType: " + sleepTimerType.ToString());

            sleepTime = sleepTimeData[sleepTimerType];
            FSLogger.Debug("sleepTime: " + sleepTime.ToString());

            return sleepTimerType;
        }

        /* @param argument(toggleToOff) :
                      true  -->  toggle to TimerOff,
                      false -->  toggle to next sleepTimerType
           @retVal  :
                      Return sleepTimerType
        */
        SleepTimerType ToggleSleepTimerType(bool toggleToOff = false)
        {
            // Starting at 0, which is TimerOff, lets toggleToOff skip the advance and turn the
            // timer off.
            int toggleResult = 0;
            remainSleepTime = 0;

            if (toggleToOff == false)
            {
                sleepTimerType = CurrentSleepTimerType();
                // Advances with wrap-around modulo 5: Timer60Min (2) becomes 3, Timer120Min, and
                // Timer180Min (4) becomes 0, TimerOff.
                toggleResult = (Convert.ToInt32(sleepTimerType) + 1) % Convert.ToInt32(SleepTimerType.TimerMax);
            }
            if (sleepTimeData.ContainsKey((SleepTimerType)toggleResult))
            {
                remainSleepTime = sleepTimeData[(SleepTimerType)toggleResult];
                FSLogger.Debug("remainSleepTime: " + remainSleepTime.ToString());
            }
            sleepTime = remainSleepTime;

            // Both keys are written so that the saved type and the remaining minutes agree.
            // TimerOff is stored as 0 and "0".
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, toggleResult);
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_REMAIN_TIME, remainSleepTime.ToString());
            FSLogger.Debug($"toggleToOff: {toggleToOff} /Set sleep timer: {toggleResult}");
            return (SleepTimerType)toggleResult;
        }

        void RegisterUpdateHandler(bool unfocusRegister = false)
        {
            if (unfocusRegister)
            {
                if (!flagRegisterSaveTime)
                {
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, this);
                    flagRegisterSaveTime = true;
                }
            }
            else
            {
                // The remain-time listener has no flag; Run registers it and OnExit removes it.
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_REMAIN_TIME, this);
            }
        }

        void UnregisterUpdateHandler(bool unfocusRegister = false)
        {
            if (unfocusRegister)
            {
                if (flagRegisterSaveTime)
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME, this);
                    flagRegisterSaveTime = false;
                }
            }
            else
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_SLEEPTIMER_REMAIN_TIME, this);
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.KEY_SLEEPTIMER_SAVETIME:
                    OnSleepSaveTimeChanged(key, changedValue);
                    break;
                default:
                    // Only the sleep timer keys are registered, so any other key is treated as an
                    // error.
                    throw new Exception($"Unknown key:{key}");
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.KEY_SLEEPTIMER_REMAIN_TIME:
                    OnSleepRemainTimeChanged(key, changedValue);
                    break;
                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }

        void OnSleepSaveTimeChanged(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnSleepSaveTimeChanged key : " + key.ToString() + " /changedValue: " + changedValue.ToString());

            sleepTimerType = CurrentSleepTimerType();
            CurrentElement = Elements[Convert.ToInt32(sleepTimerType)];
            // CurrentElement is set first so that the custom branch of InitializeSleepRemainTime
            // labels the element of the new type.
            InitializeSleepRemainTime(sleepTimerType);
            UpdateAll();
        }

        void OnSleepRemainTimeChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            remainSleepTime = int.Parse(changedValue);
            FSLogger.Debug("remainSleepTime: " + remainSleepTime.ToString() + " /sleepTime: " + sleepTime.ToString());

            // Zero remaining minutes means the timer has ended, so the off element is shown with
            // its fixed label.
            if (remainSleepTime == 0)
            {
                InitializeSleepRemainTime(SleepTimerType.TimerOff);
                UpdateItem();
                return;
            }

            // A remaining time equal to the full duration, such as 60 just after choosing
            // Timer60Min, keeps the fixed label. Any other value, such as 59, shows the remaining
            // minutes.
            if (remainSleepTime == sleepTime)
            {
                ((SleepTimerElement)CurrentElement).SetDefaultData();
            }
            else
            {
                FSLogger.Debug($"SetCustomData: {remainSleepTime}");
                ((SleepTimerElement)CurrentElement).SetCustomData(remainSleepTime);
            }
            UpdateItem();
        }
    }
}

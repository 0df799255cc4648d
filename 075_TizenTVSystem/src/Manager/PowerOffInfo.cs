using Tizen.Internals.Errors;
using Tizen.TV.System.Manager;

namespace Tizen.TV.System.Manager
{

    /// <summary>
    /// Defines the structure of PowerOffInfo.
    /// </summary>
    public struct PowerOffInfo
    {
        /// <summary>
        /// The reason why the Power off state has changed
        /// </summary>
        public int reason;

        /// <summary>
        /// The Power off type (reboot, power off,..)
        /// </summary>
        public int offType;
        /// <summary>
        /// Indicate that it can be changed to inactive mode.
        /// </summary>
        public bool inactiveMode;
    }

    /// <summary>
    /// Defines the Power off reasons.
    /// </summary>
    public enum PowerOffReason
    {
        /// <summary>
        /// Power off to suspend state
        /// </summary>
        ToSuspend = 1 << 30,

        /// <summary>
        /// Power off reason for not showing lock
        /// </summary>
        IgnoreLock = 1 << 29,

        /// <summary>
        /// Power off due to off timer
        /// </summary>
        OFFTimer = 1,

        /// <summary>
        /// Power off due to sleep timer
        /// </summary>
        SleepTimer = 2,

        /// <summary>
        /// Power off due to power key
        /// </summary>
        PowerKey = 3,

        /// <summary>
        /// Power off due to off message
        /// </summary>
        OFFMessage = 4,

        /// <summary>
        /// Power off due to no signal
        /// </summary>
        NoSignal = 5,

        /// <summary>
        /// Power off due to fan error
        /// </summary>
        FanError = 6,

        /// <summary>
        /// Power off due to no schedule to record
        /// </summary>
        NoScheduleToRecord = 7,

        /// <summary>
        /// Power off due to on timer no input
        /// </summary>
        OnTimerNoInput = 8,

        /// <summary>
        /// Power off due to AV control
        /// </summary>
        AVControl = 9,

        /// <summary>
        /// Power off due to MFMDPMS
        /// </summary>
        MFMDPMS = 10,

        /// <summary>
        /// Power off due to auto power off
        /// </summary>
        AutoPowerOff = 11,

        /// <summary>
        /// Power off due to upgrade
        /// </summary>
        Upgrade = 12,

        /// <summary>
        /// Power off due to service reset
        /// </summary>
        ServiceReset = 13,

        /// <summary>
        /// Power off due to factory reset
        /// </summary>
        FactoryReset = 14,

        /// <summary>
        /// Power off due to data sync
        /// </summary>
        DataSync = 15,

        /// <summary>
        /// Power off due to OCM
        /// </summary>
        OCM = 16,

        /// <summary>
        /// Power off due to art app
        /// </summary>
        ArtApp = 17,

        /// <summary>
        /// Power off due to protocol : MDC
        /// </summary>
        ProtocolMDC = 18,

        /// <summary>
        /// Power off due to protocol : SNMP
        /// </summary>
        ProtocolSNMP = 19,

        /// <summary>
        /// Power off due to protocol : CRESTRON
        /// </summary>
        ProtocolCrestron = 20,

        /// <summary>
        /// Power off due to protocol : IKUSI
        /// </summary>
        ProtocolIkusi = 21,

        /// <summary>
        /// Power off due to server
        /// </summary>
        Server = 22,

        /// <summary>
        /// Power off due to temperature control
        /// </summary>
        TemperatureControl = 23,

        /// <summary>
        /// Power off due to ewbs
        /// </summary>
        EWBS = 24,

        /// <summary>
        /// Power off due to screen saver
        /// </summary>
        ScreeSaver = 25,

        /// <summary>
        /// Power off due to art app to suspend
        /// </summary>
        ArtAppToSuspend = 26,

        /// <summary>
        /// Power off due to vendor change
        /// </summary>
        VendorChange = 27,

        /// <summary>
        /// Power off due to standby scan
        /// </summary>
        StandbyScan = 28,

        /// <summary>
        /// Power off due to Ambient mode change
        /// </summary>
        AmbientModeChange = 29,

        /// <summary>
        /// Power off due to SERDES error
        /// </summary>
        SerdesError = 30,

        /// <summary>
        /// Power off due to invalid wakeup reason
        /// </summary>
        InvalidWakeupReason = 31,

        /// <summary>
        /// Power off due to ForceReboot
        /// </summary>
        ForceReboot = 32,

        /// <summary>
        /// Power off due to HWTest
        /// </summary>
        HWTest = 33,

        /// <summary>
        /// Power off due to ErrorRecovery.
        /// </summary>
        ErrorRecovery = 34,
        /// <summary>
        /// Power off due to ConfigurationChange.
        /// </summary>
        ConfigurationChange = 35,
        /// <summary>
        /// Power off due to FrcPMICError.
        /// </summary>
        FrcPMICError = 36,
        /// <summary>
        /// Invalid power-off reason.
        /// </summary>
        Max = 37,
        /// <summary>
        /// Power off due to weekly restart.
        /// </summary>
        WeeklyRestart = 38,
        /// <summary>
        /// Power off due to low battery.
        /// </summary>
        LowBattery = 39,
        /// <summary>
        /// Other name of ToSuspend.
        /// </summary>
        Suspend = ToSuspend,
    }

    /// <summary>
    /// Defines the Power off types.
    /// </summary>
    public enum PowerOffType
    {
        /// <summary>
        /// No power off
        /// </summary>
        NoPowerOff = 0,

        /// <summary>
        /// Power off
        /// </summary>
        PowerOff = 1,

        /// <summary>
        /// ReStart
        /// </summary>
        ReStart = 2,
    }
}

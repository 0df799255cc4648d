namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Defines the red wakeup reason of power
    /// </summary>
    public enum PowerMasterPowerOn
    {
        /// <summary>
        /// Power on by other reason
        /// </summary>
        PowerOnByOtherReason = 0,
        /// <summary>
        /// Power on by master power
        /// </summary>
        PowerOnByMasterPower = 1 << 0,
    }
}

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// Resource used by PAM API.
    /// </summary>
    public enum PAMResource
    {
        /// <summary>
        /// Main-scaler.
        /// </summary>
        MainScaler = 11,

        /// <summary>
        /// Sub-scaler1.
        /// </summary>
        SubScaler1 = 18,

        /// <summary>
        /// Sub-scaler2
        /// </summary>
        SubScaler2 = 74,

        /// <summary>
        /// Sub-scaler3.
        /// </summary>
        SubScaler3 = 75,

        /// <summary>
        /// Graphics.
        /// </summary>
        Graphics = 65,

        /// <summary>
        /// None.
        /// </summary>
        None = 0
    }
}

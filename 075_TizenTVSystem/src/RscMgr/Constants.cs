namespace Tizen.TV.System.RscMgr
{
    /// <summary>
    /// Represents resource devices.
    /// </summary>
    public enum RmDevice
    {
        /// <summary>
        /// None resource device.
        /// </summary>
        RmDeviceNone = 0,

        /// <summary>
        /// The resource device of the main scaler.
        /// </summary>
        RmDeviceScaler = 11,

        /// <summary>
        /// The resource device of the first sub scaler.
        /// </summary>
        RmDeviceScalerSub = 18,

        /// <summary>
        /// The resource device of the graphic plane.
        /// </summary>
        RmDeviceGraphicPlane = 65,

        /// <summary>
        /// The resource device of the second sub scaler.
        /// </summary>
        RmDeviceScalerSub2 = 74,
        /// <summary>
        /// The value 75 follows directly after RmDeviceScalerSub2 at 74. Device numbers are not
        /// contiguous with the category numbers.
        /// </summary>
        RmDeviceScalerSub3 = 75,
    }

    /// <summary>
    /// Represents the resolution of the display output.
    /// </summary>
    public enum RmResolution
    {
        /// <summary>
        /// Values are implicit from 0 upward, so member order defines the numbers: HD is 0 and 8K
        /// is 3.
        /// </summary>
        RmRscResolutionHD = 0,		///< HD
        RmRscResolutionFHD,			///< FHD
        RmRscResolution4K,			///< 4K UD
        RmRscResolution8K			///< 8K UD
    }

    /// <summary>
    /// Represents the state of resources.
    /// </summary>
    public enum RmResourceState
    {
        /// <summary>
        /// The order defines the values 0 through 3, so insertions would shift the states sent by
        /// native code.
        /// </summary>
        RmRscStateFree = 0,				///<Status identifier : given to the user
        RmRscStateSharable,				///<Status identifier : shared resource
        RmRscStateShared,				///<Status identifier : sharing can be available among same category resources
        RmRscStateExclusive				///<Status identifier : exclusive use
    }

    /// <summary>
    /// Represents the category of resources.
    /// </summary>
    public enum RmRscCategory
    {
        /// <summary>
        /// Category values are sparse and differ from the device values. For example, the main
        /// scaler is device 11 but category 7, so the two enums must not be cast into each other.
        /// </summary>
        RmCategoryNone = 0,
        RmCategoryScaler = 7,
        RmCategoryScalerSub = 16,
        RmCategoryScalerBg = 50,	///< Owner Window = HOME_WINDOW
        RmCategoryGraphicPlane = 52,
        RmCategoryDisplayOut = 53,
        /// <summary>
        /// The sub scaler 2 and 3 categories use 902 and 903, far outside the lower range.
        /// </summary>
        RmCategoryScalerSub2 = 902,
        RmCategoryScalerSub3 = 903,
    }

    /// <summary>
    /// Represents the sampling format of the video stream for the scaler resource device.
    /// </summary>
    public enum RmSamplingFormat
    {
        /// <summary>
        /// The values match the native sampling format codes from 0 to 3 and must not be
        /// renumbered.
        /// </summary>
        RmRscSamplingFormatARGB = 0,	///< ARGB
        RmRscSamplingFormat420 = 1,		///< 420
        RmRscSamplingFormat422 = 2,		///< 422
        RmRscSamplingFormat444 = 3		///< 444
    }
}

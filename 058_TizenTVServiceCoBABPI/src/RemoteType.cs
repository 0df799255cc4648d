namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Remote type
	@note IR, Bluetooth
	*/
    public enum RemoteType
    {
        /*!< The IR type */
        IR,

        /*!< The Bluetooth type */
        Bluetooth,

        /*!< No supported remote */
        NOT_SUPPORT,

        /* The names the presentation layers and listeners use for the types above. */
        DumbIr = IR,
        SmartIr = Bluetooth,
        None = NOT_SUPPORT,
    }
}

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
    }
}

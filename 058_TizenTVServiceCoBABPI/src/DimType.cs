namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Dim type
	*/
    public enum DimType
    {
        /*!< The transparenct type */
        Transparent,

        /*!< The Gray type */
        Gray,

        /*!< The Dim type */
        Dim,
    }
}

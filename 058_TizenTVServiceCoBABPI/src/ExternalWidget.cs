namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief External widget callback
	*/
    public interface ExternalWidget
    {
        /**
		@brief Callback function when show the external widget.
		*/
        void OnShow();

        /**
		@brief Callback function when hide the external widget.
		*/
        void OnHide();
    }
}

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief BPI event listener
	*/
    public interface OnBPIListener
    {
        /**
		@brief Event handle
		@param[in] e event type
		*/
        void OnBPIEvent(BPIEvent e); // handle this for fast processing
    }
}

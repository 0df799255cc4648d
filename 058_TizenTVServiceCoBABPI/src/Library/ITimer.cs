namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /**
	@brief Timer event callback
	*/
    public interface ITimer
    {
        /**
		@brief Time out event
		*/
        bool OnTimer();
    }
}

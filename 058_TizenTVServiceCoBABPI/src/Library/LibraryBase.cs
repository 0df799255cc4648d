namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /**
	@brief Library object
	*/
    public abstract class LibraryBase
    {
        /**
		@brief Get Timer instance
		@param ms Time interval value
		@return Timer class
		*/
        public abstract CSTimer GetTimer(uint ms);
    }
}

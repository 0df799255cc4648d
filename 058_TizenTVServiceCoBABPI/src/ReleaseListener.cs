namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Release listnet handler
	@param[in] userdata user data
	*/
    public interface ReleaseListener
    {
        /// <summary>
        /// Receives the userdata given to WaitRelease.SetListener, which may be null.
        /// </summary>
        void OnRelease(object userdata);
    }
}

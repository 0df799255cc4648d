namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Callback handle for acquiring the path
	@param[in] url URL path
	@param[in] requestNotify Notify for make a request
	*/
    public delegate string GetPathHandler(string url, bool requestNotify);
}

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Callback handle for using done image
	*/
    public delegate void UseDoneImageHandler(string url);
}

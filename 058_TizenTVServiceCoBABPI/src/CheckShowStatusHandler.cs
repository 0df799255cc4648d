namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Callback handle for checking the show status
	*/
    public delegate bool CheckShowStatusHandler();
}

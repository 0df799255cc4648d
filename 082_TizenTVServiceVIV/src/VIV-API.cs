using DALi = Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI;

namespace Tizen.TV.Service.VIV
{
    /// <summary>
	/// Notify to App that the VIV Clock update has completed.
	/// </summary>
    public delegate void ClockUpdateDoneDel();

    /// <summary>
	/// Notify to App that the VIV Weather update has completed.
	/// </summary>
    public delegate void WeatherUpdateDoneDel();

    /// <summary>
    /// Notify to App that is going to shutdown when an fatal error occurred.
    /// </summary>
    public delegate void ServerExceptionDel(string errorMessage);
}

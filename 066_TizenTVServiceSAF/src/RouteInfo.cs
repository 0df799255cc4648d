/*
 * Holds one navigation history entry: view info, instance and name.
 */
namespace Tizen.TV.Service.SAF
{
	/// <summary>
	/// ViewInfo
	/// </summary>
	public class RouteInfo
	{
		public ViewInfo viewInfo;
		public IBaseView viewInstance;
        public string viewName;
	}
}

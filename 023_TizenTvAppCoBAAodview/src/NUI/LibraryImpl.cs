/*
 * Supplies the library base with timers, creating each from the requested millisecond interval.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.Tv.App.CoBA.Aodview.Library;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
	public class LibraryImpl : LibraryBase
	{
		public override CSTimer GetTimer(uint ms)
		{
			return new CSTimerImpl(ms);
		}
	}
}

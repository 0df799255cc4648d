/*
 * Supplies the library's timer factory: GetTimer creates a CSTimerImpl from the millisecond value,
 * named "GetTimer".
 */
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Edenview.Library;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class LibraryImpl : LibraryBase
    {
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimerImpl(ms, nameof(GetTimer));
        }
    }
}

/*
 * Base type for IPC callbacks: it carries the delegate ID, listener ID and one-shot flag that
 * ParcelUtil writes into and reads from parcels.
 */
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
	public abstract class CallbackBase
	{
		internal int delegateId;
        public string ListenerId { get; set; }
		internal bool once;

		internal CallbackBase(int delegateId, bool once)
		{
			this.delegateId = delegateId;
            this.once = once;
        }

		internal virtual void OnReceivedEvent(Bundle bundle)
		{
		}
	}
}

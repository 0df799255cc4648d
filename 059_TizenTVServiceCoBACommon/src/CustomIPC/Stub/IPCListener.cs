/*
 * Sends event bundles from the service side back through its port as callback parcels tagged with
 * method ID 1.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
	public sealed class IPCListener : CallbackBase
	{
		private Port port;
		private WeakReference service;

		private bool valid = true;

		internal IPCListener(Port port, WeakReference service) : base(1, false)
		{
			this.port = port;
			this.service = service;
		}

		public void Invoke(Bundle e)
		{
			if (port == null)
			{
				throw new NotConnectedSocketException();
			}

			if (!service.IsAlive)
			{
				throw new InvalidProtocolException();
			}

			// The valid flag goes false after the first send, so this throws only for a one-shot
			// callback that has already fired.
			if (once && !valid)
			{
				throw new InvalidCallbackException();
			}

			using (Parcel parcel = new Parcel())
			{
				ParcelUtil.MakeParcel(1, parcel, this);
				// The event bundle follows the callback fields written by MakeParcel.
				parcel.WriteBundle(e);
				parcel.Send(port);

				valid = false;
			}
		}
	}
}

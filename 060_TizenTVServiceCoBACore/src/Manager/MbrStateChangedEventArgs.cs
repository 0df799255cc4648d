/*
 * Carries an MBR state event type plus the new and previous source; each field starts undefined
 * until the raiser sets it.
 */
using System;
using Mbr = Tizen.TV.System.Mbr;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Mbr;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	public class MbrStateChangedEventArgs : EventArgs
	{
		public MbrStateEvent EventType = MbrStateEvent.UNDEFINED;
		public SourceType Source = SourceType.Undefined;
		public SourceType OldSource = SourceType.Undefined;
	}
}

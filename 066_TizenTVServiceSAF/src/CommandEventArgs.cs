/*
 * Carries the data for a command call: an optional NUI key event and an optional parameter object,
 * either of which may be null.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
	public class CommandEventArgs
	{
		private object parameter;
		private View.KeyEventArgs keyEv;

		public CommandEventArgs(View.KeyEventArgs e = null, object para = null)
		{
			parameter = para;
			keyEv = e;
		}

		public CommandEventArgs(object para)
		{
			parameter = para;
			keyEv = null;
		}

		public View.KeyEventArgs KeyEv
		{
			get
			{
				return keyEv;
			}
			set
			{
				keyEv = value;
			}
		}

		public virtual object Parameter
		{
			get { return parameter; }
		}
	}
}

/*
 * Wraps an execute action and an optional predicate for use as an ICommand; either can be set
 * later through the properties.
 */
using System;

namespace Tizen.TV.Service.SAF
{
	public class DelegateCommand : ICommand
	{
		private Func<object, bool> canExecute;
		private Action<object, CommandEventArgs> execute = null;

		public DelegateCommand()
		{
		}

		public DelegateCommand(Action<object, CommandEventArgs> _execute)
		{
			execute = _execute;
		}

		public bool CanExecute(object sender, CommandEventArgs args)
		{
			// With no predicate the command is always executable; the predicate receives args, not
			// sender.
			if (CanExecuteFunc == null)
				return true;

			return CanExecuteFunc(args);
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object sender, CommandEventArgs args)
		{
			if(execute == null)
			{
				return;
			}
			execute(sender, args);
		}

		public Action<object, CommandEventArgs> ExecuteAction
		{
			get
			{
				return execute;
			}

			set
			{
				execute = value;
			}
		}

		public Func<object, bool> CanExecuteFunc { get; set; }

		/// <summary>
		/// Listeners are notified only when this is called.
		/// </summary>
		public void RaiseCanExecuteChanged()
		{
			if (CanExecuteChanged != null)
			{
				CanExecuteChanged(this, EventArgs.Empty);
			}
		}

	}
}

/*
 * Wraps the NUI FocusManager singleton. The shared instance subscribes to the manager's four focus
 * events when it is constructed and re-raises each one as its own event, logging when no handler
 * is attached. It keeps its own record of the focused view, updated by focus-change notifications,
 * by pre-focus answers and by SetFocus and ClearFocus, and GetFocus returns that record without
 * asking NUI. Next-item rules are the per-direction Left, Right, Up and Down focusable-view links
 * on each View. OnPreFocusChange answers NUI's pre-focus query by reading the link for the
 * requested direction.
 */
using System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
	public class SAFFocusMgr
	{
		/// <summary>
		/// Created at type initialization, so the NUI subscriptions exist from the first use of the
		/// class.
		/// </summary>
		private static readonly SAFFocusMgr Instance = new SAFFocusMgr();

		public event SAFEventHandler<Tizen.NUI.FocusManager.FocusChangedEventArgs> FocusChanged;
		public event SAFEventHandler<Tizen.NUI.FocusManager.FocusedViewActivatedEventArgs> FocusedKeyPressed;
		public event SAFEventHandler<Tizen.NUI.FocusManager.FocusGroupChangedEventArgs> FocusGroupChanged;
		public event SAFEventHandler<Tizen.NUI.FocusManager.PreFocusChangeEventArgs> PreFocusChanged;

		/// <summary>
		/// This field is static, so every instance shares the same value.
		/// </summary>
		private static View deactiveFocus = null;

		/// <summary>
		/// This is the view this manager last recorded as focused. It is set only by the paths in
		/// this class, so it can differ from NUI's own focus.
		/// </summary>
		private View curFocusedView = null;

		/// <summary>
		/// The constructor is public, so each extra instance adds another set of handlers on
		/// FocusManager.Instance and raises its own copies of the events.
		/// </summary>
		public SAFFocusMgr()
		{
			FocusManager.Instance.PreFocusChange += OnPreFocusChange;
			FocusManager.Instance.FocusChanged += OnRaiseFocusChanged;
			FocusManager.Instance.FocusedViewActivated += OnRaiseFocusedViewKeyPressed;
			FocusManager.Instance.FocusGroupChanged += OnRaiseFocusGroupChanged;
		}

		public static SAFFocusMgr GetInstance()
		{
			return Instance;
		}

		public View DeactiveFocusedView
		{
			get
			{
				return deactiveFocus;
			}

			set
			{
				deactiveFocus = value;
			}
		}

		private void OnRaiseFocusGroupChanged(object sender, Tizen.NUI.FocusManager.FocusGroupChangedEventArgs e)
		{
			if (FocusGroupChanged != null)
			{
				FocusGroupChanged(sender, e); ;
			}
			else
			{
				SAFLogger.Log("this.FocusGroupChanged is null, Do nothing ");
			}
		}

		private void OnRaiseFocusedViewKeyPressed(object sender, Tizen.NUI.FocusManager.FocusedViewActivatedEventArgs e)
		{
			if (FocusedKeyPressed != null)
			{
				FocusedKeyPressed(sender, e);
			}
			else
			{
				SAFLogger.Log("this.FocusedKeyPressed is null, Do nothing ");
			}
		}

		private void OnRaiseFocusChanged(object sender, Tizen.NUI.FocusManager.FocusChangedEventArgs e)
		{
			// Null args stop here, so the record is not updated and FocusChanged is not raised.
			if (e == null)
			{
				return;
			}
			else
			{
				if (e.CurrentView != null)
				{
					if (!string.IsNullOrEmpty(e.CurrentView.Name))
						SAFLogger.Log("this.FocusChanged, source = " + e.CurrentView.Name);
				}

				if (e.NextView != null)
				{
					// A move onto a view named InputField.SinglelineText is still passed to
					// listeners but is not recorded, so GetFocus keeps returning the previous
					// view.
					if (e.NextView.Name != "InputField.SinglelineText")
					{
						SAFLogger.Log("target = " + e.NextView.Name);
                        curFocusedView = e.NextView as View;
					}
					else
					{
						SAFLogger.Log("exception : target is InputField.SinglelineText");
					}
				}

				if (FocusChanged != null)
				{
					FocusChanged(sender, e);
				}
				else
				{
					SAFLogger.Log("this.FocusChanged is null, Do nothing ");
				}
			}
		}

		/// <summary>
		/// The returned view is this handler's answer to NUI for the next focus. Null is returned
		/// for null input, a null current view, no rule in that direction, or any exception.
		/// </summary>
		private View OnPreFocusChange(object source, Tizen.NUI.FocusManager.PreFocusChangeEventArgs e)
		{
			if(source == null || e == null)
			{
				SAFLogger.Log("source or FocusManager.PreFocusChangeEventArgs is null");
				return null;
			}

			SAFLogger.Log("OnPreFocusChange source=" + e.CurrentView);
			try
			{
                //application's custom callback, called before the next item rule is handled.
                if (PreFocusChanged != null)
				{
                    SAFLogger.Log("will invoke application's CB");
                    PreFocusChanged(source, e);
				}

                if(null == e.CurrentView)
				{
					SAFLogger.Log("e.Current view is null, skip");
					return null;
				}

			    var curFocusWidget = e.CurrentView as View;
                if(!string.IsNullOrEmpty(curFocusWidget.Name))
				{
					SAFLogger.Log("e.CurrentView = " + curFocusWidget.Name);
				}

				View nextView = null;
				// For example, pressing Right on a view whose RightFocusableView is B returns B,
				// and B is recorded as focused.
				nextView = getNextItemRule(curFocusWidget, e.Direction);

				if (nextView != null)
				{
					SAFLogger.Log("nextView name = " + nextView.Name);
					curFocusedView = nextView;
				}
				else
				{
					SAFLogger.Log("next view is null");
				}

				return nextView;
			}
			catch (Exception exp)
			{
				SAFLogger.Log("there is Exception:" + exp.Message);
				return null;
			}
		}

		public void SetFocus(View view)
		{
			SAFLogger.Log("Set focus to " + view);
			// Null is ignored, so both the recorded focus and NUI's focus stay unchanged.
			if (view == null)
			{
				SAFLogger.Log("The target widget is null");
				return;
			}
			else
			{
				curFocusedView = view;
				FocusManager.Instance.SetCurrentFocusView(view);
            }
		}

		/// <summary>
		/// This clears both the recorded view and NUI's focus, so GetFocus returns null afterward.
		/// </summary>
		public void ClearFocus()
		{
			SAFLogger.Log("clear all of focus effect");
			curFocusedView = null;
			FocusManager.Instance.ClearFocus();
		}

		public View GetFocus()
		{
			return curFocusedView;
		}

		/// <summary>
		/// This writes source's link for the given direction to target. With bSetReverseRule,
		/// target's opposite link points back, so Right from A to B also sets B's Left to A. A null
		/// source or target sets nothing, and directions other than the four set no link.
		/// </summary>
		public void SetNextItemRule(View source, View.FocusDirection direction, View target,bool bSetReverseRule=false)
		{
			SAFLogger.Log("bSetReverseRule = "+bSetReverseRule);
			if (source == null)
			{
				SAFLogger.Log("source is null");
				return;
			}
			else if(target == null)
			{
				SAFLogger.Log("target is null");
				return;
			}

			switch (direction)
			{
				case View.FocusDirection.Left:
					source.LeftFocusableView = target;
					break;
				case View.FocusDirection.Right:
					source.RightFocusableView = target;
					break;
				case View.FocusDirection.Up:
					source.UpFocusableView = target;
					break;
				case View.FocusDirection.Down:
					source.DownFocusableView = target;
					break;
			}

			if(bSetReverseRule)
			{
				SAFLogger.Log("bSetReverseRule="+bSetReverseRule);
				//set the reverse next item rule
				switch (direction)
				{
					case View.FocusDirection.Left:
						target.RightFocusableView = source;
						break;
					case View.FocusDirection.Right:
						target.LeftFocusableView = source;
						break;
					case View.FocusDirection.Up:
						target.DownFocusableView = source;
						break;
					case View.FocusDirection.Down:
						target.UpFocusableView = source;
						break;
				}
			}
		}

		/// <summary>
		/// This reads the link without changing any focus state.
		/// </summary>
		public View GetNextItemRule(View source, View.FocusDirection direction)
		{
			SAFLogger.Log("GetNextItemRule, source = "+source);
			if(null== source)
			{
				SAFLogger.Log("Source is null, return ");
				return null;
			}
			SAFLogger.Log("source is not null");

			View nextView = null;
			nextView = getNextItemRule(source, direction);

			return nextView;
		}

		private void clearNextItemRule(View source, View.FocusDirection direction)
		{
			if (source == null)
			{
				SAFLogger.Log("source is null, return. Plz check in client. ");
				return;
			}

			SAFLogger.Log("clear Next Item rule :" + direction);
			switch (direction)
			{
				case View.FocusDirection.Left:
					source.LeftFocusableView = null;
					break;
				case View.FocusDirection.Right:
					source.RightFocusableView = null;
					break;
				case View.FocusDirection.Up:
					source.UpFocusableView = null;
					break;
				case View.FocusDirection.Down:
					source.DownFocusableView = null;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// This clears one direction only, while the single-argument overload clears all four
		/// links.
		/// </summary>
		public void ClearNextItemRule(View source, View.FocusDirection direction)
		{
			clearNextItemRule(source, direction);
		}

		/// <summary>
		/// Only the links on source are cleared, so views pointing back at source keep their links.
		/// </summary>
		public void ClearNextItemRule(View source)
		{
			if (source == null)
			{
				SAFLogger.Log("source is null, return");
				return;
			}

			source.RightFocusableView = null;
			source.LeftFocusableView = null;
			source.DownFocusableView = null;
			source.UpFocusableView = null;
		}

		/// <summary>
		/// Returns null for a null source, an unset link, or a direction outside the four.
		/// </summary>
		private View getNextItemRule(View source, View.FocusDirection direction)
		{
			View nextView = null;
			if (source == null)
			{
				SAFLogger.Log("source is null, return");
				return null;
			}

			switch (direction)
			{
				case View.FocusDirection.Left:
					nextView = source.LeftFocusableView;
					break;
				case View.FocusDirection.Right:
					nextView = source.RightFocusableView;
					break;
				case View.FocusDirection.Up:
					nextView = source.UpFocusableView;
					break;
				case View.FocusDirection.Down:
					nextView = source.DownFocusableView;
					break;
				default:
					break;
			}

			return nextView;
		}
	}
}

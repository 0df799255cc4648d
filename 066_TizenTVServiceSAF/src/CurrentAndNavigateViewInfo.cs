/*
 * Plain holders of view-navigation data. CurrentViewInfo records the focused view and a free-form
 * parameter for the view now shown. NavigateViewInfo carries the options for moving to another
 * view: history replacement, parent view, destroy flag, view type, target ID, focus view and a
 * parameter. Every property reads and writes its backing field directly with no checks, so null or
 * empty values pass through unchanged. Each obsolete public field in NavigateViewInfo is the same
 * storage its property uses, so writing either one changes both.
 */
using System;

namespace Tizen.TV.Service.SAF
{
	public class CurrentViewInfo
	{
		[Obsolete("Please do not use ! will be deprecated, please use FocusWidget instead")]
		public string focusWidgetID;

		private Tizen.NUI.BaseComponents.View focusWidget;

		private object parameter;

		public CurrentViewInfo()
		{
			// The ID starts as an empty string rather than null, while the focus view and
			// parameter start null.
			focusWidgetID = "";
			focusWidget = null;
			parameter = null;
		}

		public Tizen.NUI.BaseComponents.View FocusWidget
		{
			get
			{
				return focusWidget;
			}
			set
			{
				// There is no check on the value, so setting null clears the stored focus view.
				focusWidget = value;
			}
		}

		public object Parameter
		{
			get
			{
				return parameter;
			}
			set
			{
				parameter = value;
			}
		}
	}

	public class NavigateViewInfo
	{
		[Obsolete("Please do not use directly! will be private, please use property accessor instead")]
		public bool isReplaceHistory;
		[Obsolete("Please do not use directly! will be private, please use property accessor instead")]
		public Tizen.NUI.BaseComponents.View parentView;
		[Obsolete("Please do not use directly! will be private, please use property accessor instead")]
		public bool isDestroyView;
		[Obsolete("Please do not use directly! will be private, please use property accessor instead")]
		public ViewType viewType;

		private object parameter;
		private string viewID;

		private Tizen.NUI.BaseComponents.View focusWidget;

		/// <summary>
		/// Defaults are no history replacement, the DEFAULT view type, no destroy, no parent or
		/// focus view, a null parameter and an empty view ID.
		/// </summary>
		public NavigateViewInfo()
		{
			isReplaceHistory = false;
			viewType = ViewType.DEFAULT;
			isDestroyView = false;
			parentView = null;
			parameter = null;
			viewID = "";
			focusWidget = null;
		}

		/// <summary>
		/// after navigate operation, new view will replace current view in the memory
		/// </summary>
		public bool IsReplaceHistory
		{
			get
			{
				return isReplaceHistory;
			}
			set
			{
				isReplaceHistory = value;
			}
		}

		/// <summary>
		/// view Widget
		/// </summary>
		public Tizen.NUI.BaseComponents.View ParentView
		{
			get
			{
				return parentView;
			}
			set
			{
				parentView = value;
			}
		}
		/// <summary>
		/// destroy current view
		/// </summary>
		public bool IsDestroyView
		{
			get
			{
				return isDestroyView;
			}
			set
			{
				isDestroyView = value;
			}
		}

		public ViewType ViewType
		{
			get
			{
				return viewType;
			}
			set
			{
				viewType = value;
			}
		}

		/// <summary>
		/// a object parameter
		/// </summary>
		public object Parameter
		{
			get
			{
				return parameter;
			}
			set
			{
				parameter = value;
			}
		}
		/// <summary>
		/// view ID
		/// </summary>
		public string ViewID
		{
			get
			{
				return viewID;
			}
			set
			{
				viewID = value;
			}
		}

		public Tizen.NUI.BaseComponents.View FocusWidget
		{
			get
			{
				return focusWidget;
			}
			set
			{
				focusWidget = value;
			}
		}
	}
}

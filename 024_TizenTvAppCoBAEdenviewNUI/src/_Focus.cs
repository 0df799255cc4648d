/*
 * Models which part of the UI holds focus. FocusState carries a FocusType and compares by it,
 * LauncherState adds a move-mode flag, and TemporaryState records the type to return to.
 */
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	public class FocusState
	{
		public FocusType Type { get; }
		public FocusState(FocusType type)
		{
			Type = type;
			// Launcher and Popup may only be created through the protected constructor used by
			// subclasses.
			if (type == FocusType.Launcher || type == FocusType.Popup)
			{
				throw new Exception("Should use inherited state type");
			}
		}

		/// <summary>
		/// The bool only selects this overload, which skips the Launcher and Popup check for
		/// subclasses.
		/// </summary>
		protected FocusState(FocusType type, bool inherited)
		{
			Type = type;
		}

		public override string ToString() => Type.ToString();
		public override bool Equals(Object obj)
		{
			var focusState = obj as FocusState;
			return focusState != null &&
				Type == focusState.Type;
		}
	}

	public class LauncherState : FocusState
	{
		public bool IsMoveMode { get; }

		public LauncherState(bool isMoveMode) : base(FocusType.Launcher, true)
		{
			IsMoveMode = isMoveMode;
		}
		public override string ToString() => $"{Type} moveMode = {IsMoveMode}";
		/// <summary>
		/// Every LauncherState is built with the Launcher type, so equality compares only the
		/// move-mode flag.
		/// </summary>
		public override bool Equals(Object obj)
		{
			var launcherState = obj as LauncherState;
			return launcherState != null &&
				IsMoveMode == launcherState.IsMoveMode;
		}
	}

	public abstract class TemporaryState : FocusState
	{
		public FocusType ReturnToState { get; }

		public TemporaryState(FocusType currentState, FocusType returnToState)
			: base(currentState, true)
		{
			ReturnToState = returnToState;
		}
	}
}

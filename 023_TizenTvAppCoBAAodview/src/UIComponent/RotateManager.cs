using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DisplayRotator;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
	public class RotateManager : Singleton<RotateManager>
	{
		/// <summary>
		/// State eum is used to represent the state of the screen
		/// </summary>
		public enum State :int
		{
			/// <summary>
			/// Default is -1, so None is 0, Portrait 1 and Landscape 2.
			/// </summary>
			Default = -1,
			None,
			Portrait,
			Landscape,
		}

		/// <summary>
		/// Status enum is used to represent the status of the screen
		/// </summary>
		public enum Status : int
		{
			/// <summary>
			/// Abnormal is -1, so Begin is 0 and End is 1.
			/// </summary>
			Abnormal = -1,
			Begin,
			End,
		}

		/// <summary>
		/// Static, so every RotateManager instance reads the same DisplayRotator.
		/// </summary>
		static DisplayRotator dispRot = new DisplayRotator();
		/// <summary>
		/// Constructor of RotateManager
		/// </summary>
		public RotateManager()
		{}

		/// <summary>
		/// Finalizer of RotateManager
		/// </summary>
		~RotateManager()
		{}

		/// <summary>
		/// Convert State object to DisplayRotatorOrientation object
		/// </summary>
		/// <param name="state">State object</param>
		/// <return>DisplayRotatorOrientation object</return>
		static DisplayRotatorOrientation Convert(State state)
		{
			switch(state)
			{
				case State.Portrait: return DisplayRotatorOrientation.Portrait;
				case State.Landscape: return DisplayRotatorOrientation.Landscape;
			}

			// Default and None have no matching orientation, so they map to the out-of-range value
			// -1 instead of a named member.
			return (DisplayRotatorOrientation)(-1);
		}

		/// <summary>
		/// Convert DisplayRotatorOrientation object to State object
		/// </summary>
		/// <param name="orientation">DisplayRotatorOrientation object</param>
		/// <return>State object</return>
		static State Convert(DisplayRotatorOrientation orientation)
		{
			switch(orientation)
			{
				case DisplayRotatorOrientation.Portrait: return State.Portrait;
				case DisplayRotatorOrientation.Landscape: return State.Landscape;
			}

			// Any other orientation reports None, never Default.
			return State.None;
		}

		/// <summary>
		/// Convert DisplayRotatorStatus object to Status object
		/// </summary>
		/// <param name="status">DisplayRotatorStatus object</param>
		/// <return>Status object</return>
		static Status Convert(DisplayRotatorStatus status)
		{			
			switch (status)
			{
				case DisplayRotatorStatus.Failed: return Status.Abnormal;
				case DisplayRotatorStatus.Successful: return Status.End;
			}

			// Every status other than Failed or Successful is reported as Begin.
			return Status.Begin;
		}

		/// <summary>
		/// Check current orientation of the screen
		/// </summary>
		/// <return>State object</return> 
		public State CurrentOrientation()
		{
			FSLogger.Debug(string.Format("current orientation ({0}", dispRot.Orientation));
			return Convert(dispRot.Orientation);
		}
	}
}

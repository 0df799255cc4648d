/*
 * Tracks display rotation through a shared DisplayRotator. It keeps the previous and target
 * orientation and a Begin/End/Abnormal status, which listeners read after OnRotationEvent fires.
 * The constructor seeds both states from the current orientation and subscribes to DataUpdated;
 * the finalizer unsubscribes. OnRotateEvent treats the first Invalid-orientation update as a
 * rotation start and infers the target from the rotation direction. An update with a valid
 * orientation is the end and records the new state. SetState asks the rotator to change
 * orientation, and the getters return the stored fields without querying the device.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.DisplayRotator;

namespace Tizen.Tv.App.Aod.Manager
{
    public class RotateManager : Singleton<RotateManager>
    {
        public enum State
        {
            Default = -1,
            None = 0,
            Portrait = 1,
            Landscape = 2
        }

        public enum Status
        {
            Abnormal = -1,
            Begin = 0,
            End = 1
        }

        /// <summary>
        /// Static, so all instances share one rotator, and each constructed instance adds its own
        /// DataUpdated handler.
        /// </summary>
        private static DisplayRotator dispRot = new DisplayRotator();

        public event EventHandler OnRotationEvent;

        /// <summary>
        /// Set on the first Invalid update and cleared on the next valid one, so further Invalid
        /// updates during one rotation raise no event.
        /// </summary>
        private bool rotating = false;

        private State fromstate;
        private State tostate;

        private Status status;

        public RotateManager()
        {
            // Both fields start equal, so GetPreRotationState matches the current orientation
            // until a rotation is seen.
            this.tostate = this.CurrentOrientation();
            this.fromstate = this.CurrentOrientation();
            this.status = Status.End;

            dispRot.DataUpdated += OnRotateEvent;
        }

        ~RotateManager()
        {
            dispRot.DataUpdated -= OnRotateEvent;
        }

        /// <summary>
        /// Both None and Default map to Invalid, so SetState with either passes Invalid to the
        /// rotator.
        /// </summary>
        static DisplayRotatorOrientation Convert(State state)
        {
            switch (state)
            {
                case State.Portrait:
                    return DisplayRotatorOrientation.Portrait;
                case State.Landscape:
                    return DisplayRotatorOrientation.Landscape;
                default:
                    return DisplayRotatorOrientation.Invalid;
            }
        }

        /// <summary>
        /// Orientations other than Portrait and Landscape, such as the reversed ones, become None.
        /// </summary>
        static State Convert(DisplayRotatorOrientation orientation)
        {
            switch (orientation)
            {
                case DisplayRotatorOrientation.Portrait:
                    return State.Portrait;
                case DisplayRotatorOrientation.Landscape:
                    return State.Landscape;
                default:
                    return State.None;
            }
        }

        /// <summary>
        /// Only Stopped maps to End. Both running directions, and any other value besides Abnormal,
        /// map to Begin.
        /// </summary>
        static Status Convert(DisplayRotatorStatus status)
        {
            switch (status)
            {
                case DisplayRotatorStatus.Abnormal:
                    return Status.Abnormal;
                case DisplayRotatorStatus.Stopped:
                    return Status.End;
                default:
                    return Status.Begin;
            }
        }

        private void OnRotateEvent(object sender, EventArgs e)
        {
            DisplayRotatorDataUpdatedEventArgs rotationEvent = e as DisplayRotatorDataUpdatedEventArgs;

            if (rotationEvent != null)
            {
                // Trace: with tostate Landscape, an update arrives with Invalid and
                // RunningCounterclockwise. That sets fromstate=Landscape, tostate=Portrait,
                // status=Begin, rotating=true and raises the event. A later update with Portrait
                // and Stopped sets tostate=Portrait, status=End, rotating=false and raises it
                // again.
                if (!rotating && rotationEvent.Orientation == DisplayRotatorOrientation.Invalid)
                {
                    FSLogger.Error(string.Format("current orientation: {0}(-1:Invalid, 0: Portrait, 1: Landscape, 2: PortraitReversed, 3: LandscapeReversed),  status: {1}(-1:Abnormal, 0:Stopped , 1: RunningClockwise , 2:RunningCounterclockwise",
                                rotationEvent.Orientation, rotationEvent.Status));
                    if (rotationEvent.Status == DisplayRotatorStatus.RunningCounterclockwise)
                    {
                        this.fromstate = this.tostate;
                        this.tostate = State.Portrait;
                        this.status = Status.Begin;
                    }
                    else if (rotationEvent.Status == DisplayRotatorStatus.RunningClockwise)
                    {
                        this.fromstate = this.tostate;
                        this.tostate = State.Landscape;
                        this.status = Status.Begin;
                    }
                    else
                    {
                        // Any status other than the two running directions clears both states to
                        // None, so the next rotation starts with fromstate None.
                        this.fromstate = State.None;
                        this.tostate = State.None;
                        this.status = Status.Abnormal;
                    }

                    this.rotating = true;
                    OnRotationEvent?.Invoke(this, new EventArgs());
                }
                else if (rotationEvent.Orientation != DisplayRotatorOrientation.Invalid)
                {
                    FSLogger.Error(string.Format("current orientation: {0}(-1:Invalid, 0: Portrait, 1: Landscape, 2: PortraitReversed, 3: LandscapeReversed),  status: {1}(-1:Abnormal, 0:Stopped , 1: RunningClockwise , 2:RunningCounterclockwise",
                           rotationEvent.Orientation, rotationEvent.Status));
                    // fromstate is left as set at the rotation start, or as set by the constructor
                    // if no start was seen.
                    this.tostate = Convert(rotationEvent.Orientation);
                    this.status = Convert(rotationEvent.Status);
                    this.rotating = false;

                    OnRotationEvent?.Invoke(this, new EventArgs());
                }
            }
        }

        public State CurrentOrientation()
        {
            FSLogger.Error(string.Format("current orientation ({0}", dispRot.Orientation));
            // Reads the rotator live, unlike the getters below, which return the values stored by
            // OnRotateEvent.
            return Convert(dispRot.Orientation);
        }

        /// <summary>
        /// The stored states change only through OnRotateEvent, not here. Every exception is logged
        /// and swallowed, so a failed request shows up only as the absence of a later rotation
        /// event.
        /// </summary>
        public void SetState(State state, bool force = false)
        {
            FSLogger.Debug(string.Format("currentRoateState: {0}, state: {1}", dispRot.Orientation, state));
            try
            {
                FSLogger.Debug(string.Format("Set Orientation ({0}", state));
                dispRot.Orientation = Convert(state);
            }
            catch (NotReadyException exception)
            {
                FSLogger.Error(exception);
            }
            catch (InvalidOperationException exception)
            {
                FSLogger.Error(exception);
            }
            catch (AbnormalException exception)
            {
                FSLogger.Error(exception);
            }
            catch (OnRunningException exception)
            {
                FSLogger.Error(exception);
            }
            catch (DevBreakDownException exception)
            {
                FSLogger.Error(exception);
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

        /// <summary>
        /// During a rotation this is the inferred target, not the orientation the device currently
        /// shows.
        /// </summary>
        public State GetRotationState()
        {
            FSLogger.Error(string.Format("current State ({0}", tostate));
            return tostate;
        }

        public State GetPreRotationState()
        {
            FSLogger.Error(string.Format("pre State ({0}", fromstate));
            return fromstate;
        }

        public Status GetRotationStatus()
        {
            FSLogger.Debug(string.Format("current Status ({0}", status));
            return status;
        }
    }
}

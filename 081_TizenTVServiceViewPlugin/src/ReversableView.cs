/*
 * Wraps one view and mirrors its horizontal layout for right-to-left UI: X positions are negated,
 * and the X of ParentOrigin and PivotPoint becomes 1 - x. Turning EnableAutoReverse on registers
 * the wrapper with ReverseController, and turning it off removes it; Dispose also removes it
 * before disposing the view. Setters mirror only while auto reverse is on and SystemProperty
 * reports RTL. Update flips all three values on every call, and since each flip is its own
 * inverse, two calls restore the original layout. Each accessor reports a null Value through
 * FSLogger.Exception before using it.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Wraps a view so that horizontal position, parent origin and pivot are mirrored when auto
    /// reverse is on and the UI direction is RTL. Reading a property returns the stored mirrored
    /// value.
    /// </summary>
    public class ReversableView<V> : IReversable where V : View
    {
        /// <summary>
        /// Holds the last state passed to EnableAutoReverse; the setter compares against it before
        /// overwriting it.
        /// </summary>
        private bool autoReverse = false;

        /// <summary>
        /// Backing field; Dispose passes it by ref, which cannot be done with a property.
        /// </summary>
        private V value = null;

        public ReversableView(V view)
        {
            if (view == null)
            {
                FSLogger.Exception(new Exception("Param view can not be empty!"));
            }

            Value = view;
        }

        public V Value
        {
            get
            {
                return value;
            }
            private set
            {
                this.value = value;
            }
        }

        public bool EnableAutoReverse
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return autoReverse;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                // ReverseController registration changes only on a real transition, so setting the
                // same value twice neither adds nor removes the wrapper twice.
                if (value && !autoReverse)
                {
                    ReverseController.Instance.Add(this);
                }
                else if (!value && autoReverse)
                {
                    ReverseController.Instance.Remove(this);
                }

                // When this runs during an off-to-on transition under RTL, the flip below then
                // turns TopLeft's pivot X of 0 into 1.
                if (value && !Value.PositionUsesPivotPoint)
                {
                    // Use top-left pivot point in most of menu UI
                    Value.PositionUsesPivotPoint = true;
                    Value.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                }

                // Only a change of state flips the layout, so turning auto reverse off under RTL
                // undoes the mirroring applied when it was turned on. For example, PositionX 100
                // and ParentOrigin X 0.2 become -100 and 0.8, and back again.
                if (value != autoReverse)
                {
                    if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                    {
                        Value.ParentOrigin = new Position(1 - Value.ParentOrigin.X, Value.ParentOrigin.Y, Value.ParentOrigin.Z);
                        Value.PivotPoint = new Position(1 - Value.PivotPoint.X, Value.PivotPoint.Y, Value.PivotPoint.Z);
                        Value.PositionX = -Value.PositionX;
                    }
                    else
                    {
                        // Do nothing
                    }
                }

                // This is assigned last because the checks above need the previous state.
                autoReverse = value;
            }
        }

        /// <summary>
        /// Converts a logical X offset into the value to store on the view; under RTL with auto
        /// reverse on, the sign is negated.
        /// </summary>
        public float GetPositionXWithDirection(float positionX)
        {
            if (Value == null)
            {
                FSLogger.Exception(new Exception("Param Value can not be empty!"));
            }

            // Uses the same condition as the PositionX setter, so the result matches what that
            // setter would store; 40 becomes -40 under RTL.
            if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                return -positionX;
            }
            else
            {
                return positionX;
            }
        }

        public bool PositionUsesPivotPoint
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return Value.PositionUsesPivotPoint;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                Value.PositionUsesPivotPoint = value;
            }
        }

        public float PositionX
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return Value.PositionX;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                // Getters return the stored, mirrored value, so writing back a value read under
                // RTL negates it a second time: a stored -100 read and set again is stored as 100.
                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    Value.PositionX = -value;
                }
                else
                {
                    Value.PositionX = value;
                }
            }
        }

        public Position2D Position2D
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return Value.Position2D;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    // Only X is negated; Y is kept.
                    Value.Position2D = new Position2D(-value.X, value.Y);
                }
                else
                {
                    Value.Position2D = value;
                }
            }
        }

        public Position Position
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return Value.Position;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    // Y and Z pass through unchanged; only X changes sign.
                    Value.Position = new Position(-value.X, value.Y, value.Z);
                }
                else
                {
                    Value.Position = value;
                }
            }
        }

        public Position ParentOrigin
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return Value.ParentOrigin;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    // Origins are fractions of the parent, so X mirrors as 1 - x: 0.25 becomes
                    // 0.75, and 0.5 stays centred.
                    Value.ParentOrigin = new Position(1 - value.X, value.Y, value.Z);
                }
                else
                {
                    Value.ParentOrigin = value;
                }
            }
        }

        public Position PivotPoint
        {
            get
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                return Value.PivotPoint;
            }
            set
            {
                if (Value == null)
                {
                    FSLogger.Exception(new Exception("Param Value can not be empty!"));
                }

                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    // Pivot X mirrors within the view's own box in the same way, so TopLeft's 0
                    // becomes 1.
                    Value.PivotPoint = new Position(1 - value.X, value.Y, value.Z);
                }
                else
                {
                    Value.PivotPoint = value;
                }
            }
        }

        public void Dispose()
        {
            // Checks the field rather than Value, so nothing is reported when the view is null. It
            // unregisters only while auto reverse is on, because only then was the wrapper added.
            if (value != null)
            {
                if (autoReverse)
                {
                    ReverseController.Instance.Remove(this);
                }
                else
                {
                    // Do nothing
                }

                EraseUtil.DisposeAndErase(ref value);
            }
        }

        public void Update()
        {
            if (Value == null)
            {
                FSLogger.Exception(new Exception("Param Value can not be empty!"));
            }

            // Unlike the setters, this ignores autoReverse and the UI direction and always flips
            // all three values.
            Value.PositionX = -Value.PositionX;
            Value.ParentOrigin = new Position(1 - Value.ParentOrigin.X, Value.ParentOrigin.Y, Value.ParentOrigin.Z);
            Value.PivotPoint = new Position(1 - Value.PivotPoint.X, Value.PivotPoint.Y, Value.PivotPoint.Z);
        }
    }
}

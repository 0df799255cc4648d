using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    ///<summary>
    /// @brief Create animation attributes.
    /// @Status: Beta
    ///<summary>
    public class AnimationAttributes
    {
        //<summary>
        // @brief Bezier curve point 1.
        // @Type: Vector2.
        // @Example: AnimationAttributes attr = new AnimationAttributes(); <br />
        // attr.BezierPoint1 = new Vector2(0.1, 0.6);
        //<summary>
        public Vector2 BezierPoint1;

        //<summary>
        // @brief Bezier curve point 2.
        // @Type: Vector2.
        // @Example: AnimationAttributes attr = new AnimationAttributes(); <br />
        // attr.BezierPoint2 = new Vector2(0.3, 1.5);
        //<summary>
        public Vector2 BezierPoint2;

        //<summary>
        // @brief Animation's duration (in millisecond).
        // @Type: Int
        // @Example: AnimationAttributes attr = new AnimationAttributes(); <br />
        // attr.Duration = 300;
        //<summary>
        public int Duration;

        //<summary>
        // @brief Animation's start time (in millisecond) (optional).
        // @Type: Object of int?
        // @Example: AnimationAttributes attr = new AnimationAttributes(); <br />
        // attr.StartTime = 200;
        //<summary>
        public int? StartTime;

        //<summary>
        // @brief Animation's end time (in millisecond) (optional).
        // @Type: Object of int?
        // @Example: AnimationAttributes attr = new AnimationAttributes(); <br />
        // attr.EndTime = 680;
        //<summary>
        public int? EndTime;

        //<summary>
        // @brief Animation curve type.
        //<summary>
        internal AnimationCurve? CurveType;

        //<summary>
        // @brief Animation attributes constructor
        // @Status: Beta
        //<summary>
        public AnimationAttributes() { }

        //<summary>
        // @brief Animation attributes constructor
        //<summary>
        public AnimationAttributes(string curve) { }

        //<summary>
        // @brief Animation attributes constructor
        //<summary>
        public AnimationAttributes(AnimationAttributes attrs = null)
        {
            // A null source leaves every field at its default: Bezier points null, Duration 0, and
            // StartTime, EndTime and CurveType null.
            if (attrs == null) return;

            // The Bezier points are rebuilt from their components so the copy does not share the
            // same Vector2 objects with the source.
            if (attrs.BezierPoint1 != null)
                BezierPoint1 = new Vector2(attrs.BezierPoint1[0], attrs.BezierPoint1[1]);

            if (attrs.BezierPoint2 != null)
                BezierPoint2 = new Vector2(attrs.BezierPoint2[0], attrs.BezierPoint2[1]);

            Duration = attrs.Duration;
            StartTime = attrs.StartTime;
            EndTime = attrs.EndTime;
            // CurveType is internal, so it can only be set inside this assembly, yet it still
            // travels with every copy.
            CurveType = attrs.CurveType;
        }

        //<summary>
        // @brief Returns a new copy of these animation attributes
        // @Status: Beta
        //<summary>
        public AnimationAttributes Clone()
        {
            // Because the copy constructor rebuilds the Bezier vectors, changing a point on the
            // clone leaves the original untouched.
            return new AnimationAttributes(this);
        }
    }
}

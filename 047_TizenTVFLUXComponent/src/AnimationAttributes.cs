/*
 * Holds timing and curve settings for an animation, with a constructor that copies another
 * instance field by field so that Clone yields an independent copy.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    [Obsolete("Deprecated since Tizen6.0 due to no one is using this class")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AnimationAttributes
    {
        public Vector2 BezierPoint1;
        
        public Vector2 BezierPoint2;

        public int Duration = 0;

        public int? StartTime = null;

        public int? EndTime = null;

        internal AnimationCurves? CurveType = null;

        public AnimationAttributes()
        {
        }

        public AnimationAttributes(string curve)
        {
        }

        /// <summary>
        /// Passing null leaves every field at its default. Otherwise the Bezier points are rebuilt
        /// as new Vector2 objects so the copy does not share them with the source, while the plain
        /// and nullable fields are copied directly.
        /// </summary>
        public AnimationAttributes(AnimationAttributes attrs = null)
        {
            if (attrs == null)
                return;

            if (attrs.BezierPoint1 != null)
            {
                BezierPoint1 = new Vector2(attrs.BezierPoint1[0], attrs.BezierPoint1[1]);
            }

            if (attrs.BezierPoint2 != null)
            {
                BezierPoint2 = new Vector2(attrs.BezierPoint2[0], attrs.BezierPoint2[1]);
            }

            Duration = attrs.Duration;
            StartTime = attrs.StartTime;
            EndTime = attrs.EndTime;
            CurveType = attrs.CurveType;
        }

        public AnimationAttributes Clone()
        {
            return new AnimationAttributes(this);
        }

    }
}

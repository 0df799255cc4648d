using System.Collections.Generic;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class that contains the parameters required to build an animation.
    /// </summary>
    class AnimationParameter
    {
        /// <summary>
        /// The animatees
        /// </summary>
        public List<View> Animatees = null;
        /// <summary>
        /// The property
        /// </summary>
        public string Property = null;
        /// <summary>
        /// The destination value
        /// </summary>
        public object DestinationValue = null;
        /// <summary>
        /// The start time
        /// </summary>
        public int? StartTime;
        /// <summary>
        /// The end time
        /// </summary>
        public int? EndTime;
        /// <summary>
        /// The curve type
        /// </summary>
        public AnimationCurves? CurveType;
        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationParameter"/> class.
        /// </summary>
        public AnimationParameter()
        {
            Animatees = new List<View>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationParameter"/> class.
        /// </summary>
        /// <param name="param">An animation parameter</param>
        public AnimationParameter(AnimationParameter param = null)
        {
            // Only an explicit null lands here, and it leaves every field null, including
            // Animatees, so FillParam can later supply them all.
            if(param == null)
            {
                return;
            }            

            // A new list so that later Clear or Add on either instance leaves the other alone; the
            // views themselves and DestinationValue stay shared. Throws if param.Animatees is
            // null.
            Animatees = new List<View>(param.Animatees);
            Property = param.Property;
            DestinationValue = param.DestinationValue;
            StartTime = param.StartTime;
            EndTime = param.EndTime;
            CurveType = param.CurveType;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>AnimationParameter</returns>
        public AnimationParameter Clone()
        {
            return new AnimationParameter(this);
        }

        /// <summary>
        /// Disposes the parameters of the animation.
        /// </summary>
        public void Dispose()
        {
            // Clears this instance's own list only, so copies keep their views. Animatees must not
            // be null here.
            Animatees.Clear();
            DestinationValue = null;
        }

        /// <summary>
        /// Fills the animation parameter with the information specified in the param instance if the parameter is null.
        /// </summary>
        public void FillParam(AnimationParameter param)
        {
            if(param == null)
            {
                return;
            }

            // An empty list counts as set, so an instance from the parameterless constructor never
            // takes param's animatees.
            if(Animatees == null)
            {
                Animatees = new List<View>(param.Animatees);
            }

            if(Property == null)
            {
                Property = param.Property;
            }

            if(DestinationValue == null)
            {
                DestinationValue = param.DestinationValue;
            }

            // Zero counts as set; only null is filled from param.
            if(StartTime == null)
            {
                StartTime = param.StartTime;
            }

            if(EndTime == null)
            {
                EndTime = param.EndTime;
            }

            if(CurveType == null)
            {
                CurveType = param.CurveType;
            }
        }
    }

}

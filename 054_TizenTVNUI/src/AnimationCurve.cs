namespace Tizen.TV.NUI
{
    /// <summary>
    /// AnimationCurve is the type of mapping used to calculate the intermediate
    /// values during an animation based on elapsed time.
    /// </summary>
    public enum AnimationCurve
    {
        /// <summary>
        /// Acceleration and deceleration applied.
        /// </summary>
        Basic = 0,
        /// <summary>
        /// Elastic effect applied as going out of bounds.
        /// </summary>
        Elastic = 1,
        /// <summary>
        /// Deceleration from the beginning.
        /// </summary>
        Out = 2,
        /// <summary>
        /// Uniform transition.
        /// </summary>
        Linear = 3,
        /// <summary>
        /// Deceleration from the beginning painting the start point.
        /// </summary>
        Airy = 4,
        /// <summary>
        /// Slowing down at the very beginning and at the very end, playback speed is fast from the the center.
        /// </summary>
        SinInOut = 5,
        /// <summary>
        /// Playback speed is adjusted slower gradually from the beginning.
        /// </summary>
        BreathIn = 6,
        /// <summary>
        /// After the middle of playback, playback speed gradually goes faster.
        /// </summary>
        BreathOut = 7,
        /// <summary>
        /// From the beginning, playback speed is slow and goes faster gradually, slower at the very end.
        /// </summary>
        AppearP = 8,
        /// <summary>
        /// From the beginning, playback speed is slow and goes faster very initially, slower at the very end.
        /// </summary>
        AppearS = 9,
        /// <summary>
        /// From the beginning, playback speed is fast and goes slower very initially, faster at the very end.
        /// </summary>
        BounceS = 10,
        /// <summary>
        /// From the beginning, playback speed is fast and goes slower gradually, faster at the very end.
        /// </summary>
        BounceL = 11,
        /// <summary>
        /// Starting from slowly at the beginning and gradually speeding up and slowing down again at the end.
        /// </summary>
        EaseInOUt = 12,
    }
}

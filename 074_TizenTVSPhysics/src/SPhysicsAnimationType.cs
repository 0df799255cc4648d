namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Enumeration of the sphysics animation types: the kinds of motion that the animation attribute's
    /// fields describe (frequency for cos, damping and force for spring, force for decay, control
    /// points for bezier).
    /// </summary>
    public enum SPhysicsAnimationType
    {
        Cos = 0,
        Spring = 1,
        Decay = 2,
        Bezier = 3
    }
}

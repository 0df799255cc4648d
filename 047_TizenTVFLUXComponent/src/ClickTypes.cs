namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Values are implicit: Touch is 0 and Key is 1.
    /// </summary>
    internal enum ClickTypes
    {
        Touch, // Call by Button clicked
        Key // Call by Keydown
    }
}

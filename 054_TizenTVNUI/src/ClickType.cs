/*
 * Internal enumeration telling touch input from key input, numbered zero and one.
 */
namespace Tizen.TV.NUI
{
    internal enum ClickType
    {
        Touch = 0,
        Key = 1,
    }
}

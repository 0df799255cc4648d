/*
 * Contract for objects told about a change between two focus states, optionally animated.
 */
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal interface IFocusActor
    {
        void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate);
    }
}

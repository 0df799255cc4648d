/*
 * Contract exposing one parameterless Update method, whose effect is left to implementers.
 */
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public interface IReversable
    {
        void Update();
    }
}

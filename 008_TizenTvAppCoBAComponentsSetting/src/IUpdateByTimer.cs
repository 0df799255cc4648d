/*
 * Declares a single parameterless callback, UpdateByTimer, for implementers.
 */
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    interface IUpdateByTimer
    {
        void UpdateByTimer();
    }
}

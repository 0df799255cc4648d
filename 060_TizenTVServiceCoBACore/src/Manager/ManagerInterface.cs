/*
 * Declares listener contracts through which manager code reports Bixby actions, current source
 * changes, MBR state, service list changes, TV key status and TVS signals. Each callback takes a
 * single argument, in most cases an event args object.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public interface IBixbyHandler
    {
        void OnBixbyAction(BixbyActionRequestEventArgs param);
    }

    internal interface ICurrentSource
    {
        void OnCurrentSourceChanged(bool changed);
    }

    public interface IMbrStateChangedListener
    {
        void OnMbrStateChanged(MbrStateChangedEventArgs args);
    }

    public interface IServiceListChangedListener
    {
        void OnServiceListChanged(ServiceListChangedEventArgs args);
    }

    public interface ITVKeyStatusListener
    {
        void OnTVKeyStatusChanged(bool isEnabled);
    }

    public interface ITvsSignalListener
    {
        void OnTvsSignalReceived(Broadcast.TVService.Types.SignalType signal);
    }
}

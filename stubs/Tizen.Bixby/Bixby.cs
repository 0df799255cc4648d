// The voice assistant library as a program loads it by path (its exported Bixby, found by name): the
// stand-in's voice service (Tizen.Bixby.Bixby in stubs/Tizen), which the parts that reference it
// directly use too.
using System;
using System.Collections.Generic;
using Service = Tizen.Bixby.Bixby;

namespace Tizen.Bixby.Library
{
    public class Bixby : IDisposable
    {
        public static Bixby Instance { get; } = new Bixby();

        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler =>
            Service.Instance.ActionExecutionRequestedEventHandler;

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler
        {
            get => Service.Instance.ApplicationStateRequestedEventHandler;
            set => Service.Instance.ApplicationStateRequestedEventHandler = value;
        }

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string result) =>
            Service.Instance.CompleteExecutionRequestHandler(actionHandlerKey, result);

        public void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string appState) =>
            Service.Instance.CompleteApplicationStateRequestHandler(appStateHandlerKey, appState);

        public void Dispose() => Service.Instance.Dispose();
    }
}

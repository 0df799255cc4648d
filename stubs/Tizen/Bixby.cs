// Stand-in for Tizen.Bixby, the app side of the TV's voice assistant. There is no voice service here:
// an app registers its action handlers and its state handler, and nothing sends it a request; a
// completed request's result is written to standard error as "bixby result: <key> <result>".
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.Bixby
{
    public class ActionRequestEventArgs : EventArgs
    {
        public int ActionHandlerKey { get; internal set; }
        public Bundle Parameters { get; internal set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        /// <summary>The state the app answers with.</summary>
        public string ApplicationState { get; set; }
    }

    public class Bixby : IDisposable
    {
        private static Bixby instance;

        public static Bixby Instance => instance ??= new Bixby();

        /// <summary>The handler of each action name.</summary>
        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } =
            new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string result)
        {
            Console.Error.WriteLine("bixby result: " + actionHandlerKey + " " + result);
        }

        public void Dispose()
        {
            ActionExecutionRequestedEventHandler.Clear();
            ApplicationStateRequestedEventHandler = null;
            instance = null;
        }
    }
}

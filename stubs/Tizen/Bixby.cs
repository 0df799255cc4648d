// Stand-in for Tizen.Bixby, the app side of the TV's voice assistant. There is no voice service here:
// an app registers its action handlers and its state handler; the app host's command
// "bixby <action> [<key>=<value> ...]" delivers an action request with those parameters (as the voice
// service would), and "bixby state" asks the app's state, written to standard error as
// "bixby state: <state>". A completed request's result is written to standard error as
// "bixby result: <key> <result>".
using System;
using System.Collections.Generic;
using System.Linq;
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

        private int actionHandlerKeys;

        public Bixby()
        {
            AppHost.AddCommand("bixby", Request);
        }

        /// <summary>The voice service's request: an action with its parameters, or the app's state.</summary>
        private void Request(string[] words)
        {
            if (words.Length == 0)
                return;
            if (words[0] == "state")
            {
                var state = new StateRequestEventArgs();
                ApplicationStateRequestedEventHandler?.Invoke(this, state);
                Console.Error.WriteLine("bixby state: " + state.ApplicationState);
                return;
            }
            var args = new ActionRequestEventArgs { ActionHandlerKey = ++actionHandlerKeys, Parameters = new Bundle() };
            foreach (var word in words.Skip(1))
            {
                int eq = word.IndexOf('=');
                if (eq > 0)
                    args.Parameters.AddItem(word.Substring(0, eq), word.Substring(eq + 1));
            }
            if (ActionExecutionRequestedEventHandler.TryGetValue(words[0], out var handler))
                handler?.Invoke(this, args);
        }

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

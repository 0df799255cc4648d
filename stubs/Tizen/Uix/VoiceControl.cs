// Stand-in for Tizen.Uix.VoiceControl, the client of the TV's voice-control service. There is no speech
// engine here: Prepare makes the client Ready, the service keeps the last command lists that each app set
// (<TvRoot>/device/voice-control/<app id>, one "<type> <command>" a line), and no recognition result ever
// comes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace Tizen.Uix.VoiceControl
{
    public enum State
    {
        None,
        Initialized,
        Ready,
        Unavailable,
    }

    public enum ServiceState
    {
        None,
        Ready,
        Recording,
        Processing,
    }

    public enum CommandType
    {
        Foreground = 1,
        Background = 2,
    }

    public enum Error
    {
        None,
        OperationFailed,
    }

    public class VoiceCommand
    {
        public string Command { get; set; }
        public CommandType Type { get; set; }
    }

    public class VoiceCommandList
    {
        private readonly List<VoiceCommand> commands = new List<VoiceCommand>();

        internal IEnumerable<VoiceCommand> Commands => commands;

        public void Add(VoiceCommand command)
        {
            commands.Add(command);
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        internal StateChangedEventArgs(State previous, State current)
        {
            Previous = previous;
            Current = current;
        }

        public State Previous { get; }
        public State Current { get; }
    }

    public class ServiceStateChangedEventArgs : EventArgs
    {
        public ServiceState Previous { get; internal set; }
        public ServiceState Current { get; internal set; }
    }

    public class ErrorOccuredEventArgs : EventArgs
    {
        public Error ErrorValue { get; internal set; }
    }

    public class CurrentLanguageChangedEventArgs : EventArgs
    {
        public string PreviousLanguage { get; internal set; }
        public string CurrentLanguage { get; internal set; }
    }

    public class RecognizedResult
    {
        public string ResultMessage { get; internal set; }
    }

    public class RecognitionResultEventArgs : EventArgs
    {
        public RecognizedResult Result { get; internal set; }
    }

    public static class VoiceControlClient
    {
        private static readonly Dictionary<CommandType, VoiceCommandList> commandLists = new Dictionary<CommandType, VoiceCommandList>();

        public static State State { get; private set; } = State.None;
        private static string invocationName;

        public static event EventHandler<StateChangedEventArgs> StateChanged;
        /// <summary>
        /// None of ServiceStateChanged, CurrentLanguageChanged or ErrorOccured is ever raised in
        /// this stub, while Tizen raises them from the voice-control service.
        /// </summary>
        public static event EventHandler<ServiceStateChangedEventArgs> ServiceStateChanged;
        public static event EventHandler<RecognitionResultEventArgs> RecognitionResult;
        public static event EventHandler<CurrentLanguageChangedEventArgs> CurrentLanguageChanged;
        public static event EventHandler<ErrorOccuredEventArgs> ErrorOccured;

        public static void Initialize()
        {
            if (State != State.None)
                throw new InvalidOperationException("voice control client is " + State);
            SetState(State.Initialized);
        }

        public static void Prepare()
        {
            if (State != State.Initialized)
                throw new InvalidOperationException("voice control client is " + State);
            // In this stub Ready is set and StateChanged raised before Prepare returns; on Tizen,
            // Prepare returns first and Ready comes later through StateChanged, once the service
            // is connected.
            SetState(State.Ready);
        }

        /// <summary>The languages the voice service recognizes: none, as there is no voice service here.</summary>
        public static IEnumerable<string> GetSupportedLanguages()
        {
            if (State == State.None)
                throw new InvalidOperationException("voice control client is " + State);
            return new List<string>();
        }

        public static void SetInvocationName(string name)
        {
            CheckReady();
            // The name is only kept in this stub and never reaches the service's command file.
            invocationName = name;
        }

        public static void SetCommandList(VoiceCommandList list, CommandType type)
        {
            CheckReady();
            commandLists[type] = list;
            Save();
        }

        public static void UnsetCommandList(CommandType type)
        {
            CheckReady();
            commandLists.Remove(type);
            Save();
        }

        /// <summary>The service's record of the app's command lists.</summary>
        private static void Save()
        {
            string path = Path.Combine(AppHost.DeviceRoot, "voice-control", Caller.ApplicationId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            DeviceFile.Write(path, string.Concat(commandLists.SelectMany(e => e.Value.Commands.Select(c => e.Key + " " + c.Command + "\n"))));
        }

        private static void CheckReady()
        {
            if (State != State.Ready)
                throw new InvalidOperationException("voice control client is " + State);
        }

        private static void SetState(State state)
        {
            State previous = State;
            State = state;
            StateChanged?.Invoke(null, new StateChangedEventArgs(previous, state));
        }
    }
}

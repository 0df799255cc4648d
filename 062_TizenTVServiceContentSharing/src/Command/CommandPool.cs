/*
 * Queues commands and runs them on three background polling threads that share four lock-protected
 * collections. Plain commands go to a FIFO list and are started one per pass. Commands added under
 * a sequential key wait in a per-key list whose head is executed and is only replaced once it
 * reports done or expired, so each key runs its commands one at a time while different keys
 * proceed side by side. Started or finished commands move to a running list, then to a trash list,
 * and are disposed about five seconds after being trashed. Remove and RemoveAll pull pending
 * commands out by request or session and trash them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class CommandPool : Singleton<CommandPool>
    {
        /// <summary>
        /// Each monitoring loop sleeps this long per pass, so the plain queue is drained at no more
        /// than about 100 commands per second.
        /// </summary>
        static readonly int THREAD_SLEEP_TIME = 10; // ms
        /// <summary>
        /// Upper bound on how long the running-list monitor blocks waiting for a release; even with
        /// no new work it wakes at least this often to empty the trash.
        /// </summary>
        static readonly int SEMAPHORE_WAITING_TIME = 10000; // ms
        /// <summary>
        /// Trash entries older than this many milliseconds are disposed on the next running-list
        /// monitor pass.
        /// </summary>
        static readonly int TRASHCAN_FLUSH_TIME = 5000; // 5 sec

        /// <summary>
        /// Key is session ID.
        /// </summary>
        private Dictionary<string, List<ICommand>> sequentialWaitingCommand = null;
        /// <summary>
        /// FIFO of commands without a sequential key, filled by Add and taken from the front by
        /// MonitorActiveCommand.
        /// </summary>
        private List<ICommand> waitingCommand = null;
        /// <summary>
        /// Commands that have been started, or handed over from a sequential list;
        /// MonitorRunningCommand moves the done or expired ones to the trash.
        /// </summary>
        private List<ICommand> runningCommand = null;
        /// <summary>
        /// Removed or finished commands, kept with their trash time until they are old enough to
        /// dispose.
        /// </summary>
        private List<Trash> trashCommand = null;
        /// <summary>
        /// Starts at 0 with a ceiling of 100; each AddToRunnningCommand call releases one count, so
        /// the running monitor wakes without waiting out the full timeout.
        /// </summary>
        private Semaphore runningSemaphore = null;
        /// <summary>
        /// Loop condition of all three monitor threads; only the finalizer clears it.
        /// </summary>
        private bool working = false;

        #region Create / Destroy

        /// <summary>
        /// All collections and the semaphore are created before the threads start, because each
        /// thread touches them from its first pass.
        /// </summary>
        private CommandPool()
        {
            sequentialWaitingCommand = new Dictionary<string, List<ICommand>>();
            waitingCommand = new List<ICommand>();
            runningCommand = new List<ICommand>();
            trashCommand = new List<Trash>();
            runningSemaphore = new Semaphore(0, 100); // ( initial count, maximum count )
            working = true;

            new Thread(MonitorRunningCommand).Start();
            new Thread(MonitorActiveCommand).Start();
            new Thread(MonitorActiveSequentialCommand).Start();
        }

        /// <summary>
        /// Clearing working lets each loop exit at the top of its next pass; the semaphore is
        /// disposed here as well.
        /// </summary>
        ~CommandPool()
        {
            working = false;
            runningSemaphore?.Dispose();
        }

        #endregion

        public void Reset()
        {
            FSLogger.Info($"[CoSS]");
        }

        /// <summary>
        /// A null or empty sequentialKey puts the command in the plain FIFO; any other key appends
        /// it to that key's list, which is created on first use. No duplicate check is made, so
        /// adding the same command twice queues it twice.
        /// </summary>
        public void Add(ICommand command, string sequentialKey = null)
        {
            if (command == null)
            {
                throw new ArgumentNullException("[CoSS] Command cannot be NULL");
            }

            if (string.IsNullOrEmpty(sequentialKey) == true)
            {
                FSLogger.Info("[CoSS] Add Command: " + command.ToString());
                lock (waitingCommand)
                {
                    waitingCommand.Add(command);
                }
            }
            else
            {
                FSLogger.Info($"[CoSS] Add Sequential Command: [{sequentialKey}] - " + command.ToString());
                lock (sequentialWaitingCommand)
                {
                    if (sequentialWaitingCommand.ContainsKey(sequentialKey) == true)
                    {
                        sequentialWaitingCommand[sequentialKey].Add(command);
                    }
                    else
                    {
                        sequentialWaitingCommand.Add(sequentialKey, new List<ICommand>() { command });
                    }
                }
            }
        }

        /// <summary>
        /// Takes one pending command with the given request ID out of the queues and trashes it.
        /// The plain queue is searched first, and a match there returns at once; otherwise only the
        /// list under sequentialKey is searched. Commands already in runningCommand are not
        /// touched, and exceptions are logged rather than thrown.
        /// </summary>
        public void Remove(string requestID, string sequentialKey)
        {
            FSLogger.Info($"[CoSS] Request to remove [{requestID}] from Servier | SequentialKey[{sequentialKey}]");

            try
            {
                lock (waitingCommand)
                {
                    // Remove command from waitingCommand
                    ICommand requestCommand = null;
                    foreach (ICommand element in waitingCommand)
                    {
                        if (element is CommandBase comm)
                        {
                            if (comm.Info.RequestInfo.ID == requestID)
                            {
                                requestCommand = element;
                                break;
                            }
                        }
                    }
                    if (requestCommand != null)
                    {
                        waitingCommand.Remove(requestCommand);
                        AddTrashCommand(requestCommand);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("[CoSS] Exception: {0}", e));
            }

            try
            {
                lock (sequentialWaitingCommand)
                {
                    // Remove command from sequentialWaitingCommand
                    ICommand removeCommand = null;
                    // A null sequentialKey makes ContainsKey throw ArgumentNullException; the
                    // catch below logs it, so nothing is removed from the sequential lists.
                    if (sequentialWaitingCommand.ContainsKey(sequentialKey))
                    {
                        foreach (ICommand element in sequentialWaitingCommand[sequentialKey])
                        {
                            if (element is CommandBase comm)
                            {
                                if (comm.Info.RequestInfo.ID == requestID)
                                {
                                    removeCommand = element;
                                    break;
                                }
                            }
                        }
                    }

                    if (removeCommand != null)
                    {
                        // If the match was the head of its list, the next command becomes the
                        // head, and MonitorActiveSequentialCommand starts it on its next pass.
                        sequentialWaitingCommand[sequentialKey].Remove(removeCommand);
                        AddTrashCommand(removeCommand);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("[CoSS] Exception: {0}", e));
            }
        }

        /// <summary>
        /// Trashes every pending command of the session in the plain queue. In the sequential lists
        /// only the one under sequentialKey is searched, so lists under other keys keep their
        /// commands.
        /// </summary>
        public void RemoveAll(string sessionID, string sequentialKey)
        {
            using (new CheckTime($"[CoSS] Remove all requests by Session[{sessionID}|{sequentialKey}]"))
            {
                try
                {
                    lock (waitingCommand)
                    {
                        // Matches are gathered first and removed after the loop, because removing
                        // from a List while enumerating it with foreach throws
                        // InvalidOperationException.
                        List<ICommand> removeCommand = new List<ICommand>();
                        foreach (ICommand element in waitingCommand)
                        {
                            if (element is CommandBase comm)
                            {
                                if (comm.Info.SessionID == sessionID)
                                {
                                    removeCommand.Add(element);
                                }
                            }
                        }

                        foreach (ICommand command in removeCommand)
                        {
                            waitingCommand.Remove(command);
                            AddTrashCommand(command);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("[CoSS] Exception: {0}", e));
                }

                // Each queue has its own try, so a failure while clearing the plain queue still
                // lets the sequential search run.
                try
                {
                    lock (sequentialWaitingCommand)
                    {
                        List<ICommand> removeCommand = new List<ICommand>();
                        if (sequentialWaitingCommand.ContainsKey(sequentialKey))
                        {
                            foreach (ICommand element in sequentialWaitingCommand[sequentialKey])
                            {
                                if (element is CommandBase comm)
                                {
                                    if (comm.Info.SessionID == sessionID)
                                    {
                                        removeCommand.Add(element);
                                    }
                                }
                            }
                        }
                        foreach (ICommand command in removeCommand)
                        {
                            sequentialWaitingCommand[sequentialKey].Remove(command);
                            AddTrashCommand(command);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("[CoSS] Exception: {0}", e));
                }
            }
        }

        #region Trash

        /// <summary>
        /// Records the command with the current time and sets Expired on CommandBase commands;
        /// other ICommand types are trashed without that flag. Every caller already holds
        /// waitingCommand, sequentialWaitingCommand or runningCommand, so the trash lock is always
        /// taken last; keeping that order avoids deadlock.
        /// </summary>
        private void AddTrashCommand(ICommand command)
        {
            lock (trashCommand)
            {
                trashCommand.Add(new Trash() { Command = command });
                if (command is CommandBase comm)
                {
                    comm.Expired = true;
                }
            }
        }

        /// <summary>
        /// Pairs a command with its trash time; Timestamp is read once, when the entry is created,
        /// in UTC Unix milliseconds.
        /// </summary>
        class Trash
        {
            public ICommand Command { get; set; }
            public long Timestamp { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        #endregion
        #region Running

        /// <summary>
        /// Called from MonitorActiveSequentialCommand while it holds the sequential lock, so the
        /// running lock nests inside that one. If 100 releases are already pending, Release throws
        /// SemaphoreFullException; this is logged, and the command still stays in the list to be
        /// found on a later pass.
        /// </summary>
        private void AddToRunnningCommand(ICommand command)
        {
            lock (runningCommand)
            {
                FSLogger.Info("[CoSS] Add Command to runningCommand : " + command.ToString());
                runningCommand.Add(command);
            }

            try
            {
                runningSemaphore.Release();
            }
            catch (SemaphoreFullException se) // It doesn't matter.
            {
                FSLogger.Error("[CoSS] Exception: " + se.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Each pass waits for a release or the 10 s timeout, trashes running commands that are
        /// done or expired, then disposes trash entries older than five seconds. Disposal happens
        /// only on these passes, so when no releases arrive a command is disposed between 5 and
        /// about 15 seconds after it was trashed.
        /// </summary>
        private void MonitorRunningCommand()
        {
            FSLogger.Info("[CoSS]");
            while (working == true)
            {
                Thread.Sleep(THREAD_SLEEP_TIME);
                // The return value is ignored, so a timeout leads to the same cleanup pass as a
                // release.
                runningSemaphore.WaitOne(SEMAPHORE_WAITING_TIME);

                // Remove finished or expried command
                lock (runningCommand)
                {
                    List<ICommand> removeCommand = new List<ICommand>();
                    foreach (ICommand command in runningCommand)
                    {
                        if (command.IsDone() == true || command.IsExpired() == true)
                        {
                            removeCommand.Add(command);
                        }
                    }
                    foreach (ICommand command in removeCommand)
                    {
                        AddTrashCommand(command);
                        runningCommand.Remove(command);
                    }
                    removeCommand = null;
                }

                // Example: an entry trashed at 1000 ms is kept when now is 6000 (a difference of
                // 5000, not greater) and is disposed when now is 6001.
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                lock (trashCommand)
                {
                    List<Trash> removeTrash = new List<Trash>();
                    // Clean up trash
                    foreach (Trash command in trashCommand)
                    {
                        // Trash with 5 sec
                        if (now - command.Timestamp > TRASHCAN_FLUSH_TIME)
                        {
                            removeTrash.Add(command);
                        }
                    }
                    foreach (Trash command in removeTrash)
                    {
                        trashCommand.Remove(command);
                        command.Command.Dispose();
                    }
                }
            }

            FSLogger.Info("[CoSS] End of MonitorRunningCommand");
        }
        #endregion

        #region Active Command
        /// <summary>
        /// Takes at most one command from the front of the plain queue per pass, registers it in
        /// runningCommand and runs Execute(ActionType.None) through FSParallelThread.Task without
        /// waiting for it.
        /// </summary>
        private void MonitorActiveCommand()
        {
            FSLogger.Info("[CoSS]");
            while (working == true)
            {
                Thread.Sleep(THREAD_SLEEP_TIME);

                // Remove command from waitingList
                ICommand command = null;
                lock (waitingCommand)
                {
                    if (waitingCommand.Count > 0)
                    {
                        command = waitingCommand[0];
                        // The queue lock is released before the command is registered or run, so
                        // Add is not held up by execution.
                        waitingCommand.RemoveAt(0);
                    }
                }

                // Run command
                if (command != null)
                {
                    // Registering first puts the command in runningCommand before its task starts;
                    // it leaves that list only once it reports done or expired.
                    AddToRunnningCommand(command);
                    FSParallelThread.Task(
                        (o) =>
                        {
                            command.Execute(ActionType.None);
                            return null;
                        });
                }
            }

            FSLogger.Info("[CoSS] End of MonitorActiveCommand");
        }
        #endregion

        #region Sequential Command

        /// <summary>
        /// Every pass looks at the head of each key's list. An empty list is skipped, a done or
        /// expired head is moved to runningCommand, and any other head has Execute(ActionType.None)
        /// scheduled again. These repeats rely on Execute returning early once a command has run,
        /// as the CommandBase subclasses here do through IsExecuted. Example: key A with [c1, c2]
        /// starts c1; once c1 is done a pass moves it out, and the following pass starts c2.
        /// </summary>
        private void MonitorActiveSequentialCommand()
        {
            FSLogger.Info("[CoSS]");
            while (working == true)
            {
                Thread.Sleep(THREAD_SLEEP_TIME);

                lock (sequentialWaitingCommand)
                {
                    // Remove finished or expried command
                    List<string> removeCommand = new List<string>();
                    foreach (KeyValuePair<string, List<ICommand>> element in sequentialWaitingCommand)
                    {
                        ICommand command = element.Value.FirstOrDefault();
                        // An empty list stays in the dictionary under its key, and Add reuses it
                        // for the next command with that key.
                        if (command == null)
                        {
                        }
                        else if (command.IsDone() == true || command.IsExpired() == true)
                        {
                            removeCommand.Add(element.Key);
                        }
                        else
                        {
                            FSParallelThread.Task(
                                (o) =>
                                {
                                    command.Execute(ActionType.None);
                                    return null;
                                });
                        }
                    }
                    // Heads are taken out after the scan. Each one is already done or expired, so
                    // the release wakes the running monitor to trash it promptly.
                    foreach (string key in removeCommand)
                    {
                        ICommand command = sequentialWaitingCommand[key][0];
                        sequentialWaitingCommand[key].RemoveAt(0);
                        AddToRunnningCommand(command);
                    }
                }
            }

            FSLogger.Info("[CoSS] End of MonitorActiveSequentialCommand");
        }
        #endregion
    }
}

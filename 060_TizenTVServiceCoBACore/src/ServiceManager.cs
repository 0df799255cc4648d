/*
 * Keeps a lock-guarded registry of named commands, each with any number of handlers held through
 * weak references, and passes InvokeService calls to every handler that is still alive. Code that
 * needs a command before it exists calls RegisterServiceReady. When RegisterCommand later adds
 * that name, it gathers the live waiters and sends them through FSEventManager, whose callback
 * CbOnServiceReadyMT calls OnServiceReady on each one. The register methods return opaque tokens,
 * a Command or a WeakReference, which must be passed back to the matching unregister method. Only
 * weak references are stored, so a handler the caller no longer references can stop receiving
 * calls without being unregistered.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Service common functions
    /// </summary>
    public sealed class ServiceManager : Singleton<ServiceManager>
    {
        /// <summary>
        /// Register command
        /// </summary>
        /// <param name="command">command to handle</param>
        /// <param name="doxygen">doxygen to format parameters (html format)</param>
        /// <param name="handle">function for call back when command is invoked</param>
        /// <returns>Succeeded : object, failed : null</returns>
        public object RegisterCommand(string command, string doxygen, IHandleService handle)
        {
            FSLogger.Debug($"RegisterCommand, command:{command}, doxygen:{doxygen}, handle:{handle}");

            lock (this)
            {
                // The same command name may be registered many times; each call appends a new
                // Command to one shared Commands bucket rather than replacing the earlier handler.
                Commands commands = null;

                if (dicCommands.ContainsKey(command) == false)
                {
                    commands = new Commands(command);
                    dicCommands.Add(command, commands);
                }
                else
                {
                    commands = dicCommands[command];
                }

                Command cmd = new Command();
                cmd.command = command;
                cmd.doxygen = doxygen;
                // Only a weak reference is kept, so the caller must hold the handler itself for it
                // to go on receiving OnCommand calls.
                cmd.handle = new global::System.WeakReference<IHandleService>(handle);
                commands.listCommand.Add(cmd);

                if (dicServiceReady.ContainsKey(command))
                {
                    // Waiters whose targets have already been collected are skipped, and only live
                    // ones are collected into readyList.
                    List<global::System.WeakReference<IServiceReady>> list = dicServiceReady[command];

                    List<IServiceReady> readyList = new List<IServiceReady>();

                    foreach (var view in list)
                    {
                        IServiceReady target = null;
                        view.TryGetTarget(out target);
                        if (target != null)
                        {
                            readyList.Add(target);
                        }
                    }

                    if (readyList.Count > 0)
                    {
                        // The command and readyList are packed as object[] {command, readyList};
                        // CbOnServiceReadyMT unpacks them by those same indexes, so both sides
                        // must keep this order.
                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbOnServiceReadyMT),
                                new FSEventManager.Object(this, new object[] { command, readyList }),
                                FSEventManager.Priority.NORMAL);
                    }
                }

                // The Command object is the token UnregisterCommand expects, so callers should
                // keep it.
                return cmd;
            }
        }

        /// <summary>
        /// Unregister
        /// </summary>
        /// <param name="obj">object is returned when succeeded</param>
        /// <returns>True : Succeeded, False : Failed</returns>
        public bool UnregisterCommand(object obj)
        {
            FSLogger.Debug("UnregisterCommand");

            if (obj == null)
            {
                FSLogger.Error("obj is null");
                return false;
            }

            lock (this)
            {
                // A token from RegisterServiceReady or any other non-Command object does not fit
                // here; only the value returned by RegisterCommand belongs in this call.
                Command item = obj as Command;
                
                if (dicCommands.ContainsKey(item.command) == false)
                {
                    throw new Exception("ServiceManager don't have obj");
                }

                Commands commands = dicCommands[item.command];

                if (commands.listCommand.Contains(item) == false)
                {
                    throw new Exception("ServiceManager don't have obj");
                }
                // The Commands bucket stays in dicCommands even after its list empties, so
                // IsServiceReady keeps returning true, and InvokeService guards that case with its
                // Count check.
                commands.listCommand.Remove(item);

                return true;
            }
        }

        /// <summary>
        /// Check for command to registered command
        /// </summary>
        /// <param name="command">command to check</param>
        /// <returns>True : registered</returns>
        public bool IsServiceReady(string command)
        {
            lock (this)
            {
                // True once the name has been registered at least once, even if every handler has
                // since been unregistered or collected.
                return dicCommands.ContainsKey(command);
            }
        }

        /// <summary>
        /// Register for when command to be registered
        /// </summary>
        /// <param name="command">command to wait ready</param>
        /// <param name="handle">function for call back when command is registered</param>
        /// <returns>Succeeded : object, failed : null</returns>
        public object RegisterServiceReady(string command, IServiceReady handle)
        {
            FSLogger.Debug("RegisterServiceReady : " + command);

            lock (this)
            {
                // The C# lock is reentrant, so calling IsServiceReady while this lock is already
                // held does not block. A command that already exists gets null rather than a
                // token, and the caller gets no later OnServiceReady call.
                if (IsServiceReady(command) == true)
                {
                    FSLogger.Error(command + " is ready");
                    return null;
                }

                List<global::System.WeakReference<IServiceReady>> list = null;
                if (dicServiceReady.ContainsKey(command) == false)
                {
                    list = new List<global::System.WeakReference<IServiceReady>>();
                    dicServiceReady.Add(command, list);
                }
                else
                {
                    list = dicServiceReady[command];
                }

                global::System.WeakReference<IServiceReady> cmd = new global::System.WeakReference<IServiceReady>(handle);
                list.Add(cmd);

                // The WeakReference itself is the token; UnregisterServiceReady finds it by
                // reference equality in the list.
                return cmd;
            }
        }

        /// <summary>
        /// Unregister for when command to be registered
        /// </summary>
        /// <param name="command">command to be registered</param>
        /// <param name="obj">variable returned by RegisterServiceReady</param>
        public void UnregisterServiceReady(string command, object obj)
        {
            FSLogger.Debug("UnregisterServiceReady : " + command);

            lock (this)
            {
                if (dicServiceReady.ContainsKey(command) == false)
                {
                    // An unknown command name is ignored silently, but a known name with a token
                    // that is not in its list throws below.
                    return;
                }

                global::System.WeakReference<IServiceReady> item = obj as global::System.WeakReference<IServiceReady>;

                List<global::System.WeakReference<IServiceReady>> list = dicServiceReady[command];

                if (list.Contains(item) == false)
                {
                    throw new Exception("dicServiceReady " + command + " don't have obj");
                }

                list.Remove(item);
            }
        }
        /// <summary>
        /// Callback
        /// </summary>
        private static void CbOnServiceReadyMT(FSEventManager.Object obj)
        {
            string command = (string)((object[])obj.param)[0];
            List<IServiceReady> readyList = (List<IServiceReady>)((object[])obj.param)[1];

            // The handlers run inside a CheckDeadlock scope labelled with the command and the
            // number of waiters.
            using (var check = new CheckDeadlock($"CbOnServiceReadyMT : {command} - {readyList.Count}"))
            {
                readyList.ForEach((action) =>      
                {
                    action.OnServiceReady(command);
                });
            }
        }

        /// <summary>
        /// Invoke command
        /// </summary>
        /// <param name="command">command to invoke</param>
        /// <param name="values">values to send</param>
        /// <param name="callback">result callback [option]</param>
        /// <returns>Succeeded : true</returns>
        public bool InvokeService(string command, Dictionary<string, string> values, ReplyCallback callback = null)
        {
            FSLogger.Debug("InvokeService " + command);

            lock (this)
            {
                if (dicCommands.ContainsKey(command) == false)
                {
                    FSLogger.Error("ServiceManager don't have " + command + " cmd");
                    return false;
                }

                Commands commands = dicCommands[command];

                if (commands.listCommand.Count == 0)
                {
                    FSLogger.Error("ServiceManager don't have " + command + " cmd");
                    return false;
                }

                // Strong references to the live targets are taken first, so no handler can be
                // collected partway through the dispatch loop.
                var list = new List<IHandleService>();

                foreach (var item in commands.listCommand)
                {
                    IHandleService target = null;
                    item.handle.TryGetTarget(out target);
                    if (target != null)
                    {
                        list.Add(target);
                    }
                }

                // Handlers are called in registration order on the calling thread while the lock
                // is still held. For example, with two registrations where one handler has been
                // collected, only one OnCommand call is made and the method still returns true.
                list.ForEach((action) =>
                {
                    action.OnCommand(command, values, callback);
                });

                return true;
            }
        }

        /// <summary>
        /// Callback for reply
        /// </summary>
        /// <param name="obj">any type object (defined with provider)</param>
        public delegate void ReplyCallback(object obj);

        /// <summary>
        /// Maps each command name to the bucket of every Command registered under it.
        /// </summary>
        private Dictionary<string, Commands> dicCommands = new Dictionary<string, Commands>();

        /// <summary>
        /// Maps a command name that is not yet registered to the weak references of the components
        /// waiting for it.
        /// </summary>
        private Dictionary<string, List<global::System.WeakReference<IServiceReady>>> dicServiceReady = new Dictionary<string, List<global::System.WeakReference<IServiceReady>>>();

        /// <summary>
        /// Groups all registrations that share one command name.
        /// </summary>
        private class Commands
        {
            public string command;
            public Command defaultCmd = null;
            public List<Command> listCommand = new List<Command>();

            public Commands(string command)
            {
                this.command = command;
            }
        }

        /// <summary>
        /// One registration: the command name, its doxygen text and a weak reference to its
        /// handler.
        /// </summary>
        private class Command
        {
            public string command;
            public Commands commands;
            public string doxygen;
            public global::System.WeakReference<IHandleService> handle;
        }
    }
}

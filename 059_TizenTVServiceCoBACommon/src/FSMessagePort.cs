/*
 * Wraps a Tizen MessagePort opened under the given name, or "FS/PID/<process id>" when none is
 * given, and starts listening on it at construction. If that first Listen throws, a background
 * thread wakes every TIMER_CHECK milliseconds and posts sm_CbCheck through FSEventManager, which
 * retries Listen and sets done once it succeeds, ending the loop. Handler registration and sends
 * pass straight to the wrapped port, with false as the last argument of Send.
 */
using System;

using Tizen.Applications.Messages;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSMessagePort
    {
        public string Name { get; protected set; }

        /// <summary>
        /// Retry interval in milliseconds for the listen loop in sm_Main.
        /// </summary>
        private static readonly int TIMER_CHECK = 500;
        private MessagePort messagePort;

        public FSMessagePort(string name = null)
        {
            if (name == null)
            {
                name = string.Format("FS/PID/{0}", global::System.Diagnostics.Process.GetCurrentProcess().Id);
            }
            Name = name;
            FSLogger.Debug("Constructor : name " + name);
            messagePort = new MessagePort(name, false);
            // OnTimer returns true only when Listen failed, so the retry thread exists only in
            // that case.
            if (OnTimer())
            {
                global::System.Threading.Thread th = new global::System.Threading.Thread((unused) => sm_Main());
                th.Start();
            }
        }
        /// <summary>
        /// Set from the event callback and read by the retry thread; once true, the loop exits
        /// after its current sleep.
        /// </summary>
        private bool done = false;
        private void sm_CbCheck(FSEventManager.Object obj)
        {
            if (!OnTimer())
            {
                done = true;
            }
        }
        private void sm_Main()
        {
            FSThread.SetName("MsgPort." + Name);
            while (!done)
            {
                global::System.Threading.Thread.Sleep(TIMER_CHECK);
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(sm_CbCheck), (new FSEventManager.Object(this, null)));
            }
        }

        /// <summary>
        /// Returns false when the port is already listening or Listen succeeds, and true when
        /// anything throws, meaning another try is needed; the CheckTime is disposed on both paths.
        /// </summary>
        private bool OnTimer()
        {
            using (CheckTime ct = new CheckTime("FSMessageport:" + Name))
            {
                try
                {
                    FSLogger.Debug(String.Format("messagePort.Listening:{0}", messagePort.Listening));
                    if (!messagePort.Listening)
                        messagePort.Listen();
                }
                catch (Exception e)
                {
                    FSLogger.Error("MESSAGE:" + e.Message);
                    return true;
                }
            }
            return false;
        }

        public void RegisterOnMessageReceived(EventHandler<MessageReceivedEventArgs> messageReceivedCallback)
        {
            messagePort.MessageReceived += messageReceivedCallback;
        }

        public void UnregisterOnMessageReceived(EventHandler<MessageReceivedEventArgs> messageReceivedCallback)
        {
            messagePort.MessageReceived -= messageReceivedCallback;
        }

        public void SendMessage(Tizen.Applications.Bundle message, string remoteAppId, string remotePortName)
        {
            messagePort.Send(message, remoteAppId, remotePortName, false);
        }
    }
}

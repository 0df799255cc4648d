/*
 * Wraps a Tizen MessagePort under a per-process name, lets callers add or remove receive handlers,
 * and sends bundles to another application's port. The constructor starts listening at once. If
 * Listen fails, a background thread retries every 500 ms by posting a check through EventManager
 * until a Listen call succeeds.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Diagnostics;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Tv.App.FirstScreen.Common.Util;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public class FSMessagePort
    {
        private static readonly int TIMER_CHECK = 500;

        private bool done = false;
        private MessagePort messagePort;

        public string Name { get; protected set; }

        public FSMessagePort(string name = null)
        {
            if (name == null)
            {
                // Example: process 1234 gets "FS/PID/1234", giving each process its own port name.
                name = string.Format("FS/PID/{0}", Process.GetCurrentProcess().Id);
            }

            Name = name;

            Logger.Debug("Constructor : name " + name);
            // false makes this a non-trusted port.
            messagePort = new MessagePort(name, false);

            if (OnTimer())
            {
                global::System.Threading.Thread portThread = new global::System.Threading.Thread(new global::System.Threading.ParameterizedThreadStart((unused) => { sm_Main(); }));
                portThread.Start();
            }
        }

        /// <summary>
        /// Returns true only when Listen threw, meaning a retry is still needed. A port that is
        /// already listening returns false without calling Listen.
        /// </summary>
        public bool OnTimer()
        {
            using (var checkTime = new CheckTime("FSMessageport:" + Name))
            {
                try
                {
                    Logger.Debug(string.Format("messagePort.Listening:{0}", messagePort.Listening));
                    if (!messagePort.Listening)
                    {
                        messagePort.Listen();
                    }
                }
                catch (global::System.Exception ex)
                {
                    Logger.Error("MESSAGE:" + ex.Message);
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

        public void SendMessage(Bundle message, string remoteAppId, string remotePortName)
        {
            messagePort.Send(message, remoteAppId, remotePortName);
        }

        /// <summary>
        /// Runs from the EventManager queue. The first successful OnTimer sets done, which stops
        /// sm_Main at its next loop check.
        /// </summary>
        private void sm_CbCheck(EventManager.Object obj)
        {
            if (!OnTimer())
            {
                done = true;
            }
        }

        private void sm_Main()
        {
            FSThread.SetName("MessagePortThread." + Name);
            // Each pass sleeps TIMER_CHECK milliseconds and then queues one low-priority check.
            for (; !done;)
            {
                global::System.Threading.Thread.Sleep(TIMER_CHECK);

                EventManager.Send<EventManager.Object>(
                    new EventManager.FunctionCallback<EventManager.Object>(sm_CbCheck), new EventManager.Object(this, null), EventManager.Priority.Low);
            }
        }
    }
}

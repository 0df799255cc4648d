/*
 * Bridges mobile-connection listeners to SmartView channels: one MSFConnection is kept per channel
 * name and created on first registration. Each connection keeps retrying initialization in the
 * background, every two seconds, until the local service is found and the channel is created and
 * connected. Events registered before that point wait in a queue and are attached to the channel
 * during Connect. Incoming messages are packed into JSON and passed through FSEventManager to
 * every listener still alive for that event. Code that takes both locks takes dicRegisteredEvent
 * first and delayedRegisterEventList second, and that order must stay the same everywhere.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class MSFConnectionControl : MobileConnectionControlBase
    {
        public MSFConnectionControl()
        {
        }

        ~MSFConnectionControl()
        {
        }

        /// <summary>
        /// Creates the channel's MSFConnection lazily under the dictionary lock, so two threads
        /// registering the same new channel share one instance. Entries are never removed here, so
        /// a channel object lives for the rest of the process once created.
        /// </summary>
        public override bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            MSFConnection msfCommunication = null;
            lock (dicConnectionList)
            {
                if (false == dicConnectionList.ContainsKey(channelName))
                {
                    msfCommunication = new MSFConnection(channelName);
                    dicConnectionList.Add(channelName, msfCommunication);
                }
                // The cast expects every entry in this control's dictionary to be an
                // MSFConnection, which holds because this class adds only those.
                msfCommunication = (MSFConnection)dicConnectionList[channelName];
                return msfCommunication.AddListener(handler, eventName);
            }
        }

        /// <summary>
        /// An unknown channel returns false without creating anything, unlike registration.
        /// </summary>
        public override bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            lock (dicConnectionList)
            {
                if (false == dicConnectionList.ContainsKey(channelName))
                {
                    FSLogger.Error("MSFConnectionControl don't have " + channelName + " connection");
                    return false;
                }

                MSFConnection msfCommunication = (MSFConnection)dicConnectionList[channelName];
                return msfCommunication.RemoveListener(handler, eventName);
            }
        }

        /// <summary>
        /// dicRegisteredEvent maps an event name to its listeners, held weakly so registration does
        /// not keep a handler alive. delayedRegisterEventList holds event names that were
        /// registered before the channel existed and still need a channel message listener.
        /// </summary>
        internal class MSFConnection : MobileConnectionBase
        {
            private SmartView.Service connectedService;
            private SmartView.Channel msfChannel;
            public string ChannelName { get; private set; } = null;
            private Dictionary<string, List<WeakReference<IMobileConnectionListner>>> dicRegisteredEvent = new Dictionary<string, List<WeakReference<IMobileConnectionListner>>>();
            private List<string> delayedRegisterEventList = new List<string>();
            /// <summary>
            /// Volatile so the background retry loop sees the flag written by the service callback
            /// thread.
            /// </summary>
            volatile private bool isInitialized = false;

            public MSFConnection(string channelName)
            {
                this.ChannelName = channelName;
                FSLogger.Error("constructor");

                // Each pass waits two seconds and then calls Initialize, which can block for up to
                // ten seconds. A failed attempt therefore costs up to about twelve seconds before
                // the next try.
                Task.Run(async () =>
                {
                    FSLogger.Error("Create Timer");
                    while (false == isInitialized)
                    {
                        await Task.Delay(2000).ConfigureAwait(false);
                        Initialize();
                    }

                    FSLogger.Error("end init task");
                });
            }

            ~MSFConnection()
            {
                FSLogger.Info("ReleaseInstance start");

                // Cleanup runs only when the channel was created and is still connected. It
                // installs an error logger, disconnects and then drops all message listeners.
                if (null != msfChannel && msfChannel.IsConnected())
                {
                    msfChannel.SetOnErrorListener((SmartView.Error er) =>
                    {
                        if (null != er)
                        {
                            FSLogger.Error("Error while SetOnErrorListener. Error Name[" + er.Name + "] Message[" + er.Message + "]");
                        }
                    });
                    msfChannel.Disconnect((SmartView.Client client, SmartView.Error er) =>
                    {
                        if (null != er)
                        {
                            FSLogger.Error("Error while disconnect. Error Name[" + er.Name + "] Message[" + er.Message + "]");
                        }
                    });
                    msfChannel.RemoveOnMessageListeners();
                }

                FSLogger.Info("ReleaseInstance end");
            }

            /// <summary>
            /// Makes one synchronous attempt to get the local service. The event is set by the
            /// callback on success or error, or by the catch if GetLocal throws. The wait is capped
            /// at ten seconds so the retry loop cannot hang.
            /// </summary>
            private void Initialize()
            {
                FSLogger.Error();
                System.Threading.ManualResetEvent block = new System.Threading.ManualResetEvent(false);

                try
                {
                    SmartView.Service.GetLocal((SmartView.Service services, SmartView.Error er) =>
                    {
                        if (null == er)
                        {
                            FSLogger.Error(" T.V local Service Invoked");
                            connectedService = services;
                            // Held across Connect and the flag so AddListener cannot queue an event
                            // after the drain and before the flag is set.
                            lock (dicRegisteredEvent)
                            {
                                Connect();
                                FSLogger.Error("T.V local Service Invoked DONE");
                                isInitialized = true;
                            }
                        }
                        else
                        {
                            FSLogger.Error(" msf init error " + er.Code + " " + er.Name + " " + er.Message);
                        }
                        // The null check matters because the lambda captures the variable itself.
                        // If the callback arrives after the timeout, block has already been
                        // disposed and set to null below, so Set is skipped.
                        block?.Set();
                    });
                }
                catch (Exception e)
                {
                    FSLogger.Error("failed to init :  " + e.Message);
                    block.Set();
                }

                FSLogger.Error("WAIT...");
                block.WaitOne(10000);
                block.Dispose();
                block = null;
                FSLogger.Error("end");
            }

            /// <summary>
            /// Runs inside Initialize's lock on dicRegisteredEvent, so the queue cannot grow while
            /// it is being drained. Queued events are attached only when the new channel is not yet
            /// connected. If it is already connected, the queue is left as is.
            /// </summary>
            private void Connect()
            {
                FSLogger.Error("start");
                msfChannel = connectedService.CreateChannel(ChannelName);

                if (false == msfChannel.IsConnected())
                {
                    lock (delayedRegisterEventList)
                    {
                        // Names are collected and removed after the loop because removing from
                        // delayedRegisterEventList while enumerating it would throw.
                        List<string> removeEvent = new List<string>();
                        if (delayedRegisterEventList.Count > 0)
                        {
                            foreach (var item in delayedRegisterEventList)
                            {
                                FSLogger.Error("AddOnMessageListener: " + item);
                                msfChannel.AddOnMessageListener(item, MSFMessageListener);
                                removeEvent.Add(item);
                            }
                        }
                        foreach (var item in removeEvent)
                        {
                            delayedRegisterEventList.Remove(item);
                        }
                    }
                    msfChannel.Connect();
                }
                else
                {
                    FSLogger.Error("already connected!");
                }

                FSLogger.Info("Connect success");
            }

            /// <summary>
            /// A null message or null data is turned into an exception so that it is logged the
            /// same way as a failure in dispatch.
            /// </summary>
            private void MSFMessageListener(SmartView.Message message)
            {
                try
                {
                    if (null == message)
                    {
                        throw new Exception("Message Received with null");
                    }
                    if (null == message.Data)
                    {
                        throw new Exception("Message Data Received with null");
                    }

                    NotifyMSFConnectionEvent(message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            /// <summary>
            /// Only the first listener of an event attaches the channel listener, or queues the
            /// name if initialization has not finished. Later listeners are only appended. Returns
            /// true even when an exception was caught and logged.
            /// </summary>
            internal bool AddListener(IMobileConnectionListner handler, string eventName)
            {
                try
                {
                    FSLogger.Debug();
                    lock (dicRegisteredEvent)
                    {
                        if (false == dicRegisteredEvent.ContainsKey(eventName))
                        {
                            FSLogger.Info("[New Event] AddOnMessageListener: " + eventName);
                            // Reading the flag under the dicRegisteredEvent lock, which Initialize
                            // also holds while setting it, means the event lands either in the
                            // queue before the drain or directly on the channel.
                            if (false == isInitialized)
                            {
                                FSLogger.Error("Channel is not initialized.");
                                lock (delayedRegisterEventList)
                                {
                                    if (false == delayedRegisterEventList.Contains(eventName))
                                    {
                                        FSLogger.Error(eventName + " be registered after initialize");
                                        delayedRegisterEventList.Add(eventName);
                                    }
                                }
                            }
                            else
                            {
                                msfChannel.AddOnMessageListener(eventName, MSFMessageListener);
                            }

                            List<WeakReference<IMobileConnectionListner>> listner = new List<WeakReference<IMobileConnectionListner>>();
                            listner.Add(new WeakReference<IMobileConnectionListner>(handler));

                            dicRegisteredEvent.Add(eventName, listner);
                        }
                        else
                        {
                            FSLogger.Info("Already added event: " + eventName);
                            dicRegisteredEvent[eventName].Add(new WeakReference<IMobileConnectionListner>(handler));
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return true;
            }

            /// <summary>
            /// When the last listener of an event is removed, the event is detached at the level
            /// where it currently sits. If it is still queued it is taken out of the queue,
            /// otherwise the channel's listeners for it are removed. The key is then dropped, so a
            /// later AddListener registers the event again from scratch.
            /// </summary>
            internal bool RemoveListener(IMobileConnectionListner handler, string eventName)
            {
                try
                {
                    FSLogger.Debug();

                    lock (dicRegisteredEvent)
                    {
                        if (dicRegisteredEvent.ContainsKey(eventName))
                        {
                            dicRegisteredEvent[eventName].RemoveAll(new Predicate<WeakReference<IMobileConnectionListner>>(item => item.Get<IMobileConnectionListner>() == handler));
                            if (dicRegisteredEvent[eventName].Count == 0)
                            {
                                lock (delayedRegisterEventList)
                                {
                                    if (false == delayedRegisterEventList.Contains(eventName))
                                    {
                                        FSLogger.Debug("RemoveOnMessageListeners: " + eventName);
                                        msfChannel.RemoveOnMessageListeners(eventName);
                                    }
                                    else
                                        {
                                        FSLogger.Debug("Remove delayedRegisterEventList:  " + eventName);
                                        delayedRegisterEventList.Remove(eventName);
                                    }
                                }
                                dicRegisteredEvent.Remove(eventName);
                            }
                        }
                        else
                        {
                            FSLogger.Error(eventName + " event was not registered!");
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return true;
            }

            /// <summary>
            /// Returns false before initialization and for a null event name. A disconnected
            /// channel gets a Connect call before publishing. The message is published with the
            /// target "all".
            /// </summary>
            public override bool Send(string sendData, string eventName)
            {
                try
                {
                    FSLogger.Info("data = " + sendData);
                    if ((false == isInitialized) || (null == msfChannel))
                    {
                        FSLogger.Error("not initialized yet");
                        return false;
                    }

                    if (false == msfChannel.IsConnected())
                    {
                        FSLogger.Error("Channel is not connected");
                        msfChannel.Connect();
                    }

                    if (eventName == null)
                    {
                        FSLogger.Error("eventName is null");
                        return false;
                    }

                    msfChannel.Publish(eventName, sendData, "all");
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Live targets are copied out under the lock, and references whose handler has been
            /// collected are skipped. The lock is released before callbacks are handed to
            /// FSEventManager. An event name with no dictionary entry throws inside the try and is
            /// logged.
            /// </summary>
            private void NotifyMSFConnectionEvent(SmartView.Message message)
            {
                try
                {
                    List<IMobileConnectionListner> listner = new List<IMobileConnectionListner>();

                    lock (dicRegisteredEvent)
                    {
                        foreach (var weakObj in dicRegisteredEvent[message.EventName])
                        {
                            IMobileConnectionListner item;
                            weakObj.TryGetTarget(out item);
                            if (null != item)
                            {
                                listner.Add(item);
                            }
                        }
                    }

                    // For an event "x" with data d, every listener receives the same string
                    // {"EventName":"x","Data":"<d as text>"}.
                    var jsonData = new JObject()
                    {
                        ["EventName"] = message.EventName,
                        ["Data"] = message.Data.ToString()
                    };

                    foreach (var item in listner)
                    {
                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            item.OnMobileConnectionEvent(MobileConnectionType.MSF, ChannelName, jsonData.ToString());
                        });
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
    }
}

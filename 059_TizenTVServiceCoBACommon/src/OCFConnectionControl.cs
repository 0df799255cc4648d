/*
 * Keeps one OCFConnection per channel name, created on the first registration for that name and
 * stored in the inherited dicConnectionList. A connection attaches to an IoT server channel only
 * when the IotThingStatus config value is 1. That happens either at construction or later through
 * the config-change callback. Data arriving on the channel is posted through FSEventManager at low
 * priority to each listener whose weak reference is still alive. Send writes straight to the
 * channel.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.IoT.Server;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class OCFConnectionControl : MobileConnectionControlBase
    {
        public OCFConnectionControl() { }
        ~OCFConnectionControl() { }

        public override bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            FSLogger.Info("RegisterConnectionHandler");

            OCFConnection connection = null;

            // Creating the connection and adding the listener share one lock, so two registrations
            // for the same channel cannot create two connections.
            lock (dicConnectionList)
            {
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    connection = new OCFConnection(channelName);
                    dicConnectionList.Add(channelName, connection);
                }

                // Casts every stored entry to OCFConnection, which holds because only this method
                // adds entries.
                connection = (OCFConnection)dicConnectionList[channelName];
                return connection.AddListener(handler);
            }
        }

        public override bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            FSLogger.Info("UnregisterConnectionHandler");
            lock (dicConnectionList)
            {
                // An unknown channel returns false. This method never removes a connection from
                // the dictionary, even when its last listener goes.
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    FSLogger.Error("IoTConnectionControl don't have " + channelName + " connection");
                    return false;
                }

                OCFConnection connection = (OCFConnection)dicConnectionList[channelName];
                return connection.RemoveListener(handler);
            }
        }

        /// <summary>
        /// Holds the server and channel for one name; until initialized is true, ocfChannel stays
        /// null.
        /// </summary>
        internal class OCFConnection : MobileConnectionBase, IConfigIntListener
        {
            public string ChannelName
            {
                get; private set;
            }

            private IServer ocfServer = null;
            private IChannel ocfChannel = null;

            private bool initialized = false;

            public OCFConnection(string channelName)
            {
                ChannelName = channelName;
                // Load runs inside RegisterConnectionHandler's lock on dicConnectionList.
                Load();
            }

            public void Load()
            {
                FSLogger.Error(ChannelName + " Load");

                // Registers before reading the value. If the status turns 1 in between, both Load
                // and OnChange call InitServer, and the initialized check turns the second call
                // into a no-op.
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.IotThingStatus, this);

                int thingStatus = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IotThingStatus, out thingStatus);
                // Only exactly 1 counts as ready; any other value waits for OnChange.
                if (thingStatus == 1)
                {
                    InitServer();
                }
                else
                {
                    FSLogger.Error("iot server is not ready.");
                }
            }

            private void InitServer()
            {
                FSLogger.Error("InitServer for " + ChannelName);

                // Stops a second attach from Load and OnChange, or from repeated config events.
                if (initialized)
                {
                    FSLogger.Error("already initialized");
                    return;
                }

                try
                {
                    ocfServer = ServerFactory.Create();
                    if (null == ocfServer)
                    {
                        throw new Exception("server is null");
                    }

                    ocfChannel = ocfServer.Channel(ChannelName);
                    if (null == ocfChannel)
                    {
                        throw new Exception("channel is null");
                    }

                    // Handlers are attached only after both server and channel are non-null.
                    ocfChannel.OnReceived += OnReceivedByChannel;
                    ocfChannel.OnConnectionChanged += (object obj, ConnectionEventArgs args) =>
                    {
                        FSLogger.Error("OnConnectionChanged  : " + args.Data);
                    };

                    initialized = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    // Failure leaves initialized false, so a later config change to 1 tries again.
                    initialized = false;
                }
            }

            public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
            {
                FSLogger.Info(String.Format("Config Changed : key[{0}] value[{1}]", key.ToString(), changedValue));

                switch (key)
                {
                    case FSConfigAdapter.IntKey.IotThingStatus:
                        // Values other than 1 do nothing, so a channel already attached stays
                        // attached.
                        if (1 == changedValue)
                            InitServer();
                        else
                            return;
                        break;
                }
            }

            public override bool Send(String sendData, string eventData = null)
            {
                try
                {
                    FSLogger.Debug("Send: " + sendData);

                    // Before InitServer succeeds, ocfChannel is null; the call throws, the catch
                    // logs it, and Send returns false.
                    ocfChannel.Send(sendData);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }
                return true;
            }

            private void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
            {
                FSLogger.Debug("OnReceivedByChannel");
                try
                {
                    FSLogger.Error("Channel_OnReceived" + e.Data);
                    // Exceptions are logged and swallowed so they do not reach the channel's
                    // event.
                    NotifyOCFConnectionEvent(e.Data);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    return;
                }
            }

            private void NotifyOCFConnectionEvent(String data)
            {

                // Collects live listeners under the lock, then posts outside it.
                List<IMobileConnectionListner> currentListners = new List<IMobileConnectionListner>();

                lock (listConnection)
                {
                    foreach (WeakReference<IMobileConnectionListner> element in listConnection)
                    {
                        IMobileConnectionListner listener;
                        // Collected targets are skipped but their entries remain in
                        // listConnection.
                        element.TryGetTarget(out listener);
                        if (null != listener)
                        {
                            currentListners.Add(listener);
                        }
                    }
                }

                foreach (IMobileConnectionListner listener in currentListners)
                {
                    // Each listener gets its own posted callback carrying the OCF type, this
                    // channel name and the received data.
                    FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
                    {
                        listener.OnMobileConnectionEvent(MobileConnectionType.OCF, ChannelName, data);
                    }, null, FSEventManager.Priority.Low);
                }
            }
        }
    }
}

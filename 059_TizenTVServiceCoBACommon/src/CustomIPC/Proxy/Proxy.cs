/*
 * Client end of an RPC port link to one app's named port. Connect starts the link, and the
 * connection callbacks set the online flag. The register, unregister and send methods all throw
 * NotConnectedSocketException until OnConnectedEvent has set that flag. Outgoing parcels are
 * written to Port under autolock, and SendSync keeps the lock while it reads Port for the matching
 * Result parcel. Callbacks arrive separately on CallbackPort and go to the registered listener
 * whose delegate id and listener id match; a listener flagged once is dropped after its first
 * delivery. listenerList is shared between caller threads and the callback path and is guarded by
 * listenerLock.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    public sealed class Proxy : ProxyBase, IProxy
    {
        /// <summary>
        /// Set true only by OnConnectedEvent and false by OnDisconnectedEvent and OnRejectedEvent.
        /// The register, unregister and send methods check it before building a parcel.
        /// </summary>
        private bool online = false;
        /// <summary>
        /// Serializes writes to Port so that a SendSync request and the read of its Result are not
        /// interleaved with another thread's traffic.
        /// </summary>
        object autolock = new object();
        private string appID;
        private string portName;
        private bool disposed = false;
        /// <summary>
        /// Registered listeners keyed by ListenerId. Dispose(true) sets it to null, and the
        /// register and callback paths check for that under listenerLock.
        /// </summary>
        private Dictionary<string, CallbackBase> listenerList = new Dictionary<string, CallbackBase>();
        private readonly object listenerLock = new object();

        /// <summary>
        /// Only stores the target app ID and port name; no connection is made until Connect is
        /// called.
        /// </summary>
        public Proxy(string appId, string port)
        {
            FSLogger.Debug("Create Proxy, appID: " + appId + ", port: " + port);
            appID = appId;
            portName = port;
        }

        ~Proxy()
        {
            FSLogger.Debug("");
            this.Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern: from the finalizer (disposing false) only the disposed flag is set.
        /// Dispose() also empties the listener table, drops event subscribers and disposes the base
        /// proxy. A repeated call returns at the disposed check.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Debug("");
            if (disposed)
                return;

            if (disposing)
            {
                lock (listenerLock)
                {
                    if (listenerList != null)
                    {
                        listenerList.Clear();
                        listenerList = null;
                    }
                }

                this.Connected = null;
                this.Disconnected = null;
                this.Rejected = null;
                this.autolock = null;
                /* Dispose other unmanaged objects */
                base.Dispose();
            }
            disposed = true;
        }

        public event EventHandler Connected = null;

        public event EventHandler Disconnected = null;

        public event EventHandler Rejected = null;

        /// <summary>
        /// Errors from the base connect are logged and swallowed, so callers learn the outcome only
        /// through the Connected, Disconnected or Rejected events.
        /// </summary>
        public void Connect()
        {
            try
            {
                base.Connect(appID, portName);
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
        }

        /// <summary>
        /// Local-only removal: no parcel is sent, and an absent id or a disposed table is simply
        /// ignored.
        /// </summary>
        private void DisposeCallback(string id)
        {
            lock (listenerLock)
            {
                if (listenerList != null && listenerList.ContainsKey(id))
                {
                    listenerList.Remove(id);
                }
            }
        }

        /// <summary>
        /// Sends a RegisterListener parcel carrying the listener so the stub side can call back on
        /// it.
        /// </summary>
        public void RegisterListener(IPCListener listener)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel sendPacket = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.RegisterListener, sendPacket, listener);
                FSLogger.Debug("id = " + listener.ListenerId);
                // The listener is stored before the parcel is sent, so a callback the stub issues
                // right after registering already finds it. A duplicate ListenerId throws before
                // anything is sent, and the using block still disposes the parcel.
                lock (listenerLock)
                {
                    if (listenerList != null)
                    {
                        if (!listenerList.ContainsKey(listener.ListenerId))
                        {
                            listenerList.Add(listener.ListenerId, listener);
                        }
                        else
                        {
                            throw new ArgumentException("Same listener already exist");
                        }
                    }
                }

                lock (autolock)
                {
                    sendPacket.Send(Port);
                }
            }
        }

        /// <summary>
        /// Tells the stub first and removes the local entry afterwards, so callbacks arriving in
        /// between are still delivered. A listener that was never stored locally is not an error.
        /// </summary>
        public void UnregisterListener(IPCListener listener)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel pcl = new Parcel())
            {
                ParcelUtil.MakeParcel((int)MethodId.UnregisterListener, pcl, listener);
                FSLogger.Debug("id = " + listener.ListenerId);
                lock (autolock)
                {
                    pcl.Send(Port);
                }
            }

            DisposeCallback(listener.ListenerId);
        }

        /// <summary>
        /// Blocking call: sends functionID and param, then waits for the stub's Result parcel. The
        /// reply's function ID is parsed along with the Bundle, but only the Bundle is returned.
        /// </summary>
        public Bundle SendSync(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel sendPacket = new Parcel())
            {
                try
                {
                    ParcelUtil.MakeParcel(sendPacket, (int)MethodId.SendSync, functionID, param);

                    Parcel reply;
                    // Send and ConsumeCommand share one lock section; without it another thread's
                    // SendSync could read this call's Result parcel.
                    lock(autolock)
                    {
                        sendPacket.Send(Port);
                        ConsumeCommand(out reply, Port);
                    }

                    if (reply == null)
                        throw new InvalidProtocolException();

                    Bundle receiveBundle;
                    string recevedFunctionID;
                    ParcelUtil.ParseParcel(reply, out recevedFunctionID, out receiveBundle);
                    // The reply comes from ConsumeCommand rather than the using block, so it is
                    // disposed here explicitly.
                    reply.Dispose();
                    return receiveBundle;
                }
                catch (Exception e)
                {
                    // Failures are logged and then passed on to the caller.
                    FSLogger.Error(string.Format("Exception: {0}", e));
                    throw e;
                }
            }
        }

        /// <summary>
        /// Counterpart of SendSync with no reply: the SendAsync parcel is written under autolock
        /// and nothing is read back.
        /// </summary>
        public void SendAsync(string functionID, Bundle param)
        {
            if (!online)
            {
                throw new NotConnectedSocketException();
            }

            using (Parcel sendPacket = new Parcel())
            {
                ParcelUtil.MakeParcel(sendPacket, (int)MethodId.SendAsync, functionID, param);

                lock (autolock)
                {
                    sendPacket.Send(Port);
                }
            }
        }

        /// <summary>
        /// Marks the proxy usable before raising Connected, so handlers may register listeners or
        /// send at once. All three connection events are raised with null EventArgs.
        /// </summary>
        protected override void OnConnectedEvent(string endPoint, string portName, Port port)
        {
            online = true;
            FSLogger.Error("");

            Connected?.Invoke(this, null);
        }

        /// <summary>
        /// Clearing online makes later send and register calls throw, but registered listeners stay
        /// in listenerList.
        /// </summary>
        protected override void OnDisconnectedEvent(string endPoint, string portName)
        {
            FSLogger.Error("");
            online = false;

            Disconnected?.Invoke(this, null);
        }

        /// <summary>
        /// A refused connection leaves the proxy offline, the same as a disconnect.
        /// </summary>
        protected override void OnRejectedEvent(string endPoint, string portName)
        {
            FSLogger.Debug("");
            online = false;

            Rejected?.Invoke(this, null);
        }

        /// <summary>
        /// Reads the callback body in the order the parcel carries it: delegate id, a bool,
        /// listener id, then the Bundle.
        /// </summary>
        private void ProcessReceivedEvent(Parcel parcel)
        {
            if (listenerList == null)
            {
                return;
            }

            int delegateId = parcel.ReadInt();
            bool listenerExist = parcel.ReadBool();
            string listenerId = parcel.ReadString();
            Bundle receiveBundle = parcel.ReadBundle();

            String onetimerListenerId = null;
            FSLogger.Debug("ListenerId: " + listenerId);
            lock (listenerLock)
            {
                // Dispose may have cleared the list after the check above.
                if (listenerList == null)
                {
                    return;
                }

                foreach (var callbackPair in listenerList)
                {
                    // The first listener matching both delegate id and listener id gets the
                    // Bundle, and the loop stops there, so at most one listener is called per
                    // parcel.
                    if (callbackPair.Value.delegateId == delegateId && callbackPair.Value.ListenerId == listenerId)
                    {
                        // The handler runs while listenerLock is held, so registrations and
                        // removals on other threads wait until it returns.
                        callbackPair.Value.OnReceivedEvent(receiveBundle);
                        if(callbackPair.Value.once)
                            onetimerListenerId = callbackPair.Key;
                        break;
                    }
                }
                // The once listener is removed after the loop, since a Dictionary cannot be
                // changed while foreach enumerates it.
                if (onetimerListenerId != null)
                {
                    listenerList.Remove(onetimerListenerId);
                }
            }
        }

        /// <summary>
        /// Callback-port messages whose first int is not MethodId.Callback are dropped. The using
        /// block disposes the parcel on either path.
        /// </summary>
        protected override void OnReceivedEvent(string endPoint, string portName)
        {
            Parcel parcel = new Parcel(CallbackPort);
            using (parcel)
            {
                int methodID = parcel.ReadInt();
                var methodIDCheck = (MethodId)methodID;

                if (methodIDCheck != MethodId.Callback)
                {
                    return;
                }
                else
                {
                    /* Process RPC Callback */
                    ProcessReceivedEvent(parcel);
                }
            }
        }

        /// <summary>
        /// Reads parcels from port until one starts with MethodId.Result and returns that one
        /// undisposed. Any other parcel, for example one whose first int is 1 (Callback), is
        /// disposed and skipped. The loop itself sets no count or timeout limit.
        /// </summary>
        private void ConsumeCommand(out Parcel parcel, Port port)
        {
            while (true)
            {
                var reply = new Parcel(port);

                int methodID = reply.ReadInt();
                var methodIDCheck = (MethodId)methodID;
                if (methodIDCheck == MethodId.Result)
                {
                    parcel = reply;
                    break;
                }
                reply.Dispose();

                parcel = null;
            }
        }
    }
}

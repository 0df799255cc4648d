/*
 * Server end of an RPC port. Listen records a ServiceBase-derived type and starts listening once
 * the system D-Bus reports ready. Each client connection gets its own service object, created from
 * that type and tagged with the connection's sender and instance. Incoming parcels are routed by
 * instance to that service and then by MethodId to one of three paths: listener registration, a
 * synchronous call answered with a Result parcel on the same port, or an asynchronous call with no
 * reply. A disconnect removes the matching service. Dispose terminates and disposes every service,
 * after which the event handlers return early.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public sealed class Stub : StubBase, IStub
    {
        private bool disposed = false;
        /// <summary>
        /// One ServiceBase per connected client instance. It is null after Dispose(true), and each
        /// event handler checks for that first.
        /// </summary>
        private List<ServiceBase> serviceList = new List<ServiceBase>();

        public Stub(string portName) : base(portName)
        {
            FSLogger.Debug("Create Stub, portName: " + portName);
        }

        ~Stub()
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
        /// From the finalizer only disposed is set. Dispose() also runs OnTerminate and Dispose on
        /// every service, then clears the list and disposes the base stub.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Debug("");
            if (disposed)
                return;

            if (disposing)
            {
                this.serviceType = null;

                foreach (var item in serviceList)
                {
                    item.OnTerminate();
                    item.Dispose();
                }

                serviceList.Clear();
                serviceList = null;

                /* Dispose other unmanaged objects */
                base.Dispose();
            }
            disposed = true;
        }

        /// <summary>
        /// Set by Listen and instantiated by OnConnectedEvent for each new connection; cleared by
        /// Dispose(true).
        /// </summary>
        private Type serviceType;

        /// <summary>
        /// Returns false when no service owns the instance, the request parcel cannot be read, the
        /// method id is unknown or a handler throws. It returns true once a request has been
        /// handled.
        /// </summary>
        protected override bool OnReceivedEvent(string sender, string instance, Port port)
        {
            if (serviceList == null)
            {
                return false;
            }

            ServiceBase service = null;
            Parcel reply;

            try
            {
                // Services are matched by Instance, and the first one equal to the caller's
                // instance handles the request. Any exception during the search also ends in
                // false.
                foreach (var item in serviceList)
                {
                    if (item.Instance.Equals(instance))
                    {
                        service = item;
                        break;
                    }
                }

                if (service == null)
                {
                    FSLogger.Error("No service");
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception : {0}", e));
                return false;
            }

            try
            {
                // Despite its name, reply holds the incoming request read from port. The finally
                // block disposes it whatever the outcome.
                reply = new Parcel(port);
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception : {0}", e));
                return false;
            }

            try
            {
                var methodID = reply.ReadInt();
                FSLogger.Debug(string.Format("methodID: {0}", methodID));

                switch ((MethodId)methodID)
                {
                    case MethodId.RegisterListener:
                        {
                            // The listener wraps this instance's callback port and a weak
                            // reference to the service, and is then filled from the parcel before
                            // the service stores it.
                            var listener = new IPCListener(base.GetPort(Port.Type.Callback, instance), new WeakReference(service));
                            ParcelUtil.ParseParcel(reply, listener);
                            service.RegisterListener(listener);
                        }
                        break;

                    case MethodId.UnregisterListener:
                        {
                            var listener = new IPCListener(base.GetPort(Port.Type.Callback, instance), new WeakReference(service));
                            ParcelUtil.ParseParcel(reply, listener);
                            service.UnregisterListener(listener);
                        }
                        break;

                    case MethodId.SendSync:
                        {
                            // The function ID selects a delegate the service registered, and the
                            // parcel's Bundle becomes its argument.
                            ParcelUtil.ParseParcel(reply, out string functionID, out Bundle receiveBundle);

                            service.GetFunction(functionID, out FunctionDelegate func);
                            FSLogger.Debug("functionID : " + functionID);

                            // An unknown function ID yields an empty Bundle, so a Result parcel is
                            // still sent and the client's SendSync, which reads until it sees a
                            // Result, can return.
                            var retBundle = func != null ? func(receiveBundle) : new Bundle();

                            using (var asyncParcel = new Parcel())
                            {
                                // The reply mirrors the request: MethodId.Result, the same
                                // function ID, then the result Bundle, written back on the port
                                // the request came from.
                                ParcelUtil.MakeParcel(asyncParcel, (int)MethodId.Result, functionID, retBundle);
                                FSLogger.Debug("Send Return");
                                asyncParcel.Send(port);
                            }

                            break;
                        }

                    case MethodId.SendAsync:
                        {
                            ParcelUtil.ParseParcel(reply, out string functionID, out Bundle receiveBundle);
                            FSLogger.Debug("functionID: " + functionID);

                            service.GetFunction(functionID, out FunctionDelegate func);
                            func(receiveBundle);
                        }
                        break;

                    default:
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
                return false;
            }
            finally
            {
                reply.Dispose();
            }
        }

        protected override void OnConnectedEvent(string sender, string instance)
        {
            if (serviceList == null)
            {
                return;
            }

            // Activator.CreateInstance needs a public parameterless constructor on the service
            // type. A result that is not a ServiceBase is logged, and the connection gets no
            // service.
            ServiceBase service = Activator.CreateInstance(serviceType) as ServiceBase;

            if (service == null)
            {
                FSLogger.Exception(new Exception("Fail to create serviceType " + serviceType));
                return;
            }

            // Sender and Instance are set before the service is added and notified, since request
            // routing and disconnect handling find services by Instance.
            service.Sender = sender;
            service.Instance = instance;

            FSLogger.Error("OnConnectedEvent sender: " + sender + " instance: " + instance);

            serviceList.Add(service);
            service.OnConnected();

        }

        protected override void OnDisconnectedEvent(string sender, string instance)
        {
            FSLogger.Error("");
            if (serviceList == null)
            {
                return;
            }

            // Only the first service with a matching instance is terminated. Its removal waits
            // until after the loop because a List cannot change while foreach enumerates it.
            List<ServiceBase> removedServices = new List<ServiceBase>();
            foreach (var item in serviceList)
            {
                if (item.Instance.Equals(instance))
                {
                    item.OnTerminate();
                    removedServices.Add(item);
                    break;
                }
            }

            foreach (var item in removedServices)
            {
                serviceList.Remove(item);
            }
        }

        /// <summary>
        /// Notifies every service with OnTerminate but leaves them all in the list.
        /// </summary>
        protected override void OnTerminatedEvent()
        {
            FSLogger.Error("");
            if (serviceList == null)
            {
                return;
            }

            foreach (var item in serviceList)
            {
                item.OnTerminate();
            }
        }

        /// <summary>
        /// The type should derive from ServiceBase, since each connection creates an instance of it
        /// and casts it to ServiceBase.
        /// </summary>
        public void Listen(Type type)
        {
            FSLogger.Debug("");
            try
            {
                if (!typeof(ServiceBase).IsAssignableFrom(type))
                {
                    FSLogger.Error("Not Vaild type");
                    throw new ArgumentException("Invalid type");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }

            try
            {
                this.serviceType = type;

                // Up to three waits for the system bus, each with a 10 * 1000 timeout argument.
                // Trace: if WaitDbusReady never returns 1, totalRetry goes 3, 2, 1; the exception
                // is logged only on the pass where it is 1, and the loop ends at 0 without calling
                // base.Listen. A result of 1 on any pass starts listening and exits the loop.
                int totalRetry = 3;
                while (totalRetry > 0)
                {
                    int result = Tizen.TV.System.SysEvent.SysEvent.WaitDbusReady(Tizen.TV.System.SysEvent.SysEvent.BusType.System, 10 * 1000);
                    FSLogger.Debug(string.Format("ret: {0}, retry: {1}", result, totalRetry));
                    if (result != 1)
                    {
                        if (totalRetry == 1)
                        {
                            Exception e = new Exception("Dbus is not ready!!");
                            FSLogger.Exception(e);
                        }
                    }
                    else
                    {
                        base.Listen();
                        break;
                    }
                    totalRetry--;
                }
            }
            catch (Exception e)
            {
                // Errors from the wait or from base.Listen are logged and not rethrown, so Listen
                // returns normally even if listening never started.
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
        }

        /// <summary>
        /// Returns the live list itself rather than a copy, so it reflects connects and disconnects
        /// and is null after Dispose(true).
        /// </summary>
        public IEnumerable<ServiceBase> GetServices()
        {
            return serviceList;
        }
    }
}

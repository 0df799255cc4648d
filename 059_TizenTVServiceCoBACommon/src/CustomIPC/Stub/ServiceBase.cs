/*
 * Base for IPC service objects: subclasses fill functionList in RegisterFunction, and GetFunction
 * finds the delegate for an incoming function ID. It also declares the hooks for connection,
 * termination and listener registration, and uses the Dispose pattern with a finalizer.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public abstract class ServiceBase
    {
        protected ServiceBase()
        {
        }

        ~ServiceBase()
        {
            FSLogger.Debug("");
            Dispose(false);
        }

        public string Sender { get; internal set; }
        public string Instance { get; internal set; }

        private bool disposed = false;
        protected Dictionary<string, FunctionDelegate> functionList
                    = new Dictionary<string, FunctionDelegate>();

        protected abstract void RegisterFunction();

        public abstract void OnConnected();

        public abstract void OnTerminate();

        public abstract void RegisterListener(IPCListener listener);

        public abstract void UnregisterListener(IPCListener listener);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Logs on every call, but the disposed flag makes any later call return without work. The
        /// finalizer passes false and leaves the dictionary alone.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Debug("dispoe: " + Instance);
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                functionList.Clear();
                // After an explicit Dispose the dictionary is null, so GetFunction must not be
                // called after that.
                functionList = null;
            }

            disposed = true;

        }

        internal void GetFunction(string functionID, out FunctionDelegate function)
        {
            // Unknown IDs leave function null rather than throwing.
            functionList.TryGetValue(functionID, out function);
        }

    }
}

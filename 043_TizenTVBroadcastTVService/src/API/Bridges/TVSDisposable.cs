/*
 * Base for bridge objects: each instance registers itself with the TVServiceAPI singleton when
 * constructed and unregisters on its first Dispose. It also exposes a per-object id that is
 * assigned lazily from a shared ObjectIDGenerator.
 */
using System;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Minimum class for TVSDiposable
    /// </summary>
    internal class TVSDisposable : IDisposable
    {
        private const long INVALID_TRACE_ID = 0;

        /// <summary>
        /// Stays at 0 until traceId is first read, because 0 means no id has been assigned yet.
        /// </summary>
        private long _traceId = INVALID_TRACE_ID;

        private static global::System.Runtime.Serialization.ObjectIDGenerator objectIdGenerator = new global::System.Runtime.Serialization.ObjectIDGenerator();

        private static readonly object locker = new object();

        public TVSDisposable()
        {
            _traceId = INVALID_TRACE_ID;
            TVServiceAPI.Instance().AddTVSDisposable(this);
            Logger.Info("Create TVSDisposable object");
        }

        internal long traceId
        {
            get
            {
                if (_traceId == INVALID_TRACE_ID)
                {
                    // The generator is static and shared by all instances, so the lock stops
                    // concurrent first reads from different objects from using it at the same
                    // time.
                    lock (locker) // sync. creation
                    {
                        bool firstTime;
                        _traceId = objectIdGenerator.GetId(this, out firstTime);
                    }
                }
                return _traceId;
            }
        }

        private bool disposedValue = false; // To detect redundant calls

        // Override to add subclass's dispose here.
        protected virtual void Dispose(bool disposing)
        {
            Logger.Debug($"Dispose(%{disposing})");

            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Runs only once, guarded by disposedValue. There is no finalizer, so an object
                // that is never disposed stays registered.
                TVServiceAPI.Instance().RemoveTVSDisposable(this);

                disposedValue = true;
            }
        }

        public virtual void Dispose()
        {
            Logger.Debug();

            Dispose(true);
        }
    }
}

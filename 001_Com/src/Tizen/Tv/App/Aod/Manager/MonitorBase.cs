/*
 * Abstract monitor contract: subclasses implement the OnEvent event, Run and Dispose.
 */
using System;

namespace Tizen.Tv.App.Aod.Manager
{
    abstract class MonitorBase : IDisposable
    {
        public abstract event EventHandler OnEvent;

        public abstract void Run();

        public abstract void Dispose();
    }
}

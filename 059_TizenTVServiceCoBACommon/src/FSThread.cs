/*
 * Names the calling thread at both the native and the managed level, so the name shows up in OS
 * thread listings and in .NET debugging alike.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    using global::System.Runtime.InteropServices;
    using global::System.Threading;

    public class FSThread
    {
        /// <summary>
        /// Bound by absolute path to the system pthread library, so this only loads on Linux
        /// targets that ship that file.
        /// </summary>
        [DllImport("/usr/lib/libpthread.so.0", EntryPoint = "pthread_self")]
        private static extern global::System.IntPtr pthread_self();

        [DllImport("/usr/lib/libpthread.so.0", EntryPoint = "pthread_setname_np")]
        private static extern void pthread_setname_np(global::System.IntPtr threadHandle, string name);

        /// <summary>
        /// Must be called from the thread that is being named, since both calls act on the current
        /// thread.
        /// </summary>
        public static void SetName(string name)
        {
            global::System.IntPtr hThread = pthread_self();
            // Linux rejects names longer than 15 bytes, and the native return code is discarded
            // because the import is declared void.
            pthread_setname_np(hThread, name);

            Thread.CurrentThread.Name = name;
        }
    }
}

/*
 * Names the calling thread both for the OS, through pthread_setname_np on the current pthread, and
 * for .NET, through Thread.Name, so the same name shows in native and managed tools.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public class FSThread
    {
        [DllImport("/usr/lib/libpthread.so.0")]
        static extern IntPtr pthread_self();

        [DllImport("/usr/lib/libpthread.so.0")]
        static extern void pthread_setname_np(IntPtr threadHandle, string name);

        public static void SetName(string name)
        {
            IntPtr threadHandle = pthread_self();
            pthread_setname_np(threadHandle, name);
            Thread.CurrentThread.Name = name;
        }
    }
}

/*
 * Provides debug support: startup and shutdown hooks for diagnostic services, a native-library
 * lookup that maps a managed thread id to a native one, and a process-wide handler for unhandled
 * exceptions. GlobalExceptionHandler subscribes its Proxy to AppDomain.UnhandledException and logs
 * each exception with its inner chain. It then forwards the exception to every handler added
 * through Register.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.Applications;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSDebug
    {
        /// <summary>
        /// The thread-list call fills two parallel arrays, where index i pairs a native thread id
        /// with a managed thread id.
        /// </summary>
        [DllImport("libdotnet_plugin.so", EntryPoint = "lldb_sos_get_thread_list")]
        private static extern int lldb_sos_get_thread_list(int[] outNativeTids, int[] outManagedTids, int count);

        [DllImport("/usr/lib/libdotnet_plugin.so", EntryPoint = "lldb_sos_dump_manage_threads_by_tid")]
        private static extern void lldb_sos_dump_manage_threads_by_tid(string dumpFileName, int[] ids, int count);

        /// <summary>
        /// Calls to this method stay only in callers built with DEBUG defined; elsewhere they are
        /// removed together with their arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Initialize()
        {
            Singleton<TraceMemory>.GetInstance();
            GlobalExceptionHandler.Initialize();
        }

        /// <summary>
        /// Shuts down the watchdog, memory tracing, logger and FSLazyThread worker, in that order.
        /// </summary>
        public static void Finish()
        {
            FSThreadWatchdog.GetInstance().Finish();
            Singleton<TraceMemory>.GetInstance().Finish();
            FSLogger.Finish();
            FSLazyThread.Finish();
        }

        public static string CallstackByManagedTid(int managedTid, bool full = false)
        {
            try
            {
                FSLogger.Error(string.Format("CallstackByManagedTid start managedTid: {0}, full: {1}", managedTid, full));
                // Leaves room for at most 100 threads; any thread beyond that is not searched.
                int[] nativeTids = new int[100];
                int[] managedTids = new int[100];
                lldb_sos_get_thread_list(nativeTids, managedTids, managedTids.Length);
                int index = 0;
                // The managed id is looked up by position, and the native id at the same index is
                // passed to Callstack.
                foreach (int nativeTid in nativeTids)
                {
                    if (managedTid == managedTids[index])
                    {
                        return Callstack(nativeTids[index], full);
                    }
                    index++;
                }
                FSLogger.Error(string.Format("CallstackByManagedTid end managedTid: {0}, full: {1}", managedTid, full));
            }
            catch (Exception)
            {
            }
            // Reached when no entry matches, or when the native call throws, since the catch above
            // discards the exception.
            return string.Format("Can't find managedTid {0}", managedTid);
        }

        public static string Callstack(int tid, bool full = false)
        {
            return "";
        }
    }

    public sealed class GlobalExceptionHandler
    {
        /// <summary>
        /// Receives the sender and the unwrapped exception; the exception is null when the thrown
        /// object is not an Exception.
        /// </summary>
        public delegate void ExceptionHandler(object sender, Exception ex);

        /// <summary>
        /// Created on the first Register call. Handlers run in registration order, and a handler
        /// added twice runs twice.
        /// </summary>
        static List<ExceptionHandler> eventList = null;
#pragma warning disable 414
        /// <summary>
        /// Set once the UnhandledException subscription succeeds; Register uses it to decide
        /// whether Initialize still has to run.
        /// </summary>
        static object appdomain = null;
#pragma warning restore

        /// <summary> default handler should be call after loaded latest library, because of class code will be reload. Calling sequence
        /// 1. Initialize entry point, default handler does not register yet
        /// 2. Register default handler
        /// 3. Use Register method
        /// </summary>
        public static void Initialize()
        {
            using (new CheckTime("Initialize"))
            {
                try
                {
                    AppDomain.CurrentDomain.UnhandledException += Proxy;
                    appdomain = AppDomain.CurrentDomain;
                }
                catch (Exception e)
                {
                    // Logs the whole inner-exception chain, outermost first.
                    for (Exception tempException = e; tempException != null; tempException = tempException.InnerException)
                    {
                        Log.Debug("DALDATRA", tempException.ToString());
                    }
                }
            }
            // Runs even when the subscription above has failed.
            TizenSynchronizationContext.Initialize();
        }

        public static void Register(ExceptionHandler handler)
        {
            if (appdomain == null)
            {
                Initialize();
            }
            if (eventList == null)
            {
                eventList = new List<ExceptionHandler>();
            }

            eventList.Add(handler);

            Log.Debug("DALDATRA", "Register Exception Handler!");
        }

        static void PrintException(Exception ex)
        {
            for (; ex != null; ex = ex.InnerException)
            {
                Log.Error("DALDATRA", ex.ToString());
            }
        }

        /// <summary>
        /// Logs the event and then calls each registered handler; a handler that throws is logged
        /// and does not stop the others.
        /// </summary>
        static void Proxy(object sender, UnhandledExceptionEventArgs args)
        {
            Console.WriteLine("DALDATRA: UnhandledExceptionHandler Called");
            FSLogger.Debug("DALDATRA: UnhandledExceptionHandler Called");
            Log.Error("DALDATRA", "UnhandledExceptionHandler Called");
            Exception ex = null;
            try
            {
                // If neither type name resolves, the exception thrown below is caught and logged,
                // and ex stays null for the handlers.
                Type exceptionArgs = Type.GetType("System.UnhandledExceptionEventArgs");
                if (exceptionArgs == null)
                {
                    exceptionArgs = Type.GetType("UnhandledExceptionEventArgs");
                }
                if (exceptionArgs == null)
                {
                    Log.Error("DALDATRA", "ExceptionArgs is null");
                    throw new Exception("Error!!!");
                }
                ex = args.ExceptionObject as Exception;
                Log.Error(FSLogger.TAG, "Exception = " + ex?.ToString());
                FSLogger.Exception(ex);
                PrintException(ex);
            }
            catch (Exception e)
            {
                PrintException(e);
            }

            if (eventList != null)
            {
                foreach (ExceptionHandler method in eventList)
                {
                    if (method != null)
                    {
                        try
                        {
                            method(sender, ex);
                        }
                        catch (Exception e)
                        {
                            PrintException(e);
                        }
                    }
                }
            }
        }
    }
}

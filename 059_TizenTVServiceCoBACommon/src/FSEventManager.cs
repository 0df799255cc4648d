using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSEventManager
    {
        public class Object {
            public object userdata;
            public object[] param;
            public Object(object ud = null, params object[] param)
            {
                userdata = ud;
                this.param = param;
            }
            ~Object() {
            }
        }

        public delegate void FunctionCallback<in T>(T obj);

        /* Member variables */
        static Queue<Action> delayedQueue = new Queue<Action>();
        static SynchronizationContext uiSynchronizationContext = null;

        /// <summary>
        /// Priority of the event queue implementation.
        /// </summary>
        public enum Priority
        {
            High = 0,
            Low,

            // The names callers use for the same two queues: the direct post and the delayed queue.
            HIGH = High,
            Immediately = High,
            FS_MQUEUE_URGENT = High,
            UI = High,
            Priority_1 = High,
            LOW = Low,
            NORMAL = Low,
            Normal = Low,
            NOR = Low,
            MEDIUM = Low,
            MIDDLE = Low,
            Mid = Low,
        }

        /// <summary>
        /// Drains queued actions for roughly 10000 time units per pass, then yields the context and
        /// reposts itself if work remains, so a long queue does not block the context in one go.
        /// </summary>
        private static void CheckDelayedEvents()
        {
            FSLogger.Debug("CheckDelayedEvent");

            long stime = FSLogger.CurrentTime();
            int ientry = 0;
            do
            {
                Action action = null;
                bool valid = false;
                // Only the dequeue is done under the lock; the action runs outside it, so
                // callbacks can call Send without blocking on the queue.
                lock (delayedQueue)
                {
                    if (delayedQueue.Count > 0)
                    {
                        valid = true;
                        ientry++;
                        action = delayedQueue.Dequeue();
                    }
                }

                if (valid)
                {
                    action.Invoke();
                }
            } while ((FSLogger.CurrentTime() - stime) < 10000);

            FSLogger.Debug(string.Format("{0} events processed / {1} in queue / TIME: {2}", ientry, delayedQueue.Count, FSLogger.CurrentTime() - stime));

            lock (delayedQueue)
            {
                if (delayedQueue.Count > 0)
                {
                    SendCallback(o => CheckDelayedEvents(), null);
                }
            }
        }

        private static void SendDelayedEvent(Action action)
        {
            lock (delayedQueue)
            {
                delayedQueue.Enqueue(action);

                // Only the enqueue that takes the queue from empty to one entry posts a drain;
                // later entries are picked up by the drain already pending or running.
                if (delayedQueue.Count == 1)
                {
                    FSLogger.Debug("SendCallback : uiSynchronizationContext.Post");
                    SendCallback(o => CheckDelayedEvents(), null);
                }
            }
        }

        /// <summary>
        /// Initialize the synchronization context that events are posted to.
        /// </summary>
        public static void Initialize()
        {
            // Creates a Tizen context only when the calling thread has none; Initialize must run
            // on the thread that callbacks should reach, and before the first Send, since
            // SendCallback uses the stored context.
            if (SynchronizationContext.Current == null) {
                TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;
        }

        private static void SendCallback(Action<object> func, object obj)
        {
            uiSynchronizationContext.Post(state => func(state), obj);
        }

        /// <summary>
        /// Send an event through class FSEventManager.
        /// </summary>
        /// <param name="callback">the callback function that which type matches the corresponding parameter object.</param>
        /// <param name="obj">Any parameters defined by the callback function, which will be posted in the next compliance opportunity</param>
        /// <param name="priority">Default is Priority.Low, which posts the event to a low priority queue with some delay. To get faster response, set the it to Priority.High, which posts the event directly.</param>
        public static void Send<T>(FunctionCallback<T> callback, T obj = default, Priority priority = Priority.Low, [global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [global::System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            Send(callback, obj, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Send an event whose callback takes an FSEventManager.Object (or nothing at all, obj stays null).
        /// </summary>
        public static void Send(FunctionCallback<Object> callback, Object obj = null, Priority priority = Priority.Low, [global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [global::System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            Send<Object>(callback, obj, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Send an event through class FSEventManager.
        /// </summary>
        /// <param name="callback">the callback function that which type matches the corresponding parameter object.</param>
        /// <param name="obj">Any parameters defined by the callback function, which will be posted in the next compliance opportunity</param>
        /// <param name="checkdeadlock">If this value is false, there is no check about deadlock with FSCheckTime.</param>
        /// <param name="priority">Default is Priority.Low, which posts the event to a low priority queue with some delay. To get faster response, set the it to Priority.High, which posts the event directly.</param>
        public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkdeadlock, Priority priority = Priority.Low, [global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [global::System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
        {
            // High posts straight to the context, ahead of anything still waiting in the delayed
            // queue; Low joins that queue and runs in FIFO order.
            if (priority == Priority.High)
            {
                SendCallback(o =>
                {
                    // An exception from the callback is logged and swallowed, so one failing event
                    // cannot stop the posted loop or the queue drain.
                    try
                    {
                        using (new CheckTime(string.Format("EVT::{0}({1})/{2}", memberName, sourceLineNumber, sourceFilePath), checkdeadlock, memberName, sourceFilePath, sourceLineNumber))
                        {
                            callback(obj);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
                , null);
            }
            else
            {
                SendDelayedEvent(() =>
                {
                    try
                    {
                        using (new CheckTime(string.Format("EVT::{0}({1})/{2}", memberName, sourceLineNumber, sourceFilePath), checkdeadlock, memberName, sourceFilePath, sourceLineNumber))
                        {
                            callback(obj);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                });
            }
        }
    }

    /// <summary>
    /// The end event flag class
    /// </summary>
    public class FSEntryMain
    {
        // MEMBER VARIABLE
        private int count = 0;
        private int maincount = 0;

        /// <summary>
        /// Start event processing; IsFinish() turns true once the posted event has run.
        /// </summary>
        public void Start()
        {
            count++;

            // The callback copies the count as it is when the callback runs, so after several
            // Start calls IsFinish only turns true once an event has run after the latest
            // increment.
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                maincount = count;
            }, null);
        }

        /// <summary>
        /// Whether the event posted by the last Start() has been processed
        /// </summary>
        public bool IsFinish()
        {
            return (count == maincount);
        }
    }
}

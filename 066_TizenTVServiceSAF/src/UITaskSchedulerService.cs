/*
 * Captures a UI thread and a TaskScheduler bound to its synchronization context, so callers can
 * queue work onto that thread and check which thread they are on. Both are set once, by the static
 * constructor, on whichever thread first touches the type. That thread is the one treated as the
 * UI thread.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.SAF
{
    public interface IUITaskSchedulerService
    {
        TaskScheduler GetUITaskScheduler();
        Thread GetUIThread();
        bool IsOnUIThread();
    }

    public class UITaskSchedulerService : IUITaskSchedulerService
    {
        private static readonly UITaskSchedulerService InstanceField = new UITaskSchedulerService();
        private static readonly TaskScheduler TaskSchedulerUI;
        private static readonly Thread GuiThread;

        public UITaskSchedulerService()
        {
        }

        static UITaskSchedulerService()
        {
            // FromCurrentSynchronizationContext throws when no context is set, so Tizen's context
            // is installed first.
            if (SynchronizationContext.Current == null)
            {
                Tizen.Applications.TizenSynchronizationContext.Initialize();
            }
            GuiThread = Thread.CurrentThread;
            try
            {
                // If this throws, TaskSchedulerUI stays null and GetUITaskScheduler returns null.
                TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (global::System.Exception e)
            {
                SAFLogger.Log("TaskScheduler.fromCurrentSynchronizationcontext = " + e.Message);
            }
        }

        public static UITaskSchedulerService Instance
        {
            get => InstanceField;
        }

        public TaskScheduler GetUITaskScheduler()
        {
            return TaskSchedulerUI;
        }

        public Thread GetUIThread()
        {
            return GuiThread;
        }

        public bool IsOnUIThread()
        {
            // Compares against the thread captured by the static constructor.
            return GuiThread == Thread.CurrentThread;
        }
    }
}

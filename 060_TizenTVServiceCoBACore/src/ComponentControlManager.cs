using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Keeps which app hid each component, so the component can be shown again when that app
    /// terminates.
    /// </summary>
    internal sealed class ComponentControlManager : Singleton<ComponentControlManager>
    {
        /// <summary>
        /// Maps a component id to the id of the app that hid it. Each component has at most one
        /// entry, so a second hide request never replaces the first caller.
        /// </summary>
        private Dictionary<string, string> disabledList = new Dictionary<string, string>();

        private ComponentControlManager()
        {
            // The handler is attached once, when the single instance is created. The finalizer
            // detaches it.
            ApplicationManager.ApplicationTerminated += TerminateHandler;
        }

        ~ComponentControlManager()
        {
            ApplicationManager.ApplicationTerminated -= TerminateHandler;
            disabledList.Clear();
            disabledList = null;
        }

        /// <summary>
        /// Hide the component which has compId.
        /// </summary>
        /// <param name="compId">The CompId which will be hidden.</param>
        /// <param name="callerId">The AppId called the API which hides the component.
        ///                        It's used to restore when caller app terminated.</param>
        public void MakeComponentDisable(string compId, string callerId)
        {
            // A repeated hide is only logged. The first caller stays the owner, so only that app's
            // termination restores the component.
            if (disabledList.ContainsKey(compId))
            {
                FSLogger.Info(compId + ", Already disabled");
            }
            else
            {
                disabledList.Add(compId, callerId);
                SetVisiblity(compId, false);
            }
        }

        /// <summary>
        /// Show the component which has compId.
        /// </summary>
        /// <param name="compId">The CompId which will be showed.</param>
        /// <param name="callerId">The AppId called the API which shows the component.
        ///                        It's used to restore when caller app terminated.</param>
        public void MakeComponentEnable(string compId, string callerId)
        {
            // Any caller may show a component again, not only the app that hid it. The stored
            // caller is dropped along with the entry.
            if (!disabledList.ContainsKey(compId))
            {
                FSLogger.Info(compId + ", Already enabled");
            }
            else
            {
                disabledList.Remove(compId);
                SetVisiblity(compId, true);
            }
        }

        /// <summary>
        /// Applies the flag to every component that AppListManager returns for this id. If it
        /// returns none, nothing changes apart from the count in the log.
        /// </summary>
        private void SetVisiblity(string compId, bool enable)
        {
            var res = new List<Component>();
            AppListManager.GetInstance().GetComponents(compId, ref res);
            FSLogger.Debug(string.Format("{0} items found", res.Count));
            foreach (var item in res)
            {
                item.Visible = enable;
                item.UpdateAll();
            }
        }

        /// <summary>
        /// Shows again every component that the terminated app hid. Components hidden by other apps
        /// stay hidden.
        /// </summary>
        private void TerminateHandler(object sender, ApplicationTerminatedEventArgs arg)
        {
            string appId = arg.ApplicationRunningContext.ApplicationId;
            FSLogger.Debug("Terminated app : " + appId);
            // Keys are gathered first and removed afterwards, because removing entries from a
            // Dictionary while enumerating it throws InvalidOperationException.
            List<string> removeList = new List<string>();

            foreach (var item in disabledList)
            {
                if (item.Value == appId)
                    removeList.Add(item.Key);
            }

            foreach (var item in removeList)
            {
                FSLogger.Debug("Enable: " + item);
                disabledList.Remove(item);
                SetVisiblity(item, true);
            }
        }
    }
}

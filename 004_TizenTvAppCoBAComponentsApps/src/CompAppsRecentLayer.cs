/*
 * Shows the recently used apps as a row. CompAppsRecentLayerList asks AppsRecentManager for the
 * recent ids, and those become the layer's children. The layer listens to the manager's
 * RecentDataUpdate and AppsLayerUpdate events, and it also receives add and remove calls through
 * IChangeApp. Each of these posts a high-priority event that reloads the children. The handlers
 * are registered in the constructor and removed in OnExit, so the two must stay paired.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// The row of the recently used apps (AppsRecentManager), reloaded when the recent list, the use
    /// mode or the apps pinned to the home row change.
    /// </summary>
    public class CompAppsRecentLayer : Component, IChangeApp
    {
        public static readonly string CLASS_ID = "s/apps.recent_layer";

        private AppListManager alm = null;

        public CompAppsRecentLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("Constructor");
            alm = new AppListManager(this);
            Elements = new Element[] { new CompAppsRecentLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompAppsRecentLayerList());
            Singleton<AppsRecentManager>.GetInstance().RegisterEventHandler(AppsType.RecentDataUpdate, OnDataChanged);
            Singleton<AppsRecentManager>.GetInstance().RegisterEventHandler(AppsType.AppsLayerUpdate, OnDataChanged);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsRecentLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
            // The same OnDataChanged handler and event types as in the constructor must be passed,
            // so the manager can match and remove each registration.
            Singleton<AppsRecentManager>.GetInstance().UnRegisterEventHandler(AppsType.RecentDataUpdate, OnDataChanged);
            Singleton<AppsRecentManager>.GetInstance().UnRegisterEventHandler(AppsType.AppsLayerUpdate, OnDataChanged);
        }

        public void OnAddApp(string id)
        {
            OnDataChanged();
        }

        public void OnMoveApp(string id)
        {
        }

        public void OnRemoveApp(string id)
        {
            OnDataChanged();
        }

        private void OnDataChanged()
        {
            // The reload is posted rather than run here, so each change event queues its own
            // ReloadChild at high priority; the lambda ignores its argument.
            FSEventManager.Send<FSEventManager.Object>(o => ReloadChild(), null, FSEventManager.Priority.High);
        }
    }

    internal class CompAppsRecentLayerElement : Element
    {
        public CompAppsRecentLayerElement(Entity parent) : base(parent, null)
        {
            // The layer's own element is never a focus target.
            Focusable = false;
        }

        public override void Update()
        {
            UIJson = ResourceApps.Data(ResourceApps.UIType.RECENT_LAYER);
        }
    }

    public class CompAppsRecentLayerList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = Singleton<AppsRecentManager>.GetInstance().GetAppsRecentID();
            // False when the manager returns null, which tells the cache there are no items; an
            // empty array still counts as success.
            return items != null;
        }
    }
}

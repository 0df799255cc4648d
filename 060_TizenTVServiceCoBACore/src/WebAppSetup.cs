using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Keeps one SetupPreviewHandler per web-app tile instance (a store id or an app id) and answers
    /// the setup-preview questions of CompWebApp and CompSetupPreview through it.
    /// </summary>
    internal sealed class WebAppSetup : Singleton<WebAppSetup>
    {
        public enum WebAppType
        {
            StoreId,
            AppId,
        }

        private readonly Dictionary<string, SetupPreviewHandler> handlers = new Dictionary<string, SetupPreviewHandler>();
        private readonly object handlersLock = new object();

        private WebAppSetup()
        {
        }

        /// <summary>
        /// Loads the setup preview of the instance, looked up by the given kind of id, and tells
        /// whether it has to be shown.
        /// </summary>
        public bool WebAppSetupByInstanceID(string instanceId, WebAppType type)
        {
            SetupPreviewHandler handler = new SetupPreviewHandler(instanceId, type);
            lock (handlersLock)
            {
                handlers[instanceId] = handler;
            }
            return handler.HasSetupPreview && handler.NeedToShowSetupPreview();
        }

        public bool NeedToShowSetupPreviewByInstanceId(string instanceId)
        {
            SetupPreviewHandler handler = Handler(instanceId);
            return handler.HasSetupPreview && handler.NeedToShowSetupPreview();
        }

        public Dictionary<string, string> WebAppSetupPreviewData(string instanceId)
        {
            Dictionary<string, string> uiData;
            Handler(instanceId).UIData(out uiData);
            return uiData;
        }

        public void WebAppSetupActionData(string instanceId, out string actionType, out string application, out Dictionary<string, string> payload)
        {
            Handler(instanceId).ActionData(out actionType, out application, out payload);
        }

        /// <summary>
        /// The handler loaded for the instance; an instance not seen yet is looked up by store id.
        /// </summary>
        private SetupPreviewHandler Handler(string instanceId)
        {
            lock (handlersLock)
            {
                if (!handlers.TryGetValue(instanceId, out SetupPreviewHandler handler))
                {
                    handler = new SetupPreviewHandler(instanceId, WebAppType.StoreId);
                    handlers[instanceId] = handler;
                }
                return handler;
            }
        }
    }
}

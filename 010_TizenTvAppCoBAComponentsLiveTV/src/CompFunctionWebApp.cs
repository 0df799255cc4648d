/*
 * Presents a LiveTV function backed by an installable web app and tracks whether that app is
 * installed. SetID picks the store ID for the parsed function and sets enabled from a lookup, and
 * config-change callbacks for the installed and uninstalled keywords keep enabled current.
 * FunctionElement reads enabled to show the item's state. Selection re-checks installation, then
 * either launches the app or shows an install toast.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{    
    public class CompFunctionWebApp : CompFunctionBase, IConfigStrListener
    {
        public const string CLASS_ID = "s/livetv.func.web_app";
        public string storeID = "";
        public bool enabled = false;

        public CompFunctionWebApp(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // Registration here is paired with unregistration in OnExit, so the callbacks stop
            // once the component exits.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_INSTALLED_KEYWORD, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_UNINSTALLED_KEYWORD, this);
        }

        ~CompFunctionWebApp()
        {
            FSLogger.Debug("CompFunctionWebApp Destructor " + this.ID);
        }

        public override void OnExit()
        {
            base.OnExit();
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_INSTALLED_KEYWORD, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_UNINSTALLED_KEYWORD, this);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);

            // Only TVPlusStore is supported. Any other parsed function throws, so the component
            // cannot be set up for it.
            switch (this.Param.Function)
            {
                case ParamFunction.TVPlusStore:
                    storeID = "3201608010239";
                    break;
                default:
                    throw new global::System.Exception("Not Supported Function.");
            }

            // enabled is true only when an installed application with this store ID is found.
            enabled = (Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeID) == null) ? false : true;
            FSLogger.Error(string.Format("storeID {0}, enabled {1}, storeId:{2}", storeID, enabled, storeID));
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // A false result from the exception-case check ends selection with no launch and no
            // KPI event.
            if (false == ExceptionCase.CheckSelectedAction(CLASS_ID, this.Param))
            {
                return;
            }

            // Installation is checked again here rather than read from enabled. When the app is
            // missing, a toast asks the user to install it, and nothing is launched or reported.
            if (Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeID) == null)
            {
                FSLogger.Error("Webapp " + storeID + " is NOT Installed.");
                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.TEXT_INFO_INSTALL_STORE_APP)));
                return;
            }

            FSLogger.Info(string.Format("Launching function >>>>> {0}", this.Param.Function));
            AppLauncher.LaunchDownloadApps(storeID);

            KPIManager.SendSelect(this);
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Both keys compare the changed value against storeID, so events for other apps leave
            // enabled untouched.
            switch(key)
            {
                case FSConfigAdapter.StrKey.TVPLUS_INSTALLED_KEYWORD:
                    if(storeID == changedValue)
                    {
                        FSLogger.Error(storeID + " app is installed");
                        enabled = true;
                    }
                    break;
                case FSConfigAdapter.StrKey.TVPLUS_UNINSTALLED_KEYWORD:
                    if(storeID == changedValue)
                    {
                        FSLogger.Error(storeID + " app is uninstalled");
                        enabled = false;
                    }
                    break;
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFunctionWebApp(parent, instanceId);
        }
    }
}

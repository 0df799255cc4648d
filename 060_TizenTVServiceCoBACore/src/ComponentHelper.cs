/*
 * Loads a pluggable component for an installed app identified by its store id and lets callers ask
 * it, via reflection, whether it wants focus. The constructor first runs CheckComponentMetadata,
 * which reads the app's metadata for a DLL file name and resolves the package root path. It then
 * runs LoadComponent, which needs those values to build the assembly path, create an object of
 * type "Component", and index its public methods by name. WantToFocus invokes the indexed method
 * on that object, and any failure along the way makes it return false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentHelper
    {
        private static readonly string DLL_NAME_PREFIX = "/shared/res/";

        private string storeId;

        public bool IsComponent { get; private set; } = false;
        private string metadataValue = null;
        private string setupPreviewPkgRootPath = null;

        private readonly string COMPONENT_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-component";
        private readonly string COMPONENT_TYPE = "Component";
        private string DLL_NAME = DLL_NAME_PREFIX + "FSComponent.dll";   // Default dll

        private readonly string METHOED_WANT_TO_FOCUS = "WantToFocus";

        private Dictionary<string, MethodInfo> methods = null;
        private object realObject = null;

        public ComponentHelper(string id)
        {
            using (new CheckTime("ComponentHelper:" + id))
            {
                this.storeId = id;
                // Must run before LoadComponent, which refuses to load unless this call has set
                // metadataValue and setupPreviewPkgRootPath.
                CheckComponentMetadata(storeId);
                // Overwrites the IsComponent value set during the metadata check, so it ends up
                // true only if the assembly actually loaded.
                IsComponent = LoadComponent();
            }
        }

        ~ComponentHelper()
        {
            methods = null;
            realObject = null;
        }

        private void CheckComponentMetadata(string storeId)
        {
            try
            {
                ApplicationInfo widgetInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeId);
                metadataValue = widgetInfo?.Metadata[COMPONENT_METADATA_KEY];

                FSLogger.Debug("metadataValue : " + metadataValue);
                if (!string.IsNullOrEmpty(metadataValue))
                {
                    // For a metadata value "X.dll", DLL_NAME becomes "/shared/res/X.dll", which is
                    // later appended directly to the package root path.
                    DLL_NAME = DLL_NAME_PREFIX + metadataValue;
                    IsComponent = true;
                    FSLogger.Debug("[" + storeId + "] includes [" + metadataValue + "]");
                    setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(widgetInfo.PackageId);
                    FSLogger.Debug("ROOT path: " + setupPreviewPkgRootPath);
                }
            }
            catch (Exception e)
            {
                // Any exception here is only logged; if it happens before the root path is set,
                // LoadComponent later returns false.
                FSLogger.Debug("no data this service " + storeId + ": " + e.Message);
            }
        }

        private bool LoadComponent()
        {
            if (IsComponent == false || string.IsNullOrEmpty(metadataValue) || string.IsNullOrEmpty(setupPreviewPkgRootPath))
            {
                FSLogger.Debug(storeId + " Invalid SetupPreview data");
                return false;
            }

            try
            {
                string dllPath = setupPreviewPkgRootPath + DLL_NAME;
                methods = new Dictionary<string, MethodInfo>();
                realObject = AssemblyLoader.CreateByName(dllPath, COMPONENT_TYPE);
                // GetMethods returns public methods only, including inherited ones.
                MethodInfo[] methodInfos = realObject.GetType().GetMethods();
                foreach (MethodInfo method in methodInfos)
                {
                    FSLogger.Debug("NAME:" + method.Name);
                    // Only the first method with a given name is kept; later ones with the same
                    // name, such as overloads, are skipped.
                    if (!methods.ContainsKey(method.Name))
                    {
                        methods.Add(method.Name, method);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception  " + storeId + ": " + e);
                methods = null;
                realObject = null;
            }
            return false;
        }

        public bool WantToFocus(ref int priority)
        {
            bool bResult = false;
            try
            {
                if (methods == null)
                {
                    // Thrown on purpose so the shared catch below logs the problem and false is
                    // returned.
                    throw new NullReferenceException("  " + storeId + " no method info");
                }

                FSLogger.Debug(METHOED_WANT_TO_FOCUS ?? "");
                // The boxed array lets the invoked method write a new priority back into objs[0]
                // when it takes the value by reference.
                object[] objs = { priority };

                bResult = (bool)methods[METHOED_WANT_TO_FOCUS].Invoke(realObject, objs);
                if (bResult)
                {
                    // The caller's priority changes only when the component answers true;
                    // otherwise the value passed in is kept.
                    priority = (int)objs[0];
                }
                FSLogger.Debug(string.Format("Result: {0} {1}, [{2}] ", storeId, priority, bResult));
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE  " + storeId + ":" + e.Message);
            }
            return bResult;
        }
    }
}

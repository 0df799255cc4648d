/*
 * Wraps an optional SetupPreview object that an installed app ships as an assembly, and calls its
 * methods by reflection. The constructor finds the app by store ID or app ID and reads a metadata
 * flag and the package root path into fields. LoadSetupPreview then uses those fields to create
 * the object and index its public methods by name, and HasSetupPreview ends up true only when that
 * load succeeds. The four public wrappers find their target by position in methodNames. Each
 * wrapper catches every exception, logs it and returns a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
namespace Tizen.TV.Service.CoBA.Core
{
    using Common;


    using Tizen.Applications;

    /// <summary>
    /// Handler to invoke methods on Setup Preview object.
    /// </summary>
    internal sealed class SetupPreviewHandler : ISetupPreview
    {
        /// <summary>
        /// Set true by either metadata check when the flag reads "true", then overwritten with
        /// LoadSetupPreview's result, so callers see true only when the assembly was loaded as
        /// well.
        /// </summary>
        public bool HasSetupPreview { get; private set; } = false;
        private string storeId = null;
        private string metadataValue = null;
        private string setupPreviewPkgRootPath = null;
        private readonly string SETUP_PREVIEW_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-setup-preview";
        private readonly string SETUP_PREVIEW_TYPE = "SetupPreview";
        /// <summary>
        /// The wrappers index this list by position, 0 through 3, so reordering or inserting names
        /// changes which method each wrapper calls.
        /// </summary>
        private readonly List<string> methodNames = new List<string>() { "NeedToShowSetupPreview",
                                                                    "UIData",
                                                                    "ActionData",
                                                                    "SetRefreshCallback"};
        /// <summary>
        /// Filled by LoadSetupPreview from the created object's public methods, keyed by name; it
        /// stays null until a load succeeds and is reset to null when a load fails, which is what
        /// every wrapper checks first.
        /// </summary>
        private Dictionary<string, MethodInfo> methods = null;
        private Object realObject = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Store ID</param>
        public SetupPreviewHandler(string id, WebAppSetup.WebAppType type)
        {
            using (CheckTime checkTime = new CheckTime("SetupPreviewHandler:" + id))
            {
                this.storeId = id;
                // The type picks which lookup finds the installed app; for any other value only an
                // exception is logged, metadataValue stays null and the load below returns false.
                if (type == WebAppSetup.WebAppType.StoreId)
                {
                    this.CheckSetupPreviewMetadata(this.storeId);
                }
                else if (type == WebAppSetup.WebAppType.AppId)
                {
                    this.CheckSetupPreviewMetadataByAppId(this.storeId);
                }
                else
                {
                    FSLogger.Exception(new Exception("Unknown type"));
                }
                // Must run after the metadata check because it reads metadataValue and
                // setupPreviewPkgRootPath set there; its result replaces any true the check wrote.
                this.HasSetupPreview = this.LoadSetupPreview();
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SetupPreviewHandler()
        {
            this.methods = null;
            this.realObject = null;
        }

        /// <summary>
        /// To Check metadata whether it has "SetupPreview" metadata or not.
        /// </summary>
        /// <param name="appid">Application ID</param>
        private void CheckSetupPreviewMetadataByAppId(string appid)
        {
            try
            {
                var appInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplication(appid);
                // With no installed app the null-conditional yields null and the flag stays false;
                // if the metadata lookup throws, the catch below only logs it.
                this.metadataValue = appInfo?.Metadata[this.SETUP_PREVIEW_METADATA_KEY]; // Get metadata value whether metadata has String "SetupPreview"
                if (this.metadataValue == "true")
                {
                    this.HasSetupPreview = true;
                    FSLogger.Debug("[" + appid + "] includes [" + this.metadataValue + "]");
                    this.setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(appInfo.PackageId);
                    FSLogger.Debug("ROOT path: " + this.setupPreviewPkgRootPath);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("no data this service " + appid + ": " + e.Message);
            }
        }

        /// <summary>
        /// To Check metadata whether it has "SetupPreview" metadata or not.
        /// </summary>
        /// <param name="storeId">Store ID</param>
        /// <returns>metadata value of storeId</returns>
        private bool CheckSetupPreviewMetadata(string storeId)
        {
            try
            {
                // Same steps as CheckSetupPreviewMetadataByAppId, except that the app is found by
                // store ID and true is returned when the flag matches.
                var appInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeId);
                this.metadataValue = appInfo?.Metadata[this.SETUP_PREVIEW_METADATA_KEY]; // Get metadata value whether metadata has String "SetupPreview"
                if (this.metadataValue == "true")
                {
                    this.HasSetupPreview = true;
                    FSLogger.Debug("[" + storeId + "] includes [" + this.metadataValue + "]");
                    this.setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(appInfo.PackageId);
                    FSLogger.Debug("ROOT path: " + this.setupPreviewPkgRootPath);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("no data this service " + storeId + ": " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// To Check Assembly whether it has SetupPreview.dll or not.
        /// </summary>
        /// <returns>Result of Load Method</returns>
        private bool LoadSetupPreview()
        {
            // All three values must have been set by a metadata check; for example, flag "true"
            // with an empty root path still returns false here.
            if (this.HasSetupPreview == false || string.IsNullOrEmpty(this.metadataValue) || string.IsNullOrEmpty(this.setupPreviewPkgRootPath))
            {
                FSLogger.Debug(string.Format("{0} Invalid SetupPreview data, {1}, {2}, {3}",
                                this.storeId, this.HasSetupPreview, this.metadataValue, this.setupPreviewPkgRootPath));
                return false;
            }

            try
            {
                // The assembly must sit at this fixed place under the package root, and the object
                // is created from the type named by SETUP_PREVIEW_TYPE.
                string assemblyPath = this.setupPreviewPkgRootPath + "/shared/res/SetupPreview.dll";
                this.methods = new Dictionary<string, MethodInfo>();
                this.realObject = AssemblyLoader.CreateByName(assemblyPath, this.SETUP_PREVIEW_TYPE);
                // GetMethods returns the runtime type's public methods, inherited ones included,
                // so names like ToString are stored too; the wrappers only look up the four in
                // methodNames.
                MethodInfo[] methodInfos = this.realObject.GetType().GetMethods();
                foreach (MethodInfo methodInfo in methodInfos)
                {
                    // Only the first method with a given name is kept; later ones with the same
                    // name, such as overloads, are skipped.
                    if (!this.methods.ContainsKey(methodInfo.Name))
                    {
                        this.methods.Add(methodInfo.Name, methodInfo);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception  {0}: {1}", this.storeId, e));
                this.methods = null;
                this.realObject = null;
            }
            return false;
        }

        /// <summary>
        /// MethodInfo that invoke NeedToShowSetupPreview method
        /// </summary>
        /// <returns>Result of Invoke method NeedToShowSetupPreview</returns>
        public bool NeedToShowSetupPreview()
        {
            bool retResult = false;
            try
            {
                // With nothing loaded the throw goes straight to the catch and the result stays
                // false; a loaded type lacking this method gives the same false when the
                // dictionary lookup throws.
                if (this.methods == null)
                {
                    throw new NullReferenceException("  " + this.storeId + " no method info");
                }
                FSLogger.Debug(this.methodNames[0] + "");
                // The invoked method takes no arguments and must return a bool; any other return
                // type fails the cast and also ends in false.
                retResult = (bool)this.methods[this.methodNames[0]].Invoke(this.realObject, null);
                FSLogger.Debug(string.Format("Result: {0}  [{1}]", this.storeId, retResult));
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE  " + this.storeId + ":" + e.Message);
            }
            return retResult;
        }

        /// <summary>
        /// MethodInfo that invoke UIData method
        /// </summary>
        /// <param name="uiData">Ref param to main component</param>
        public void UIData(out Dictionary<string, string> uiData)
        {
            try
            {
                if (this.methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                // The single slot receives the method's out argument, because reflection copies
                // out values back into the array after Invoke.
                object[] parameters = new object[1];
                this.methods[this.methodNames[1]].Invoke(this.realObject, parameters);
                uiData = (Dictionary<string, string>)parameters[0];
                // If the slot came back null, this loop throws and the catch hands back an empty
                // dictionary, so callers never get null from this method.
                foreach (KeyValuePair<string, string> value in uiData)
                {
                    FSLogger.Debug("  [" + value.Key + " : " + value.Value + "]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("" + e.Message);
                uiData = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// MethodInfo that invoke action data
        /// </summary>
        /// <param name="actionType">The method invoke getter of actionType</param>
        /// <param name="application">The method invoke getter of application</param>
        /// <param name="payload">The method invoke getter of payload</param>
        public void ActionData(out string actionType, out string application, out Dictionary<string, string> payload)
        {
            try
            {
                if (this.methods == null)
                {
                    throw new NullReferenceException("no method info");
                }

                // Three slots collect the method's out arguments in order: action type,
                // application, payload.
                object[] parameters = new object[3];
                this.methods[this.methodNames[2]].Invoke(this.realObject, parameters);
                actionType = (string)parameters[0];
                application = (string)parameters[1];
                payload = (Dictionary<string, string>)parameters[2];
                FSLogger.Debug("  ActionType: [" + actionType + "]");
                FSLogger.Debug("  Application to Launch: [" + application + "]");
                // A null payload throws here, and the catch then nulls all three outputs even
                // though actionType and application were already read.
                foreach (KeyValuePair<string, string> value in payload)
                {
                    FSLogger.Debug("  [" + value.Key + " : " + value.Value + "]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
                // On any failure all three outputs are null, so callers must handle a null
                // actionType and payload.
                actionType = null;
                application = null;
                payload = null;
            }
        }

        /// <summary>
        /// MethodInfo that invoke Refresh callback
        /// </summary>
        /// <param name="callback">SetRefreshCallback</param>
        public void SetRefreshCallback(Action callback)
        {
            try
            {
                if (this.methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                FSLogger.Debug("");
                object[] param = new object[1];

                param[0] = callback;
                this.methods[this.methodNames[3]].Invoke(this.realObject, param);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message + "");
            }
        }
    }
}

/*
 * Loads widget assemblies from installed apps in the background and keeps the created objects in
 * listObj. The private constructor starts a worker thread running LoadWidgets, so construction
 * returns before any widget is loaded. LoadWidgets queries installed apps whose widget metadata is
 * "true". For each one, it builds the assembly path from the package root and widget-name
 * metadata, creates an object of the type with that same name and calls its public Load methods.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
namespace Tizen.TV.Service.CoBA.Core
{
    using Common;
    using Tizen.Applications;

    /// <summary>
    /// WidgetLoader
    /// </summary>
    public class WidgetLoader : Singleton<WidgetLoader>
    {
        private static readonly string FS_WIDGET_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-widget";
        private static readonly string FS_WIDGET_NAME_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-widget-name";

        private List<object> listObj = new List<object>();
        private WidgetLoader()
        {
            using (CheckTime checkTime = new Common.CheckTime("WidgetLoader Start"))
            {
                // The lambda's parameter is the thread-start argument, which Start passes as null;
                // only the thread start falls inside the CheckTime scope, not the loading itself.
                Thread initWidgetLoaderThread = new Thread((unused) => LoadWidgets());
                initWidgetLoaderThread.Start();
            }
        }

        /// <summary>
        /// Creates the widget instance
        /// </summary>
        private void LoadWidgets()
        {
            FSThread.SetName("FSWgtLoad");

            using (CheckTime checkTime = new CheckTime("Loading Widgets"))
            {
                try
                {
                    ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                    filter.Filter.Add(FS_WIDGET_METADATA_KEY, "true");

                    // .Result blocks this worker thread until the async query finishes; a failed
                    // query surfaces as an AggregateException caught by the outer handler, which
                    // ends loading with nothing added.
                    IEnumerable<ApplicationInfo> receElement = global::System.Threading.Tasks.Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;

                    foreach (ApplicationInfo applicationInfo in receElement)
                    {
                        // Per-app try, so a failure in one package is logged and the loop moves on
                        // to the next app.
                        try
                        {
                            String widgetName;
                            if (applicationInfo.Metadata.TryGetValue(FS_WIDGET_NAME_METADATA_KEY, out widgetName))
                            {
                                bool isVpkPrivacyPermitted_FSWidget = false;
                                string packageRootPath = PackageManagerAgent.GetInstance().Path(applicationInfo.PackageId, ref isVpkPrivacyPermitted_FSWidget);
                                // A package needs both a root path and the privacy permission
                                // reported through the ref flag; otherwise the throw skips only
                                // this app.
                                if (string.IsNullOrEmpty(packageRootPath) || !isVpkPrivacyPermitted_FSWidget)
                                {
                                    throw new Exception("[" + applicationInfo.PackageId + "] package is null or package.Privileges is null!!!");
                                }

                                // The widget-name metadata names both the DLL and the type; for
                                // example, the name Clock gives <root>/shared/res/Clock.dll and
                                // type Clock.
                                string assemblyPath = packageRootPath + "/shared/res/" + widgetName + ".dll";
                                object loadObject = AssemblyLoader.CreateByName(assemblyPath, widgetName);

                                MethodInfo[] methodInfos = loadObject.GetType().GetMethods();
                                foreach (MethodInfo methodInfo in methodInfos)
                                {
                                    // Every public method named Load is invoked with no arguments,
                                    // and the object is added once for each such call that returns
                                    // without throwing.
                                    if (methodInfo.Name == "Load")
                                    {
                                        methodInfo.Invoke(loadObject, null);
                                        listObj.Add(loadObject);
                                    }
                                }
                            }
                            else
                            {
                                FSLogger.Error("[" + applicationInfo.PackageId + "] No METADATA KEY: " + FS_WIDGET_NAME_METADATA_KEY);
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(string.Format("Exception: {0}", e));
                        }
                    }
                }
                catch (Exception applicationManagerException)
                {
                    FSLogger.Error(string.Format("Exception: {0}", applicationManagerException));
                }
            }
        }
    }
}

/*
 * Launches LiveTV functions by starting the matching TV app, invoking MyTVPlus, or sending a
 * virtual key, and switches input source first when the target differs from the current one.
 * LaunchFunction picks the path for each function. ChangeSourceAndLaunchFunctionApp changes source
 * and hands LaunchHelper a callback, LaunchFunctionApp or SendDataServiceListKey, to run
 * afterwards. flagSourceChanging is set during a source change and cleared when it finishes, so
 * any launch that arrives meanwhile returns at once. A successful launch from the TVPlus source
 * records, for some functions, which app was last shown.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using System.Threading.Tasks;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{    
    public class CompFunctionTvApp : CompFunctionBase
    {
        public const string CLASS_ID = "s/livetv.func.tv_app";
        /// <summary>
        /// Created only when the parsed function is DataServiceList and released in OnExit. While
        /// it is null, SendDataServiceListKey sends nothing.
        /// </summary>
        private VirtualKey virtualKey = null;
        /// <summary>
        /// True from the start of a source change until its continuation runs. It is read at the
        /// top of LaunchFunction.
        /// </summary>
        private bool flagSourceChanging = false;

        public CompFunctionTvApp(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // Param is read here, so it must already be filled in by the base constructor.
            if(Param.Function == ParamFunction.DataServiceList && virtualKey is null)
            {
                virtualKey= new VirtualKey("AUTO_MODE_DEVICE");
            }
        }

        ~CompFunctionTvApp()
        {
            FSLogger.Debug("CompFunctionTvApp Destructor " + this.ID);
        }

        public override void OnExit()
        {
            base.OnExit();

            // Free a resource.
            if(!(this.virtualKey is null))
            {
                this.virtualKey.Dispose();
                // Nulling the field keeps a second OnExit from disposing it again and turns later
                // key sends into a no-op.
                this.virtualKey = null;
            }
        }

        protected async override void LaunchFunction(ParamSource source, int hdmiPort, int mbrIndex, ParamFunction function)
        {
            FSLogger.Info(string.Format("Launching function >>>>> {0}.{1}.{2}", source, hdmiPort, function));

            // Only the source-change path sets this flag, so a same-source launch never blocks a
            // later one.
            if (flagSourceChanging)
            {
                FSLogger.Error("Previous action is not finished.");
                return;
            }

            // ret stays true on every path except a source change whose follow-up reports failure
            // or faults. Early returns skip the TVPlus caller update entirely.
            bool ret = true;
            switch (function)
            {
                case ParamFunction.MyTVPlus:
                    FSLogger.Info("Launch My TV Plus.");
                    SLiveUtil.InvokeMyTVPlus();
                    break;
                case ParamFunction.ChannelList:
                    string appPkgName = GetAppPkgNameForFunction(source, function);
                    if (appPkgName is null)
                    {
                        FSLogger.Error(string.Format("FAILED to launch function >>>>>> {0}.{1}", source, function));
                        return;
                    }
                    // When the target source differs, ExceptionCase.LaunchViaEPG gets the first
                    // chance, using the latest service ID (RF or not, according to Param.Source).
                    // Only if it returns false does the generic change-source-then-launch path
                    // run.
                    if (!CheckTargetSourceIsCurrentSource(source, hdmiPort, mbrIndex))
                    {
                        string serviceId = Singleton<TVServiceManager>.GetInstance().GetLatestServiceID(Param.Source == ParamSource.RF);
                        FSLogger.Info("current and target source is different. Add svcid " + serviceId);

                        // Temporarily, Sequence is different depands on source kind because of function activation logic in tv-viewer.
                        if (!ExceptionCase.LaunchViaEPG(this.Param.Source, "launch_chlist", serviceId))
                        {
                            ret = await ChangeSourceAndLaunchFunctionApp(source, hdmiPort, mbrIndex, LaunchFunctionApp, appPkgName);
                        }
                    }
                    else
                    {
                        // On the current source the viewer may need relaunching before the channel
                        // list app opens.
                        CheckTvViewerPauseCase();
                        LaunchFunctionApp(appPkgName);
                    }
                    break;
                case ParamFunction.EPG:
                    string funcAppPkgName = GetAppPkgNameForFunction(source, function);
                    if (funcAppPkgName is null)
                    {
                        FSLogger.Error(string.Format("FAILED to launch function >>>>>> {0}.{1}", source, function));
                        return;
                    }
                    if (!CheckTargetSourceIsCurrentSource(source, hdmiPort, mbrIndex))
                    {
                        ret = await ChangeSourceAndLaunchFunctionApp(source, hdmiPort, mbrIndex, LaunchFunctionApp, funcAppPkgName);
                    }
                    else
                    {
                        CheckTvViewerPauseCase();
                        LaunchFunctionApp(funcAppPkgName);
                    }
                    break;
                // DataServiceList needs no package name. After any source change, the virtual key
                // is sent instead of an app being launched.
                case ParamFunction.DataServiceList:
                    if (!CheckTargetSourceIsCurrentSource(source, hdmiPort, mbrIndex))
                    {
                        ret = await ChangeSourceAndLaunchFunctionApp(source, hdmiPort, mbrIndex, SendDataServiceListKey);
                    }
                    else
                    {
                        SendDataServiceListKey(null);
                    }
                    break;
                default:
                    string genericFuncAppPkgName = GetAppPkgNameForFunction(source, function);
                    if (genericFuncAppPkgName is null)
                    {
                        FSLogger.Error(string.Format("FAILED to launch function >>>>>> {0}.{1}", source, function));
                        return;
                    }
                    // Recording and SchedManager, judged by Param.Function, launch their app
                    // directly even when the target source differs. Other functions change source
                    // first.
                    if (Param.Function != ParamFunction.Recording && Param.Function != ParamFunction.SchedManager && !CheckTargetSourceIsCurrentSource(source, hdmiPort, mbrIndex))
                    {
                        ret = await ChangeSourceAndLaunchFunctionApp(source, hdmiPort, mbrIndex, LaunchFunctionApp, genericFuncAppPkgName);
                    }
                    else
                    {
                        LaunchFunctionApp(genericFuncAppPkgName);
                    }
                    break;
            }

            // Example: ChannelList on TVPlus, launched on the current source with Param.Function
            // also ChannelList, leaves ret true and stores "eden-chlist".
            if(ret == true && source == ParamSource.TVPlus)
            {
                SetTVPlusCaller(function);
            }
        }

        private async Task<bool> ChangeSourceAndLaunchFunctionApp(ParamSource source, int hdmiPort, int mbrIndex, LaunchHelper.LaunchAction actionFunc, string appPkgName="")
        {
            // Set before the source change begins, so a launch arriving during it is rejected.
            flagSourceChanging = true;

            LaunchHelper.ChangeSource(source, hdmiPort, mbrIndex);

            // The continuation clears the flag first. A fault is logged and turned into false;
            // otherwise the task's own result is returned.
            return await LaunchHelper.LaunchAppAfterSourceChange(source, hdmiPort, mbrIndex, actionFunc, appPkgName).ContinueWith(antecedent =>
            {
                flagSourceChanging = false;

                if (antecedent.Status == TaskStatus.Faulted)
                {
                    FSLogger.Error(antecedent.Exception);
                    return false;
                }
                return antecedent.IsCompleted ? antecedent.Result : false;
            }).ConfigureAwait(false);
        }

        // Workaround for tvviewer 'pause' case.
        // this can't be resolved via eden only and multiple module involved like 'source-manager', 'tvhomeview', module. 
        // So this patch can be removed after all of these team updated.
        private void CheckTvViewerPauseCase()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_SERVICE_TVVIEWER_PLAY_STATUS, out string tvviewerStatus);
            FSLogger.Info("Current tvviewerStatus " + tvviewerStatus);
            // Only the exact status "pause" triggers a relaunch. Any other status leaves the
            // viewer alone.
            if (tvviewerStatus == "pause")
            {
                FSLogger.Info(string.Format("Launch TVViewer becase of tvviewerStatus {0}, function {1}", tvviewerStatus, this.Param.Function));
                AppLauncher.LaunchApp("org.tizen.tv-viewer");
            }
        }

        private bool CheckTargetSourceIsCurrentSource(ParamSource source, int hdmiPort, int mbrIndex)
        {
            SourceManager.GetInstance().GetCurrentSourceIDForLauncher(out string currentSourceId, out string currentMbrIndex);
            // The result is plain string equality between the source manager's current ID and the
            // ID built from source, HDMI port and MBR index.
            string targetSourceId = LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex);

            FSLogger.Error("CurrentSourceID:" + currentSourceId + ", targetSourceID:" + targetSourceId);
            return currentSourceId == targetSourceId;
        }
        
        private void LaunchFunctionApp(object obj)
        {
            // Takes object to fit the LaunchHelper.LaunchAction callback shape, so the value
            // passed in must be the package name string.
            string appPkgName = (string)obj;            
            LaunchHelper.LaunchApp(appPkgName, null);
        }
        
        private void SetTVPlusCaller(ParamFunction function)
        {
            FSLogger.Debug(string.Format("SetTVPlusCaller {0}", function));

            // The switch uses Param.Function rather than the function argument. Only EPG,
            // ChannelList and MyTVPlus write a value; other functions leave the stored app type as
            // it was.
            switch (Param.Function)
            {
                case ParamFunction.EPG:
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.TVPLUS_LIVE_LAST_EXPOSED_EDEN_APP_TYPE, "eden-epg");
                    break;
                case ParamFunction.ChannelList:
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.TVPLUS_LIVE_LAST_EXPOSED_EDEN_APP_TYPE, "eden-chlist");
                    break;
                case ParamFunction.MyTVPlus:
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.TVPLUS_LIVE_LAST_EXPOSED_EDEN_APP_TYPE, "eden-mytvplus");
                    break;
            }
        }

        private void SendDataServiceListKey(object obj)
        {
            FSLogger.Info("Send virtual remote key ('D' key) for Data Serivice List.");

            try
            {
                // Sends a KeyApps press through the virtual device. Any exception from Send is
                // caught and logged, so this callback does not throw.
                virtualKey?.Send(KeyCode.KeyApps, Tizen.TV.Application.Window.ActionType.Press);
                FSLogger.Error(string.Format("SendDataServiceListKey Done, virtualKey {0}", this.virtualKey != null));
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("Can't send virtual key " + e.Message);
            }
        }

        private string GetAppPkgNameForFunction(ParamSource source, ParamFunction function)
        {
            // Package names exist only for RF and TVPlus sources and for functions listed in
            // AppName.FunctionList. Every other combination returns null, which callers treat as a
            // failed launch.
            if ((source == ParamSource.RF || source == ParamSource.TVPlus) && AppName.FunctionList.ContainsKey(function))
            {
                return AppName.FunctionList[function];
            }
            return null;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFunctionTvApp(parent, instanceId);
        }
    }
}

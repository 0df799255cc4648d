/*
 * Starts and stops one other application by its id: SetAppId stores the id, LaunchApp sends a
 * default-operation launch request, and TerminateApp ends the running instance and forgets the id.
 * Launch and terminate failures are logged, not thrown.
 */
using System;

using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.Multimedia.MediaPlayer;

using Tizen.TV.Multimedia.Unipicture;
namespace Tizen.TV.System.PAM
{
    internal class AmbientLauncher
    {
        private string appID = null;

        public void SetAppId(string appID) {
            this.appID = appID;
        }

        public void LaunchApp() {
            AppControl appControl = new AppControl();
            appControl.ApplicationId = appID;
            appControl.Operation = "http://tizen.org/appcontrol/operation/default";
            // Group mode launches the target as part of the caller's application group.
            appControl.LaunchMode = AppControlLaunchMode.Group;
            try {
                AppControl.SendLaunchRequest(appControl);
            } catch(Exception err) {
                Log.Error(Define.LogTag, "Fail to Launch App err = " + err.Message);
            }

            Log.Info(Define.LogTag, "App Launch : " + appID);
        }

        public void TerminateApp() {
            // With no stored id nothing is terminated. The id is cleared even when termination
            // fails, so a second call does nothing.
            if(appID != null) {
                ApplicationRunningContext context = null;
                try {
                    context = new ApplicationRunningContext(appID);
                    context.Terminate();
                } catch(Exception err) {
                    Log.Error(Define.LogTag, "Fail to Terminate App err = " + err.Message);
                } finally {
                    context?.Dispose();
                }
                appID = null;

                Log.Info(Define.LogTag, "App Terminated : " + appID);
            }
        }
    }
}

/*
 * Builds an NLG request in confirm mode by filling in the app name, the current state IDs and both
 * mode strings on the caller's request info object, which is changed in place. It also registers
 * the callback that will receive the confirm result.
 */
using System;

namespace Tizen.Uix.Bixby
{
    public class ConfirmRequestCommand : NlgRequestCommand
    {
        public ConfirmRequestCommand(NlgRequestInfo nlgRequestInfo,
                                     ConfirmMode confirmMode,
                                     IConfirmResultCallback callback)
        {
            if (nlgRequestInfo == null)
            {
                throw new ArgumentNullException("NlgReuqestInfo cannot be null");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("IConfirmResultCallback cannot be null");
            }

            nlgRequestInfo.RequestedAppName = BixbyInfo.AppName;
            nlgRequestInfo.CurrentStateIds = GetCurrentStateIds();
            nlgRequestInfo.NlgParamMode = Converter.NlgParamModeToString(NlgParamMode.CONFIRM);
            nlgRequestInfo.ConfirmMode = Converter.ConfirmModeToString(confirmMode);
            Content = nlgRequestInfo;

            // The callback is stored on the shared singleton, replacing any callback set by an
            // earlier confirm request.
            PathRuleClientImpl.Instance.ConfirmResultCallback = callback;
        }
    }
}

/*
 * Runs one update request by passing its SqlUpdate and request info to the provider, with this
 * command as the second argument. Any exception is logged and sent as an error response, and
 * Execute then returns false.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    class UpdateCommand : CommandBase
    {
        public UpdateCommand(CommandBasicInfo info) : base(info)
        {
            FSLogger.Info("[CoSS]");
        }

        public override bool Execute(ActionType action)
        {
            // Repeated calls return true at once, so the provider's Update runs at most once per
            // command.
            if (IsExecuted == true)
            {
                return true;
            }

            IsExecuted = true;
            base.Execute(ActionType.Execute);

            try
            {
                Info.Provider.Update(Info.Sql as SqlUpdate, this, Info.RequestInfo);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("[CoSS] Exception: {0}", e));
                SendError(new ResponseInfo()
                {
                    RequestID = Info.RequestInfo.ID,
                    ErrorType = ErrorType.Exception,
                    ErrorMessage = e.ToString()
                });
            }
            return false;
        }
    }
}

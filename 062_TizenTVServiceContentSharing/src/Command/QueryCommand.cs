/*
 * Runs one query request through the provider, passing its SqlQuery and this command. Exceptions
 * become an error response. The factory also uses it to resolve item IDs before a copy.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    class QueryCommand : CommandBase
    {
        public QueryCommand(CommandBasicInfo info) : base(info)
        {
            FSLogger.Info("[CoSS]");
        }

        /// <summary>
        /// The finalizer only writes a log line, which shows when a query command is collected.
        /// </summary>
        ~QueryCommand()
        {
            FSLogger.Info("[CoSS]");
        }

        public override bool Execute(ActionType action)
        {
            // Later calls return true without querying again.
            if (IsExecuted == true)
            {
                return true;
            }
            IsExecuted = true;
            base.Execute(ActionType.Execute);

            try
            {
                Info.Provider.Query(Info.Sql as SqlQuery, this, Info.RequestInfo);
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

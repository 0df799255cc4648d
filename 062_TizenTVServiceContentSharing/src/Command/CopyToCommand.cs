/*
 * Runs one copy request through the provider. When it is started as a successor, it first replaces
 * the copy source with the values returned by the preceding query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class CopyToCommand : CommandBase
    {
        public CopyToCommand(CommandBasicInfo info) : base(info)
        {
            FSLogger.Info("[CoSS]");
        }

        public override bool Execute(ActionType action)
        {
            // Later calls return true without running again, which matters because the pool
            // repeats Execute on a sequential head until it is done.
            if (IsExecuted == true)
            {
                return true;
            }

            IsExecuted = true;
            base.Execute(ActionType.Execute);

            try
            {
                if (action == ActionType.Successor)
                {
                    // Takes the first value of each entry, e.g. {id1: ["/a.jpg"], id2: ["/b.mp4"]}
                    // gives Sources ["/a.jpg", "/b.mp4"]; an empty value list throws, and the
                    // error is reported through SendError below.
                    List<string> sourceList = PreResult.ContentInfoList.Values.Select(list => list[0]).ToList();

                    if (Info.Sql is SqlCopyTo copyToRequest)
                    {
                        copyToRequest.Uri = null;
                        copyToRequest.Sources = sourceList;
                    }
                }

                Info.Provider.CopyTo(Info.Sql as SqlCopyTo, this, Info.RequestInfo);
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

/*
 * Builds the command for a copy request after checking the source host. When the source URI
 * carries an item ID list, it returns a QueryCommand chained to a CopyToCommand, so the query
 * resolves the items before the copy runs; otherwise it returns a single CopyToCommand. The copy
 * uses the request's own provider and info when the target host is this device, and a provider
 * obtained for the target host otherwise.
 */
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;

#pragma warning disable 1573 // param is missing from xml comment

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class CopyToCommandFactory : ICommandFactory
    {
        /// <summary>
        /// Generate CopyToCommand.
        /// In inter-device sollution, we need source's URI
        ///     case 1. URI is URI
        ///     case 2. URI is item ID list
        /// </summary>
        public ICommand CreateCommand(CommandBasicInfo info)
        {
            // Any other Sql type is rejected with ArgumentException.
            if (info.Sql is SqlCopyTo request)
            {
                bool isSourceListRequest = false;

                SqlUri uri = request.Uri;
                // A null Uri skips the host check and leads to a plain CopyToCommand.
                if (uri != null)
                {
                    // Only "localhost" or this configuration's ContentProviderID are accepted as
                    // the source host.
                    if (uri.Host != "localhost" && uri.Host != info.ConfigInfo.ContentProviderID)
                    {
                        throw new ArgumentException("[CoSS] Inavlid Source Host - [" + uri.Host + "|" + info.ConfigInfo.ContentProviderID + "]");
                    }

                    uri.QueryToList(out List<string> updateList);
                    // A non-null list from QueryToList marks the request as naming items rather
                    // than a single URI.
                    isSourceListRequest = updateList != null;
                }
                if (isSourceListRequest == true)
                {
                    ICommand cmd1 = this.CreateQueryCommand(info);
                    ICommand cmd2 = this.CreateCopyToCommand(info);
                    // The query is returned as the head, and the copy is attached as its
                    // successor, with false passed as the second argument.
                    cmd1.SetSuccessor(cmd2, false);
                    return cmd1;
                }
                else
                {
                    return this.CreateCopyToCommand(info);
                }
            }
            else
            {
                throw new ArgumentException("[CoSS] Inavlid CopyTo Request");
            }
        }

        /// <summary>
        /// The query shares the listener, provider, session, request and configuration of the copy
        /// and asks only for LocalFullPath; the successor CopyToCommand then takes the first value
        /// of each result entry as a source.
        /// </summary>
        private ICommand CreateQueryCommand(CommandBasicInfo info)
        {
            FSLogger.Info("[CoSS]");
            CommandBasicInfo newInfo = new CommandBasicInfo()
            {
                Listener = info.Listener,
                Provider = info.Provider,
                SessionID = info.SessionID,
                RequestInfo = info.RequestInfo,
                ConfigInfo = info.ConfigInfo,
                Sql = new SqlQuery()
                {
                    Uri = info.Sql.Uri,
                    ContentInfoKeyList = new List<string>()
                    {
                        "LocalFullPath"
                    }
                }
            };

            return new QueryCommand(newInfo);
        }

        private ICommand CreateCopyToCommand(CommandBasicInfo info)
        {
            FSLogger.Info("[CoSS]");
            if (info.Sql is SqlCopyTo sql)
            {
                SqlUri sourceURI = sql.Uri;
                SqlUri targetURI = sql.TargetUri;

                // Same device means the target host equals this configuration's ContentProviderID;
                // in that case the incoming info is reused unchanged.
                bool isSameDevice = info.ConfigInfo.ContentProviderID == targetURI.Host ? true : false;
                CommandBasicInfo newInfo = null;
                if (isSameDevice == true)
                {
                    newInfo = info;
                }
                else
                {
                    // For another device, Provider and ConfigInfo come from the target, while
                    // Listener, RequestInfo and Sql are shared with the incoming request.
                    newInfo = new CommandBasicInfo()
                    {
                        Listener = info.Listener,
                        Provider = Singleton<ContentProviderManager>.GetInstance().Instance(targetURI.Host, sql.TargetUserConfigurationInfo, info.SessionID),
                        RequestInfo = info.RequestInfo,
                        ConfigInfo = sql.TargetUserConfigurationInfo,
                        Sql = info.Sql
                    };
                }

                FSLogger.Info($"[CoSS] CopyTo - from:[{info.ConfigInfo.ContentProviderID}] to:[{targetURI.Host}]");
                return new CopyToCommand(newInfo);
            }
            else
            {
                throw new ArgumentException("[CoSS] Inavlid CopyTo Request - Wrong Target Info");
            }

        }
    }
}

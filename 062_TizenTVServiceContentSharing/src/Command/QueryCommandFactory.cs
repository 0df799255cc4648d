/*
 * Creates a QueryCommand from the given info unchanged, without validating it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class QueryCommandFactory : ICommandFactory
    {
        public ICommand CreateCommand(CommandBasicInfo info)
        {
            ICommand command = new QueryCommand(info);

            return command;
        }
    }
}

/*
 * Creates an InsertCommand from the given info unchanged, without validating it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class InsertCommandFactory : ICommandFactory
    {
        public ICommand CreateCommand(CommandBasicInfo info)
        {
            ICommand command = new InsertCommand(info);

            return command;
        }
    }
}

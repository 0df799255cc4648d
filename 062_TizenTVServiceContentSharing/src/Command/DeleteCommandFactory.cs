/*
 * Creates a DeleteCommand from the given info unchanged, without validating it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class DeleteCommandFactory : ICommandFactory
    {
        public ICommand CreateCommand(CommandBasicInfo info)
        {
            ICommand command = new DeleteCommand(info);

            return command;
        }
    }
}

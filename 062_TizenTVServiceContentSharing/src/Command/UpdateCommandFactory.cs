/*
 * Creates an UpdateCommand from the given info unchanged, without validating it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class UpdateCommandFactory : ICommandFactory
    {
        public ICommand CreateCommand(CommandBasicInfo info)
        {
            ICommand command = new UpdateCommand(info);

            return command;
        }
    }
}

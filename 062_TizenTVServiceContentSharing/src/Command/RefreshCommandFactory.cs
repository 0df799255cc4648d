/*
 * Creates a RefreshCommand from the given info unchanged, without validating it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Command
{
    internal class RefreshCommandFactory : ICommandFactory
    {
        public ICommand CreateCommand(CommandBasicInfo info)
        {
            ICommand command = new RefreshCommand(info);

            return command;
        }
    }
}

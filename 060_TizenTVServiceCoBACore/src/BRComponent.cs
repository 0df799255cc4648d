/*
 * Declares a delegate type that builds a Component from a parent and an instance id.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core
{
    public delegate Component DelegateFork(Component parent, string instanceId);
}

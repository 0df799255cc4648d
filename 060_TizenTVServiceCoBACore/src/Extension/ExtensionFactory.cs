/*
 * Declares how view extensions are created from an instance id, and how a factory fills an
 * ExtensionVersionManager passed by reference.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core.Extension
{
    public delegate IViewExtension DelegateFork(string instanceId);

    public interface IExtensionFactory
    {
        bool GetExtensions(ref ExtensionVersionManager evm);
    }
}

// Namespaces that this library's files import without naming any of their types. Each holds this one
// empty marker so that the import resolves.
namespace Tizen.TV.FLUX.Component.Template
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Common
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.UIGadget.Auto
{
    internal static class NamespaceMarker { }
}


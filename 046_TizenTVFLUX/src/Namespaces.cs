// The toolkit's namespaces that its callers import without naming any of their types. Each holds this
// one empty marker so that an import of it resolves.
namespace Tizen.TV.FLUX.Utility
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.FLUX.Common
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Flux
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.Flux.Core
{
    internal static class NamespaceMarker { }
}

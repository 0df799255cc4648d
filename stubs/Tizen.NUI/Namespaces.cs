// The toolkit's namespaces that the parts import without naming any of their types here. The real
// toolkit declares them; each holds this one empty marker so that an import of it resolves.
namespace Tizen.NUI.Binding
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Components
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.UIComponents
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Constants
{
    internal static class NamespaceMarker { }
}

namespace Tizen.NUI.Accessibility
{
    internal static class NamespaceMarker { }
}

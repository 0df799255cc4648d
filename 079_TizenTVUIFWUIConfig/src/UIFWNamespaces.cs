// Namespaces of the UI framework that callers import (047's controls) without naming any of their
// types. Each holds this one empty marker so that the import resolves.
namespace Tizen.TV.UIFW.Tooltip
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.UIFW.ControlState
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.UIFW.UIData
{
    internal static class NamespaceMarker { }
}

namespace Tizen.TV.UIFW.Text
{
    internal static class NamespaceMarker { }
}

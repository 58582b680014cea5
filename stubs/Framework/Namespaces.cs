// Stand-in for maker framework namespaces that src/ only names in `using` (framework not available here).
namespace Framework.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace Framework.Utils
{
    internal static class NamespaceMarker
    {
    }
}

namespace Aor
{
    internal static class NamespaceMarker
    {
    }
}

namespace AorUI
{
    internal static class NamespaceMarker
    {
    }
}

namespace AorBaseUtility
{
    internal static class NamespaceMarker
    {
    }
}

namespace AorBaseUtility.GameResource
{
    internal static class NamespaceMarker
    {
    }
}

namespace AorBaseUtility.Reflection
{
    internal static class NamespaceMarker
    {
    }
}

// Stand-in for libraries the game's files only import and never use (Spine, Corgi Engine,
// MoreMountains tools, LS, UnityWebRequest). A namespace exists for another assembly only when
// it holds a type, so each one holds an internal marker.
namespace Spine.Unity
{
    internal static class NamespaceMarker
    {
    }
}

namespace MoreMountains.CorgiEngine
{
    internal static class NamespaceMarker
    {
    }
}

namespace MoreMountains.Tools
{
    internal static class NamespaceMarker
    {
    }
}

namespace LS
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

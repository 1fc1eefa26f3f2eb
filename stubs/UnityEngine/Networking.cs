// Stand-in for UnityEngine.Networking (Unity engine): only named in a using; a namespace from another assembly needs a type to be seen.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

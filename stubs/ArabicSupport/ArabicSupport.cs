// Stand-in for the ArabicSupport plug-in: only named in a using; a namespace from another assembly needs a type to be seen.
namespace ArabicSupport
{
    internal static class NamespaceMarker
    {
    }
}

// Stand-in for UnityEngine.Canvas (Unity UI): the root of UI elements; holds only its render settings.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}

// Stand-in for UnityEngine.UI.Button (Unity UI): a selectable button (the host's tap presses it).
namespace UnityEngine.UI
{
    public class Button : Selectable
    {
    }
}

// Stand-in for UnityEngine.UI.Selectable (Unity UI): an element that can be made (non-)interactable; its animator
// is the Animator on the same object.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public Animator animator => GetComponent<Animator>();
    }
}

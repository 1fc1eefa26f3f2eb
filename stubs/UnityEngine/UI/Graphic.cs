// Stand-in for UnityEngine.UI.Graphic (Unity UI): the base of UI elements that draw; keeps a colour.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();
    }
}

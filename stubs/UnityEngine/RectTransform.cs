// Stand-in for UnityEngine.RectTransform (Unity engine): a UI transform with a size; anchoredPosition is the
// local x/y position (anchors at the parent's centre).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

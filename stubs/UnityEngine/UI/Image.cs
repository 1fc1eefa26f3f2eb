// Stand-in for UnityEngine.UI.Image (Unity UI): shows a sprite; fill amount and native size as in Unity.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }

        // The rect takes the sprite's pixel size (sprites here have 100 pixels per unit, like a default canvas).
        public void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform rt = rectTransform;
            if (rt == null) return;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}

// Stand-in for TMPro (TextMesh Pro): the text components TMP_Text and TextMeshProUGUI, labels with a text.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

// Stand-in for UnityEngine.UI.Text (Unity UI): a text label.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }
}

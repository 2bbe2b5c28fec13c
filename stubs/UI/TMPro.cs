// Stand-in for TextMesh Pro's text components: they keep the text and colour callers set; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // The world-space variant; in the player it draws through a MeshRenderer, not a Canvas.
    public class TextMeshPro : TMP_Text { }
}

// Stand-in for TextMesh Pro's UI text (TMPro TMP_Text, TextMeshProUGUI): the text and colour as plain
// data on a component, nothing is drawn. Not Unity Technologies' code.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}

// Stands in for TextMesh Pro (TMPro): text components holding their text and font, and the font asset.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        public string text;
        public TMP_FontAsset font;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

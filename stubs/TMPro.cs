// Stand-in for TextMeshPro, which is not here: a text component that keeps the text it is given, so
// that it can be read back.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text { get; set; }

        public void SetText(string sourceText, bool syncTextInputBox = true) { text = sourceText; }
    }
}

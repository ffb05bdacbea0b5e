// Stand-in for TextMeshPro, written for this project: the text components and the input field,
// with the members that the game's scripts, the player and the tests call.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center }

    public class TMP_Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; }

        // Half the font size a character, on one line.
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }
}

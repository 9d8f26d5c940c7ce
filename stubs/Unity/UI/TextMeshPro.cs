// Stand-in for the TextMesh Pro package (TMPro), written for this project: not the package's code.
using UnityEngine.UI;

namespace TMPro
{
    // Concrete here (abstract in the package) so a blank text can be made for any TMP_Text field.
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";

        public void SetTextWithoutNotify(string input) { text = input; }
    }

    public class TMP_Dropdown : Selectable
    {
        public int value { get; set; }
    }
}

// Stand-in for Unity's UnityEngine.TextAsset, written for this project: not Unity's code.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Text = text; }

        public string text => m_Text;
    }
}

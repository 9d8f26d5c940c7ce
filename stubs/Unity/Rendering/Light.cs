// Stand-in for Unity's UnityEngine.Light, written for this project: not Unity's code.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

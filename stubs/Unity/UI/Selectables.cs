// Stand-in for Unity's uGUI Selectable, Button, Toggle and GridLayoutGroup, written for this project: not Unity's code.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    // Clicks are wired in the scenes; here callers invoke the handler methods directly.
    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }

        public void SetIsOnWithoutNotify(bool value) { isOn = value; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
    }
}

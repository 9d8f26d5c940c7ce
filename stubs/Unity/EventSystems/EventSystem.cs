// Stand-in for Unity's UnityEngine.EventSystems.EventSystem, written for this project: not Unity's code.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        // The scene's EventSystem: set when it awakes; null once it is destroyed.
        public static EventSystem current
        {
            get => s_Current == null ? null : s_Current;
            set => s_Current = value;
        }

        private void Awake()
        {
            current = this;
        }

        // Answers the stand-in's Input.PointerOverUI.
        public bool IsPointerOverGameObject() => Input.PointerOverUI;
    }
}

// Stand-in for Unity's UnityEngine.EventSystems.EventSystem, written for this project: not Unity's code.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The scene's EventSystem: set when it awakes.
        public static EventSystem current { get; set; }

        private void Awake()
        {
            current = this;
        }

        // Answers the stand-in's Input.PointerOverUI.
        public bool IsPointerOverGameObject() => Input.PointerOverUI;
    }
}

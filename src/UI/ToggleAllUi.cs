/*
 * Holds Inspector references to the main canvas, world canvas and flying-text panel; it has no
 * behaviour.
 */
using UnityEngine;

namespace UI
{
    public class ToggleAllUi : MonoBehaviour
    {
        [SerializeField] private Canvas canvasMain;
        [SerializeField] private Canvas canvasWorld;
        [SerializeField] private GameObject Pannel_FlyingText;
    }
}

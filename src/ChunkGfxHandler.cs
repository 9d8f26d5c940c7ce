/*
 * Toggles the visual overlays of one chunk: hover and selection markers, a spotlight that is off
 * while the chunk is fogged, and a fog overlay that shows only when the chunk is fogged and hover
 * mode is active.
 */
using Logic;
using UnityEngine;
using UnityEngine.Rendering;

public class ChunkGfxHandler : MonoBehaviour
{
    [SerializeField] GameObject obj_Hovered;
    [SerializeField] GameObject obj_Sleected;
    [SerializeField] GameObject obj_Fog;
    [SerializeField] GameObject obj_SpotLight;

    bool amIFog;

    void Awake()
    {
        obj_Hovered.SetActive(false);
        obj_Sleected.SetActive(false);
        obj_Fog.SetActive(false);
    }
   

    public void SetHovered(bool hovered) => obj_Hovered.SetActive(hovered);

    public void SetSelected(bool selected) => obj_Sleected.SetActive(selected);

    public void SetFog(bool on)
    {
        // Stored so OnHoverModePlacableObj can later combine it with the hover-mode flag; setting
        // fog does not itself show the fog overlay.
        amIFog = on;
        obj_SpotLight.SetActive(!on);
    }
    public void OnHoverModePlacableObj(bool hoverModeActive) => obj_Fog.SetActive(amIFog && hoverModeActive);
}

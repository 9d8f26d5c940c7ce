/*
 * Acts as one slot in the building inventory UI. Init binds a building, its manager and the
 * inventory, shows the building's icon and resets the scale. Refresh hides the slot once the
 * building is placed and highlights it only for an unplaced NEXUS. The place button hands the
 * building to the manager's hover mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class BuildingInventar_Slot : MonoBehaviour
    {
        [SerializeField] private Image img_Turrent;
        [SerializeField] private Highlighter highlighter; 

        public Logic.Building Building { get; private set; } = null;
        Logic.BuildingManager buildingManager; 
        BuildingInventar buildingInventar; 

        public void Init(Logic.Building building, Logic.BuildingManager buildingManager , BuildingInventar buildingInventar)
        {
            Building = building;
            this.buildingManager = buildingManager; 
            this.buildingInventar = buildingInventar; 
            img_Turrent.sprite = building.Sobj.Icon;
            this.transform.localScale = Vector3.one; 
        }

        public void Refresh()
        {
            // Refresh relies on Init having run first, because Building stays null until then.
            this.gameObject.SetActive(!Building.IsObjectPlacedDown);
            if (this.Building.Sobj.name == "NEXUS" && !Building.IsObjectPlacedDown)
            {
                highlighter.SetActive(true);
            }
            else
            {
                highlighter.SetActive(false);
            }

        }

        public void BTN_Place()
        {
            buildingManager.StartHoverMode(Building); 
        }
    }
}

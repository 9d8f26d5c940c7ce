/*
 * Shows the arrow hints for the current step of the logic-side tutorial. SetStatus acts only when
 * the status changes: it hides every arrow and then shows at most one for the new step. Clicker
 * turns the click hint on or off separately.
 */
using Logic;
using UnityEngine;

namespace UI
{
    public class TutorialManager : MonoBehaviour
    {

        [SerializeField] private GameObject obj_arrow_closeMasterUI;
        [SerializeField] private GameObject obj_arrow_openPlaceBuildingUI;
        [SerializeField] private GameObject obj_arrow_PlaceNexusOrTower;
        [SerializeField] private GameObject obj_btn_masterMenu_X;
        [SerializeField] private GameObject obj_arrow_Clicker;
        /// <summary>
        /// Starting at End means a first SetStatus call with any other status runs the update,
        /// while a first call with End does nothing.
        /// </summary>
        private Logic.TutorialManager.Status oldStatus = Logic.TutorialManager.Status.End;


        private void CloseAll()
        {
            obj_arrow_closeMasterUI.SetActive(false);
            obj_arrow_openPlaceBuildingUI.SetActive(false);
            obj_arrow_PlaceNexusOrTower.SetActive(false);
            obj_arrow_Clicker.SetActive(false);
        }

        private void Awake()
        {
            // Arrows start hidden until the first status change shows one.
            CloseAll();
        }


        public void SetStatus(Logic.TutorialManager.Status status)
        {
            if (oldStatus != status)
            {
                // The close button is shown again on every status change and hidden only at BuyFirstBuilding.
                obj_btn_masterMenu_X.SetActive(true);
                oldStatus = status;
                // CloseAll also hides the click hint, so every status change clears what Clicker
                // turned on.
                CloseAll();
                if (status == Logic.TutorialManager.Status.BuyFirstBuilding)
                    obj_btn_masterMenu_X.SetActive(false);
                if (status == Logic.TutorialManager.Status.CloseMaserUi)
                    obj_arrow_closeMasterUI.SetActive(true);
                else if (status == Logic.TutorialManager.Status.OpenPlaceBuilingUi)
                    obj_arrow_openPlaceBuildingUI.SetActive(true);
                else if (status == Logic.TutorialManager.Status.PlaceNexusOrTower)
                    obj_arrow_PlaceNexusOrTower.SetActive(true);
            }
        }

        /// <summary>
        /// Takes effect regardless of the tutorial status, until the next status change hides it
        /// again.
        /// </summary>
        public void Clicker(bool avtivate)
        {
            obj_arrow_Clicker.SetActive(avtivate); 
        }
    }
}

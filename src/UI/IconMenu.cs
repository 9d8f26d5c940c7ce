/*
 * Icon bar. ConectToGame stores the building, camera and farm managers and the game, and from then
 * on Update toggles the build, buy-tower, buy-building and buy-farm markers each frame, plus the
 * farm tutorial arrow. BTN_Icon moves the camera to a fixed anchor for indexes 2 to 5, and opens
 * the master menu for any other index.
 */
using Logic;
using UnityEngine;

namespace UI
{
    public class IconMenu : MonoBehaviour
    {
        [SerializeField] private GameObject obj_arrow_Farm;
        [SerializeField] private MasterMenu masterMenu;
        [SerializeField] private GameObject obj_mark_Build;
        [SerializeField] private GameObject obj_mark_BuyTower;
        [SerializeField] private GameObject obj_mark_BuyBuilding;
        [SerializeField] private GameObject obj_mark_BuyFarm;
        [SerializeField] private Transform trans_CamTargetPos_Farm;
        [SerializeField] private Transform trans_CamTargetPos_Solar;
        [SerializeField] private Transform trans_CamTargetPos_Accu;
        [SerializeField] private Transform trans_CamTargetPos_Drone;
        
        
        private BuildingManager buildingManager;
        private CamControler camControler;
        private FarmGroupManager farmGroupManager;

        // ---------------------------------------

        private bool isConectedToGame;
        private TowerDefence towerDefence;

        public void ConectToGame(BuildingManager buildingManager, CamControler camControler, FarmGroupManager farmGroupManager, TowerDefence towerDefence)
        {
            this.buildingManager = buildingManager;
            this.camControler = camControler;
            this.farmGroupManager = farmGroupManager;
            this.towerDefence = towerDefence;
            isConectedToGame = true;
        }

        public void DisconectFromGame()
        {
            buildingManager = null;
            // Only buildingManager is cleared; resetting the flag is what stops Update from
            // touching the managers.
            isConectedToGame = false;
        }

        public void BTN_Icon(int pannelIdx)
        {
            if (pannelIdx == 2) // die farmen
            {
                // fetch target position
                var targetPos = trans_CamTargetPos_Farm.position;

                // check if a farmgroup has to be bought
                if (!farmGroupManager.CanFarmGroupBeUnlocked(out var farmGroupIdx))
                {
                    // Used only when no farm group can be unlocked; in that case the camera goes
                    // to the highest group that has at least one farm. When that lookup returns -1
                    // (no group has a farm), group 0 is used.
                    farmGroupIdx = farmGroupManager.GetMaxFarmGroupThatHasAltLeastOnFarm(); // else zoom out to highest farmgroup

                    if (farmGroupIdx == -1)
                    {
                        farmGroupIdx = 0;
                    }
                }
                
                // Only z of the farm anchor is replaced with the chosen group's camera position; x
                // and y come from the anchor.
                targetPos.z = farmGroupManager.GetCamYPos(farmGroupIdx);
                // start movement animation
                camControler.StartMovementAnimation(targetPos);
            }
            else if (pannelIdx == 3)
            {
                camControler.StartMovementAnimation(trans_CamTargetPos_Solar.position);
            }
            else if (pannelIdx == 4)
            {
                camControler.StartMovementAnimation(trans_CamTargetPos_Accu.position);
            }
            else if (pannelIdx == 5) // drone
            {
                camControler.StartMovementAnimation(trans_CamTargetPos_Drone.position);
            }
            else
            {
                // Every index other than 2 to 5 is cast straight to PannelTyp, so the button's
                // index must equal the wanted enum value.
                masterMenu.MainOpenUi((MasterMenu.PannelTyp)pannelIdx);
            }
        }

        
        private void Update()
        {
            if (!isConectedToGame)
            {
                return;
            }

            obj_mark_Build.SetActive(buildingManager.CanPlaceBuilding());
            obj_mark_BuyTower.SetActive(buildingManager.CanUnlockOrBuyAnyTower());
            obj_mark_BuyBuilding.SetActive( buildingManager.CanUnlockOrBuyAnyNotTower());
            obj_mark_BuyFarm.SetActive(farmGroupManager.CanBuyAnyFarm());
            // The farm arrow shows only when the tutorial setting is on and a farm group can be
            // unlocked; in every other case it is hidden.
            if (towerDefence.settingsManager.ShowTutorial)
            {
                var canBuyGroup = farmGroupManager.CanFarmGroupBeUnlocked(out _);
                obj_arrow_Farm.SetActive(canBuyGroup);
            }
            else
            {
                obj_arrow_Farm.SetActive(false);
            }
        }
    }
}

/*
 * Drives the first-building tutorial. Each Update re-derives the current step from the master
 * menu, the building inventory, the bought towers, the placed objects and the wave status.
 * Whenever a branch picks a step, that step is pushed to the tutorial UI. The manager also shows
 * or hides the clicker hint, based on how often the convert-metal button has been clicked. The
 * step and the click count are saved and restored with the game, and once the step is End, the
 * step checks stop.
 */
using UI;
using UnityEngine;

namespace Logic
{
    public class TutorialManager : ISaveable_Game
    {
        private const int ANZAHL_AN_CLICKS_FÜR_CLICKER_BIS_TUTORIAL_END = 7;

        private readonly MainUI mainUI;
        private readonly BuildingManager buildingManager;
        private readonly PlacableObjectManager placableObjectManager;
        private readonly WaveManager waveManager;
        private readonly QuestManager questManager;

        private Clicker clicker;

        /// <summary>
        /// Before loading, this holds BuyFirstBuilding, the first enum value, while the constructor
        /// shows End in the UI. The UI follows this value only through Setatus.
        /// </summary>
        public Status status { get; private set; }

        /// <summary>
        /// Incremented by IncrementButonClick_convertMetall and saved with the game; the clicker
        /// hint hides once it reaches 7.
        /// </summary>
        private int wieOftWurdeDerButton_convertMetall_angecklickt;

        public TutorialManager(MainUI mainUI, BuildingManager buildingManager, PlacableObjectManager placableObjectManager, WaveManager waveManager,QuestManager questManager)
        {
            this.mainUI = mainUI;
            this.buildingManager = buildingManager;
            this.placableObjectManager = placableObjectManager;
            this.waveManager = waveManager;
            this.questManager = questManager;
            mainUI.TutorialManager.SetStatus(Status.End);
        }

        public void Bind(Clicker clicker)
        {
            this.clicker = clicker;
            mainUI.TutorialManager.Clicker(false);
        }

        public void CollectSaveData(SaveData.Game saveData)
        {
            saveData.tutorial.status = status;
            saveData.tutorial.wieOftWurdeDerButton_convertMetall_angecklickt =wieOftWurdeDerButton_convertMetall_angecklickt;
        }

        public void SpredSaveData(SaveData.Game saveData)
        {
            status = saveData.tutorial.status;
            wieOftWurdeDerButton_convertMetall_angecklickt = saveData.tutorial.wieOftWurdeDerButton_convertMetall_angecklickt;
        }

        /// <summary>
        /// The branches are tested in order and the first match wins. Example: with no tower bought
        /// and the master menu open, no branch applies and the step stays unchanged. With a tower
        /// bought, an open master menu takes priority over the placement checks.
        /// </summary>
        private void CheckStatus()
        {
            if (status is Status.End) return;

            // BuyFirstBuilding is the lowest value, so this test holds for every step other than
            // End.
            if (status >= Status.BuyFirstBuilding)
            {
                var isNexusUndTowerPlaced = placableObjectManager.IsNexusAndMinOneTowerPlacedDown;
                var hasFirstTowerAtLeast99Energy = placableObjectManager.DoseFirstTowerHaseAtLeest99Energy;

                int towerCount = buildingManager.BoughtTowersCount;
                if (towerCount == 0)
                {
                    if (!mainUI.MasterMenu.IsUiOpen)
                    {
                        mainUI.MasterMenu.MainOpenUi(MasterMenu.PannelTyp.Tower);

                        Setatus(Status.BuyFirstBuilding);
                    }
                }
                else if (towerCount > 0 && mainUI.MasterMenu.IsUiOpen)
                {
                    Setatus(Status.CloseMaserUi);
                }
                else if (!isNexusUndTowerPlaced && !mainUI.BuildingInventar.IsUiOpen)
                {
                    Setatus(Status.OpenPlaceBuilingUi);
                }
                else if (!isNexusUndTowerPlaced && mainUI.BuildingInventar.IsUiOpen)
                {
                    Setatus(Status.PlaceNexusOrTower);
                }
                else if (isNexusUndTowerPlaced && !hasFirstTowerAtLeast99Energy && waveManager.status is not WaveManager.StatusTyp.Active)
                {
                    Setatus(Status.WaitTillTowerHasEnergy);
                }
                else if (waveManager.status is not WaveManager.StatusTyp.Active && hasFirstTowerAtLeast99Energy)
                {
                    Setatus(Status.End);
                }
            }

        }

        /// <summary>
        /// The hint shows while fewer than 7 clicks have been counted and the clicker can click
        /// right now.
        /// </summary>
        private void Check_Clicker()
        {
            mainUI.TutorialManager.Clicker
            (wieOftWurdeDerButton_convertMetall_angecklickt < ANZAHL_AN_CLICKS_FÜR_CLICKER_BIS_TUTORIAL_END && clicker.CanClick());
        }

        public void IncrementButonClick_convertMetall()
        {
            wieOftWurdeDerButton_convertMetall_angecklickt++;
        }

        /// <summary>
        /// Keeps the stored step and the tutorial UI in agreement.
        /// </summary>
        private void Setatus(Status status)
        {
            this.status = status;
            mainUI.TutorialManager.SetStatus(status);
        }

        public void Update()
        {
            CheckStatus();
            Check_Clicker();
        }

        public enum Status
        {
            BuyFirstBuilding,
            CloseMaserUi,
            OpenPlaceBuilingUi,
            PlaceNexusOrTower,
            WaitTillTowerHasEnergy,
            End,
        }
    }
}

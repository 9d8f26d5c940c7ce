/*
 * Tracks a tutorial quest log as one status per quest (hidden, shown or done), held in the private
 * quests array and indexed by QuestTyp. Game systems call the event methods when something
 * happens, and Update runs CheckAllStatus each tick to derive statuses from live counts read
 * through the TowerDefence references. Every change goes through SetStatusOfQuest, which notifies
 * the quest UI through OnQuestChenged only when a value really changes; a StartWave change also
 * refreshes the start-wave arrow. The quests array is assigned only in SpredSaveData, so loading
 * must come before Update or any event method.
 */
using Logic;
using System.Linq;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using static SaveData;

namespace Logic
{
    public class QuestManager
    {
        /// <summary>
        /// Count is the last enum member, so its numeric value equals the number of real quests,
        /// and arrays sized with it hold one slot per quest.
        /// </summary>
        public int QuestCount => (int)QuestTyp.Count;
        #region save load
        /// <summary>
        /// Copies the live statuses into a fresh array sized for the current quest count, so the
        /// save always matches the current enum.
        /// </summary>
        public void CollectSaveData(SaveData.Game saveData)
        {
            saveData.Quests = new QuestStausTyp[QuestCount];
            for (int i = 0; i < quests.Length; i++)
                saveData.Quests[i] = quests[i];

            // A VerteidiegeNexus quest that is shown (On_StartWave sets it so) is not saved as
            // shown. It is stored hidden and StartWave is stored shown instead, so a reload offers
            // the start-wave step again.
            if (saveData.Quests[(int)QuestTyp.VerteidiegeNexus] == QuestStausTyp.Visable)
            {
                saveData.Quests[(int)QuestTyp.VerteidiegeNexus] = QuestStausTyp.Invisable;
                saveData.Quests[(int)QuestTyp.StartWave] = QuestStausTyp.Visable;
            }
        }

        /// <summary>
        /// Rebuilds the live array from a save. A shown quest raises a hidden-to-shown change so
        /// the UI lists it, while completed and hidden quests raise nothing.
        /// </summary>
        public void SpredSaveData(SaveData.Game saveData)
        {
            quests = new QuestStausTyp[QuestCount];
            for (int i = 0; i < saveData.Quests.Length; i++)
            {
                quests[i] = saveData.Quests[i];
                if (quests[i] == QuestStausTyp.Visable)
                    OnQuestChenged((QuestTyp)i, QuestStausTyp.Invisable, QuestStausTyp.Visable);
            }
            // Saves from an older, shorter enum get their new slots hidden; for example, 20 saved
            // entries with QuestCount 25 leave indexes 20 to 24 hidden.
            for (int i = saveData.Quests.Length; i < QuestCount; i++)
                quests[i] = QuestStausTyp.Invisable;

            // Needed because loading raises no change event for a hidden or completed StartWave,
            // so the arrow would otherwise keep its previous state.
            Refresh_arrow_startNextWave();
        }
        #endregion


        /// <summary>
        /// The arrow is active exactly while StartWave is shown.
        /// </summary>
        private void Refresh_arrow_startNextWave()
        {
            towerDefence.prefabManager.obj_arrow_startWave.SetActive(quests[(int)QuestTyp.StartWave] == QuestStausTyp.Visable);
        }

        /// <summary>
        /// Writes an all-hidden status array into the save only; the live array is built later by
        /// SpredSaveData.
        /// </summary>
        public void CreateNewGame(SaveData.Game saveData)
        {
            saveData.Quests = new QuestStausTyp[QuestCount];
            for (int i = 0; i < saveData.Quests.Length; i++)
                saveData.Quests[i] = QuestStausTyp.Invisable;
        }

        #region Refferences
        public UI.MainUI mainUI { get; }
        private readonly TowerDefence towerDefence;

        public QuestManager(UI.MainUI MainUI, TowerDefence towerDefence)
        {
            mainUI = MainUI;
            this.towerDefence = towerDefence;
        }
        #endregion


        #region Events  

        /// <summary>
        /// CompleteQuestWhenVisable completes only quests the player can already see, so actions
        /// taken before a quest appears do not count.
        /// </summary>
        public void OnAnyBankUpgraded()
        {
            CompleteQuestWhenVisable(QuestTyp.UpgradeBank);
        }

        public void OnChunnkBought()
        {
            // Completed regardless of visibility, then MoveNexus is revealed on the purchase that
            // brings the unlocked chunk count to exactly 2.
            SetStatusOfQuest(QuestTyp.BuyNewChunk, QuestStausTyp.Compleded);

            if (GetChunckCount == 2)
            {
                SetStatusOfQuest(QuestTyp.MoveNexus, QuestStausTyp.Visable);
            }
        }

        public void StartHoverMode(PlacabledObject obj)
        {
            if (obj is Nexus)
            {
                // Starting to hover the Nexus counts as moving it.
                CompleteQuestWhenVisable(QuestTyp.MoveNexus);
            }
        }

        public void OnPlaceBuildingDown(PlacabledObject obj)
        {
            if (obj is Bank)
            {
                CompleteQuestWhenVisable(QuestTyp.PlaceBank);
            }
        }

        public void OnBuyFarm(int farmGroupIdx, long farmCount)
        {
            CompleteQuestWhenVisable(QuestTyp.BuyFirstFarm);
        }


        public void OnAccuChanges(bool Empty)
        {
            // An empty accumulator before any construction worker is bought reveals both energy
            // quests unless they are already completed.
            if (Empty && ConstructionWorkerLvl == 0)
            {
                ActivateQuestWhenNotCompleted(QuestTyp.BuyFirstSolarPannel, bedingungZumActivieren: true);
                ActivateQuestWhenNotCompleted(QuestTyp.UpgradeFirstAccu, bedingungZumActivieren: true);
            }
        }

        public void OnSolarPannelGetsBought()
        {
            // The energy popup opens only when this purchase completed the quest just now and
            // exactly two solar cells exist.
            if (CompleteQuestWhenVisable(QuestTyp.BuyFirstSolarPannel))
                if (GetSolarCellsCount == 2)
                        mainUI.EnergiePopupTutorial.MainOpenUI();            
        }
        public void On_UpgradeDroneCapacity()
        {
            CompleteQuestWhenVisable(QuestTyp.UpgradeFirstDroneCapacity);
        }
        public void On_AccuUpgradet()
        {
            CompleteQuestWhenVisable(QuestTyp.UpgradeFirstAccu);
        }

        public void On_AnyTowerUpgrades_EnergyCapacity()
        {
            // Any energy-capacity upgrade reveals the drone-capacity quest and completes the
            // tower-energy quest if it is shown.
            ActivateQuestWhenNotCompleted(QuestTyp.UpgradeFirstDroneCapacity, bedingungZumActivieren: true);
            CompleteQuestWhenVisable(QuestTyp.UpgradeEnergyVolumeInTower);
        }
        public void OnBuyNewDrone()
        {
            SetStatusOfQuest(QuestTyp.BuySecondDrone, QuestStausTyp.Compleded);
        }
        /// <summary>
        /// The wave and lvl arguments are not read; the wave index and metallic-enemy check come
        /// from waveManager's current state.
        /// </summary>
        public void On_WaveStops(bool succes, int wave, int lvl)
        {
            // The tower-energy quest is revealed only while at least one tower has no energy.
            ActivateQuestWhenNotCompleted(QuestTyp.UpgradeEnergyVolumeInTower, TowersWithNoEnergyCount > 0);

            // StartWave is offered again only for combined wave indexes 0 to 4, so it stops
            // reappearing after the fifth wave.
            if (GetCurrentWaveAndLvlIdx < 5)
                SetStatusOfQuest(QuestTyp.StartWave, QuestStausTyp.Visable);

            // A lost wave hides the defend quest instead of completing it.
            SetStatusOfQuest(QuestTyp.VerteidiegeNexus, staus: succes ? QuestStausTyp.Compleded : QuestStausTyp.Invisable);


            ActivateQuestWhenNotCompleted(QuestTyp.UnlockMetallicPenetration, HatKommendeWaveEinenMetallischenGegner);

        }
        public void On_StartWave(int wave, int lvl)
        {
            if (GetCurrentWaveAndLvlIdx < 5)
                SetStatusOfQuest(QuestTyp.VerteidiegeNexus, QuestStausTyp.Visable);
            SetStatusOfQuest(QuestTyp.StartWave, QuestStausTyp.Compleded);
        }
        public void OnUnlockBuilding(SO.Building building)
        {
            // Completes once a tower unlock leaves at least two towers unlocked.
            if (building is SO.Tower && GetUnlockedTowersCount >= 2)
            {
                SetStatusOfQuest(QuestTyp.UnlockSecondTower, QuestStausTyp.Compleded);
            }
        }
        public void OnBuyBuilding(SO.Building building)
        {
            if (building is SO.Bank)
            {
                SetStatusOfQuest(QuestTyp.BuyFirstBank, QuestStausTyp.Compleded);
                SetStatusOfQuest(QuestTyp.PlaceBank, QuestStausTyp.Visable);
            }
            // The second-drone quest appears on the purchase that brings the bought tower count to
            // exactly 3.
            if (building is SO.Tower && GetBoughtTowersCount == 3)
            {
                ActivateQuestWhenNotCompleted(QuestTyp.BuySecondDrone, bedingungZumActivieren: true);
            }
        }

        public void OnBuyNewConstructionWorkeer()
        {
            CompleteQuestWhenVisable(QuestTyp.BuyConstructionWorker);
        }

        public void OnAnyTowerUpgradesPowerup_MetallicPenetration()
        {
            SetStatusOfQuest(QuestTyp.UnlockMetallicPenetration, QuestStausTyp.Compleded);
        }
        #endregion

        #region LogicVariablen
        /// <summary>
        /// Read-only views into other managers; each is evaluated on every access, so the quest
        /// checks always see current values.
        /// </summary>
        private int GetUnlockedTowersCount => towerDefence.buildingManager.UnlocktTowersCount;
        public int GetUnlockedBankCount => towerDefence.buildingManager.UnlocktBankCount;
        private int GetBoughtTowersCount => towerDefence.buildingManager.BoughtTowersCount;
        public int GetBoughtBankCount => towerDefence.buildingManager.BoughtBankCount;
        private int GetPlacedTowersCount => towerDefence.buildingManager.PlacedTowersCount;
        private int GetPlacedBankCount => towerDefence.buildingManager.PlacedBankCount;
        private bool GetIsNexusPlacedDown => towerDefence.buildingManager.IsNexusPlacedDown;

        private bool CanUnlockTower => towerDefence.buildingManager.CanUnlockTower;
        private bool CanUnlockBank => towerDefence.buildingManager.CanUnlockBank;
        private bool CanBuyBank => towerDefence.buildingManager.CanBuyBank;
        private bool CanUpgradeAnyBank => towerDefence.buildingManager.CanUpgradeAnyBank;


        private double GetSolarCellsCount => towerDefence.energyManager.energy_SolarManager.SolarCount;
        private double GetAccuUpgradeLvl => towerDefence.energyManager.lvl_MaxEnergyAmount;

        private double GetDroneCount => towerDefence.energyManager.TotalDroneCount;
        private double GetDroneCapasityLvl => towerDefence.energyManager.lvl_DroneEnergyCapasity;

        private double ConstructionWorkerLvl => towerDefence.energyManager.energy_SolarManager.boughtBuilderLvl;
        private bool CanBuyNextConstructionWorker => towerDefence.energyManager.energy_SolarManager.CanBuy_NewBauarbeiter;
        private int TowersWithNoEnergyCount => towerDefence.buildingManager.TowersWithNoEnergyCount;

        private bool HatKommendeWaveEinenMetallischenGegner => towerDefence.waveManager.HatDieseWaveEinenMetallischenGegner(towerDefence.waveManager.Wave, towerDefence.waveManager.Level);

        /// <summary>
        /// Returns null when no first tower exists, which lets the caller tell "no tower" apart
        /// from "zero energy".
        /// </summary>
        private double? GetFirstTowerEnergyAmount()
        {
            var tower = towerDefence.buildingManager.FirstTower;

            if (tower != null)
                return tower.CurrentEnergy;

            return null;
        }


        private bool HatErsterTurmGenugStrom()
        {
            var first = GetFirstTowerEnergyAmount();
            // With no tower the result is false; otherwise the tower needs at least 50 energy.
            return first.HasValue && first.Value >= 50;
        }



        public bool GetIsWaveActive => towerDefence.waveManager.status != WaveManager.StatusTyp.Inactive;
        /// <summary>
        /// Wave and Level are 1-based, so Wave 1 Level 1 gives 0 and each level adds WAVE_COUNT;
        /// for example, Wave 3 Level 2 gives 2 + WAVE_COUNT.
        /// </summary>
        public int GetCurrentWaveAndLvlIdx => towerDefence.waveManager.Wave - 1 + (towerDefence.waveManager.Level - 1) * WaveManager.WAVE_COUNT;




        public int GetChunckCount => towerDefence.fogChunkManager.UnlockedChunkCount;
        public bool CanBuyChunk => towerDefence.fogChunkManager.CanBuyAnyChunk;



        public double GetGoldAmount => towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.Gold);
        public double GetMetallAmount => towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        public double GetScrapMetallAmount => towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.ScrapMetal);



        public bool GetCanUnlockNextFarmGroup => towerDefence.farmGroupManager.CanUnlockNextFarmGroup;
        public long GetFirstFramGroupCount => towerDefence.farmGroupManager.FirstFarmCount;



        public bool IsBuyBuildingPannelOpen => mainUI.MasterMenu.IsUiOpen;
        public bool IsBuildingInventarPannelOpen => mainUI.BuildingInventar.IsUiOpen;

        #endregion


        public void Update()
        {
            CheckAllStatus();
        }

        /// <summary>
        /// Single point where status changes reach the quest UI; StartWave changes also resync the
        /// start-wave arrow.
        /// </summary>
        void OnQuestChenged(QuestTyp questTyp, QuestStausTyp oldStatus, QuestStausTyp newStatus)
        {
            mainUI.Quest.OnQuestChenged(questTyp, oldStatus, newStatus);

            if (questTyp == QuestTyp.StartWave)
                Refresh_arrow_startNextWave();
        }


        #region QuestLogic
        #region QuestTools
        /// <summary>
        /// Can only reveal, never hide. A completed quest stays completed, and re-revealing a shown
        /// quest raises no event.
        /// </summary>
        void ActivateQuestWhenNotCompleted(QuestTyp questTyp, bool bedingungZumActivieren)
        {
            if (!IsQuestCompleted(questTyp) & bedingungZumActivieren)
                SetStatusOfQuest(questTyp, QuestStausTyp.Visable);
        }


        /// <summary>
        /// Returns true only when this call moved the quest from shown to completed, which lets
        /// callers react to the first completion.
        /// </summary>
        bool CompleteQuestWhenVisable(QuestTyp questTyp)
        {
            if (IsQuestVisable(questTyp))
            {
                SetStatusOfQuest(questTyp, QuestStausTyp.Compleded);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes unconditionally but raises the change only on a real difference, so the per-frame
        /// calls from CheckAllStatus cost no UI work while nothing changes.
        /// </summary>
        void SetStatusOfQuest(QuestTyp questTyp, QuestStausTyp staus)
        {
            var oldValue = quests[(int)questTyp];
            quests[(int)questTyp] = staus;

            if (oldValue != staus)
                OnQuestChenged(questTyp, oldValue, staus);
        }

        /// <summary>
        /// Completion wins over visibility, and both false hides the quest; for example (true,
        /// false) gives Visable and (false, true) gives Compleded. Unlike
        /// ActivateQuestWhenNotCompleted, this overload can hide or un-complete a quest.
        /// </summary>
        void SetStatusOfQuest(QuestTyp questTyp, bool visableBedingung, bool completedBedingung)
        {
            SetStatusOfQuest(questTyp, completedBedingung ? QuestStausTyp.Compleded : visableBedingung ? QuestStausTyp.Visable : QuestStausTyp.Invisable);
        }

        QuestStausTyp GetStatus(QuestTyp questTyp)
        {
            return quests[(int)questTyp];
        }
        #region public

        /// <summary>
        /// True when every listed quest is completed; with an empty list, All returns true.
        /// </summary>
        public bool IsQuestCompleted(params QuestTyp[] questTyps)
        {
            return questTyps.All(q => quests[(int)q] == QuestStausTyp.Compleded);
        }


        public bool IsQuestVisable(QuestTyp questTyp)
        {
            return quests[(int)questTyp] == QuestStausTyp.Visable;
        }
        #endregion

        #endregion





        void CheckAllStatus()
        {
            // PlaceNexus is recomputed every frame. It is completed while the Nexus is placed
            // down, shown after the panel-closing quest is done and MoveNexus is not shown, and
            // hidden otherwise, so picking the Nexus up again reverts it.
            SetStatusOfQuest(QuestTyp.PlaceNexus,
                IsQuestCompleted(QuestTyp.CloseBuyNewBuilidingPannel) && !IsQuestVisable(QuestTyp.MoveNexus),
                GetIsNexusPlacedDown);


            // The first group runs as a chain in which each step is shown once the step before it
            // is completed and is completed from live state; the early return keeps every later
            // quest out until the group is closed.
            if (!IsQuestCompleted(QuestTyp.QuestGroup1))
            {
                SetStatusOfQuest(QuestTyp.UnlockFirstTower, GetUnlockedTowersCount == 0 ? QuestStausTyp.Visable : QuestStausTyp.Compleded);
                SetStatusOfQuest(QuestTyp.BuyFirstTower, IsQuestCompleted(QuestTyp.UnlockFirstTower), GetBoughtTowersCount > 0);
                // Completes only after the first tower is bought and the buy-building panel is
                // closed again.
                SetStatusOfQuest(QuestTyp.CloseBuyNewBuilidingPannel, IsQuestCompleted(QuestTyp.BuyFirstTower), IsQuestCompleted(QuestTyp.BuyFirstTower) && !IsBuyBuildingPannelOpen);
                SetStatusOfQuest(QuestTyp.PlaceYourFirstTower, IsQuestCompleted(QuestTyp.CloseBuyNewBuilidingPannel), GetPlacedTowersCount > 0);
                SetStatusOfQuest(QuestTyp.WaitTillEnergyIsDeliverd, IsQuestCompleted(QuestTyp.PlaceYourFirstTower), HatErsterTurmGenugStrom());

                // StartWave needs both the energy step and PlaceNexus completed, and it counts as
                // completed while a wave is active.
                SetStatusOfQuest(QuestTyp.StartWave, IsQuestCompleted(QuestTyp.WaitTillEnergyIsDeliverd, QuestTyp.PlaceNexus), GetIsWaveActive);
                // Because these steps are recomputed from live state and could fall back, the
                // whole chain is pinned to completed here and QuestGroup1 marks it done, so later
                // frames skip this block.
                if (IsQuestCompleted(QuestTyp.StartWave))
                {
                    SetStatusOfQuest(QuestTyp.QuestGroup1, QuestStausTyp.Compleded);
                    SetStatusOfQuest(QuestTyp.UnlockFirstTower, QuestStausTyp.Compleded);
                    SetStatusOfQuest(QuestTyp.BuyFirstTower, QuestStausTyp.Compleded);
                    SetStatusOfQuest(QuestTyp.CloseBuyNewBuilidingPannel, QuestStausTyp.Compleded);
                    SetStatusOfQuest(QuestTyp.PlaceYourFirstTower, QuestStausTyp.Compleded);
                    SetStatusOfQuest(QuestTyp.WaitTillEnergyIsDeliverd, QuestStausTyp.Compleded);
                    SetStatusOfQuest(QuestTyp.StartWave, QuestStausTyp.Compleded);

                }
                return;
            }


            // Chunk purchases are prompted only while fewer than 5 chunks are unlocked.
            if (CanBuyChunk && GetChunckCount < 5)
                SetStatusOfQuest(QuestTyp.BuyNewChunk, QuestStausTyp.Visable);



            if (CanBuyNextConstructionWorker && ConstructionWorkerLvl < 3)
                SetStatusOfQuest(QuestTyp.BuyConstructionWorker, QuestStausTyp.Visable);


            // The second-tower hint applies only while exactly one tower is unlocked.
            if (GetUnlockedTowersCount == 1)
                ActivateQuestWhenNotCompleted(QuestTyp.UnlockSecondTower, CanUnlockTower);

            ActivateQuestWhenNotCompleted(QuestTyp.BuyFirstBank, CanBuyBank);

            // The farm quest is offered only while the first farm group has no farms.
            if (GetFirstFramGroupCount == 0)
                ActivateQuestWhenNotCompleted(QuestTyp.BuyFirstFarm, GetCanUnlockNextFarmGroup);
            ActivateQuestWhenNotCompleted(QuestTyp.UpgradeBank, CanUpgradeAnyBank);
        }
        #endregion



        #region public

        /// <summary>
        /// Invisable is value 0, the enum default, so a newly allocated status array starts with
        /// every quest hidden.
        /// </summary>
        public enum QuestStausTyp
        {
            Invisable,
            Visable,
            Compleded
        }

        /// <summary>
        /// Values index the quests array and the saved arrays. Saves store statuses by position, so
        /// inserting a member anywhere but just before Count would shift saved statuses onto other
        /// quests.
        /// </summary>
        public enum QuestTyp
        {
            QuestGroup1,
            UnlockFirstTower,
            BuyFirstTower,
            CloseBuyNewBuilidingPannel,
            PlaceYourFirstTower,
            PlaceNexus,
            StartWave,
            VerteidiegeNexus,
            UnlockSecondTower,
            BuyNewChunk,

            BuyFirstSolarPannel,
            UpgradeFirstAccu,

            BuyFirstFarm,

            BuySecondDrone,
            UpgradeFirstDroneCapacity,


            PlaceBank,
            BuyFirstBank,

            UpgradeBank,



            MoveNexus,

            WaitTillEnergyIsDeliverd,


            UpgradeEnergyVolumeInTower,
            BuyConstructionWorker,
            UnlockMetallicPenetration,

            Count
        }
        #endregion



        /// <summary>
        /// One status per QuestTyp value, indexed by the enum's numeric value.
        /// </summary>
        private QuestStausTyp[] quests;


    }



}

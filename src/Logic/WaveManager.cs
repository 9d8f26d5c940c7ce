/*
 * Runs the wave cycle. A wave moves from Inactive to Active when started, then to EndOfWave when
 * all enemies die, the nexus dies or the player gives up, and back to Inactive after a delay.
 * Within a Level, Wave runs from 1 to WAVE_COUNT; a win advances it and a loss returns it to 1.
 * Starting and stopping a wave both reset bullets, enemies and the active grid, and both notify
 * every placed object and the quest manager. Wave, Level, StopNextWave and AutoStart are saved;
 * the status is not.
 */
using static SaveData;
using System; using Mono;
using System.Linq;
using UI;
using UnityEngine;
using static Logic.BuildingManager;
using static Logic.FogChunkManager;
using static Get.Time;
using static Logic.Tower;

namespace Logic
{
    public class WaveManager : ISaveable_Game
    {
        public const int WAVE_COUNT = 5;
        public const int LVL_COUNT = 5;
        /// <summary>
        /// Set to the most recently constructed WaveManager.
        /// </summary>
        public static WaveManager instance;

        public int Wave { get; private set; }
        public int Level { get; private set; }

        public StatusTyp status { get; private set; } = StatusTyp.Inactive;

        /// <summary>
        /// Suppresses the next automatic start only once, because StopWave clears it after its
        /// auto-start check.
        /// </summary>
        public bool StopNextWave;
        public bool AutoStart;


        private readonly EnemyManager enemyManager;
        private readonly PlacableObjectManager placableObjectManager;
        private readonly FlowFieldManager flowFieldManager;
        private readonly Towers.GlueGunBulletManager glueGunBulletManager;
        private readonly QuestManager questManager;
        private readonly MainUI mainUi;
        private readonly SoundManager soundManager;
        private readonly TowerDefence towerDefence;
        private readonly Towers.ShotGunVertiBullertManager shotGunVertiBullertManager;
        private readonly Towers.CracklerBomberBulletManager cracklerBomberBulletManager;
        private PlacingPlacableObjectManager placingPlacableObjectManager;
        private BuildingManager buildingManager;
        /// <summary>
        /// Calls StopWave after the delay that EndWave gives it. Update must keep ticking it, or
        /// the end of the wave never completes.
        /// </summary>
        private DelayFunction delayer_OnEndWave;

        public WaveManager(EnemyManager enemyManager, PlacableObjectManager placableObjectManager, FlowFieldManager flowFieldManager, Towers.ShotGunVertiBullertManager shotGunVertiBullertManager, Towers.CracklerBomberBulletManager cracklerBomberBulletManager, Towers.GlueGunBulletManager glueGunBulletManager, QuestManager questManager, MainUI mainUi,
                           SoundManager soundManager, TowerDefence towerDefence)
        {
            this.enemyManager = enemyManager;
            this.placableObjectManager = placableObjectManager;
            this.flowFieldManager = flowFieldManager;
            this.shotGunVertiBullertManager = shotGunVertiBullertManager;
            this.cracklerBomberBulletManager = cracklerBomberBulletManager;
            this.glueGunBulletManager = glueGunBulletManager;
            this.questManager = questManager;
            this.mainUi = mainUi;
            this.soundManager = soundManager;
            this.towerDefence = towerDefence;
            instance = this;
            delayer_OnEndWave = new DelayFunction(StopWave);
        }

        public void Bind(PlacingPlacableObjectManager placingPlacableObjectManager,
                         BuildingManager buildingManager)
        {
            this.placingPlacableObjectManager = placingPlacableObjectManager;
            this.buildingManager = buildingManager;
        }

        /// <summary>
        /// Returns true when any entry the enemy manager generates for that level and wave has its
        /// Item2 flag set.
        /// </summary>
        public bool HatDieseWaveEinenMetallischenGegner(int wave, int lvl)
        {
            EnemyManager.CreateWaveEnemyLevelsAndName(lvl, wave, out var list, out var _);
            return list.Any(x => x.Item2);
        }

        /// <summary>
        /// The delayer ticks in every state, so a pending StopWave still fires. Enemies and placed
        /// objects advance only while the wave is Active, so they freeze during EndOfWave.
        /// </summary>
        public void Update()
        {
            delayer_OnEndWave.Update();
            if (status is StatusTyp.Active)
            {
                enemyManager.Update();
                placableObjectManager.Update();
            }

        }

        public void UpdateRendering()
        {
            enemyManager.UpdateRendering();
        }
        /// <summary>
        /// Wave counts from 1 to WAVE_COUNT; stepping past the last wave wraps it to 1 and raises
        /// Level. Example: winning wave 5 of level 2 gives wave 1 of level 3.
        /// </summary>
        private void IncrementWave()
        {
            Wave++;

            if (Wave == WAVE_COUNT + 1)
            {
                Wave = 1;
                Level++;
            }

        }

        /// <summary>
        /// Clears the bullets and enemies, then restores the active grid from the complete grid
        /// before respawning the objects and recalculating the flow field.
        /// </summary>
        private void Reset()
        {
            glueGunBulletManager.RemoveAllBullets();
            shotGunVertiBullertManager.RemoveAllBullets();
            cracklerBomberBulletManager.RemoveAllBullets();
            enemyManager.ClearEnemys();

            //copiere die enties vom Standartgrid in das tempGrid
            placableObjectManager.gridControler.CoppyFromCompleteToActive();

            placableObjectManager.RespawnAll();
            flowFieldManager.Recalculate();
        }

        /// <summary>
        /// Besides AutoStart, this requires that no tower is low on energy and that auto-start is
        /// not blocked for this round; BlockAutoStartThisRound is cleared whenever a wave starts.
        /// </summary>
        public void TryAtuoStartNextWave()
        {
            if (AutoStart && buildingManager.TowersWithLowEnergyCount == 0 && !BlockAutoStartThisRound)
            {
                TryStartWave();
            }
        }

        /// <summary>
        /// Does nothing unless the status is Inactive, no placement hover mode is active and a
        /// nexus is placed. Reset runs before the enemies are created, so each wave starts on a
        /// cleared field.
        /// </summary>
        public void TryStartWave()
        {
            if (status is StatusTyp.Inactive)
            {
                if (placingPlacableObjectManager.HoverModeActiv)
                {
                    return;//man soll keine wave starten können, wenn man grade ein plazieren modus ist
                }

                if (!buildingManager.IsNexusPlaced())
                {
                    return;
                }

                status = StatusTyp.Active;
                DidLastRoundWin = false;
                BlockAutoStartThisRound = false;
                Reset();

                InformBuildingsThatRoundStarts();
                enemyManager.CreateWave(Level, Wave);

                questManager.On_StartWave(Wave, Level);
            }
        }

        /// <summary>
        /// The delay before StopWave depends on the cause: 0.5 seconds after a win, 1.5 seconds
        /// after the nexus dies, and none when giving up.
        /// </summary>
        public void On_AllEnemysAreDead()
        {
            EndWave(true, 0.5f);
        }

        public void On_NexusIsDead()
        {
            EndWave(false, 1.5f);
        }

        /// <summary>
        /// Giving up also sets StopNextWave, so the following StopWave does not auto-start another
        /// wave.
        /// </summary>
        public void TryGiveUp()
        {
            StopNextWave = true;
            EndWave(false, 0f);
        }

        public bool DidLastRoundWin { get; private set; }
        public bool BlockAutoStartThisRound;



        /// <summary>
        /// Acts only while the wave is Active, so a second end signal in the same wave is ignored.
        /// The WAVE_COUNT checks run before the counters change, so they refer to the wave just
        /// finished. With LVL_COUNT at 5, the demo end opens after winning wave 5 at level 4 or
        /// higher.
        /// </summary>
        private void EndWave(bool win, float time)
        {
            if (status is StatusTyp.Active)
            {
                DidLastRoundWin = win;
                soundManager.PlaySound(win ? SoundManager.SoundType.WinWave : SoundManager.SoundType.LoseWave);

                // Any tower without energy prevents the next automatic start.
                if (buildingManager.TowersWithNoEnergyCount > 0)
                {
                    StopNextWave = true;
                }
                status = StatusTyp.EndOfWave;
                mainUi.WinOrLoseAnimation.ActivateAnimation(win);

                //clear all Enemys
                enemyManager.Clear_CurrentEnemysCount();

                //bigCristall sound
                if (win && Wave == WAVE_COUNT)
                {
                    soundManager.PlaySound(SoundManager.SoundType.GetBigCristall);
                }

                if (win && Wave == WAVE_COUNT && Level >= LVL_COUNT - 1)
                {
                    StopNextWave = true;
                    towerDefence.mainUi.DemoEndsHere.Open();
                }


                if (win)
                {
                    IncrementWave();
                }
                else
                {
                    // A loss keeps the Level and restarts at wave 1.
                    Wave = 1;
                }

                towerDefence.bigCristallManager.OnWaveEnd();
                towerDefence.spawnZoneGfxManager.OnWaveEnd();
                mainUi.Clicker_TimeLine.OnEndWave();
                delayer_OnEndWave.Invoke(time);
            }
        }

        /// <summary>
        /// Valid only from EndOfWave; any other status throws. The buildings and the quest manager
        /// see Wave and Level already updated by EndWave. The lose info opens only after a loss at
        /// level 1 or lower with the tutorial enabled. The auto-start runs after the status is back
        /// to Inactive, so TryStartWave can accept it.
        /// </summary>
        private void StopWave()
        {
            if (status is not StatusTyp.EndOfWave)
            {
                throw new Exception("funktion sollte nur aufgeruffen werden, wenn ende der wave grade ist");
            }

            status = StatusTyp.Inactive;
            InformBuildingsThatRoundIsOver();
            questManager.On_WaveStops(DidLastRoundWin, Wave, Level);

            //start tut info
            if (!DidLastRoundWin && Level<=1 && towerDefence.settingsManager.ShowTutorial)
            {
                mainUi.YouLouseInfo.Open(true);
            }

            delayer_OnEndWave.Stop();
            Reset();

            if (!StopNextWave && AutoStart)
            {
                TryStartWave();
            }
            StopNextWave = false;
        }

        public void CollectSaveData(SaveData.Game saveData)
        {
            saveData.Wave = Wave;
            saveData.Level = Level;
            saveData.StopNextWave = StopNextWave;
            saveData.AutoStart = AutoStart;
        }

        public void SpredSaveData(SaveData.Game saveData)
        {
            Wave = saveData.Wave;
            Level = saveData.Level;
            StopNextWave = saveData.StopNextWave;
            AutoStart = saveData.AutoStart;
        }

        /// <summary>
        /// Sets the counters directly, without checking the status or the ranges.
        /// </summary>
        public void SetLvlAndWave(int lvl, int wave)
        {
            Wave = wave;
            Level = lvl;
        }
        private void InformBuildingsThatRoundIsOver()
        {
            foreach (var item in placableObjectManager.gridControler.CompleteGrid.placedObjects)
            {
                item.Inform_OnRoundIsOver(DidLastRoundWin);
            }
        }

        /// <summary>
        /// Iterates the objects of the complete grid rather than those of the active copy.
        /// </summary>
        private void InformBuildingsThatRoundStarts()
        {
            foreach (var item in placableObjectManager.gridControler.CompleteGrid.placedObjects)
            {
                item.Inform_OnRoundStart();
            }
        }

        public enum StatusTyp
        {
            Active, Inactive, EndOfWave
        }
    }
}

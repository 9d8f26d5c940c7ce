/*
 * Base for all towers: an energy store filled by AddEnergy and drained by ConsumeEnergy, a
 * capacity taken from the balancing table by level, a kill counter and a flag for hitting metallic
 * units. MaxEnergy is recalculated in MyInit, after loading save data, on Respawn and after a
 * capacity upgrade. Subclasses must set EnergyConsuptionAmount, since ConsumeEnergy throws while
 * it keeps its starting value of -1. While the store is empty, MyUpdate spawns a warning that
 * appears once until the next Respawn.
 */
using Mono;
using System;
using UI;
using Unity.VisualScripting;
using UnityEngine;

namespace Logic
{
    [Serializable]
    public abstract class Tower : Building
    {
        /// <summary>
        /// The base object is cast to the tower type, so it reads as null if it holds something
        /// else.
        /// </summary>
        public new SO.Tower Sobj { get => base.Sobj as SO.Tower; protected set => base.Sobj = value; }

        /// <summary>
        /// -1 marks a consumption that no subclass has set yet; ConsumeEnergy checks for it.
        /// </summary>
        public double EnergyConsuptionAmount { get; protected set; } = -1;

        public double CurrentEnergy { get; private set; }
        public double MaxEnergy { get; private set; }

        public int Level_MaxEnergy { get; private set; } = 1;
        /// <summary>
        /// Lets the empty-energy warning appear only once; only Respawn resets it.
        /// </summary>
        bool wurdeDieseWaveBereitsDieEnergyWarnunGesendet;







        public long KillCounter { get; protected set; }

        public bool CanShootAgainstMetallicUnits { get; protected set; }

        public bool CanBuy_ShootAgainstMetallicUnits { get => !CanShootAgainstMetallicUnits; }

        /// <summary>
        /// Energy as a share of capacity clamped to 0..1, e.g. 30 of 40 gives 0.75.
        /// </summary>
        public float CurrentProEnergy { get => Mathf.Clamp01((float)(CurrentEnergy / MaxEnergy)); }
        public double FreeEnergySpace { get => MaxEnergy - CurrentEnergy; }
        protected bool HasEnoughtEnergyForNextShot { get => CurrentEnergy > 0; }
        /// <summary>
        /// The 0.99 threshold lets a nearly full store count, e.g. 99.5 of 100.
        /// </summary>
        public bool HasFullEnergy { get => CurrentProEnergy >= 0.99f; }

        /// <summary>
        /// The level is loaded before RecalculateUpgrades so MaxEnergy matches it; the stored
        /// energy is taken over as it is.
        /// </summary>
        public virtual void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower data_Tower)
        {
            Level_MaxEnergy = data_Tower.Level_MaxEnergy;
            KillCounter = data_Tower.KillCounter;
            CurrentEnergy = data_Tower.CurrentEnergy;

            CanShootAgainstMetallicUnits = data_Tower.CanShootAgainstMetallicUnits;
            RecalculateUpgrades();
        }

        public override void MyInit()
        {
            base.MyInit();
            RecalculateUpgrades();
        }


        protected override void MyUpdate()
        {
            if (!HasEnoughtEnergyForNextShot)
            {
                TrySpawnNoEnergyWarningAnimation();
            }
        }

        public override void Respawn()
        {
            base.Respawn();
            wurdeDieseWaveBereitsDieEnergyWarnunGesendet = false;
            RecalculateUpgrades();
        }


        /// <summary>
        /// Overfilling is logged and capped at MaxEnergy, but the floating text still shows the
        /// amount passed in.
        /// </summary>
        public void AddEnergy(double energy)
        {
            CurrentEnergy += energy;
            if (CurrentEnergy > MaxEnergy)
            {
                Debug.LogError("Es wurde zu viel ernergie geleifert");
                CurrentEnergy = MaxEnergy;
            }

            mainUI.FlyingTextManager.SpawnText_TowerGetsEnergy(transform.position + new Vector3(0, 1.2f, 0), energy);
        }


        /// <summary>
        /// DIE MAX ENRGY WIRD HIER BERECHNET, man muss die funktion nur anticken, das die PowerUps mit eingerechnet werden 
        /// die EnergyConsuptionAmount muss in der jewileigne klasse abgeändert werden 
        /// </summary>
        void RecalculateUpgrades()
        {
            MaxEnergy = Balancing.TowerDefece.Tower.MaxEnergy(Level_MaxEnergy);
        }

        protected void ConsumeEnergy()
        {
            // Guards against a subclass that never set its consumption.
            if (EnergyConsuptionAmount < 0)
            {
                throw new Exception("EnegyConsuption muss in jedem turm in der funktion RecalculateUpgrades neu erechnet werden");
            }

            // With ConsumeEnergyOverTime the amount is a rate per second scaled by frame time,
            // e.g. 5 at deltaTime 0.02 drains 0.1; otherwise each call takes the full amount.
            CurrentEnergy -= EnergyConsuptionAmount * (this.Sobj.ConsumeEnergyOverTime ? Time.deltaTime : 1);

            // Clamping at zero makes HasEnoughtEnergyForNextShot false and keeps the share from
            // going negative.
            if (CurrentEnergy < 0)
            {
                CurrentEnergy = 0;
            }
        }

        void TrySpawnNoEnergyWarningAnimation()
        {
            if (wurdeDieseWaveBereitsDieEnergyWarnunGesendet)
            {
                return;
            }
            wurdeDieseWaveBereitsDieEnergyWarnunGesendet = true;

            // The warning object is created 3 units above the tower and is not kept by it.
            var gui = GameObject.Instantiate(prefabManager.instObj_TowerNoEnergyWarning);
            gui.transform.position = transform.position + new Vector3(0, 3, 0);
        }



        public bool TryUpgradeMaxEnergy()
        {
            // The price uses the current level. Level and MaxEnergy rise only when the metal is
            // taken, while CurrentEnergy stays as it was.
            if (inventar.TryTake(GetUpgradeMaxEnergyPrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_MaxEnergy++;
                RecalculateUpgrades();
                questManager.On_AnyTowerUpgrades_EnergyCapacity();
                return true;
            }
            return false;
        }

        public bool CanUpgradeMaxEnergy()
        {
            return GetUpgradeMaxEnergyPrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }



        /// <summary>
        /// The offset previews later levels, e.g. offset 1 prices the step after the next.
        /// </summary>
        public double GetUpgradeMaxEnergyPrice(int offset)
        {
            return Balancing.TowerDefece.Tower.PriceMaxEnergy(Level_MaxEnergy + offset);
        }


        /// <summary>
        /// Same offset rule as the price, for showing the capacity at a later level.
        /// </summary>
        public double GetMaxEnergy(int offset)
        {
            return Balancing.TowerDefece.Tower.MaxEnergy(Level_MaxEnergy + offset);
        }









        public void AddKillsCount(long count)
        {
            KillCounter += count;
        }


        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }







        /// <summary>
        /// Calling this twice throws, so callers check the flag first; it also informs the quest
        /// manager.
        /// </summary>
        public void GiveTowerTheAbilityToShootAgainstMetallicUnits()
        {
            if (CanShootAgainstMetallicUnits)
            {
                throw new Exception("Diese funktion darf nicht aufgeruffen werden, wenn beierts activiert");
            }

            CanShootAgainstMetallicUnits = true;
            questManager.OnAnyTowerUpgradesPowerup_MetallicPenetration();
            
        }

        /// <summary>
        /// The two checks are always opposites, since both read the same flag.
        /// </summary>
        public bool IsItPossibleTo_Give_TowerTheAbilityToShootAgainstMetallicUnits { get => !CanShootAgainstMetallicUnits; }
        public bool IsItPossibleTo_take_TowerTheAbilityToShootAgainstMetallicUnits { get => CanShootAgainstMetallicUnits; }
    }
}

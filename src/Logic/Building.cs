/*
 * Base for placed buildings with hit points. MaxHP comes from the balancing formula for the HP
 * level and the scriptable object, and Respawn refills HP to it. Damage that brings HP to zero
 * kills the building, which plays effects, calls the subclass hook OnBuildingDies, takes it off
 * the active grid and recalculates the flow field. Upgrading the HP level spends metal, and
 * Abbreißen demolishes the building through the building manager.
 */
using System;
using SO;
using UnityEngine;
using Mono;

namespace Logic
{
    [Serializable]
    public abstract class Building : PlacabledObject
    {
        public int Level_HP { get; private set; } = 1;
        public new SO.Building Sobj { get => base.Sobj as SO.Building; protected set => base.Sobj = value; }
        public double MaxHP { get; private set; }
        public double HP { get; private set; }
        public bool IsAlive { get; protected set; }


        public virtual void Respawn()
        {
            // Only buildings that are placed down come back alive; others are deactivated. MaxHP
            // is recomputed before HP is set, so a new level takes effect at the refill.
            IsAlive = IsObjectPlacedDown;
            gameObject.SetActive(IsAlive);
            RecalculateUpgrades();
            HP = MaxHP;
        }
        public override void MyInit()
        {
            base.MyInit();
            RecalculateUpgrades();
        }
        private void RecalculateUpgrades()
        {
            MaxHP = Balancing.TowerDefece.Building.HP(Level_HP, Sobj);
        }

        public void SpredSaveData(SaveData.Game.PlacabledObject.Building data)
        {
            Level_HP = data.Level_HP;
            RecalculateUpgrades();
        }

        public void TakeDemage(double demage)
        {
            // Damage is ignored while dead, so further hits cannot kill the building again before
            // the next Respawn.
            if (IsAlive)
            {
                soundManager.PlaySound(SoundManager.SoundType.BuildingTakeDemage, transform.position);
                HP -= demage;
                if (HP <= 0)
                {
                    IsAlive = false;
                    KillBuilding();
                    // The building has just left the active grid, so paths are recomputed around
                    // the freed cells.
                    flowFieldManager.Recalculate();
                }
            }
        }
        public void KillBuilding()
        {

            if (!IsObjectPlacedDown)
                new InvalidOperationException("Funktion sollte nicht aufgeruffen werden, wenn das objekt nicht plaziert ist");
            Spawn_ParticleDestroyed();
            OnBuildingDies();
            soundManager.PlaySound(SoundManager.SoundType.BuildingDestroyed, transform.position);
            // Only the active grid loses the building; the complete grid still holds it.
            gridController.ActivGrid.RemoveObj(this);
            gameObject.SetActive(false);
        }

        private void Spawn_ParticleDestroyed()
        {
            particleManager.Spawn_OnBuildingDestroyed(transform.position);
        }

        protected abstract void OnBuildingDies();

        public bool TryUpgradeMaxHP()
        {
            if (inventar.TryTake(GetUpgradeMaxHPPrice(0), Inventar.ResourceTyp.Metal))
            {
                // HP itself is not raised here; the new MaxHP is filled only by the next Respawn.
                Level_HP++;
                RecalculateUpgrades();
                return true;
            }
            return false;
        }
        public bool CanUpgradeMaxHP()
        {
            return GetUpgradeMaxHPPrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }
        public double GetUpgradeMaxHPPrice(int offest)
        {
            return Balancing.TowerDefece.Building.PriceHP(Level_HP + offest, Sobj);
        }
        public double GetMaxHp(int offest)
        {
            return Balancing.TowerDefece.Building.HP(Level_HP + offest, Sobj);
        }

        protected override void OnRoundIsOver(bool won) { }
        protected override void OnRoundStart() { }

        public void Abbreißen()
        {
            // Demolishing is refused while the building is being hovered.
            if (IsHovering) return;
            Spawn_ParticleDestroyed();
            RemoveObjFromCompleGrid();
            soundManager.PlaySound(SoundManager.SoundType.BuildingDestroyed, transform.position);
            buildingManager.DestroyBuilding(this);
        }
    }
}

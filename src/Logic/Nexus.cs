/*
 * The central building, whose death is reported to the wave manager. On each won round it drops a
 * fixed gold amount of 1 with icons and flying text. On wave 1 it also fires the confetti
 * component, which MyInit requires on the same GameObject and binds to this nexus.
 */
using System;
using UnityEngine;
using Mono;
namespace Logic
{
    public class Nexus : Building
    {
        NexusConfetti nexusConfetti;
        const double onRoundWin_goldDropAmount = 1;
        public new SO.Nexus Sobj { get => base.Sobj as SO.Nexus; protected set => base.Sobj = value; }
        protected override void MyUpdate() { }

        public override void MyInit()
        {
            base.MyInit();
            nexusConfetti = GetComponent<NexusConfetti>();
            // Fails at init rather than later, because a won round on wave 1 calls Fire on this
            // component.
            if (nexusConfetti == null) throw new Exception("script nicht gefinden");
            nexusConfetti.Bind(this, towerDefence);
        }


        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
            if (won)
            {

                SpawnGold(onRoundWin_goldDropAmount);
                SpawnText_plussGold(onRoundWin_goldDropAmount);
                if (waveManager.Wave == 1)
                    nexusConfetti.Fire();
            }
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }

        protected override void OnBuildingDies()
        {
            // Only the wave manager is told here; the rest of the death handling runs in
            // Building.KillBuilding.
            waveManager.On_NexusIsDead();
        }
        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Nexus data)
        {
        }



        void SpawnText_plussGold(double gold)
        {
            Vector3 pos = transform.position + new Vector3(0, 2f, 0);
            mainUI.FlyingTextManager.SpawnText_BankGenerateGold(pos, gold);
        }
        void SpawnGold(double amount)
        {
            towerDefence.itemColectManager2.SpawnGold_multipleIcons(transform.position + new Vector3(0, 4.5f, 0), amount);
        }
    }
}

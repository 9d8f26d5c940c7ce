/*
 * Lists one info slot per enemy type with its current alive count, hiding types the current level
 * has not reached yet, and hides the whole list while any of five other main panels is open.
 * ConnectToGame builds the slots, so it must run before Update.
 */
using Logic;
using SO;
using System;
using UnityEngine;

namespace UI
{
    public class EnemyInfoPannel : MonoBehaviour
    {
        [SerializeField]private GameObject mainObjPannel;
        [SerializeField] private GameObject prefabSlot;
        [SerializeField] private Transform gridParent;
        [SerializeField] private MainUI mainUI;
        //--------------------------------------------------
        EnemyManager enemyManager;
        TowerDefence towerDefence;
        EnemyInfoSlot[] slots;
        //--------------------------------------------------

        public void ConnectToGame(SO.Enemy[] enemysSobjs, EnemyManager enemyManager, TowerDefence towerDefence)
        {
            this.enemyManager = enemyManager;
            this.towerDefence = towerDefence; 


            // Slot i matches enemy type i, the same index used in CurrentEnemysCount.
            slots = new EnemyInfoSlot[enemysSobjs.Length];
            for (int i = 0; i < enemysSobjs.Length; i++)
            {
                SO.Enemy enemy = enemysSobjs[i];

                GameObject obj = Instantiate(prefabSlot);

                var compEnemyInfoSlot = obj.GetComponent<EnemyInfoSlot>();
                // A prefab without an EnemyInfoSlot component stops setup with an exception.
                if (compEnemyInfoSlot == null)
                {
                    throw new Exception("das geobj sollte den slot als komponent haben");
                }

                compEnemyInfoSlot.Init(enemy);
                obj.transform.SetParent(gridParent);
                // SetParent keeps the world transform by default, so the scale is reset to one
                // after parenting.
                obj.transform.localScale = Vector3.one;

                slots[i] = compEnemyInfoSlot;

            }
           
        }

        void Update()
        {
           bool isUnactiveMainObj = mainUI.BuildingInfo.IsPannelOpen ||
                mainUI.SolarPower.IsPannelOpen || mainUI.Akku.IsPannelOpen ||
                mainUI.DroneHangar.IsPannelOpen || mainUI.Chunk.IsPannelOpen;

            mainObjPannel.SetActive(!isUnactiveMainObj);


            for (int i = 0; i < slots.Length; i++)
            {
                EnemyInfoSlot slot = slots[i];
                slot.SetAliveCount(enemyManager.CurrentEnemysCount[i]);

                // A slot is hidden when its index is above the highest enemy type reached by this
                // level or earlier: if that value is 2, slots 3 and up are hidden.
                bool isHide = enemyManager.Get_IsMaxEnemyTypIdxInThisLvlOrBefore(towerDefence.waveManager.Level) < i;
                slot.Hide(isHide);
            }




        }



    }
}

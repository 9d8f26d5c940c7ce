/*
 * Shows campaign progress either as four season slots or, past level 20, as a single running wave
 * number. ConnectToGame must receive exactly four slots and hands each slot its index. After save
 * data is applied or a wave ends, RefreshData shows the matching panel and fills it from the wave
 * manager and the big crystal manager.
 */
using Logic;
using Sprache;
using System;
using TMPro;
using UnityEngine;

namespace UI
{
    public class Clicker_TimeLine : MonoBehaviour
    {
        [SerializeField] private Clicker_TimeLine_SlotBig[] bigSlots;
        [SerializeField] private TMP_Text txt_InfinityWave;
        [SerializeField] private GameObject objMainPannel_Timeline4Sesons;
        [SerializeField] private GameObject objMainPannel_TimelineInfinity;

        private TowerDefence towerDefence;

        bool isIninityMode => towerDefence.waveManager.Level > 20;

        //-------------------------------------

        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;

            // The panel has one slot per season, so any other count stops setup with an exception.
            if (bigSlots.Length != 4)
                throw new Exception("length muss 4 sein");

            for (int i = 0; i < bigSlots.Length; i++)
                bigSlots[i].Init(i, towerDefence);
        }
        //-------------------------------------
        public void AfterSpredSaveData()
        {
            RefreshData();
        }
        public void OnEndWave()
        {
            RefreshData();
        }
        private void RefreshData()
        {
            bool isSetInfinity = isIninityMode;

            objMainPannel_Timeline4Sesons.SetActive(!isSetInfinity);
            objMainPannel_TimelineInfinity.SetActive(isSetInfinity);

            if (isIninityMode)
                SetInfinity();
            else
                Set4Sesons();
        }


        private void Set4Sesons()
        {
            int cWave = towerDefence.waveManager.Wave;
            // Level within the current season, from 0 to 4: level 7 gives (7 - 1) % 5 = 1.
            int cLevel = (towerDefence.waveManager.Level - 1) % 5;
            int cCristalls = towerDefence.bigCristallManager.CurrentCristallIdx;

            for (int i = 0; i < bigSlots.Length; i++)
            {
                // Slots before the current crystal are shown full and those after it empty; only
                // the current slot shows level and wave.
                if (i == cCristalls)
                {
                    bigSlots[i].Set(cLevel, cWave);
                }
                else
                {
                    if (i < cCristalls)
                        bigSlots[i].SetAllCompleted();
                    else
                        bigSlots[i].SetAllNotCompleted();
                }
            }
        }
        public void SetInfinity()
        {
            // Counts rounds as five per level: level 21, wave 3 gives 20 * 5 + 3 = 103.
            int roundNumber = (towerDefence.waveManager.Level - 1) * 5 + towerDefence.waveManager.Wave;

            txt_InfinityWave.text = LanguageManager.To.Wave(roundNumber);
        }




    }
}

using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// One season of the timeline: five level slots, the last of which holds the season's crystal.
    /// </summary>
    public class Clicker_TimeLine_SlotBig : MonoBehaviour
    {
        [SerializeField] private Clicker_TimeLine_SlotLvl[] lvlSlots;

        public void Init(int seasonIdx, Logic.TowerDefence towerDefence)
        {
            // Set maps the level within the season (0 to 4) to the slot index.
            if (lvlSlots.Length != 5)
                throw new Exception("length muss 5 sein");

            for (int i = 0; i < lvlSlots.Length; i++)
                lvlSlots[i].Init(seasonIdx, i == lvlSlots.Length - 1, towerDefence);
        }

        /// <summary>
        /// Levels before levelInSeason show as done, the current one shows its wave (5 is the boss),
        /// and later ones stay empty.
        /// </summary>
        public void Set(int levelInSeason, int wave)
        {
            for (int i = 0; i < lvlSlots.Length; i++)
            {
                if (i < levelInSeason)
                    lvlSlots[i].SetWave(-2);
                else if (i == levelInSeason)
                    lvlSlots[i].SetWave(wave);
                else
                    lvlSlots[i].SetWave(-1);
            }
        }

        public void SetAllCompleted()
        {
            foreach (var slot in lvlSlots)
                slot.SetWave(-2);
        }

        public void SetAllNotCompleted()
        {
            foreach (var slot in lvlSlots)
                slot.SetWave(-1);
        }
    }
}

using Logic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Trailer recording. It is only connected to the game: Master.isTrailerModeActive is off, so
    /// nothing is recorded.
    /// </summary>
    public class Trailer_Clip1 : MonoBehaviour
    {
        private TowerDefence towerDefence;

        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
        }
    }
}

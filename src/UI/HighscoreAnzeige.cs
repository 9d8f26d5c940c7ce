/*
 * Shows the running game time. ConnectToGame stores the game, shows the panel and fills the label
 * at once, and every frame afterwards Update copies the game timer's formatted time into the
 * label.
 */
using Logic;
using TMPro;
using UnityEngine;

namespace UI
{
    public class HighscoreAnzeige : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] private TMP_Text txtAnzeige;
        
        private TowerDefence towerDefence;
        

        // ---------------------------------------

        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
            objMainPannel.SetActive(true);
            Update();
        }

        // Update is called once per frame
        void Update()
        {
            txtAnzeige.text = towerDefence.gameTimer.GetFormattedTime();
        }
    }
}

/*
 * Shows one tower's energy as a vertical bar. BindTower stores the tower and sets its icon, doing
 * nothing if the same tower is bound again. Update rescales the bar every frame while a tower is
 * bound.
 */
using Logic;
using SO;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TowerEnergy_TowerSlot : MonoBehaviour
    {

        [SerializeField] private Transform transLadebalken;
        [SerializeField] private Image Image;

        public RectTransform MyRecttransform { get; private set; } = null;
        public Logic.Tower Tower { get; private set; } = null;

        /// <summary>
        /// Reading this before BindTower throws, since Tower starts null.
        /// </summary>
        public float GetCurrentProEnergyFromTower { get { return Tower.CurrentProEnergy; } }
        private void Awake()
        {
            MyRecttransform = GetComponent<RectTransform>(); 
        }

        public void BindTower(Logic.Tower tower)
        {
            if (Tower == tower)
            {
                return; 
            }
            Tower = tower; 
            Image.sprite = tower.Sobj.Icon;  
        }

        private void Update()
        {
            if (Tower != null)
            {
                // Clamping keeps the bar within its full height: 1.3 becomes a full bar, and -0.2
                // becomes an empty one.
                float currentValue = Mathf.Clamp01(Tower.CurrentProEnergy); 
                transLadebalken.localScale = new Vector3(1, currentValue, 1); 
            }
           
        }
    }
}

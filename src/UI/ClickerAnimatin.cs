using UnityEngine;

namespace UI
{
    /// <summary>
    /// Particle feedback of the clicker's craft button.
    /// </summary>
    public class ClickerAnimatin : MonoBehaviour
    {
        [SerializeField] private ParticleSystem parti_Btn_craft;
        [SerializeField] private int emitCount_Btn_craft = 10;

        public void SpawnParti_Btn_craft()
        {
            parti_Btn_craft.Emit(emitCount_Btn_craft);
        }
    }
}

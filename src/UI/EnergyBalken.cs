/*
 * Draws the energy bar each frame from the energy manager and blinks an alarm bar while the charge
 * is low. ConnectToGame must run first, since Update reads the manager without a check and the
 * blink coroutine starts there.
 */
using Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class EnergyBalken : MonoBehaviour
    {
        private EnergyManager energyManager;
        [SerializeField] private TMP_Text txt_val;
        [SerializeField] private TMP_Text txt_pro;
        [SerializeField] private Transform transBalken;
        [SerializeField] private GameObject objAlarmBalken;

        bool signalOn;

        private const float alarmThreshold = 0.15f;
        private const float TotalBlinkDuration = 5f;
        private const float duration = 0.5f;
        private const float ProBlinkFaseDuration = .4f;

        //--------------------------------------

        public void ConnectToGame(EnergyManager energyManager)
        {
            this.energyManager = energyManager;

            StartCoroutine(Blinker());
        }

        void Update()
        {
            // The bar is scaled along z and clamped to 0..1, so values outside that range neither
            // stretch nor flip it.
            transBalken.localScale = new Vector3(1, 1, Mathf.Clamp01(energyManager.CurrentProEnergy));
            txt_pro.text = Get.ToString.Pro(energyManager.CurrentProEnergy);
            txt_val.text = Get.ToString.FormatedNumber(energyManager.CurrentEnergy);

            // Below 15 percent the alarm follows the blink flag; otherwise it stays off.
            if (energyManager.CurrentProEnergy < alarmThreshold)
            {
                objAlarmBalken.SetActive(signalOn);
            }
            else
            {
                objAlarmBalken.SetActive(false);
            }
        }
        private System.Collections.IEnumerator Blinker()
        {
            while (true)
            {
                yield return new WaitForSeconds(duration);
                // Flips every 0.5 seconds, giving one second per on-off cycle.
                signalOn = !signalOn;
            }
        }



    }
}

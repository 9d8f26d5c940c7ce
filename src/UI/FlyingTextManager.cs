/*
 * Shows short colored texts that float up from world positions and fade out. Each public
 * SpawnText_ method builds a colored message from localized text and prefabManager colors.
 * SpawnText then takes an object from the pool and records it with its world position. Update
 * moves each tracked text upward, projects it to the screen through the camera and fades it. After
 * five seconds it returns the object to the pool. Pooled objects need both a CanvasGroup and a
 * TextMeshProUGUI component.
 */
using Sprache;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace UI
{
    public class FlyingTextManager : MonoBehaviour
    {

        /// <summary>
        /// Item is a class, so the changes Update makes through its local variable persist in the
        /// list.
        /// </summary>
        private class Item
        {
            public GameObject obj;
            /// <summary>
            /// Life progress from 0 to 1 over LIVETIME seconds.
            /// </summary>
            public float proLive;
            public CanvasGroup canvasGroup;
            public Vector3 worldPos;


            public Item(GameObject obj, float proLive, CanvasGroup canvasGroup, Vector3 worldPos)
            {
                this.obj = obj;
                this.proLive = proLive;
                this.canvasGroup = canvasGroup;
                this.worldPos = worldPos;
            }
        }

        // Variablen   ------------------------------------------------------------------------------
        private const float LIVETIME = 5;
        /// <summary>
        /// World units per second, so over its five-second life a text rises 1.5 units.
        /// </summary>
        private const float Y_MOVEMENT_SPEED = 0.3f;
        private List<Item> currentFlyingTexts = new List<Item>();

        // Vorgefertigte     ------------------------------------------------------------------------
        [SerializeField] private Pool         pool;
        [SerializeField] private PrefabManager prefabManager;
        [SerializeField] private Camera        cam;


        //  Custom funktionen  ------------------------------------------------------------------------

        private void SpawnText(Vector3 worldPos, string txt)
        {
            var obj = pool.GetObj();

            currentFlyingTexts.Add(new Item(obj, 0, obj.GetComponent<CanvasGroup>(), worldPos));

            obj.GetComponent<TextMeshProUGUI>().text = txt;
        }
// Hook methods    ----------------------------------------------------------------------------------
        private void Update()
        {
            // Iterating backwards lets RemoveAt drop finished items without skipping the next one.
            for (int i = currentFlyingTexts.Count - 1; i >= 0; i--)
            {
                var item = currentFlyingTexts[i];

                // Dividing by LIVETIME brings progress to 1 after 5 seconds. The object then goes
                // back to the pool before it is moved again.
                item.proLive += Time.deltaTime / LIVETIME;
                if (item.proLive >= 1) {
                    pool.GiveBackObj(item.obj);
                    currentFlyingTexts.RemoveAt(i);
                    continue;
                }

                item.worldPos.y += Y_MOVEMENT_SPEED * Time.deltaTime;

                item.obj.transform.position = cam.WorldToScreenPoint(item.worldPos);

                // The square root of the remaining life keeps the text mostly visible until late:
                // proLive 0.75 gives alpha 0.5, and 0.96 gives 0.2.
                item.canvasGroup.alpha = Mathf.Pow(1 - item.proLive, 0.5f);
            }
        }


        // Public   ------------------------------------------------------------------------------------


        public void SpawnText_GebäudeKannNichtVerschobenWerden(Vector3 pos)
        {
            string txt = Get.UI.GenerateColoredText(
                (LanguageManager.To.FlyingText_GebäudeKannNichtVerschobenWerden(), prefabManager.Col_txt_Warning)
                );
            SpawnText(pos, txt);
        }
        public void SpawnText_GebäudeKannNachDerWelleVerschobenWerden(Vector3 pos)
        {
            string txt = Get.UI.GenerateColoredText(
                (LanguageManager.To.FlyingText_GebäudeKannNachDerWelleVerschobenWerden(), prefabManager.Col_txt_Warning)
                );
            SpawnText(pos, txt);
        }
        /// <summary>
        /// The number gets a plus sign and the highlight color, followed by the localized label in
        /// the main color. The two energy variants below differ only in their sign and label color.
        /// </summary>
        public void SpawnText_BankGenerateGold(Vector3 pos, double goldAmmount)
        {
            string txt = Get.UI.GenerateColoredText(
                ("+" + Get.ToString.FormatedNumber(goldAmmount), prefabManager.Col_txt_highlight),
                (LanguageManager.To.FlyingText_Gold(), prefabManager.Col_txt_main)
                );
            SpawnText(pos, txt);
        }
        public void SpawnText_TowerGetsEnergy(Vector3 pos, double energyAmount)
        {
            string txt = Get.UI.GenerateColoredText(
                ("+" + Get.ToString.FormatedNumber(energyAmount), prefabManager.Col_txt_highlight),
                (LanguageManager.To.FlyingText_Energy(), prefabManager.Col_txt_Energy)
                );
            SpawnText(pos, txt);
        }
        public void SpawnText_AkkuRemoveEnergy(Vector3 pos, double energyAmount)
        {
            string txt = Get.UI.GenerateColoredText(
                ("-" + Get.ToString.FormatedNumber(energyAmount), prefabManager.Col_txt_highlight),
                (LanguageManager.To.FlyingText_Energy(), prefabManager.Col_txt_Energy)
                );
            SpawnText(pos, txt);
        }
    }
}

/*
 * Shows the price of the fog chunk held in data and a buy button, both checked against the
 * FogChunkManager on each refresh. ConnectToGame stores the managers and closes the panel, and a
 * successful purchase closes it again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UIE;
using Debug = UnityEngine.Debug;
using Rnd = UnityEngine.Random;
using TMPro;
using static UnityEngine.GraphicsBuffer;
using Unity.Mathematics;
using static UnityEngine.UI.GridLayoutGroup;

namespace UI
{
    public class Chunk : ReferencePannel<Logic.FogChunkManager.Chunk>
    {
       
     
        [SerializeField] TMP_Text txtBtn_buy;
        [SerializeField] PrefabManager prefabManager;
        [SerializeField] Button btn_Buy;

        private Logic.FogChunkManager fogChunkManager;
        private Logic.Inventar inventar;


        protected override void LoopRefresh()
        {
            MainRefresh();

        }

        protected override void OnOpenRefresh()
        {
            MainRefresh();
        }

        protected override void OnCloseRefresh()
        {
        }

        private void Helper_setBtn_interactable(Button btn, bool interactable) { if (btn.interactable != interactable) btn.interactable = interactable; }

        private void MainRefresh()
        {
            // Price label and buy check both use data.ChunkPos, so they describe the same chunk.
            txtBtn_buy.text = Get.UI.GenerateColoredText((Get.ToString.FormatedNumber(fogChunkManager.GetPrice(data.ChunkPos)), prefabManager.Col_txt_main));
            Helper_setBtn_interactable(btn_Buy, fogChunkManager.CanBuyChunk(data.ChunkPos));
        }

        //BTNs
        public void BTN_Buy()
        {
            // Closes only when TryBuyChunk succeeds; otherwise the panel stays open.
            if (fogChunkManager.TryBuyChunk(data.ChunkPos))
            {
                MainCloseUI();
            }

        }

        /// <summary>
        /// Must run before any refresh, because MainRefresh reads fogChunkManager.
        /// </summary>
        public void ConnectToGame(Logic.FogChunkManager fogChunkManager, Logic.Inventar inventar)
        {
            this.fogChunkManager = fogChunkManager;
            this.inventar = inventar;
            MainCloseUI();
        }
    }
}

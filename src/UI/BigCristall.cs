/*
 * Shows a full-screen reveal for the current big crystal. OpenUi holds back the next wave, picks
 * the crystal sprite and the upgrade text, and restarts a short grow-and-burst animation that
 * Update plays each frame. The panel stays open until the OK button runs BTN_OK, which hides it
 * and calls the action that was handed to OpenUi. ConnectToGame must run before OpenUi or
 * TryGetInfoText, because both read the crystal manager it stores.
 */
using Sprache;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class BigCristall : MonoBehaviour
    {
        // Variablen   ----------------------------------------------------------------------------------------
        private const float ANIMATION_BANG_SPEED = 1.2f;

        /// <summary>
        /// Degrees per second for the spinning background. Update applies it to the time since the
        /// level loaded.
        /// </summary>
        [SerializeField] private float kristallBackroundRotationsSpeed = 20;
        // Vorgefertigte   ------------------------------------------------------------------------------------
        [SerializeField] private PrefabManager  prefabManager;
        [SerializeField] private GameObject     objMainPannel;
        [SerializeField] private Image          imgKristall, imgKristallBang;
        [SerializeField] private Transform      transKristallBackground;
        [SerializeField] private TMP_Text       txt_Head;
        [SerializeField] private Mono.SoundManager      soundManager;

        // Üblicherweiße nicht ablegbare Kinder   -------------------------------------------------------------
        private Logic.BigCristallManager bigCristallManager;

        // Zuhörer Methode    ---------------------------------------------------------------------------------
        private Action actionOnDone;

        //  Animation variablen   ---------------------------------------------------------------------------
        private float aniPro;
        /// <summary>
        /// aniPro runs from 0 to 1. OpenUi resets it to 0, and the animation stops once Update
        /// clamps it to exactly 1.
        /// </summary>
        private bool isAnimationActive => aniPro < 1;



        // Custom Methoden           -------------------------------------------------------------------------
        // ┣━━ Public   --------------------------------------------------------------------------------------
        public void ConnectToGame(Logic.BigCristallManager bigCristallManager)
        {
            this.bigCristallManager = bigCristallManager;
        }

        // Hooks Methoden           --------------------------------------------------------------------------
        void Start()
        {
            objMainPannel.SetActive(false);
        }
        public void OpenUi(Action actionOnDone, Logic.TowerDefence towerDefence)
        {
            // The crystal index is used as 1-based: index 1 selects element 0 of CristallsSprites
            // below.
            int idx = bigCristallManager.CurrentCristallIdx;

            towerDefence.waveManager.StopNextWave = true;

            this.actionOnDone = actionOnDone;
            imgKristall.sprite = prefabManager.CristallsSprites[idx - 1];
            imgKristallBang.sprite = imgKristall.sprite;

            aniPro = 0;
            objMainPannel.SetActive(true);
            imgKristallBang.gameObject.SetActive(true);

            // Both images start at zero scale so the animation grows them from nothing.
            imgKristall    .transform.localScale = Vector3.zero;
            imgKristallBang.transform.localScale = Vector3.zero;


            // Manageen ein zusätzlichen upgrade das der Spieler erhaltet
            txt_Head.text = TryGetInfoText(idx);
        }
        /// <summary>
        /// Returns null when this crystal level grants no upgrade, or when the upgrade's runtime
        /// type matches none of the switch cases. Otherwise it passes that upgrade's multiplier to
        /// the matching localized text.
        /// </summary>
        public string TryGetInfoText(int kristallIdx)
        {


            if (!bigCristallManager.IstCristallLvlEinUpgrade(kristallIdx)) return null;
            Logic.BigCristallManager.IUpgrade upgrade = bigCristallManager.GetUpgradeByIdx(kristallIdx);


            switch (upgrade)
            {
                case Logic.BigCristallManager.DropScrapMetallMultiplier  mana        : return LanguageManager.To.Upgrade_mehrMana(         mana        .multiplier);
                case Logic.BigCristallManager.TowerDemageMultiplier      towerDemage : return LanguageManager.To.Upgrade_MehrTowerDamage( towerDemage .multiplier);
                case Logic.BigCristallManager.SolarProductionMultiplier  solarStrom  : return LanguageManager.To.Upgrade_MehrSolarStrom(  solarStrom  .multiplier);
                default: break;
            }
            return null;
        }

        void Update()
        {
            // Scroll hintergrund
            transKristallBackground.transform.localEulerAngles = new Vector3(0, 0, Time.timeSinceLevelLoad * kristallBackroundRotationsSpeed);

            // Animation
            if (isAnimationActive)
            {
                aniPro += Time.deltaTime * ANIMATION_BANG_SPEED;
                // The clamp to exactly 1 makes the equality check below hide the burst image and
                // ends the animation.
                if (aniPro> 1) aniPro = 1;

                // Scaling by 2.5 makes the crystal reach full size at aniPro 0.4 (about 0.33 s),
                // where Min holds it. The burst copy keeps growing to 2.5 times its size while it
                // fades.
                float animPro2 = aniPro * 2.5f;
                imgKristall.transform.localScale     = Vector3.one * Mathf.Min(1, animPro2);
                imgKristallBang.transform.localScale = Vector3.one * animPro2;

                // Halbtranparentes Bang
                imgKristallBang.color = new Color(1, 1, 1, 1 - aniPro);


                if (aniPro == 1)
                {
                    imgKristallBang.gameObject.SetActive(false);
                }
            }

        }


        // Button Links methoden    ------------------------------------------------------------------------
        public void BTN_OK()
        {         
            objMainPannel.SetActive(false);

            // The panel is hidden before the callback runs, and a null callback is skipped.
            actionOnDone?.Invoke();
        }
    }

}

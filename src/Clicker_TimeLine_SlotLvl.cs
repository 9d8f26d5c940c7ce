/*
 * Drives one level slot on a timeline: SetWave turns a wave number into which label shows, the
 * background colour, whether the crystal icon shows and a target ring fill, then eases ring fill
 * and scale toward those targets. Init must run before SetWave, since it picks the season's two
 * background colours and decides whether this slot is a crystal level, and SetWave and
 * SetKristalVisability read both. OnPointerEnter opens the hover panel only while SetWave has made
 * the crystal visible. The tweeners are created lazily on the first SetWave that passes its guard.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Clicker_TimeLine_SlotLvl :MonoBehaviour
{
   
    [SerializeField] private Image img_ring;
    [SerializeField] private TMP_Text txtWave;
    [SerializeField] private GameObject objParentTxtWaves;
    [SerializeField] private GameObject objTxtBoss;

    [SerializeField] private Transform transScaler;
    [SerializeField] private Image img_background;

    [SerializeField] private Image img_Kristall;
    [SerializeField] private TMP_Text txt_hoverKristall;
    [SerializeField] private GameObject obj_hoverKristallPannel;

    /// <summary>
    /// Only one of each colour pair is used at a time, copied into BackgroundColor_Bestanden and
    /// BackgroundColor_NochNichtBestanden by Init according to the season index.
    /// </summary>
    [Header("sesong1")]
    [SerializeField] private Color BackgroundColor_Bestanden_sesong1;
    [SerializeField] private Color BackgroundColor_NochNichtBestanden_sesong1;
    [Header("sesong1")]
    [SerializeField] private Color BackgroundColor_Bestanden_sesong2;
    [SerializeField] private Color BackgroundColor_NochNichtBestanden_sesong2;
    [Header("sesong2")]
    [SerializeField] private Color BackgroundColor_Bestanden_sesong3;
    [SerializeField] private Color BackgroundColor_NochNichtBestanden_sesong3;
    [Header("sesong3")]
    [SerializeField] private Color BackgroundColor_Bestanden_sesong4;
    [SerializeField] private Color BackgroundColor_NochNichtBestanden_sesong4;

    private Color BackgroundColor_Bestanden;
    private Color BackgroundColor_NochNichtBestanden;

    private Tweany.TweanerFloat tweanerScale;
    private Tweany.TweanerFloat tweanerRing;

    /// <summary>
    /// Stays false unless istDasEinKristallLvl is true, because SetKristalVisability only writes it
    /// for crystal levels.
    /// </summary>
    private bool isKristallVisable;
    private bool istDasEinKristallLvl;




    /// <summary>
    /// Starts at a value no real wave uses, so the first SetWave call passes the repeat guard.
    /// </summary>
    private int currentWave = -999;
    /// <summary>
    /// Wave 5 shows the boss label at 5/6 fill; -2 sets the Bestanden colour, full ring and
    /// crystal; -1 shows no text and an empty ring; 0 throws; any other value shows its number.
    /// </summary>
    public void SetWave(int wave)
    {
        if (wave == currentWave)
            return;
        // Must run before the Ease calls below, since the tweeners are null until the first
        // accepted call.
        TrySetTweaners();
        currentWave = wave;

        bool textIsVissible = false;
        // Defaults applied first so every branch starts hidden and uncoloured; only the -2 branch
        // overrides both.
        img_background.color = BackgroundColor_NochNichtBestanden;
        SetKristalVisability(false);

        float ringFill;
        if (wave == 5)
        {
            objParentTxtWaves.SetActive(false);
            objTxtBoss.SetActive(true);
            textIsVissible = true;
            ringFill = 5f / 6f;
        }
        else if (wave == -2)
        {
            objParentTxtWaves.SetActive(false);
            objTxtBoss.SetActive(false);
            img_background.color = BackgroundColor_Bestanden;
            ringFill = 1;
            SetKristalVisability(true);


        }else if (wave == -1)
        {
            objParentTxtWaves.SetActive(false);
            objTxtBoss.SetActive(false);
            ringFill = 0;
        }
        else 
        {
            if(wave == 0)
                throw new Exception("Diese Wave gibt es nicht");

            objParentTxtWaves.SetActive(true);
            objTxtBoss.SetActive(false);
            txtWave.text = wave.ToString();
            textIsVissible = true;
            // Wave 3 gives 3/6 = 0.5; wave 7 gives 7/6, clamped to 1; a negative wave such as -3
            // gives -0.5, clamped to 0 while its number is still shown.
            ringFill = Mathf.Clamp01(wave / 6f);
        }
        // The scale target is 1 when a label is visible and 0 otherwise, which OnChangeScale maps
        // to full or 0.7 size.
        tweanerScale.Ease(null, textIsVissible? 1 : 0, TweanyTyp.EaseOutQuint, 3);
        tweanerRing.Ease(null, ringFill, TweanyTyp.EaseOutQuint, 3);
    }

    private void OnChangeScale(float t)
    {
        
        // Mathf.Lerp clamps t, so the slot scale stays between 0.7 (t = 0) and 1 (t = 1).
        float elasticT = Mathf.Lerp(0.7f, 1f , t);
        transScaler.localScale = Vector3.one * elasticT;
    }
    private void TrySetTweaners()
    {
        if(tweanerRing == null)
            tweanerRing = new Tweany.TweanerFloat(0f, OnChangeRing);
        if(tweanerScale == null)
            tweanerScale = new Tweany.TweanerFloat(0f, OnChangeScale);
    }
    private void OnChangeRing(float t)
    {
        img_ring.fillAmount = t;
    }
    /// <summary>
    /// Does nothing on slots Init did not mark as crystal levels, so their icon stays inactive.
    /// </summary>
    private void SetKristalVisability(bool on)
    {
        if(istDasEinKristallLvl)
        {
            img_Kristall.gameObject.SetActive(on);
            this.isKristallVisable = on;
        }
    }



    /// <summary>
    /// Can be called again: the crystal state is reset each time before being decided afresh.
    /// </summary>
    public void Init(int sesongIdx, bool istDasDasLetzteLvlDerSesong, Logic.TowerDefence towerDefence)
    {
        switch (sesongIdx)
        {
            case 0:
                BackgroundColor_Bestanden = BackgroundColor_Bestanden_sesong1;
                BackgroundColor_NochNichtBestanden = BackgroundColor_NochNichtBestanden_sesong1;
                break;
            case 1:
                BackgroundColor_Bestanden = BackgroundColor_Bestanden_sesong2;
                BackgroundColor_NochNichtBestanden = BackgroundColor_NochNichtBestanden_sesong2;
                break;
            case 2:
                BackgroundColor_Bestanden = BackgroundColor_Bestanden_sesong3;
                BackgroundColor_NochNichtBestanden = BackgroundColor_NochNichtBestanden_sesong3;
                break;
            case 3:
                BackgroundColor_Bestanden = BackgroundColor_Bestanden_sesong4;
                BackgroundColor_NochNichtBestanden = BackgroundColor_NochNichtBestanden_sesong4;
                break;
            // An unknown index only logs; the active colours keep whatever values they held
            // before.
            default:
                Debug.LogWarning("Ungültiger Saison-Index: " + sesongIdx);
                break;
        }

        istDasEinKristallLvl = false;
        isKristallVisable = false;
        obj_hoverKristallPannel.SetActive(false);
        img_Kristall.gameObject.SetActive(false);
        img_Kristall.sprite = null;

        if(istDasDasLetzteLvlDerSesong)
        {
            // Season index 0 becomes level number 1; the sprite lookup subtracts one again, so
            // index 0 reads CristallsSprites[0].
            int sesongLvlNumber = (sesongIdx + 1);
            bool upgradeIstNochNichtFreigeschaltet = towerDefence.bigCristallManager.IstCristallLvlEinUpgrade(sesongLvlNumber);
            if (upgradeIstNochNichtFreigeschaltet)
            {
                img_Kristall.sprite = towerDefence.mainUi.prefabManager.CristallsSprites[sesongLvlNumber -1];
                txt_hoverKristall.text = towerDefence.mainUi.BigCristall.TryGetInfoText(sesongLvlNumber);


                istDasEinKristallLvl = true;
            }
        }
    }

    /// <summary>
    /// With the crystal hidden, the panel is closed whatever enter says.
    /// </summary>
    public void OnPointerEnter(bool enter)
    {
        if(!isKristallVisable)
        {
            obj_hoverKristallPannel.SetActive(false);
            return;     
        }
        obj_hoverKristallPannel.SetActive(enter);
    }
}

/*
 * Shows one enemy type's sprite, alive count and stats, or masks them all until Hide(false) is
 * called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfoSlot : MonoBehaviour
{
    [SerializeField] private Image img;
    [SerializeField] private TMP_Text txt_enemyAliveCount;

    [SerializeField] private TMP_Text txt_hp;
    [SerializeField] private TMP_Text txt_speed;
    [SerializeField] private TMP_Text txt_ScrapMetal;
    private SO.Enemy sobj;

    /// <summary>
    /// isHidden starts false, so this Hide(true) passes the guard and masks the stats and blacks
    /// out the sprite on first use.
    /// </summary>
    public void Init(SO.Enemy sobj)
    {
        this.sobj = sobj;
        Hide(true);
        img.sprite = sobj.sprite;
    }

    public void SetAliveCount(int count)
    {
        // A count of zero clears the text instead of showing "0".
        if(count == 0)
        {
            txt_enemyAliveCount.text = "";
            return;
        }

        txt_enemyAliveCount.text = count.ToString();
    }
    private bool isHidden = false;
    public void Hide(bool hide)
    {
        // Skips work when the state is unchanged, so repeated calls do not rewrite the texts.
        if(isHidden == hide)
            return;

        isHidden = hide;
        img.color = hide? Color.black : Color.white ;
        // The displayed HP is InitialHpMuliplayer times 10, e.g. 2.5 shows as 25 before
        // formatting.
        txt_hp.text = hide? "???" : Get.ToString.FormatedNumber(sobj.InitialHpMuliplayer * 10f);
        txt_speed.text = hide? "???" : Get.ToString.Round(sobj.MovementSpeed, 1);
        txt_ScrapMetal.text = hide? "???" : Get.ToString.FormatedNumber(sobj.scrapMetallDropAmount);
    }
}

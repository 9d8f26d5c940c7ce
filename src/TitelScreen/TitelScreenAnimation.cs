/*
 * Plays the title screen intro. First the logo grows, the background tower grows toward its normal
 * size and the Bam graphic turns. Then the tower and Bam are hidden, the background colour fades
 * out and the logo moves from its start rect to its end rect. Start launches the first two tweens
 * with the same duration, and the logo tween's end callback starts the second phase. A static flag
 * makes only the first run take 3 seconds; later visits pass through the first phase in 0.01
 * seconds.
 */
using static Tweany;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TitelScreen
{
    public class TitelScreenAnimation : MonoBehaviour
    {
        [SerializeField]
        private GameObject mainObjPannel_SpashScreen;

        [SerializeField]  
        private float logoZoom = 1.1f;

        [SerializeField]       
        private float towerZoom = 0.9f;

        [SerializeField]
        private Color mainColorBackground;

        [SerializeField]
        private Image imgBackgroundColor;

        [SerializeField]
        private RectTransform rTrans_LogoStartPos;

        [SerializeField]
        private RectTransform rTrans_LogoEndPos;     
       
        [SerializeField]
        private RectTransform rTrans_Logo;
        
        [SerializeField]
        private RectTransform rTrans_BackgroundTower;

        [SerializeField]
        private Transform trans_Bam;

        #region logik
        private void Start()
        {
            mainObjPannel_SpashScreen.SetActive(true);

            float splashScreenAnimationTime = 0.01f;

            // The static flag survives scene reloads, so returning to the title screen jumps
            // almost straight to the second phase instead of replaying the slow zoom.
            if (!WurdeAnimationBereitsEinmalGespielt)
            {
                splashScreenAnimationTime = 3f;
                WurdeAnimationBereitsEinmalGespielt = true;
            }

            //logo wird dicker
            TweanerFloat tweanerLogoSlowZoom;
            tweanerLogoSlowZoom = new TweanerFloat(0f, OnLogoSlowZoom);
            // Only this tween has an end callback, so OnLogoSlowZoomEnd starts the second phase;
            // the Bam tween runs alongside it without one.
            tweanerLogoSlowZoom.Ease(0f, 1f, TweanyTyp.Linear, splashScreenAnimationTime, OnLogoSlowZoomEnd);

            TweanerFloat tweanyBackgrounTween;
            tweanyBackgrounTween = new TweanerFloat(0f, OnChange_Bam);
            tweanyBackgrounTween.Ease(0f, 1f, TweanyTyp.EaseOutBack, splashScreenAnimationTime);
        }

        private void OnChange_Bam(float t)
        {
            // At t = 1 the Bam graphic is turned -60 degrees around z. An overshooting ease such
            // as EaseOutBack briefly passes that angle before settling.
            trans_Bam.eulerAngles = new Vector3(0,0,-t*60);
        }

        private void OnBackgroundColorChanges(float t)
        {
            // Keeps the colour's rgb and fades only the alpha from 1 to 0, so t = 0.5 gives half
            // transparency whatever alpha mainColorBackground itself has.
            imgBackgroundColor.color = Color.Lerp(
            new Color(mainColorBackground.r, mainColorBackground.g, mainColorBackground.b, 1f),
            new Color(mainColorBackground.r, mainColorBackground.g, mainColorBackground.b, 0f),
            t);
        }
        private void OnLogoSlowZoom(float t)
        {
            // With the default values, t = 0.5 gives the logo a scale of 1.05 and the tower 0.95;
            // both reach their end values at t = 1.
            rTrans_Logo.transform.localScale = Vector3.one * Mathf.Lerp(1f, logoZoom, t);
            
            rTrans_BackgroundTower.transform.localScale = Vector3.one * Mathf.Lerp(towerZoom, 1f, t);
        }
        private void OnLogoSlowZoomEnd()
        {
            rTrans_BackgroundTower.gameObject.SetActive(false);
            trans_Bam.gameObject.SetActive(false);

            //Logo an Stelle teleportiehren
            CopyRectTransform(rTrans_LogoStartPos,rTrans_Logo);

            //Background auflösen
            TweanerFloat tweanyBackgroundColor;
            // The image is deactivated after 0.5 seconds, once fully transparent, while the logo
            // move runs for 1 second.
            tweanyBackgroundColor = new TweanerFloat(0, OnBackgroundColorChanges);
            tweanyBackgroundColor.Ease(0f, 1f, TweanyTyp.Linear, 0.5f, () => { imgBackgroundColor.gameObject.SetActive(false); });

            TweanerFloat tweanyLogoMoveUp;
            tweanyLogoMoveUp = new TweanerFloat(0, OnLogoMove);
            tweanyLogoMoveUp.Ease(0f, 1f, TweanyTyp.EaseInOutBack, 1);
        }
        private void OnLogoMove(float t)
        {
            LerpRectTransform(rTrans_LogoStartPos, rTrans_LogoEndPos, rTrans_Logo, t);
        }

        /// <summary>
        /// Interpolates every field that CopyRectTransform copies, so t = 0 reproduces the start
        /// rect exactly and the move continues without a jump from the snap in OnLogoSlowZoomEnd.
        /// Clamping cuts off values outside 0..1, as a back ease can give, so the logo never passes
        /// its start or end rect.
        /// </summary>
        private static void LerpRectTransform(RectTransform start, RectTransform end, RectTransform target, float t)
        {
            // t muss zwischen 0 und 1 liegen
            t = Mathf.Clamp01(t);

            // Werte individuell interpolieren
            target.anchoredPosition = Vector2.Lerp(start.anchoredPosition, end.anchoredPosition, t);
            target.sizeDelta = Vector2.Lerp(start.sizeDelta, end.sizeDelta, t);
            target.localScale = Vector3.Lerp(start.localScale, end.localScale, t);
            target.localRotation = Quaternion.Slerp(start.localRotation, end.localRotation, t); // unbedingt Quaternionen slerpen!
            // Anchors are interpolated together with anchoredPosition because anchoredPosition is
            // measured from the anchors. If only one moved, the logo would jump whenever the start
            // and end anchors differ.
            target.anchorMin = Vector2.Lerp(start.anchorMin, end.anchorMin, t);
            target.anchorMax = Vector2.Lerp(start.anchorMax, end.anchorMax, t);
            target.pivot = Vector2.Lerp(start.pivot, end.pivot, t);
        }


        private static void CopyRectTransform(RectTransform source, RectTransform target)
        {
            target.anchoredPosition = source.anchoredPosition;
            target.sizeDelta = source.sizeDelta;
            target.localScale = source.localScale;
            target.localRotation = source.localRotation;  // Rotation kopieren
            target.anchorMin = source.anchorMin;
            target.anchorMax = source.anchorMax;
            target.pivot = source.pivot;
        }
        #endregion
        #region deve
        /// <summary>Merkt sich, ob die Animation bereits einmal gespielt wurde, z.B. wenn aus dem Spiel zurück in den Title gegangen wird.</summary>
        private static bool WurdeAnimationBereitsEinmalGespielt = false;
        #endregion
    }

}

/*
 * Pulses an Image in a fixed orange-yellow and can hide itself after a delay; TimedHighlight shows
 * it for 3.5 seconds. The timer starts active at zero, so an instance enabled in the scene hides
 * on its first Update unless TimedHighlight ran first. SetActive(false) clears the timer, so a
 * later SetActive(true) keeps the highlight until it is turned off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Image), typeof(CanvasGroup))]
    public class Highlighter : MonoBehaviour
    {
        // Variablen   ---------------------------------------------------------------------------------
        private const float ANIMATION_SPEED = 1;
        private static Color color = new Color(1f, 0.7748438f, 0f, 1f);

        // Vertraute     -------------------------------------------------------------------------------
        private Image img;

        // Variablen   ---------------------------------------------------------------------------------
        bool deaktivateTimerActive = true;
        float timeToDeative = 0;
        float proAnimation = 0;

        //   Hook-Methoden    --------------------------------------------------------------------------
        void Start()
        {
            img = GetComponent<Image>();
        }
        void Update()
        {
            // Deaktivate Timer funktion
            if (deaktivateTimerActive)
            {
                timeToDeative -= Time.deltaTime;

                if (timeToDeative <= 0)
                {
                    SetActive(false);
                }
            }

            // Animations Zirkel
            proAnimation += Time.deltaTime * ANIMATION_SPEED;
            if (proAnimation >= 1)
            {
                proAnimation = 0;
            }

            Color tmpColor = color;
            // One cycle per second: the cosine maps progress 0 to alpha 0.8 and progress 0.5 to
            // alpha 0.2, then back.
            tmpColor.a = Mathf.Lerp(0.2f, 0.8f, Mathf.Cos(proAnimation * 2 * Mathf.PI) * 0.5f + 0.5f);
            img.color = tmpColor;
        }

        //    Selbst erstellte methoden    ------------------------------------------------------------------

        public void SetActive(bool active)
        {
            // Only deactivation touches the timer; activating keeps whatever timer state was set
            // before.
            if (!active ) deaktivateTimerActive = false;

            gameObject.SetActive(active);
        }


        public void TimedHighlight()
        {
            SetActive(true);
            deaktivateTimerActive = true;
            timeToDeative = 3.5f;
        }
    }
}

/*
 * Shows one quest entry with text, a progress bar, a check mark and a hover eye icon, and animates
 * it every frame. Show resets all progress, starts a blinking highlight and adds the slot to its
 * ElasticLayoutGroup. Done marks the quest complete. After that, Update grows the bar and shrinks
 * the check mark over barFillTime seconds, and hides the slot once the bar is full.
 */
using Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class QuestSlot : MonoBehaviour
    {
        [SerializeField] RectTransform rectTransform_Bar;
        [SerializeField] RectTransform rectTransform_Checker;
        [SerializeField] TMP_Text txt_Quest;
        [SerializeField] Image img_newQuestColor;
        [SerializeField] GameObject ogj_imgAuge;

        [SerializeField] Color color_newQuestColor;

        [SerializeField] float barFillTime;

        public RectTransform myRectTransform;
        public bool isVisable;
        /// <summary>
        /// currentPro is the animated progress between 0 and 1, and targetPro is where it moves to.
        /// Progress only moves while isComplete is set.
        /// </summary>
        float currentPro;
        float targetPro;
        bool isComplete;

        public QuestManager.QuestTyp QuestTyp;
        public ElasticLayoutGroup elasticLayoutGroup;

        public void Init()
        {
            Hide();

            ShowEye(false);

        }
        void ShowEye(bool active)
        {
            ogj_imgAuge.SetActive(active);
        }
        /// <summary>
        /// Drives the highlight blink. It grows by deltaTime / 5, so one blink sequence lasts five
        /// seconds, and the blink stops once the value passes 1.
        /// </summary>
        float proNew = 0;

        System.Action<bool> onHoverAction;
        public void BindInteraction(System.Action<bool> onHoverAction)
        {
            this.onHoverAction = onHoverAction;
        }
        public void SetText(string txt)
        {
            txt_Quest.text = txt;
        }

        public void Show()
        {
            proNew = 0;
            gameObject.SetActive(true);
            currentPro = 0;
            targetPro = 0;
            isComplete = false;

            RefreshBarScale();
            RefreshCheckerScale();

            isVisable = true;
            elasticLayoutGroup.AddChild(myRectTransform);
        }

        public void Done()
        {
            currentPro = 0f;
            targetPro = 1f;
            isComplete = true;


            // Setting this to 1 cuts the blink short. On the next frame it passes 1, BlinkLinear
            // clamps it to 1, and (1 * 5) % 1 is 0, so alpha ends at 0 and the blink stops.
            proNew = 1f;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            isVisable = false;
        }

        public void OnPointerEnter(bool enter)
        {
            onHoverAction?.Invoke(enter);
            // The eye icon only appears when a hover handler has been bound.
            if (onHoverAction != null)
            {
                ShowEye(enter);
            }
        }

        void Awake()
        {
            RefreshBarScale();
            RefreshCheckerScale();
            myRectTransform = GetComponent<RectTransform>();
        }
        void Update()
        {
            UpdatePro();

            if (proNew <= 1f)
            {
                proNew += Time.deltaTime / 5;
                float val = BlinkLinear(proNew, 5);
                color_newQuestColor.a = val;
                img_newQuestColor.color = color_newQuestColor;
            }
        }


        void UpdatePro()
        {
            if (isComplete && targetPro != currentPro)
            {
                if (currentPro < targetPro)
                {
                    currentPro += Time.deltaTime / barFillTime;
                    // Once the bar is full the slot hides itself. For example, with barFillTime 2
                    // this happens about two seconds after Done.
                    if (currentPro >= 1f)
                    {
                        currentPro = 1f;
                        Hide();
                    }
                }
                else
                {
                    currentPro -= Time.deltaTime / barFillTime;
                    if (currentPro <= 0f)
                    {
                        currentPro = 0f;
                    }
                }
                RefreshBarScale();
                RefreshCheckerScale();
            }
        }


        void RefreshCheckerScale()
        {
            rectTransform_Checker.gameObject.SetActive(isComplete);
            // The check mark starts at four times its size and shrinks to normal as the bar fills;
            // at progress 0.5 the scale is 2.5.
            rectTransform_Checker.localScale = Mathf.Lerp(4f, 1f, currentPro) * Vector3.one;
        }

        void RefreshBarScale()
        {
            Vector3 vec = rectTransform_Bar.localScale;
            vec.x = EaseOutQuad(currentPro);
            rectTransform_Bar.localScale = vec;
        }
        /// <summary>
        /// Fast start, slow finish: t = 0.5 gives 1 - 0.25 = 0.75, so the bar is three quarters
        /// wide halfway through.
        /// </summary>
        static float EaseOutQuad(float t) => 1 - (1 - t) * (1 - t);


        /// <summary>
        /// Triangle wave with the given number of blinks as t runs from 0 to 1. With 5 blinks, t =
        /// 0.05 gives cycle 0.25 and value 0.5, and t = 0.1 gives cycle 0.5 and the peak value 1.
        /// </summary>
        static float BlinkLinear(float t, int blinks)
        {
            t = Mathf.Clamp(t, 0f, 1f);

            float cycle = (t * blinks) % 1f; // Anzahl Blinkzyklen
            return cycle < 0.5f ? cycle * 2f : (1f - cycle) * 2f;
        }
    }
}

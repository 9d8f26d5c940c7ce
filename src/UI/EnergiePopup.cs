/*
 * Holds two popups: YouLouseInfo slides its panel between a resting y of 0 and -254.6 with a float
 * tween, and DemoEndsHere shows a panel whose OK button loads the title screen.
 */
using TMPro;
using static Tweany;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class YouLouseInfo : MonoBehaviour
    {
        private TweanerFloat tweanyPos;

        [SerializeField] private RectTransform rectTransform_mainPannel;
        private void Start()
        {
            tweanyPos = new TweanerFloat(0, OnPosChanges);
        }

        private void OnPosChanges(float t)
        {
            // Maps tween progress to height: t = 0.5 gives y = -127.3.
            float y = Get.Math.Lerp(0, -254.6f, t);
            rectTransform_mainPannel.anchoredPosition = new Vector2(rectTransform_mainPannel.anchoredPosition.x, y);
        }

        public void Open(bool  open)
        {
            // Opening eases out to 1; closing eases back to 0 with EaseInBack.
            tweanyPos.Ease(null, open ? 1 : 0, open ? TweanyTyp.EaseOutQuint : TweanyTyp.EaseInBack, 1f, null, 0f);
        }
        public void BTN_OK()
        {
            Open(false);
        }
    }

    public class DemoEndsHere : MonoBehaviour
    {
        [SerializeField] private GameObject  objMainPannel;
        private void Awake()
        {
            objMainPannel.SetActive(false);
        }

        public void Open()
        {
            objMainPannel.SetActive(true);
        }

        public void BTN_OK()
        {
            LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.TitleScreen);
        }
    }
}

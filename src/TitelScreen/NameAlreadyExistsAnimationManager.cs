/*
 * Fades a warning text out: Awake makes it active but fully transparent, and Show starts a
 * five-second EaseInQuad tween from 1 to 0. OnChange writes each tween value as the alpha of the
 * serialized color.
 */
using TMPro;
using static Tweany;
using UnityEngine;

/// <summary>
/// spielt für 5 sekunden eine animation
/// </summary>

namespace TitelScreen
{
    public class NameAlreadyExistsAnimationManager : MonoBehaviour
    {
        const float DURATION = 5f;

        private TweanerG<float> tweany;

        [SerializeField] private TMP_Text txt;
        [SerializeField] private Color color;

        private void Awake()
        {
            tweany = new TweanerG<float>(0, OnChange);
            txt.gameObject.SetActive(true);
            txt.color = new Color(0, 0, 0, 0);
        }

        public void Show() => tweany.Ease(1, 0, TweanyTyp.EaseInQuad, DURATION);

        private void OnChange(float t)
        {
            Color c = color;
            c.a = t;
            txt.color = c;

        }
    }
}

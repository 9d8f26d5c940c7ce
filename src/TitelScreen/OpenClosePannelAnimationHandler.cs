/*
 * Swings a panel around its local X axis: OnChange maps tween value 0 to 90 degrees and 1 to 0
 * degrees. Both open methods raise onOpenEvent and activate the object before easing, and Close
 * deactivates it only once its tween finishes, then runs the caller's action.
 */
using System;
using static Tweany;
using UnityEngine;
namespace TitelScreen
{

    public class OpenClosePannelAnimationHandler : MonoBehaviour
    {
        TweanerFloat tweaner;
        public Action onOpenEvent;


        private void Awake() => tweaner = new TweanerFloat(0, OnChange);

        public void OpenInstante()
        {
            onOpenEvent?.Invoke();
            gameObject.SetActive(true);
            // A near-zero duration plus one manual Update steps the tween at once instead of over
            // 0.2 s.
            tweaner.Ease(0, 1, TweanyTyp.EaseOutQuad, 0.0001f);
            tweaner.Update();


        }
        public void Opne()
        {
            onOpenEvent?.Invoke();

            gameObject.SetActive(true);
            tweaner.Ease(0, 1, TweanyTyp.EaseOutQuad, 0.2f);
        }

        public void Close(Action anAnimationEndAction)
        {
            tweaner.Ease(null, 0, TweanyTyp.EaseInQuad, 0.2f, () =>
            { gameObject.SetActive(false); anAnimationEndAction?.Invoke(); });

        }

        private void OnChange(float t)
        {
            var eulerAngles = Mathf.LerpUnclamped(90, 0, t);
            transform.localEulerAngles = new Vector3(eulerAngles, 0, 0);
        }
    }
}

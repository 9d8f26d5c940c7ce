/*
 * Runs frame-driven value tweens: the first Tweany component to awake becomes the static instance
 * and, on each Update, advances every tweener registered in its two sets. TweanerFloat animates a
 * float, and TweanerG<T> animates a float, double, Vector2, Vector3, Color or Quaternion; both
 * report values through an onChange callback. The constructor sends a first value, Ease starts a
 * run and registers the tweener, and Update adds deltaTime/duration to progress after an optional
 * delay, eases it and interpolates toward the target. A finished tweener leaves its set and then
 * calls its done action; Stop and Kill take it out early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tweany : MonoBehaviour
{
    /// <summary>
    /// Holds the float tweeners that are running, and each one here is advanced once per frame.
    /// Tweeners add themselves in Ease and remove themselves on completion, Stop or Kill, and they
    /// reach this private set through the static instance.
    /// </summary>
    HashSet<TweanerFloat> currentTweaners_Float = new HashSet<TweanerFloat>();
    /// <summary>
    /// Generic tweeners are kept in a set of their own because TweanerFloat does not derive from
    /// TweanerBase.
    /// </summary>
    HashSet<TweanerBase> currentTweaners_G = new HashSet<TweanerBase>();
    /// <summary>
    /// Only the first Tweany to awake sets this, and later components keep their own empty sets
    /// without replacing it. Every tweener goes through it, so Ease, Stop and Kill throw a
    /// NullReferenceException if no Tweany has awoken yet.
    /// </summary>
    static Tweany instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    public void Update()
    {
        // Iterate over a copy, because a tweener removes itself from the set when it finishes, and
        // its done-callback may add or remove tweeners; changing a HashSet during foreach throws.
        // One that a callback stopped or killed meanwhile is skipped.
        foreach (TweanerFloat teFl in currentTweaners_Float.ToList())
        {
            if (currentTweaners_Float.Contains(teFl)) teFl.Update();
        }
        foreach (TweanerBase te in currentTweaners_G.ToList())
        {
            if (currentTweaners_G.Contains(te)) te.Update();
        }
    }

    #region tweany funcs

    /// <summary>
    /// Maps linear progress x, from 0 at the start to 1 at the end, to the eased fraction used for
    /// interpolation. Every curve here gives 0 at x = 0 and 1 at x = 1 (the Back curves up to float
    /// rounding), so a finished run lands on its target. Any value the switch does not handle
    /// throws.
    /// </summary>
    private static float Ease(float x, TweanyTyp typ)
    {
        switch (typ)
        {
            case TweanyTyp.Linear: return x;
            case TweanyTyp.EaseInSine: return EaseInSine(x);
            case TweanyTyp.EaseOutSine: return EaseOutSine(x);
            case TweanyTyp.EaseInOutSine: return EaseInOutSine(x);
            case TweanyTyp.EaseInQuad: return EaseInQuad(x);
            case TweanyTyp.EaseOutQuad: return EaseOutQuad(x);
            case TweanyTyp.EaseInOutQuad: return EaseInOutQuad(x);
            case TweanyTyp.EaseInCubic: return EaseInCubic(x);
            case TweanyTyp.EaseOutCubic: return EaseOutCubic(x);
            case TweanyTyp.EaseInOutCubic: return EaseInOutCubic(x);
            case TweanyTyp.EaseInQuart: return EaseInQuart(x);
            case TweanyTyp.EaseOutQuart: return EaseOutQuart(x);
            case TweanyTyp.EaseInOutQuart: return EaseInOutQuart(x);
            case TweanyTyp.EaseInQuint: return EaseInQuint(x);
            case TweanyTyp.EaseOutQuint: return EaseOutQuint(x);
            case TweanyTyp.EaseInOutQuint: return EaseInOutQuint(x);
            case TweanyTyp.EaseInExpo: return EaseInExpo(x);
            case TweanyTyp.EaseOutExpo: return EaseOutExpo(x);
            case TweanyTyp.EaseInOutExpo: return EaseInOutExpo(x);
            case TweanyTyp.EaseInBack: return EaseInBack(x);
            case TweanyTyp.EaseOutBack: return EaseOutBack(x);
            case TweanyTyp.EaseInOutBack: return EaseInOutBack(x);
            default:
                throw new Exception("Keinen Typ gefunden");
        }

    }
    private static float EaseInSine(float x)
    {
        return 1 - (float)Math.Cos((x * Math.PI) / 2);
    }
    private static float EaseOutSine(float x)
    {
        return (float)Math.Sin((x * Math.PI) / 2);
    }
    private static float EaseInOutSine(float x)
    {
        // cos(πx) falls from 1 to −1 as x goes from 0 to 1, so −(cos − 1)/2 rises from 0 to 1 and
        // passes 0.5 at x = 0.5.
        return -(float)(Math.Cos(Math.PI * x) - 1) / 2;
    }
    private static float EaseInQuad(float x)
    {
        return x * x;
    }
    private static float EaseOutQuad(float x)
    {
        float helper = 1f - x;
        return 1 - (helper * helper);
    }
    private static float EaseInOutQuad(float x)
    {
        // For x >= 0.5, helper = 2 − 2x shrinks from 1 to 0 and mirrors the first half. At x = 0.5
        // both branches give 0.5 (2·0.25 and 1 − 1/2), and at x = 0.75 the result is 1 − 0.25/2 =
        // 0.875.
        float helper = -2f * x + 2f;
        return x < 0.5 ? 2 * x * x : 1 - (helper * helper) / 2;
    }



    private static float EaseInCubic(float x)
    {
        return x * x * x;
    }
    private static float EaseOutCubic(float x)
    {
        float helper = 1f - x;
        return 1f - helper * helper * helper;
    }
    private static float EaseInOutCubic(float x)
    {
        float helper = -2 * x + 2;
        return x < 0.5 ? 4 * x * x * x : 1 - (helper * helper * helper) / 2;
    }



    private static float EaseInQuart(float x)
    {
        return x * x * x * x;
    }
    private static float EaseOutQuart(float x)
    {
        float helper = 1 - x;
        return 1 - helper * helper * helper * helper;
    }
    private static float EaseInOutQuart(float x)
    {
        float helper = -2 * x + 2;
        // The leading factor is 2^(n−1) (2, 4, 8, 16 for the quad to quint curves), which makes
        // the first half reach exactly 0.5 at x = 0.5.
        return x < 0.5 ? 8 * x * x * x * x : 1 - (helper * helper * helper * helper) / 2;
    }



    private static float EaseInQuint(float x)
    {
        return x * x * x * x * x;
    }
    private static float EaseOutQuint(float x)
    {
        float helper = 1 - x;
        return 1 - helper * helper * helper * helper * helper;
    }
    private static float EaseInOutQuint(float x)
    {
        float helper = -2 * x + 2;
        return x < 0.5 ? 16 * x * x * x * x * x : 1 - (helper * helper * helper * helper * helper) / 2;
    }


    private static float EaseInExpo(float x)
    {

        // 2^(10x−10) is 2^−10, about 0.001, at x = 0 rather than zero, so the start is pinned to 0
        // here. At x = 1 it is 2^0 = 1.
        if (x == 0)
        {
            return 0;
        }
        return (float)Math.Pow(2, 10 * x - 10);
    }
    private static float EaseOutExpo(float x)
    {
        // 1 − 2^(−10x) only reaches 1 − 2^−10 at x = 1, so the end is pinned to 1.
        if (x == 1)
        {
            return 1;
        }
        return 1 - (float)Math.Pow(2, -10 * x);
    }
    private static float EaseInOutExpo(float x)
    {
        if (x == 0)
        {
            return 0;
        }
        if (x == 1)
        {
            return 1;
        }

        // Both halves give 0.5 at x = 0.5: 2^0/2 and (2 − 2^0)/2.
        return x < 0.5f ? (float)Math.Pow(2, 20 * x - 10) / 2 : (float)(2 - Math.Pow(2, -20 * x + 10)) / 2;
    }

    private static float EaseInBack(float x)
    {
        float c = 1.70158f;
        float c1 = x * x;
        // The result equals 2.70158x³ − 1.70158x². It is negative for 0 < x < about 0.63, so the
        // value first moves away from the target and then reaches 1 at x = 1.
        return 2.70158f * x * c1 - c * c1;
    }
    private static float EaseOutBack(float x)
    {
        float c1 = 2.70158f;
        float c3 = x - 1;
        float c4 = c3 * c3;
        // With c3 = x − 1, this is 1 + 2.70158·c3³ + 1.70158·c3², the ease-in curve mirrored. It
        // is 0 at x = 0 and 1 at x = 1, and it lies above 1 for x greater than about 0.37, so the
        // value overshoots the target and then settles on it.
        return 1 + c1 * c4 * c3 + 1.70158f * c4;
    }
    private static float EaseInOutBack(float x)
    {

        float c2 = 2 * x;
        float c3 = c2 - 2;

        // c2 = 2x runs from 0 to 2 and c3 = 2x − 2 from −2 to 0, and 3.5949094 is 2.5949094 plus
        // 1. At x = 0.5 the second branch gives (1·(−3.5949094 + 2.5949094) + 2)/2 = 0.5.
        return x < 0.5f ? c2 * c2 * (3.5949094f * c2 - 2.5949094f) / 2 : (c3 * c3 * (3.5949094f * c3 + 2.5949094f) + 2) / 2;
    }
    #endregion


    /// <summary>
    /// Lets one set hold generic tweeners of different T, which the manager advances through Update
    /// alone.
    /// </summary>
    public abstract class TweanerBase
    {
        public abstract void Update();
    }

    /// <summary>
    /// The struct constraint makes T? in Ease a nullable value. Only the six types handled in
    /// SetLerpAndComparerFunctions work; any other T throws from the constructor.
    /// </summary>
    public class TweanerG<T> : TweanerBase where T : struct
    {
        float duration;
        TweanyTyp tweanyTyp;
        T start, target;
        Action actionDone;
        /// <summary>
        /// Linear progress from 0 to 1, advanced in Update and clamped at 1.
        /// </summary>
        float currentPro;
        /// <summary>
        /// isAvtive is true from Ease until the run finishes. isKilled is set once by Kill, and
        /// after that Ease and Update throw.
        /// </summary>
        bool isAvtive, isKilled;
        readonly Action<T> onChange;
        /// <summary>
        /// The last interpolated value, used as the start when Ease gets a null start.
        /// </summary>
        private T currentVal;
        /// <summary>
        /// The last value passed to onChange, used to skip repeat notifications.
        /// </summary>
        private T lastSendVal;
        /// <summary>
        /// Seconds left before progress starts, counted down in Update.
        /// </summary>
        private float delay;
        public TweanerG(T start, Action<T> onChange)
        {
            this.start = start;
            this.onChange = onChange;

            // The delegates must exist before SetValue uses them. The forced call then sends a
            // first value to onChange before any Ease.
            SetLerpAndComparerFunctions();
            SetValue(true);
        }
        private Func<T, T, float, T> lerpFunc;
        private Func<T, T, bool> comparer;
        /// <summary>
        /// Picks the delegates once, so SetValue needs no type checks per frame. Casting through
        /// object turns T into the concrete type and back, boxing on each call, and comparer
        /// returns true when the two values differ. float and double interpolate unclamped, so Back
        /// curves overshoot, while Unity's Vector2, Vector3, Color and Quaternion Lerp clamp t to
        /// [0,1].
        /// </summary>
        private void SetLerpAndComparerFunctions()
        {
            if (typeof(T) == typeof(float))
            {
                lerpFunc = (T a, T b, float t) => (T)(object)Mathf.LerpUnclamped((float)(object)a, (float)(object)b, t);
                comparer = (T a, T b) => ((float)(object)a != (float)(object)b);
            }
            else if (typeof(T) == typeof(double))
            {
                lerpFunc = (T a, T b, float t) => (T)(object)((double)(object)a + ((double)(object)b - (double)(object)a) * t);
                comparer = (T a, T b) => ((double)(object)a != (double)(object)b);
            }
            else if (typeof(T) == typeof(Vector2))
            {
                lerpFunc = (T a, T b, float t) => (T)(object)Vector2.Lerp((Vector2)(object)a, (Vector2)(object)b, t);
                comparer = (T a, T b) => !((Vector2)(object)a).Equals((Vector2)(object)b);
            }
            else if (typeof(T) == typeof(Vector3))
            {
                lerpFunc = (T a, T b, float t) => (T)(object)Vector3.Lerp((Vector3)(object)a, (Vector3)(object)b, t);
                comparer = (T a, T b) => !((Vector3)(object)a).Equals((Vector3)(object)b);
            }
            else if (typeof(T) == typeof(Color))
            {
                lerpFunc = (T a, T b, float t) => (T)(object)Color.Lerp((Color)(object)a, (Color)(object)b, t);
                comparer = (T a, T b) => !((Color)(object)a).Equals((Color)(object)b);
            }
            else if (typeof(T) == typeof(Quaternion))
            {
                lerpFunc = (T a, T b, float t) => (T)(object)Quaternion.Lerp((Quaternion)(object)a, (Quaternion)(object)b, t);
                comparer = (T a, T b) => !((Quaternion)(object)a).Equals((Quaternion)(object)b);
            }
            else
            {
                throw new NotSupportedException($"Lerp and comparison not supported for type {typeof(T)}");
            }
        }


        /// <summary>
        /// Starts or restarts a run from progress 0. A null start continues from currentVal, so
        /// retargeting mid-run begins where the value is now instead of jumping. duration must be
        /// positive because Update divides by it.
        /// </summary>
        public void Ease(T? start, T target, TweanyTyp tweanyTyp, float duration, Action actionDone = null, float delay = 0)
        {

            if (isKilled) { throw new Exception("TweanerFloat wurde berits gekillt"); }
            if (duration <= 0) { throw new Exception("duration muss größer 0 sein"); }



            isAvtive = true;
            currentPro = 0f;
            this.delay = delay;

            if (start != null)
            {
                this.start = start.Value;
            }
            else
            {
                this.start = currentVal;
            }

            this.target = target;
            this.duration = duration;
            this.tweanyTyp = tweanyTyp;
            this.actionDone = actionDone;

            if (!instance.currentTweaners_G.Contains(this))
            {
                instance.currentTweaners_G.Add(this);
            }

            // Reports the value at progress 0, but only if it differs from the last one sent.
            SetValue(false);

        }

        /// <summary>
        /// Removes the tweener from the set and marks it dead. isAvtive is left as it is, but
        /// nothing advances a tweener outside the set, and any later Ease, Update or Kill throws.
        /// </summary>
        public void Kill()
        {
            if (isKilled)
            {
                throw new Exception("TweanerFloat wurde berits gekillt");
            }



            instance.currentTweaners_G.Remove(this);
            isKilled = true;
        }
        /// <summary>
        /// Taking the tweener out of the set freezes it at its current value, and a later Ease
        /// restarts it. With scipToEnd, progress is set to 1 and Update runs once; it clamps back
        /// to 1, reports the target value and invokes actionDone. If the run has already finished,
        /// isAvtive is false and that Update does nothing.
        /// </summary>
        public void Stop(bool scipToEnd)
        {

            instance.currentTweaners_G.Remove(this);


            if (scipToEnd)
            {
                currentPro = 1f;
                this.Update();
            }
        }
        public override void Update()
        {
            if (isKilled)
            {
                throw new Exception("TweanerFloat wurde berits gekillt");
            }
            if (isAvtive)
            {

                // The frame on which delay reaches zero or below still returns, and the remainder
                // is not added to progress. For example, delay 0.5 with 0.2 s frames gives 0.3,
                // 0.1 and −0.1, and progress starts on the fourth frame.
                if (delay > 0)
                {
                    delay -= Time.deltaTime;
                    return;
                }

                // For example, duration 2 with 0.5 s frames gives 0.25, 0.5, 0.75 and 1.0, so the
                // target is reached on the fourth frame.
                currentPro += Time.deltaTime / duration;
                bool isDone = false;
                // The tweener leaves the set and turns inactive before actionDone runs. This way a
                // callback that calls Ease again re-registers and reactivates it, and this removal
                // does not undo that.
                if (currentPro >= 1f)
                {
                    currentPro = 1f;
                    isAvtive = false;
                    isDone = true;
                    instance.currentTweaners_G.Remove(this);
                }

                SetValue(false);

                if (isDone)
                {
                    actionDone?.Invoke();
                }
            }
        }

        /// <summary>
        /// Recomputes the value from the current progress and sends it even when it has not
        /// changed.
        /// </summary>
        public void TriggerAction()
        {
            SetValue(true);
        }

        private void SetValue(bool forceUpdate)
        {
            // Qualified with Tweany because the nested class's own Ease methods would otherwise
            // hide the static easing function.
            float valueChange = Tweany.Ease(currentPro, tweanyTyp);
            currentVal = lerpFunc(start, target, valueChange);

            if (forceUpdate || comparer(lastSendVal, currentVal))
            {
                lastSendVal = currentVal;
                onChange(currentVal);
            }
        }


    }



    /// <summary>
    /// Has the same lifecycle as TweanerG&lt;float&gt;, but it interpolates with Get.Math.Lerp and
    /// uses a set of its own.
    /// </summary>
    public class TweanerFloat
    {
        float duration;
        TweanyTyp tweanyTyp;
        float start, target;
        Action actionDone;
        float currentPro;
        bool isAvtive, isKilled;
        readonly Action<float> onChange;
        private float currentVal;
        /// <summary>
        /// NaN compares unequal to every float, so the first unforced SetValue always sends.
        /// </summary>
        private float lastSendVal = float.NaN;
        private float delay;

        public TweanerFloat(float start, Action<float> onChange)
        {
            this.start = start;
            this.onChange = onChange;
            SetValue(true);
        }

        public void Ease(float? start, float target, TweanyTyp tweanyTyp, float duration, Action actionDone = null, float delay = 0)
        {

            if (isKilled) { throw new Exception("TweanerFloat wurde berits gekillt"); }
            if (duration <= 0) { throw new Exception("duration muss größer 0 sein"); }



            isAvtive = true;
            currentPro = 0f;
            this.delay = delay;

            if (start != null)
            {
                this.start = start.Value;
            }
            else
            {
                this.start = currentVal;
            }

            this.target = target;
            this.duration = duration;
            this.tweanyTyp = tweanyTyp;
            this.actionDone = actionDone;

            if (!instance.currentTweaners_Float.Contains(this))
            {
                instance.currentTweaners_Float.Add(this);
            }

            SetValue(false);

        }

        /// <summary>
        /// Continues from the current value, with no done action and no delay.
        /// </summary>
        public void Ease(float targetValue, TweanyTyp tweanyTyp, float duration)
        {
            Ease(null, targetValue, tweanyTyp, duration);
        }

        public void Kill()
        {
            if (isKilled)
            {
                throw new Exception("TweanerFloat wurde berits gekillt");
            }



            instance.currentTweaners_Float.Remove(this);
            isKilled = true;
        }
        public void Stop(bool scipToEnd = false)
        {

            // Remove returns false when the tweener was not registered (finished, stopped or
            // killed). Skipping to the end therefore happens only for one still in the set; any
            // other keeps its value and fires no action.
            if (instance.currentTweaners_Float.Remove(this) && scipToEnd)
            {
                currentPro = 1f;
                this.Update();
            }
        }
        public void Update()
        {
            if (isKilled)
            {
                throw new Exception("TweanerFloat wurde berits gekillt");
            }
            if (isAvtive)
            {

                if (delay > 0)
                {
                    delay -= Time.deltaTime;
                    return;
                }

                currentPro += Time.deltaTime / duration;
                bool isDone = false;
                if (currentPro >= 1f)
                {
                    currentPro = 1f;
                    isAvtive = false;
                    isDone = true;
                    // As in TweanerG, the tweener leaves the set before actionDone, so a chained
                    // Ease stays registered.
                    instance.currentTweaners_Float.Remove(this);
                }

                SetValue(false);

                if (isDone)
                {
                    actionDone?.Invoke();
                }
            }
        }

        public void TriggerAction()
        {
            SetValue(true);
        }

        private void SetValue(bool forceUpdate)
        {
            float valueChange = Tweany.Ease(currentPro, tweanyTyp);
            currentVal = Get.Math.Lerp(start, target, valueChange);
            // This is an exact float comparison, so any change, however small, is sent. A NaN
            // value is sent on every call.
            if (forceUpdate || lastSendVal != currentVal)
            {
                lastSendVal = currentVal;
                onChange(currentVal);
            }
        }


    }
}

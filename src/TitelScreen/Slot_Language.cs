/*
 * One language button with two scale tweens: a selection marker and a hover scale. Bind creates
 * both tweeners at 0, so it must run before SetSelected or OnPointerEnter.
 */
using Sprache;
using System;
using static Tweany;
using UnityEngine;

namespace TitelScreen
{
    public class Slot_Language : MonoBehaviour
    {
        [SerializeField] Transform transSelected, transScaler;
        [SerializeField] private LanguageManager.Language language;

        private TweanerG<float> hoverTweany;
        private TweanerG<float> selectedTweany;

        private Action<LanguageManager.Language> onSelectedEvent;

        public LanguageManager.Language Language => language;

        public void Bind(Action<LanguageManager.Language> onSelectedEvent)
        {
            this.selectedTweany = new TweanerG<float>(0, OnChange_Selected);
            this.hoverTweany = new TweanerG<float>(0, OnChange_Hovered);
            this.onSelectedEvent = onSelectedEvent;
        }
        /// <summary>
        /// LerpUnclamped lets EaseOutBack overshoot past full scale. The marker goes 0 to 1, the hover
        /// scale 0.9 to 1.
        /// </summary>
        private void OnChange_Selected(float t) => transSelected.localScale = Vector3.one * Mathf.LerpUnclamped(0, 1, t);
        private void OnChange_Hovered(float t) => transScaler.localScale = Vector3.one * Mathf.LerpUnclamped(0.9f, 1, t);

        public void BTN_Click() => SetSelected(true, true);

        public void SetSelected(bool selected, bool notify)
        {
            // Selecting eases to 1 with EaseOutBack over 0.3 s; deselecting eases to 0 with
            // EaseInOutSine.
            selectedTweany.Ease(null, selected ? 1 : 0, selected ? TweanyTyp.EaseOutBack : TweanyTyp.EaseInOutSine, 0.3f);
            // Only a selection with notify true reports back, so the panel's own SetSelected(...,
            // false) calls never re-enter OnSlotSelected.
            if (selected & notify)
                onSelectedEvent?.Invoke(language);

        }

        /// <summary>
        /// Entering eases the hover scale up over 0.2 s with EaseInCubic; leaving eases it down
        /// with EaseInOutQuad.
        /// </summary>
        public void OnPointerEnter(bool enter) => hoverTweany.Ease(null, enter ? 1 : 0, enter ? TweanyTyp.EaseInCubic : TweanyTyp.EaseInOutQuad, 0.2f);
    }
}

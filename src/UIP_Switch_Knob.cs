/*
 * Animates one switch knob between shown and hidden. Alpha tweens on an in-out cubic curve and
 * scale on an out-back curve mapped from 0.7 to 1 of full size, both over animationDuration.
 */
using static Tweany;
using UnityEngine;

public class UIP_Switch_Knob : MonoBehaviour
{
	[SerializeField] public RectTransform MyRecttransoform;
	[SerializeField] private CanvasGroup canvasGroup;
	[SerializeField] private float animationDuration;
	private TweanerFloat tweanerAlpha;
	private TweanerFloat tweanerScale;
	private bool isActive;

	void Awake()
	{
		tweanerAlpha = new TweanerFloat(0, OnChangeAlpha);
		tweanerScale = new TweanerFloat(0, OnChangeScale);
	}

	private void OnChangeAlpha(float t)
	{
		canvasGroup.alpha = t;
	}
	private void OnChangeScale(float t)
	{
		// LerpUnclamped lets the out-back curve carry the scale past full size instead of cutting
		// it at 1.
		this.transform.localScale = Vector3.one * Mathf.LerpUnclamped(0.7f, 1f, t);
	}

	/// <summary>
	/// Applies the hidden state at once, without animation, then stops both tweens.
	/// </summary>
	public void InstanteDeactivate()
	{
		OnChangeAlpha(0);
		isActive = false;
		OnChangeScale(0);

		tweanerAlpha.Stop(false);
		tweanerScale.Stop(false);
	}

	public void SetActive(bool active)
	{
		// Repeated calls with the same state leave any running tweens alone.
		if (this.isActive != active)
		{
			this.isActive = active;

			tweanerAlpha.Ease(targetValue: active ? 1 : 0, TweanyTyp.EaseInOutCubic, duration: animationDuration);
			tweanerScale.Ease(targetValue: active ? 1 : 0, TweanyTyp.EaseOutBack, duration: animationDuration);
		}
	}
}

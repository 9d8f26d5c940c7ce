/*
 * A two-state toggle whose visuals follow one tween from 0 (off) to 1 (on). The tween drives
 * background and knob alpha and the x positions of the knob and a points element, each
 * interpolated between fixed off and on offsets. Btn flips the state, starts the tween and raises
 * Action_onChange. Set calls Btn only when the requested state differs.
 */
using System;
using TMPro;
using static Tweany;
using UnityEngine;
using UnityEngine.UI;

public class UIP_Toggle : MonoBehaviour
{
	[SerializeField] private float animationDuration;
	[SerializeField] private CanvasGroup canvasGroup_Background;
	[SerializeField] private CanvasGroup canvasGroup_Knob;
	[SerializeField] private RectTransform rectTransform_Knob;
	[SerializeField] private RectTransform rectTransform_Points;
	[SerializeField] private TMP_Text txt_numbers;

	const float posionKnobXOFF = -32.3f;
	const float posionKnobXOn = 34.88002f;
	const float posioPointsXOFF = -41.1f;
	const float posionPointsXOn = 49.9f;

	public bool IsActive { get; private set; }
	private TweanerFloat tweaner;
	public Action<bool> Action_onChange;

	private void Awake()
	{
		tweaner = new TweanerFloat(0, OnValChange);
	}

	private void OnValChange(float t)
	{
		canvasGroup_Background.alpha = t;
		canvasGroup_Knob.alpha = t;

		rectTransform_Knob.anchoredPosition = new Vector2(Mathf.Lerp(posionKnobXOFF, posionKnobXOn, t), rectTransform_Knob.anchoredPosition.y);
		rectTransform_Points.anchoredPosition = new Vector2(Mathf.Lerp(posioPointsXOFF, posionPointsXOn, t), rectTransform_Points.anchoredPosition.y);

		// Each tween step refills the text with four random numbers from 1000 to 9999, so the
		// digits change throughout the animation.
		txt_numbers.text = $"{UnityEngine.Random.Range(1000, 10000)} {UnityEngine.Random.Range(1000, 10000)} {UnityEngine.Random.Range(1000, 10000)} {UnityEngine.Random.Range(1000, 10000)}";
	}


	public void Set(bool active)
	{
		if (active != IsActive)
		{
			Btn();
		}
	}

	public void Btn()
	{
		// The target is read before IsActive flips, so the tween eases toward the new state: 1
		// when turning on, 0 when turning off.
		tweaner.Ease(targetValue: IsActive ? 0 : 1f, TweanyTyp.EaseInOutCubic, duration: animationDuration);
		IsActive = !IsActive;
		Action_onChange?.Invoke(IsActive);
	}

	public void OnDispose()
	{
		// Kills the tween that holds OnValChange as its callback.
		tweaner.Kill();
	}
}

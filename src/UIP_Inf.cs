/*
 * Wraps a TMP_InputField. An edit is first stripped to the characters of an optional filter, then
 * reported through onChange and checked by an optional validator, whose result is reported only
 * when it flips. Finishing an edit hands the text to onNewResult and eases the selection
 * highlight's alpha to 0. Selecting eases it to 1 over 0.4 seconds through a Tweany float tween.
 */
using System;
using System.Linq;
using TMPro;
using static Tweany;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class UIP_Inf : MonoBehaviour
{
	[SerializeField] private CanvasGroup canvasGroup_selected;

	private Action<string> onChange;
	private Action<string> onNewResult;
	private Action<bool> onValidStatusChanges;
	private Func<string, bool> valitator;
	private string filter;
	[SerializeField] private TMP_InputField inf;
	public bool IsStringValid { get; private set; }
	public string Value { get; private set; }
	private TweanerFloat tweaner_Selected_alpha;

	private void Awake()
	{
		tweaner_Selected_alpha = new TweanerFloat(0, OnChange_selected_alpha);
	}

	private void OnChange_selected_alpha(float t)
	{
		canvasGroup_selected.alpha = t;
	}

	public void BindAction(Action<string> onNewResult, Action<string> onChange)
	{
		this.onNewResult = onNewResult;
		this.onChange = onChange;
	}

	public void SetValidator(Func<string, bool> valitator, Action<bool> onValidStatusChanges)
	{
		this.valitator = valitator;
		this.onValidStatusChanges = onValidStatusChanges;
	}

	public void SetFilter(string filter)
	{
		this.filter = filter;
	}

	public string ApplyFilter(string input, string filter)
	{
		// Keeps, in order, each character of input that appears anywhere in filter; for example,
		// "a1b2" with filter "0123456789" gives "12".
		return new string(input.Where(c => filter.Contains(c)).ToArray());
	}

	public void SetWithoutNotify(string txt)
	{
		inf.SetTextWithoutNotify(txt);
	}

	public void Inf_OnEndEdit()
	{
		onNewResult?.Invoke(inf.text);

		SetAlphaTargetSelected(0);
	}

	public void Inf_OnChange()
	{
		if (this.filter != null)
		{
			string inputBefore = inf.text;
			string result = ApplyFilter(inputBefore, filter);

			if (inputBefore != result)
			{
				// Once the filtered text is written back, this call skips onChange and validation.
				inf.text = result;

				return;
			}
		}

		onChange?.Invoke(inf.text);

		if (valitator != null)
		{
			bool newValidState = false;

			if (valitator(inf.text))
			{
				newValidState = true;
				// Value only takes text that passed validation, so it keeps the last valid input
				// while the field holds an invalid one.
				Value = inf.text;
			}

			// IsStringValid starts false, so the first valid input fires onValidStatusChanges with
			// true.
			if (newValidState != IsStringValid)
			{
				IsStringValid = newValidState;
				onValidStatusChanges?.Invoke(IsStringValid);
			}
		}
	}

	public void Inf_OnSelect()
	{
		SetAlphaTargetSelected(1);
	}

	private void SetAlphaTargetSelected(float alpha)
	{
		tweaner_Selected_alpha.Ease(targetValue: alpha, TweanyTyp.EaseInOutSine, 0.4f);
	}
}

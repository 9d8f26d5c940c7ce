/*
 * A carousel-style selector. SetValues turns strings or GameObjects into elements under a text
 * parent, each paired with a knob instantiated under a knob parent. The elements are placed and
 * faded by one Tweany float that eases toward the selected index. Each knob moves every frame with
 * its own velocity toward a target x, spread across the row with an extra gap around the selected
 * knob. Set clamps the index, updates knob states and targets, and reports Value through
 * Action_onChange.
 */
using System;
using TMPro;
using static Tweany;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class UIP_Switcher : MonoBehaviour
{
	private class Elem
	{
		public CanvasGroup canvasGroupElement;
		public RectTransform rectTransElement;
		public UIP_Switch_Knob knob;

		/// <summary>
		/// Knob x along the row as passed to Get.UI.SetTransformPosition, together with its
		/// velocity and the target that UpdateKnopPositions pulls it toward.
		/// </summary>
		public float currentProPosXKnob;
		public float currentVelocityXKnob;
		public float targetXKnob;
	}

	[SerializeField] private float elementFadeDuration = 0.3f;
	[SerializeField] private float spacingSelected = 1;
	[SerializeField] private float maxVelocity = 10;
	/// <summary>
	/// Margins for the knob x values: targets lie in clampTarget..1-clampTarget and positions in
	/// clampcurrentPos..1-clampcurrentPos. Negative values widen the range past 0..1, and the 0.49
	/// cap keeps each lower bound below its upper bound.
	/// </summary>
	[SerializeField, Range(-1, 0.49f)] private float clampTarget;
	[SerializeField, Range(-1, 0.49f)] private float clampcurrentPos;
	[SerializeField] private float speedFactor;
	[SerializeField] private float dampLambda;
	public int Length { get => currentItems.Length; }

	[SerializeField] private GameObject instObjKnob;
	[SerializeField] private GameObject instObjText;
	private Elem[] currentItems = new Elem[0];

	public Action<int> Action_onChange;
	[SerializeField] private RectTransform rectTransformParentKnobs;
	[SerializeField] private RectTransform rectTransformParentText;
	public int Value { get; private set; }
	private TweanerFloat tweaner_ElemPosition;

	private void OnElemPositionChanges(float t)
	{
		for (int i = 0; i < currentItems.Length; i++)
		{
			Elem elem = currentItems[i];
			// Each index step moves an element 0.2 away from the center, and it fades out linearly
			// within one index. For example, t = 1.5 puts element 1 at 0.4 and element 2 at 0.6,
			// both with alpha 0.5.
			float proPos = (i - t) * 0.2f + 0.5f;
			float alpha = Mathf.Clamp01(1 - Mathf.Abs(i - t));


			elem.canvasGroupElement.alpha = alpha;
			Get.UI.SetTransformPosition(elem.rectTransElement, rectTransformParentText, new Vector2(proPos, 0.5f));
		}
	}

	private void Clear()
	{
		foreach (Elem elem in currentItems)
		{
			// Destroy is deferred to the end of the frame, so the old objects still exist for the
			// rest of this frame.
			Destroy(elem.knob.gameObject);
			Destroy(elem.rectTransElement.gameObject);
		}

		currentItems = new Elem[0];
	}

	public void SetValues(string[] items)
	{
		GameObject[] itemObjs = new GameObject[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			// Each string gets a fresh copy of the text prefab, which the GameObject overload then
			// reparents and sizes.
			TMP_Text txt = Instantiate(instObjText).GetComponent<TMP_Text>();
			txt.text = items[i];

			itemObjs[i] = txt.gameObject;
		}

		SetValues(itemObjs);
	}

	public void SetValues(GameObject[] items)
	{
		Clear();

		if (tweaner_ElemPosition == null) tweaner_ElemPosition = new TweanerFloat(0, OnElemPositionChanges);


		// With no items, the switcher stays empty and no knob is created.
		if (items.Length == 0) return;


		currentItems = new Elem[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			Elem newElem = new Elem();
			currentItems[i] = newElem;

			newElem.rectTransElement = items[i].GetComponent<RectTransform>();
			if (newElem.rectTransElement == null) throw new Exception("Die übergebenen elemente müssen recttransforms sein");

			// Reuses an existing CanvasGroup or adds one, so OnElemPositionChanges can fade the
			// element.
			if (!newElem.rectTransElement.gameObject.TryGetComponent<CanvasGroup>(out CanvasGroup canvasGroupElement)) canvasGroupElement = newElem.rectTransElement.gameObject.AddComponent<CanvasGroup>();
			newElem.canvasGroupElement = canvasGroupElement;

			newElem.rectTransElement.SetParent(rectTransformParentText);
			newElem.rectTransElement.localScale = Vector3.one;

			newElem.rectTransElement.pivot = Vector2.one * 0.5f;
			newElem.rectTransElement.anchorMin = Vector2.zero;
			newElem.rectTransElement.anchorMax = Vector2.zero;
			newElem.rectTransElement.offsetMin = Vector2.zero;
			// Anchors at the parent's lower-left corner and extends by the parent's current rect
			// size, so the element matches its parent's size at this moment.
			newElem.rectTransElement.offsetMax = rectTransformParentText.rect.size;


			newElem.knob = Instantiate(instObjKnob).GetComponent<UIP_Switch_Knob>();
			newElem.knob.transform.SetParent(rectTransformParentKnobs);
			newElem.knob.InstanteDeactivate();
		}


		tweaner_ElemPosition.TriggerAction();
	}

	public void Next(bool up)
	{
		Set(Value + (up ? 1 : -1));
	}

	public void Set(int idx)
	{
		// Clamps to 0..Length-1. Next(true) on the last index keeps it selected but still restarts
		// the tween and calls Action_onChange again.
		if (idx >= Length) idx = Length - 1;
		else if (idx < 0) idx = 0;

		this.Value = idx;

		tweaner_ElemPosition.Ease(targetValue: idx, TweanyTyp.EaseOutBack, elementFadeDuration);


		for (int i = 0; i < currentItems.Length; i++)
		{
			Elem elem = currentItems[i];

			elem.knob.SetActive(i == Value);

			// Knobs are ordered by index, and the selected knob is then moved last so it draws
			// above its neighbours.
			elem.knob.MyRecttransoform.SetSiblingIndex(i);

			float x;
			if (i < Value) x = i;
			else if (i == Value) x = i + spacingSelected;
			else x = i + spacingSelected * 2;


			// With Length 3, spacingSelected 1 and Value 1, the x values are 0, 2 and 4 and the
			// divisor is 3 + 2 - 1 = 4. That gives 0, 0.5 and 1 before mapping into
			// clampTarget..1-clampTarget.
			float pro = x / ((Length) + spacingSelected * 2 - 1);

			elem.targetXKnob = Mathf.Lerp(clampTarget, 1 - clampTarget, pro);
		}

		currentItems[Value].knob.MyRecttransoform.SetAsLastSibling();

		Action_onChange?.Invoke(Value);
	}

	private void Update()
	{
		UpdateKnopPositions();
	}

	private void UpdateKnopPositions()
	{
		for (int i = 0; i < Length; i++)
		{
			Elem elem = currentItems[i];

			float d = elem.targetXKnob - elem.currentProPosXKnob;

			// Each frame the velocity is damped toward zero, pushed by the distance to the target
			// times speedFactor, and capped at ±maxVelocity; the position is then advanced by it
			// and clamped.
			elem.currentVelocityXKnob = Get.Math.Damp(elem.currentVelocityXKnob, 0, dampLambda);
			elem.currentVelocityXKnob += d * Time.deltaTime * speedFactor;
			elem.currentVelocityXKnob = Mathf.Clamp(elem.currentVelocityXKnob, -maxVelocity, maxVelocity);

			elem.currentProPosXKnob += elem.currentVelocityXKnob * Time.deltaTime;
			elem.currentProPosXKnob = Mathf.Clamp(elem.currentProPosXKnob, clampcurrentPos, 1 - clampcurrentPos);


			Get.UI.SetTransformPosition(elem.knob.MyRecttransoform, rectTransformParentKnobs,
			new Vector2(elem.currentProPosXKnob, 0.5f));
		}
	}
}

/*
 * Drives up to two bar RectTransforms toward one shared target. Each bar has its own mode: off,
 * instant, damped through Get.Math.Damp, or linear at linearSpeed per second. Awake hides bars
 * whose mode is off and sizes each bar to its parent's rect. Every Update and every SetTarget call
 * advances both bars and passes the result to Get.UI.SetTransformPosition.
 */
using Math = UnityEngine.Mathf;
using System;
using UnityEngine;
using UnityEngine.UI;
using static UIP_LoadingBar;

public class UIP_LoadingBar : MonoBehaviour
{
	[Header("Bindings")]
	[SerializeField] private RectTransform rectTransform_paretBars;
	[SerializeField] private RectTransform rectTransform_bar1;
	[SerializeField] private RectTransform rectTransform_bar2;

	[Header("Settings")]
	[SerializeField] private Mode modeBar1;
	[SerializeField] private Mode modeBar2;

	[Header("mode abhängiege Wariabeln")]
	[SerializeField] private float dampLambda;
	[SerializeField] private float linearSpeed;

	private float tempTimer;

	public void Awake()
	{
		rectTransform_bar1.gameObject.SetActive(modeBar1 != Mode.off);
		rectTransform_bar2.gameObject.SetActive(modeBar2 != Mode.off);

		rectTransform_bar1.pivot = Vector2.one * 0.5f;
		rectTransform_bar1.anchorMin = Vector2.zero;
		rectTransform_bar1.anchorMax = Vector2.zero;
		rectTransform_bar1.offsetMin = Vector2.zero;
		rectTransform_bar1.offsetMax = rectTransform_paretBars.rect.size;

		rectTransform_bar2.pivot = Vector2.one * 0.5f;
		rectTransform_bar2.anchorMin = Vector2.zero;
		rectTransform_bar2.anchorMax = Vector2.zero;
		rectTransform_bar2.offsetMin = Vector2.zero;
		rectTransform_bar2.offsetMax = rectTransform_paretBars.rect.size;
	}

	public enum Mode { off, instant, damp, linear }

	private float _currentXBar1;
	public float currentXBar1 { get => _currentXBar1; private set => _currentXBar1 = value; }

	private float _currentXBar2;
	public float currentXBar2 { get => _currentXBar2; private set => _currentXBar2 = value; }

	private float _target;
	public float target { get => _target; private set => _target = value; }


	private void Update()
	{
		UpdateBars();

		tempTimer += Time.deltaTime;
		// Until a caller sets a target, picks a new random one roughly once per second.
		if (tempTimer > 1)
		{
			tempTimer = 0;
			target = UnityEngine.Random.value;
		}
	}

	public void SetTarget(float pro)
	{
		// Adding deltaTime to negative infinity leaves it negative infinity, so once SetTarget
		// runs, Update never picks a random target again.
		tempTimer = float.NegativeInfinity;
		target = pro;
		UpdateBars();
	}

	private void UpdateBars()
	{
		// Properties can't be passed by ref, so each bar's position goes through a local variable
		// and is written back afterwards.
		float temp = currentXBar1;
		UpdateBar(modeBar1, ref temp, rectTransform_bar1);
		currentXBar1 = temp;

		temp = currentXBar2;
		UpdateBar(modeBar2, ref temp, rectTransform_bar2);
		currentXBar2 = temp;
	}

	private void UpdateBar(Mode mode, ref float currentPos, RectTransform rectTransform_bar)
	{
		if (mode == Mode.off) return;

		if (mode == Mode.instant) currentPos = target;
		else if (mode == Mode.damp) currentPos = Get.Math.Damp(currentPos, target, dampLambda);
		else if (mode == Mode.linear)
		{
			// Steps by linearSpeed per second and clamps at the target so it never overshoots.
			// Example: speed 0.5 with 0.1 s frames, going from 0.2 toward 0.27, moves to 0.25 and
			// then stops at 0.27.
			if (currentPos < target)
			{
				currentPos += Time.deltaTime * linearSpeed;
				if (currentPos > target) currentPos = target;
			}
			else if (currentPos > target)
			{
				currentPos -= Time.deltaTime * linearSpeed;
				if (currentPos < target) currentPos = target;
			}
		}

		// Subtracting 0.5 shifts the bar's x, so a position of 0 is passed as -0.5 and a position
		// of 1 as 0.5.
		Get.UI.SetTransformPosition(rectTransform_bar, rectTransform_paretBars, new Vector2(currentPos - 0.5f, 0.5f));
	}
}

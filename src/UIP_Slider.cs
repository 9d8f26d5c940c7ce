/*
 * While a press is active, follows the first touch over this RectTransform and positions the bar
 * from the touch's relative x, clamped to 0..1. The press ends on the first frame with no touches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIP_Slider : MonoBehaviour
{
	private RectTransform myRectTransform;

	[SerializeField] private RectTransform rectTransform_bar;
	[SerializeField] private RectTransform rectTransform_barParent;

	private bool isActive;

	void Awake()
	{
		myRectTransform = this.gameObject.GetComponent<RectTransform>();
		// Update converts each touch position relative to this rect, so Awake fails early without
		// it.
		if (myRectTransform == null) throw new ArgumentNullException(nameof(myRectTransform), "rectTransform darf nicht null sein");

		rectTransform_bar.pivot = Vector2.one * 0.5f;
		rectTransform_bar.anchorMin = Vector2.zero;
		rectTransform_bar.anchorMax = Vector2.zero;
		rectTransform_bar.offsetMin = Vector2.zero;
		rectTransform_bar.offsetMax = rectTransform_barParent.rect.size;
	}

	public void OnPointerDown()
	{
		isActive = true;
	}

	private void Update()
	{
		if (isActive)
		{
			if (Input.touchCount == 0)
			{
				isActive = false;
				return;
			}

			Touch touch = Input.touches[0];
			Get.UI.GetRelativePositionInRect(myRectTransform, touch.position, out Vector2 point);

			Set(point.x);
		}
	}

	/// <summary>
	/// A touch past either edge gives a value outside 0..1, which pins the bar at that end.
	/// </summary>
	private void Set(float pro)
	{
		pro = Mathf.Clamp01(pro);


		Get.UI.SetTransformPosition(rectTransform_bar, rectTransform_barParent, new Vector2(pro - 0.5f, 0.5f));
	}
}

/*
 * Stacks the transform's child RectTransforms one after another, downward when vertical or left to
 * right otherwise, and resizes its own RectTransform along that axis to the stacked length. Each
 * Update refreshes the child array from the hierarchy. It then re-anchors the container and the
 * children only when anordnung or vertical changed since they were last applied. Finally it eases
 * each laid-out child's anchoredPosition and the container's sizeDelta toward their targets
 * through Get.Math.Damp with lambdaDamp. ExecuteAlways makes this run in the editor as well as in
 * play mode.
 */
using System;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class ElasticLayoutGroup : MonoBehaviour
{
	public enum Anordnung
	{
		NW, N, NO,
		O,
		SO, S, SW,
		W,
	}

	[SerializeField] private float lambdaDamp = 8;
	[SerializeField] private float spacing;
	/// <summary>
	/// Child RectTransforms indexed by sibling order. Update refreshes this array every frame, and
	/// it is reallocated whenever the child count changes.
	/// </summary>
	RectTransform[] Childs = new RectTransform[0];
	[SerializeField] private Anordnung anordnung;
	[SerializeField] private bool vertical;
	[SerializeField] private bool ignoreInactiveGameobjs = true;

	private RectTransform myRecttransform;
	/// <summary>
	/// -1 matches no enum value, so the first TryRefreshAllPivots call always applies anchors and
	/// pivots.
	/// </summary>
	private int alteAnordnungIdx = -1;
	private bool altOrientierung_isVertical = true;


	private void RefreshRectTransformChilds()
	{
		int count = transform.childCount;

		// Reallocating empties every slot, so the loop refills all of them. With an unchanged
		// count, only slots whose transform no longer matches the sibling at that index are
		// fetched again.
		if (count != Childs.Length) Childs = new RectTransform[count];

		for (int i = 0; i < count; i++)
		{
			Transform child = transform.GetChild(i);

			if (Childs[i] == null || Childs[i].transform != child)
			{
				Childs[i] = child.GetComponent<RectTransform>();
			}
		}
	}

	private void TryGetMyRecttransform()
	{
		if (myRecttransform == null)
		{
			myRecttransform = GetComponent<RectTransform>();

			// Every later step of Update reads myRecttransform, so a missing component stops
			// Update here.
			if (myRecttransform == null) throw new System.Exception("Obj muss ein RectTransform haben");
		}
	}

	/// <summary>
	/// Reparents a RectTransform under this group, optionally at a given sibling index, resets its
	/// scale and applies the child pivot for the current arrangement. The next Update adds it to
	/// the child array. With resetPosition, the child starts at the local origin and is then damped
	/// toward its slot.
	/// </summary>
	public void AddChild(RectTransform newChildRect, bool resetPosition = false, int? index = null)
	{
		newChildRect.SetParent(this.transform);
		if (index != null) newChildRect.SetSiblingIndex((int)index);
		newChildRect.localScale = Vector3.one;
		RefreshPivotOfChild(newChildRect);
		if (resetPosition) newChildRect.localPosition = Vector3.zero;
	}

	private void TryRefreshAllPivots()
	{
		// Returns early unless anordnung or vertical differs from the values applied last time.
		if (alteAnordnungIdx == (int)anordnung && altOrientierung_isVertical == this.vertical) return;

		alteAnordnungIdx = (int)anordnung;
		altOrientierung_isVertical = this.vertical;

		// The container takes the forced path, so its anchor and pivot change while it is parented
		// under a temporary container.
		SetAnchorAndPovoid(myRecttransform, this.anordnung, true);

		for (int i = 0; i < Childs.Length; i++)
		{
			RefreshPivotOfChild(Childs[i]);
		}
	}

	/// <summary>
	/// Derives the child anchor and pivot from the container arrangement. Vertical stacks keep a
	/// top anchor (NW, N or NO, chosen by the horizontal part), and horizontal stacks keep a left
	/// anchor (NW, W or SW, chosen by the vertical part). For example, SO gives NO when vertical
	/// and SW when horizontal.
	/// </summary>
	private void RefreshPivotOfChild(RectTransform rectTransform)
	{
		Anordnung adjustedAnordnung = Anordnung.N;

		if (vertical)
		{
			switch (anordnung)
			{
				case Anordnung.NW:
					adjustedAnordnung = Anordnung.NW;
					break;
				case Anordnung.N:
					adjustedAnordnung = Anordnung.N;
					break;
				case Anordnung.NO:
					adjustedAnordnung = Anordnung.NO;
					break;
				case Anordnung.O:
					adjustedAnordnung = Anordnung.NO;
					break;
				case Anordnung.SO:
					adjustedAnordnung = Anordnung.NO;
					break;
				case Anordnung.S:
					adjustedAnordnung = Anordnung.N;
					break;
				case Anordnung.SW:
					adjustedAnordnung = Anordnung.NW;
					break;
				case Anordnung.W:
					adjustedAnordnung = Anordnung.NW;
					break;
			}
		}
		else
		{
			switch (anordnung)
			{
				case Anordnung.NW:
					adjustedAnordnung = Anordnung.NW;
					break;
				case Anordnung.N:
					adjustedAnordnung = Anordnung.NW;
					break;
				case Anordnung.NO:
					adjustedAnordnung = Anordnung.NW;
					break;
				case Anordnung.O:
					adjustedAnordnung = Anordnung.W;
					break;
				case Anordnung.SO:
					adjustedAnordnung = Anordnung.SW;
					break;
				case Anordnung.S:
					adjustedAnordnung = Anordnung.SW;
					break;
				case Anordnung.SW:
					adjustedAnordnung = Anordnung.SW;
					break;
				case Anordnung.W:
					adjustedAnordnung = Anordnung.W;
					break;
			}
		}

		SetAnchorAndPovoid(rectTransform, adjustedAnordnung, false);
	}

	/// <summary>
	/// Sets anchorMin, anchorMax and pivot to the same point for the given arrangement; for
	/// example, N gives (0.5, 1).
	/// </summary>
	private void SetAnchorAndPovoid(RectTransform rectTransform, Anordnung anordnung, bool froceOldPosition)
	{
		Vector2 targetAnchor = Vector2.zero;

		switch (anordnung)
		{
			case Anordnung.NW:
				targetAnchor = new Vector2(0, 1);
				break;
			case Anordnung.N:
				targetAnchor = new Vector2(0.5f, 1);
				break;
			case Anordnung.NO:
				targetAnchor = new Vector2(1, 1);
				break;
			case Anordnung.O:
				targetAnchor = new Vector2(1, 0.5f);
				break;
			case Anordnung.SO:
				targetAnchor = new Vector2(1, 0);
				break;
			case Anordnung.S:
				targetAnchor = new Vector2(0.5f, 0);
				break;
			case Anordnung.SW:
				targetAnchor = new Vector2(0, 0);
				break;
			case Anordnung.W:
				targetAnchor = new Vector2(0, 0.5f);
				break;
		}

		if (froceOldPosition)
		{
			// Erstelle einen temporären Container mit der gleichen Größe und Position
			int siblingIndex = rectTransform.GetSiblingIndex();
			// The element is moved under a temporary RectTransform with its position, rotation and
			// size, its anchor and pivot are changed there, and it is moved back. Both moves use
			// SetParent's default of keeping world position.
			GameObject tempParent = new GameObject("TempParent");
			RectTransform tempRect = tempParent.AddComponent<RectTransform>();
			tempRect.SetParent(rectTransform.parent);
			tempRect.position = rectTransform.position;
			tempRect.rotation = rectTransform.rotation;
			tempRect.localScale = Vector3.one;
			tempRect.sizeDelta = rectTransform.rect.size;



			// Temporärer Parent als Kind des aktuellen Elternteils, damit Pivot und Anchor angepasst werden können
			rectTransform.SetParent(tempParent.transform);

			// Setze den Anker und den Pivot
			rectTransform.anchorMin = targetAnchor;
			rectTransform.anchorMax = targetAnchor;
			rectTransform.pivot = targetAnchor;

			rectTransform.SetParent(tempRect.parent);
			// SetParent appends the element as the last child, so its original sibling index is
			// restored here.
			rectTransform.SetSiblingIndex(siblingIndex);
			// Zerstöre den temporären Container wieder
			DestroyImmediate(tempParent);
		}
		else
		{
			rectTransform.anchorMin = targetAnchor;
			rectTransform.anchorMax = targetAnchor;
			rectTransform.pivot = targetAnchor;
		}
	}

	public void Update()
	{
		TryGetMyRecttransform();
		RefreshRectTransformChilds();
		TryRefreshAllPivots();




		// Running length along the stacking axis. Each laid-out child is placed at it, and it then
		// grows by the child's scaled size plus spacing. Example: vertical, spacing 10, children
		// 50 and 30 tall give targets y = 0 and y = -60, and the length ends at 90.
		float minPosition = 0;

		for (int i = 0; i < Childs.Length; i++)
		{
			RectTransform childRect = Childs[i];

			// With ignoreInactiveGameobjs off, inactive children still take their space in the
			// stack.
			if (!ignoreInactiveGameobjs || childRect.gameObject.activeSelf)
			{
				Vector2 extents = childRect.rect.size;
				extents.x *= childRect.localScale.x;
				extents.y *= childRect.localScale.y;




				Vector2 localPos = Vector2.zero;

				if (vertical)
				{
					// Vertical stacks grow downward from the top anchor, hence the negative y.
					localPos.y = -(minPosition);
					minPosition += extents.y;
				}
				else
				{
					localPos.x = minPosition;
					minPosition += extents.x;
				}



				Vector2 currentPos = childRect.anchoredPosition;

				// Moves toward the slot through Get.Math.Damp from the current position instead of
				// assigning the slot directly.
				childRect.anchoredPosition = Get.Math.Damp(currentPos, localPos, lambdaDamp);


				minPosition += spacing;
			}
		}

		// Removes the trailing gap after the last child; with spacing 10 and two 50-unit children
		// the length is 110. With no child laid out there is no gap.
		if (minPosition != 0) minPosition -= spacing;


		// Only the stacking axis of sizeDelta is driven; the other axis keeps its current value.
		Vector2 currentSize = myRecttransform.sizeDelta;
		Vector2 targetSize = currentSize;

		if (vertical) targetSize.y = minPosition;
		else targetSize.x = minPosition;

		myRecttransform.sizeDelta = Get.Math.Damp(currentSize, targetSize, lambdaDamp);
	}
}

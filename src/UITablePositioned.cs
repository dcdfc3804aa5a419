using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table like NGUI's UITable that lays its active children out in name order, row by row, with
/// each column as wide as its widest child and each row as tall as its tallest, and then places the
/// whole block around its own origin by the pivot (Center centres it).
/// </summary>
public class UITablePositioned : MonoBehaviour
{
	public enum PivotPosition
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	/// <summary>
	/// 0 puts every child in one row.
	/// </summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public PivotPosition pivotPosition = PivotPosition.TopLeft;

	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.gameObject.activeSelf)
				{
					list.Add(child);
				}
			}
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}
	}

	public void Reposition()
	{
		List<Transform> list = children;
		int cols = (columns > 0) ? columns : Mathf.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;

		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];

		for (int i = 0; i < list.Count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			b.min = Vector3.Scale(b.min, list[i].localScale);
			b.max = Vector3.Scale(b.max, list[i].localScale);
			bounds[i] = b;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x + padding.x * 2f);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y + padding.y * 2f);
		}

		float totalWidth = 0f;
		foreach (float w in colWidth) totalWidth += w;
		float totalHeight = 0f;
		foreach (float h in rowHeight) totalHeight += h;

		int pivot = (int)pivotPosition;
		float left = -totalWidth * (pivot % 3) * 0.5f;
		float top = totalHeight * (pivot / 3) * 0.5f;

		float y = top;
		for (int row = 0; row < rows; row++)
		{
			float x = left;
			for (int col = 0; col < cols && row * cols + col < list.Count; col++)
			{
				int i = row * cols + col;
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x + bounds[i].extents.x - bounds[i].center.x;
				pos.y = y - padding.y - bounds[i].extents.y - bounds[i].center.y;
				list[i].localPosition = pos;
				x += colWidth[col];
			}
			y -= rowHeight[row];
		}
	}
}

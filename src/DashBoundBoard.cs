using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dashed border around the playable cells. SetBlockPositions keeps the cells and puts an
/// "Edge" child on every cell side that does not touch another of them.
/// </summary>
public class DashBoundBoard : MonoBehaviour
{
	// Size of one cell, set by the board before SetBlockPositions.
	public float blockScale = 1f;
	// Thickness of an edge, as a share of a cell.
	public float lineWidth = 0.06f;

	private readonly HashSet<long> cells = new HashSet<long>();
	private readonly List<GameObject> edges = new List<GameObject>();

	public void SetBlockPositions(Point[] points)
	{
		this.cells.Clear();
		for (int i = 0; i < points.Length; ++i)
		{
			this.cells.Add(DashBoundBoard.Key(points[i].x, points[i].y));
		}

		// The same spacing as the blocks: columns are a cell plus 0.05 apart, rows 1.02 cells.
		float stepX = this.blockScale + 0.05f;
		float stepY = this.blockScale * 1.02f;
		float width = this.blockScale * this.lineWidth;
		Vector3 origin = this.transform.localPosition;

		int used = 0;
		for (int i = 0; i < points.Length; ++i)
		{
			int x = points[i].x;
			int y = points[i].y;
			Vector3 centre = new Vector3((x + 0.25f) * stepX - origin.x, y * stepY - origin.y, 0f);

			if (!this.cells.Contains(DashBoundBoard.Key(x - 1, y)))
			{
				this.PlaceEdge(used++, centre + new Vector3(-stepX * 0.5f, 0f, 0f), new Vector3(width, stepY, 1f));
			}
			if (!this.cells.Contains(DashBoundBoard.Key(x + 1, y)))
			{
				this.PlaceEdge(used++, centre + new Vector3(stepX * 0.5f, 0f, 0f), new Vector3(width, stepY, 1f));
			}
			if (!this.cells.Contains(DashBoundBoard.Key(x, y - 1)))
			{
				this.PlaceEdge(used++, centre + new Vector3(0f, -stepY * 0.5f, 0f), new Vector3(stepX, width, 1f));
			}
			if (!this.cells.Contains(DashBoundBoard.Key(x, y + 1)))
			{
				this.PlaceEdge(used++, centre + new Vector3(0f, stepY * 0.5f, 0f), new Vector3(stepX, width, 1f));
			}
		}

		for (int i = used; i < this.edges.Count; ++i)
		{
			this.edges[i].SetActive(false);
		}
	}

	private void PlaceEdge(int index, Vector3 localPos, Vector3 localScale)
	{
		if (index == this.edges.Count)
		{
			GameObject go = new GameObject("Edge");
			go.transform.SetParent(this.transform, false);
			this.edges.Add(go);
		}

		GameObject edge = this.edges[index];
		edge.transform.localPosition = localPos;
		edge.transform.localScale = localScale;
		edge.SetActive(true);
	}

	private static long Key(int x, int y)
	{
		return ((long)x << 32) | (uint)y;
	}
}

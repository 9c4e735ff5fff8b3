using UnityEngine;

/// <summary>
/// The tile behind a board cell. Pooled as "BackPanel"; Reset sends it back to the pool.
/// </summary>
public class BlockBackPanel : BMRecycler
{
	// Behind every block and layer tile.
	private const float DEPTH = 0.5f;

	private int _x = -1;
	private int _y = -1;

	public int X { get { return this._x; } }
	public int Y { get { return this._y; } }

	/// <summary>
	/// Places the panel on cell (x, y), one cell in size.
	/// </summary>
	public void Init(int x, int y)
	{
		this._x = x;
		this._y = y;

		Vector3 pos = BlockControl.GetPos((float)x, (float)y);
		pos.z = DEPTH;
		this.transform.localPosition = pos;
		this.transform.localScale = Vector3.one * AccessOption.CELL_SCALE;
	}

	public override void Reset()
	{
		base.Reset();

		this._x = -1;
		this._y = -1;
		BMPool.Abandon(this.gameObject);
	}
}

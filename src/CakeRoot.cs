using UnityEngine;

/// <summary>
/// The look of one cake piece, pooled under its block (block / wrapper / CakeRoot). Init joins
/// the piece to the cake it belongs to, found by the cake's bottom-left cell, and makes the
/// cake's manager when the first piece arrives; breakCakePiece breaks a slice of that cake.
/// The sprite is "cake" + ("_" + colour letter) + "_" + piece + "_" + slices left, e.g. "cake_lt_2".
/// </summary>
public class CakeRoot : MonoBehaviour
{
	private static readonly string[] pieceNames = new string[] { "lt", "rt", "lb", "rb" };

	public CakeManager myManager;
	public int myCakeNumber;

	private tk2dSprite image;
	private int piece;
	private string colorLetter;
	// False until Init has joined a cake, and again once this piece leaves the board.
	private bool joined;

	private void Awake()
	{
		this.image = this.GetComponent<tk2dSprite>();
	}

	// Returned to the pool, or its block went away: the next Init joins a cake afresh.
	private void OnDisable()
	{
		this.joined = false;
	}

	/// <summary>
	/// Sets the piece from its detail (71..74, or 88..111 for colour cakes) and joins its cake.
	/// colorLetter is null for a plain cake.
	/// </summary>
	public void Init(int detail, string colorLetter)
	{
		this.piece = CakeRoot.PieceOf(detail);
		this.colorLetter = colorLetter;

		BoardControl board = BoardControl.Instance;
		BlockControl owner = this.transform.parent.parent.GetComponent<BlockControl>();

		if (!this.joined || !board.cakeManagerList.Contains(this.myManager))
		{
			int originX = owner.X - CakeRoot.OffsetX(this.piece);
			int originY = owner.Y - CakeRoot.OffsetY(this.piece);

			CakeManager manager = null;
			foreach (CakeManager cm in board.cakeManagerList)
			{
				if (cm != null && !cm.isCountOver && cm.OriginX == originX && cm.OriginY == originY
					&& (cm.Pieces[this.piece] == null || cm.Pieces[this.piece] == owner))
				{
					manager = cm;
					break;
				}
			}

			if (manager == null)
			{
				manager = new CakeManager(board.howManyCake++, originX, originY);
				board.cakeList[manager.Number] = manager.Pieces;
				board.cakeManagerList.Add(manager);
			}

			manager.Pieces[this.piece] = owner;
			this.myManager = manager;
			this.myCakeNumber = manager.Number;
			this.joined = true;
		}

		this.ShowSlices();
	}

	/// <summary>
	/// Breaks a slice of this cake, hit at (x, y), and redraws the cake's pieces found in blocks.
	/// Returns the slices left, or a negative number when nothing broke.
	/// </summary>
	public int breakCakePiece(int detail, int x, int y, BlockControl[,] blocks, System.Action onBroken)
	{
		int hitPiece = CakeRoot.PieceOf(detail);
		int remain = this.myManager.BreakSlice(hitPiece);
		if (remain < 0)
		{
			return remain;
		}

		int originX = x - CakeRoot.OffsetX(hitPiece);
		int originY = y - CakeRoot.OffsetY(hitPiece);
		for (int i = 0; i < pieceNames.Length; ++i)
		{
			int cx = originX + CakeRoot.OffsetX(i);
			int cy = originY + CakeRoot.OffsetY(i);
			if (BlockControl.HasOutRange(cx, cy) || blocks[cx, cy] == null)
			{
				continue;
			}

			CakeRoot root = blocks[cx, cy].Cake;
			if (root != null && root.myManager == this.myManager)
			{
				root.ShowSlices();
			}
		}

		if (onBroken != null)
		{
			onBroken();
		}
		return remain;
	}

	private void ShowSlices()
	{
		if (this.image == null)
		{
			return;
		}

		string name = "cake";
		if (!string.IsNullOrEmpty(this.colorLetter))
		{
			name += "_" + this.colorLetter;
		}
		this.image.spriteName = name + "_" + pieceNames[this.piece] + "_" + this.myManager.SlicesOf(this.piece);
	}

	// 0 left top, 1 right top, 2 left bottom, 3 right bottom.
	private static int PieceOf(int detail)
	{
		if (detail >= (int)BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP)
		{
			return (detail - (int)BlockRef.DETAIL_TYPE.CAKE_BLUE_L_TOP) % 4;
		}
		return (detail - (int)BlockRef.DETAIL_TYPE.CAKE_L_TOP) % 4;
	}

	// A piece's cell minus the cake's bottom-left cell (y grows upwards).
	private static int OffsetX(int piece)
	{
		return piece % 2;
	}

	private static int OffsetY(int piece)
	{
		return piece < 2 ? 1 : 0;
	}
}

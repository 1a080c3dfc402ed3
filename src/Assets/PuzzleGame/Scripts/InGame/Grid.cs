/*
 * Builds the puzzle board as a 12 by 14 grid of square RectTransform cells under this object and
 * answers position queries on it. Initialize must run before any getter, since all of them read
 * gridArray. Cells are stored column by column, index x * Height + y.
 */
using UnityEngine;


public class Grid : MonoBehaviour
{
	/// <summary>
	/// Rows below this index are left out of unitSize and topPos.
	/// </summary>
	public const int SKIP_ROW = 2;

	private int width = 12;
	public int Width
	{
		get
		{
			return width;
		}
		private set { }
	}

	private int height = 14;
	public int Height
	{
		get
		{
			return height;
		}
		private set { }
	}

	private RectTransform[] gridArray;


	public string gridBgPath = "PuzzleGame/Images/Grid/grid";
	public RectTransform gridBgRect;

	GameObject gridObj;


	public void Initialize()
	{
		CreateGrid();
		SetGridBgRectTransform();

	}

	void CreateGrid()
	{
		RectTransform rect = GetComponent<RectTransform>();

        // 設計上、正方形になればよい。
        // マス全体が領域に収まるように大きさを調整する
        float unitWidth = Mathf.Floor(rect.rect.width / width);
        // Each size is floored, and the smaller is used so all cells stay square and fit; e.g. a
        // 600 by 800 rect gives 50 and 57, so size 50.
        float unitHeight = Mathf.Floor(rect.rect.height / height);

		float size = unitWidth <= unitHeight ? unitWidth : unitHeight;

		Vector2 size_v2 = new Vector2(size, size);
		// Centers start half a cell in from the rect's minimum corner, then step by one size per
		// column and per row.
		Vector3 left_top = new Vector3(rect.rect.x + size / 2f, rect.rect.y + size / 2f, 0f);

		gridArray = new RectTransform[width * height];

		for (int i = 0; i < width; ++i)
		{
			for (int j = 0; j < height; ++j)
			{
				// Column-major: cell (2, 3) has index 2 * 14 + 3 = 31.
				int index = i * height + j;

				//パネル作成
				var obj = new GameObject("Grid" + index);

				obj.transform.SetParent(transform);
				obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				var rectTransform = obj.AddComponent<RectTransform>();

				rectTransform.sizeDelta = size_v2;
				rectTransform.anchoredPosition3D = new Vector3(left_top.x + size * i, left_top.y + size * j);
				gridArray[i * height + j] = rectTransform;
			}

		}
	}

	public RectTransform GetGrid(int x, int y)
	{
		// Callers must keep y below Height, as the array only checks the combined index; y 14 at x
		// 0 reads cell (1, 0).
		return gridArray[x * height + y];
	}

	public float unitSize
	{
		get
		{
			return GetGrid(0, Grid.SKIP_ROW).sizeDelta.y;
		}
	}

	public float topPos
	{
		get
		{
			var rect = GetGrid(0, Grid.SKIP_ROW);
			var top = rect.anchoredPosition3D.y;
			// Subtracts half the cell height from the center of cell (0, 2).
			top -= rect.sizeDelta.y * 1.0f / 2.0f;
			return top;
		}
	}

	public float bottomPos
	{
		get
		{
			var rect = GetGrid(Width - 1, Height - 1);
			return rect.anchoredPosition3D.y - rect.sizeDelta.y * 1.0f / 2.0f;
		}
	}

	public float leftPos
	{
		get
		{
			var rect = GetGrid(0, 0);
			return rect.anchoredPosition3D.x - rect.sizeDelta.x * 1.0f / 2.0f;
		}
	}

	public float rightPos
	{
		get
		{
			var rect = GetGrid(Width - 1, 0);
			return rect.anchoredPosition3D.x + rect.sizeDelta.x * 1.0f / 2.0f;
		}
	}



	private void SetGridBgRectTransform()
	{
		var image = gridBgRect.gameObject.GetComponent<UnityEngine.UI.Image>();
	}

	public float GetYPosition(int x, int y)
	{
		return GetGrid(x, y).anchoredPosition3D.y;
	}


}

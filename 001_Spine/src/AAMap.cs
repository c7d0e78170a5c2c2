/*
 * Stores a grid of T values in which each row covers only its own inclusive x range, so rows can
 * start and end at different columns. InitMapSize must run before the indexers or Rows are used:
 * it builds one Row per config entry. The two-index indexer picks the row by y and lets the row
 * resolve x. An out-of-range coordinate reads as default(T), and a write to one is dropped.
 */
using UnityEngine;

public class AAMap<T> : Model
{
	Row[] _rows;

	public AAMap() { }

	public T this[int x, int y]
	{
        get
		{
			if (y >= 0 && y < _rows.Length) {
				return _rows[y][x];
			}
			return default(T);
		}
        set
		{
			if (y >= 0 && y < _rows.Length) {
				_rows[y][x] = value;
			}
		}
    }

	public int Rows
	{
		get
		{
			return _rows.Length;
		}
	}

	public int GetEnds(int row, out int start, out int end)
	{
		// Min and Max are the row's first and last x, so the returned count equals the width given
		// to SetSize.
		start = _rows [row].Min;
		end = _rows [row].Max;
		return end - start + 1;
	}

	public void InitMapSize(int[][] mapConfig) {
		_rows = new Row[mapConfig.Length];
		for (int i = 0; i < mapConfig.Length; i++) {
			_rows[i] = new Row();
			// Each config entry is {first x, last x}, inclusive; e.g. {3, 7} makes a row starting
			// at x 3 with 7 - 3 + 1 = 5 cells.
			_rows[i].SetSize(mapConfig[i][0], mapConfig[i][1] - mapConfig[i][0] + 1);
		}
	}

	private class Row {
		T[] line;
		int start = -1;

		public Row() {}

		public T this[int x]
		{
			get
			{
				int index = x - start;
				// A negative start makes every access to this row miss, so a row given a negative
				// left edge reads as default and ignores writes.
				if (start >= 0 && index >= 0 && index < line.Length)
				{
					return line[index];
				}
				return default(T);
			}
			
			set
			{
				int index = x - start;
				if (start >= 0 && index >= 0 && index < line.Length)
				{
					line[x - start] = value;
				}
			}
		}
		
		public int Min
		{
			get
			{
				return start;
			}
		}
		
		public int Max
		{
			get
			{
				return start + line.Length - 1;
			}
		}

		public void SetSize(int left, int count) {
			start = left;
			line = new T[count];
		}
	}
}

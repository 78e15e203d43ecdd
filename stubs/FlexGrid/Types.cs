// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// Enumerations, event arguments, delegates and the small value types of the grid.

using System;

namespace C1.Win.C1FlexGrid
{
	/// <summary>What Enter and Tab do after a cell (Enter) or to move on (Tab).</summary>
	public enum KeyActionEnum
	{
		/// <summary>The key does not move the cursor.</summary>
		None,
		/// <summary>The cursor moves to the next column, then to the next row; it stays on the last cell.</summary>
		MoveAcross,
		/// <summary>As MoveAcross, but past the last cell the focus leaves the grid.</summary>
		MoveAcrossOut
	}

	/// <summary>Whether the user may drag columns or rows; the program only turns it off.</summary>
	public enum AllowDraggingEnum
	{
		None
	}

	/// <summary>Whether clicking a column header sorts the rows.</summary>
	public enum AllowSortingEnum
	{
		None,
		SingleColumn
	}

	/// <summary>How the mouse and the keyboard select.</summary>
	public enum SelectionModeEnum
	{
		/// <summary>A range of cells from the cursor to RowSel/ColSel.</summary>
		Default,
		/// <summary>Whole rows, through Row.Selected; a click selects the clicked row.</summary>
		ListBox
	}

	/// <summary>How the cursor cell is outlined.</summary>
	public enum FocusRectEnum
	{
		Light,
		None
	}

	/// <summary>The check box of a cell; None means the cell has none.</summary>
	public enum CheckEnum
	{
		None,
		Checked,
		Unchecked
	}

	/// <summary>What lies under a point, from HitTest.</summary>
	public enum HitTestTypeEnum
	{
		None,
		Cell,
		ColumnHeader,
		RowHeader,
		Checkbox
	}

	/// <summary>Where a cell image is drawn.</summary>
	public enum ImageAlignEnum
	{
		/// <summary>At the left, before the text.</summary>
		LeftCenter,
		/// <summary>In the middle of the cell.</summary>
		CenterCenter
	}

	/// <summary>What Row.Clear removes.</summary>
	[Flags]
	public enum ClearFlags
	{
		Content = 1
	}

	/// <summary>Arguments of the editing events: the cell, and Cancel to refuse the edit.</summary>
	public class RowColEventArgs : EventArgs
	{
		private int _row;
		private int _col;
		private bool _cancel;

		public RowColEventArgs(int row, int col)
		{
			_row = row;
			_col = col;
		}

		public int Row
		{
			get { return _row; }
		}

		public int Col
		{
			get { return _col; }
		}

		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
	}

	/// <summary>Arguments of ValidateEdit, raised while the editor still holds the new value.</summary>
	public class ValidateEditEventArgs : RowColEventArgs
	{
		public ValidateEditEventArgs(int row, int col) : base(row, col)
		{
		}
	}

	/// <summary>Arguments of BeforeScroll; the handlers read nothing from them.</summary>
	public class RangeEventArgs : EventArgs
	{
	}

	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	public delegate void ValidateEditEventHandler(object sender, ValidateEditEventArgs e);

	public delegate void RangeEventHandler(object sender, RangeEventArgs e);

	/// <summary>A block of cells, normalised so that the first row/column is the smaller.</summary>
	public struct CellRange
	{
		private int _r1;
		private int _c1;
		private int _r2;
		private int _c2;

		internal CellRange(int row1, int col1, int row2, int col2)
		{
			_r1 = Math.Min(row1, row2);
			_r2 = Math.Max(row1, row2);
			_c1 = Math.Min(col1, col2);
			_c2 = Math.Max(col1, col2);
		}

		/// <summary>True when the row lies inside the range; an empty selection (-1) contains nothing.</summary>
		public bool ContainsRow(int row)
		{
			return _r1 >= 0 && row >= _r1 && row <= _r2;
		}

		internal bool Contains(int row, int col)
		{
			return ContainsRow(row) && col >= _c1 && col <= _c2;
		}

		internal bool IsSingleCell
		{
			get { return _r1 == _r2 && _c1 == _c2; }
		}
	}

	/// <summary>The cell and the part of it under a point. Row and Column are -1 outside the cells.</summary>
	public class HitTestInfo
	{
		private int _row;
		private int _column;
		private HitTestTypeEnum _type;

		internal HitTestInfo(int row, int column, HitTestTypeEnum type)
		{
			_row = row;
			_column = column;
			_type = type;
		}

		public int Row
		{
			get { return _row; }
		}

		public int Column
		{
			get { return _column; }
		}

		public HitTestTypeEnum Type
		{
			get { return _type; }
		}
	}
}

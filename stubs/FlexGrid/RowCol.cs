// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// Rows and columns of the grid. A row keeps the unbound values, check states and images of its
// cells, keyed by column object, so they travel with a moved column or a sorted row.

using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	/// <summary>What rows and columns share.</summary>
	public class RowCol
	{
		internal C1FlexGridBase _grid;
		internal int _index;
		private bool _selected;
		private bool _allowEditing = true;
		private Control _editor;
		private string _format;
		private ImageAlignEnum _imageAlign = ImageAlignEnum.LeftCenter;

		internal RowCol(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>Current position in its collection.</summary>
		public int Index
		{
			get { return _index; }
		}

		/// <summary>Highlights the row or column; in ListBox mode this is the selection.</summary>
		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				_grid.Invalidate();
			}
		}

		public bool AllowEditing
		{
			get { return _allowEditing; }
			set { _allowEditing = value; }
		}

		/// <summary>A control used to edit the cells instead of the grid's own TextBox.</summary>
		public Control Editor
		{
			get { return _editor; }
			set { _editor = value; }
		}

		/// <summary>Display format of the values (a .NET format string such as "hh:mm tt").</summary>
		public string Format
		{
			get { return _format; }
			set
			{
				_format = value;
				_grid.Invalidate();
			}
		}

		public ImageAlignEnum ImageAlign
		{
			get { return _imageAlign; }
			set
			{
				_imageAlign = value;
				_grid.Invalidate();
			}
		}
	}

	/// <summary>A grid row.</summary>
	public class Row : RowCol
	{
		private int _height = -1;
		internal Dictionary<Column, object> _values;
		internal Dictionary<Column, CheckEnum> _checks;
		internal Dictionary<Column, Image> _images;

		internal Row(C1FlexGridBase grid) : base(grid)
		{
		}

		/// <summary>Height in pixels; until set, the grid's default row height.</summary>
		public int Height
		{
			get { return _height < 0 ? _grid.DefaultRowHeight : _height; }
			set
			{
				_height = value;
				_grid.LayoutChanged();
			}
		}

		/// <summary>The height the row is drawn with.</summary>
		public int HeightDisplay
		{
			get { return Height; }
			set { Height = value; }
		}

		/// <summary>Empties the row's cells (for bound data rows, the DataRow fields).</summary>
		public void Clear(ClearFlags flags)
		{
			if ((flags & ClearFlags.Content) != 0)
			{
				for (int c = 0; c < _grid.Cols.Count; c++)
					_grid[_index, c] = null;
			}
		}

		internal object GetStored(Column col)
		{
			object value;
			if (_values != null && _values.TryGetValue(col, out value))
				return value;
			return null;
		}

		internal void SetStored(Column col, object value)
		{
			if (value == null)
			{
				if (_values != null)
					_values.Remove(col);
				return;
			}
			if (_values == null)
				_values = new Dictionary<Column, object>();
			_values[col] = value;
		}

		internal CheckEnum GetCheck(Column col)
		{
			CheckEnum check;
			if (_checks != null && _checks.TryGetValue(col, out check))
				return check;
			return CheckEnum.None;
		}

		internal void SetCheck(Column col, CheckEnum check)
		{
			if (_checks == null)
				_checks = new Dictionary<Column, CheckEnum>();
			_checks[col] = check;
		}

		internal Image GetImage(Column col)
		{
			Image image;
			if (_images != null && _images.TryGetValue(col, out image))
				return image;
			return null;
		}

		internal void SetImage(Column col, Image image)
		{
			if (_images == null)
				_images = new Dictionary<Column, Image>();
			if (image == null)
				_images.Remove(col);
			else
				_images[col] = image;
		}

		/// <summary>Drops values, check states and images.</summary>
		internal void ClearAll()
		{
			_values = null;
			_checks = null;
			_images = null;
		}
	}

	/// <summary>A grid column; when the grid is bound it shows one DataColumn.</summary>
	public class Column : RowCol
	{
		private int _width = -1;
		internal string _name = string.Empty;
		internal string _caption = string.Empty;
		internal DataColumn _dataColumn;

		internal Column(C1FlexGridBase grid) : base(grid)
		{
		}

		/// <summary>The column name; for a bound column the DataColumn's name when it was bound.</summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>Header text: the text of the first fixed row, or the bound DataColumn's caption.</summary>
		public string Caption
		{
			get { return _grid.CaptionOf(this); }
		}

		/// <summary>Width in pixels; 0 hides the column. Until set, the grid's default width.</summary>
		public int Width
		{
			get { return _width < 0 ? _grid.DefaultColWidth : _width; }
			set
			{
				_width = value;
				_grid.LayoutChanged();
			}
		}

		/// <summary>The width the column is drawn with (the last column may be stretched).</summary>
		public int WidthDisplay
		{
			get { return _grid.DisplayWidthOf(this); }
		}

		/// <summary>Moves the column to another position; its data, editor and images go with it.</summary>
		public void Move(int newIndex)
		{
			_grid.MoveColumn(this, newIndex);
		}
	}
}

// Stand-in for Microsoft Excel's automation interface (Worksheet, PageSetup, Range, Characters, Font),
// written from the program's calls; no vendor source was used. A sheet keeps the values written into its
// cells; formatting is kept on the objects and not shown anywhere.
using System;
using System.Collections;
using System.Text;

namespace Excel
{
	public enum XlPageOrientation
	{
		xlLandscape = 2
	}

	/// <summary>
	/// A sheet of cells, addressed as in "B7".
	/// </summary>
	public class Worksheet
	{
		// Cell values by row and column (both 1-based), as row -> (column -> value).
		private readonly SortedList _rows = new SortedList();
		private readonly PageSetup _pageSetup = new PageSetup();

		internal Worksheet()
		{
		}

		public PageSetup PageSetup
		{
			get { return _pageSetup; }
		}

		/// <summary>
		/// The cells from Cell1 to Cell2 (references such as "A7").
		/// </summary>
		public Range get_Range(object Cell1, object Cell2)
		{
			int row1, column1, row2, column2;
			ParseReference(Cell1, out row1, out column1);
			if (Cell2 == null || Cell2 is System.Reflection.Missing)
			{
				row2 = row1;
				column2 = column1;
			}
			else
			{
				ParseReference(Cell2, out row2, out column2);
			}
			return new Range(this, Math.Min(row1, row2), Math.Min(column1, column2),
				Math.Max(row1, row2), Math.Max(column1, column2));
		}

		internal object GetValue(int row, int column)
		{
			SortedList cells = (SortedList)_rows[row];
			return cells == null ? null : cells[column];
		}

		internal void SetValue(int row, int column, object value)
		{
			SortedList cells = (SortedList)_rows[row];
			if (value == null)
			{
				if (cells != null)
				{
					cells.Remove(column);
				}
				return;
			}
			if (cells == null)
			{
				cells = new SortedList();
				_rows[row] = cells;
			}
			cells[column] = value;
		}

		/// <summary>
		/// The cells from row 1 to the last row holding a value, one line per row, cells separated by tabs.
		/// </summary>
		internal string ToText()
		{
			StringBuilder text = new StringBuilder();
			int lastRow = 0;
			foreach (DictionaryEntry entry in _rows)
			{
				if (((SortedList)entry.Value).Count > 0)
				{
					lastRow = (int)entry.Key;
				}
			}
			for (int row = 1; row <= lastRow; row++)
			{
				SortedList cells = (SortedList)_rows[row];
				if (cells != null && cells.Count > 0)
				{
					int lastColumn = (int)cells.GetKey(cells.Count - 1);
					for (int column = 1; column <= lastColumn; column++)
					{
						if (column > 1)
						{
							text.Append('\t');
						}
						object value = cells[column];
						if (value != null)
						{
							text.Append(value.ToString().Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", " | "));
						}
					}
				}
				text.Append(Environment.NewLine);
			}
			return text.ToString();
		}

		private static void ParseReference(object reference, out int row, out int column)
		{
			string text = reference == null ? string.Empty : reference.ToString().Replace("$", "").Trim().ToUpperInvariant();
			int index = 0;
			column = 0;
			while (index < text.Length && text[index] >= 'A' && text[index] <= 'Z')
			{
				column = column * 26 + (text[index] - 'A' + 1);
				index++;
			}
			if (column == 0 || index == text.Length || !int.TryParse(text.Substring(index), out row) || row < 1)
			{
				throw new ArgumentException("Not a cell reference: " + text, "reference");
			}
		}
	}

	/// <summary>
	/// The page settings of a sheet (kept only).
	/// </summary>
	public class PageSetup
	{
		private XlPageOrientation _orientation;
		private string _rightFooter = string.Empty;
		private string _leftFooter = string.Empty;

		internal PageSetup()
		{
		}

		public XlPageOrientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		public string RightFooter
		{
			get { return _rightFooter; }
			set { _rightFooter = value; }
		}

		public string LeftFooter
		{
			get { return _leftFooter; }
			set { _leftFooter = value; }
		}
	}

	/// <summary>
	/// A rectangle of cells on a sheet.
	/// </summary>
	public class Range
	{
		private readonly Worksheet _sheet;
		private readonly int _firstRow, _firstColumn, _lastRow, _lastColumn;
		private readonly Font _font = new Font();

		internal Range(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			_sheet = sheet;
			_firstRow = firstRow;
			_firstColumn = firstColumn;
			_lastRow = lastRow;
			_lastColumn = lastColumn;
		}

		/// <summary>
		/// The value of a single cell, or of a larger range a 1-based [row, column] array; setting it
		/// writes the value into every cell of the range.
		/// </summary>
		public object Value2
		{
			get
			{
				if (_firstRow == _lastRow && _firstColumn == _lastColumn)
				{
					return _sheet.GetValue(_firstRow, _firstColumn);
				}
				Array values = Array.CreateInstance(typeof(object),
					new int[] { _lastRow - _firstRow + 1, _lastColumn - _firstColumn + 1 }, new int[] { 1, 1 });
				for (int row = _firstRow; row <= _lastRow; row++)
				{
					for (int column = _firstColumn; column <= _lastColumn; column++)
					{
						values.SetValue(_sheet.GetValue(row, column), row - _firstRow + 1, column - _firstColumn + 1);
					}
				}
				return values;
			}
			set
			{
				for (int row = _firstRow; row <= _lastRow; row++)
				{
					for (int column = _firstColumn; column <= _lastColumn; column++)
					{
						_sheet.SetValue(row, column, value);
					}
				}
			}
		}

		/// <summary>
		/// The font of the range (kept only).
		/// </summary>
		public Font Font
		{
			get { return _font; }
		}

		/// <summary>
		/// Merges the range into one cell (Across: one merged cell per row). A merged cell keeps only
		/// the value of its top-left cell.
		/// </summary>
		public object Merge(object Across)
		{
			bool across = Across is bool && (bool)Across;
			for (int row = _firstRow; row <= _lastRow; row++)
			{
				for (int column = _firstColumn; column <= _lastColumn; column++)
				{
					bool keep = column == _firstColumn && (across || row == _firstRow);
					if (!keep)
					{
						_sheet.SetValue(row, column, null);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Splits a merged cell again; the values stay as they are.
		/// </summary>
		public object UnMerge()
		{
			return null;
		}

		/// <summary>
		/// Characters of the cell's text, from Start (1-based) for Length characters, to format.
		/// </summary>
		public Characters get_Characters(object Start, object Length)
		{
			return new Characters();
		}
	}

	/// <summary>
	/// Part of a cell's text, with its font (kept only).
	/// </summary>
	public class Characters
	{
		private readonly Font _font = new Font();

		internal Characters()
		{
		}

		public Font Font
		{
			get { return _font; }
		}
	}

	/// <summary>
	/// Font settings (kept only).
	/// </summary>
	public class Font
	{
		private object _size;
		private object _name;
		private object _bold;

		internal Font()
		{
		}

		public object Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public object Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public object Bold
		{
			get { return _bold; }
			set { _bold = value; }
		}
	}
}

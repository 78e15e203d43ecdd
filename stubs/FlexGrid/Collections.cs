// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// The Rows and Cols collections of the grid.

using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.C1FlexGrid
{
	/// <summary>The grid's rows, fixed rows first.</summary>
	public class RowCollection : IEnumerable
	{
		private C1FlexGridBase _grid;
		internal List<Row> _list = new List<Row>();
		internal int _fixed = 1;

		internal RowCollection(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>Number of rows, fixed rows included. Setting it adds empty rows or drops rows
		/// at the end (unbound grids only; a bound grid has one row per data row).</summary>
		public int Count
		{
			get { return _list.Count; }
			set { _grid.SetRowCount(value); }
		}

		/// <summary>Number of fixed (header) rows at the top.</summary>
		public int Fixed
		{
			get { return _fixed; }
			set { _grid.SetFixedRows(value); }
		}

		public Row this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>The rows in index order (a snapshot, so handlers may change the grid meanwhile).</summary>
		public IEnumerator GetEnumerator()
		{
			return _list.ToArray().GetEnumerator();
		}

		internal void Renumber()
		{
			for (int i = 0; i < _list.Count; i++)
				_list[i]._index = i;
		}
	}

	/// <summary>The grid's columns, fixed columns first.</summary>
	public class ColumnCollection : IEnumerable
	{
		private C1FlexGridBase _grid;
		internal List<Column> _list = new List<Column>();
		internal int _fixed = 1;

		internal ColumnCollection(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public Column this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>The column with that Name (exact, else ignoring case), or null.</summary>
		public Column this[string name]
		{
			get
			{
				foreach (Column c in _list)
					if (c.Name == name)
						return c;
				foreach (Column c in _list)
					if (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
						return c;
				return null;
			}
		}

		/// <summary>The columns in index order (a snapshot, so handlers may change the grid meanwhile).</summary>
		public IEnumerator GetEnumerator()
		{
			return _list.ToArray().GetEnumerator();
		}

		internal void Renumber()
		{
			for (int i = 0; i < _list.Count; i++)
				_list[i]._index = i;
		}
	}
}

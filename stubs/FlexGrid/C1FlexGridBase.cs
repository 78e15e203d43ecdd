// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// The grid control: cell storage, DataTable binding, cursor and selection, layout and scrolling.
// Painting is in C1FlexGridBase.Paint.cs, mouse/keyboard/focus in C1FlexGridBase.Input.cs and the
// cell editors in C1FlexGridBase.Editing.cs.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	/// <summary>
	/// A grid drawn on a plain control. Unbound, the cells hold what is written through the
	/// indexer. Bound to a DataTable (or DataView), grid row r shows data row r - Rows.Fixed, each
	/// column one DataColumn, and writing a cell writes the DataRow; changes made on the DataRows
	/// are shown as they happen.
	/// </summary>
	public partial class C1FlexGridBase : Control, ISupportInitialize
	{
		private const int DefaultColumnCount = 10;
		private const int DefaultWidth = 75;

		private RowCollection _rows;
		private ColumnCollection _cols;
		private CellStyleCollection _styles = new CellStyleCollection(null);
		private string _columnInfo;

		// Binding
		private object _dataSource;
		private DataTable _table;
		private DataView _view;
		private string[] _boundNames;

		// Cursor (Row, Col) and the other corner of the selection (RowSel, ColSel)
		private int _row = -1;
		private int _col = -1;
		private int _rowSel = -1;
		private int _colSel = -1;
		private int _mouseRow = -1;

		private KeyActionEnum _keyActionEnter = KeyActionEnum.None;
		private KeyActionEnum _keyActionTab = KeyActionEnum.None;
		private AllowDraggingEnum _allowDragging = AllowDraggingEnum.None;
		private AllowSortingEnum _allowSorting = AllowSortingEnum.None;
		private SelectionModeEnum _selectionMode = SelectionModeEnum.Default;
		private FocusRectEnum _focusRect = FocusRectEnum.Light;
		private bool _extendLastCol;
		private bool _showSort = true;
		private int _initCount;

		// Layout, computed on demand: left/top edge of every column/row before scrolling
		private bool _layoutDirty = true;
		private int[] _colX = new int[1];
		private int[] _colW = new int[0];
		private int _naturalWidth;
		private int[] _rowY = new int[1];
		private int _scrollX;
		private int _scrollY;
		private VScrollBar _vbar;
		private HScrollBar _hbar;
		private bool _settingBars;

		public C1FlexGridBase()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
			TabStop = true;

			_rows = new RowCollection(this);
			_cols = new ColumnCollection(this);
			for (int i = 0; i < DefaultColumnCount; i++)
				_cols._list.Add(new Column(this));
			_cols.Renumber();
			SetRowCount(2);

			_vbar = new VScrollBar();
			_vbar.TabStop = false;
			_vbar.Visible = false;
			_vbar.ValueChanged += new EventHandler(ScrollBarValueChanged);
			_hbar = new HScrollBar();
			_hbar.TabStop = false;
			_hbar.Visible = false;
			_hbar.ValueChanged += new EventHandler(ScrollBarValueChanged);
			Controls.Add(_vbar);
			Controls.Add(_hbar);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Unhook();
			base.Dispose(disposing);
		}

		#region Events

		/// <summary>Before an editor opens; Cancel keeps the cell closed.</summary>
		public event RowColEventHandler BeforeEdit;
		/// <summary>When editing starts; Cancel keeps the cell closed.</summary>
		public event RowColEventHandler StartEdit;
		/// <summary>After the editor is in place (Editor is set), before the user types.</summary>
		public event RowColEventHandler SetupEditor;
		/// <summary>Before the edited value is written to the cell, with the editor still open.</summary>
		public event ValidateEditEventHandler ValidateEdit;
		/// <summary>Before the scroll position changes.</summary>
		public event RangeEventHandler BeforeScroll;

		protected virtual void OnBeforeEdit(RowColEventArgs e)
		{
			if (BeforeEdit != null)
				BeforeEdit(this, e);
		}

		protected virtual void OnStartEdit(RowColEventArgs e)
		{
			if (StartEdit != null)
				StartEdit(this, e);
		}

		protected virtual void OnSetupEditor(RowColEventArgs e)
		{
			if (SetupEditor != null)
				SetupEditor(this, e);
		}

		protected virtual void OnValidateEdit(ValidateEditEventArgs e)
		{
			if (ValidateEdit != null)
				ValidateEdit(this, e);
		}

		protected virtual void OnBeforeScroll(RangeEventArgs e)
		{
			if (BeforeScroll != null)
				BeforeScroll(this, e);
		}

		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			_initCount++;
		}

		void ISupportInitialize.EndInit()
		{
			if (_initCount > 0)
				_initCount--;
			if (_initCount == 0)
				LayoutChanged();
		}

		#endregion

		#region Properties

		public RowCollection Rows
		{
			get { return _rows; }
		}

		public ColumnCollection Cols
		{
			get { return _cols; }
		}

		public CellStyleCollection Styles
		{
			get { return _styles; }
			set
			{
				_styles = value ?? new CellStyleCollection(null);
				Invalidate();
			}
		}

		public KeyActionEnum KeyActionEnter
		{
			get { return _keyActionEnter; }
			set { _keyActionEnter = value; }
		}

		public KeyActionEnum KeyActionTab
		{
			get { return _keyActionTab; }
			set { _keyActionTab = value; }
		}

		public AllowDraggingEnum AllowDragging
		{
			get { return _allowDragging; }
			set { _allowDragging = value; }
		}

		/// <summary>SingleColumn lets a click on a column header sort an unbound grid by that column.</summary>
		public AllowSortingEnum AllowSorting
		{
			get { return _allowSorting; }
			set { _allowSorting = value; }
		}

		public bool ShowSort
		{
			get { return _showSort; }
			set
			{
				_showSort = value;
				Invalidate();
			}
		}

		/// <summary>Stretches the last visible column to the right edge.</summary>
		public bool ExtendLastCol
		{
			get { return _extendLastCol; }
			set
			{
				_extendLastCol = value;
				LayoutChanged();
			}
		}

		public SelectionModeEnum SelectionMode
		{
			get { return _selectionMode; }
			set
			{
				_selectionMode = value;
				Invalidate();
			}
		}

		public FocusRectEnum FocusRect
		{
			get { return _focusRect; }
			set
			{
				_focusRect = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Column layout string "count,fixedCols,...,Columns:i{Key:Value;...}\t...". The keys read are
		/// Width, Caption, Name and AllowEditing. Null leaves the default layout.
		/// </summary>
		public string ColumnInfo
		{
			get { return _columnInfo; }
			set
			{
				_columnInfo = value;
				if (!string.IsNullOrEmpty(value))
					ApplyColumnInfo(value);
			}
		}

		public int Row
		{
			get { return _row; }
		}

		public int Col
		{
			get { return _col; }
		}

		/// <summary>The row of the selection's other corner; the program treats it as the current row.</summary>
		public int RowSel
		{
			get { return _rowSel; }
			set
			{
				if (_editor != null && value != _editRow)
					FinishEditing(false);
				_rowSel = value;
				Invalidate();
			}
		}

		public int ColSel
		{
			get { return _colSel; }
		}

		/// <summary>The row under the mouse (-1 when none).</summary>
		public int MouseRow
		{
			get { return _mouseRow; }
		}

		/// <summary>From (Row, Col) to (RowSel, ColSel).</summary>
		public CellRange Selection
		{
			get { return new CellRange(_row, _col, _rowSel, _colSel); }
		}

		/// <summary>Cell values, by grid row and column index.</summary>
		public object this[int row, int col]
		{
			get { return GetValue(row, col); }
			set
			{
				SetValue(row, col, value);
				Invalidate();
			}
		}

		internal int DefaultRowHeight
		{
			get { return Font.Height + 4; }
		}

		internal int DefaultColWidth
		{
			get { return DefaultWidth; }
		}

		#endregion

		#region Cell values, checks and images

		internal object GetValue(int row, int col)
		{
			Row r = _rows[row];
			Column c = _cols[col];
			if (c._dataColumn != null && row >= _rows._fixed)
			{
				DataRow dr = DataRowAt(row);
				if (dr == null || dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached
					|| c._dataColumn.Table != dr.Table)
					return null;
				object value = dr[c._dataColumn];
				return value == DBNull.Value ? null : value;
			}
			return r.GetStored(c);
		}

		/// <summary>Unbound cells store the value; bound data cells write the DataRow, converting the
		/// value to the column's type (null and, for non-text columns, "" become DBNull).</summary>
		internal void SetValue(int row, int col, object value)
		{
			Row r = _rows[row];
			Column c = _cols[col];
			if (c._dataColumn != null && row >= _rows._fixed)
			{
				DataRow dr = DataRowAt(row);
				if (dr == null)
					return;
				DataColumn dc = c._dataColumn;
				object v = value;
				if (v == null || (v is string && ((string)v).Length == 0 && dc.DataType != typeof(string)))
					v = DBNull.Value;
				else if (!dc.DataType.IsInstanceOfType(v))
					v = Convert.ChangeType(v, dc.DataType, CultureInfo.CurrentCulture);
				dr[dc] = v;
			}
			else
			{
				r.SetStored(c, value);
			}
		}

		/// <summary>The text a cell shows: its value through the column's Format.</summary>
		internal string GetDisplayText(int row, int col)
		{
			object value = GetValue(row, col);
			if (value == null)
				return string.Empty;
			string format = _cols[col].Format;
			IFormattable formattable = value as IFormattable;
			if (!string.IsNullOrEmpty(format) && formattable != null)
				return formattable.ToString(format, CultureInfo.CurrentCulture);
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		internal string CaptionOf(Column col)
		{
			if (_rows._fixed > 0 && _rows.Count > 0)
				return GetDisplayText(0, col.Index);
			return col._caption;
		}

		/// <summary>Puts a check box into the cell (Checked/Unchecked) or removes it (None).</summary>
		public void SetCellCheck(int row, int col, CheckEnum check)
		{
			_rows[row].SetCheck(_cols[col], check);
			Invalidate();
		}

		public CheckEnum GetCellCheck(int row, int col)
		{
			return _rows[row].GetCheck(_cols[col]);
		}

		/// <summary>Shows an image in the cell, placed by the column's ImageAlign; null removes it.</summary>
		public void SetCellImage(int row, int col, Image image)
		{
			_rows[row].SetImage(_cols[col], image);
			Invalidate();
		}

		/// <summary>Empties every cell and drops check boxes and images. Bound data is left alone.</summary>
		public void Clear()
		{
			FinishEditing(true);
			foreach (Row r in _rows._list)
				r.ClearAll();
			Invalidate();
		}

		#endregion

		#region Binding

		/// <summary>
		/// A DataTable or DataView, or null (unbound). Returns the very object assigned. Assigning
		/// builds one column per DataColumn after the fixed columns, named after it, and one row per
		/// data row after the fixed rows. Assigning a table whose column names are those already
		/// bound keeps the columns as they are (order, widths, editors, images).
		/// </summary>
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				FinishEditing(false);
				Unhook();
				_dataSource = value;
				_view = value as DataView;
				_table = _view != null ? null : value as DataTable;
				Hook();
				if (!BindColumns())
				{
					// New columns (or no data): the data rows, cursor, scroll position and sort
					// start afresh.
					if (_rows.Count > _rows._fixed)
						_rows._list.RemoveRange(_rows._fixed, _rows.Count - _rows._fixed);
					_row = _rowSel = _col = _colSel = -1;
					_scrollX = _scrollY = 0;
					_sortCol = -1;
				}
				SyncRows();
				LayoutChanged();
			}
		}

		private bool IsBound
		{
			get { return _table != null || _view != null; }
		}

		private int DataCount
		{
			get
			{
				if (_view != null)
					return _view.Count;
				if (_table != null)
					return _table.Rows.Count;
				return 0;
			}
		}

		private DataRow DataRowAt(int gridRow)
		{
			int i = gridRow - _rows._fixed;
			if (i < 0 || i >= DataCount)
				return null;
			if (_view != null)
				return _view[i].Row;
			return _table.Rows[i];
		}

		private void Hook()
		{
			if (_table != null)
			{
				_table.RowChanged += new DataRowChangeEventHandler(DataRowChanged);
				_table.RowDeleted += new DataRowChangeEventHandler(DataRowChanged);
				_table.TableCleared += new DataTableClearEventHandler(DataTableCleared);
			}
			else if (_view != null)
			{
				_view.ListChanged += new ListChangedEventHandler(DataViewChanged);
			}
		}

		private void Unhook()
		{
			if (_table != null)
			{
				_table.RowChanged -= new DataRowChangeEventHandler(DataRowChanged);
				_table.RowDeleted -= new DataRowChangeEventHandler(DataRowChanged);
				_table.TableCleared -= new DataTableClearEventHandler(DataTableCleared);
			}
			else if (_view != null)
			{
				_view.ListChanged -= new ListChangedEventHandler(DataViewChanged);
			}
		}

		private void DataRowChanged(object sender, DataRowChangeEventArgs e)
		{
			DataChanged();
		}

		private void DataTableCleared(object sender, DataTableClearEventArgs e)
		{
			DataChanged();
		}

		private void DataViewChanged(object sender, ListChangedEventArgs e)
		{
			DataChanged();
		}

		/// <summary>Rows were added, removed or changed in the bound data: resize and repaint.</summary>
		private void DataChanged()
		{
			if (InvokeRequired)
			{
				if (IsHandleCreated)
					BeginInvoke(new MethodInvoker(DataChanged));
				return;
			}
			if (_rows.Count != _rows._fixed + DataCount)
			{
				SyncRows();
				LayoutChanged();
			}
			else
			{
				Invalidate();
			}
		}

		/// <summary>Builds the bound columns; true when the existing columns were kept.</summary>
		private bool BindColumns()
		{
			int fixedCols = Math.Min(_cols._fixed, _cols.Count);
			if (!IsBound)
			{
				foreach (Column c in _cols._list)
					c._dataColumn = null;
				_boundNames = null;
				return false;
			}
			DataColumnCollection columns = _view != null ? _view.Table.Columns : _table.Columns;
			string[] names = new string[columns.Count];
			for (int i = 0; i < columns.Count; i++)
				names[i] = columns[i].ColumnName;

			bool keep = SameNames(_boundNames, names) && _cols.Count == fixedCols + names.Length;
			if (keep)
			{
				for (int i = fixedCols; i < _cols.Count; i++)
					_cols[i]._dataColumn = columns[_cols[i]._name];
			}
			else
			{
				_cols._list.RemoveRange(fixedCols, _cols.Count - fixedCols);
				foreach (DataColumn dc in columns)
				{
					Column c = new Column(this);
					c._name = dc.ColumnName;
					c._dataColumn = dc;
					_cols._list.Add(c);
				}
				_cols.Renumber();
			}
			// Header captions are the DataColumn captions (the column name unless a caption is set).
			for (int i = fixedCols; i < _cols.Count; i++)
			{
				Column c = _cols[i];
				c._caption = c._dataColumn.Caption;
				if (_rows._fixed > 0 && _rows.Count > 0)
					_rows[0].SetStored(c, c._caption);
			}
			_boundNames = names;
			return keep;
		}

		private static bool SameNames(string[] a, string[] b)
		{
			if (a == null || b == null || a.Length != b.Length)
				return false;
			List<string> rest = new List<string>(a);
			foreach (string name in b)
				if (!rest.Remove(name))
					return false;
			return true;
		}

		/// <summary>Makes the row count Fixed + data rows (bound grids).</summary>
		private void SyncRows()
		{
			if (IsBound)
				ResizeRows(_rows._fixed + DataCount);
			ClampCursor();
		}

		#endregion

		#region Rows and columns

		internal void SetRowCount(int count)
		{
			if (IsBound)
				throw new InvalidOperationException("The number of rows of a bound grid follows its data source.");
			FinishEditing(false);
			ResizeRows(Math.Max(0, count));
			_sortCol = -1;
			if (_rows._fixed > _rows.Count)
				_rows._fixed = _rows.Count;
			ClampCursor();
			LayoutChanged();
		}

		internal void SetFixedRows(int count)
		{
			FinishEditing(false);
			_rows._fixed = Math.Max(0, count);
			if (IsBound)
				ResizeRows(_rows._fixed + DataCount);
			else if (_rows.Count < _rows._fixed)
				ResizeRows(_rows._fixed);
			ClampCursor();
			LayoutChanged();
		}

		private void ResizeRows(int count)
		{
			List<Row> list = _rows._list;
			if (list.Count > count)
				list.RemoveRange(count, list.Count - count);
			while (list.Count < count)
			{
				Row r = new Row(this);
				r._index = list.Count;
				list.Add(r);
			}
		}

		private void SetColCount(int count, int fixedCols)
		{
			List<Column> list = _cols._list;
			if (list.Count > count)
				list.RemoveRange(count, list.Count - count);
			while (list.Count < count)
				list.Add(new Column(this));
			_cols.Renumber();
			_cols._fixed = Math.Min(Math.Max(0, fixedCols), count);
			ClampCursor();
			LayoutChanged();
		}

		internal void MoveColumn(Column col, int newIndex)
		{
			List<Column> list = _cols._list;
			if (!list.Remove(col))
				return;
			list.Insert(Math.Max(0, Math.Min(newIndex, list.Count)), col);
			_cols.Renumber();
			LayoutChanged();
		}

		/// <summary>Reads the layout string (see ColumnInfo).</summary>
		private void ApplyColumnInfo(string info)
		{
			string head = info;
			string columns = null;
			int at = info.IndexOf("Columns:", StringComparison.Ordinal);
			if (at >= 0)
			{
				head = info.Substring(0, at);
				columns = info.Substring(at + "Columns:".Length);
			}
			string[] numbers = head.Split(',');
			int count, fixedCols;
			if (!IsBound && numbers.Length > 1 && int.TryParse(numbers[0].Trim(), out count)
				&& int.TryParse(numbers[1].Trim(), out fixedCols))
				SetColCount(count, fixedCols);
			if (columns == null)
				return;
			foreach (string entry in columns.Split('\t'))
			{
				int open = entry.IndexOf('{');
				int index;
				if (open <= 0 || !int.TryParse(entry.Substring(0, open).Trim(), out index)
					|| index < 0 || index >= _cols.Count)
					continue;
				Column c = _cols[index];
				foreach (KeyValuePair<string, string> pair in ReadKeys(entry.Substring(open + 1)))
				{
					int number;
					switch (pair.Key)
					{
						case "Width":
							if (int.TryParse(pair.Value, out number))
								c.Width = number;
							break;
						case "Caption":
							c._caption = pair.Value;
							if (_rows._fixed > 0 && _rows.Count > 0)
								_rows[0].SetStored(c, pair.Value);
							break;
						case "Name":
							c._name = pair.Value;
							break;
						case "AllowEditing":
							c.AllowEditing = !string.Equals(pair.Value, "False", StringComparison.OrdinalIgnoreCase);
							break;
					}
				}
			}
			LayoutChanged();
		}

		/// <summary>Splits "Key:Value;Key:\"quoted; value\";}" into pairs.</summary>
		private static List<KeyValuePair<string, string>> ReadKeys(string text)
		{
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
			int i = 0;
			while (i < text.Length && text[i] != '}')
			{
				int colon = text.IndexOf(':', i);
				if (colon < 0)
					break;
				string key = text.Substring(i, colon - i).Trim();
				int j = colon + 1;
				string value;
				if (j < text.Length && text[j] == '"')
				{
					int end = text.IndexOf('"', j + 1);
					if (end < 0)
						end = text.Length;
					value = text.Substring(j + 1, end - j - 1);
					j = end + 1;
					while (j < text.Length && text[j] != ';' && text[j] != '}')
						j++;
				}
				else
				{
					int end = j;
					while (end < text.Length && text[end] != ';' && text[end] != '}')
						end++;
					value = text.Substring(j, end - j).Trim();
					j = end;
				}
				pairs.Add(new KeyValuePair<string, string>(key, value));
				if (j < text.Length && text[j] == ';')
					j++;
				i = j;
			}
			return pairs;
		}

		/// <summary>Sorts the scrollable rows of an unbound grid by one column (numbers as numbers);
		/// values, checks, images and row selection travel with their rows.</summary>
		private void SortByColumn(int col, bool descending)
		{
			FinishEditing(false);
			Column c = _cols[col];
			int first = _rows._fixed;
			List<Row> list = _rows._list.GetRange(first, _rows.Count - first);
			Comparison<Row> compare = delegate(Row a, Row b)
			{
				int result = CompareValues(a.GetStored(c), b.GetStored(c));
				if (result == 0)
					result = a._index.CompareTo(b._index);
				return descending ? -result : result;
			};
			list.Sort(compare);
			_rows._list.RemoveRange(first, list.Count);
			_rows._list.AddRange(list);
			_rows.Renumber();
			_sortCol = col;
			_sortDescending = descending;
			Invalidate();
		}

		private int _sortCol = -1;
		private bool _sortDescending;

		private static int CompareValues(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			double x, y;
			string sa = Convert.ToString(a, CultureInfo.CurrentCulture);
			string sb = Convert.ToString(b, CultureInfo.CurrentCulture);
			if (double.TryParse(sa, NumberStyles.Any, CultureInfo.CurrentCulture, out x)
				&& double.TryParse(sb, NumberStyles.Any, CultureInfo.CurrentCulture, out y))
				return x.CompareTo(y);
			return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
		}

		#endregion

		#region Cursor and selection

		/// <summary>Moves the cursor to the cell and selects just that cell, scrolling it into view.</summary>
		public void Select(int row, int col)
		{
			Select(row, col, true);
		}

		public void Select(int row, int col, bool show)
		{
			if (_editor != null && (row != _editRow || col != _editCol))
				FinishEditing(false);
			_row = _rowSel = row;
			_col = _colSel = col;
			if (show)
				ShowCell(row, col);
			Invalidate();
		}

		/// <summary>Keeps the cursor inside the grid: a cursor past the end goes to the last row, and
		/// the first data row takes the cursor when data appears.</summary>
		private void ClampCursor()
		{
			int count = _rows.Count;
			if (_row >= count || _rowSel >= count)
				_row = _rowSel = count > _rows._fixed ? count - 1 : -1;
			else if (_row < 0 && count > _rows._fixed)
				_row = _rowSel = _rows._fixed;
			if (_row < 0)
				_col = _colSel = -1;
			else if (_col < 0 || _col >= _cols.Count)
				_col = _colSel = FirstVisibleColumn();
			if (_colSel < 0 || _colSel >= _cols.Count)
				_colSel = _col;
		}

		private int FirstVisibleColumn()
		{
			for (int c = _cols._fixed; c < _cols.Count; c++)
				if (_cols[c].Width > 0)
					return c;
			return _cols.Count > _cols._fixed ? _cols._fixed : -1;
		}

		/// <summary>True when the program allows editing the cell (column and row).</summary>
		private bool CanEdit(int row, int col)
		{
			return row >= _rows._fixed && row < _rows.Count && col >= _cols._fixed && col < _cols.Count
				&& _cols[col].AllowEditing && _rows[row].AllowEditing;
		}

		#endregion

		#region Layout and scrolling

		internal void LayoutChanged()
		{
			_layoutDirty = true;
			if (_initCount > 0)
				return;
			UpdateScrollBars();
			PositionEditor();
			Invalidate();
		}

		private void EnsureLayout()
		{
			if (!_layoutDirty)
				return;
			_layoutDirty = false;
			int n = _cols.Count;
			_colX = new int[n + 1];
			_colW = new int[n];
			for (int c = 0; c < n; c++)
			{
				_colW[c] = Math.Max(0, _cols[c].Width);
				_colX[c + 1] = _colX[c] + _colW[c];
			}
			_naturalWidth = _colX[n];
			int m = _rows.Count;
			_rowY = new int[m + 1];
			for (int r = 0; r < m; r++)
				_rowY[r + 1] = _rowY[r] + Math.Max(0, _rows[r].Height);
			if (_extendLastCol)
			{
				int last = n - 1;
				while (last >= 0 && _colW[last] == 0)
					last--;
				int room = ViewSize().Width - _colX[n];
				if (last >= 0 && room > 0)
				{
					_colW[last] += room;
					for (int c = last; c < n; c++)
						_colX[c + 1] = _colX[c] + _colW[c];
				}
			}
		}

		internal int DisplayWidthOf(Column col)
		{
			EnsureLayout();
			return col.Index < _colW.Length ? _colW[col.Index] : col.Width;
		}

		private int FixedWidth
		{
			get { return _colX[Math.Min(_cols._fixed, _cols.Count)]; }
		}

		private int FixedHeight
		{
			get { return _rowY[Math.Min(_rows._fixed, _rows.Count)]; }
		}

		/// <summary>The client area left for cells once the visible scroll bars are taken off.</summary>
		private Size ViewSize()
		{
			Size size = ClientSize;
			if (_vbar != null && _vbar.Visible)
				size.Width -= _vbar.Width;
			if (_hbar != null && _hbar.Visible)
				size.Height -= _hbar.Height;
			return size;
		}

		/// <summary>The cell's rectangle in client coordinates (fixed cells do not scroll).</summary>
		internal Rectangle CellRect(int row, int col)
		{
			EnsureLayout();
			int x = _colX[col] - (col >= _cols._fixed ? _scrollX : 0);
			int y = _rowY[row] - (row >= _rows._fixed ? _scrollY : 0);
			return new Rectangle(x, y, _colW[col], _rowY[row + 1] - _rowY[row]);
		}

		private void UpdateScrollBars()
		{
			if (_vbar == null)
				return;
			EnsureLayout();
			int totalW = _naturalWidth;
			int totalH = _rowY[_rows.Count];
			Size client = ClientSize;
			bool needV = totalH > client.Height;
			bool needH = totalW > client.Width - (needV ? _vbar.Width : 0);
			if (needH && !needV)
				needV = totalH > client.Height - _hbar.Height;
			int viewW = client.Width - (needV ? _vbar.Width : 0);
			int viewH = client.Height - (needH ? _hbar.Height : 0);

			_settingBars = true;
			try
			{
				bool visibilityChanged = _vbar.Visible != needV || _hbar.Visible != needH;
				_vbar.Visible = needV;
				_hbar.Visible = needH;
				_vbar.SetBounds(client.Width - _vbar.Width, 0, _vbar.Width, Math.Max(0, viewH));
				_hbar.SetBounds(0, client.Height - _hbar.Height, Math.Max(0, viewW), _hbar.Height);

				int pageH = Math.Max(1, viewH - FixedHeight);
				int rangeH = Math.Max(0, totalH - FixedHeight);
				_scrollY = Math.Max(0, Math.Min(_scrollY, rangeH - pageH));
				_vbar.Minimum = 0;
				_vbar.Maximum = Math.Max(0, rangeH - 1);
				_vbar.LargeChange = pageH;
				_vbar.SmallChange = DefaultRowHeight;
				_vbar.Value = Math.Min(_scrollY, Math.Max(0, _vbar.Maximum));

				int pageW = Math.Max(1, viewW - FixedWidth);
				int rangeW = Math.Max(0, totalW - FixedWidth);
				_scrollX = Math.Max(0, Math.Min(_scrollX, rangeW - pageW));
				_hbar.Minimum = 0;
				_hbar.Maximum = Math.Max(0, rangeW - 1);
				_hbar.LargeChange = pageW;
				_hbar.SmallChange = 20;
				_hbar.Value = Math.Min(_scrollX, Math.Max(0, _hbar.Maximum));
				if (visibilityChanged && _extendLastCol)
					_layoutDirty = true;
			}
			finally
			{
				_settingBars = false;
			}
		}

		private void ScrollBarValueChanged(object sender, EventArgs e)
		{
			if (_settingBars)
				return;
			ScrollTo(_hbar.Value, _vbar.Value);
		}

		/// <summary>Raises BeforeScroll, then moves the scrollable cells to the given offsets.</summary>
		private void ScrollTo(int x, int y)
		{
			EnsureLayout();
			Size view = ViewSize();
			x = Math.Max(0, Math.Min(x, _colX[_cols.Count] - view.Width));
			y = Math.Max(0, Math.Min(y, _rowY[_rows.Count] - view.Height));
			if (x == _scrollX && y == _scrollY)
			{
				UpdateScrollBars();
				return;
			}
			OnBeforeScroll(new RangeEventArgs());
			_scrollX = x;
			_scrollY = y;
			UpdateScrollBars();
			PositionEditor();
			Invalidate();
		}

		/// <summary>Scrolls so that the cell is inside the scrollable part of the view.</summary>
		private void ShowCell(int row, int col)
		{
			if (row < 0 || row >= _rows.Count)
				return;
			EnsureLayout();
			Size view = ViewSize();
			int x = _scrollX;
			int y = _scrollY;
			if (row >= _rows._fixed)
			{
				int top = _rowY[row] - FixedHeight;
				int bottom = _rowY[row + 1] - FixedHeight;
				int page = view.Height - FixedHeight;
				if (top < y)
					y = top;
				else if (bottom > y + page)
					y = Math.Min(top, bottom - page);
			}
			if (col >= _cols._fixed && col < _cols.Count)
			{
				int left = _colX[col] - FixedWidth;
				int right = _colX[col + 1] - FixedWidth;
				int page = view.Width - FixedWidth;
				if (left < x)
					x = left;
				else if (right > x + page)
					x = Math.Min(left, right - page);
			}
			ScrollTo(x, y);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutChanged();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			LayoutChanged();
		}

		#endregion

		/// <summary>
		/// Where a point (client coordinates) falls: the cell (-1/-1 outside the cells) and whether
		/// it is a header cell, a check box or a plain cell.
		/// </summary>
		public HitTestInfo HitTest(int x, int y)
		{
			EnsureLayout();
			Size view = ViewSize();
			if (x < 0 || y < 0 || x >= view.Width || y >= view.Height)
				return new HitTestInfo(-1, -1, HitTestTypeEnum.None);
			int row = FindIndex(_rowY, _rows._fixed, FixedHeight, _scrollY, y);
			int col = FindIndex(_colX, _cols._fixed, FixedWidth, _scrollX, x);
			if (row < 0 || col < 0)
				return new HitTestInfo(-1, -1, HitTestTypeEnum.None);
			HitTestTypeEnum type = HitTestTypeEnum.Cell;
			if (row < _rows._fixed)
				type = HitTestTypeEnum.ColumnHeader;
			else if (col < _cols._fixed)
				type = HitTestTypeEnum.RowHeader;
			else if (_rows[row].GetCheck(_cols[col]) != CheckEnum.None
				&& CheckBoxRect(CellRect(row, col)).Contains(x, y))
				type = HitTestTypeEnum.Checkbox;
			return new HitTestInfo(row, col, type);
		}

		/// <summary>The row/column under a coordinate, the fixed ones not scrolling; -1 if none.</summary>
		private static int FindIndex(int[] edges, int fixedCount, int fixedSize, int scroll, int at)
		{
			int count = edges.Length - 1;
			if (at >= fixedSize)
				at += scroll;
			else
				count = Math.Min(count, fixedCount);
			int start = at >= fixedSize ? Math.Min(fixedCount, count) : 0;
			for (int i = start; i < count; i++)
				if (at >= edges[i] && at < edges[i + 1])
					return i;
			return -1;
		}
	}
}

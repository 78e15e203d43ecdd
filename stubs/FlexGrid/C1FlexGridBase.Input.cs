// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// Mouse, keyboard and focus. The grid and its open editor count as one for GotFocus/LostFocus:
// moving the focus between them raises neither, and a click raises MouseDown before GotFocus.

using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public partial class C1FlexGridBase
	{
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MBUTTONDOWN = 0x0207;

		private bool _unitFocused;
		private bool _pendingGotFocus;
		private bool _inMouseDownMessage;
		private bool _inMouseDispatch;
		private bool _dragSelecting;
		private int _downRow = -1;
		private int _downCol = -1;

		private delegate void FocusCheck(bool duringMouse);

		#region Focus

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_RBUTTONDOWN
				|| m.Msg == WM_MBUTTONDOWN)
			{
				_inMouseDownMessage = true;
				try
				{
					base.WndProc(ref m);
				}
				finally
				{
					_inMouseDownMessage = false;
					RaisePendingGotFocus();
				}
				return;
			}
			base.WndProc(ref m);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Coming back from the grid's own editor is no new focus.
			if (_unitFocused)
				return;
			_unitFocused = true;
			// A click raises MouseDown first; GotFocus follows when the click has been handled.
			if (_inMouseDownMessage)
			{
				_pendingGotFocus = true;
				return;
			}
			base.OnGotFocus(e);
		}

		private void RaisePendingGotFocus()
		{
			if (!_pendingGotFocus)
				return;
			_pendingGotFocus = false;
			if (ContainsFocus)
				base.OnGotFocus(EventArgs.Empty);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			ScheduleFocusCheck();
		}

		/// <summary>Once the focus has settled, checks whether it left the grid and its editor.</summary>
		private void ScheduleFocusCheck()
		{
			if (IsHandleCreated && !IsDisposed)
				BeginInvoke(new FocusCheck(CheckFocusLeft), _inMouseDispatch);
		}

		/// <summary>
		/// The focus went elsewhere: an open edit is finished (kept), and LostFocus is raised. An
		/// editor that a handler of the grid's own mouse events took the focus from stays open, so
		/// the edit that the same click began survives it.
		/// </summary>
		private void CheckFocusLeft(bool duringMouse)
		{
			if (IsDisposed || ContainsFocus)
				return;
			if (_editor != null && !duringMouse)
				FinishEditing(false);
			if (_unitFocused && !ContainsFocus)
			{
				_unitFocused = false;
				base.OnLostFocus(EventArgs.Empty);
			}
		}

		#endregion

		#region Mouse

		/// <summary>
		/// Ends an open edit, puts the cursor on the clicked cell (Shift extends the selection),
		/// toggles a clicked check box of an editable cell, then raises MouseDown; in ListBox mode the
		/// clicked row becomes the selected row after the handlers have run.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_editor != null)
				FinishEditing(false);
			HitTestInfo hit = HitTest(e.X, e.Y);
			_mouseRow = hit.Row;
			_downRow = hit.Row;
			_downCol = hit.Column;
			bool dataCell = hit.Row >= _rows._fixed && hit.Column >= _cols._fixed;
			if (e.Button == MouseButtons.Left && dataCell)
			{
				if ((ModifierKeys & Keys.Shift) != 0 && _row >= _rows._fixed
					&& _selectionMode != SelectionModeEnum.ListBox)
				{
					_rowSel = hit.Row;
					_colSel = hit.Column;
					Invalidate();
				}
				else
				{
					Select(hit.Row, hit.Column, false);
				}
				_dragSelecting = _selectionMode != SelectionModeEnum.ListBox;
				if (hit.Type == HitTestTypeEnum.Checkbox && CanEdit(hit.Row, hit.Column))
				{
					CheckEnum check = GetCellCheck(hit.Row, hit.Column);
					SetCellCheck(hit.Row, hit.Column,
						check == CheckEnum.Checked ? CheckEnum.Unchecked : CheckEnum.Checked);
				}
			}
			_inMouseDispatch = true;
			try
			{
				base.OnMouseDown(e);
			}
			finally
			{
				_inMouseDispatch = false;
			}
			if (e.Button == MouseButtons.Left && dataCell && _selectionMode == SelectionModeEnum.ListBox
				&& hit.Row < _rows.Count)
				SelectOnlyRow(hit.Row);
			if (!ContainsFocus && CanFocus)
				Focus();
			RaisePendingGotFocus();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			HitTestInfo hit = HitTest(e.X, e.Y);
			_mouseRow = hit.Row;
			if (_dragSelecting && e.Button == MouseButtons.Left && _editor == null
				&& hit.Row >= _rows._fixed && hit.Column >= _cols._fixed
				&& (hit.Row != _rowSel || hit.Column != _colSel))
			{
				_rowSel = hit.Row;
				_colSel = hit.Column;
				Invalidate();
			}
			base.OnMouseMove(e);
		}

		/// <summary>A click on a column header of a sortable unbound grid sorts by that column
		/// (again: the other way round); then MouseUp is raised.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			_dragSelecting = false;
			HitTestInfo hit = HitTest(e.X, e.Y);
			_mouseRow = hit.Row;
			if (e.Button == MouseButtons.Left && _allowSorting != AllowSortingEnum.None && !IsBound
				&& hit.Row == 0 && hit.Type == HitTestTypeEnum.ColumnHeader
				&& hit.Row == _downRow && hit.Column == _downCol && hit.Column >= _cols._fixed)
				SortByColumn(hit.Column, _sortCol == hit.Column && !_sortDescending);
			_downRow = _downCol = -1;
			_inMouseDispatch = true;
			try
			{
				base.OnMouseUp(e);
			}
			finally
			{
				_inMouseDispatch = false;
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (!Capture)
				_mouseRow = -1;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			ScrollTo(_scrollX, _scrollY - e.Delta / 120 * 3 * DefaultRowHeight);
			base.OnMouseWheel(e);
		}

		private void SelectOnlyRow(int row)
		{
			foreach (Row r in _rows._list)
				if (r.Selected != (r.Index == row))
					r.Selected = r.Index == row;
		}

		#endregion

		#region Keyboard

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
					return true;
				case Keys.Enter:
					return (keyData & Keys.Modifiers) == 0 && _row >= 0 && CanEdit(_row, _col);
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>Arrows, Home/End and PageUp/PageDown move the cursor (Shift extends the
		/// selection); Enter or F2 opens the editor where editing is allowed; Space toggles a check box.</summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || _editor != null)
				return;
			bool extend = e.Shift && _selectionMode != SelectionModeEnum.ListBox && _row >= 0;
			int row = extend ? _rowSel : _row;
			int col = extend ? _colSel : _col;
			int page = Math.Max(1, (ViewSize().Height - FixedHeight) / Math.Max(1, DefaultRowHeight));
			switch (e.KeyCode)
			{
				case Keys.Up:
					row = Math.Max(_rows._fixed, row - 1);
					break;
				case Keys.Down:
					row = Math.Min(_rows.Count - 1, Math.Max(row + 1, _rows._fixed));
					break;
				case Keys.PageUp:
					row = Math.Max(_rows._fixed, row - page);
					break;
				case Keys.PageDown:
					row = Math.Min(_rows.Count - 1, Math.Max(row + page, _rows._fixed));
					break;
				case Keys.Left:
					col = PreviousVisibleColumn(col);
					break;
				case Keys.Right:
					col = NextVisibleColumn(col);
					break;
				case Keys.Home:
					col = FirstVisibleColumn();
					if (e.Control)
						row = _rows._fixed;
					break;
				case Keys.End:
					col = LastVisibleColumn();
					if (e.Control)
						row = _rows.Count - 1;
					break;
				case Keys.Enter:
				case Keys.F2:
					if (_row >= 0 && CanEdit(_row, _col))
					{
						StartEditing(_row, _col);
						e.Handled = true;
					}
					return;
				case Keys.Space:
					if (_row >= 0 && CanEdit(_row, _col) && GetCellCheck(_row, _col) != CheckEnum.None)
					{
						SetCellCheck(_row, _col,
							GetCellCheck(_row, _col) == CheckEnum.Checked ? CheckEnum.Unchecked : CheckEnum.Checked);
						e.Handled = true;
					}
					return;
				default:
					return;
			}
			e.Handled = true;
			if (row < _rows._fixed || row >= _rows.Count || col < 0)
				return;
			if (col < _cols._fixed)
				col = FirstVisibleColumn();
			if (extend)
			{
				_rowSel = row;
				_colSel = col;
				ShowCell(row, col);
				Invalidate();
			}
			else
			{
				Select(row, col, true);
				if (_selectionMode == SelectionModeEnum.ListBox)
					SelectOnlyRow(row);
			}
		}

		/// <summary>While editing, Escape cancels and Enter keeps the edit (then moves as KeyActionEnter says).</summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (_editor != null && _editor.ContainsFocus)
			{
				ComboBox combo = _editor as ComboBox;
				bool dropped = combo != null && combo.DroppedDown;
				if (keyData == Keys.Escape && !dropped)
				{
					FinishEditing(true);
					return true;
				}
				if (keyData == Keys.Enter && !dropped)
				{
					FinishEditing(false);
					if (_editor == null && _keyActionEnter != KeyActionEnum.None)
						MoveAcross(false);
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>Tab (Shift+Tab back) moves across when KeyActionTab asks for it; with
		/// MoveAcrossOut the focus leaves the grid past the last cell.</summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if ((keyData & ~Keys.Shift) == Keys.Tab && _keyActionTab != KeyActionEnum.None && ContainsFocus)
			{
				FinishEditing(false);
				if (MoveAcross((keyData & Keys.Shift) != 0) || _keyActionTab == KeyActionEnum.MoveAcross)
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>Moves the cursor to the next (previous) visible cell, wrapping to the next
		/// (previous) row; false at the end of the grid.</summary>
		private bool MoveAcross(bool back)
		{
			if (_row < _rows._fixed)
				return false;
			int row = _row;
			int col = back ? PreviousVisibleColumn(_col) : NextVisibleColumn(_col);
			if (col == _col)
			{
				row += back ? -1 : 1;
				if (row < _rows._fixed || row >= _rows.Count)
					return false;
				col = back ? LastVisibleColumn() : FirstVisibleColumn();
			}
			Select(row, col, true);
			return true;
		}

		private int NextVisibleColumn(int col)
		{
			for (int c = Math.Max(col + 1, _cols._fixed); c < _cols.Count; c++)
				if (_cols[c].Width > 0)
					return c;
			return col;
		}

		private int PreviousVisibleColumn(int col)
		{
			for (int c = Math.Min(col - 1, _cols.Count - 1); c >= _cols._fixed; c--)
				if (_cols[c].Width > 0)
					return c;
			return col;
		}

		private int LastVisibleColumn()
		{
			for (int c = _cols.Count - 1; c >= _cols._fixed; c--)
				if (_cols[c].Width > 0)
					return c;
			return FirstVisibleColumn();
		}

		#endregion
	}
}

// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// Cell editing: the grid's own TextBox, or a column's Editor control (a ComboBox or
// DateTimePicker that lives elsewhere and is borrowed while a cell is edited).

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public partial class C1FlexGridBase
	{
		private Control _editor;
		private int _editRow = -1;
		private int _editCol = -1;
		private TextBox _textEditor;
		private Control _editorHome;
		private int _editorHomeIndex;
		private bool _editorHomeVisible;
		private object _startCellValue;
		private object _startEditorValue;
		private bool _finishing;

		/// <summary>The open editor, or null when no cell is being edited.</summary>
		public Control Editor
		{
			get { return _editor; }
		}

		/// <summary>
		/// Opens an editor on the cell: ends any open edit, moves the cursor there, raises BeforeEdit
		/// and StartEdit (either may cancel), puts the column's Editor (or the grid's TextBox, filled
		/// with the cell's text) over the cell, raises SetupEditor and gives the editor the focus.
		/// A column's own editor is shown as it is: the program loads it itself. Cells whose column
		/// or row does not allow editing are not opened.
		/// </summary>
		public bool StartEditing(int row, int col)
		{
			if (!CanEdit(row, col))
				return false;
			FinishEditing(false);
			if (_editor != null)
				return false;
			Select(row, col, true);

			RowColEventArgs e = new RowColEventArgs(row, col);
			OnBeforeEdit(e);
			if (e.Cancel || _editor != null)
				return false;
			e = new RowColEventArgs(row, col);
			OnStartEdit(e);
			if (e.Cancel || _editor != null)
				return false;

			Control editor = _cols[col].Editor;
			if (editor == null)
			{
				editor = TextEditor();
				_textEditor.MaxLength = 32767;
				_textEditor.Text = GetDisplayText(row, col);
				_editorHome = this;
			}
			else if (editor.Parent != this)
			{
				_editorHome = editor.Parent;
				_editorHomeVisible = editor.Visible;
				if (_editorHome != null)
				{
					_editorHomeIndex = _editorHome.Controls.GetChildIndex(editor);
					_editorHome.Controls.Remove(editor);
				}
				Controls.Add(editor);
			}
			else
			{
				_editorHome = this;
			}
			_editor = editor;
			_editRow = row;
			_editCol = col;
			_startCellValue = GetValue(row, col);
			_startEditorValue = EditorValue(editor);
			editor.GotFocus += new EventHandler(EditorGotFocus);
			editor.LostFocus += new EventHandler(EditorLostFocus);
			PositionEditor();
			editor.Visible = true;
			editor.BringToFront();

			OnSetupEditor(new RowColEventArgs(row, col));
			if (_editor != editor)
				return false;
			if (editor.CanFocus)
			{
				editor.Focus();
				if (editor == _textEditor)
					_textEditor.SelectAll();
			}
			return true;
		}

		public void FinishEditing()
		{
			FinishEditing(false);
		}

		/// <summary>
		/// Closes the open editor. Unless cancel is true, ValidateEdit is raised first (its Cancel
		/// keeps the editor open) and the editor's value is then written to the cell, provided the
		/// user changed the editor and no handler has already written the cell meanwhile (the
		/// program's own editor handlers write the DataRow themselves). A value the cell's type
		/// cannot take is not written. Afterwards Editor is null.
		/// </summary>
		public void FinishEditing(bool cancel)
		{
			if (_editor == null || _finishing)
				return;
			_finishing = true;
			try
			{
				Control editor = _editor;
				if (!cancel)
				{
					ValidateEditEventArgs e = new ValidateEditEventArgs(_editRow, _editCol);
					OnValidateEdit(e);
					if (e.Cancel || _editor != editor)
						return;
					CommitEditor(editor);
				}
				CloseEditor();
			}
			finally
			{
				_finishing = false;
			}
		}

		private void CommitEditor(Control editor)
		{
			object value = EditorValue(editor);
			if (Equals(value, _startEditorValue) || _editRow >= _rows.Count || _editCol >= _cols.Count)
				return;
			if (!Equals(GetValue(_editRow, _editCol), _startCellValue))
				return;
			string text = value as string;
			if (text != null && text.Length == 0 && _startCellValue == null)
				value = null;
			try
			{
				SetValue(_editRow, _editCol, value);
			}
			catch (FormatException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (ArgumentException)
			{
			}
			catch (DataException)
			{
			}
			Invalidate();
		}

		/// <summary>Hides the editor and gives a borrowed editor back to its own parent.</summary>
		private void CloseEditor()
		{
			Control editor = _editor;
			bool hadFocus = editor.ContainsFocus;
			editor.GotFocus -= new EventHandler(EditorGotFocus);
			editor.LostFocus -= new EventHandler(EditorLostFocus);
			_editor = null;
			_editRow = _editCol = -1;
			if (hadFocus && CanFocus)
				Focus();
			editor.Visible = false;
			if (_editorHome != this)
			{
				Controls.Remove(editor);
				if (_editorHome != null)
				{
					_editorHome.Controls.Add(editor);
					_editorHome.Controls.SetChildIndex(editor,
						Math.Min(_editorHomeIndex, _editorHome.Controls.Count - 1));
				}
				editor.Visible = _editorHomeVisible;
			}
			_editorHome = null;
			Invalidate();
		}

		private TextBox TextEditor()
		{
			if (_textEditor == null)
			{
				_textEditor = new TextBox();
				_textEditor.BorderStyle = BorderStyle.None;
				_textEditor.AutoSize = false;
				_textEditor.Visible = false;
				Controls.Add(_textEditor);
			}
			return _textEditor;
		}

		/// <summary>What an editor holds: a picker's Value (the full date), otherwise its Text.</summary>
		private static object EditorValue(Control editor)
		{
			DateTimePicker picker = editor as DateTimePicker;
			if (picker != null)
				return picker.Value;
			return editor.Text;
		}

		/// <summary>Keeps the open editor over its cell.</summary>
		private void PositionEditor()
		{
			if (_editor == null || _editRow >= _rows.Count || _editCol >= _cols.Count)
				return;
			Rectangle cell = CellRect(_editRow, _editCol);
			if (_editor == _textEditor)
			{
				int height = Math.Min(cell.Height - 1, Font.Height + 1);
				_editor.SetBounds(cell.X + 2, cell.Y + (cell.Height - height) / 2, Math.Max(0, cell.Width - 4), height);
			}
			else
			{
				_editor.SetBounds(cell.X, cell.Y, cell.Width, cell.Height);
			}
		}

		private void EditorGotFocus(object sender, EventArgs e)
		{
			_unitFocused = true;
		}

		private void EditorLostFocus(object sender, EventArgs e)
		{
			ScheduleFocusCheck();
		}
	}
}

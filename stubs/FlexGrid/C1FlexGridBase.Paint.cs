// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// Drawing of the cells with GDI+: fixed cells in the Fixed colours, selected cells in the
// Highlight colours, check boxes, cell images and text.

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public partial class C1FlexGridBase
	{
		private const int CheckSize = 13;

		/// <summary>Where a cell's check box is drawn (and clicked).</summary>
		private static Rectangle CheckBoxRect(Rectangle cell)
		{
			return new Rectangle(cell.X + 3, cell.Y + (cell.Height - CheckSize) / 2, CheckSize, CheckSize);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			EnsureLayout();
			Graphics g = e.Graphics;
			Size view = ViewSize();
			using (SolidBrush empty = new SolidBrush(_styles.GetColor("EmptyArea", "BackColor", BackColor)))
				g.FillRectangle(empty, ClientRectangle);
			if (_vbar.Visible && _hbar.Visible)
			{
				using (SolidBrush corner = new SolidBrush(SystemColors.Control))
					g.FillRectangle(corner, view.Width, view.Height, ClientSize.Width - view.Width,
						ClientSize.Height - view.Height);
			}
			int fixedW = Math.Min(FixedWidth, view.Width);
			int fixedH = Math.Min(FixedHeight, view.Height);
			int fixedRows = Math.Min(_rows._fixed, _rows.Count);
			int fixedCols = Math.Min(_cols._fixed, _cols.Count);
			PaintArea(g, new Rectangle(fixedW, fixedH, view.Width - fixedW, view.Height - fixedH),
				fixedRows, _rows.Count, fixedCols, _cols.Count);
			PaintArea(g, new Rectangle(fixedW, 0, view.Width - fixedW, fixedH), 0, fixedRows, fixedCols, _cols.Count);
			PaintArea(g, new Rectangle(0, fixedH, fixedW, view.Height - fixedH), fixedRows, _rows.Count, 0, fixedCols);
			PaintArea(g, new Rectangle(0, 0, fixedW, fixedH), 0, fixedRows, 0, fixedCols);
			base.OnPaint(e);
		}

		private void PaintArea(Graphics g, Rectangle clip, int row0, int row1, int col0, int col1)
		{
			if (clip.Width <= 0 || clip.Height <= 0)
				return;
			GraphicsState state = g.Save();
			g.SetClip(clip, CombineMode.Intersect);
			for (int r = row0; r < row1; r++)
			{
				int y = _rowY[r] - (r >= _rows._fixed ? _scrollY : 0);
				int height = _rowY[r + 1] - _rowY[r];
				if (height <= 0 || y + height <= clip.Top)
					continue;
				if (y >= clip.Bottom)
					break;
				for (int c = col0; c < col1; c++)
				{
					if (_colW[c] <= 0)
						continue;
					Rectangle cell = CellRect(r, c);
					if (cell.Right <= clip.Left)
						continue;
					if (cell.Left >= clip.Right)
						break;
					PaintCell(g, r, c, cell);
				}
			}
			g.Restore(state);
		}

		private bool IsHighlighted(int row, int col)
		{
			if (_rows[row].Selected)
				return true;
			if (_selectionMode == SelectionModeEnum.ListBox)
				return false;
			CellRange range = Selection;
			return !range.IsSingleCell && range.Contains(row, col);
		}

		private void PaintCell(Graphics g, int r, int c, Rectangle cell)
		{
			Row row = _rows[r];
			Column col = _cols[c];
			bool isFixed = r < _rows._fixed || c < _cols._fixed;
			Color back, fore;
			// This stub takes only BackColor and ForeColor, and only from the grid-wide Fixed,
			// Highlight and Normal styles. C1FlexGrid also merges the styles set on rows, columns
			// and cells, and it applies their font, alignment and border as well. Here, text is
			// always drawn in the control's Font.
			if (isFixed)
			{
				back = _styles.GetColor("Fixed", "BackColor", SystemColors.Control);
				fore = _styles.GetColor("Fixed", "ForeColor", SystemColors.ControlText);
			}
			else if (IsHighlighted(r, c))
			{
				back = _styles.GetColor("Highlight", "BackColor", SystemColors.Highlight);
				fore = _styles.GetColor("Highlight", "ForeColor", SystemColors.HighlightText);
			}
			else
			{
				back = _styles.GetColor("Normal", "BackColor", BackColor);
				fore = _styles.GetColor("Normal", "ForeColor", ForeColor);
			}
			using (SolidBrush brush = new SolidBrush(back))
				g.FillRectangle(brush, cell);
			using (Pen pen = new Pen(isFixed ? SystemColors.ControlDark : Color.FromArgb(208, 208, 208)))
			{
				g.DrawLine(pen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
				g.DrawLine(pen, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
			}

			Rectangle inner = new Rectangle(cell.X + 2, cell.Y, cell.Width - 4, cell.Height - 1);
			CheckEnum check = row.GetCheck(col);
			if (check != CheckEnum.None)
			{
				ControlPaint.DrawCheckBox(g, CheckBoxRect(cell),
					ButtonState.Flat | (check == CheckEnum.Checked ? ButtonState.Checked : ButtonState.Normal));
				inner.X += CheckSize + 4;
				inner.Width -= CheckSize + 4;
			}

			string text = GetDisplayText(r, c);
			Image image = row.GetImage(col);
			if (image != null && inner.Width > 0 && inner.Height > 0)
			{
				Size size = image.Size;
				int most = Math.Max(1, inner.Height - 2);
				if (size.Height > most)
					size = new Size(Math.Max(1, size.Width * most / size.Height), most);
				if (size.Width > inner.Width)
					size = new Size(inner.Width, Math.Max(1, size.Height * inner.Width / size.Width));
				int y = inner.Y + (inner.Height - size.Height) / 2;
				if (col.ImageAlign == ImageAlignEnum.CenterCenter)
				{
					g.DrawImage(image, new Rectangle(inner.X + (inner.Width - size.Width) / 2, y, size.Width, size.Height));
				}
				else
				{
					g.DrawImage(image, new Rectangle(inner.X, y, size.Width, size.Height));
					inner.X += size.Width + 2;
					inner.Width -= size.Width + 2;
				}
			}

			if (text.Length > 0 && inner.Width > 0)
			{
				using (StringFormat format = new StringFormat())
				using (SolidBrush brush = new SolidBrush(fore))
				{
					object value = GetValue(r, c);
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					// Here alignment depends only on the value's type and on whether the row is
					// fixed. C1FlexGrid instead reads it from the column's TextAlign or the cell's
					// style.
					if (IsNumber(value))
						format.Alignment = StringAlignment.Far;
					else if (r < _rows._fixed)
						format.Alignment = StringAlignment.Center;
					else
						format.Alignment = StringAlignment.Near;
					if (r >= _rows._fixed)
						format.FormatFlags |= StringFormatFlags.NoWrap;
					g.DrawString(text, Font, brush, inner, format);
				}
			}

			if (r == 0 && c == _sortCol && _showSort && _rows._fixed > 0 && cell.Width > 12)
			{
				int x = cell.Right - 10;
				int y = cell.Y + cell.Height / 2;
				Point[] glyph = _sortDescending
					? new Point[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) }
					: new Point[] { new Point(x - 4, y + 2), new Point(x + 4, y + 2), new Point(x, y - 2) };
				using (SolidBrush brush = new SolidBrush(SystemColors.ControlDark))
					g.FillPolygon(brush, glyph);
			}

			if (!isFixed && r == _row && c == _col && _focusRect != FocusRectEnum.None
				&& _selectionMode != SelectionModeEnum.ListBox && _editor == null)
			{
				Rectangle focus = new Rectangle(cell.X + 1, cell.Y + 1, cell.Width - 3, cell.Height - 3);
				using (Pen pen = new Pen(SystemColors.WindowText))
				{
					pen.DashStyle = DashStyle.Dot;
					g.DrawRectangle(pen, focus);
				}
			}
		}

		private static bool IsNumber(object value)
		{
			return value is int || value is long || value is short || value is decimal || value is double
				|| value is float || value is byte;
		}
	}
}

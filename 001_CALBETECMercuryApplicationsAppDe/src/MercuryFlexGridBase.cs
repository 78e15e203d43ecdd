/*
 * Shows a DataTable in a C1FlexGrid and lays its columns out from the table styles of a hidden
 * WinForms DataGrid. InitDateGrid renames the table's columns to the styles' header texts and
 * hides columns that have no style. It also gives the grid any ComboBox or DateTimePicker editors
 * hosted in the styles, puts the columns in style order and sets row heights. ResetDataSet turns
 * the names back into mapping names. Tab moves editing to the next editable cell, across columns
 * and then down the rows, and finally leaves the grid. The focus and mouse handlers share
 * _mouseDown and _hasFocus, so that entering the grid from the keyboard starts editing the first
 * editable cell.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.C1FlexGrid;
namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for CALBETECGridBase.
	/// </summary>
	public class MercuryFlexGridBase : C1.Win.C1FlexGrid.C1FlexGrid
	{
		/// <summary>
		/// Set when a click lands on a data row, so a GotFocus seen while it is set skips the
		/// automatic edit; cleared on LostFocus and in GotFocus.
		/// </summary>
		private bool _mouseDown=false;
        /// <summary>
        /// Lets GotFocus start editing only once per focus period; LostFocus resets it.
        /// </summary>
        private bool	_hasFocus = false;
		/// <summary>
		/// Header texts of the styled columns, in table-style order; a name's position plus one is
		/// the grid column it is moved to. Stays null until InitDateGrid gets past its DataTable
		/// check.
		/// </summary>
		private ArrayList _nameList;
		/// <summary>
		/// Grid column that Tab last started editing; when the next target has the same column
		/// index, Tab leaves the grid instead.
		/// </summary>
		private int _lastSelectSel = 0;
        /// <summary>
        /// Never shown; only its TableStyles are used, as the description of the column layout.
        /// </summary>
        private DataGrid _dataGrid = new DataGrid();

		public MercuryFlexGridBase()
		{
			this.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
			this.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcrossOut;
			this.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			this.GotFocus += new System.EventHandler(this.MercuryFlexGridBase_GotFocus);
			this.LostFocus += new System.EventHandler(this.MercuryFlexGridBase_LostFocus);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MercuryFlexGridBase_MouseDown);
		}


        public GridTableStylesCollection TableStyles
        {
            get { return _dataGrid.TableStyles; }
        }

        /// <summary>
        /// Subtracts the header row, so RowSel 3 gives data row 2.
        /// </summary>
        public int CurrentRowIndex
        {
            get { return (RowSel - 1); }
        }

        /// <summary>
        /// i is a grid row index, counted with the header row.
        /// </summary>
        public bool IsSelected(int i)
        {
            if (Selection.ContainsRow(i))
                return true;
            else
            {
                return false;
            }
        }
        public void Select(int row)
        {
            // Sets only the end of the selection range; Row is not changed.
            RowSel = row;
        }

        /// <summary>
        /// Needs DataSource to be a DataTable and TableStyles[0] to be filled first; any exception,
        /// such as a missing style or a mapping name the table lacks, leaves the grid as it is.
        /// </summary>
        public void InitDateGrid()
        {
            try
            {
                if (this.DataSource is DataTable)
                {
                    // Renames each styled column to its header text, so the grid captions and the
                    // grid column names both use that text.
                    DataTable table = (DataTable)DataSource;
                    _nameList = new ArrayList();
                    DataColumn col;
                    foreach (DataGridColumnStyle style in _dataGrid.TableStyles[0].GridColumnStyles)
                    {
                        if (style.MappingName != null && style.MappingName.Length > 0
                            && style.HeaderText != null && style.HeaderText.Length > 0)
                        {
                            col = table.Columns[style.MappingName];
                            col.ColumnName = style.HeaderText;
                            _nameList.Add(col.ColumnName);
                        }
                    }
                    // Assigning the table again rebinds the grid, so its columns pick up the new
                    // names.
                    this.DataSource = table;
                    foreach (Column c in Cols)
                    {
                        if (!_nameList.Contains(c.Name))
                        {
                            c.Width = 0;
                            c.AllowEditing = false;
                        }
                        else
                        {
                            // A column gets the wider of caption length times font points and an
                            // equal share of the grid width. With width 600 and 4 names the share
                            // is 150, so a 12-character caption at 9 pt (108) gets 150 and a
                            // 20-character one gets 180.
                            c.Width =
                                (c.Caption.Length * (Font.SizeInPoints) > (Width / _nameList.Count))
                                           ? Convert.ToInt32(c.Caption.Length * (Font.SizeInPoints))
                                           : (Width / _nameList.Count);
                        }
                    }//take off the zero width and editing == false. 

                    // A text box column whose TextBox hosts a child control gives that first child
                    // to the grid column, found by header text, as its editor. A DateTimePicker
                    // also passes on its CustomFormat. Any hosted child turns editing on.
                    foreach (DataGridColumnStyle style in _dataGrid.TableStyles[0].GridColumnStyles)
                    {
                        if (style.MappingName != null && style.MappingName.Length > 0 &&
                            style is DataGridTextBoxColumn)
                        {
                            DataGridTextBoxColumn textStyle = (DataGridTextBoxColumn)style;
                            if (textStyle.TextBox.Controls.Count > 0)
                            {
                                if (textStyle.TextBox.Controls[0] is ComboBox)
                                {
                                    Cols[style.HeaderText].Editor = (ComboBox)textStyle.TextBox.Controls[0];
                                }
                                else if (textStyle.TextBox.Controls[0] is DateTimePicker)
                                {
                                    if (((DateTimePicker)textStyle.TextBox.Controls[0]).CustomFormat != null)
                                        Cols[style.HeaderText].Format = ((DateTimePicker)textStyle.TextBox.Controls[0]).CustomFormat;
                                    Cols[style.HeaderText].Editor = (DateTimePicker)textStyle.TextBox.Controls[0];
                                }
                                Cols[style.HeaderText].AllowEditing = true;
                            }
                        }
                    }//Move all the CoulumnHeader as the grid style .

                    foreach (string name in _nameList)
                    {
                        // Index plus one puts the styled columns in table-style order, right after
                        // column 0.
                        Cols[name].Move(_nameList.IndexOf(name) + 1);
                    }

                    // The height measured from column 1's caption is applied to every row, header
                    // included; a result of 0 leaves the heights unchanged.
                    int hight = GetHight();
                    foreach (Row row in this.Rows)
                    {
                        if (hight != 0)
                        {
                            row.HeightDisplay = hight;
                        }
                    }
                }
            }
			catch
			{/*the grid style did not defined,directly default*/
			}
		}
		/// <summary>
		/// Applies the same width and editing rules as InitDateGrid again, using the _nameList that
		/// InitDateGrid built.
		/// </summary>
		public void ResetCoulumns()
		{
			foreach(Column c in this.Cols)
			{
				if(!_nameList.Contains(c.Name))
				{
					c.Width = 0;
					c.AllowEditing=false;
				}
				else
				{
					c.Width = 
						(c.Caption.Length * (this.Font.SizeInPoints) > (this.Width /this._nameList.Count))
						? Convert.ToInt32(c.Caption.Length*( this.Font.SizeInPoints)) : (this.Width /this._nameList.Count);
				}
			}//take off the zero width and editing == false. 
		}
		/// <summary>
		/// Undoes the renaming done by InitDateGrid, looking up each column by header text and
		/// restoring its mapping name, so the table can be used with its original column names.
		/// </summary>
		public void ResetDataSet(DataTable table)
		{
            DataColumn col;
			foreach(DataGridColumnStyle style in _dataGrid.TableStyles[0].GridColumnStyles)
			{
				if(style.MappingName != null && style.MappingName.Length >0)
				{
					col = table.Columns[style.HeaderText];
					col.ColumnName = style.MappingName;
				}
			}
		}
		/// <summary>
		/// Measures column 1's caption wrapped to that column's display width and adds 7 pixels of
		/// padding, so a wrapped caption fits.
		/// </summary>
		private int GetHight()
		{
			using(Graphics g = this.CreateGraphics())
			{
				StringFormat format = new StringFormat();
                //%%% -2 needed for 120 dpi setting
                int width = this.Cols[1].WidthDisplay - 2;
				string text = this.Cols[1].Caption;
				SizeF sizeF = g.MeasureString(text,Font,width,format);
				return (int)(sizeF.Height) + 7;
			}
		}
		/// <summary>
		/// Returns the first control hosted by the text box style whose header text matches, or
		/// null when no style matches.
		/// </summary>
		private System.Windows.Forms.Control FindControl(string name)
		{
            foreach (DataGridColumnStyle style in _dataGrid.TableStyles[0].GridColumnStyles)
			{
				if(style is DataGridTextBoxColumn && style.HeaderText.Equals(name))
				{
					return ((DataGridTextBoxColumn)style).TextBox.Controls[0];
				}
			}
			return null;
		}
	

		/// <summary>
		/// Grows the current row when the editor's text, wrapped to the column width minus 2, needs
		/// more than the row's height minus 4. It never shrinks the row.
		/// </summary>
		private void flex_ChangeEdit(object sender, EventArgs e)
		{
			using(Graphics g = this.CreateGraphics())
			{
				StringFormat format = new StringFormat();
				int width = Cols[this.Col].WidthDisplay - 2;
				string text = this.Editor.Text;
				SizeF sizeF = g.MeasureString(text,Font,width,format);
				Row row = this.Rows[this.Row];
				if((sizeF.Height + 4) > row.HeightDisplay)
				{
					row.HeightDisplay = (int)(sizeF.Height) + 4;
				}
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            // Only Tab is handled here while focus is inside the grid; returning true consumes the
            // key so the base MoveAcrossOut does not also act.
            if (Keys.Tab == keyData)
			{
				try
				{
					if (this.ContainsFocus)
					{						
							// The search starts from the selected column if it is past 1 and
							// visible, and from the selected row if it is past 1; otherwise it
							// starts from 1.
							int column = 1;
							int row = 1;
						FinishEditing(false);
						if(ColSel>1)
						{
							//%%BUG . the hided column
							if(Cols[ColSel].Width>0)
								//%%BUG ,endof	
								column = this.ColSel;
						}
						if(RowSel>1)
						{
							row = this.RowSel;
						}
								
						int[] nextIndex = GetNextEditColumn(row,column);
						if(nextIndex[0] != -1 && nextIndex[1] != -1)
						{
							// With only column 2 editable, the first Tab from (1,2) finds (2,2).
							// Column 2 equals _lastSelectSel, so focus moves on and the field is
							// reset.
							if(_lastSelectSel == nextIndex[1])
							{
								_lastSelectSel = 0;
								this.GetNextControl(this,true).Select();
							}
							else
							{
								_lastSelectSel = nextIndex[1];
                                StartEditing(nextIndex[0], nextIndex[1]);
							}
						}
						else
						{
							// No editable cell lies ahead, so focus goes to the next tab stop
							// outside the grid.
							Control c = GetNextTabControl(this,true);
                            c.Select();
							c.Focus();
						}
						

							
						return true;						
					}
				}
				catch
				{}					 
			}
			// Any exception in the Tab path drops through to the base key handling.
			return base.ProcessCmdKey(ref msg, keyData);				
		}
		/// <summary>
		/// Walks the top-level control's tab order from ctl and skips controls that are not tab
		/// stops, are disabled or are children of this grid, such as editors. Returns null when the
		/// walk runs out or comes back to this grid.
		/// </summary>
		private Control GetNextTabControl(Control ctl,bool forward)
		{
			do
			{
				ctl = TopLevelControl.GetNextControl(ctl,forward);
				// Return if there are no more controls
				if (ctl == null)
					return null;
				// Verify that the control found is not itself
				else if (ctl == this)
					return null;
			} while (ctl.TabStop == false || ctl.Enabled == false || ctl.Parent == this);
			// Return the next control
			return ctl;
		}
		/// <summary>
		/// Searches the columns to the right of column for one that allows editing. If none is
		/// found, it searches the next row from column 1. It returns {-1,-1} past the last row or
		/// when a search from column 1 finds nothing. Column 1 itself is never returned.
		/// </summary>
		private int[] GetNextEditColumn(int row,int column)
		{
			bool bFindNextColumn = false;
			int nextColumn = column;
			nextColumn++;
            // Rows.Count includes the header row, so with 3 data rows the last valid row is 3.
            if (Rows.Count-1 < row)
            {
                return new int[] { -1, -1 };
            }
            while (nextColumn < Cols.Count)
			{			
				if (Cols[nextColumn].AllowEditing == true)
				{
					bFindNextColumn = true;
					break;
				}

				nextColumn = nextColumn + 1;
			}

			if (bFindNextColumn)
			{
				return new int[]{row,nextColumn};
			}
			else 
			{
				if (column == 1)
				{
                    return new int[] { -1, -1 };
				}
				else
				{
					// Each row without an editable column to the right adds one level of
					// recursion, ending at the row limit or at a search from column 1.
					return GetNextEditColumn(row + 1,1);
				}
			}

		}

		/// <summary>
		/// Entering with data rows and no pending click starts editing the first editable cell.
		/// Otherwise _mouseDown is cleared and _hasFocus stays false.
		/// </summary>
		private void MercuryFlexGridBase_GotFocus(object sender, System.EventArgs e)
		{
			if(this._hasFocus==false)
			{
				if(this.Rows.Count > 1 && !_mouseDown)
				{
					int col=1;
					int row = 1;
					int [] nextInfo = this.GetNextEditColumn(row,col);
					if(nextInfo[0] != -1 && nextInfo[1] != -1)
					{
                        StartEditing(nextInfo[0], nextInfo[1]);
					}
					this._hasFocus = true;
				}
				else
				{
					this._mouseDown = false;
				}
			}		
		}

		private void MercuryFlexGridBase_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Both calls test the same point; row 0, the header, is excluded by the check below.
			int row = this.HitTest(e.X,e.Y).Row;
			int col = this.HitTest(e.X,e.Y).Column;
			if(row>0 && col>=0)
			{
				this._mouseDown = true;
				// An editable cell opens its editor only when none is active; any other cell is
				// just selected.
				if(this.Cols[col].AllowEditing && this.Editor==null)
				{
                    StartEditing(row, col);
				}
				else
				{
					this.Select(row,col);
				}
			}
			else
			{
				this._mouseDown=false;
			}
		}

		/// <summary>
		/// Clearing both flags makes the next entry count as a new focus period.
		/// </summary>
		private void MercuryFlexGridBase_LostFocus(object sender, System.EventArgs e)
		{
			this._mouseDown=false;
			this._hasFocus = false;
		}
	}
}

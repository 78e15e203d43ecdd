/*
 * Shows postal codes in a single-select list and returns the one the user picks. A caller fills
 * the list with PopulateListWithPostalCode, shows the form, then reads SelectedPostalCode after it
 * closes. A mouse press records the row under the cursor and enables OK. OK, or a double-click,
 * reads that row's text into the result and closes the form. Escape sets the result to an empty
 * string. Closing the form any other way leaves null, unless the list held exactly one code.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery 
{
	internal class PostalCodeSelectorUI : System.Windows.Forms.Form 
	{
		private delegate void verifyPostalCodeDelegate(ArrayList postalCodeList);
		private const int NUMBER_OF_POSTAL_CODES = 100;

		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdEscape;
		private System.Windows.Forms.ColumnHeader columnHeaderPostalCode;
		private System.Windows.Forms.ListView listViewPostalCode;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Result of the dialog: null until OK succeeds, Escape is pressed, or a one-item list sets
		/// it automatically.
		/// </summary>
		private string _selectedPostalcode = null;
		/// <summary>
		/// Row under the last mouse press; null if the press landed on blank space below the rows.
		/// </summary>
		private System.Windows.Forms.ListViewItem _selectedItem;

		private void cmdOk_Click(object sender, EventArgs e) 
		{
			try
			{
				// Prefer the row the list shows as selected, whether chosen by mouse or keyboard.
				if (listViewPostalCode.SelectedItems.Count > 0)
					_selectedItem = listViewPostalCode.SelectedItems[0];
				// Falls back to the row recorded by MouseDown; it is null when nothing was
				// selected and no row was clicked.
				if (_selectedItem != null) 
				{
					// Read the ListView item's value and exit.
					_selectedPostalcode = _selectedItem.SubItems[0].Text;
					this.Close();
				}
				else
				{
					Common.Log.Write(LogLevel.ERROR, "PostalCodeSelector.cs: No rows were selected from the listview.");
					MercuryMessageBox.Show("No rows were selected from the list. Please select a row to proceed.", "Error");
				}
			}
			catch (MercuryException me)
			{
				string errDescription = Common.GetErrorDescription(ClientUIError.PostalCodeSelectorErrorcmdOK_Click);
				Common.Log.Write(LogLevel.ERROR, errDescription, me);
				MercuryMessageBox.Show(errDescription);
			}
			catch (Exception ex)
			{
				string genericErrMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrMessage, ex);
				MercuryMessageBox.Show(genericErrMessage);
			}
		}

		private void cmdEscape_Click(object sender, EventArgs e) 
		{
			// Empty string, unlike null, tells the caller the user cancelled on purpose.
			_selectedPostalcode = string.Empty;
			this.Close();
		}

		/// <summary>
		/// OK is enabled even when the click misses every row; OK then reports the error instead of
		/// closing.
		/// </summary>
		private void listViewPostalCode_MouseDown(object sender, MouseEventArgs e) 
		{
			try
			{
				// Enable the OK command button.
				cmdOk.Enabled = true;

				// Get the currently selected item.
				_selectedItem = listViewPostalCode.GetItemAt(e.X, e.Y);
			}
			catch (MercuryException me)
			{
				string errDescription = Common.GetErrorDescription(ClientUIError.PostalCodeSelectorErrorlistViewPostalCode_MouseDown);
				Common.Log.Write(LogLevel.ERROR, errDescription, me);
				MercuryMessageBox.Show(errDescription);
			}
			catch (Exception ex)
			{
				string genericErrMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrMessage, ex);
				MercuryMessageBox.Show(genericErrMessage);
			}
		}

		private void listViewPostalCode_DoubleClick(object sender, EventArgs e) 
		{
			try
			{
				// The clicks of a double-click have already set _selectedItem through MouseDown,
				// so OK reuses that row.
				this.cmdOk_Click(sender, e);
			}
			catch (MercuryException me)
			{
				string errDescription = Common.GetErrorDescription(ClientUIError.PostalCodeSelectorErrorlistViewPostalCode_DoubleClick);
				Common.Log.Write(LogLevel.ERROR, errDescription, me);
				MercuryMessageBox.Show(errDescription);
			}
			catch (Exception ex)
			{
				string genericErrMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrMessage, ex);
				MercuryMessageBox.Show(genericErrMessage);
			}
		}

		internal PostalCodeSelectorUI() 
		{
			InitializeComponent();
		}

		public void PopulateListWithPostalCode(ArrayList postalCodeList) 
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "PostalCodeSelector.cs: Method called to Populate the ListView with Postal Codes.");				
				
				// Rows are appended, never cleared, so a second call adds to the existing list.
				// Each element is cast to string; a non-string element throws, the generic handler
				// reports it, and the rows added before it stay.
				foreach (string postalCode in postalCodeList)
				{
					listViewPostalCode.Items.Add(postalCode);
				}
			
				// Escape becomes usable only once population finishes without throwing.
				cmdEscape.Enabled = true;
				// If just found single postal code, then autoselect.
				if (listViewPostalCode.Items.Count == 1)
				{
					// With one code, for example a single entry "X", that value becomes the result
					// at once, so closing the window without OK still returns "X".
					_selectedPostalcode = listViewPostalCode.Items[0].SubItems[0].Text;
				}
			}
			catch (MercuryException me)
			{
				string errDescription = Common.GetErrorDescription(ClientUIError.PostalCodeSelectorErrorPopulateList);
				Common.Log.Write(LogLevel.ERROR, errDescription, me);
				MercuryMessageBox.Show(errDescription);
			}
			catch (Exception ex)
			{
				string genericErrMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrMessage, ex);
				MercuryMessageBox.Show(genericErrMessage);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		///<summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PostalCodeSelectorUI));
			this.listViewPostalCode = new System.Windows.Forms.ListView();
			this.columnHeaderPostalCode = new System.Windows.Forms.ColumnHeader();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewPostalCode
			// 
			this.listViewPostalCode.AccessibleDescription = resources.GetString("listViewPostalCode.AccessibleDescription");
			this.listViewPostalCode.AccessibleName = resources.GetString("listViewPostalCode.AccessibleName");
			this.listViewPostalCode.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listViewPostalCode.Alignment")));
			this.listViewPostalCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listViewPostalCode.Anchor")));
			this.listViewPostalCode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listViewPostalCode.BackgroundImage")));
			this.listViewPostalCode.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.columnHeaderPostalCode});
			this.listViewPostalCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listViewPostalCode.Dock")));
			this.listViewPostalCode.Enabled = ((bool)(resources.GetObject("listViewPostalCode.Enabled")));
			this.listViewPostalCode.Font = ((System.Drawing.Font)(resources.GetObject("listViewPostalCode.Font")));
			this.listViewPostalCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listViewPostalCode.ImeMode")));
			this.listViewPostalCode.LabelWrap = ((bool)(resources.GetObject("listViewPostalCode.LabelWrap")));
			this.listViewPostalCode.Location = ((System.Drawing.Point)(resources.GetObject("listViewPostalCode.Location")));
			this.listViewPostalCode.MultiSelect = false;
			this.listViewPostalCode.Name = "listViewPostalCode";
			this.listViewPostalCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listViewPostalCode.RightToLeft")));
			this.listViewPostalCode.Size = ((System.Drawing.Size)(resources.GetObject("listViewPostalCode.Size")));
			this.listViewPostalCode.TabIndex = ((int)(resources.GetObject("listViewPostalCode.TabIndex")));
			this.listViewPostalCode.Text = resources.GetString("listViewPostalCode.Text");
			this.listViewPostalCode.View = System.Windows.Forms.View.Details;
			this.listViewPostalCode.Visible = ((bool)(resources.GetObject("listViewPostalCode.Visible")));
			this.listViewPostalCode.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewPostalCode_MouseDown);
			this.listViewPostalCode.DoubleClick += new System.EventHandler(this.listViewPostalCode_DoubleClick);
			// 
			// columnHeaderPostalCode
			// 
			this.columnHeaderPostalCode.Text = resources.GetString("columnHeaderPostalCode.Text");
			this.columnHeaderPostalCode.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderPostalCode.TextAlign")));
			this.columnHeaderPostalCode.Width = ((int)(resources.GetObject("columnHeaderPostalCode.Width")));
			// 
			// cmdOk
			// 
			this.cmdOk.AccessibleDescription = resources.GetString("cmdOk.AccessibleDescription");
			this.cmdOk.AccessibleName = resources.GetString("cmdOk.AccessibleName");
			this.cmdOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOk.Anchor")));
			this.cmdOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOk.BackgroundImage")));
			this.cmdOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOk.Dock")));
			this.cmdOk.Enabled = ((bool)(resources.GetObject("cmdOk.Enabled")));
			this.cmdOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOk.FlatStyle")));
			this.cmdOk.Font = ((System.Drawing.Font)(resources.GetObject("cmdOk.Font")));
			this.cmdOk.Image = ((System.Drawing.Image)(resources.GetObject("cmdOk.Image")));
			this.cmdOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOk.ImageAlign")));
			this.cmdOk.ImageIndex = ((int)(resources.GetObject("cmdOk.ImageIndex")));
			this.cmdOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOk.ImeMode")));
			this.cmdOk.Location = ((System.Drawing.Point)(resources.GetObject("cmdOk.Location")));
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOk.RightToLeft")));
			this.cmdOk.Size = ((System.Drawing.Size)(resources.GetObject("cmdOk.Size")));
			this.cmdOk.TabIndex = ((int)(resources.GetObject("cmdOk.TabIndex")));
			this.cmdOk.Text = resources.GetString("cmdOk.Text");
			this.cmdOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOk.TextAlign")));
			this.cmdOk.Visible = ((bool)(resources.GetObject("cmdOk.Visible")));
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdEscape
			// 
			this.cmdEscape.AccessibleDescription = resources.GetString("cmdEscape.AccessibleDescription");
			this.cmdEscape.AccessibleName = resources.GetString("cmdEscape.AccessibleName");
			this.cmdEscape.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdEscape.Anchor")));
			this.cmdEscape.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdEscape.BackgroundImage")));
			this.cmdEscape.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdEscape.Dock")));
			this.cmdEscape.Enabled = ((bool)(resources.GetObject("cmdEscape.Enabled")));
			this.cmdEscape.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdEscape.FlatStyle")));
			this.cmdEscape.Font = ((System.Drawing.Font)(resources.GetObject("cmdEscape.Font")));
			this.cmdEscape.Image = ((System.Drawing.Image)(resources.GetObject("cmdEscape.Image")));
			this.cmdEscape.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdEscape.ImageAlign")));
			this.cmdEscape.ImageIndex = ((int)(resources.GetObject("cmdEscape.ImageIndex")));
			this.cmdEscape.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdEscape.ImeMode")));
			this.cmdEscape.Location = ((System.Drawing.Point)(resources.GetObject("cmdEscape.Location")));
			this.cmdEscape.Name = "cmdEscape";
			this.cmdEscape.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdEscape.RightToLeft")));
			this.cmdEscape.Size = ((System.Drawing.Size)(resources.GetObject("cmdEscape.Size")));
			this.cmdEscape.TabIndex = ((int)(resources.GetObject("cmdEscape.TabIndex")));
			this.cmdEscape.Text = resources.GetString("cmdEscape.Text");
			this.cmdEscape.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdEscape.TextAlign")));
			this.cmdEscape.Visible = ((bool)(resources.GetObject("cmdEscape.Visible")));
			this.cmdEscape.Click += new System.EventHandler(this.cmdEscape_Click);
			// 
			// PostalCodeSelectorUI
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.listViewPostalCode);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "PostalCodeSelectorUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Read only after the form closes; during display it may still be null.
		/// </summary>
		internal string SelectedPostalCode 
		{
			get { return _selectedPostalcode; }
		}
	}
}

/*
 * Shows a list of city, state and postal code matches in a three-column list view and returns the
 * one the user picks through SelectedCityStatePostalCode. The caller fills the list with
 * PopulateListWithCityState before showing the form; if exactly one match arrives, it is stored as
 * the result without any click. A mouse press records the row under the pointer and enables OK. OK
 * or a double-click copies that row's three cells into a new CityState and closes the form, while
 * Escape clears the result and closes it. Errors in the handlers are logged and shown in a message
 * box instead of being thrown on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Lets the user pick one city, state and postal code from a list of matches.
	/// </summary>
	internal class CityRegionSelectorUI : Form
	{
		private const int NUMBER_OF_CITY_STATES = 100;

		private Button cmdOK;
		private Button cmdEscape;
		private ListView listViewAddress;

		private System.Windows.Forms.ColumnHeader columnHeaderCity;
		private System.Windows.Forms.ColumnHeader columnHeaderState_Province;
		private System.Windows.Forms.ColumnHeader columnHeaderPostalCode;
		/// <summary>
		/// Row under the last mouse press, or null when the press landed on empty space, because
		/// GetItemAt returns null there.
		/// </summary>
		ListViewItem _selectedItem;

		/// <summary>
		/// Result read by the caller; it stays null until OK is accepted or a single match is
		/// loaded, and Escape sets it back to null.
		/// </summary>
		AddressWebAPI.CityState _selectedCityState;
		
		///Required designer Variable.
		private System.ComponentModel.Container components = null;

		//***************************************EVENT HANDLERS**************************************
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A press on blank space leaves this null, so the user gets a message here instead
				// of an exception when SubItems is read.
				if (_selectedItem != null)
				{						
					_selectedCityState = new AddressWebAPI.CityState();
					// Index 0 is the item text (city), 1 the state and 2 the postal code, in the
					// order PopulateListWithCityState adds them.
					_selectedCityState.CityName = _selectedItem.SubItems[0].Text;
					_selectedCityState.StateName = _selectedItem.SubItems[1].Text;
					_selectedCityState.PostalCode = _selectedItem.SubItems[2].Text;				
					this.Close();
				}
				else
				{
					Common.Log.Write(LogLevel.DEBUG,"CityRegionSelector.cs: No rows were selected from the listview.");
					MercuryMessageBox.Show("No rows were selected from the list. Please select a row to proceed.", "Error");
				}
			}
				//handle custom exception
			catch (MercuryException ex)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.CityRegionSelectorErrorcmdOK_Click);
				Common.Log.Write(LogLevel.DEBUG, errMessage, ex);
				MercuryMessageBox.Show(errMessage);
			}
				//handle system exceptions
			catch (Exception exSys)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.DEBUG, errMessage, exSys);
				MercuryMessageBox.Show(errMessage);
			}
		}

		private void cmdEscape_Click(object sender, System.EventArgs e)
		{
			// Clearing here means the caller sees null after Escape, even when a single match had
			// already been stored.
			_selectedCityState = null;			
			this.Close();
		}

		private void listViewAddress_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				_selectedItem = listViewAddress.GetItemAt(e.X, e.Y);
				// OK is enabled even when the press missed every row; the null check in
				// cmdOK_Click handles that case.
				cmdOK.Enabled = true;
			}
				//handle custom exception
			catch (MercuryException ex)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.CityRegionSelectorErrorlistViewAddress_MouseDown);
				Common.Log.Write(LogLevel.DEBUG, errMessage, ex);
				MercuryMessageBox.Show(errMessage);
			}
				//handle system exceptions
			catch (Exception exSys)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.DEBUG, errMessage, exSys);
				MercuryMessageBox.Show(errMessage);
			}
		}

		private void listViewAddress_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				// The MouseDown that comes before a double-click has already set _selectedItem, so
				// the OK path reads the right row.
				cmdOK_Click(sender, e);
			}
				//handle custom exception
			catch (MercuryException ex)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.CityRegionSelectorErrorlistViewAddress_DoubleClick);
				Common.Log.Write(LogLevel.DEBUG, errMessage, ex);
				MercuryMessageBox.Show(errMessage);
			}
				//handle system exceptions
			catch (Exception exSys)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.DEBUG, errMessage, exSys);
				MercuryMessageBox.Show(errMessage);
			}
		}
		//*****************************END OF EVENT HANDLERS*******************************************

		internal CityRegionSelectorUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void PopulateListWithCityState(AddressWebAPI.CityState[] cityStateList)
		{
			try
			{
				Common.Log.Write(LogLevel.TRACE, "CityRegionSelector.cs: Method called to Populate the ListView with City, State and Postal Codes.");

				// A null array throws here; the general handler catches it, and the finally block
				// still enables Escape.
				int size = cityStateList.Length;

				//fill the list with the cities, states and postal codes found
				for (int i=0; i < size; i++)
				{
					listViewAddress.Items.Add(cityStateList[i].CityName);
					// Items[i] lines up with cityStateList[i] only when the list view was empty on
					// entry.
					listViewAddress.Items[i].SubItems.Add(cityStateList[i].StateName);
					listViewAddress.Items[i].SubItems.Add(cityStateList[i].PostalCode);
				}

				// For example, a lookup that returns one match stores it at once; with two or more
				// matches, the result stays unset until the user chooses.
				if (listViewAddress.Items.Count == 1)
				{
					_selectedCityState = new AddressWebAPI.CityState();
					_selectedCityState.CityName  = cityStateList[0].CityName;
					_selectedCityState.StateName = cityStateList[0].StateName;
					_selectedCityState.PostalCode = cityStateList[0].PostalCode;			
				}
			}
				//handle custom exception
			catch (MercuryException ex)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.CityRegionSelectorErrorPopulateList);
				Common.Log.Write(LogLevel.DEBUG, errMessage, ex);
				MercuryMessageBox.Show(errMessage);
			}
				//handle system exceptions
			catch (Exception exSys)
			{
				string errMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.DEBUG, errMessage, exSys);
				MercuryMessageBox.Show(errMessage);
			}
			finally
			{
				// Escape is enabled whether or not loading failed, so the user can always close
				// the form.
				cmdEscape.Enabled = true;
			}

		}

		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Returns null if the user pressed Escape or never accepted a row, unless a single match
		/// was loaded.
		/// </summary>
		internal Applications.AppDelivery.AddressWebAPI.CityState SelectedCityStatePostalCode
		{
			get{return _selectedCityState;}
		}
		
		/// This method is required for Windows Forms designer support.
		/// Do NOT Modify the contents of this method with the code editor.
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CityRegionSelectorUI));
			cmdOK = new Button();
			cmdEscape = new Button();
			listViewAddress = new ListView();
			columnHeaderCity = new ColumnHeader();
			columnHeaderState_Province = new ColumnHeader();
			columnHeaderPostalCode = new ColumnHeader();
			this.SuspendLayout();

			// cmdOK
			cmdOK.AccessibleDescription = resources.GetString("cmdOK.AccessibleDescription");
			cmdOK.AccessibleName = resources.GetString("cmdOK.AccessibleName");
			cmdOK.Anchor = (AnchorStyles)resources.GetObject("cmdOK.Anchor");
			cmdOK.BackgroundImage = (Image)resources.GetObject("cmdOK.BackgroundImage");
			cmdOK.Dock = (DockStyle)resources.GetObject("cmdOK.Dock");
			cmdOK.Enabled = (bool)resources.GetObject("cmdOK.Enabled");
			cmdOK.FlatStyle = (FlatStyle)resources.GetObject("cmdOK.FlatStyle");
			cmdOK.Font = (Font)resources.GetObject("cmdOK.Font");
			cmdOK.Image = (Image)resources.GetObject("cmdOK.Image");
			cmdOK.ImageAlign = (ContentAlignment)resources.GetObject("cmdOK.ImageAlign");
			cmdOK.ImageIndex = (int)resources.GetObject("cmdOK.ImageIndex");
			cmdOK.ImeMode = (ImeMode)resources.GetObject("cmdOK.ImeMode");
			cmdOK.Location = (Point)resources.GetObject("cmdOK.Location");
			cmdOK.Name = "cmdOK";
			cmdOK.RightToLeft = (RightToLeft)resources.GetObject("cmdOK.RightToLeft");
			cmdOK.Size = (Size)resources.GetObject("cmdOK.Size");
			cmdOK.TabIndex = (int)resources.GetObject("cmdOK.TabIndex");
			cmdOK.Text = resources.GetString("cmdOK.Text");
			cmdOK.TextAlign = (ContentAlignment)resources.GetObject("cmdOK.TextAlign");
			cmdOK.Visible = (bool)resources.GetObject("cmdOK.Visible");
			cmdOK.Click += new System.EventHandler(cmdOK_Click);

			// cmdEscape
			cmdEscape.AccessibleDescription = resources.GetString("cmdEscape.AccessibleDescription");
			cmdEscape.AccessibleName = resources.GetString("cmdEscape.AccessibleName");
			cmdEscape.Anchor = (AnchorStyles)resources.GetObject("cmdEscape.Anchor");
			cmdEscape.BackgroundImage = (Image)resources.GetObject("cmdEscape.BackgroundImage");
			cmdEscape.Dock = (DockStyle)resources.GetObject("cmdEscape.Dock");
			cmdEscape.Enabled = (bool)resources.GetObject("cmdEscape.Enabled");
			cmdEscape.FlatStyle = (FlatStyle)resources.GetObject("cmdEscape.FlatStyle");
			cmdEscape.Font = (Font)resources.GetObject("cmdEscape.Font");
			cmdEscape.Image = (Image)resources.GetObject("cmdEscape.Image");
			cmdEscape.ImageAlign = (ContentAlignment)resources.GetObject("cmdEscape.ImageAlign");
			cmdEscape.ImageIndex = (int)resources.GetObject("cmdEscape.ImageIndex");
			cmdEscape.ImeMode = (ImeMode)resources.GetObject("cmdEscape.ImeMode");
			cmdEscape.Location = (Point)resources.GetObject("cmdEscape.Location");
			cmdEscape.Name = "cmdEscape";
			cmdEscape.RightToLeft = (RightToLeft)resources.GetObject("cmdEscape.RightToLeft");
			cmdEscape.Size = (Size)resources.GetObject("cmdEscape.Size");
			cmdEscape.TabIndex = (int)resources.GetObject("cmdEscape.TabIndex");
			cmdEscape.Text = resources.GetString("cmdEscape.Text");
			cmdEscape.TextAlign = (ContentAlignment)resources.GetObject("cmdEscape.TextAlign");
			cmdEscape.Visible = (bool)resources.GetObject("cmdEscape.Visible");
			cmdEscape.Click += new System.EventHandler(cmdEscape_Click);

			// listViewAddress
			listViewAddress.AccessibleDescription = resources.GetString("listViewAddress.AccessibleDescription");
			listViewAddress.AccessibleName = resources.GetString("listViewAddress.AccessibleName");
			listViewAddress.Alignment = (ListViewAlignment)resources.GetObject("listViewAddress.Alignment");
			listViewAddress.Anchor = (AnchorStyles)resources.GetObject("listViewAddress.Anchor");
			listViewAddress.BackgroundImage = (Image)resources.GetObject("listViewAddress.BackgroundImage");
			listViewAddress.Columns.AddRange(new ColumnHeader[]{columnHeaderCity, columnHeaderState_Province, columnHeaderPostalCode});
			listViewAddress.Dock = (DockStyle)resources.GetObject("listViewAddress.Dock");
			listViewAddress.Enabled = (bool)resources.GetObject("listViewAddress.Enabled");
			listViewAddress.Font = (Font)resources.GetObject("listViewAddress.Font");
			listViewAddress.FullRowSelect = true;
			listViewAddress.ImeMode = (ImeMode)resources.GetObject("listViewAddress.ImeMode");
			listViewAddress.LabelWrap = (bool)resources.GetObject("listViewAddress.LabelWrap");
			listViewAddress.Location = (Point)resources.GetObject("listViewAddress.Location");
			listViewAddress.Name = "listViewAddress";
			listViewAddress.RightToLeft = (RightToLeft)resources.GetObject("listViewAddress.RightToLeft");
			listViewAddress.Size = (Size)resources.GetObject("listViewAddress.Size");
			listViewAddress.TabIndex = (int)resources.GetObject("listViewAddress.TabIndex");
			listViewAddress.Text = resources.GetString("listViewAddress.Text");
			listViewAddress.View = View.Details;
			listViewAddress.Visible = (bool)resources.GetObject("listViewAddress.Visible");
			listViewAddress.MouseDown += new MouseEventHandler(listViewAddress_MouseDown);
			listViewAddress.DoubleClick += new System.EventHandler(listViewAddress_DoubleClick);

			// columnHeaderCity
			columnHeaderCity.Text = resources.GetString("columnHeaderCity.Text");
			columnHeaderCity.TextAlign = (HorizontalAlignment)resources.GetObject("columnHeaderCity.TextAlign");
			columnHeaderCity.Width = (int)resources.GetObject("columnHeaderCity.Width");

			// columnHeaderState_Province
			columnHeaderState_Province.Text = resources.GetString("columnHeaderState_Province.Text");
			columnHeaderState_Province.TextAlign = (HorizontalAlignment)resources.GetObject("columnHeaderState_Province.TextAlign");
			columnHeaderState_Province.Width = (int)resources.GetObject("columnHeaderState_Province.Width");

			// columnHeaderPostalCode
			columnHeaderPostalCode.Text = resources.GetString("columnHeaderPostalCode.Text");
			columnHeaderPostalCode.TextAlign = (HorizontalAlignment)resources.GetObject("columnHeaderPostalCode.TextAlign");
			columnHeaderPostalCode.Width = (int)resources.GetObject("columnHeaderPostalCode.Width");

			// CityRegionSelectorUI
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = (Size)resources.GetObject("$this.AutoScaleBaseSize");
			this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
			this.AutoScrollMargin = (Size)resources.GetObject("$this.AutoScrollMargin");
			this.AutoScrollMinSize = (Size)resources.GetObject("$this.AutoScrollMinSize");
			this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
			this.ClientSize = (Size)resources.GetObject("$this.ClientSize");
			this.Controls.Add(this.listViewAddress);
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.cmdOK);
			this.Enabled = (bool)resources.GetObject("$this.Enabled");
			this.Font = (Font)resources.GetObject("$this.Font");
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.ImeMode = (ImeMode)resources.GetObject("$this.ImeMode");
			this.Location = (Point)resources.GetObject("$this.Location");
			this.MaximizeBox = false;
			this.MaximumSize = (Size)resources.GetObject("$this.MaximumSize");
			this.MinimizeBox = false;
			this.MinimumSize = (Size)resources.GetObject("$this.MinimumSize");
			this.Name = "CityRegionSelectorUI";
			this.RightToLeft = (RightToLeft)resources.GetObject("$this.RightToLeft");
			this.ShowInTaskbar = false;
			this.StartPosition = (FormStartPosition)resources.GetObject("$this.StartPosition");
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion
	}
}

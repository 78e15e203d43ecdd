/*
 * Shows a modal dialog for choosing a redelivery date and writes the choice into a StringBuilder
 * owned by the caller. The caller passes the builder to a constructor, optionally with a preset
 * date, shows the form, and reads the builder once it closes. The radio buttons switch the date
 * picker on or off, and cmdOk_Click appends today's date, appends the picked date, or empties the
 * builder. Each handler logs exceptions and shows them in a message box instead of letting them
 * propagate.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Web.Services.Protocols;
using System.Resources;
using CALBETEC.Mercury.Common;
using C1.Win.C1FlexGrid;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for Redelivery.
	/// </summary>
	internal class RedeliverUI : System.Windows.Forms.Form
	{
		#region Private Variables
		
		private System.Windows.Forms.GroupBox grpInfo;
		private System.Windows.Forms.RadioButton optRedToday;
		private System.Windows.Forms.DateTimePicker dtpDeliveryDate;
		private System.Windows.Forms.RadioButton optDifferent;
		private System.Windows.Forms.RadioButton optFollowUp;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdEscape;
		private System.Windows.Forms.HelpProvider helpProvider1; 
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the caller's own builder instance, so text appended here is what the caller reads
		/// after the dialog closes.
		/// </summary>
		private StringBuilder _selectedDate;
		#endregion

		#region Constructor
	
		/// <summary>
		/// If InitializeComponent throws, the error is logged and shown, the form object still
		/// exists, and _selectedDate is not assigned.
		/// </summary>
		internal RedeliverUI(StringBuilder date)
		{
			try
			{
				InitializeComponent();	
				Common.Log.Write(LogLevel.DEBUG,"Redelivery.cs: Dialog initialized.");
				_selectedDate = date;
			}
			catch (MercuryException mex)
			{	
				string message = Common.GetErrorDescription(ClientUIError.RedeliveryErrorLoadDialog);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}
		}

		internal RedeliverUI(StringBuilder date, DateTime redeliverDate)
		{
			try
			{
				InitializeComponent();	
				Common.Log.Write(LogLevel.DEBUG,"Redelivery.cs: Dialog initialized.");
				_selectedDate = date;
				// Overrides the DateTime.Now default that InitializeComponent gives the picker.
				dtpDeliveryDate.Value = redeliverDate;
			}
			catch (MercuryException mex)
			{	
				string message = Common.GetErrorDescription(ClientUIError.RedeliveryErrorLoadDialog);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Reads nearly every layout property from the resource file and wires all event handlers.
		/// optRedToday.Checked is set before its CheckedChanged handler is attached, so no handler
		/// runs for the initial selection.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RedeliverUI));
			this.grpInfo = new System.Windows.Forms.GroupBox();
			this.optFollowUp = new System.Windows.Forms.RadioButton();
			this.dtpDeliveryDate = new System.Windows.Forms.DateTimePicker();
			this.optDifferent = new System.Windows.Forms.RadioButton();
			this.optRedToday = new System.Windows.Forms.RadioButton();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.grpInfo.SuspendLayout();
			this.SuspendLayout();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();

			// 
			// grpInfo
			// 
			this.grpInfo.AccessibleDescription = resources.GetString("grpInfo.AccessibleDescription");
			this.grpInfo.AccessibleName = resources.GetString("grpInfo.AccessibleName");
			this.grpInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpInfo.Anchor")));
			this.grpInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpInfo.BackgroundImage")));
			this.grpInfo.Controls.Add(this.optFollowUp);
			this.grpInfo.Controls.Add(this.dtpDeliveryDate);
			this.grpInfo.Controls.Add(this.optDifferent);
			this.grpInfo.Controls.Add(this.optRedToday);
			this.grpInfo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpInfo.Dock")));
			this.grpInfo.Enabled = ((bool)(resources.GetObject("grpInfo.Enabled")));
			this.grpInfo.Font = ((System.Drawing.Font)(resources.GetObject("grpInfo.Font")));
			this.grpInfo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpInfo.ImeMode")));
			this.grpInfo.Location = ((System.Drawing.Point)(resources.GetObject("grpInfo.Location")));
			this.grpInfo.Name = "grpInfo";
			this.grpInfo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpInfo.RightToLeft")));
			this.grpInfo.Size = ((System.Drawing.Size)(resources.GetObject("grpInfo.Size")));
			this.grpInfo.TabIndex = ((int)(resources.GetObject("grpInfo.TabIndex")));
			this.grpInfo.TabStop = false;
			this.grpInfo.Text = resources.GetString("grpInfo.Text");
			this.grpInfo.Visible = ((bool)(resources.GetObject("grpInfo.Visible")));
			// 
			// optFollowUp
			// 
			this.optFollowUp.AccessibleDescription = resources.GetString("optFollowUp.AccessibleDescription");
			this.optFollowUp.AccessibleName = resources.GetString("optFollowUp.AccessibleName");
			this.optFollowUp.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optFollowUp.Anchor")));
			this.optFollowUp.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optFollowUp.Appearance")));
			this.optFollowUp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optFollowUp.BackgroundImage")));
			this.optFollowUp.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optFollowUp.CheckAlign")));
			this.optFollowUp.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optFollowUp.Dock")));
			this.optFollowUp.Enabled = ((bool)(resources.GetObject("optFollowUp.Enabled")));
			this.optFollowUp.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optFollowUp.FlatStyle")));
			this.optFollowUp.Font = ((System.Drawing.Font)(resources.GetObject("optFollowUp.Font")));
			this.optFollowUp.Image = ((System.Drawing.Image)(resources.GetObject("optFollowUp.Image")));
			this.optFollowUp.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optFollowUp.ImageAlign")));
			this.optFollowUp.ImageIndex = ((int)(resources.GetObject("optFollowUp.ImageIndex")));
			this.optFollowUp.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optFollowUp.ImeMode")));
			this.optFollowUp.Location = ((System.Drawing.Point)(resources.GetObject("optFollowUp.Location")));
			this.optFollowUp.Name = "optFollowUp";
			this.optFollowUp.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optFollowUp.RightToLeft")));
			this.optFollowUp.Size = ((System.Drawing.Size)(resources.GetObject("optFollowUp.Size")));
			this.optFollowUp.TabIndex = ((int)(resources.GetObject("optFollowUp.TabIndex")));
			this.optFollowUp.Text = resources.GetString("optFollowUp.Text");
			this.optFollowUp.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optFollowUp.TextAlign")));
			this.optFollowUp.Visible = ((bool)(resources.GetObject("optFollowUp.Visible")));
			this.optFollowUp.CheckedChanged += new System.EventHandler(this.optFollowUp_CheckedChanged);
			// 
			// dtpDeliveryDate
			// 
			this.dtpDeliveryDate.AccessibleDescription = resources.GetString("dtpDeliveryDate.AccessibleDescription");
			this.dtpDeliveryDate.AccessibleName = resources.GetString("dtpDeliveryDate.AccessibleName");
			this.dtpDeliveryDate.AllowDrop = true;
			this.dtpDeliveryDate.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dtpDeliveryDate.Anchor")));
			this.dtpDeliveryDate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dtpDeliveryDate.BackgroundImage")));
			this.dtpDeliveryDate.CalendarFont = ((System.Drawing.Font)(resources.GetObject("dtpDeliveryDate.CalendarFont")));
			this.dtpDeliveryDate.CustomFormat = "";
			this.dtpDeliveryDate.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dtpDeliveryDate.Dock")));
			this.dtpDeliveryDate.DropDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("dtpDeliveryDate.DropDownAlign")));
			this.dtpDeliveryDate.Enabled = ((bool)(resources.GetObject("dtpDeliveryDate.Enabled")));
			this.dtpDeliveryDate.Font = ((System.Drawing.Font)(resources.GetObject("dtpDeliveryDate.Font")));
			this.dtpDeliveryDate.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dtpDeliveryDate.ImeMode")));
			this.dtpDeliveryDate.Location = ((System.Drawing.Point)(resources.GetObject("dtpDeliveryDate.Location")));
			this.dtpDeliveryDate.Name = "dtpDeliveryDate";
			this.dtpDeliveryDate.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dtpDeliveryDate.RightToLeft")));
			this.dtpDeliveryDate.Size = ((System.Drawing.Size)(resources.GetObject("dtpDeliveryDate.Size")));
			this.dtpDeliveryDate.TabIndex = ((int)(resources.GetObject("dtpDeliveryDate.TabIndex")));
			this.dtpDeliveryDate.Value = System.DateTime.Now;
			this.dtpDeliveryDate.Visible = ((bool)(resources.GetObject("dtpDeliveryDate.Visible")));
			// 
			// optDifferent
			// 
			this.optDifferent.AccessibleDescription = resources.GetString("optDifferent.AccessibleDescription");
			this.optDifferent.AccessibleName = resources.GetString("optDifferent.AccessibleName");
			this.optDifferent.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optDifferent.Anchor")));
			this.optDifferent.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optDifferent.Appearance")));
			this.optDifferent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optDifferent.BackgroundImage")));
			this.optDifferent.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDifferent.CheckAlign")));
			this.optDifferent.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optDifferent.Dock")));
			this.optDifferent.Enabled = ((bool)(resources.GetObject("optDifferent.Enabled")));
			this.optDifferent.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optDifferent.FlatStyle")));
			this.optDifferent.Font = ((System.Drawing.Font)(resources.GetObject("optDifferent.Font")));
			this.optDifferent.Image = ((System.Drawing.Image)(resources.GetObject("optDifferent.Image")));
			this.optDifferent.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDifferent.ImageAlign")));
			this.optDifferent.ImageIndex = ((int)(resources.GetObject("optDifferent.ImageIndex")));
			this.optDifferent.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optDifferent.ImeMode")));
			this.optDifferent.Location = ((System.Drawing.Point)(resources.GetObject("optDifferent.Location")));
			this.optDifferent.Name = "optDifferent";
			this.optDifferent.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optDifferent.RightToLeft")));
			this.optDifferent.Size = ((System.Drawing.Size)(resources.GetObject("optDifferent.Size")));
			this.optDifferent.TabIndex = ((int)(resources.GetObject("optDifferent.TabIndex")));
			this.optDifferent.Text = resources.GetString("optDifferent.Text");
			this.optDifferent.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDifferent.TextAlign")));
			this.optDifferent.Visible = ((bool)(resources.GetObject("optDifferent.Visible")));
			this.optDifferent.CheckedChanged += new System.EventHandler(this.optDifferent_CheckedChanged);
			// 
			// optRedToday
			// 
			this.optRedToday.AccessibleDescription = resources.GetString("optRedToday.AccessibleDescription");
			this.optRedToday.AccessibleName = resources.GetString("optRedToday.AccessibleName");
			this.optRedToday.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optRedToday.Anchor")));
			this.optRedToday.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optRedToday.Appearance")));
			this.optRedToday.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optRedToday.BackgroundImage")));
			this.optRedToday.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optRedToday.CheckAlign")));
			this.optRedToday.Checked = true;
			this.optRedToday.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optRedToday.Dock")));
			this.optRedToday.Enabled = ((bool)(resources.GetObject("optRedToday.Enabled")));
			this.optRedToday.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optRedToday.FlatStyle")));
			this.optRedToday.Font = ((System.Drawing.Font)(resources.GetObject("optRedToday.Font")));
			this.optRedToday.Image = ((System.Drawing.Image)(resources.GetObject("optRedToday.Image")));
			this.optRedToday.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optRedToday.ImageAlign")));
			this.optRedToday.ImageIndex = ((int)(resources.GetObject("optRedToday.ImageIndex")));
			this.optRedToday.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optRedToday.ImeMode")));
			this.optRedToday.Location = ((System.Drawing.Point)(resources.GetObject("optRedToday.Location")));
			this.optRedToday.Name = "optRedToday";
			this.optRedToday.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optRedToday.RightToLeft")));
			this.optRedToday.Size = ((System.Drawing.Size)(resources.GetObject("optRedToday.Size")));
			this.optRedToday.TabIndex = ((int)(resources.GetObject("optRedToday.TabIndex")));
			this.optRedToday.TabStop = true;
			this.optRedToday.Text = resources.GetString("optRedToday.Text");
			this.optRedToday.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optRedToday.TextAlign")));
			this.optRedToday.Visible = ((bool)(resources.GetObject("optRedToday.Visible")));
			this.optRedToday.CheckedChanged += new System.EventHandler(this.optRedToday_CheckedChanged);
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
			this.cmdEscape.DialogResult = System.Windows.Forms.DialogResult.Cancel;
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
			// Redelivery
			// 
			this.AcceptButton = this.cmdOk;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdEscape;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.grpInfo);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "RedeliverUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.Redelivery_Load);
			this.grpInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Checks what options the user choose and 
		/// apply the redelivery.
		/// </summary>
		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				string message;
				Common.Log.Write(LogLevel.DEBUG,"RedevlierUI.cs: Updating RerouteDate.");

				// Close is only reached for an accepted choice; a rejected date leaves the dialog
				// open so the user can pick again.
				if (optRedToday.Checked)
				{
					// Appends rather than replaces, so the result is the builder's prior text plus
					// today's date in the current culture's short date format.
					_selectedDate = _selectedDate.Append(DateTime.Now.ToShortDateString());
					Close();
				}
				else if (optDifferent.Checked)
				{
					// Converting both values to short date strings and back drops the time of day.
					// Any time today therefore passes, and only a day before today is rejected.
					if ((DateTime.Parse(dtpDeliveryDate.Value.ToShortDateString())) < DateTime.Parse(DateTime.Now.ToShortDateString()))
					{
						message = Common.GetErrorDescription(ClientUIError.RedeliveryErrorInvalidDate);
						MercuryMessageBox.Show(message, Text);
					}
					else
					{
						_selectedDate = _selectedDate.Append(dtpDeliveryDate.Value.ToShortDateString());
						Close();
					}
				}
				else
				{
					// Any other selection (the follow-up option) empties the builder, so the
					// caller reads an empty string.
					_selectedDate.Length = 0;
					Close();
				}
			}
			catch (MercuryException mex)
			{
				string message = Common.GetErrorDescription(ClientUIError.RedeliveryErrorApplyingDate);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}
		}

		/// <summary>
		/// Closes the dialog.
		/// </summary>
		private void cmdEscape_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG,"Redelivery.cs: Closing dialog.");
				// cmdEscape is also the form's CancelButton with DialogResult.Cancel, so pressing
				// Escape closes the dialog too, and the builder keeps its original contents.
				Close();
			}
			catch (MercuryException mex)
			{	
				string message = Common.GetErrorDescription(ClientUIError.RedeliveryErrorEscaping);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}
		}

		/// <summary>
		/// Enables the date-chooser.
		/// </summary>
		private void optDifferent_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// CheckedChanged fires both when this option becomes checked and when it becomes
				// unchecked, and the handler enables the picker in either case.
				dtpDeliveryDate.Enabled = true;
			}
			catch (MercuryException mex)
			{	
				string message = Common.GetErrorDescription(ClientUIError.ReportsUIErrorLoadDialog);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}
		}

		/// <summary>
		/// Disables the date-chooser.
		/// </summary>
		private void optRedToday_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Like the other option handlers, this runs on both check and uncheck and sets
				// Enabled without reading Checked.
				dtpDeliveryDate.Enabled = false;
			}
			catch (MercuryException mex)
			{	
				string message = Common.GetErrorDescription(ClientUIError.ReportsUIErrorLoadDialog);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}
		}

		/// <summary>
		/// Disables the date-chooser for a follow-up.
		/// </summary>
		private void optFollowUp_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Disables the picker because the follow-up path in cmdOk_Click ignores the picked
				// date.
				dtpDeliveryDate.Enabled = false;
			}
			catch (MercuryException mex)
			{	
				string message = Common.GetErrorDescription(ClientUIError.ReportsUIErrorLoadDialog);
				Common.Log.Write(LogLevel.ERROR, message, mex);
				
				MercuryMessageBox.Show(message, Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, message, ex);
				
				MercuryMessageBox.Show(message, Text);
			}

		}

		/// <summary>
		/// Load event handler. Load help
		/// </summary>
		private void Redelivery_Load(object sender, System.EventArgs e)
		{
		    // Runs on Load, after the controls exist, and attaches this dialog's help keyword
		    // through helpProvider1.
		    DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.Redelivery);
		}
		#endregion
	}
}

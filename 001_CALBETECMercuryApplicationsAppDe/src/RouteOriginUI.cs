/*
 * Presents a modal dialog in which the user picks a route's starting point: a store from a list, a
 * typed street address, or no origin. The choice is written into the RouteOrigin passed to the
 * constructor. The constructor picks the starting radio option from that object and starts an
 * asynchronous store load, whose callback binds the store list on the UI thread. On OK, a store or
 * no-origin choice is stored at once. A typed address is either checked for five filled fields or,
 * when automatic verification is configured, sent to AddressVerificationWorker, whose callback
 * hands the reply to LoadAddress to accept, choose among matches, or fall back to the typed text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class RouteOriginUI : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.RadioButton optStore;
		private System.Windows.Forms.ComboBox cboStoreId;
		private System.Windows.Forms.Label lblCountry;
		private System.Windows.Forms.Label lblPostalCode;
		private System.Windows.Forms.Label lblStateProvince;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.Label lblStreet;
		private System.Windows.Forms.RadioButton optOther;
		private System.Windows.Forms.RadioButton optNone;
		private System.Windows.Forms.Button cmdEscape;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.TextBox txtCountry;
		private System.Windows.Forms.TextBox txtPostalCode;
		private System.Windows.Forms.TextBox txtStateProvince;
		private System.Windows.Forms.TextBox txtCity;
		private System.Windows.Forms.TextBox txtStreet;
		/// <summary>
		/// The origin object handed in by the caller; every OK path and LoadAddress write the
		/// result into its properties.
		/// </summary>
		private RouteOrigin _routeOrigin;
		private System.Windows.Forms.ErrorProvider errAddress;
		/// <summary>
		/// Reported through OkSelected. Every OK path sets it true and only cmdEscape_Click resets
		/// it to false, so on the address path it is true even when validation fails and the dialog
		/// stays open.
		/// </summary>
		private bool noneSelected=false;
		private System.Windows.Forms.HelpProvider helpProvider1;
		/// <summary>
		/// Replaced on each OK click that passes IsAutoAddressDataValid while automatic
		/// verification is on.
		/// </summary>
		private AddressVerificationWorker _addressWorker;
		/// <summary>
		/// Returns noneSelected, so callers learn whether an OK path ran rather than which option
		/// was chosen.
		/// </summary>
		public bool OkSelected
		{
			get{ return noneSelected;}
		}

		#region Load Data Delegate
		/// <summary>
		/// Inner Delegate for loading data into the UI on a different thread than the
		/// one that created the form.	
		/// </summary>
		private delegate void loadDataDelegate(object data);
		#endregion

		/// <summary>
		/// Builds every control from the form's resource file, so sizes, positions, texts and
		/// visibility live there rather than in code. Only the Cancel binding, optStore starting
		/// checked, the drop-down-list style and the event hookups are fixed here. Because the
		/// CheckedChanged handlers are wired here, before the constructor sets a radio button, that
		/// assignment runs the matching handler. PopulateStore later binds a DataSource in place of
		/// the four resource items in cboStoreId.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RouteOriginUI));
			this.cmdEscape = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.optStore = new System.Windows.Forms.RadioButton();
			this.cboStoreId = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblCountry = new System.Windows.Forms.Label();
			this.lblPostalCode = new System.Windows.Forms.Label();
			this.lblStateProvince = new System.Windows.Forms.Label();
			this.lblCity = new System.Windows.Forms.Label();
			this.lblStreet = new System.Windows.Forms.Label();
			this.txtCountry = new System.Windows.Forms.TextBox();
			this.txtPostalCode = new System.Windows.Forms.TextBox();
			this.txtStateProvince = new System.Windows.Forms.TextBox();
			this.txtCity = new System.Windows.Forms.TextBox();
			this.txtStreet = new System.Windows.Forms.TextBox();
			this.optOther = new System.Windows.Forms.RadioButton();
			this.optNone = new System.Windows.Forms.RadioButton();
			this.errAddress = new System.Windows.Forms.ErrorProvider();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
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
			this.errAddress.SetError(this.cmdEscape, resources.GetString("cmdEscape.Error"));
			this.cmdEscape.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdEscape.FlatStyle")));
			this.cmdEscape.Font = ((System.Drawing.Font)(resources.GetObject("cmdEscape.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdEscape, resources.GetString("cmdEscape.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdEscape, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdEscape.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdEscape, resources.GetString("cmdEscape.HelpString"));
			this.errAddress.SetIconAlignment(this.cmdEscape, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmdEscape.IconAlignment"))));
			this.errAddress.SetIconPadding(this.cmdEscape, ((int)(resources.GetObject("cmdEscape.IconPadding"))));
			this.cmdEscape.Image = ((System.Drawing.Image)(resources.GetObject("cmdEscape.Image")));
			this.cmdEscape.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdEscape.ImageAlign")));
			this.cmdEscape.ImageIndex = ((int)(resources.GetObject("cmdEscape.ImageIndex")));
			this.cmdEscape.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdEscape.ImeMode")));
			this.cmdEscape.Location = ((System.Drawing.Point)(resources.GetObject("cmdEscape.Location")));
			this.cmdEscape.Name = "cmdEscape";
			this.cmdEscape.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdEscape.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdEscape, ((bool)(resources.GetObject("cmdEscape.ShowHelp"))));
			this.cmdEscape.Size = ((System.Drawing.Size)(resources.GetObject("cmdEscape.Size")));
			this.cmdEscape.TabIndex = ((int)(resources.GetObject("cmdEscape.TabIndex")));
			this.cmdEscape.Text = resources.GetString("cmdEscape.Text");
			this.cmdEscape.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdEscape.TextAlign")));
			this.cmdEscape.Visible = ((bool)(resources.GetObject("cmdEscape.Visible")));
			this.cmdEscape.Click += new System.EventHandler(this.cmdEscape_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.AccessibleDescription = resources.GetString("cmdOK.AccessibleDescription");
			this.cmdOK.AccessibleName = resources.GetString("cmdOK.AccessibleName");
			this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOK.Anchor")));
			this.cmdOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOK.BackgroundImage")));
			this.cmdOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOK.Dock")));
			this.cmdOK.Enabled = ((bool)(resources.GetObject("cmdOK.Enabled")));
			this.errAddress.SetError(this.cmdOK, resources.GetString("cmdOK.Error"));
			this.cmdOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOK.FlatStyle")));
			this.cmdOK.Font = ((System.Drawing.Font)(resources.GetObject("cmdOK.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdOK, resources.GetString("cmdOK.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdOK, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdOK.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdOK, resources.GetString("cmdOK.HelpString"));
			this.errAddress.SetIconAlignment(this.cmdOK, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmdOK.IconAlignment"))));
			this.errAddress.SetIconPadding(this.cmdOK, ((int)(resources.GetObject("cmdOK.IconPadding"))));
			this.cmdOK.Image = ((System.Drawing.Image)(resources.GetObject("cmdOK.Image")));
			this.cmdOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.ImageAlign")));
			this.cmdOK.ImageIndex = ((int)(resources.GetObject("cmdOK.ImageIndex")));
			this.cmdOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOK.ImeMode")));
			this.cmdOK.Location = ((System.Drawing.Point)(resources.GetObject("cmdOK.Location")));
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOK.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdOK, ((bool)(resources.GetObject("cmdOK.ShowHelp"))));
			this.cmdOK.Size = ((System.Drawing.Size)(resources.GetObject("cmdOK.Size")));
			this.cmdOK.TabIndex = ((int)(resources.GetObject("cmdOK.TabIndex")));
			this.cmdOK.Text = resources.GetString("cmdOK.Text");
			this.cmdOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.TextAlign")));
			this.cmdOK.Visible = ((bool)(resources.GetObject("cmdOK.Visible")));
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// optStore
			// 
			this.optStore.AccessibleDescription = resources.GetString("optStore.AccessibleDescription");
			this.optStore.AccessibleName = resources.GetString("optStore.AccessibleName");
			this.optStore.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optStore.Anchor")));
			this.optStore.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optStore.Appearance")));
			this.optStore.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optStore.BackgroundImage")));
			this.optStore.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optStore.CheckAlign")));
			this.optStore.Checked = true;
			this.optStore.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optStore.Dock")));
			this.optStore.Enabled = ((bool)(resources.GetObject("optStore.Enabled")));
			this.errAddress.SetError(this.optStore, resources.GetString("optStore.Error"));
			this.optStore.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optStore.FlatStyle")));
			this.optStore.Font = ((System.Drawing.Font)(resources.GetObject("optStore.Font")));
			this.helpProvider1.SetHelpKeyword(this.optStore, resources.GetString("optStore.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optStore, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optStore.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optStore, resources.GetString("optStore.HelpString"));
			this.errAddress.SetIconAlignment(this.optStore, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("optStore.IconAlignment"))));
			this.errAddress.SetIconPadding(this.optStore, ((int)(resources.GetObject("optStore.IconPadding"))));
			this.optStore.Image = ((System.Drawing.Image)(resources.GetObject("optStore.Image")));
			this.optStore.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optStore.ImageAlign")));
			this.optStore.ImageIndex = ((int)(resources.GetObject("optStore.ImageIndex")));
			this.optStore.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optStore.ImeMode")));
			this.optStore.Location = ((System.Drawing.Point)(resources.GetObject("optStore.Location")));
			this.optStore.Name = "optStore";
			this.optStore.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optStore.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optStore, ((bool)(resources.GetObject("optStore.ShowHelp"))));
			this.optStore.Size = ((System.Drawing.Size)(resources.GetObject("optStore.Size")));
			this.optStore.TabIndex = ((int)(resources.GetObject("optStore.TabIndex")));
			this.optStore.TabStop = true;
			this.optStore.Text = resources.GetString("optStore.Text");
			this.optStore.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optStore.TextAlign")));
			this.optStore.Visible = ((bool)(resources.GetObject("optStore.Visible")));
			this.optStore.CheckedChanged += new System.EventHandler(this.optStore_CheckedChanged);
			// 
			// cboStoreId
			// 
			this.cboStoreId.AccessibleDescription = resources.GetString("cboStoreId.AccessibleDescription");
			this.cboStoreId.AccessibleName = resources.GetString("cboStoreId.AccessibleName");
			this.cboStoreId.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cboStoreId.Anchor")));
			this.cboStoreId.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cboStoreId.BackgroundImage")));
			this.cboStoreId.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cboStoreId.Dock")));
			this.cboStoreId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStoreId.Enabled = ((bool)(resources.GetObject("cboStoreId.Enabled")));
			this.errAddress.SetError(this.cboStoreId, resources.GetString("cboStoreId.Error"));
			this.cboStoreId.Font = ((System.Drawing.Font)(resources.GetObject("cboStoreId.Font")));
			this.helpProvider1.SetHelpKeyword(this.cboStoreId, resources.GetString("cboStoreId.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cboStoreId, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cboStoreId.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cboStoreId, resources.GetString("cboStoreId.HelpString"));
			this.errAddress.SetIconAlignment(this.cboStoreId, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboStoreId.IconAlignment"))));
			this.errAddress.SetIconPadding(this.cboStoreId, ((int)(resources.GetObject("cboStoreId.IconPadding"))));
			this.cboStoreId.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cboStoreId.ImeMode")));
			this.cboStoreId.IntegralHeight = ((bool)(resources.GetObject("cboStoreId.IntegralHeight")));
			this.cboStoreId.ItemHeight = ((int)(resources.GetObject("cboStoreId.ItemHeight")));
			this.cboStoreId.Items.AddRange(new object[] {
															resources.GetString("cboStoreId.Items"),
															resources.GetString("cboStoreId.Items1"),
															resources.GetString("cboStoreId.Items2"),
															resources.GetString("cboStoreId.Items3")});
			this.cboStoreId.Location = ((System.Drawing.Point)(resources.GetObject("cboStoreId.Location")));
			this.cboStoreId.MaxDropDownItems = ((int)(resources.GetObject("cboStoreId.MaxDropDownItems")));
			this.cboStoreId.MaxLength = ((int)(resources.GetObject("cboStoreId.MaxLength")));
			this.cboStoreId.Name = "cboStoreId";
			this.cboStoreId.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cboStoreId.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cboStoreId, ((bool)(resources.GetObject("cboStoreId.ShowHelp"))));
			this.cboStoreId.Size = ((System.Drawing.Size)(resources.GetObject("cboStoreId.Size")));
			this.cboStoreId.TabIndex = ((int)(resources.GetObject("cboStoreId.TabIndex")));
			this.cboStoreId.Text = resources.GetString("cboStoreId.Text");
			this.cboStoreId.Visible = ((bool)(resources.GetObject("cboStoreId.Visible")));
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
			this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
			this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
			this.groupBox1.Controls.Add(this.lblCountry);
			this.groupBox1.Controls.Add(this.lblPostalCode);
			this.groupBox1.Controls.Add(this.lblStateProvince);
			this.groupBox1.Controls.Add(this.lblCity);
			this.groupBox1.Controls.Add(this.lblStreet);
			this.groupBox1.Controls.Add(this.txtCountry);
			this.groupBox1.Controls.Add(this.txtPostalCode);
			this.groupBox1.Controls.Add(this.txtStateProvince);
			this.groupBox1.Controls.Add(this.txtCity);
			this.groupBox1.Controls.Add(this.txtStreet);
			this.groupBox1.Controls.Add(this.optOther);
			this.groupBox1.Controls.Add(this.optNone);
			this.groupBox1.Controls.Add(this.optStore);
			this.groupBox1.Controls.Add(this.cboStoreId);
			this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
			this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
			this.errAddress.SetError(this.groupBox1, resources.GetString("groupBox1.Error"));
			this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
			this.helpProvider1.SetHelpKeyword(this.groupBox1, resources.GetString("groupBox1.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox1.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.groupBox1, resources.GetString("groupBox1.HelpString"));
			this.errAddress.SetIconAlignment(this.groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
			this.errAddress.SetIconPadding(this.groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
			this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
			this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
			this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
			this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = resources.GetString("groupBox1.Text");
			this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
			// 
			// lblCountry
			// 
			this.lblCountry.AccessibleDescription = resources.GetString("lblCountry.AccessibleDescription");
			this.lblCountry.AccessibleName = resources.GetString("lblCountry.AccessibleName");
			this.lblCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCountry.Anchor")));
			this.lblCountry.AutoSize = ((bool)(resources.GetObject("lblCountry.AutoSize")));
			this.lblCountry.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCountry.Dock")));
			this.lblCountry.Enabled = ((bool)(resources.GetObject("lblCountry.Enabled")));
			this.errAddress.SetError(this.lblCountry, resources.GetString("lblCountry.Error"));
			this.lblCountry.Font = ((System.Drawing.Font)(resources.GetObject("lblCountry.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblCountry, resources.GetString("lblCountry.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblCountry, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblCountry.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblCountry, resources.GetString("lblCountry.HelpString"));
			this.errAddress.SetIconAlignment(this.lblCountry, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblCountry.IconAlignment"))));
			this.errAddress.SetIconPadding(this.lblCountry, ((int)(resources.GetObject("lblCountry.IconPadding"))));
			this.lblCountry.Image = ((System.Drawing.Image)(resources.GetObject("lblCountry.Image")));
			this.lblCountry.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCountry.ImageAlign")));
			this.lblCountry.ImageIndex = ((int)(resources.GetObject("lblCountry.ImageIndex")));
			this.lblCountry.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCountry.ImeMode")));
			this.lblCountry.Location = ((System.Drawing.Point)(resources.GetObject("lblCountry.Location")));
			this.lblCountry.Name = "lblCountry";
			this.lblCountry.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCountry.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblCountry, ((bool)(resources.GetObject("lblCountry.ShowHelp"))));
			this.lblCountry.Size = ((System.Drawing.Size)(resources.GetObject("lblCountry.Size")));
			this.lblCountry.TabIndex = ((int)(resources.GetObject("lblCountry.TabIndex")));
			this.lblCountry.Text = resources.GetString("lblCountry.Text");
			this.lblCountry.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCountry.TextAlign")));
			this.lblCountry.Visible = ((bool)(resources.GetObject("lblCountry.Visible")));
			// 
			// lblPostalCode
			// 
			this.lblPostalCode.AccessibleDescription = resources.GetString("lblPostalCode.AccessibleDescription");
			this.lblPostalCode.AccessibleName = resources.GetString("lblPostalCode.AccessibleName");
			this.lblPostalCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPostalCode.Anchor")));
			this.lblPostalCode.AutoSize = ((bool)(resources.GetObject("lblPostalCode.AutoSize")));
			this.lblPostalCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPostalCode.Dock")));
			this.lblPostalCode.Enabled = ((bool)(resources.GetObject("lblPostalCode.Enabled")));
			this.errAddress.SetError(this.lblPostalCode, resources.GetString("lblPostalCode.Error"));
			this.lblPostalCode.Font = ((System.Drawing.Font)(resources.GetObject("lblPostalCode.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblPostalCode, resources.GetString("lblPostalCode.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblPostalCode, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblPostalCode.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblPostalCode, resources.GetString("lblPostalCode.HelpString"));
			this.errAddress.SetIconAlignment(this.lblPostalCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblPostalCode.IconAlignment"))));
			this.errAddress.SetIconPadding(this.lblPostalCode, ((int)(resources.GetObject("lblPostalCode.IconPadding"))));
			this.lblPostalCode.Image = ((System.Drawing.Image)(resources.GetObject("lblPostalCode.Image")));
			this.lblPostalCode.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPostalCode.ImageAlign")));
			this.lblPostalCode.ImageIndex = ((int)(resources.GetObject("lblPostalCode.ImageIndex")));
			this.lblPostalCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPostalCode.ImeMode")));
			this.lblPostalCode.Location = ((System.Drawing.Point)(resources.GetObject("lblPostalCode.Location")));
			this.lblPostalCode.Name = "lblPostalCode";
			this.lblPostalCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPostalCode.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblPostalCode, ((bool)(resources.GetObject("lblPostalCode.ShowHelp"))));
			this.lblPostalCode.Size = ((System.Drawing.Size)(resources.GetObject("lblPostalCode.Size")));
			this.lblPostalCode.TabIndex = ((int)(resources.GetObject("lblPostalCode.TabIndex")));
			this.lblPostalCode.Text = resources.GetString("lblPostalCode.Text");
			this.lblPostalCode.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPostalCode.TextAlign")));
			this.lblPostalCode.Visible = ((bool)(resources.GetObject("lblPostalCode.Visible")));
			// 
			// lblStateProvince
			// 
			this.lblStateProvince.AccessibleDescription = resources.GetString("lblStateProvince.AccessibleDescription");
			this.lblStateProvince.AccessibleName = resources.GetString("lblStateProvince.AccessibleName");
			this.lblStateProvince.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblStateProvince.Anchor")));
			this.lblStateProvince.AutoSize = ((bool)(resources.GetObject("lblStateProvince.AutoSize")));
			this.lblStateProvince.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblStateProvince.Dock")));
			this.lblStateProvince.Enabled = ((bool)(resources.GetObject("lblStateProvince.Enabled")));
			this.errAddress.SetError(this.lblStateProvince, resources.GetString("lblStateProvince.Error"));
			this.lblStateProvince.Font = ((System.Drawing.Font)(resources.GetObject("lblStateProvince.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblStateProvince, resources.GetString("lblStateProvince.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblStateProvince, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblStateProvince.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblStateProvince, resources.GetString("lblStateProvince.HelpString"));
			this.errAddress.SetIconAlignment(this.lblStateProvince, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblStateProvince.IconAlignment"))));
			this.errAddress.SetIconPadding(this.lblStateProvince, ((int)(resources.GetObject("lblStateProvince.IconPadding"))));
			this.lblStateProvince.Image = ((System.Drawing.Image)(resources.GetObject("lblStateProvince.Image")));
			this.lblStateProvince.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStateProvince.ImageAlign")));
			this.lblStateProvince.ImageIndex = ((int)(resources.GetObject("lblStateProvince.ImageIndex")));
			this.lblStateProvince.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblStateProvince.ImeMode")));
			this.lblStateProvince.Location = ((System.Drawing.Point)(resources.GetObject("lblStateProvince.Location")));
			this.lblStateProvince.Name = "lblStateProvince";
			this.lblStateProvince.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblStateProvince.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblStateProvince, ((bool)(resources.GetObject("lblStateProvince.ShowHelp"))));
			this.lblStateProvince.Size = ((System.Drawing.Size)(resources.GetObject("lblStateProvince.Size")));
			this.lblStateProvince.TabIndex = ((int)(resources.GetObject("lblStateProvince.TabIndex")));
			this.lblStateProvince.Text = resources.GetString("lblStateProvince.Text");
			this.lblStateProvince.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStateProvince.TextAlign")));
			this.lblStateProvince.Visible = ((bool)(resources.GetObject("lblStateProvince.Visible")));
			// 
			// lblCity
			// 
			this.lblCity.AccessibleDescription = resources.GetString("lblCity.AccessibleDescription");
			this.lblCity.AccessibleName = resources.GetString("lblCity.AccessibleName");
			this.lblCity.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCity.Anchor")));
			this.lblCity.AutoSize = ((bool)(resources.GetObject("lblCity.AutoSize")));
			this.lblCity.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCity.Dock")));
			this.lblCity.Enabled = ((bool)(resources.GetObject("lblCity.Enabled")));
			this.errAddress.SetError(this.lblCity, resources.GetString("lblCity.Error"));
			this.lblCity.Font = ((System.Drawing.Font)(resources.GetObject("lblCity.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblCity, resources.GetString("lblCity.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblCity, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblCity.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblCity, resources.GetString("lblCity.HelpString"));
			this.errAddress.SetIconAlignment(this.lblCity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblCity.IconAlignment"))));
			this.errAddress.SetIconPadding(this.lblCity, ((int)(resources.GetObject("lblCity.IconPadding"))));
			this.lblCity.Image = ((System.Drawing.Image)(resources.GetObject("lblCity.Image")));
			this.lblCity.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCity.ImageAlign")));
			this.lblCity.ImageIndex = ((int)(resources.GetObject("lblCity.ImageIndex")));
			this.lblCity.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCity.ImeMode")));
			this.lblCity.Location = ((System.Drawing.Point)(resources.GetObject("lblCity.Location")));
			this.lblCity.Name = "lblCity";
			this.lblCity.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCity.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblCity, ((bool)(resources.GetObject("lblCity.ShowHelp"))));
			this.lblCity.Size = ((System.Drawing.Size)(resources.GetObject("lblCity.Size")));
			this.lblCity.TabIndex = ((int)(resources.GetObject("lblCity.TabIndex")));
			this.lblCity.Text = resources.GetString("lblCity.Text");
			this.lblCity.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCity.TextAlign")));
			this.lblCity.Visible = ((bool)(resources.GetObject("lblCity.Visible")));
			// 
			// lblStreet
			// 
			this.lblStreet.AccessibleDescription = resources.GetString("lblStreet.AccessibleDescription");
			this.lblStreet.AccessibleName = resources.GetString("lblStreet.AccessibleName");
			this.lblStreet.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblStreet.Anchor")));
			this.lblStreet.AutoSize = ((bool)(resources.GetObject("lblStreet.AutoSize")));
			this.lblStreet.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblStreet.Dock")));
			this.lblStreet.Enabled = ((bool)(resources.GetObject("lblStreet.Enabled")));
			this.errAddress.SetError(this.lblStreet, resources.GetString("lblStreet.Error"));
			this.lblStreet.Font = ((System.Drawing.Font)(resources.GetObject("lblStreet.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblStreet, resources.GetString("lblStreet.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblStreet, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblStreet.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblStreet, resources.GetString("lblStreet.HelpString"));
			this.errAddress.SetIconAlignment(this.lblStreet, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lblStreet.IconAlignment"))));
			this.errAddress.SetIconPadding(this.lblStreet, ((int)(resources.GetObject("lblStreet.IconPadding"))));
			this.lblStreet.Image = ((System.Drawing.Image)(resources.GetObject("lblStreet.Image")));
			this.lblStreet.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStreet.ImageAlign")));
			this.lblStreet.ImageIndex = ((int)(resources.GetObject("lblStreet.ImageIndex")));
			this.lblStreet.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblStreet.ImeMode")));
			this.lblStreet.Location = ((System.Drawing.Point)(resources.GetObject("lblStreet.Location")));
			this.lblStreet.Name = "lblStreet";
			this.lblStreet.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblStreet.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblStreet, ((bool)(resources.GetObject("lblStreet.ShowHelp"))));
			this.lblStreet.Size = ((System.Drawing.Size)(resources.GetObject("lblStreet.Size")));
			this.lblStreet.TabIndex = ((int)(resources.GetObject("lblStreet.TabIndex")));
			this.lblStreet.Text = resources.GetString("lblStreet.Text");
			this.lblStreet.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStreet.TextAlign")));
			this.lblStreet.Visible = ((bool)(resources.GetObject("lblStreet.Visible")));
			// 
			// txtCountry
			// 
			this.txtCountry.AccessibleDescription = resources.GetString("txtCountry.AccessibleDescription");
			this.txtCountry.AccessibleName = resources.GetString("txtCountry.AccessibleName");
			this.txtCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtCountry.Anchor")));
			this.txtCountry.AutoSize = ((bool)(resources.GetObject("txtCountry.AutoSize")));
			this.txtCountry.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtCountry.BackgroundImage")));
			this.txtCountry.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtCountry.Dock")));
			this.txtCountry.Enabled = ((bool)(resources.GetObject("txtCountry.Enabled")));
			this.errAddress.SetError(this.txtCountry, resources.GetString("txtCountry.Error"));
			this.txtCountry.Font = ((System.Drawing.Font)(resources.GetObject("txtCountry.Font")));
			this.helpProvider1.SetHelpKeyword(this.txtCountry, resources.GetString("txtCountry.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtCountry, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtCountry.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.txtCountry, resources.GetString("txtCountry.HelpString"));
			this.errAddress.SetIconAlignment(this.txtCountry, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtCountry.IconAlignment"))));
			this.errAddress.SetIconPadding(this.txtCountry, ((int)(resources.GetObject("txtCountry.IconPadding"))));
			this.txtCountry.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtCountry.ImeMode")));
			this.txtCountry.Location = ((System.Drawing.Point)(resources.GetObject("txtCountry.Location")));
			this.txtCountry.MaxLength = ((int)(resources.GetObject("txtCountry.MaxLength")));
			this.txtCountry.Multiline = ((bool)(resources.GetObject("txtCountry.Multiline")));
			this.txtCountry.Name = "txtCountry";
			this.txtCountry.PasswordChar = ((char)(resources.GetObject("txtCountry.PasswordChar")));
			this.txtCountry.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtCountry.RightToLeft")));
			this.txtCountry.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtCountry.ScrollBars")));
			this.helpProvider1.SetShowHelp(this.txtCountry, ((bool)(resources.GetObject("txtCountry.ShowHelp"))));
			this.txtCountry.Size = ((System.Drawing.Size)(resources.GetObject("txtCountry.Size")));
			this.txtCountry.TabIndex = ((int)(resources.GetObject("txtCountry.TabIndex")));
			this.txtCountry.Text = resources.GetString("txtCountry.Text");
			this.txtCountry.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtCountry.TextAlign")));
			this.txtCountry.Visible = ((bool)(resources.GetObject("txtCountry.Visible")));
			this.txtCountry.WordWrap = ((bool)(resources.GetObject("txtCountry.WordWrap")));
			// 
			// txtPostalCode
			// 
			this.txtPostalCode.AccessibleDescription = resources.GetString("txtPostalCode.AccessibleDescription");
			this.txtPostalCode.AccessibleName = resources.GetString("txtPostalCode.AccessibleName");
			this.txtPostalCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPostalCode.Anchor")));
			this.txtPostalCode.AutoSize = ((bool)(resources.GetObject("txtPostalCode.AutoSize")));
			this.txtPostalCode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPostalCode.BackgroundImage")));
			this.txtPostalCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPostalCode.Dock")));
			this.txtPostalCode.Enabled = ((bool)(resources.GetObject("txtPostalCode.Enabled")));
			this.errAddress.SetError(this.txtPostalCode, resources.GetString("txtPostalCode.Error"));
			this.txtPostalCode.Font = ((System.Drawing.Font)(resources.GetObject("txtPostalCode.Font")));
			this.helpProvider1.SetHelpKeyword(this.txtPostalCode, resources.GetString("txtPostalCode.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtPostalCode, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtPostalCode.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.txtPostalCode, resources.GetString("txtPostalCode.HelpString"));
			this.errAddress.SetIconAlignment(this.txtPostalCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPostalCode.IconAlignment"))));
			this.errAddress.SetIconPadding(this.txtPostalCode, ((int)(resources.GetObject("txtPostalCode.IconPadding"))));
			this.txtPostalCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPostalCode.ImeMode")));
			this.txtPostalCode.Location = ((System.Drawing.Point)(resources.GetObject("txtPostalCode.Location")));
			this.txtPostalCode.MaxLength = ((int)(resources.GetObject("txtPostalCode.MaxLength")));
			this.txtPostalCode.Multiline = ((bool)(resources.GetObject("txtPostalCode.Multiline")));
			this.txtPostalCode.Name = "txtPostalCode";
			this.txtPostalCode.PasswordChar = ((char)(resources.GetObject("txtPostalCode.PasswordChar")));
			this.txtPostalCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPostalCode.RightToLeft")));
			this.txtPostalCode.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPostalCode.ScrollBars")));
			this.helpProvider1.SetShowHelp(this.txtPostalCode, ((bool)(resources.GetObject("txtPostalCode.ShowHelp"))));
			this.txtPostalCode.Size = ((System.Drawing.Size)(resources.GetObject("txtPostalCode.Size")));
			this.txtPostalCode.TabIndex = ((int)(resources.GetObject("txtPostalCode.TabIndex")));
			this.txtPostalCode.Text = resources.GetString("txtPostalCode.Text");
			this.txtPostalCode.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPostalCode.TextAlign")));
			this.txtPostalCode.Visible = ((bool)(resources.GetObject("txtPostalCode.Visible")));
			this.txtPostalCode.WordWrap = ((bool)(resources.GetObject("txtPostalCode.WordWrap")));
			// 
			// txtStateProvince
			// 
			this.txtStateProvince.AccessibleDescription = resources.GetString("txtStateProvince.AccessibleDescription");
			this.txtStateProvince.AccessibleName = resources.GetString("txtStateProvince.AccessibleName");
			this.txtStateProvince.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtStateProvince.Anchor")));
			this.txtStateProvince.AutoSize = ((bool)(resources.GetObject("txtStateProvince.AutoSize")));
			this.txtStateProvince.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtStateProvince.BackgroundImage")));
			this.txtStateProvince.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtStateProvince.Dock")));
			this.txtStateProvince.Enabled = ((bool)(resources.GetObject("txtStateProvince.Enabled")));
			this.errAddress.SetError(this.txtStateProvince, resources.GetString("txtStateProvince.Error"));
			this.txtStateProvince.Font = ((System.Drawing.Font)(resources.GetObject("txtStateProvince.Font")));
			this.helpProvider1.SetHelpKeyword(this.txtStateProvince, resources.GetString("txtStateProvince.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtStateProvince, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtStateProvince.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.txtStateProvince, resources.GetString("txtStateProvince.HelpString"));
			this.errAddress.SetIconAlignment(this.txtStateProvince, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtStateProvince.IconAlignment"))));
			this.errAddress.SetIconPadding(this.txtStateProvince, ((int)(resources.GetObject("txtStateProvince.IconPadding"))));
			this.txtStateProvince.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtStateProvince.ImeMode")));
			this.txtStateProvince.Location = ((System.Drawing.Point)(resources.GetObject("txtStateProvince.Location")));
			this.txtStateProvince.MaxLength = ((int)(resources.GetObject("txtStateProvince.MaxLength")));
			this.txtStateProvince.Multiline = ((bool)(resources.GetObject("txtStateProvince.Multiline")));
			this.txtStateProvince.Name = "txtStateProvince";
			this.txtStateProvince.PasswordChar = ((char)(resources.GetObject("txtStateProvince.PasswordChar")));
			this.txtStateProvince.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtStateProvince.RightToLeft")));
			this.txtStateProvince.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtStateProvince.ScrollBars")));
			this.helpProvider1.SetShowHelp(this.txtStateProvince, ((bool)(resources.GetObject("txtStateProvince.ShowHelp"))));
			this.txtStateProvince.Size = ((System.Drawing.Size)(resources.GetObject("txtStateProvince.Size")));
			this.txtStateProvince.TabIndex = ((int)(resources.GetObject("txtStateProvince.TabIndex")));
			this.txtStateProvince.Text = resources.GetString("txtStateProvince.Text");
			this.txtStateProvince.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtStateProvince.TextAlign")));
			this.txtStateProvince.Visible = ((bool)(resources.GetObject("txtStateProvince.Visible")));
			this.txtStateProvince.WordWrap = ((bool)(resources.GetObject("txtStateProvince.WordWrap")));
			// 
			// txtCity
			// 
			this.txtCity.AccessibleDescription = resources.GetString("txtCity.AccessibleDescription");
			this.txtCity.AccessibleName = resources.GetString("txtCity.AccessibleName");
			this.txtCity.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtCity.Anchor")));
			this.txtCity.AutoSize = ((bool)(resources.GetObject("txtCity.AutoSize")));
			this.txtCity.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtCity.BackgroundImage")));
			this.txtCity.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtCity.Dock")));
			this.txtCity.Enabled = ((bool)(resources.GetObject("txtCity.Enabled")));
			this.errAddress.SetError(this.txtCity, resources.GetString("txtCity.Error"));
			this.txtCity.Font = ((System.Drawing.Font)(resources.GetObject("txtCity.Font")));
			this.helpProvider1.SetHelpKeyword(this.txtCity, resources.GetString("txtCity.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtCity, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtCity.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.txtCity, resources.GetString("txtCity.HelpString"));
			this.errAddress.SetIconAlignment(this.txtCity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtCity.IconAlignment"))));
			this.errAddress.SetIconPadding(this.txtCity, ((int)(resources.GetObject("txtCity.IconPadding"))));
			this.txtCity.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtCity.ImeMode")));
			this.txtCity.Location = ((System.Drawing.Point)(resources.GetObject("txtCity.Location")));
			this.txtCity.MaxLength = ((int)(resources.GetObject("txtCity.MaxLength")));
			this.txtCity.Multiline = ((bool)(resources.GetObject("txtCity.Multiline")));
			this.txtCity.Name = "txtCity";
			this.txtCity.PasswordChar = ((char)(resources.GetObject("txtCity.PasswordChar")));
			this.txtCity.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtCity.RightToLeft")));
			this.txtCity.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtCity.ScrollBars")));
			this.helpProvider1.SetShowHelp(this.txtCity, ((bool)(resources.GetObject("txtCity.ShowHelp"))));
			this.txtCity.Size = ((System.Drawing.Size)(resources.GetObject("txtCity.Size")));
			this.txtCity.TabIndex = ((int)(resources.GetObject("txtCity.TabIndex")));
			this.txtCity.Text = resources.GetString("txtCity.Text");
			this.txtCity.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtCity.TextAlign")));
			this.txtCity.Visible = ((bool)(resources.GetObject("txtCity.Visible")));
			this.txtCity.WordWrap = ((bool)(resources.GetObject("txtCity.WordWrap")));
			// 
			// txtStreet
			// 
			this.txtStreet.AccessibleDescription = resources.GetString("txtStreet.AccessibleDescription");
			this.txtStreet.AccessibleName = resources.GetString("txtStreet.AccessibleName");
			this.txtStreet.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtStreet.Anchor")));
			this.txtStreet.AutoSize = ((bool)(resources.GetObject("txtStreet.AutoSize")));
			this.txtStreet.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtStreet.BackgroundImage")));
			this.txtStreet.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtStreet.Dock")));
			this.txtStreet.Enabled = ((bool)(resources.GetObject("txtStreet.Enabled")));
			this.errAddress.SetError(this.txtStreet, resources.GetString("txtStreet.Error"));
			this.txtStreet.Font = ((System.Drawing.Font)(resources.GetObject("txtStreet.Font")));
			this.helpProvider1.SetHelpKeyword(this.txtStreet, resources.GetString("txtStreet.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtStreet, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtStreet.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.txtStreet, resources.GetString("txtStreet.HelpString"));
			this.errAddress.SetIconAlignment(this.txtStreet, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtStreet.IconAlignment"))));
			this.errAddress.SetIconPadding(this.txtStreet, ((int)(resources.GetObject("txtStreet.IconPadding"))));
			this.txtStreet.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtStreet.ImeMode")));
			this.txtStreet.Location = ((System.Drawing.Point)(resources.GetObject("txtStreet.Location")));
			this.txtStreet.MaxLength = ((int)(resources.GetObject("txtStreet.MaxLength")));
			this.txtStreet.Multiline = ((bool)(resources.GetObject("txtStreet.Multiline")));
			this.txtStreet.Name = "txtStreet";
			this.txtStreet.PasswordChar = ((char)(resources.GetObject("txtStreet.PasswordChar")));
			this.txtStreet.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtStreet.RightToLeft")));
			this.txtStreet.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtStreet.ScrollBars")));
			this.helpProvider1.SetShowHelp(this.txtStreet, ((bool)(resources.GetObject("txtStreet.ShowHelp"))));
			this.txtStreet.Size = ((System.Drawing.Size)(resources.GetObject("txtStreet.Size")));
			this.txtStreet.TabIndex = ((int)(resources.GetObject("txtStreet.TabIndex")));
			this.txtStreet.Text = resources.GetString("txtStreet.Text");
			this.txtStreet.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtStreet.TextAlign")));
			this.txtStreet.Visible = ((bool)(resources.GetObject("txtStreet.Visible")));
			this.txtStreet.WordWrap = ((bool)(resources.GetObject("txtStreet.WordWrap")));
			// 
			// optOther
			// 
			this.optOther.AccessibleDescription = resources.GetString("optOther.AccessibleDescription");
			this.optOther.AccessibleName = resources.GetString("optOther.AccessibleName");
			this.optOther.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optOther.Anchor")));
			this.optOther.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optOther.Appearance")));
			this.optOther.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optOther.BackgroundImage")));
			this.optOther.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optOther.CheckAlign")));
			this.optOther.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optOther.Dock")));
			this.optOther.Enabled = ((bool)(resources.GetObject("optOther.Enabled")));
			this.errAddress.SetError(this.optOther, resources.GetString("optOther.Error"));
			this.optOther.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optOther.FlatStyle")));
			this.optOther.Font = ((System.Drawing.Font)(resources.GetObject("optOther.Font")));
			this.helpProvider1.SetHelpKeyword(this.optOther, resources.GetString("optOther.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optOther, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optOther.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optOther, resources.GetString("optOther.HelpString"));
			this.errAddress.SetIconAlignment(this.optOther, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("optOther.IconAlignment"))));
			this.errAddress.SetIconPadding(this.optOther, ((int)(resources.GetObject("optOther.IconPadding"))));
			this.optOther.Image = ((System.Drawing.Image)(resources.GetObject("optOther.Image")));
			this.optOther.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optOther.ImageAlign")));
			this.optOther.ImageIndex = ((int)(resources.GetObject("optOther.ImageIndex")));
			this.optOther.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optOther.ImeMode")));
			this.optOther.Location = ((System.Drawing.Point)(resources.GetObject("optOther.Location")));
			this.optOther.Name = "optOther";
			this.optOther.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optOther.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optOther, ((bool)(resources.GetObject("optOther.ShowHelp"))));
			this.optOther.Size = ((System.Drawing.Size)(resources.GetObject("optOther.Size")));
			this.optOther.TabIndex = ((int)(resources.GetObject("optOther.TabIndex")));
			this.optOther.Text = resources.GetString("optOther.Text");
			this.optOther.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optOther.TextAlign")));
			this.optOther.Visible = ((bool)(resources.GetObject("optOther.Visible")));
			this.optOther.CheckedChanged += new System.EventHandler(this.optOther_CheckedChanged);
			// 
			// optNone
			// 
			this.optNone.AccessibleDescription = resources.GetString("optNone.AccessibleDescription");
			this.optNone.AccessibleName = resources.GetString("optNone.AccessibleName");
			this.optNone.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optNone.Anchor")));
			this.optNone.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optNone.Appearance")));
			this.optNone.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optNone.BackgroundImage")));
			this.optNone.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optNone.CheckAlign")));
			this.optNone.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optNone.Dock")));
			this.optNone.Enabled = ((bool)(resources.GetObject("optNone.Enabled")));
			this.errAddress.SetError(this.optNone, resources.GetString("optNone.Error"));
			this.optNone.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optNone.FlatStyle")));
			this.optNone.Font = ((System.Drawing.Font)(resources.GetObject("optNone.Font")));
			this.helpProvider1.SetHelpKeyword(this.optNone, resources.GetString("optNone.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optNone, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optNone.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optNone, resources.GetString("optNone.HelpString"));
			this.errAddress.SetIconAlignment(this.optNone, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("optNone.IconAlignment"))));
			this.errAddress.SetIconPadding(this.optNone, ((int)(resources.GetObject("optNone.IconPadding"))));
			this.optNone.Image = ((System.Drawing.Image)(resources.GetObject("optNone.Image")));
			this.optNone.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optNone.ImageAlign")));
			this.optNone.ImageIndex = ((int)(resources.GetObject("optNone.ImageIndex")));
			this.optNone.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optNone.ImeMode")));
			this.optNone.Location = ((System.Drawing.Point)(resources.GetObject("optNone.Location")));
			this.optNone.Name = "optNone";
			this.optNone.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optNone.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optNone, ((bool)(resources.GetObject("optNone.ShowHelp"))));
			this.optNone.Size = ((System.Drawing.Size)(resources.GetObject("optNone.Size")));
			this.optNone.TabIndex = ((int)(resources.GetObject("optNone.TabIndex")));
			this.optNone.Text = resources.GetString("optNone.Text");
			this.optNone.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optNone.TextAlign")));
			this.optNone.Visible = ((bool)(resources.GetObject("optNone.Visible")));
			this.optNone.CheckedChanged += new System.EventHandler(this.optNone_CheckedChanged);
			// 
			// errAddress
			// 
			this.errAddress.ContainerControl = this;
			this.errAddress.Icon = ((System.Drawing.Icon)(resources.GetObject("errAddress.Icon")));
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = resources.GetString("helpProvider1.HelpNamespace");
			// 
			// RouteOriginUI
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdEscape;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.groupBox1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "RouteOriginUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.RouteOriginUI_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#region Constructor
		/// <summary>
		/// constructor for the RouteOriginUI object
		/// </summary>
		internal RouteOriginUI(RouteOrigin routeOriginDetails)
		{
			// Must come first, since the lines below set controls it creates.
			InitializeComponent();
			_routeOrigin=routeOriginDetails;
			// Priority is address, then store, then none: an origin with both an Address1 and
			// StoreID 5 opens on the address option.
			if(routeOriginDetails.OriginAddress.Address1 !=null)
			{
				// Checking this runs optOther_CheckedChanged, which enables the address fields
				// before they are filled in.
				optOther.Checked=true;
				txtStreet.Text=routeOriginDetails.OriginAddress.Address1;
				txtStateProvince.Text=routeOriginDetails.OriginAddress.State;
				txtCity.Text=routeOriginDetails.OriginAddress.City;
				txtPostalCode.Text=routeOriginDetails.OriginAddress.PostalCode;
				txtCountry.Text=routeOriginDetails.OriginAddress.Country;
				DisableStore();
			}
			else if(routeOriginDetails.StoreID != 0)
			{
				// optStore is already checked by InitializeComponent, so this assignment raises no
				// CheckedChanged and the address fields must be disabled explicitly below. The
				// combo is still unbound here, so PopulateStore repeats the selection after
				// binding.
				optStore.Checked=true;
				cboStoreId.SelectedValue = routeOriginDetails.StoreID;
				DisableAddressFields();
			}
			else
			{
				optNone.Checked=true;
				DisableStore();
				DisableAddressFields();
			}
			// The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
			CreateHandle();
			CommonWorker worker = new CommonWorker();
			Common.Log.Write(LogLevel.Verbose, "RouteOriginUI: Calling the LoadStore method of the CommonWorker class...");
			// Returns before the stores arrive; LoadStoreCallback receives them, possibly on
			// another thread.
			worker.LoadStore(new AsynchronousCallback(LoadStoreCallback));
		}
		#endregion
	
		private void cmdEscape_Click(object sender, System.EventArgs e)
		{
			// cmdEscape is also the form's CancelButton, so pressing Esc reaches this handler too.
			noneSelected=false;
			Close();
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			// The fresh RouteOrigin is used only for its OriginAddress: a blank address in the
			// store and none branches, and the holder of the typed fields in the address branch.
			RouteOrigin routeOrg = new RouteOrigin();
			if(optStore.Checked == true)
			{
				_routeOrigin.OriginAddress = routeOrg.OriginAddress;
				// Convert.ToInt32 turns a null SelectedValue, for example when the store list
				// failed to load, into 0, which the constructor treats as no store.
				_routeOrigin.StoreID =Convert.ToInt32(cboStoreId.SelectedValue);
				noneSelected=true;
				// _routeOrigin.noneSelected is true only on the no-origin path and on
				// LoadAddress's No answer; it is separate from the form's own flag.
				_routeOrigin.noneSelected=false;
				Close();
			}
			else if(optOther.Checked == true)
			{
				routeOrg.OriginAddress.Address1 = txtStreet.Text;
				routeOrg.OriginAddress.City = txtCity.Text;
				routeOrg.OriginAddress.State = txtStateProvince.Text;
				routeOrg.OriginAddress.PostalCode = txtPostalCode.Text;
				routeOrg.OriginAddress.Country = txtCountry.Text;

				// With automatic verification the dialog does not close here. LoadAddress decides
				// whether to close once the reply arrives.
				if(Common.Configuration.AutoAddressVerification)
				{
					if(IsAutoAddressDataValid())
					{
						//disable the Cancel, OK, and form controls
						cmdOK.Enabled = false;
						cmdEscape.Enabled = false;
						// Disabling the whole form blocks edits and a second OK while the request
						// is in flight; the callback's finally block re-enables it.
						this.Enabled = false;
						_addressWorker = new AddressVerificationWorker();
						Common.Log.Write(LogLevel.Debug, "RouteOriginUI: Calling the VerifyAddressUI method of the Address Verification Worker class...");
						_addressWorker.VerifyAddress(routeOrg.OriginAddress,this,new AsynchronousCallback(AddressVerifyUICallback));
					}
				}
				else
				{
					// Without verification all five fields must be filled, and the typed text is
					// stored as is with no coordinates.
					if(IsMapAddressDataValid())
					{
						this._routeOrigin.StoreID=0;
						this._routeOrigin.OriginAddress = routeOrg.OriginAddress;
						Close();
					}
				}			
				// Runs after both verification branches, including when validation failed.
				noneSelected=true;
				_routeOrigin.noneSelected= false;

			}
			else if(optNone.Checked == true)
			{
				this._routeOrigin.StoreID = 0;
				this._routeOrigin.OriginAddress = routeOrg.OriginAddress;
				noneSelected= true;
				_routeOrigin.noneSelected= true;
				Close();
			}

		}

		private void optStore_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires both when a button becomes checked and when it becomes
			// unchecked, so each handler acts only for the newly checked one. The other two
			// buttons in groupBox1 uncheck automatically.
			if(optStore.Checked== true)
			{
				DisableAddressFields();
				EnableStore();
			}
		}

		private void optNone_CheckedChanged(object sender, System.EventArgs e)
		{
			if(optNone.Checked == true)
			{
				DisableAddressFields();
				DisableStore();
			}
		}

		private void optOther_CheckedChanged(object sender, System.EventArgs e)
		{
			if(optOther.Checked==true)
			{
				EnableAddressFields();
				DisableStore();
			}
		}
		
		#region Enable / Disable Controls
		/// <summary>
		/// These helpers only toggle Enabled. Text already typed is kept, and cmdOK_Click reads it
		/// only when optOther is checked.
		/// </summary>
		private void DisableAddressFields()
		{
			txtCity.Enabled =false;
			txtCountry.Enabled =false;
			txtPostalCode.Enabled=false;
			txtStateProvince.Enabled=false;
			txtStreet.Enabled=false;
		}
		private void EnableAddressFields()
		{
			txtCity.Enabled =true;
			txtCountry.Enabled =true;
			txtPostalCode.Enabled=true;
			txtStateProvince.Enabled=true;
			txtStreet.Enabled=true;
		}

		private void DisableStore()
		{
			cboStoreId.Enabled=false;
		}
		private void EnableStore()
		{
			cboStoreId.Enabled=true;
		}
		#endregion

		#region Callback Function
		/// <summary>
		/// Called when VerifyAddress completes, possibly on a worker thread, so each UI action goes
		/// through Invoke when InvokeRequired. A successful reply with null data is replaced by an
		/// empty AddressResult, so LoadAddress always gets an object to cast.
		/// </summary>
		private void AddressVerifyUICallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				#region Callback UI Code
				if(success)
				{
					#region Load Data Delegate
					if(this.InvokeRequired)
					{
						loadDataDelegate probableEntryDelegate = new loadDataDelegate(LoadAddress);
						if(data != null)
						{
							Invoke(probableEntryDelegate, new object[]{data[0]});
						}
						else
						{
							Invoke(probableEntryDelegate, new object[]{new CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult()});
						}
					}
					else
					{
						if(data != null)
						{
							LoadAddress( data[0]);
						}
						else
						{
							LoadAddress(new CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult());
						}
					}
					#endregion
				}
				else
				{
					#region Execute Error
					if(this.InvokeRequired)
					{
						DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
						// The service's Description is shown to the user unchanged.
						Invoke(errorDelegate, new object[] {this, error.Description, this.Text});
					}
					else
					{
						DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
						errorDelegate(this, error.Description, this.Text);
					}
					#endregion
				}
				#endregion
			}
			#region Catch
			catch(MercuryException mEx)
			{
				// Exceptions raised while handling the reply, LoadAddress included, are logged and
				// shown with a fixed message. MercuryException gets the address-verification
				// message and anything else the generic one.
				string errMsg = Common.GetErrorDescription(ClientUIError.AddressVerificationErrorVerifyAddress);
				Common.Log.Write(LogLevel.Error, errMsg, mEx);

				if(this.InvokeRequired)
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					Invoke(errorDelegate, new object[] {this, errMsg, this.Text});
				}
				else
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					errorDelegate(this, errMsg, this.Text);
				}
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.Error, errMsg, ex);

				if(this.InvokeRequired)
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					Invoke(errorDelegate, new object[] {this, errMsg, this.Text});
				}
				else
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					errorDelegate(this, errMsg, this.Text);
				}
			}
			#endregion
			#region Finally
			finally
			{
				//re-enable the form controls
				if(!this.Visible)
				{
					// LoadAddress has closed the dialog: its handle goes when its modal loop ends, so Invoke would fail.
				}
				else if(this.InvokeRequired)
				{
					// EnableControl is invoked once per control to re-enable OK, Escape and the
					// form on the UI thread.
					EnableControlDelegate ensureControlDelegate = new EnableControlDelegate(EnableControl);
					Invoke(ensureControlDelegate, new object[] {cmdOK, true});
					ensureControlDelegate = new EnableControlDelegate(EnableControl);
					Invoke(ensureControlDelegate, new object[] {cmdEscape, true});
					ensureControlDelegate = new EnableControlDelegate(EnableControl);
					Invoke(ensureControlDelegate, new object[] {this, true});
				}
				else
				{
					cmdOK.Enabled = true;
					cmdEscape.Enabled = true;
					this.Enabled = true;
				}
			}
			#endregion
				
		}
		#endregion
	
		/// <summary>
		/// Runs on the UI thread. data must be an AddressResult, or the cast throws into the
		/// callback's catch.
		/// </summary>
		private void LoadAddress(object data)
		{
			AddressWebAPI.AddressResult result = new AddressWebAPI.AddressResult();
			Address returnAddress = new Address();
			// Mono ignores Close on a disabled form (.NET closes it); the callback enables it afterwards anyway.
			this.Enabled = true;
			result = (AddressWebAPI.AddressResult) data;
			if(result.AddressMatched!=null)
			{
				// Only the first match seeds the verification dialog; the whole result fills its
				// grid.
				AddressVerificationUI addressVeriUI = new AddressVerificationUI(result.AddressMatched[0]);
				addressVeriUI.PopulateGridWithAddress(result);
				// The picker is shown only for Probable or MostProbable. For any other status
				// SelectedAddress is read without the user seeing the dialog.
				if(result.MatchStatus== AddressWebAPI.AddressMatchStatus.Probable || result.MatchStatus== AddressWebAPI.AddressMatchStatus.MostProbable)
				{
					addressVeriUI.ShowDialog(this);
				}
				returnAddress = addressVeriUI.SelectedAddress;
			}
			// A non-empty Address1 counts as a usable match. The verified fields, latitude and
			// longitude included, are copied into the existing OriginAddress and the dialog
			// closes.
			if(returnAddress.Address1!=null && returnAddress.Address1 !=string.Empty)
			{
				this._routeOrigin.StoreID=0;
				this._routeOrigin.OriginAddress.Address1 = returnAddress.Address1;
				this._routeOrigin.OriginAddress.City = returnAddress.City;
				this._routeOrigin.OriginAddress.State = returnAddress.State;
				this._routeOrigin.OriginAddress.PostalCode = returnAddress.PostalCode;
				this._routeOrigin.OriginAddress.Country = returnAddress.Country;
				this._routeOrigin.OriginAddress.Latitude= returnAddress.Latitude;
				this._routeOrigin.OriginAddress.Longitude = returnAddress.Longitude;
				Close();
			}
			else
			{
				// Otherwise the user is asked, with No as the default button, whether to keep the
				// unverified typed address.
				string errMsg = Common.GetMessageDescription(ClientUIMessage.RouteOriginMsgInvalidAddress);
				DialogResult result1;
				if (this.InvokeRequired)
				{
					DelegateButtonMessageBox messageBoxInvoke = new DelegateButtonMessageBox(Common.DisplayMessageBox);
					result1 = (DialogResult) Invoke(messageBoxInvoke,new object[]{errMsg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2});
				}
				else
				{
					result1 = Common.DisplayMessageBox(this, errMsg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				}
				if(result1 == DialogResult.Yes)
				{
					this._routeOrigin.StoreID=0;
					// Yes stores the typed text without coordinates and closes.
					this._routeOrigin.OriginAddress.Address1 = txtStreet.Text;
					this._routeOrigin.OriginAddress.City = txtCity.Text;
					this._routeOrigin.OriginAddress.State = txtStateProvince.Text;
					this._routeOrigin.OriginAddress.PostalCode = txtPostalCode.Text;
					this._routeOrigin.OriginAddress.Country = txtCountry.Text;
					Close();
				}
				else
				{
					// No leaves the dialog open, with the origin set to the empty returned address
					// and marked as no origin. The user can then edit and press OK again, or
					// cancel.
					this._routeOrigin.StoreID =0;
					this._routeOrigin.OriginAddress = returnAddress;
					noneSelected= true;
					_routeOrigin.noneSelected= true;
				}
			}
		}
		#region Load Store Callback
		/// <summary>
		/// On success data[0] is indexed without a check, so the store dataset must be present.
		/// </summary>
		private void LoadStoreCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				#region Callback ui Code
				if(success)
				{
					loadDataDelegate populateStoreDelegate = null;

					#region Store Data Processing
					if(this.InvokeRequired)
					{
						populateStoreDelegate = new loadDataDelegate(PopulateStore);
						Invoke(populateStoreDelegate, new object[]{data[0]});
					}
					else
					{
						PopulateStore(data[0]);
					}
					#endregion
				}
				else
				{
					#region Execute Error
					// The service's own description goes only to the log; the user sees the fixed
					// store-load message.
					Common.Log.Write(LogLevel.Error, error.Description);
					string errMsg = Common.GetErrorDescription(ClientUIError.RouteOrigingErrorLoadStore);
					if(this.InvokeRequired)
					{
						DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
						Invoke(errorDelegate, new object[] {this, errMsg, this.Text});
					}
					else
					{
						DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
						errorDelegate(this, errMsg, this.Text);
					}
					#endregion
				}
				#endregion
			}
			catch (MercuryException mEx)
			{
				#region Catch MercuryException
				//log mEx
				string errMsg = Common.GetErrorDescription(ClientUIError.RouteOrigingErrorLoadStore);
				Common.Log.Write(LogLevel.Error, errMsg, mEx);

				if(this.InvokeRequired)
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					Invoke(errorDelegate, new object[] {this, errMsg, this.Text});
				}
				else
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					errorDelegate(this, errMsg, this.Text);
				}
				#endregion
			}
			catch (Exception ex)
			{
				#region Catch Exception
				//log ex
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.Error, errMsg, ex);

				if(this.InvokeRequired)
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					Invoke(errorDelegate, new object[] {this, errMsg, this.Text});
				}
				else
				{
					DelegateMessageBox errorDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					errorDelegate(this, errMsg, this.Text);
				}
				#endregion
			}
				
		}
		#endregion
		private void PopulateStore(object data)
		{
			try
			{
				DeliveryWebAPI.StoreDataset dsStore = (DeliveryWebAPI.StoreDataset) data;
				Common.Log.Write(LogLevel.Verbose, "RouteOriginUI: Populating the store combo box...");
				// Rows show STORE_NAME, and SelectedValue maps to ID, the value cmdOK_Click
				// converts to StoreID.
				cboStoreId.DataSource= dsStore.DeliveryStoreLoad;
				cboStoreId.DisplayMember= dsStore.DeliveryStoreLoad.STORE_NAMEColumn.ColumnName;
				cboStoreId.ValueMember= dsStore.DeliveryStoreLoad.IDColumn.ColumnName;
				// Repeats the selection the constructor made before the list existed. If optStore
				// was not already checked, checking it here also disables the address fields
				// through optStore_CheckedChanged.
				if(this._routeOrigin.StoreID != 0)
				{
					optStore.Checked=true;
					cboStoreId.SelectedValue = this._routeOrigin.StoreID;
				}
			}
			#region Catch
			catch (MercuryException mEx)
			{
				//log ex
				string errMsg = Common.GetErrorDescription(ClientUIError.RouteOrigingErrorLoadStore);
				Common.Log.Write(LogLevel.Error, errMsg, mEx);
				// Reached on the UI thread, so the message box is called directly.
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.Error, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			#endregion
		}

		/// <summary>
		/// Checks every field instead of stopping at the first empty one, so each missing field
		/// gets its own error icon in one pass. Earlier icons are cleared first.
		/// </summary>
		private bool IsMapAddressDataValid()
		{
			bool noErrors= true;
			ClearDataErrors();
			if(txtCity.Text == string.Empty)
			{
				errAddress.SetError(txtCity, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorCity));
				noErrors= false;
			}
			if(txtCountry.Text == string.Empty)
			{
				errAddress.SetError(txtCountry, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorCountry));
				noErrors= false;
			}
			if(txtPostalCode.Text == string.Empty)
			{
				errAddress.SetError(txtPostalCode, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorZipCode));
				noErrors= false;
			}
			if(txtStateProvince.Text == string.Empty)
			{
				errAddress.SetError(txtStateProvince, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorState));
				noErrors= false;
			}
			if(txtStreet.Text == string.Empty)
			{
				errAddress.SetError(txtStreet, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorStreet));
				noErrors= false;
			}
			return noErrors;
		}
		private void ClearDataErrors()
		{
			errAddress.SetError(txtCity, string.Empty);
			errAddress.SetError(txtCountry, string.Empty);
			errAddress.SetError(txtPostalCode, string.Empty);
			errAddress.SetError(txtStateProvince, string.Empty);
			errAddress.SetError(txtStreet, string.Empty);
		}
		/// <summary>
		/// Street is always required. For a country other than the RouteOriginCanada text (compared
		/// case-insensitively), a postal code alone is enough; without one, both city and state are
		/// needed. Postal empty, city filled and state empty marks the state and fails. Postal
		/// filled with city and state empty passes. All three empty marks all three. For the
		/// matching country, only the street is checked.
		/// </summary>
		private bool IsAutoAddressDataValid()
		{
			bool noErrors= true;
			ClearDataErrors();
			//street can not be empty
			if(txtStreet.Text == string.Empty)
			{
				errAddress.SetError(txtStreet, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorStreet));
				noErrors= false;
			}
			
			// if the country is not Canada
			if(txtCountry.Text.ToUpper() != Common.GetMessageDescription(ClientUIMessage.RouteOriginCanada).ToUpper())
			{
				//check if zip code is empty then the city and state/province should be provided respectively
				if(txtPostalCode.Text== string.Empty && txtCity.Text == string.Empty && txtStateProvince.Text== string.Empty)
				{
					errAddress.SetError(txtPostalCode, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorZipCode));
					noErrors= false;
				}
				if(txtCity.Text==string.Empty || txtStateProvince.Text==string.Empty)
				{
					if(txtPostalCode.Text == string.Empty)
					{
						if(txtCity.Text == string.Empty)
						{
							errAddress.SetError(txtCity, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorCity));
						}
						if(txtStateProvince.Text == string.Empty)
						{
							errAddress.SetError(txtStateProvince, Common.GetErrorDescription(ClientUIError.RouteOrigingErrorState));
						}
						noErrors= false;
					}
				}
			}
			return noErrors;
		}

		private void RouteOriginUI_Load(object sender, System.EventArgs e)
		{
			// Assigns the help keyword at load time, overriding the resource value set in
			// InitializeComponent.
			DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.RouteOrigin);
		}

		/// <summary>
		/// Target of EnableControlDelegate in the callback's finally block; a null control is
		/// skipped.
		/// </summary>
		private void EnableControl(System.Windows.Forms.Control control, bool enable)
		{
			if (control != null)
								control.Enabled = enable;
		}

		/// <summary>
		/// Releases the components used by the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the components container is released here; base.Dispose handles the form and
			// its child controls.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}
	}
}

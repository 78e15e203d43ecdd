/*
 * Shows a dialog that lists failed deliveries in a grid, lets the user give each order a delivery
 * status and a redelivery date, and sends the edits back through a worker. On load the dialog is
 * disabled and two asynchronous requests start: TruckReturnWorker loads status codes into a combo
 * box, and DeliveryWorker loads failed orders into the grid. Their callbacks move to the UI thread
 * with Invoke and re-enable the controls. The status combo sits inside the grid's status column; a
 * mouse-up on that column syncs it to the current row, and its change handler writes the choice
 * into the row and into an icon list that runs parallel to the rows. Save passes the whole dataset
 * to DeliveryWorker.Reroute, and the callback either offers an overwrite when rows come back with
 * errors or reports success and reloads.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Dialog for following up on failed deliveries.
	/// </summary>
	internal class FailedDeliveriesUI : Form
	{
		/// <summary>
		/// InitializeDataGrid places this combo inside the text box of grid column 6, and
		/// PopulateStatus fills it from note code data. Its SelectedIndexChanged handler is
		/// detached whenever code, rather than the user, sets the selection.
		/// </summary>
		private System.Windows.Forms.ComboBox cboDeliveryStatus;
		/// <summary>
		/// Created with the designer's components container, so Dispose releases it.
		/// DeliveryStatusColumn receives it, and the icon index constants below are indices into
		/// it.
		/// </summary>
		private System.Windows.Forms.ImageList imgLstIcons;

		/// <summary>
		/// Matches the signature of PopulateGrid, so a worker callback running off the UI thread
		/// can pass the loaded dataset through Control.Invoke.
		/// </summary>
		private delegate void UpdateDataSetDelegate(FailedOrderDataset failedOrderDataSet);
		/// <summary>
		/// Matches the signature of PopulateStatus, for marshaling the loaded note codes onto the
		/// UI thread with Invoke.
		/// </summary>
		private delegate void UpdateStatusDelegate(NoteCodeDataset noteCodeSet);
		/// <summary>
		/// Matches the signature of the parameterless AcceptChanges method below, for calling it
		/// through Invoke.
		/// </summary>
		private delegate void AcceptChangesToTable();

		/// <summary>
		/// Loads and reroutes failed orders. Each call takes an AsynchronousCallback, and the
		/// callbacks below test InvokeRequired because they can arrive on a thread other than the
		/// UI thread.
		/// </summary>
		private DeliveryWorker _deliveryWorker = null;
		/// <summary>
		/// Loads the note codes that fill the delivery status combo.
		/// </summary>
		private TruckReturnWorker _truckReturnWorkder = null;

		/// <summary>
		/// Compared with the combo's SelectedValue, which is a DELIVERY_STATUS_TYP_ID. Only this
		/// value opens the redelivery date dialog in the status change handler.
		/// </summary>
		private const int NOT_DELIVERED = 1;
		/// <summary>
		/// Written to ROUTE_STATUS_ID before the date dialog opens. It stays there when no date is
		/// picked, and 3 replaces it when one is.
		/// </summary>
		private const int NOT_RESCHEDULED = 0;
		private const int DELIVERED = 2;
		/// <summary>
		/// Indices into imgLstIcons, stored per row in the icon column's DeliveryStatuses list: 1
		/// for a row loaded with a note code or given a redelivery edit, 0 after a status other
		/// than NOT_DELIVERED is chosen, and 2 for a row loaded without a note code.
		/// </summary>
		private const int NOTDELIVERED_ICONINDEX = 1;
		private const int DELIVERED_ICONINDEX = 0;
		private const int NO_STATUS_ICONINDEX = 2;
		private const int DATA_PRESENT = 1;
		/// <summary>
		/// Container that owns designer components such as imgLstIcons; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button cmdRefresh;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdPrint;
		private System.Windows.Forms.Button cmdClose;
		/// <summary>
		/// PopulateGrid binds this grid to the DeliveryFailedOrderLoad table. Several handlers cast
		/// DataSource back to that table and index its Rows by CurrentRowIndex. That works because
		/// sorting is turned off on the grid and on its table style, and no append row is shown, so
		/// grid rows follow table order.
		/// </summary>
		private System.Windows.Forms.DataGrid grdOrders;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn colOrderNumber;
		private System.Windows.Forms.DataGridTextBoxColumn colCustomerName;
		private System.Windows.Forms.DataGridTextBoxColumn colCustomerPhoneNumber;
		private System.Windows.Forms.DataGridTextBoxColumn colRecipientName;
		private System.Windows.Forms.DataGridTextBoxColumn colRecipientAddress;
		private System.Windows.Forms.DataGridTextBoxColumn colRecipientPhoneNumber;
		private System.Windows.Forms.DataGridTextBoxColumn colDeliveryStatus;
		/// <summary>
		/// Style at index 7 of the table style. The code reaches it by that index and updates its
		/// DeliveryStatuses list, whose entries line up with the table's rows.
		/// </summary>
		private DeliveryStatusColumn colDeliveryStatusIcon;
		private System.Windows.Forms.DataGridTextBoxColumn colComments;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cmdRedelivery;

		/// <summary>
		/// Initialize the UI for Failed deliveries.
		/// </summary>
		internal FailedDeliveriesUI()
		{
			// Errors here are logged and shown but not rethrown, so the form is still created with
			// whatever was set up before the failure. For example, a failure in InitializeDataGrid
			// leaves both worker fields null.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Initializing FailedDeliveriesUI dialog.");

				// Required for Windows Form Designer support.
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Calling InitializeComponent().");
				// Must run before InitializeDataGrid, which uses grdOrders, imgLstIcons and
				// cboDeliveryStatus, all created here.
				InitializeComponent();
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: InitializeComponent() completed.");

				// Initializes the data grid and columns.
				this.InitializeDataGrid();

				// Configure worker objects.
				_deliveryWorker = new DeliveryWorker();
				_truckReturnWorkder = new TruckReturnWorker();

				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: FailedDeliveriesUI dialog initialized.");
			}
			catch (MercuryException mEx)
			{
				// InitializeDataGrid wraps its own failures in MercuryException, so a grid setup
				// failure lands in this handler rather than the generic one.
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorLoadDialog);
				Common.Log.Write(LogLevel.FATAL, message, mEx);
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception e)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, e);
				MercuryMessageBox.Show(message, this.Text);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only when called through Dispose, not from a
			// finalizer; components was created in InitializeComponent.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FailedDeliveriesUI));
			this.cmdPrint = new System.Windows.Forms.Button();
			this.cmdClose = new System.Windows.Forms.Button();
			this.grdOrders = new System.Windows.Forms.DataGrid();
			this.cboDeliveryStatus = new System.Windows.Forms.ComboBox();
			this.cmdRefresh = new System.Windows.Forms.Button();
			this.cmdSave = new System.Windows.Forms.Button();
			this.imgLstIcons = new System.Windows.Forms.ImageList(this.components);
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmdRedelivery = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.grdOrders)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdPrint
			// 
			this.cmdPrint.AccessibleDescription = resources.GetString("cmdPrint.AccessibleDescription");
			this.cmdPrint.AccessibleName = resources.GetString("cmdPrint.AccessibleName");
			this.cmdPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdPrint.Anchor")));
			this.cmdPrint.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdPrint.BackgroundImage")));
			this.cmdPrint.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdPrint.Dock")));
			this.cmdPrint.Enabled = ((bool)(resources.GetObject("cmdPrint.Enabled")));
			this.cmdPrint.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdPrint.FlatStyle")));
			this.cmdPrint.Font = ((System.Drawing.Font)(resources.GetObject("cmdPrint.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdPrint, resources.GetString("cmdPrint.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdPrint, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdPrint.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdPrint, resources.GetString("cmdPrint.HelpString"));
			this.cmdPrint.Image = ((System.Drawing.Image)(resources.GetObject("cmdPrint.Image")));
			this.cmdPrint.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdPrint.ImageAlign")));
			this.cmdPrint.ImageIndex = ((int)(resources.GetObject("cmdPrint.ImageIndex")));
			this.cmdPrint.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdPrint.ImeMode")));
			this.cmdPrint.Location = ((System.Drawing.Point)(resources.GetObject("cmdPrint.Location")));
			this.cmdPrint.Name = "cmdPrint";
			this.cmdPrint.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdPrint.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdPrint, ((bool)(resources.GetObject("cmdPrint.ShowHelp"))));
			this.cmdPrint.Size = ((System.Drawing.Size)(resources.GetObject("cmdPrint.Size")));
			this.cmdPrint.TabIndex = ((int)(resources.GetObject("cmdPrint.TabIndex")));
			this.cmdPrint.Text = resources.GetString("cmdPrint.Text");
			this.cmdPrint.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdPrint.TextAlign")));
			this.cmdPrint.Visible = ((bool)(resources.GetObject("cmdPrint.Visible")));
			this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
			// 
			// cmdClose
			// 
			this.cmdClose.AccessibleDescription = resources.GetString("cmdClose.AccessibleDescription");
			this.cmdClose.AccessibleName = resources.GetString("cmdClose.AccessibleName");
			this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdClose.Anchor")));
			this.cmdClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdClose.BackgroundImage")));
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdClose.Dock")));
			this.cmdClose.Enabled = ((bool)(resources.GetObject("cmdClose.Enabled")));
			this.cmdClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdClose.FlatStyle")));
			this.cmdClose.Font = ((System.Drawing.Font)(resources.GetObject("cmdClose.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdClose, resources.GetString("cmdClose.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdClose, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdClose.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdClose, resources.GetString("cmdClose.HelpString"));
			this.cmdClose.Image = ((System.Drawing.Image)(resources.GetObject("cmdClose.Image")));
			this.cmdClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdClose.ImageAlign")));
			this.cmdClose.ImageIndex = ((int)(resources.GetObject("cmdClose.ImageIndex")));
			this.cmdClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdClose.ImeMode")));
			this.cmdClose.Location = ((System.Drawing.Point)(resources.GetObject("cmdClose.Location")));
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdClose.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdClose, ((bool)(resources.GetObject("cmdClose.ShowHelp"))));
			this.cmdClose.Size = ((System.Drawing.Size)(resources.GetObject("cmdClose.Size")));
			this.cmdClose.TabIndex = ((int)(resources.GetObject("cmdClose.TabIndex")));
			this.cmdClose.Text = resources.GetString("cmdClose.Text");
			this.cmdClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdClose.TextAlign")));
			this.cmdClose.Visible = ((bool)(resources.GetObject("cmdClose.Visible")));
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// grdOrders
			// 
			this.grdOrders.AccessibleDescription = resources.GetString("grdOrders.AccessibleDescription");
			this.grdOrders.AccessibleName = resources.GetString("grdOrders.AccessibleName");
			this.grdOrders.AllowSorting = false;
			this.grdOrders.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grdOrders.Anchor")));
			this.grdOrders.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grdOrders.BackgroundImage")));
			this.grdOrders.CaptionFont = ((System.Drawing.Font)(resources.GetObject("grdOrders.CaptionFont")));
			this.grdOrders.CaptionText = resources.GetString("grdOrders.CaptionText");
			this.grdOrders.DataMember = "";
			this.grdOrders.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grdOrders.Dock")));
			this.grdOrders.Enabled = ((bool)(resources.GetObject("grdOrders.Enabled")));
			this.grdOrders.Font = ((System.Drawing.Font)(resources.GetObject("grdOrders.Font")));
			this.grdOrders.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.helpProvider1.SetHelpKeyword(this.grdOrders, resources.GetString("grdOrders.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.grdOrders, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("grdOrders.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.grdOrders, resources.GetString("grdOrders.HelpString"));
			this.grdOrders.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grdOrders.ImeMode")));
			this.grdOrders.Location = ((System.Drawing.Point)(resources.GetObject("grdOrders.Location")));
			this.grdOrders.Name = "grdOrders";
			this.grdOrders.PreferredRowHeight = 150;
			this.grdOrders.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grdOrders.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.grdOrders, ((bool)(resources.GetObject("grdOrders.ShowHelp"))));
			this.grdOrders.Size = ((System.Drawing.Size)(resources.GetObject("grdOrders.Size")));
			this.grdOrders.TabIndex = ((int)(resources.GetObject("grdOrders.TabIndex")));
			this.grdOrders.TabStop = false;
			this.grdOrders.Visible = ((bool)(resources.GetObject("grdOrders.Visible")));
			this.grdOrders.Resize += new System.EventHandler(this.grdOrders_Resize);
			this.grdOrders.MouseUp += new System.Windows.Forms.MouseEventHandler(this.grdOrders_MouseUp);
			// 
			// cboDeliveryStatus
			// 
			this.cboDeliveryStatus.AccessibleDescription = resources.GetString("cboDeliveryStatus.AccessibleDescription");
			this.cboDeliveryStatus.AccessibleName = resources.GetString("cboDeliveryStatus.AccessibleName");
			this.cboDeliveryStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cboDeliveryStatus.Anchor")));
			this.cboDeliveryStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cboDeliveryStatus.BackgroundImage")));
			this.cboDeliveryStatus.DisplayMember = "DESCRIPTION";
			this.cboDeliveryStatus.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cboDeliveryStatus.Dock")));
			this.cboDeliveryStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDeliveryStatus.Enabled = ((bool)(resources.GetObject("cboDeliveryStatus.Enabled")));
			this.cboDeliveryStatus.Font = ((System.Drawing.Font)(resources.GetObject("cboDeliveryStatus.Font")));
			this.helpProvider1.SetHelpKeyword(this.cboDeliveryStatus, resources.GetString("cboDeliveryStatus.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cboDeliveryStatus, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cboDeliveryStatus.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cboDeliveryStatus, resources.GetString("cboDeliveryStatus.HelpString"));
			this.cboDeliveryStatus.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cboDeliveryStatus.ImeMode")));
			this.cboDeliveryStatus.IntegralHeight = ((bool)(resources.GetObject("cboDeliveryStatus.IntegralHeight")));
			this.cboDeliveryStatus.ItemHeight = ((int)(resources.GetObject("cboDeliveryStatus.ItemHeight")));
			this.cboDeliveryStatus.Items.AddRange(new object[] {
															resources.GetString("cboDeliveryStatus.Items"),
															resources.GetString("cboDeliveryStatus.Items1"),
															resources.GetString("cboDeliveryStatus.Items2"),
															resources.GetString("cboDeliveryStatus.Items3")});
			this.cboDeliveryStatus.Location = ((System.Drawing.Point)(resources.GetObject("cboDeliveryStatus.Location")));
			this.cboDeliveryStatus.MaxDropDownItems = ((int)(resources.GetObject("cboDeliveryStatus.MaxDropDownItems")));
			this.cboDeliveryStatus.MaxLength = ((int)(resources.GetObject("cboDeliveryStatus.MaxLength")));
			this.cboDeliveryStatus.Name = "cboDeliveryStatus";
			this.cboDeliveryStatus.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cboDeliveryStatus.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cboDeliveryStatus, ((bool)(resources.GetObject("cboDeliveryStatus.ShowHelp"))));
			this.cboDeliveryStatus.Size = ((System.Drawing.Size)(resources.GetObject("cboDeliveryStatus.Size")));
			this.cboDeliveryStatus.TabIndex = ((int)(resources.GetObject("cboDeliveryStatus.TabIndex")));
			this.cboDeliveryStatus.Text = resources.GetString("cboDeliveryStatus.Text");
			this.cboDeliveryStatus.ValueMember = "DELIVERY_STATUS_TYP_ID";
			this.cboDeliveryStatus.Visible = ((bool)(resources.GetObject("cboDeliveryStatus.Visible")));
			this.cboDeliveryStatus.SelectedIndexChanged += new System.EventHandler(this.cboDeliveryStatus_SelectedIndexChanged);
			// 
			// cmdRefresh
			// 
			this.cmdRefresh.AccessibleDescription = resources.GetString("cmdRefresh.AccessibleDescription");
			this.cmdRefresh.AccessibleName = resources.GetString("cmdRefresh.AccessibleName");
			this.cmdRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdRefresh.Anchor")));
			this.cmdRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdRefresh.BackgroundImage")));
			this.cmdRefresh.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdRefresh.Dock")));
			this.cmdRefresh.Enabled = ((bool)(resources.GetObject("cmdRefresh.Enabled")));
			this.cmdRefresh.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdRefresh.FlatStyle")));
			this.cmdRefresh.Font = ((System.Drawing.Font)(resources.GetObject("cmdRefresh.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdRefresh, resources.GetString("cmdRefresh.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdRefresh, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdRefresh.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdRefresh, resources.GetString("cmdRefresh.HelpString"));
			this.cmdRefresh.Image = ((System.Drawing.Image)(resources.GetObject("cmdRefresh.Image")));
			this.cmdRefresh.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdRefresh.ImageAlign")));
			this.cmdRefresh.ImageIndex = ((int)(resources.GetObject("cmdRefresh.ImageIndex")));
			this.cmdRefresh.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdRefresh.ImeMode")));
			this.cmdRefresh.Location = ((System.Drawing.Point)(resources.GetObject("cmdRefresh.Location")));
			this.cmdRefresh.Name = "cmdRefresh";
			this.cmdRefresh.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdRefresh.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdRefresh, ((bool)(resources.GetObject("cmdRefresh.ShowHelp"))));
			this.cmdRefresh.Size = ((System.Drawing.Size)(resources.GetObject("cmdRefresh.Size")));
			this.cmdRefresh.TabIndex = ((int)(resources.GetObject("cmdRefresh.TabIndex")));
			this.cmdRefresh.Text = resources.GetString("cmdRefresh.Text");
			this.cmdRefresh.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdRefresh.TextAlign")));
			this.cmdRefresh.Visible = ((bool)(resources.GetObject("cmdRefresh.Visible")));
			this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
			// 
			// cmdSave
			// 
			this.cmdSave.AccessibleDescription = resources.GetString("cmdSave.AccessibleDescription");
			this.cmdSave.AccessibleName = resources.GetString("cmdSave.AccessibleName");
			this.cmdSave.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSave.Anchor")));
			this.cmdSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdSave.BackgroundImage")));
			this.cmdSave.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSave.Dock")));
			this.cmdSave.Enabled = ((bool)(resources.GetObject("cmdSave.Enabled")));
			this.cmdSave.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSave.FlatStyle")));
			this.cmdSave.Font = ((System.Drawing.Font)(resources.GetObject("cmdSave.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdSave, resources.GetString("cmdSave.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdSave, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdSave.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdSave, resources.GetString("cmdSave.HelpString"));
			this.cmdSave.Image = ((System.Drawing.Image)(resources.GetObject("cmdSave.Image")));
			this.cmdSave.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSave.ImageAlign")));
			this.cmdSave.ImageIndex = ((int)(resources.GetObject("cmdSave.ImageIndex")));
			this.cmdSave.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSave.ImeMode")));
			this.cmdSave.Location = ((System.Drawing.Point)(resources.GetObject("cmdSave.Location")));
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSave.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdSave, ((bool)(resources.GetObject("cmdSave.ShowHelp"))));
			this.cmdSave.Size = ((System.Drawing.Size)(resources.GetObject("cmdSave.Size")));
			this.cmdSave.TabIndex = ((int)(resources.GetObject("cmdSave.TabIndex")));
			this.cmdSave.Text = resources.GetString("cmdSave.Text");
			this.cmdSave.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSave.TextAlign")));
			this.cmdSave.Visible = ((bool)(resources.GetObject("cmdSave.Visible")));
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// imgLstIcons
			// 
			this.imgLstIcons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imgLstIcons.ImageSize")));
			this.imgLstIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstIcons.ImageStream")));
			this.imgLstIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = resources.GetString("helpProvider1.HelpNamespace");
			// 
			// panel1
			// 
			this.panel1.AccessibleDescription = resources.GetString("panel1.AccessibleDescription");
			this.panel1.AccessibleName = resources.GetString("panel1.AccessibleName");
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panel1.Anchor")));
			this.panel1.AutoScroll = ((bool)(resources.GetObject("panel1.AutoScroll")));
			this.panel1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMargin")));
			this.panel1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panel1.AutoScrollMinSize")));
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.cmdRedelivery);
			this.panel1.Controls.Add(this.cmdPrint);
			this.panel1.Controls.Add(this.cmdRefresh);
			this.panel1.Controls.Add(this.cmdSave);
			this.panel1.Controls.Add(this.cmdClose);
			this.panel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panel1.Dock")));
			this.panel1.Enabled = ((bool)(resources.GetObject("panel1.Enabled")));
			this.panel1.Font = ((System.Drawing.Font)(resources.GetObject("panel1.Font")));
			this.helpProvider1.SetHelpKeyword(this.panel1, resources.GetString("panel1.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("panel1.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.panel1, resources.GetString("panel1.HelpString"));
			this.panel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panel1.ImeMode")));
			this.panel1.Location = ((System.Drawing.Point)(resources.GetObject("panel1.Location")));
			this.panel1.Name = "panel1";
			this.panel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panel1.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
			this.panel1.Size = ((System.Drawing.Size)(resources.GetObject("panel1.Size")));
			this.panel1.TabIndex = ((int)(resources.GetObject("panel1.TabIndex")));
			this.panel1.Text = resources.GetString("panel1.Text");
			this.panel1.Visible = ((bool)(resources.GetObject("panel1.Visible")));
			// 
			// cmdRedelivery
			// 
			this.cmdRedelivery.AccessibleDescription = resources.GetString("cmdRedelivery.AccessibleDescription");
			this.cmdRedelivery.AccessibleName = resources.GetString("cmdRedelivery.AccessibleName");
			this.cmdRedelivery.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdRedelivery.Anchor")));
			this.cmdRedelivery.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdRedelivery.BackgroundImage")));
			this.cmdRedelivery.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdRedelivery.Dock")));
			this.cmdRedelivery.Enabled = ((bool)(resources.GetObject("cmdRedelivery.Enabled")));
			this.cmdRedelivery.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdRedelivery.FlatStyle")));
			this.cmdRedelivery.Font = ((System.Drawing.Font)(resources.GetObject("cmdRedelivery.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdRedelivery, resources.GetString("cmdRedelivery.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdRedelivery, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdRedelivery.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdRedelivery, resources.GetString("cmdRedelivery.HelpString"));
			this.cmdRedelivery.Image = ((System.Drawing.Image)(resources.GetObject("cmdRedelivery.Image")));
			this.cmdRedelivery.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdRedelivery.ImageAlign")));
			this.cmdRedelivery.ImageIndex = ((int)(resources.GetObject("cmdRedelivery.ImageIndex")));
			this.cmdRedelivery.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdRedelivery.ImeMode")));
			this.cmdRedelivery.Location = ((System.Drawing.Point)(resources.GetObject("cmdRedelivery.Location")));
			this.cmdRedelivery.Name = "cmdRedelivery";
			this.cmdRedelivery.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdRedelivery.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdRedelivery, ((bool)(resources.GetObject("cmdRedelivery.ShowHelp"))));
			this.cmdRedelivery.Size = ((System.Drawing.Size)(resources.GetObject("cmdRedelivery.Size")));
			this.cmdRedelivery.TabIndex = ((int)(resources.GetObject("cmdRedelivery.TabIndex")));
			this.cmdRedelivery.Text = resources.GetString("cmdRedelivery.Text");
			this.cmdRedelivery.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdRedelivery.TextAlign")));
			this.cmdRedelivery.Visible = ((bool)(resources.GetObject("cmdRedelivery.Visible")));
			this.cmdRedelivery.Click += new System.EventHandler(this.cmdRedelivery_Click);
			// 
			// FailedDeliveriesUI
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdClose;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.grdOrders);
			this.Controls.Add(this.cboDeliveryStatus);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "FailedDeliveriesUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FailedDeliveriesUI_Closing);
			this.Load += new System.EventHandler(this.FailedDeliveriesUI_Load);
			((System.ComponentModel.ISupportInitialize)(this.grdOrders)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When the dialog loads, the cboDeliveryStatus combo box will be 
		/// populated and the failed deliveries will be loaded into the order grid.
		/// </summary>
		private void FailedDeliveriesUI_Load(object sender, System.EventArgs e)
		{
			// Both loads start without waiting, and the dialog stays disabled until a callback
			// re-enables it. The failed-order callback enables it through PopulateGrid, while the
			// status callback enables it only on failure. Nothing here fixes the order in which
			// the two callbacks arrive.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDeliveries.cs: Loading FailedDeliveriesUI dialog.");

				// Disable the dialog while data is loading.
				DisableDialog();

				// Load note codes for delivery status.
				_truckReturnWorkder.LoadNoteCodes(new AsynchronousCallback(LoadDeliveryStatusCallback));

				// Load failed deliveries.
				_deliveryWorker.LoadFailedDelivery(new AsynchronousCallback(LoadFailedDeliveryCallback));

				// Runs after both loads have started; if either load call throws, this line is
				// skipped and control goes to the handlers below.
				DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.FollowUpDelivery);

				Common.Log.Write(LogLevel.TRACE, "FollowUpDeliveries.cs: Finished loading FailedDeliveriesUI dialog.");
			}
			catch (MercuryException mEx)
			{
				// A worker call failed before any data arrived. EnableDialog makes the dialog
				// usable but also switches print and save on, so they are switched off again right
				// after it.
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorLoadDialog);
				Common.Log.Write(LogLevel.FATAL, message, mEx);
				MercuryMessageBox.Show(message, this.Text);

				EnableDialog();

				// Disable buttons.
				cmdPrint.Enabled = false;
				cmdSave.Enabled = false;
			}
			catch (Exception ex)
			{
				// Same recovery as above, for errors that are not MercuryException.
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);
				MercuryMessageBox.Show(message, this.Text);

				EnableDialog();

				// Disable buttons.
				cmdPrint.Enabled = false;
				cmdSave.Enabled = false;
			}
		}

		/// <summary>
		/// Click event for the button "cmdPrint", opens the non-delivery report template.
		/// </summary>
		private void cmdPrint_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The template path is the configured application path plus a fixed subfolder and
				// file name. The path is not checked first, so a missing template surfaces as an
				// exception from Process.Start in the generic handler.
				string appPath=LocalConfiguration.GetMercuryApplicationPath();
				appPath += @"\Office templates\Mercury Forms\";

				Common.Log.Write(LogLevel.TRACE, "TruckReturn.cs: Triggering Delivery Problem Report.");
				appPath += "NonDeliveryReport.xlt";

				// The Open verb hands the template to whatever program the shell associates with
				// .xlt files. Start returns without waiting for that program.
				System.Diagnostics.Process process = new System.Diagnostics.Process();
				process.StartInfo.FileName = appPath;
				process.StartInfo.Verb = "Open";
				process.StartInfo.CreateNoWindow = true;
				process.Start();
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorTriggerReport);
				Common.Log.Write(LogLevel.FATAL, message, mEx);
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);
				MercuryMessageBox.Show(message, this.Text);
			}
		}

		/// <summary>
		/// Click event for the button "cmdRedelivery", Open a modal dialog where user can pick the
		/// redelivery date and updates the data grid with the appropriate date.
		/// </summary>
		private void cmdRedelivery_Click(object sender, System.EventArgs e)
		{
			// Lets the user set a redelivery date on the current row without picking a new status
			// from the combo.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: User clicks on Re-Delivery button.");

			    // Get the deliveries from the grid
                FailedOrderDataset.DeliveryFailedOrderLoadDataTable deliveryFailedOrderData = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable)grdOrders.DataSource;
				
				// Needs a bound table, loaded status codes and a current row; if any is missing,
				// the click does nothing.
				if (deliveryFailedOrderData != null && cboDeliveryStatus.Items.Count > 0 && grdOrders.CurrentRowIndex >= 0)
				{
					// Get the selected order.
					FailedOrderDataset.DeliveryFailedOrderLoadRow failedOrderRow = ((FailedOrderDataset.DeliveryFailedOrderLoadRow)(deliveryFailedOrderData.Rows[grdOrders.CurrentRowIndex]));
				
					// Holds the redelivery date picked in the dialog.
					StringBuilder newDate = new StringBuilder(string.Empty);
					
					// Initialize route status.
					failedOrderRow.ROUTE_STATUS_ID = NOT_RESCHEDULED;

					// Show dialog. If redelivery date was picked, record the changes.
                    if (failedOrderRow.IsDELIVERY_DATENull())
                    {
						// RedeliverUI receives the builder, and after the modal dialog closes the
						// date is read back from it. The second overload also passes the row's
						// current DELIVERY_DATE.
						new RedeliverUI(newDate).ShowDialog();
					}
                    else
                    {   // if the delivery date is not null then send that date in the constructor
                        new RedeliverUI(newDate, failedOrderRow.DELIVERY_DATE).ShowDialog();
                    }

                    // A blank or whitespace builder counts as no date picked: the row keeps route
                    // status 0 and its old date. Otherwise DateTime.Parse reads the text with the
                    // current culture and the route status becomes 3. Either way, the row's icon
                    // entry is then set to 1.
                    if (!newDate.ToString().Trim().Equals(string.Empty))
                    {
                        failedOrderRow.DELIVERY_DATE = DateTime.Parse(newDate.ToString());
                        failedOrderRow.ROUTE_STATUS_ID = 3;
                    }
                    ((DeliveryStatusColumn)grdOrders.TableStyles[0].GridColumnStyles[7]).DeliveryStatuses[grdOrders.CurrentRowIndex] = NOTDELIVERED_ICONINDEX;
				}
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorRedeliveyDialog);
				Common.Log.Write(LogLevel.FATAL, message, mEx);
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);
				MercuryMessageBox.Show(message, this.Text);
			}
		}
		
		/// <summary>
		/// Click event for the button "cmdClose", closes the dialog.
		/// </summary>
		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Closing dialog.");
				// Close raises FailedDeliveriesUI_Closing, which may prompt to save. Escape also
				// closes the form, because this button is its CancelButton.
				Close();
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorCloseDialog);
				Common.Log.Write(LogLevel.FATAL, message, mEx);
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);
				MercuryMessageBox.Show(message, this.Text);
			}
		}

		/// <summary>
		/// Click event for FailedDeliveriesUI closing event, warns user about unsaved data.
		/// </summary>
		private void FailedDeliveriesUI_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The close is never cancelled here. Answering Yes starts an asynchronous save while
			// the form keeps closing, so the save callback may run after the form is hidden; its
			// Visible check covers that case.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Saving data.");

			    // Check for any changes in the failed order datatable.
                FailedOrderDataset.DeliveryFailedOrderLoadDataTable failedOrderData = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable)grdOrders.DataSource;
			    if (failedOrderData != null)
			    {
			        // GetChanges with DataRowState.Modified returns null when no row has been
			        // edited since its values were last accepted, and then no prompt appears.
			        failedOrderData = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable) failedOrderData.GetChanges(DataRowState.Modified);
                    if (failedOrderData != null)
                    {
                        // Warn about unsaved changes.
                        string message = Common.GetErrorDescription(ClientUIError.TruckReturnWarnSaveData);
                        DialogResult result = MercuryMessageBox.Show(message, this.Text, MessageBoxButtons.YesNo);

                        // If user wants to save changes, save data.
                        if (result == DialogResult.Yes)
                        {
                            // Save disables the dialog and returns as soon as the Reroute request
                            // has started.
                            Save();
                        }
                    }
			    }
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.TruckReturnErrorClose);
				Common.Log.Write(LogLevel.FATAL, message, mEx);
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);
				MercuryMessageBox.Show(message, this.Text);
			}
		}

		/// <summary>
		/// Callback method when load failed delivery is called.
		/// </summary>
		private void LoadFailedDeliveryCallback(Boolean success, AsynchronousError error, params object[] data)
		{
			// DeliveryWorker calls this when loading finishes; on success, data[0] holds the
			// FailedOrderDataset. Success and failure both end with the dialog enabled, and on
			// failure print and save are turned off again after EnableDialog turns them on.
			try							
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Recieved callback for LoadFailedDelivery.");

				if (success)
				{
					FailedOrderDataset	failedOrderData = (FailedOrderDataset)data[0];

					// Populate grid with loaded details.
					if (grdOrders.InvokeRequired)
					{
						// PopulateGrid calls EnableDialog itself, so this branch does not marshal
						// a separate EnableDialog call.
						UpdateDataSetDelegate UpdateDataSet = new UpdateDataSetDelegate(this.PopulateGrid);
						this.Invoke(UpdateDataSet, new object[]{failedOrderData});
					}
					else
					{
						PopulateGrid(failedOrderData);
						EnableDialog();
					}
				}
				else
				{
					// When off the UI thread, each step goes through Invoke separately, in the
					// same order as the direct branch: message, enable, then print and save off.
					string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorLoadRouteSummaryCb);
					Common.Log.Write(LogLevel.FATAL, message);

					// Display message box and enable form.
					if (this.InvokeRequired)
					{
						DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(action, new object[]{this, message, this.Text});

						// Enable the dialog when data has loaded.
						this.Invoke(new MethodInvoker(EnableDialog));

						// Stop save and print options.
						this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdPrint, false});
						this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdSave, false});
					}
					else
					{
						Common.DisplayMessageBox(this, message, this.Text);
						EnableDialog();

						// Disable buttons.
						cmdPrint.Enabled = false;
						cmdSave.Enabled = false;
					}
				}
			}
			catch (MercuryException mEx)
			{
				// PopulateGrid wraps its own failures in MercuryException, and Control.Invoke
				// rethrows an exception from the marshaled call on this thread, so a failure while
				// filling the grid ends here.
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorLoadRouteSummaryCb);
				Common.Log.Write(LogLevel.FATAL, message, mEx);

				// Display message box and enable form.
				if (this.InvokeRequired)
				{
					DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(action, new object[]{this, message, this.Text});

					// Enable the dialog when data has loaded.
					this.Invoke(new MethodInvoker(EnableDialog));

					// Stop save and print options.
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdPrint, false});
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdSave, false});
				}
				else
				{
					Common.DisplayMessageBox(this, message, this.Text);
					EnableDialog();

					// Disable buttons.
					cmdPrint.Enabled = false;
					cmdSave.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				// Handles anything else, for example an invalid cast of data[0]; same recovery as
				// above.
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);

				// Display message box and enable form.
				if (this.InvokeRequired)
				{
					DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(action, new object[]{this, message, this.Text});

					// Enable the dialog when data has loaded.
					this.Invoke(new MethodInvoker(EnableDialog));

					// Stop save and print options.
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdPrint, false});
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdSave, false});
				}
				else
				{
					Common.DisplayMessageBox(this, message, this.Text);
					EnableDialog();

					// Disable buttons.
					cmdPrint.Enabled = false;
					cmdSave.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Callback method when load delivery status is called.
		/// </summary>
		private void LoadDeliveryStatusCallback(Boolean success, AsynchronousError error, params object[] data)
		{
			// TruckReturnWorker calls this when the note codes have loaded. On success it only
			// fills the combo and leaves enabling the dialog to the failed-order callback. On
			// failure it enables the dialog but turns print and save off.
			try							
			{
				NoteCodeDataset noteCodeData;
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Received callback for LoadDeliveryStatus.");

				if (success)
				{
					noteCodeData = (NoteCodeDataset)data[0];

					// Populate the delivery status combo.
					if (cboDeliveryStatus.InvokeRequired)
					{
						// PopulateStatus detaches the combo's change handler while binding, so
						// filling the combo never writes to a grid row.
						UpdateStatusDelegate UpdateStatus = new UpdateStatusDelegate(this.PopulateStatus);
						this.Invoke(UpdateStatus, new object[]{noteCodeData});
					}
					else
                    {
                        PopulateStatus(noteCodeData);
                    }
				}
				else
				{
					// The message shown to the user comes from the error table; the log line is
					// fixed text.
					string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorLoadDeliveryStatusCb);
					Common.Log.Write(LogLevel.FATAL, "TruckReturn.cs: Error loading driver data.");

					// Display message box and enable form.
					if (this.InvokeRequired)
					{
						DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(action, new object[]{this, message, this.Text});

						// Enable the dialog when data has loaded.
						this.Invoke(new MethodInvoker(EnableDialog));

						// Stop save and print options.
						this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdPrint, false});
						this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdSave, false});
					}
					else
					{
						Common.DisplayMessageBox(this, message, this.Text);
						EnableDialog();

						// Disable buttons.
						cmdPrint.Enabled = false;
						cmdSave.Enabled = false;
					}
				}
			}
			catch (MercuryException mEx)
			{
				// An exception from PopulateStatus, rethrown through Invoke, is also handled here.
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorLoadDeliveryStatusCb);
				Common.Log.Write(LogLevel.FATAL, message, mEx);

				// Display message box and enable form.
				if (this.InvokeRequired)
				{
					DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(action, new object[]{this, message, this.Text});

					// Enable the dialog when data has loaded.
					this.Invoke(new MethodInvoker(EnableDialog));

					// Stop save and print options.
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdPrint, false});
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdSave, false});
				}
				else
				{
					Common.DisplayMessageBox(this, message, this.Text);
					EnableDialog();

					// Disable buttons.
					cmdPrint.Enabled = false;
					cmdSave.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);

				// Display message box and enable form.
				if (this.InvokeRequired)
				{
					DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(action, new object[]{this, message, this.Text});

					// Enable the dialog when data has loaded.
					this.Invoke(new MethodInvoker(EnableDialog));

					// Stop save and print options.
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdPrint, false});
					this.Invoke(new EnableControlDelegate(EnableControl), new object[]{cmdSave, false});
				}
				else
				{
					Common.DisplayMessageBox(this, message, this.Text);
					EnableDialog();

					// Disable buttons.
					cmdPrint.Enabled = false;
					cmdSave.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Callback method when save route sumary data is called.
		/// </summary>
		private void SaveRouteSummaryCallback(Boolean success, AsynchronousError error, params object[] data)
		{
			// Handles the Reroute result both for the first save and for an overwrite retry,
			// because the retry passes this same method as its callback.
			try							
			{
				Common.Log.Write(LogLevel.TRACE, "TruckStopDetails.cs: Received callback for save delivery status.");

				// Check for error.
				if(!success)
				{
					// On failure the message is shown, the dialog is re-enabled and the method
					// returns. The grid is not reloaded, so it still shows the user's values.
					string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorSaveData);					
					Common.Log.Write(LogLevel.TRACE, "TruckReturn.cs: Recieved callback for Status.");

					// Display message box and enable form.
					if (this.InvokeRequired)
					{
						DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(action, new object[]{this, message, this.Text});
						this.Invoke(new MethodInvoker(EnableDialog));
					}
					else
					{
						Common.DisplayMessageBox(this, message, this.Text);
						EnableDialog();
					}

					return;
				}
				else
				{
                    // On success, data[0] is the dataset returned by the worker. Rows flagged with
                    // errors are reported to the user as data updated by someone else since
                    // loading.
                    var failedOrderData = (FailedOrderDataset)data[0];

                    // If data has errors, ask user if they want to overwrite data.
                    if (failedOrderData.HasErrors)
                    {
                        string message = Common.GetErrorDescription(ClientUIError.UIDataUpdated);
						Common.Log.Write(LogLevel.FATAL, "FollowUpDelivery.cs: Error saving data since it has already been updated by another user.");		

						DialogResult result;

						// The question box runs on the UI thread, and its DialogResult comes back
						// as Invoke's return value.
						if (this.InvokeRequired)
						{
							DelegateButtonMessageBox action = new DelegateButtonMessageBox(Common.DisplayMessageBox);
							result = (DialogResult) this.Invoke(	action, 
                                new object[]{message, this.Text, MessageBoxButtons.YesNo,MessageBoxIcon.Question, MessageBoxDefaultButton.Button2});
						
                        }
						else
						{
							// Button2 is the default, so pressing Enter answers No, which shows
							// the returned dataset instead of overwriting.
							result = Common.DisplayMessageBox(
												this, message, this.Text, MessageBoxButtons.YesNo,
												MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
						}

						// Overwrite/Cancel.
						if (result == DialogResult.Yes)
						{
							// Yes sends the same returned dataset again, with Reroute's second
							// argument true instead of false as in Save. The dialog stays disabled
							// until this callback runs again.
							Common.Log.Write(LogLevel.FATAL, "FollowUpDelivery.cs: Overwriting folloup data in the database.");			
							_deliveryWorker.Reroute(failedOrderData, true, new AsynchronousCallback(SaveRouteSummaryCallback));
						}
						else
						{
							// Re-populate grid to have the updated data.
							if (grdOrders.InvokeRequired)
							{
								// Shows the returned dataset, including its error rows, in place
								// of the user's edits. PopulateGrid also re-enables the dialog.
								UpdateDataSetDelegate UpdateDataSet = new UpdateDataSetDelegate(this.PopulateGrid);
								this.Invoke(UpdateDataSet, new object[]{failedOrderData});
							}
							else
							{
								// Same as above, for when the callback already runs on the UI
								// thread.
								PopulateGrid(failedOrderData);
							}
						}
					}
					else if (this.Visible)
					{
						// Once the form has been closed, the Visible check skips both the message
						// and the reload. On a visible form, RefreshData disables the dialog again
						// and the load callback re-enables it.
						string message = Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved);

						if (this.InvokeRequired)
						{
							// Display success message.
							DelegateMessageBox actionOne = new DelegateMessageBox(Common.DisplayMessageBox);
							this.Invoke(actionOne, new object[]{this, message, this.Text});

							// Refresh data.
							this.Invoke(new MethodInvoker(RefreshData));
						}
						else
						{
							// Display success message.
							Common.DisplayMessageBox(this, message, this.Text);

							// Refresh data.
							RefreshData();
						}
					}
				}

			}
			catch (MercuryException mEx)
			{
				// Failures in PopulateGrid or RefreshData come back through Invoke wrapped in
				// MercuryException and end here.
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorSaveData);			
				Common.Log.Write(LogLevel.FATAL, message, mEx);			

				// Display message box and enable form.
				if (this.InvokeRequired)
				{
					DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(action, new object[]{this, message, this.Text});

					// Enable the dialog when data has loaded.
					this.Invoke(new MethodInvoker(EnableDialog));
				}
				else
				{
					Common.DisplayMessageBox(this, message, this.Text);
					EnableDialog();
				}
			}
			catch (Exception ex)
			{
				// The dialog is re-enabled whatever went wrong, so the user can retry or close.
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			

				// Display message box and enable form.
				if (this.InvokeRequired)
				{
					DelegateMessageBox action = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(action, new object[]{this, message, this.Text});

					// Enable the dialog when data has loaded.
					this.Invoke(new MethodInvoker(EnableDialog));
				}
				else
				{
					Common.DisplayMessageBox(this, message, this.Text);
					EnableDialog();
				}
			}
		}

		/// <summary>
		/// Populates the grid with the failed deliveries.
		/// </summary>
		/// <param name="failedOrderData">Failed deliveries to show.</param>
		private void PopulateGrid(FailedOrderDataset failedOrderData)
		{
			// Must run on the UI thread; callbacks marshal it there with UpdateDataSetDelegate.
			// Failures are wrapped in MercuryException for the caller to report.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Populating data grid");

				// Enable the dialog when the data has populated.
				EnableDialog();

				// The ICON column gives colDeliveryStatusIcon a MappingName to bind to. The
				// Contains check stops a repeat call on a table that already has the column from
				// adding a duplicate, which DataColumnCollection would reject. Setting MappingName
				// to the table name makes the grid use dataGridTableStyle1 for this table.
				FailedOrderDataset.DeliveryFailedOrderLoadDataTable deliveryFailedOrderData = failedOrderData.DeliveryFailedOrderLoad;

				// Add icon column to datatable.
				if (!deliveryFailedOrderData.Columns.Contains("ICON")) deliveryFailedOrderData.Columns.Add("ICON");

				// Define table mapping.
				dataGridTableStyle1.MappingName = deliveryFailedOrderData.TableName;

				// Force DataView not to add new rows.
				deliveryFailedOrderData.DefaultView.AllowNew = false;
				// With AllowNew off, the grid shows no append row, so its row indices stay within
				// the loaded rows and the icon list. AllowEdit keeps the comments column editable.
				deliveryFailedOrderData.DefaultView.AllowEdit = true;

				// Clearing DataSource first makes the grid rebind even when the table it already
				// shows is assigned again.
				grdOrders.DataSource = null;
                grdOrders.DataSource = deliveryFailedOrderData;

				// Populate icons.
				ArrayList deliveryStatus = new ArrayList();
				// Builds one icon index per row, in table order, replacing any earlier list and
				// its edits. For example, three rows whose NOTE_CODE_ID values are null, 5 and 7
				// give the list [2, 1, 1].
				foreach (FailedOrderDataset.DeliveryFailedOrderLoadRow deliveryFailedRow in failedOrderData.DeliveryFailedOrderLoad)
				{
					if(deliveryFailedRow.IsNOTE_CODE_IDNull()) 
					{
						deliveryStatus.Add(NO_STATUS_ICONINDEX);
					}
                    else
                    {
                        deliveryStatus.Add(NOTDELIVERED_ICONINDEX);
                    }
				}
				((DeliveryStatusColumn)grdOrders.TableStyles[0].GridColumnStyles[7]).DeliveryStatuses = deliveryStatus;

				// This runs after EnableDialog has turned save on, so an empty result leaves save
				// disabled while refresh and print stay usable.
				if (deliveryFailedOrderData.Rows.Count < 1) cmdSave.Enabled = false;
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorPopulateRoutes);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				throw new MercuryException(message, mEx);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				throw new MercuryException(message, ex);
			}
		}

		/// <summary>
		/// Populates the delivery status combo with the note codes.
		/// </summary>
		/// <param name="noteCodeData">DataSet with the delivery note codes.</param>
		private void PopulateStatus(NoteCodeDataset noteCodeData)
		{
			// Runs on the UI thread through UpdateStatusDelegate. The bound note code table
			// replaces the designer's items from resources.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Populating deliverystatus combo.");

				// Initialize combo.
				this.cboDeliveryStatus.Items.Clear();

				// Populate combo. The binding selects the first status; when the grid has loaded
				// first, that is no user's choice for its current order, so the handler is off.
                this.cboDeliveryStatus.SelectedIndexChanged -= new System.EventHandler(this.cboDeliveryStatus_SelectedIndexChanged);
                // The value and display members come from the typed table's column objects rather
                // than the literal names set in the designer.
                this.cboDeliveryStatus.DataSource = noteCodeData.DeliveryNoteCodeLoad;
                this.cboDeliveryStatus.ValueMember = noteCodeData.DeliveryNoteCodeLoad.DELIVERY_STATUS_TYP_IDColumn.ColumnName;
                this.cboDeliveryStatus.DisplayMember = noteCodeData.DeliveryNoteCodeLoad.DESCRIPTIONColumn.ColumnName;
                // Reattached after binding, so only later selection changes reach the handler.
                this.cboDeliveryStatus.SelectedIndexChanged += new System.EventHandler(this.cboDeliveryStatus_SelectedIndexChanged);
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorPopulateStatus);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				throw new MercuryException(message, mEx);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				throw new MercuryException(message, ex);
			}
		}

		/// <summary>
		/// Reloads the failed deliveries into the grid.
		/// </summary>
		private void RefreshData()
		{
			// Starts a reload and returns; LoadFailedDeliveryCallback re-enables the dialog. The
			// refresh button calls this, and so does the save callback, through Invoke, after a
			// successful save.
			try
			{
				DisableDialog();

				Common.Log.Write(LogLevel.TRACE, "TruckReturn.cs: Refreshing truck stop data.");
				_deliveryWorker.LoadFailedDelivery(new AsynchronousCallback(LoadFailedDeliveryCallback));
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorRefreshData);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				// If the reload cannot start, the dialog is made usable with print and save off,
				// and the error is rethrown wrapped for the caller to show.
				EnableDialog();

				// Disable buttons.
				cmdPrint.Enabled = false;
				cmdSave.Enabled = false;

				throw new MercuryException(message, mEx);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				EnableDialog();

				// Disable buttons.
				cmdPrint.Enabled = false;
				cmdSave.Enabled = false;

				throw new MercuryException(message, ex);
			}
		}

        /// <summary>
        /// Save recipient data.
        /// </summary>
        private void Save()
        {
            // Called from the save button and from the prompt in FailedDeliveriesUI_Closing.
            FailedOrderDataset.DeliveryFailedOrderLoadDataTable deliveryFailedOrderData;

            try
            {
                Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Saving data.");

                deliveryFailedOrderData = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable)grdOrders.DataSource;

                // Clear errors before saving the data
                foreach (DataRow rowWithError in deliveryFailedOrderData.GetErrors())
                {
                    // Clearing errors left by an earlier conflict keeps them out of the dataset
                    // sent to Reroute.
                    FailedOrderDataset.DeliveryFailedOrderLoadRow failedRow =(FailedOrderDataset.DeliveryFailedOrderLoadRow)rowWithError;
                    failedRow.ClearErrors();
                }

                // Disable dialog before saving.
                DisableDialog();

                // Sends the whole parent FailedOrderDataset, not just the changed rows, with the
                // second argument false. SaveRouteSummaryCallback handles the result and may
                // resend with true.
                _deliveryWorker.Reroute((FailedOrderDataset)deliveryFailedOrderData.DataSet, false, new AsynchronousCallback(SaveRouteSummaryCallback));

            }
            catch (MercuryException mEx)
            {
                // These handlers cover only failures while starting the request; the save's own
                // result arrives in the callback.
                string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorSaveData);
                Common.Log.Write(LogLevel.FATAL, message, mEx);			
                MercuryMessageBox.Show(message, this.Text);
                EnableDialog();
            }
            catch (Exception ex)
            {
                string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.FATAL, message, ex);			
                MercuryMessageBox.Show(message, this.Text);
                EnableDialog();
            }
        }


		/// <summary>
		/// Delivery status selected index has changed for a row.
		/// If "Not Available" is selected, a RedeliverUI modal
		/// dialog is created to allow the user to enter/select
		/// the redelivery date.
		/// </summary>
		private void cboDeliveryStatus_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Writes the chosen status into the grid's current row. The syncing in
			// grdOrders_MouseUp and the binding in PopulateStatus detach this handler first, so
			// neither of them runs it.
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Delivery status changed.");

                // Get the deliveries from the grid
                FailedOrderDataset.DeliveryFailedOrderLoadDataTable deliveryFailedOrderData = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable)grdOrders.DataSource;

			    // Same guard as the redelivery button.
			    if (deliveryFailedOrderData != null && cboDeliveryStatus.Items.Count > 0 && grdOrders.CurrentRowIndex >= 0)
			    {
                    // RejectChanges below first restores the row to its last accepted values, so
                    // switching statuses several times does not pile up edits. It also discards a
                    // comment or redelivery date entered in this row since then.
                    FailedOrderDataset.DeliveryFailedOrderLoadRow failedOrderRow =
                        ((FailedOrderDataset.DeliveryFailedOrderLoadRow)(deliveryFailedOrderData.Rows[grdOrders.CurrentRowIndex]));

                    // Holds the redelivery date picked in the dialog.
                    StringBuilder newDate = new StringBuilder(string.Empty);

                    // Reject any changes to the row before updating the delivery status.
                    failedOrderRow.RejectChanges();

                    // Get selected row.
                    DataRowView selectedDeliveryStatusView = (DataRowView)cboDeliveryStatus.SelectedItem;

                    // SelectedItem is a DataRowView because the combo is bound to the note code
                    // table. Its row supplies the status type, description and note code id copied
                    // below.
                    NoteCodeDataset.DeliveryNoteCodeLoadRow selectedDeliveryStatusRow = ((NoteCodeDataset.DeliveryNoteCodeLoadRow)(selectedDeliveryStatusView.Row));
                    // The type id goes through ToString and Int16.Parse; a value outside -32768 to
                    // 32767 would throw OverflowException, which the generic handler reports.
                    failedOrderRow.DELIVERY_STATUS = Int16.Parse(selectedDeliveryStatusRow.DELIVERY_STATUS_TYP_ID.ToString());
                    failedOrderRow.NOTE_CODE_DESCRIPTION = selectedDeliveryStatusRow.DESCRIPTION;
                    // After these copies, the row's icon entry becomes 0, and the NOT_DELIVERED
                    // branch below changes it to 1.
                    failedOrderRow.NOTE_CODE_ID = selectedDeliveryStatusRow.NOTE_CODE_ID;
                    ((DeliveryStatusColumn)grdOrders.TableStyles[0].GridColumnStyles[7]).DeliveryStatuses[grdOrders.CurrentRowIndex] = DELIVERED_ICONINDEX;

                    // Example: a note code whose DELIVERY_STATUS_TYP_ID is 1 sets ROUTE_STATUS_ID
                    // to 0, opens the date dialog and ends with icon 1, plus route status 3 and
                    // the new date if one was picked. Any other type id leaves ROUTE_STATUS_ID and
                    // DELIVERY_DATE at their restored values and the icon at 0.
                    if (Convert.ToInt32(cboDeliveryStatus.SelectedValue) == NOT_DELIVERED)
                    {
                        // Initialize route status.
                        failedOrderRow.ROUTE_STATUS_ID = NOT_RESCHEDULED;

                        // Show dialog. If redelivery date was picked, record the changes.
                        if (failedOrderRow.IsDELIVERY_DATENull())
                        {
                            new RedeliverUI(newDate).ShowDialog();
                        }
                        else
                        {   // if the delivery date is not null then send that date in the constructor
                            new RedeliverUI(newDate, failedOrderRow.DELIVERY_DATE).ShowDialog();
                        }

                        // Same blank check and culture-dependent parse as the redelivery button.
                        if (!newDate.ToString().Trim().Equals(string.Empty))
                        {
                            failedOrderRow.DELIVERY_DATE = DateTime.Parse(newDate.ToString());
                            failedOrderRow.ROUTE_STATUS_ID = 3;
                        }
                        ((DeliveryStatusColumn)grdOrders.TableStyles[0].GridColumnStyles[7]).DeliveryStatuses[grdOrders.CurrentRowIndex] = NOTDELIVERED_ICONINDEX;
                    }
			    }
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorStatusChanged);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				MercuryMessageBox.Show(message, this.Text);
			}
		}
		
		/// <summary>
		/// Click event for the button "cmdRefresh" to update the data grid.
		/// </summary>
		private void cmdRefresh_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.TRACE, "TruckStopDetails.cs: Refreshing data.");
				// RefreshData rethrows wrapped errors, which the handlers below show. Rows edited
				// but not saved are reloaded without a prompt.
				RefreshData();
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorRefreshClicked);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				MercuryMessageBox.Show(message, this.Text);
			}
		}

		/// <summary>
		/// Click event for "cmdSave" button to save data.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.TRACE, "FollowUpDelivery.cs: Saving data.");
				// Save reports and recovers from its own failures; the save result arrives later
				// in SaveRouteSummaryCallback.
				Save();
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorSaveData);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				MercuryMessageBox.Show(message, this.Text);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				MercuryMessageBox.Show(message, this.Text);
			}
		}

		/// <summary>
		/// Initialize the data grid to define all the columns that should appear.
		/// </summary>
		private void InitializeDataGrid()
		{
			// Builds the grid's single table style in code. The column order fixes the indices
			// used elsewhere: 6 is the status text column that hosts the combo, 7 is the icon
			// column and 8 is comments. Moving a column means updating those indices in
			// grdOrders_MouseUp, in the icon updates and in the status handler.
			DataGridTextBoxColumn	textBoxColumn;
			
			try
			{
				dataGridTableStyle1 = new DataGridTableStyle();
				dataGridTableStyle1.AllowSorting = false;
				colOrderNumber = new DataGridTextBoxColumn();
				colCustomerName = new DataGridTextBoxColumn();
				colCustomerPhoneNumber = new DataGridTextBoxColumn();
				colRecipientName = new DataGridTextBoxColumn();
				colRecipientAddress = new DataGridTextBoxColumn();
				colRecipientPhoneNumber = new DataGridTextBoxColumn();
				colDeliveryStatus = new DataGridTextBoxColumn();
				colDeliveryStatusIcon = new DeliveryStatusColumn(imgLstIcons);
				colComments = new DataGridTextBoxColumn();
                
				// The style is added before its columns. PopulateGrid sets its MappingName to the
				// table name at bind time.
				grdOrders.TableStyles.AddRange(new DataGridTableStyle[] {dataGridTableStyle1});
				
				// Datagrid Related.
				dataGridTableStyle1.DataGrid = grdOrders;
				dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
																							colOrderNumber,
																							colCustomerName,
																							colCustomerPhoneNumber, 
																							colRecipientName,
																							colRecipientAddress, 
																							colRecipientPhoneNumber, 
																							colDeliveryStatus,
																							colDeliveryStatusIcon,
																							colComments});
				dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
				// The value 25 is replaced by 30 at the end of this method, so 30 is the row
				// height in effect.
				dataGridTableStyle1.PreferredRowHeight = 25;

				// 
				// colOrderNumber
				// 
				colOrderNumber.Format = "";
				colOrderNumber.FormatInfo = null;
				colOrderNumber.HeaderText = "Order No";
				// Each MappingName must match a column name in the failed order table for the
				// column to bind.
				colOrderNumber.MappingName = "USER_REFERENCE";
				colOrderNumber.ReadOnly = true;
				colOrderNumber.NullText = "";
				colOrderNumber.Width = 75;
				// 
				// colCustomerName
				// 
				colCustomerName.Format = "";
				colCustomerName.FormatInfo = null;
				colCustomerName.HeaderText = "Customer Name";
				colCustomerName.MappingName = "CUSTOMER_NAME";
				colCustomerName.ReadOnly = true;
				colCustomerName.NullText = "";
				colCustomerName.Width = 108;
				// 
				// colCustomerPhoneNumber
				// 
				colCustomerPhoneNumber.Format = "";
				colCustomerPhoneNumber.FormatInfo = null;
				colCustomerPhoneNumber.HeaderText = "Customer's Phone";
				colCustomerPhoneNumber.MappingName = "CUSTOMER_PHONE_NUMBER";
				colCustomerPhoneNumber.ReadOnly = true;
				colCustomerPhoneNumber.NullText = "";
				colCustomerPhoneNumber.Width = 105;
				// 
				// colRecipientName
				// 
				colRecipientName.Format = "";
				colRecipientName.FormatInfo = null;
				colRecipientName.HeaderText = "Recipient's Name";
				colRecipientName.MappingName = "RECIPIENT_NAME";
				colRecipientName.ReadOnly = true;
				colRecipientName.NullText = "";
				colRecipientName.Width = 115;
				// 
				// colRecipientAddress
				// 
				colRecipientAddress.Format = "";
				colRecipientAddress.FormatInfo = null;
				colRecipientAddress.HeaderText = "Recipient's Address";
				colRecipientAddress.MappingName = "RECIPIENT_ADDRESS";
				colRecipientAddress.ReadOnly = true;
				colRecipientAddress.NullText = "";
				colRecipientAddress.Width = 115;
				// 
				// colRecipientPhoneNumber
				// 
				colRecipientPhoneNumber.Format = "";
				colRecipientPhoneNumber.FormatInfo = null;
				colRecipientPhoneNumber.HeaderText = "Recipient's Phone";
				colRecipientPhoneNumber.MappingName = "RECIPIENT_PHONE_NUMBER";
				colRecipientPhoneNumber.ReadOnly = true;
				colRecipientPhoneNumber.NullText = "";
				colRecipientPhoneNumber.Width = 105;
				// 
				// colDeliveryStatus
				// 
				colDeliveryStatus.Format = "";
				colDeliveryStatus.FormatInfo = null;
				colDeliveryStatus.HeaderText = "Delivery Status";
				colDeliveryStatus.MappingName = "NOTE_CODE_DESCRIPTION";
				colDeliveryStatus.ReadOnly = true;
				colDeliveryStatus.NullText = "";
				colDeliveryStatus.Width = 105;
				// 
				// colDeliveryStatusIcon
				// 
				colDeliveryStatusIcon.Format="";
				colDeliveryStatusIcon.FormatInfo=null;
				colDeliveryStatusIcon.HeaderText = "";
				// Maps to the ICON column that PopulateGrid adds to the table before binding.
				colDeliveryStatusIcon.MappingName = "ICON"; 
				colDeliveryStatusIcon.ReadOnly = true; 
				colDeliveryStatusIcon.NullText = "";
				colDeliveryStatusIcon.Width = 23;
				// 
				// colComments
				// 
				colComments.Format = "";
				colComments.FormatInfo = null;
				colComments.HeaderText = "Comments";
				colComments.MappingName = "COMMENT";
				// Comments is the one style left editable, and its text box limits it to 200
				// characters.
				colComments.ReadOnly = false;
				colComments.NullText = "";
				colComments.Width = 120;
				colComments.TextBox.MaxLength = 200;

				// Column 6 is colDeliveryStatus. The combo is docked to fill that column's edit
				// text box, so it covers the text box when a status cell is edited.
				textBoxColumn = (DataGridTextBoxColumn)(this.grdOrders.TableStyles[0].GridColumnStyles[6]); // Get the reference to the gridcolumn to be edited.
				cboDeliveryStatus.Dock = DockStyle.Fill;
				textBoxColumn.NullText="";

				textBoxColumn.TextBox.Controls.Add(cboDeliveryStatus);
				
				cboDeliveryStatus.BringToFront();

				this.dataGridTableStyle1.PreferredRowHeight = 30;
			}
			catch (MercuryException mEx)
			{
				// Failures are rethrown wrapped, so the constructor's MercuryException handler
				// shows the dialog-load message.
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorInitDataGrid);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				throw new MercuryException(message, mEx);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				throw new MercuryException(message, ex);
			}
		}

	    /// <summary>
        /// Returns True/False based on whether the Vertical Scroll is visible
        /// </summary>
        /// <param name="aControl">Control to check</param>
        /// <returns>True if Scroll bar control is visible</returns>
        private bool IsScrollBarVisible(Control aControl)
        {
            // Returns the Visible state of the first VScrollBar among the control's direct
            // children, or false when there is none; DataGrid keeps its scroll bars as child
            // controls.
            foreach (Control myControl in aControl.Controls)
                if (myControl.GetType().Equals(typeof(VScrollBar)))
                    return myControl.Visible;
            return false;
        }

        /// <summary>
		/// On grid resizing, the columns widths must be recalculated
		/// to ensure that the grid columns are the same width.
		/// </summary>
		private void grdOrders_Resize(object sender, System.EventArgs e)
		{
			// Splits the usable width evenly over every column style, replacing the fixed widths
			// from InitializeDataGrid on each resize.
			try
			{
				// Usable width is the grid width less the row header width and 4 more pixels, less
				// the system scroll bar width when one is visible.
				int rowHeaderWidth = this.grdOrders.RowHeaderWidth;
				// The index named scrollBarColumn below is just the last style, colComments; it
				// takes the remainder of the integer division.
				int numberOfColumns = this.dataGridTableStyle1.GridColumnStyles.Count;

				GridColumnStylesCollection gridColumnStylesCollection = this.dataGridTableStyle1.GridColumnStyles;

				// Calculate the total width of the control.
				int dataGridWidth = this.grdOrders.Size.Width - rowHeaderWidth - 4;

				//Make adjustment if the vertical scroll bar is visible
				if (IsScrollBarVisible(this.grdOrders))
				{
					dataGridWidth = dataGridWidth - SystemInformation.VerticalScrollBarWidth;
				}

				// Get the width for all columns except for the scroll bar.
				int scrollBarColumn = numberOfColumns-1; 

				// Set width of scrollbar the column to Zero
				gridColumnStylesCollection[scrollBarColumn].Width = 0;

				// Calculate column width.
				int columnWidth = dataGridWidth / numberOfColumns;

				// Handle all columns except scroll bar column.
				for (int i = 0; i < scrollBarColumn; i++)
				{
					// Example: 865 usable pixels over 9 styles gives 865 / 9 = 96 for indices 0 to
					// 7, and the last style gets 865 - 8 * 96 = 97, so the widths add up exactly
					// to the usable width.
					gridColumnStylesCollection[i].Width = columnWidth;
				}

				// Handle width of scroll bar.
				gridColumnStylesCollection[scrollBarColumn].Width = dataGridWidth - (numberOfColumns - 1) * columnWidth;
			}
			catch (Exception ex)
			{
				// The error is shown here and not rethrown, because an event handler has no caller
				// to report it.
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				Common.DisplayMessageBox(this, message, this.Text);
			}
		}

		/// <summary>
		/// Any clicks on the grid's delivery status sub-cell will result in cbo
		/// coming up for the user to select a different status if he/she desires.
		/// </summary>
		private void grdOrders_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// HitTest gives -1 for a point outside any cell column, which falls through to the
			// default case below.
			int columnNumber = grdOrders.HitTest(e.X,e.Y).Column;

			// A click on the status column (6) brings the combo's selection in line with the
			// current row before the user opens it.
			if (columnNumber == 6)
			{
                // Get the deliveries from the grid
                FailedOrderDataset.DeliveryFailedOrderLoadDataTable deliveryFailed = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable)grdOrders.DataSource;

				// Checks both bounds of CurrentRowIndex before indexing Rows.
				if (deliveryFailed != null && grdOrders.CurrentRowIndex >= 0 && grdOrders.CurrentRowIndex < deliveryFailed.Rows.Count)
				{
                FailedOrderDataset.DeliveryFailedOrderLoadRow deliveryFailedRow = (FailedOrderDataset.DeliveryFailedOrderLoadRow)(deliveryFailed.Rows[grdOrders.CurrentRowIndex]);

				// The handler is detached around the selection so that syncing does not rewrite
				// the row. FindStringExact returns -1 when no item text matches the trimmed
				// description, and that clears the selection.
				if (!deliveryFailedRow.IsNOTE_CODE_IDNull())
				{
                    cboDeliveryStatus.SelectedIndexChanged -= new EventHandler(cboDeliveryStatus_SelectedIndexChanged);
                    cboDeliveryStatus.SelectedIndex = cboDeliveryStatus.FindStringExact(deliveryFailedRow.NOTE_CODE_DESCRIPTION.Trim());
                    cboDeliveryStatus.SelectedIndexChanged += new EventHandler(cboDeliveryStatus_SelectedIndexChanged);
				}
				else
				{
					// A row without a note code shows no selection. After setting -1, the index is
					// read back and cleared again if it landed on 0.
					if (cboDeliveryStatus.Items.Count > 0 )
					{		
                        cboDeliveryStatus.SelectedIndexChanged -= new EventHandler(cboDeliveryStatus_SelectedIndexChanged);
                        cboDeliveryStatus.SelectedIndex = -1;

                        if (cboDeliveryStatus.SelectedIndex == 0)  cboDeliveryStatus.SelectedIndex = -1;

                        cboDeliveryStatus.SelectedIndexChanged += new EventHandler(cboDeliveryStatus_SelectedIndexChanged);
					}
				}
				}

			}

			// Clicks on the status (6) or comments (8) column leave focus in the grid for editing;
			// any other column moves focus to the refresh button.
			switch (columnNumber) 
			{
				case 6:
					break;
				case 8:
					break;
				default:
                    cmdRefresh.Focus();
					break;	
			}

		}

		/// <summary>
		/// Accept datatable changes to the grid.
		/// </summary>
		private void AcceptChanges()
		{
			// Marks every row of the bound table unchanged, which drops its edits from GetChanges,
			// so the close prompt no longer sees them. It also makes the current values the ones
			// that RejectChanges in the status handler restores.
			try
			{
                // Get the deliveries from the grid
                FailedOrderDataset.DeliveryFailedOrderLoadDataTable failedOrderData = (FailedOrderDataset.DeliveryFailedOrderLoadDataTable)grdOrders.DataSource;

                // Accept all the changes
                failedOrderData.AcceptChanges();
			}
			catch (MercuryException mEx)
			{
				string message = Common.GetErrorDescription(ClientUIError.FollowUpDeliveryErrorSaveData);
				Common.Log.Write(LogLevel.FATAL, message, mEx);			
				throw new MercuryException(message, mEx);
			}
			catch (Exception ex)
			{
				string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, message, ex);			
				throw new MercuryException(message, ex);
			}
		}

		/// <summary>
		/// Enable dialog controls.
		/// </summary>
		private void EnableDialog()
		{
			// Also turns print and save back on; callers that need them off after a failure
			// disable them again right after this call.
			grdOrders.Enabled = true;
			cmdRefresh.Enabled = true;
			cmdPrint.Enabled = true;
			cmdSave.Enabled = true;
			cmdClose.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Disable dialog controls.
		/// </summary>
		private void DisableDialog()
		{
			// Shows the wait cursor and blocks the grid and buttons while a worker call is
			// outstanding; the matching callback re-enables them.
			grdOrders.Enabled = false;
			cmdRefresh.Enabled = false;
			cmdPrint.Enabled = false;
			cmdSave.Enabled = false;
			cmdClose.Enabled = false;
			this.Cursor = Cursors.WaitCursor;
		}

		/// <summary>
		/// Enable Control
		/// </summary>
		/// <param name="control">Control to be enabled.</param>
		/// <param name="enable">Flag to enable.</param>
		private void EnableControl(Control control, Boolean enable)
		{
			// Wrapped in EnableControlDelegate so callbacks can change a button through Invoke; a
			// null control is ignored.
			if(control != null)
				control.Enabled = enable;
		}

		/// <summary>
		/// Sets mouse cursor for the control
		/// </summary>
		/// <param name="control">Control to be affected.</param>
		/// <param name="cursor">Cursor to set.</param>
		private void SetCursor(Control control, Cursor cursor)
		{
			// Leaves the cursor unchanged when either argument is null.
			if(control != null && cursor != null)
				control.Cursor = cursor;
		}
	}
}

/*
 * Shows one store's delivery routes for a day in an editable grid of drivers, depart and return
 * times, mileage and delivery status, then validates and saves them, opens a route's stops, or
 * prints its manifest. TruckReturnUI_Load starts asynchronous note-code and employee loads; the
 * callback that finds the other dataset already stored calls PopulateStore, which requests the
 * routes, and LoadTruckReturnCallback hands them to PopulateGrid on the UI thread. Save checks
 * each row and sends the dataset; SaveTruckReturnCallback may resend it to overwrite newer rows.
 * Printing chains LoadTruckStop, LoadItems and RouteHelper through the shared route, truckStop,
 * _delivDate and _store fields.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Applications.AppDelivery.Properties;

using CALBETEC.Mercury.Common;

using OposScanner_1_9_Lib;

using _Application = Microsoft.Office.Interop.Excel._Application;


#endregion

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for TruckReturnUI.
	/// </summary>
	internal class TruckReturnUI : Form
	{
        /// <summary>
        /// Character code compared with KeyPressEventArgs.KeyChar in txtorderNumber_KeyPress, so
        /// pressing Enter in the order box starts a refresh.
        /// </summary>
        private const int ENTER_KEY = 13;
		/// <summary>
		/// Text and id of the extra first row PopulateStore inserts into the store table; when that
		/// row is the selection, int.Parse reads 0 from cboStore.SelectedValue and the route load
		/// receives store 0.
		/// </summary>
		private const string ALL_STORE = "All Stores";
		private const int ALL_STORE_CODE = 0;
		private const int DATA_PRESENT = 1;
        
		private const string GPS_DATA = "GPSdata";

		private GroupBox groupBox1;
		private System.ComponentModel.Container components = null;
		private CommonWorker _workerCommon = null;
		/// <summary>
		/// Shared worker for the note-code load, every route load and every save; printing builds
		/// its own TruckReturnWorker for the stop load instead.
		/// </summary>
		private TruckReturnWorker _workerTruckReturn = null;
		private Label lblDate;
		private ComboBox cboStore;
		private Label lblStore;
		private DateTimePicker dtpDate;
		private Button cmdRefresh;
		private Button cmdPrintRoute;
		private Button cmdDetails;
		private Button cmdSave;
		private Button cmdClose;
		/// <summary>
		/// Table style whose MappingName PopulateGrid sets to the bound table's name; its eight
		/// column styles carry the in-cell combos and time pickers that InitializeDataGrid adds.
		/// </summary>
		private DataGridTableStyle grdTableStyle1;
		private DataGridTextBoxColumn dataGridTextBoxColumn1;
		private DataGridTextBoxColumn dataGridTextBoxColumn3;
		private DataGridTextBoxColumn dataGridTextBoxColumn4;
		private DataGridTextBoxColumn dataGridTextBoxColumn5;
		private DataGridTextBoxColumn dataGridTextBoxColumn6;
		private DataGridTextBoxColumn dataGridTextBoxColumn7;
		private DataGridTextBoxColumn dataGridTextBoxColumn8;

	    /// <summary>
		/// Used to load routing data.
		/// </summary>
		private RoutingWorker _routingWorker = null;

		/// <summary>
		/// Used to determined whether or not there is a problem with the data being displayed.
		/// </summary>
		private bool dataValid = false;

		/// <summary>
		/// Used to determine whether or not the date or any of the time frames have been changed.
		/// </summary>
		private bool _dateTimeChanged = false;

		/// <summary>
		/// Used to determine whether or not the dialog is being loaded from truck stop details.
		/// i.e. after truck stop details are saved.
		/// </summary>
		private bool _fromTruckStopDetails = false;

		/// <summary>
		/// Grid row index recorded by grdRoutes_DoubleClick before the stops dialog opens;
		/// PopulateDriver's focus step compares it with the row count after the reload.
		/// </summary>
		private int _savedSelection = 0;

		/// <summary>
		/// Used to pass to print route to show the date on the manifest.
		/// </summary>
		private DateTime _delivDate;

		/// <summary>
		/// Used to pass the store value on the manifest.
		/// </summary>
		private string _store;

		/// <summary>
		/// DataRow used to pass to TruckReturnDetailsUI when called.
		/// </summary>
		private TruckReturnDataset.DeliveryTruckReturnLoadRow route;

		/// <summary>
		/// Used for printing routes
		/// </summary>
		private TruckStopDataset truckStop = null;

        /// <summary>
        /// Object used by the Bar code scanner
        /// </summary>
        private OPOSScannerClass _scanner = null;

        /// <summary>
        /// Used to determine whether or not the search was initiated by scanning an order
        /// </summary>
        private bool _scannedClickedSearch = false;

		/// <summary>
		/// Note codes and employees delivered by the load callbacks; each stays null until its load
		/// succeeds, both must be set before the callbacks start the first route load, and
		/// PopulateGrid fills only the in-cell combos whose dataset is set.
		/// </summary>
		private NoteCodeDataset _deliveryStatuses = null;
		private EmpDataset _drivers = null;
	    private System.Windows.Forms.HelpProvider helpProvider1;
	    private Panel panel1;
	    /// <summary>
	    /// Route grid; row 0 is its header, so grid row i shows table row i - 1, and a Rows.Count
	    /// of 2 means exactly one route.
	    /// </summary>
	    private MercuryFlexGridBase grdRoutes;
	    private TextBox txtorderNumber;
	    private Label lblorderNum;
        private XCtrls.BitmapButton btnSearchOrder;
        #region OPOS Scanner Code
        /// <summary>
        /// Event raised when the bar code device scans something
        /// </summary>
        /// <param name="Status">status of the scan</param>
        private void ScannerInterface_DataEvent(int Status)
        {
            try
            {
                Common.Log.Write(LogLevel.VERBOSE, "Scanner Event Recieved");

                // Scans are applied only while this form or one of its children has focus; the
                // flag set below lets PopulateGrid open the stops dialog by itself when the
                // scanned order matches exactly one route.
                if (this.ContainsFocus)
                {
                    Common.Log.Write(LogLevel.DEBUG, "Scan Event recieved");
                    if (_scanner.ScanData.ToString().Length > 0)
                    {
                        // ScanData is preferred; the label text is used only when ScanData is
                        // empty, and with both empty the order box keeps its current text.
                        txtorderNumber.Text = _scanner.ScanData.ToString();
                    }
                    else if (_scanner.ScanDataLabel.ToString().Length > 0)
                    {
                        txtorderNumber.Text = _scanner.ScanDataLabel.ToString();                        
                    }
                    _scannedClickedSearch = true;
                    // The reload uses the scanned text as the order-number filter and returns at
                    // once, because the route load itself is asynchronous.
                    RefreshData();
                }
                // These run whether or not the scan was used: an OPOS scanner turns
                // DataEventEnabled off after delivering an event, so the device is re-armed and
                // buffered input dropped before the next scan.
                _scanner.DataEventEnabled = true;
                _scanner.DeviceEnabled = true;
                _scanner.FreezeEvents = false;
                _scanner.ClearInput();
            }
            catch (Exception er)
            {
                Common.Log.Write(LogLevel.ERROR, "Unable to claim the Bar Code scanner {0}", er);
            }
        }
        /// <summary>
        /// Handles the recieval and releasing the bar code scanner when a message is sent 
        /// that the window has been activated or deactivated
        /// </summary>
        /// <param name="m">THe windows message</param>
        protected override void WndProc(ref Message m)
        {
            // WM_ACTIVATEAPP carries a nonzero WParam when the application is being activated; on
            // activation the scanner is claimed again with the configured timeout, but only if it
            // is still enabled, and nothing is done on deactivation. base.WndProc runs for every
            // message.
            if (m.Msg == Win32.WM_ACTIVATEAPP && _scanner != null)
            {
                bool activated = (m.WParam.ToInt32() == 0 ? false : true);
                if (activated && _scanner.DeviceEnabled)
                {
                    _scanner.ClaimDevice(GetScannerTimeout());
                    _scanner.DataEventEnabled = true;
                    _scanner.DecodeData = true;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Retrieves the rescan timeout stored in the configuration file
        /// </summary>
        /// <returns>Time in milliseconds</returns>
        protected int GetScannerTimeout()
        {
            // Fallback of 100 milliseconds, kept when reading or converting the setting throws;
            // the error is only logged, not shown.
            int toReturn = 100;
            try
            {
                // Read from the application-specific settings, section "OPOS Hardware", key
                // "DEVICETIMEOUT"; a setting of "250" makes ClaimDevice wait 250 milliseconds.
                string temp = LocalConfiguration.GetMercurySetting(MercurySettingType.APPLICATION_SPECIFIC, "OPOS Hardware", "DEVICETIMEOUT");
                toReturn = System.Convert.ToInt32(temp);
            }
            catch (Exception er)
            {
                Common.Log.Write(LogLevel.ERROR, "Unable to read scanner timeout configuration {0}", er);
            }
            return toReturn;
        }

        #endregion

		/// <summary>
		/// Opens the truck return list on the given date. The date is set with its change handler
		/// detached, so no route load starts before the lists exist; TruckReturnUI_Load starts the
		/// loads, and the first route load follows once they have arrived.
		/// </summary>
		/// <param name="date">DateTime</param>
		internal TruckReturnUI(DateTime date)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Created before the form is shown; TruckReturnUI_Load, PopulateStore,
			// dtpDate_ValueChanged, Save and SaveTruckReturnCallback all use this one instance.
			_workerTruckReturn = new TruckReturnWorker();

			// With the handler attached, this assignment would parse cboStore.SelectedValue while
			// the store combo has no data source yet.
			this.dtpDate.ValueChanged -= new System.EventHandler(this.dtpDate_ValueChanged);
			this.dtpDate.Value = date;
			this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
			// Seeds the manifest date; PopulateGrid overwrites it with the picker value whenever a
			// load returns rows.
			_delivDate = date;
		}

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

        #region C#TO VBCONVERSIONS
        /// <summary>
        /// Driver column style; InitializeDataGrid puts a combo inside its TextBox, which
        /// PopulateDriver later finds as Controls[0].
        /// </summary>
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        #endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout: besides sizes and texts from the resource file, it wires the grid's
		/// StartEdit, DoubleClick and BeforeScroll, the date picker's ValueChanged and Leave, the
		/// order box's KeyPress and TextChanged, each button's Click and the form's Load, Closing
		/// and SizeChanged handlers, and makes cmdClose the Cancel button so Escape also closes
		/// through TruckReturnUI_Closing.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TruckReturnUI));
            this.cmdClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSearchOrder = new XCtrls.BitmapButton();
            this.txtorderNumber = new System.Windows.Forms.TextBox();
            this.lblorderNum = new System.Windows.Forms.Label();
            this.grdRoutes = new CALBETEC.Mercury.Applications.AppDelivery.MercuryFlexGridBase();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.lblDate = new System.Windows.Forms.Label();
            this.cboStore = new System.Windows.Forms.ComboBox();
            this.lblStore = new System.Windows.Forms.Label();
            this.grdTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdDetails = new System.Windows.Forms.Button();
            this.cmdPrintRoute = new System.Windows.Forms.Button();
            this.cmdRefresh = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdRoutes)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Name = "cmdClose";
            this.helpProvider1.SetShowHelp(this.cmdClose, ((bool)(resources.GetObject("cmdClose.ShowHelp"))));
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnSearchOrder);
            this.groupBox1.Controls.Add(this.txtorderNumber);
            this.groupBox1.Controls.Add(this.lblorderNum);
            this.groupBox1.Controls.Add(this.grdRoutes);
            this.groupBox1.Controls.Add(this.dtpDate);
            this.groupBox1.Controls.Add(this.lblDate);
            this.groupBox1.Controls.Add(this.cboStore);
            this.groupBox1.Controls.Add(this.lblStore);
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // btnSearchOrder
            // 
            resources.ApplyResources(this.btnSearchOrder, "btnSearchOrder");
            this.btnSearchOrder.BorderColor = System.Drawing.Color.Transparent;
            this.btnSearchOrder.FocusRectangleEnabled = true;
            this.btnSearchOrder.Image = null;
            this.btnSearchOrder.ImageBorderColor = System.Drawing.Color.Black;
            this.btnSearchOrder.ImageBorderEnabled = true;
            this.btnSearchOrder.ImageDropShadow = true;
            this.btnSearchOrder.ImageFocused = global::CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16_Focus;
            this.btnSearchOrder.ImageInactive = global::CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16_Disabled;
            this.btnSearchOrder.ImageMouseOver = null;
            this.btnSearchOrder.ImageNormal = global::CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16;
            this.btnSearchOrder.ImagePressed = global::CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16_Press;
            this.btnSearchOrder.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnSearchOrder.InnerBorderColor_Focus = System.Drawing.Color.Transparent;
            this.btnSearchOrder.InnerBorderColor_MouseOver = System.Drawing.Color.Transparent;
            this.btnSearchOrder.Name = "btnSearchOrder";
            this.btnSearchOrder.OffsetPressedContent = true;
            this.helpProvider1.SetShowHelp(this.btnSearchOrder, ((bool)(resources.GetObject("btnSearchOrder.ShowHelp"))));
            this.btnSearchOrder.StretchImage = true;
            this.btnSearchOrder.TextDropShadow = true;
            this.btnSearchOrder.UseVisualStyleBackColor = true;
            this.btnSearchOrder.Click += new System.EventHandler(this.btnSearchOrder_Click);
            // 
            // txtorderNumber
            // 
            resources.ApplyResources(this.txtorderNumber, "txtorderNumber");
            this.txtorderNumber.Name = "txtorderNumber";
            this.helpProvider1.SetShowHelp(this.txtorderNumber, ((bool)(resources.GetObject("txtorderNumber.ShowHelp"))));
            this.txtorderNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtorderNumber_KeyPress);
            this.txtorderNumber.TextChanged += new System.EventHandler(this.txtorderNumber_TextChanged);
            // 
            // lblorderNum
            // 
            resources.ApplyResources(this.lblorderNum, "lblorderNum");
            this.lblorderNum.Name = "lblorderNum";
            this.helpProvider1.SetShowHelp(this.lblorderNum, ((bool)(resources.GetObject("lblorderNum.ShowHelp"))));
            // 
            // grdRoutes
            // 
            this.grdRoutes.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            resources.ApplyResources(this.grdRoutes, "grdRoutes");
            this.grdRoutes.BackColor = System.Drawing.SystemColors.Window;
            this.grdRoutes.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.grdRoutes.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdRoutes.Name = "grdRoutes";
            this.grdRoutes.Rows.Count = 2;
            this.helpProvider1.SetShowHelp(this.grdRoutes, ((bool)(resources.GetObject("grdRoutes.ShowHelp"))));
            this.grdRoutes.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("grdRoutes.Styles"));
            this.grdRoutes.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.grdTableStyle1});
            this.grdRoutes.StartEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdRoutes_StartEdit);
            this.grdRoutes.DoubleClick += new System.EventHandler(this.grdRoutes_DoubleClick);
            this.grdRoutes.BeforeScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.grdRoutes_BeforeScroll);
            // 
            // dtpDate
            // 
            resources.ApplyResources(this.dtpDate, "dtpDate");
            this.dtpDate.Name = "dtpDate";
            this.helpProvider1.SetShowHelp(this.dtpDate, ((bool)(resources.GetObject("dtpDate.ShowHelp"))));
            this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
            this.dtpDate.Leave += new System.EventHandler(this.dtpDate_Leave);
            // 
            // lblDate
            // 
            resources.ApplyResources(this.lblDate, "lblDate");
            this.lblDate.Name = "lblDate";
            this.helpProvider1.SetShowHelp(this.lblDate, ((bool)(resources.GetObject("lblDate.ShowHelp"))));
            // 
            // cboStore
            // 
            this.cboStore.DisplayMember = "STORE_NAME";
            this.cboStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboStore, "cboStore");
            this.cboStore.Name = "cboStore";
            this.helpProvider1.SetShowHelp(this.cboStore, ((bool)(resources.GetObject("cboStore.ShowHelp"))));
            this.cboStore.ValueMember = "ID";
            // 
            // lblStore
            // 
            resources.ApplyResources(this.lblStore, "lblStore");
            this.lblStore.Name = "lblStore";
            this.helpProvider1.SetShowHelp(this.lblStore, ((bool)(resources.GetObject("lblStore.ShowHelp"))));
            // 
            // grdTableStyle1
            // 
            this.grdTableStyle1.DataGrid = null;
            this.grdTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1,
            this.dataGridTextBoxColumn2,
            this.dataGridTextBoxColumn3,
            this.dataGridTextBoxColumn4,
            this.dataGridTextBoxColumn5,
            this.dataGridTextBoxColumn6,
            this.dataGridTextBoxColumn7,
            this.dataGridTextBoxColumn8});
            this.grdTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.grdTableStyle1, "grdTableStyle1");
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn1, "dataGridTextBoxColumn1");
            this.dataGridTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn2, "dataGridTextBoxColumn2");
            this.dataGridTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "hh:mm tt";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn3, "dataGridTextBoxColumn3");
            this.dataGridTextBoxColumn3.NullText = global::CALBETEC.Mercury.Applications.AppDelivery.CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn4, "dataGridTextBoxColumn4");
            this.dataGridTextBoxColumn4.NullText = global::CALBETEC.Mercury.Applications.AppDelivery.CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            this.dataGridTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridTextBoxColumn5
            // 
            this.dataGridTextBoxColumn5.Format = "";
            this.dataGridTextBoxColumn5.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn5, "dataGridTextBoxColumn5");
            this.dataGridTextBoxColumn5.NullText = global::CALBETEC.Mercury.Applications.AppDelivery.CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            this.dataGridTextBoxColumn5.ReadOnly = true;
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "hh:mm tt";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn6, "dataGridTextBoxColumn6");
            this.dataGridTextBoxColumn6.NullText = global::CALBETEC.Mercury.Applications.AppDelivery.CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            // 
            // dataGridTextBoxColumn7
            // 
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn7, "dataGridTextBoxColumn7");
            this.dataGridTextBoxColumn7.NullText = global::CALBETEC.Mercury.Applications.AppDelivery.CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            // 
            // dataGridTextBoxColumn8
            // 
            this.dataGridTextBoxColumn8.Format = "";
            this.dataGridTextBoxColumn8.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn8, "dataGridTextBoxColumn8");
            this.dataGridTextBoxColumn8.ReadOnly = true;
            // 
            // cmdSave
            // 
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.cmdSave.Name = "cmdSave";
            this.helpProvider1.SetShowHelp(this.cmdSave, ((bool)(resources.GetObject("cmdSave.ShowHelp"))));
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdDetails
            // 
            resources.ApplyResources(this.cmdDetails, "cmdDetails");
            this.cmdDetails.Name = "cmdDetails";
            this.helpProvider1.SetShowHelp(this.cmdDetails, ((bool)(resources.GetObject("cmdDetails.ShowHelp"))));
            this.cmdDetails.Click += new System.EventHandler(this.cmdDetails_Click);
            // 
            // cmdPrintRoute
            // 
            resources.ApplyResources(this.cmdPrintRoute, "cmdPrintRoute");
            this.cmdPrintRoute.Name = "cmdPrintRoute";
            this.helpProvider1.SetShowHelp(this.cmdPrintRoute, ((bool)(resources.GetObject("cmdPrintRoute.ShowHelp"))));
            this.cmdPrintRoute.Click += new System.EventHandler(this.cmdPrintRoute_Click);
            // 
            // cmdRefresh
            // 
            resources.ApplyResources(this.cmdRefresh, "cmdRefresh");
            this.cmdRefresh.Name = "cmdRefresh";
            this.helpProvider1.SetShowHelp(this.cmdRefresh, ((bool)(resources.GetObject("cmdRefresh.ShowHelp"))));
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmdDetails);
            this.panel1.Controls.Add(this.cmdClose);
            this.panel1.Controls.Add(this.cmdPrintRoute);
            this.panel1.Controls.Add(this.cmdSave);
            this.panel1.Controls.Add(this.cmdRefresh);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.helpProvider1.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
            // 
            // TruckReturnUI
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox1);
            this.KeyPreview = true;
            this.Name = "TruckReturnUI";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeChanged += new System.EventHandler(this.TruckReturnUI_SizeChanged);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TruckReturnUI_Closing);
            this.Load += new System.EventHandler(this.TruckReturnUI_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdRoutes)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Load and Event Handlers
		/// <summary>
		/// Event handler for the forms load event.
		/// This method initializes the combos and calls
		/// the worker methods to populate combos and 
		/// the datagrid.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void TruckReturnUI_Load(object sender, EventArgs e)
		{

			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Dialog loading.");

				// Disabled here; PopulateGrid's finally enables it again after the first route
				// load, and the error paths below enable it sooner.
				DisableDialog();

				// Both loads run asynchronously and may finish in either order;
				// LoadDeliveryStatusCallback and LoadDriverCallback each check for the other's
				// dataset before starting the route load.
				_workerTruckReturn.LoadNoteCodes(new AsynchronousCallback(this.LoadDeliveryStatusCallback));

                new CommonWorker().LoadEmp(new AsynchronousCallback(this.LoadDriverCallback));

				//Set the help file's keyword
				DeliveryApplicationBase.SetHelpKeyword(this, this.helpProvider1, DeliveryHelpIds.TruckReturn);

				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Dialog loaded.");
			}
			catch (MercuryException me)
			{
				// A failure here shows a message but leaves the form open.
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorLoadDialog);
				Common.Log.Write(LogLevel.ERROR, errorString, me);

				MercuryMessageBox.Show(errorString, this.Text);
				EnableDialog();
				// The dialog becomes usable again, but with no routes loaded only the grid,
				// refresh and close stay on; print, details and save are turned off.
				cmdPrintRoute.Enabled = false;
				cmdDetails.Enabled = false;
				cmdSave.Enabled = false;
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);

				MercuryMessageBox.Show(errorString, this.Text);
				EnableDialog();
				cmdPrintRoute.Enabled = false;
				cmdDetails.Enabled = false;
				cmdSave.Enabled = false;
			}
		}

		/// <summary>
		/// Event handler for the time value changes.
		/// This event is used to determine the whether there is a time conflict.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void dtpLeftTime_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// Marked before the row is touched so that, if the next reload finds no routes,
				// PopulateDriver moves focus to the date picker; the catch blocks clear it again.
				_dateTimeChanged = true;

				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Time left value changed.");
				// Called from the depart-time picker that InitializeDataGrid embeds in the third
				// column style; the edited row is the grid's current row, looked up by its index
				// in the bound table.
				TruckReturnDataset.DeliveryTruckReturnLoadDataTable dt = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
				TruckReturnDataset.DeliveryTruckReturnLoadRow dr = 
					(TruckReturnDataset.DeliveryTruckReturnLoadRow)dt.Rows[grdRoutes.CurrentRowIndex];
				DateTimePicker dtp = (DateTimePicker)sender;
				// Keeps the day from dtpDate and takes only hour and minute from the picker, with
				// seconds zero; a picker reading 2:45:30 PM gives the chosen day at 14:45:00.
				dr.TRUCK_DEPART_DATETIME = new DateTime(dtpDate.Value.Year, dtpDate.Value.Month, dtpDate.Value.Day, dtp.Value.Hour, dtp.Value.Minute, 0);
			}
			catch (MercuryException me)
			{
				_dateTimeChanged = false;
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorStoreCombo);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				_dateTimeChanged = false;
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler for the time value changes.
		/// This event is used to determine the whether there is a time conflict.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void dtpReturnTime_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// Same rebuild as dtpLeftTime_ValueChanged but written into TRUCK_RETURN_DATETIME;
				// unlike that handler, this one does not set _dateTimeChanged.
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Time Returned value changed.");
				TruckReturnDataset.DeliveryTruckReturnLoadDataTable dt = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
				TruckReturnDataset.DeliveryTruckReturnLoadRow dr = 
					(TruckReturnDataset.DeliveryTruckReturnLoadRow)dt.Rows[grdRoutes.CurrentRowIndex];
				DateTimePicker dtp = (DateTimePicker)sender;
				dr.TRUCK_RETURN_DATETIME = new DateTime(dtpDate.Value.Year, dtpDate.Value.Month, dtpDate.Value.Day, dtp.Value.Hour, dtp.Value.Minute, 0);
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorArvDt);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler for the date changed event.
		/// This method sets a value on the current route to
		/// tell the app that the date has been changed but not 
		/// the time.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void dtpDate_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// _delivDate follows the picker at once, so a manifest printed afterwards uses the
				// new day even before the reload returns.
				_dateTimeChanged = true;
				_delivDate = dtpDate.Value;
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Time changed.");
				DisableDialog();
				// Reloads the routes for the new day with the current store and order-number
				// filter; the date is cut to midnight by formatting it as a short date and parsing
				// it back, and the store value is trimmed before int.Parse.
				_workerTruckReturn.LoadTruckReturn(int.Parse(cboStore.SelectedValue.ToString().Trim()), DateTime.Parse(dtpDate.Value.ToShortDateString()), txtorderNumber.Text.ToString(), new AsynchronousCallback(this.LoadTruckReturnCallback));
			}
			catch (MercuryException me)
			{
				// A reload that fails to start re-enables the dialog with print, details and save
				// off, as TruckReturnUI_Load does.
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDt);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
				EnableDialog();
				cmdPrintRoute.Enabled = false;
				cmdDetails.Enabled = false;
				cmdSave.Enabled = false;
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
				EnableDialog();
				cmdPrintRoute.Enabled = false;
				cmdDetails.Enabled = false;
				cmdSave.Enabled = false;
			}
		}

		/// <summary>
		/// This method is used to determine whether a scroll bar 
		/// is visible on a control. It takes a control and loops
		/// through that controls controll looking for VScrollBar;
		/// it then return the visible paramter from that scroll bar.
		/// </summary>
		/// <param name="aControl">Control</param>
		/// <returns>bool</returns>
		private bool IsScrollBarVisible( System.Windows.Forms.Control aControl )
		{
			// Looks only at direct children and matches the exact type VScrollBar, so a subclass
			// or a bar nested deeper is not found; with no match the result is false.
			foreach( Control obj in aControl.Controls )
			{
				if( obj.GetType().Equals( typeof( VScrollBar ) ) ) 
				{
					return obj.Visible;
				}
			}
			return false;
		}

		/// <summary>
		/// Event handler that is used to show route stops.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void grdRoutes_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				// MouseRow > 0 skips the header row; _fromTruckStopDetails is set after the stops
				// dialog closes and cleared by PopulateGrid, so further double-clicks are ignored
				// until the refresh has arrived.
				if (!_fromTruckStopDetails && grdRoutes.MouseRow > 0 )
				{
					Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Openning RouteStops dialog.");
					TruckReturnDataset.DeliveryTruckReturnLoadRow thisRow = null;
					_savedSelection = grdRoutes.CurrentRowIndex;
					TruckReturnDataset.DeliveryTruckReturnLoadDataTable dt = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;

					// A negative CurrentRowIndex means no current row, in which case no dialog
					// opens and no refresh starts.
					if (grdRoutes.CurrentRowIndex > -1)
					{
						thisRow = (TruckReturnDataset.DeliveryTruckReturnLoadRow)dt.Rows[grdRoutes.CurrentRowIndex];
						TruckReturnStopsUI trsUI = new TruckReturnStopsUI(thisRow.ROUTE_ID, thisRow.ROUTE_NAME, txtorderNumber.Text);
						trsUI.ShowDialog(this);
						_fromTruckStopDetails = true;
						// The refresh starts only after the modal stops dialog has closed.
						RefreshData();
					}
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGdRt);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler for the save button.
		/// This methods saves any changes made to the database.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cmdSave_Click(object sender, EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Saving data.");
				// Save reports invalid data itself; only exceptions it rethrows reach the messages
				// below.
				Save();
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorSave);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler that is called to show route stops.
		/// This method gets the currnet row, gets the route detail
		/// and passes the data to the routestop dialog.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cmdDetails_Click(object sender, EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Loading stops.");
				int count = 0;
				TruckReturnDataset.DeliveryTruckReturnLoadDataTable truckReturnSet = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
				// Grid rows 1 to Count map to table rows 0 to Count - 1; the loop stops at the
				// second selected row, so route holds the first selected route and count tells
				// whether there were none, one or several.
				for(int i = 1; i <= truckReturnSet.Rows.Count; i++)
				{
					if(grdRoutes.IsSelected(i))
					{
						count++;
						if(count > 1)
						{
							break;
						}

						route = (TruckReturnDataset.DeliveryTruckReturnLoadRow)truckReturnSet.Rows[i-1];					
					}
				}

				if(count == 1)
				{
					Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Openning RouteStops dialog.");
					TruckReturnStopsUI trsUI = new TruckReturnStopsUI(route.ROUTE_ID, route.ROUTE_NAME, txtorderNumber.Text);
					trsUI.ShowDialog(this);
					// Set so that, if the refresh finds no routes, PopulateDriver puts focus on
					// the date picker.
					_dateTimeChanged = true;
					RefreshData();
				}
				else if(count > 1)
				{
					Common.Log.Write(LogLevel.WARN, "TruckReturn.cs: More than one route selected.");
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGdMRow);
					MercuryMessageBox.Show(errorString, this.Text);
				}
				else
				{
					Common.Log.Write(LogLevel.WARN, "TruckReturn.cs: No route selected.");
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGd1Row);
					MercuryMessageBox.Show(errorString, this.Text);
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDetails);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler that is called when the close button is clicked.
		/// This method closes the dialog.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cmdClose_Click(object sender, EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Closing dialog.");
				// Close raises TruckReturnUI_Closing, which can cancel the close when unsaved
				// edits fail validation.
				this.Close();
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorClose);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler that is called when the print manifest
		/// button is clicked.
		/// This method gets the selected route and passes it to the 
		/// RoutingWorker to be printed.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cmdPrintRoute_Click(object sender, EventArgs e)
		{
			try
			{
				int count = 0;
				// Same selection rule as cmdDetails_Click; route is read again by
				// LoadItemsCallback after two asynchronous loads, so it has to stay the printed
				// route until that callback runs.
				TruckReturnDataset.DeliveryTruckReturnLoadDataTable truckReturnSet = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
				for(int i = 1; i <= truckReturnSet.Rows.Count; i++)
				{
					if(grdRoutes.IsSelected(i))
					{
						count++;
						if(count > 1)
						{
							break;
						}

						route = (TruckReturnDataset.DeliveryTruckReturnLoadRow)truckReturnSet.Rows[i-1];					
					}
				}

				if(count == 1)
				{
					Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Loading stops for route " + route.ROUTE_NAME);
					TruckReturnWorker trw = new TruckReturnWorker();
					// Starts the print chain: LoadTruckStopCallback collects ticket ids and starts
					// the item load, and LoadItemsCallback prints. The dialog is not disabled
					// while this runs.
					trw.LoadTruckStop(route.ROUTE_ID, new AsynchronousCallback(this.LoadTruckStopCallback));
				}
				else if(count > 1)
				{
					Common.Log.Write(LogLevel.WARN, "TruckReturn.cs: More than one route selected.");
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGdMRow);
					MercuryMessageBox.Show(errorString, this.Text);
				}
				else
				{
					Common.Log.Write(LogLevel.WARN, "TruckReturn.cs: No route selected.");
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGd1Row);
					MercuryMessageBox.Show(errorString, this.Text);
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorPrintRoute);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler that is called when the refresh button is clicked.
		/// This method just calls a private method to retrieve data for this dialog.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cmdRefresh_Click(object sender, EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Refreshing data.");
				RefreshData();
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorRefresh);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler that is called when a driver is
		/// selected from the driver combo in the grid.
		/// This method updates the grid to have the drivers name selected.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cboDriver_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				ComboBox cbo = sender as ComboBox;
				// Ignores a cleared selection (-1) and events with no current grid row; otherwise
				// the combo's text and selected id are written into the current row's DRIVER_NAME
				// and DRIVER_ID.
				if (cbo.SelectedIndex >= 0 && grdRoutes.CurrentRowIndex >= 0)
				{
					Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Driver changed.");
					TruckReturnDataset.DeliveryTruckReturnLoadDataTable dt = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
					if (dt != null)
					{
						TruckReturnDataset.DeliveryTruckReturnLoadRow dr = (TruckReturnDataset.DeliveryTruckReturnLoadRow)dt.Rows[grdRoutes.CurrentRowIndex];
						dr.DRIVER_NAME = cbo.Text;
						dr.DRIVER_ID = int.Parse(cbo.SelectedValue.ToString());
					}
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDriverCombo);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// Event handler that is called when a code is
		/// selected from the code combo in the grid.
		/// This method updates the grid to have the code id and code 
		/// description selected.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void cboDeliveryStatus_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				ComboBox noteCodeCombo = sender as ComboBox;
				int selectedIndex = noteCodeCombo.SelectedIndex;
				// Index 0 is the blank item PopulateStatus puts first and means no status:
				// choosing it, or a selection with no row or empty text, clears the description,
				// sets NOTE_CODE_ID to -1 and clears DELIVERY_DATE.
				if (selectedIndex >= 0 && grdRoutes.CurrentRowIndex >= 0)
				{
					Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: DeliveryStatus changed.");
					TruckReturnDataset.DeliveryTruckReturnLoadDataTable dt = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
					if (dt != null)
					{
						TruckReturnDataset.DeliveryTruckReturnLoadRow thisRow = (TruckReturnDataset.DeliveryTruckReturnLoadRow)dt.Rows[grdRoutes.CurrentRowIndex];
						if (selectedIndex > 0)
						{
							StringBuilder newDate = new StringBuilder(string.Empty);
							NoteCodeDataset.DeliveryNoteCodeLoadRow noteCodeRow = null;

							// Items other than the blank one are the note-code rows themselves, so
							// SelectedItem can be cast directly.
							noteCodeRow = (NoteCodeDataset.DeliveryNoteCodeLoadRow)noteCodeCombo.SelectedItem;

							if(noteCodeRow != null && noteCodeCombo.Text.Length > 0)
							{
								thisRow.NOTE_CODE_DESCRIPTION = noteCodeRow.DESCRIPTION;
								thisRow.NOTE_CODE_ID = noteCodeRow.NOTE_CODE_ID;
								
								//Are all remaining orders marked, are so pop up a message letting the user know
								//that all remaing orders will be marked as this delivery status.
								if (noteCodeRow.DELIVERY_STATUS_TYP_ID == 2)
								{
									MercuryMessageBox.Show("All unmarked orders have been marked as delivered in this route.\nAccess the route detail prior to saving if all orders were not delivered.", "Delivery Application", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								}
								else
								{
									// if redeliver is chosen, pop up dialog to change redeliver date.
									if (thisRow.IsDELIVERY_DATENull())
									{
										RedeliverUI redeliv = new RedeliverUI(newDate);
										redeliv.ShowDialog();
									}
									else
									{
										RedeliverUI redeliv = new RedeliverUI(newDate, thisRow.DELIVERY_DATE);
										redeliv.ShowDialog();

									}
									// RedeliverUI writes the chosen date into newDate; if it stays
									// blank the row keeps its delivery date, otherwise the text is
									// parsed with DateTime.Parse in the current culture.
									if (!newDate.ToString().Trim().Equals(string.Empty))
									{
										thisRow.DELIVERY_DATE = DateTime.Parse(newDate.ToString());
									}
								}
								// Reopens editing in column 6 of the selected row once the row has
								// been updated.
								grdRoutes.StartEditing(grdRoutes.RowSel, 6);
							}
							else
							{
								thisRow.NOTE_CODE_DESCRIPTION = string.Empty;
								thisRow.NOTE_CODE_ID = -1;
								thisRow.SetDELIVERY_DATENull();
							}
						}
						else
						{
							thisRow.NOTE_CODE_DESCRIPTION = string.Empty;
							thisRow.NOTE_CODE_ID = -1;
							thisRow.SetDELIVERY_DATENull();
						}
					}
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDriverCombo);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

		/// <summary>
		/// This method handles closing the window. It cancels the close
		/// if the data is invalid. Prompts whether to save the data or just
		/// close if the data is good to go.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">CancelEventArgs</param>
		private void TruckReturnUI_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Saving Data.");
				// Five columns are compared, current against original version: driver id, mileage,
				// return time, status text and depart time; the first difference ends the scan and
				// leads to the save prompt.
				TruckReturnDataset.DeliveryTruckReturnLoadDataTable delTable = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
				bool hasChanges = false;
				for (int i = 0; i < delTable.Rows.Count; i++)
				{
					TruckReturnDataset.DeliveryTruckReturnLoadRow dr = (TruckReturnDataset.DeliveryTruckReturnLoadRow)delTable.Rows[i];
					dr.ClearErrors();
					// A column is compared only when its current value is not null; a null
					// original reads as -1, MinValue or empty text, so mileage typed into an empty
					// row (null to 120) counts as a change, while a value set back to null does
					// not.
					if (dr[delTable.DRIVER_IDColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
					{
						int currentID = -1;
						int originalID = -1;
						if (dr[delTable.DRIVER_IDColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
						{
							currentID = Convert.ToInt32(dr[delTable.DRIVER_IDColumn, System.Data.DataRowVersion.Current]);
						}
						if (dr[delTable.DRIVER_IDColumn, System.Data.DataRowVersion.Original] != System.DBNull.Value)
						{
							originalID = Convert.ToInt32(dr[delTable.DRIVER_IDColumn, System.Data.DataRowVersion.Original]);
						}
						if (currentID != originalID)
						{
							hasChanges = true;
							break;
						}
					}
					if (dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
					{
						int currentTruckMile = -1;
						int originalTruckMile = -1;
						if (dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
						{
							currentTruckMile = Convert.ToInt32(dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Current]);
						}
						if (dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Original] != System.DBNull.Value)
						{
							originalTruckMile = Convert.ToInt32(dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Original]);
						}
						if (currentTruckMile != originalTruckMile)
						{
							hasChanges = true;
							break;
						}
					}

					if (dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
					{
						DateTime currentTruckRDT = DateTime.MinValue;
						DateTime originalTruckRDT = DateTime.MinValue;
						if (dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
						{
							currentTruckRDT = Convert.ToDateTime(dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Current]);
						}
						if (dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Original] != System.DBNull.Value)
						{
							originalTruckRDT = Convert.ToDateTime(dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Original]);
						}
						if (currentTruckRDT != originalTruckRDT)
						{
							hasChanges = true;
							break;
						}
					}
					if (dr[delTable.NOTE_CODE_DESCRIPTIONColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
					{
						string currentNoteCode = string.Empty;
						string originalNoteCode = string.Empty;
						if (dr[delTable.NOTE_CODE_DESCRIPTIONColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
						{
							currentNoteCode = dr[delTable.NOTE_CODE_DESCRIPTIONColumn, System.Data.DataRowVersion.Current].ToString();
						}
						if (dr[delTable.NOTE_CODE_DESCRIPTIONColumn, System.Data.DataRowVersion.Original] != System.DBNull.Value)
						{
							originalNoteCode = dr[delTable.NOTE_CODE_DESCRIPTIONColumn, System.Data.DataRowVersion.Original].ToString();
						}
						if (currentNoteCode != originalNoteCode)
						{
							hasChanges = true;
							break;
						}
					}
					if (dr[delTable.TRUCK_DEPART_DATETIMEColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
					{
						DateTime currentTruckDDT = DateTime.MinValue;
						DateTime originalTruckDDT = DateTime.MinValue;
						if (dr[delTable.TRUCK_DEPART_DATETIMEColumn, System.Data.DataRowVersion.Current] != System.DBNull.Value)
						{
							currentTruckDDT = Convert.ToDateTime(dr[delTable.TRUCK_DEPART_DATETIMEColumn, System.Data.DataRowVersion.Current]);
						}
						if (dr[delTable.TRUCK_DEPART_DATETIMEColumn, System.Data.DataRowVersion.Original] != System.DBNull.Value)
						{
							originalTruckDDT = Convert.ToDateTime(dr[delTable.TRUCK_DEPART_DATETIMEColumn, System.Data.DataRowVersion.Original]);
						}
						if (currentTruckDDT != originalTruckDDT)
						{
							hasChanges = true;
							break;
						}
					}
				}

				if (hasChanges)
				{
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnWarnSaveData);
					// Yes calls Save, whose write is asynchronous, so the form may close before
					// SaveTruckReturnCallback runs; that callback then skips its reload because
					// the form is no longer visible.
					DialogResult result = MercuryMessageBox.Show(errorString, this.Text, MessageBoxButtons.YesNo);
					if (result == DialogResult.Yes)
					{
						Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Saving data.");
						Save();
					}
					else
					{
                        dataValid = true;
					}
				}
				else
				{
					dataValid = true;
				}

				// Closing goes ahead only when dataValid is true. Save sets it when validation
				// passes or the user confirms, and the "No" answer or having no changes sets it
				// too. Otherwise the close is cancelled and the dialog stays open.
				if (!dataValid)
				{
					e.Cancel = true;
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorClose);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				MercuryMessageBox.Show(errorString, this.Text);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}
		#endregion Load and Event Handlers

		#region Methods
		/// <summary>
		/// This method is used by multiple entities to just refresh
		/// the data in this dialog.
		/// </summary>
		private void RefreshData()
		{
			try
			{
				// The route load is asynchronous: this returns once PopulateStore has started it,
				// and the dialog stays disabled until LoadTruckReturnCallback runs.
				DisableDialog();
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Refreshing truck return data.");
				PopulateStore();
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorRefreshData);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				EnableDialog();
				cmdPrintRoute.Enabled = false;
				cmdDetails.Enabled = false;
				cmdSave.Enabled = false;

				// Callers get a MercuryException after the dialog has been re-enabled with print,
				// details and save off; event handlers show its message, and the callbacks that
				// use RefreshData catch it in their own handlers.
				throw new MercuryException(errorString, me);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				EnableDialog();
				cmdPrintRoute.Enabled = false;
				cmdDetails.Enabled = false;
				cmdSave.Enabled = false;

				throw new MercuryException(errorString, ex);
			}
		}

		/// <summary>
		/// This method is used to populate the drop down and call the worker
		/// to begin the load of truck return data.
		/// </summary>
		private void PopulateStore()
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Populating store combo.");
				// A fresh StoreDataset is built on every refresh, and the "All Stores" row with id
				// 0 is inserted at position 0 so it heads the combo list.
				StoreDataset storeData = new StoreDataset();
				StoreDataset.DeliveryStoreLoadDataTable storeTable = storeData.DeliveryStoreLoad;
				DataRow newRow = storeTable.NewDeliveryStoreLoadRow();
				newRow[0] = ALL_STORE_CODE;
				newRow[1] = ALL_STORE;

				storeTable.Rows.InsertAt(newRow, 0);
				// Rebinding replaces the combo's list each time; the id then read from
				// SelectedValue is parsed with int.Parse, so a non-numeric ID would land in the
				// catch below.
				cboStore.DataSource = storeData.DeliveryStoreLoad;
				cboStore.DisplayMember = storeData.DeliveryStoreLoad.STORE_NAMEColumn.ColumnName;
				cboStore.ValueMember = storeData.DeliveryStoreLoad.IDColumn.ColumnName;

				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Calling TruckReturnWorker.LoadTruckReturn() to load truck return data asynchronously.");
				_workerTruckReturn.LoadTruckReturn(int.Parse(cboStore.SelectedValue.ToString()), DateTime.Parse(dtpDate.Value.ToShortDateString()), txtorderNumber.Text.ToString(), new AsynchronousCallback(this.LoadTruckReturnCallback));
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorPopulateStore);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				// Wrapped so RefreshData's own catch can add its message and re-enable the dialog.
				throw new MercuryException(errorString, me);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				throw new MercuryException(errorString, ex);
			}
		}

		/// <summary>
		/// This method populates the driver combo in the grid.
		/// </summary>
		/// <param name="driverData">DriverDataSet</param>
		private void PopulateDriver(EmpDataset driverData)
		{
			// The combo InitializeDataGrid added is the first child of the driver column's
			// TextBox, so InitializeDataGrid must have run first; PopulateGrid keeps that order.
			ComboBox driverCombo = (ComboBox)dataGridTextBoxColumn2.TextBox.Controls[0];
			
			try
			{
				// Items can be cleared only while the combo has no data source; once bound,
				// setting DataSource below replaces the list instead.
				if (driverCombo.DataSource == null)
				{
					driverCombo.Items.Clear();
				}
				
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Populating driver combo.");
				// The handler is off while binding, so selection changes caused by the binding do
				// not write a driver into the current row; the finally block attaches it again
				// even if binding fails.
				driverCombo.SelectedIndexChanged -= new EventHandler(cboDriver_SelectedIndexChanged);
				// A private BindingContext keeps this combo's position independent of other
				// controls bound to the same employee table.
				driverCombo.BindingContext = new BindingContext();
				driverCombo.DataSource = driverData.DeliveryEmpLoad;
				driverCombo.ValueMember = driverData.DeliveryEmpLoad.IDColumn.ColumnName;
				driverCombo.DisplayMember = driverData.DeliveryEmpLoad.NAMEColumn.ColumnName;
			}
			catch (MercuryException ex)
			{
				string errorText = Common.GetErrorDescription(ClientUIError.TruckReturnErrorPopulateDriver);
				Common.Log.Write(LogLevel.ERROR, errorText, ex);
				throw new MercuryException(errorText, ex);
			}
			catch (Exception ex)
			{
				string errorText = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorText, ex);
				throw new MercuryException(errorText, ex);
			}
			finally
			{
				// Column widths and focus are set after every attempt: after a return from the
				// stops dialog, the grid gets focus if it has any route, else the date picker;
				// otherwise the grid gets focus with cell (1, 1) selected when routes exist, or
				// the date picker if the date or a time was just changed.
				this.FormatColumnSizes();
				driverCombo.SelectedIndexChanged += new EventHandler(cboDriver_SelectedIndexChanged);
				if (_fromTruckStopDetails)
				{
					if (_savedSelection + 1 < grdRoutes.Rows.Count)
					{
						grdRoutes.Focus();
					}
					else if (grdRoutes.Rows.Count > 1)
					{
						grdRoutes.Focus();
					}
					else
					{
						dtpDate.Focus();
					}
				}
				else if (grdRoutes.Rows.Count > 1)
				{
					grdRoutes.Focus();
					grdRoutes.Select(1, 1, true);
				}
				else if (_dateTimeChanged)
				{
					dtpDate.Focus();
				}
				// Cleared so the date-picker focus rule applies only to the load that followed the
				// change.
				_dateTimeChanged = false;
			}
		}

		/// <summary>
		/// This method populates the delivery status combo in the grid.
		/// </summary>
		/// <param name="noteCodeData">NoteCodeDataSet</param>
		private void PopulateStatus(NoteCodeDataset noteCodeData)
		{
			// The status combo lives in the eighth column style's TextBox, added there by
			// InitializeDataGrid.
			ComboBox statusCombo = (ComboBox)dataGridTextBoxColumn8.TextBox.Controls[0];
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Populating delivery status combo.");
				statusCombo.SelectedIndexChanged -= new EventHandler(cboDeliveryStatus_SelectedIndexChanged);
				statusCombo.BindingContext = new BindingContext();
				statusCombo.Items.Clear();
				// Items are added directly rather than bound: the blank string first, then each
				// note-code row, so index 0 means no status and index 3 is the third note code.
				statusCombo.Items.Add(string.Empty);

				foreach (NoteCodeDataset.DeliveryNoteCodeLoadRow row in noteCodeData.DeliveryNoteCodeLoad.Rows)
				{
					statusCombo.Items.Add(row);
				}

				statusCombo.ValueMember = noteCodeData.DeliveryNoteCodeLoad.NOTE_CODE_IDColumn.ColumnName;
				statusCombo.DisplayMember = noteCodeData.DeliveryNoteCodeLoad.DESCRIPTIONColumn.ColumnName;
			}
			catch (MercuryException ex)				
			{
				string errorText = "Error populating delivery status in truck return.";
				Common.Log.Write(LogLevel.ERROR, errorText, ex );
				throw new MercuryException(errorText, ex);
			}
			catch (Exception ex)
			{
				string errorText = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorText, ex);
				throw new MercuryException(errorText, ex);
			}
			finally
			{
				statusCombo.SelectedIndexChanged += new EventHandler(cboDeliveryStatus_SelectedIndexChanged);
			}
		}

		/// <summary>
		/// This method populates the grid with passed in data.
		/// </summary>
		/// <param name="truckReturnData">truckReturnData</param>
		private void PopulateGrid(TruckReturnDataset truckReturnData)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Populating data grid");
				TruckReturnDataset.DeliveryTruckReturnLoadDataTable dataTable = truckReturnData.DeliveryTruckReturnLoad;
				// AllowNew false keeps the grid from offering an empty new-route row.
				dataTable.DefaultView.AllowNew = false;
				// The table style applies only when its MappingName equals the bound table's name.
				grdTableStyle1.MappingName = dataTable.TableName;
				grdRoutes.DataSource = dataTable;
				if(dataTable.Rows.Count == 0)
				{
					cmdSave.Enabled = false;
					cmdDetails.Enabled = false;
					cmdPrintRoute.Enabled = false;
					string sMessage = "Order number not found in current routes";
					// The not-found message is shown only when an order number was entered, and is
					// marshalled with Invoke if this runs off the UI thread.
					if(txtorderNumber.Text.Length>0)
					{
						if (this.InvokeRequired)
						{
							DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
							this.Invoke(md, new object[] {this, sMessage, this.Text}); 
						}
						else
						{
							Common.DisplayMessageBox(this, sMessage, this.Text);
						}
					}
				}
				else
				{
					// Manifest date and store text are taken only from a load that returned rows.
					this._delivDate =dtpDate.Value;
					this._store = this.cboStore.Text;
				}
				// Editors are built before the combos are filled, because PopulateStatus and
				// PopulateDriver reach their combos through Controls[0] of the column TextBoxes.
				InitializeDataGrid();

				if (_deliveryStatuses != null)
				{
					PopulateStatus(_deliveryStatuses);
				}
				if (_drivers != null)
				{
					PopulateDriver(_drivers);
				}
				

				grdRoutes.InitDateGrid();
				grdRoutes.Cols[1].AllowEditing = false;
				// Cleared after PopulateDriver has used it for focus, which lets double-clicks
				// open rows again.
				_fromTruckStopDetails = false;
				#region load route from scanning a truck manifest barcode
				if (txtorderNumber.Text.Length > 0)
				{
					// A Rows.Count of 2 is the header plus exactly one route; together with
					// _scannedClickedSearch, set by a scan, by typing into a non-empty order box,
					// or by the search button, the stops dialog for that route opens without a
					// click.
					if ((grdRoutes.Rows.Count.Equals(2)) && _scannedClickedSearch)
					{
						try
						{
							Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Loading stops.");
							int count = 0;
							TruckReturnDataset.DeliveryTruckReturnLoadDataTable truckReturnSet = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
							// This loop finds the route only if its row is selected, which
							// PopulateDriver's Select(1, 1) does when drivers are loaded and the
							// load was not a return from the stops dialog.
							for (int i = 1; i <= truckReturnSet.Rows.Count; i++)
							{
								if (grdRoutes.IsSelected(i))
								{
									count++;
									if (count > 1)
									{
										break;
									}

									route = (TruckReturnDataset.DeliveryTruckReturnLoadRow)truckReturnSet.Rows[i - 1];
								}
							}

							if (count == 1)
							{
								Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Openning RouteStops dialog.");
								TruckReturnStopsUI trsUI = new TruckReturnStopsUI(route.ROUTE_ID, route.ROUTE_NAME, txtorderNumber.Text);
								trsUI.ShowDialog(this);
								_dateTimeChanged = true;
								// Cleared before RefreshData so the reload it starts does not open
								// the dialog again.
								_scannedClickedSearch = false;
								RefreshData();
							}
							else if (count > 1)
							{
								Common.Log.Write(LogLevel.WARN, "TruckReturn.cs: More than one route selected.");
								string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGdMRow);
								MercuryMessageBox.Show(errorString, this.Text);
							}
							else
							{
								Common.Log.Write(LogLevel.WARN, "TruckReturn.cs: No route selected.");
								string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDtGd1Row);
								MercuryMessageBox.Show(errorString, this.Text);
							}
						}
						catch (MercuryException me)
						{
							string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDetails);
							Common.Log.Write(LogLevel.ERROR, errorString, me);
							MercuryMessageBox.Show(errorString, this.Text);
						}
						catch (Exception ex)
						{
							string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
							Common.Log.Write(LogLevel.ERROR, errorString, ex);
							MercuryMessageBox.Show(errorString, this.Text);
						}

					}
				}
				#endregion
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorPopulateGrid);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				throw new MercuryException(errorString, me);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				throw new MercuryException(errorString, ex);
			}
			finally
			{
				// EnableDialog runs on every path, so each completed route load leaves the dialog
				// usable.
				EnableDialog();
			}
		}
        
		/// <summary>
		/// This method is used to save data to the database.
		/// This method validates various fields. It then asks
		/// the user if they wants to save the data if any 
		/// have been determined to be invalid.
		/// </summary>
		private void Save()
		{
			try
			{
				// Starts true; each failing check below sets it false, appends a line made of a
				// newline, three spaces, the route name, a colon and the message to
				// conflictRoutes, and marks the offending column with SetColumnError.
				dataValid = true;
				
				StringBuilder conflictRoutes = new StringBuilder();
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Saving data.");

				TruckReturnDataset.DeliveryTruckReturnLoadDataTable delTable = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;

				for (int i = 0; i < delTable.Rows.Count; i++)
				{
					TruckReturnDataset.DeliveryTruckReturnLoadRow dr = (TruckReturnDataset.DeliveryTruckReturnLoadRow)delTable.Rows[i];
					// Errors from the previous pass are cleared first so only this pass's problems
					// are marked.
					dr.ClearErrors();

					// For rows with an upload status of 5, a changed mileage or return time gives
					// an immediate message naming the route; this check does not change dataValid
					// and does not stop the save.
					if (!dr.IsUPLOAD_STATUS_IDNull() && dr.UPLOAD_STATUS_ID == 5)
					{
						if (!object.Equals(dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Current], dr[delTable.TRUCK_MILAGEColumn, System.Data.DataRowVersion.Original]) 
								|| !object.Equals(dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Current], dr[delTable.TRUCK_RETURN_DATETIMEColumn, System.Data.DataRowVersion.Original]))
						{
							StringBuilder rcErrors = new StringBuilder();
							string rcError = Common.GetErrorDescription(ClientUIError.TruckReturnErrorUserWarnRouteComplete);
							rcErrors.Append(string.Format("{0}: {1}", dr.ROUTE_NAME, rcError));
							MercuryMessageBox.Show(rcErrors.ToString(), this.Text);
						}
					}
                    
					// The entered truck mileage becomes FINISH_MILEAGE and a missing START_MILEAGE
					// is set to 0: no start with 150 entered gives 0 to 150, while a start of 200
					// with 150 entered fails the check below.
					if (!dr.IsTRUCK_MILAGENull())
					{
						if (dr.IsSTART_MILEAGENull())
						{
							dr.START_MILEAGE = 0;
							dr.FINISH_MILEAGE = dr.TRUCK_MILAGE;
						}
						else
						{
							dr.FINISH_MILEAGE = dr.TRUCK_MILAGE;
						}
					}

					if (!dr.IsFINISH_MILEAGENull() && !dr.IsSTART_MILEAGENull() && dr.FINISH_MILEAGE < dr.START_MILEAGE)
					{
						string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorInvalidMileage);
						conflictRoutes.Append(string.Format("\n   {0}: {1}", dr.ROUTE_NAME, errorString));
						dataValid = false;
						dr.SetColumnError(delTable.FINISH_MILEAGEColumn, errorString);
					}

					// These checks run only for rows with a return time: they require a depart
					// time, a delivery status while orders remain, and a mileage.
					if (!dr.IsTRUCK_RETURN_DATETIMENull())
					{
						if (dr.IsTRUCK_DEPART_DATETIMENull())
						{
							string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorNoDepartDate);
							conflictRoutes.Append(string.Format("\n   {0}: {1}", dr.ROUTE_NAME, errorString));
							dataValid = false;
							dr.SetColumnError(delTable.TRUCK_DEPART_DATETIMEColumn, errorString);
						}
						if (dr.IsNOTE_CODE_DESCRIPTIONNull() && dr.ORDERS_REMAINING > 0)
						{
							string verbage = "No Delivery Status has been selected, if you choose \"Yes\" to continue, " + 
							"\n\t  any orders with no delivery status will be put into Follow Up Deliveries.";
							conflictRoutes.Append(string.Format("\n   {0}: {1}", dr.ROUTE_NAME, verbage));
							dataValid = false;
							dr.SetColumnError(delTable.NOTE_CODE_DESCRIPTIONColumn, verbage);
						}
						if (dr.IsTRUCK_MILAGENull())
						{
							string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorNoTruckMileage);
							conflictRoutes.Append(string.Format("\n   {0}: {1}", dr.ROUTE_NAME, errorString));
							dataValid = false;
							dr.SetColumnError(delTable.TRUCK_MILAGEColumn, errorString);
						}
						if (!dr.IsTRUCK_DEPART_DATETIMENull())
						{
							// Depart and return times are moved onto the day shown in dtpDate,
							// keeping hour and minute and dropping seconds, whenever their stored
							// day differs.
							if (dr.TRUCK_DEPART_DATETIME.ToShortDateString().CompareTo(dtpDate.Value.ToShortDateString()) != 0)
							{
								int hour = dr.TRUCK_DEPART_DATETIME.Hour;
								int min = dr.TRUCK_DEPART_DATETIME.Minute;
						
								dr.TRUCK_DEPART_DATETIME = new DateTime(dtpDate.Value.Year, dtpDate.Value.Month, dtpDate.Value.Day, hour, min, 0, 0);
							}
							if (dr.TRUCK_RETURN_DATETIME.ToShortDateString().CompareTo(dtpDate.Value.ToShortDateString()) != 0)
							{
								int hour = dr.TRUCK_RETURN_DATETIME.Hour;
								int min = dr.TRUCK_RETURN_DATETIME.Minute;
								dr.TRUCK_RETURN_DATETIME = new DateTime(dtpDate.Value.Year, dtpDate.Value.Month, dtpDate.Value.Day, hour, min, 0, 0);
							}
						
							// Only times of day are compared, by parsing each short time string
							// onto the same day; departing at 3:10 PM and returning at 1:05 PM is
							// rejected.
							if (DateTime.Parse(dr.TRUCK_DEPART_DATETIME.ToShortTimeString()) > DateTime.Parse(dr.TRUCK_RETURN_DATETIME.ToShortTimeString()))
							{
								string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorDepartLReturn);
								conflictRoutes.Append(string.Format("\n   {0}: {1}", dr.ROUTE_NAME, errorString));
								dataValid = false;
								dr.SetColumnError(delTable.TRUCK_RETURN_DATETIMEColumn, errorString);
							}
						}
						
					
					}
					// Negative mileage is checked for every row, whether or not it has a return
					// time.
					if (!dr.IsTRUCK_MILAGENull() && dr.TRUCK_MILAGE < 0)
					{
						string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorInvalidMileage);
						conflictRoutes.Append(string.Format("\n   {0}: {1}", dr.ROUTE_NAME, errorString));
						dataValid = false;
						dr.SetColumnError(delTable.TRUCK_MILAGEColumn, errorString);
					}
				}

				if (!dataValid)
				{
					string userWarning = string.Format("{0}\n{1}\n\n{2}",
								Common.GetErrorDescription(ClientUIError.TruckReturnErrorUserWarnInvalid),
								conflictRoutes.ToString(),
								Common.GetErrorDescription(ClientUIError.TruckReturnErrorUserWarnInvalidInstructions));
					// No is the default answer. The grid is then rebound to a copy, and
					// ResetDataSet receives the original table, which is what gets saved or shown
					// again.
					DialogResult goodRows = MercuryMessageBox.Show(userWarning, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
					grdRoutes.DataSource = delTable.Copy();
					grdRoutes.ResetDataSet(delTable);
					if (goodRows == DialogResult.Yes)
					{
						for (int i = 0; i < delTable.Rows.Count; i++)
						{
							TruckReturnDataset.DeliveryTruckReturnLoadRow dr = (TruckReturnDataset.DeliveryTruckReturnLoadRow)delTable.Rows[i];
							// Yes saves anyway: the column errors are dropped, the dialog stays
							// disabled until SaveTruckReturnCallback, and dataValid becomes true
							// so TruckReturnUI_Closing lets the form close.
							dr.ClearErrors();
						}
						DisableDialog();
						// false on the first send; SaveTruckReturnCallback sends again with true
						// only after the user agrees to overwrite rows that were changed in the
						// database.
						_workerTruckReturn.SaveTruckReturn((TruckReturnDataset)(delTable.DataSet), false, new AsynchronousCallback(this.SaveTruckReturnCallback));
						dataValid = true;
					}
					else
					{
						// No rebinds the original table so the marked columns are shown, and
						// DialogResult None keeps a modal form open; dataValid stays false, so a
						// close in progress is cancelled.
						this.PopulateGrid((TruckReturnDataset)delTable.DataSet);
						this.DialogResult = DialogResult.None;
					}
				}
				else
				{
					// Valid data goes straight to the asynchronous save, whose result arrives in
					// SaveTruckReturnCallback.
					grdRoutes.DataSource = delTable.Copy();
					grdRoutes.ResetDataSet(delTable);
					DisableDialog();
					_workerTruckReturn.SaveTruckReturn((TruckReturnDataset)(delTable.DataSet), false, new AsynchronousCallback(this.SaveTruckReturnCallback));
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorSave);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				EnableDialog();
				throw new MercuryException(errorString, me);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				EnableDialog();
				throw new MercuryException(errorString, ex);
			}
		}
		#endregion Methods

		#region Callbacks
		/// <summary>
		/// Callback method used to update the data grid
		/// on the thread it was created on.
		/// </summary>
		/// <param name="truckReturnDataSet">TruckReturn</param>
		private delegate void UpdateDataSetDelegate (TruckReturnDataset truckReturnDataSet);

		/// <summary>
		/// Callback method used to update the driver combo
		/// on the thread it was created on.
		/// </summary>
		/// <param name="driverDataSet">Driver</param>
		private delegate void UpdateDriverDelegate (EmpDataset driverDataSet);

		/// <summary>
		/// Callback method used to update the status combo
		/// on the thread it was created on.
		/// </summary>
		/// <param name="noteCodeSet">Note Codes</param>
		private delegate void UpdateStatusDelegate (NoteCodeDataset noteCodeSet);

		/// <summary>
		/// Callback method used to accept the changed values
		/// in the calling methods data table.
		/// </summary>
		private delegate void AcceptChangesToTable();

		/// <summary>
		/// Callback method that is used to update the store data
		/// on the same thread it was created on.
		/// </summary>
		private delegate void UpdateStoreDelegate();

		/// <summary>
		/// Callback method use to determine whether or not the load of truck return data was successful.
		/// 
		/// This method also sets othe values in the store and driver combos by passing parameters to 
		/// the other delegates.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param> 
		/// <param name="data"></param>
		private void LoadTruckReturnCallback(bool success, AsynchronousError error, params object[] data)
		{
			try 
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Recieved callback for LoadTruckReturn.");
				// The worker may call back on another thread; PopulateGrid is then marshalled with
				// Invoke and its finally re-enables the dialog, while on the UI thread
				// EnableDialog is also called directly.
				if (success)
				{
					TruckReturnDataset truckReturnData = (TruckReturnDataset)data[0];
					
					if (grdRoutes.InvokeRequired)
					{
						UpdateDataSetDelegate dfdd = new UpdateDataSetDelegate(this.PopulateGrid);
						this.Invoke(dfdd, new object[] { truckReturnData });
					}
					else
					{
						this.PopulateGrid(truckReturnData);
						EnableDialog();
					}
				}
				else
				{	
					// On failure the grid keeps what it showed and the dialog is re-enabled with
					// print, details and save off; through Invoke these steps run one after
					// another on the UI thread.
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorLoadTruckReturn);
					Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Error loading truck return data.");
					if (this.InvokeRequired)
					{
						DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(md, new object[] {this, errorString, this.Text}); 
						this.Invoke(new MethodInvoker(EnableDialog));
						this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdPrintRoute, false});
						this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdDetails, false});
						this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdSave, false});
						
					}
					else
					{
						Common.DisplayMessageBox(this, errorString, this.Text);
						EnableDialog();
						cmdPrintRoute.Enabled = false;
						cmdDetails.Enabled = false;
						cmdSave.Enabled = false;
					}
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorLoadTruckReturn);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
					this.Invoke(new MethodInvoker(EnableDialog));
					this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdPrintRoute, false});
					this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdDetails, false});
					this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdSave, false});
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
					EnableDialog();
					cmdPrintRoute.Enabled = false;
					cmdDetails.Enabled = false;
					cmdSave.Enabled = false;
				}
				
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
					this.Invoke(new MethodInvoker(EnableDialog));
					this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdPrintRoute, false});
					this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdDetails, false});
					this.Invoke(new EnableControlDelegate(this.EnableControl), new object[] {cmdSave, false});
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
					EnableDialog();
					cmdPrintRoute.Enabled = false;
					cmdDetails.Enabled = false;
					cmdSave.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Callback method used to determine whether or not the load of truck stop data was successful.
		/// 
		/// This method also calls the LoadItems method in the RoutingWorker class. This callback is 
		/// used in the method LoadItemsCallback.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadTruckStopCallback(bool success, AsynchronousError error, params object[] data)
		{
			Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Recieved callback for LoadTruckStop.");
			TruckStopDataset truckStopData;
			ArrayList ticketIDs;
			RoutingWorker routingWorker;
			try
			{
				if(success)
				{
					// Convert call back into dataset
					truckStopData = (TruckStopDataset)data[0];

					// Create an ArrayList
					ticketIDs = new ArrayList();

					// Build array list of ticket ids from the truck stop dataset
					// Print manifest needs these to pass into LoadWorkItems to retrieve item data.
					foreach(TruckStopDataset.DeliveryTruckStopLoadRow row in truckStopData.DeliveryTruckStopLoad.Rows)
					{
						// Ticket ids are collected as strings, in stop-row order, for the item
						// load.
						ticketIDs.Add(row.TICKET_ID.ToString());
					}

					routingWorker = new RoutingWorker();
					// truckStop is stored before LoadItems starts, since LoadItemsCallback reads
					// it.
					truckStop = truckStopData;
					// Call method to open a worker thread and load item information.
					routingWorker.LoadItems(ticketIDs, new AsynchronousCallback(this.LoadItemsCallback));
				}
				else
				{
					string errorString = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadTruckStop);
					Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Error loading truck stop data.");
					if (this.InvokeRequired)
					{
						DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(md, new object[] {this, errorString, this.Text}); 
					}
					else
					{
						Common.DisplayMessageBox(this, errorString, this.Text);
					}
				}
			}
			catch (MercuryException er)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadTruckStop);
				Common.Log.Write(LogLevel.ERROR, errorString, er);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			catch (Exception err)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, err);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			
		}

		/// <summary>
		/// Callback method used to determine whether or not the load of item data was successful.
		/// 
		/// This method populates print manifest with the route data, truck stop data, and item data.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadItemsCallback(bool success, AsynchronousError error, params object[] data)
		{
			ItemDataset itemData;			
			try
			{
				if(success)
				{
					// Convert call back back into dataset
					itemData = (ItemDataset)data[0];
					
					RouteHelper rh = new RouteHelper();
					// Prints with the route chosen in cmdPrintRoute_Click and the date and store
					// text saved by PopulateGrid; the print call runs on the callback's thread,
					// while the message and Activate are marshalled when needed.
					rh.PrintRouteManifest(route, this._delivDate, this._store, itemData, truckStop);

					string successString = Common.GetErrorDescription(ClientUIError.RoutesInProgessPrintManifestSuccess);

					if (this.InvokeRequired)
					{
						DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(md, new object[] {this, successString, this.Text}); 
					}
					else
					{
						Common.DisplayMessageBox(this, successString, this.Text);
					}

					if (this.InvokeRequired)
					{
						// Activate brings the form back to the front after printing and the
						// message.
						this.Invoke(new MethodInvoker(this.Activate));
					}
					else
					{
						this.Activate();
					}
				}
				else
				{
					// A failed item load is turned into an exception so the print-manifest error
					// below is shown.
					throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadItemData));
				}
			}
			catch (MercuryException ex)
			{
				string errorText = Common.GetErrorDescription(ClientUIError.CreateRouteErrorPrintManifest);
				Common.Log.Write(LogLevel.ERROR, errorText, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorText, this.Text});
				}
				else
				{
					Common.DisplayMessageBox(this, errorText, this.Text);
				}
			}
			catch (Exception ex)
			{
				string errorText = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorText, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorText, this.Text});
				}
				else
				{
					Common.DisplayMessageBox(this, errorText, this.Text);
				}
			}
		}

		/// <summary>
		/// Callback method used to determine whether or not the load of driver data was successful.
		/// 
		/// This method also calls PopulateStore to begin the load of truck return data.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadDriverCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Recieved callback for LoadDriver.");
				if (success)
				{
					this._drivers = (EmpDataset)data[0];
				}
				else
				{	
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorLoadDriver);
					Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Error loading driver data.");
					if (this.InvokeRequired)
					{
						DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(md, new object[] {this, errorString, this.Text}); 
					}
					else
					{
						Common.DisplayMessageBox(this, errorString, this.Text);
					}
				}
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorLoadDriver);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			finally
			{
				// Runs after success or failure: the route load starts here only if the note codes
				// have already arrived, otherwise LoadDeliveryStatusCallback starts it when they
				// do; if either load fails, its field stays null and neither callback starts the
				// route load.
				if (this._deliveryStatuses != null)
				{
					if (this.InvokeRequired)
					{
						UpdateStoreDelegate usd = new UpdateStoreDelegate(PopulateStore);
						this.Invoke(usd);
					}
					else
					{
						this.PopulateStore();
					}
				}
			}
		}

		/// <summary>
		/// Callback method used to determine whether or not the load of status data was successful.
		/// 
		/// This method also calls PopulateStore to begin the loading of truck return data.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadDeliveryStatusCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Recieved callback for LoadDeliveryStatus.");
				if (success)
				{
					_deliveryStatuses = (NoteCodeDataset)data[0];
				}
				else
				{	
					string errorString = "Error:";
					Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Error loading delivery status data.");
					if (this.InvokeRequired)
					{
						DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(md, new object[] {this, errorString, this.Text}); 
					}
					else
					{
						Common.DisplayMessageBox(this, errorString, this.Text);
					}
				}
			}
			catch (MercuryException me)
			{
				string errorString = "Error:";
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text}); 
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			finally
			{
				// Mirror of LoadDriverCallback's finally block, with the roles of the two datasets
				// swapped.
				if (this._drivers != null)
				{
					if (this.InvokeRequired)
					{
						UpdateStoreDelegate usd = new UpdateStoreDelegate(PopulateStore);
						this.Invoke(usd);
					}
					else
					{
						this.PopulateStore();
					}
				}
			}
		}

		/// <summary>
		/// Callback method used to determine whether or not the save of truck return data was successful.
		/// 
		/// This method also checks for any unsaved data in the database to determine wheather or not to
		/// refresh the dialog.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void SaveTruckReturnCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "TruckReturn.cs: Received callback for SaveTruckReturn.");
				// A failed save shows a message and re-enables the dialog; the table keeps the
				// user's edits.
				if(!success)
				{
					string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorSave);
					Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Error saving truck return data.");

					if (this.InvokeRequired)
					{
						DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(md, new object[] {this, errorString, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2});

						this.Invoke(new MethodInvoker(this.EnableDialog));
					}
					else
					{
						Common.DisplayMessageBox(this, errorString, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
						this.EnableDialog();
					}
				}
				else
				{
					TruckReturnDataset ds = (TruckReturnDataset)data[0];
					// HasErrors on the returned dataset is taken as a conflict with rows already
					// updated in the database; Yes resends the same dataset with overwrite set,
					// and No shows the returned data in the grid.
					if (ds.HasErrors)
					{
						string errorString = Common.GetErrorDescription(ClientUIError.UIDataUpdated);
						Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Error saving since data in the database has already been updated.");
						DialogResult result;
						if (this.InvokeRequired)
						{
							DelegateButtonMessageBox d = new DelegateButtonMessageBox(Common.DisplayMessageBox);
							result = (DialogResult)this.Invoke(d, new object[] {errorString, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2});
						}
						else
						{
							result = Common.DisplayMessageBox(this, errorString, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
						}

						if (result == DialogResult.Yes)
						{
							Common.Log.Write(LogLevel.ERROR, "TruckReturn.cs: Overwriting truckreturn data in the database.");

							// The overwrite resend goes through the shared worker and comes back
							// to this same callback.
							_workerTruckReturn.SaveTruckReturn(ds, true, new AsynchronousCallback(this.SaveTruckReturnCallback));
						}
						else
						{
							if (grdRoutes.InvokeRequired)
							{
								UpdateDataSetDelegate udsd = new UpdateDataSetDelegate(this.PopulateGrid);
								this.Invoke(udsd, new object[] {ds});
							}
							else
							{
								PopulateGrid(ds);
							}
						}
					}
					else if (this.Visible)
					{
						string errorString = Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved);
						if (this.InvokeRequired)
						{
							// RefreshData only starts the load, so the success message can appear
							// before the grid is refilled.
							this.Invoke(new MethodInvoker(this.RefreshData));

							DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
							this.Invoke(md, new object[] {this, errorString, this.Text});
						}
						else
						{
							this.RefreshData();
							Common.DisplayMessageBox(this, errorString, this.Text);
						}
					}
				}
			}
			catch (MercuryException ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorSave);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text});

					this.Invoke(new MethodInvoker(this.EnableDialog));
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
					EnableDialog();
				}
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				if (this.InvokeRequired)
				{
					DelegateMessageBox md = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(md, new object[] {this, errorString, this.Text});

					this.Invoke(new MethodInvoker(this.EnableDialog));
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
					EnableDialog();
				}
			}
		}
		#endregion Callbacks

		#region DataGrid and Combos
		/// <summary>
		/// This method creates the combos and date pickers to populate the grid.
		/// </summary>
		private void InitializeDataGrid()
		{
			try
			{
				// Builds fresh editors on each call: a driver combo, depart and return time
				// pickers showing hour and minute with AM/PM and up-down buttons, and a status
				// combo, each added into its column's TextBox and brought to the front so it
				// covers that TextBox while editing.
				String timeFormat = "hh:mm tt";

				//Driver combo box in grid
				ComboBox driverCombo = new ComboBox();
				driverCombo.DropDownStyle = ComboBoxStyle.DropDownList;
				driverCombo.SelectedIndexChanged += new EventHandler(this.cboDriver_SelectedIndexChanged);				
				dataGridTextBoxColumn2.NullText = string.Empty;
				dataGridTextBoxColumn2.TextBox.Controls.Add(driverCombo);
				driverCombo.BringToFront();


				//Truck Depart Time
				DateTimePicker dTime = new DateTimePicker();
				dTime.CustomFormat = timeFormat;
				dTime.Format = DateTimePickerFormat.Custom;
				dTime.ShowUpDown = true;
				dTime.ValueChanged += new EventHandler(this.dtpLeftTime_ValueChanged);

				// The column fields are pointed at the grid's live table-style columns at indices
				// 2 and 5 before their pickers are attached.
				dataGridTextBoxColumn3 = (DataGridTextBoxColumn)grdRoutes.TableStyles[0].GridColumnStyles[2];
				dataGridTextBoxColumn3.Format = timeFormat;
				dataGridTextBoxColumn3.NullText = string.Empty;
				dataGridTextBoxColumn3.TextBox.Controls.Add(dTime);
				dTime.BringToFront();

				// Truck Return Time
				dataGridTextBoxColumn6 = (DataGridTextBoxColumn)grdRoutes.TableStyles[0].GridColumnStyles[5];

				DateTimePicker aTime = new DateTimePicker();
				// The return picker starts on the selected day; the depart picker keeps its
				// default value.
				aTime.Value = dtpDate.Value;
				aTime.CustomFormat = timeFormat;
				aTime.Format = DateTimePickerFormat.Custom;
				aTime.ShowUpDown = true;
				aTime.ValueChanged += new EventHandler(this.dtpReturnTime_ValueChanged);

				dataGridTextBoxColumn6.Format = timeFormat;
				dataGridTextBoxColumn6.NullText = string.Empty;
				dataGridTextBoxColumn6.TextBox.Controls.Add(aTime);
				aTime.BringToFront();

				//Status combo box in grid
				ComboBox cboStatus = new ComboBox();
				cboStatus.DropDownStyle = ComboBoxStyle.DropDownList;
				cboStatus.SelectedIndexChanged += new EventHandler(this.cboDeliveryStatus_SelectedIndexChanged);				
				dataGridTextBoxColumn8.NullText = string.Empty;
				dataGridTextBoxColumn8.TextBox.Controls.Add(cboStatus);
				cboStatus.BringToFront();
				
			}
			catch (MercuryException me)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.TruckReturnErrorInitDataGrid);
				Common.Log.Write(LogLevel.ERROR, errorString, me);
				throw new MercuryException(errorString, me);
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				throw new MercuryException(errorString, ex);
			}
		}
		#endregion DataGrid and Combos

		#region Helpers
		/// <summary>
		/// This method is used to enable the dialog and give the cursor its
		/// original look.
		/// </summary>
		private void EnableDialog()
		{
			// Turns on every action; callers that have no data switch print, details and save off
			// again right after.
			grdRoutes.Enabled = true;
			cmdRefresh.Enabled = true;
			cmdPrintRoute.Enabled = true;
			cmdDetails.Enabled = true;
			cmdSave.Enabled = true;
			cmdClose.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// This method is used to disable most of the
		/// controls in the dialog and change the cursor 
		/// to reflect an active process.  
		/// </summary>
		private void DisableDialog()
		{
			// The order box, store combo and date picker stay enabled; txtorderNumber_KeyPress
			// checks for the wait cursor set here to skip a refresh while a load is pending.
			grdRoutes.Enabled = false;
			cmdRefresh.Enabled = false;
			cmdPrintRoute.Enabled = false;
			cmdDetails.Enabled = false;
			cmdSave.Enabled = false;
			cmdClose.Enabled = false;
			this.Cursor = Cursors.WaitCursor;
		}

		/// <summary>
		/// This method is used to make sure the date picker
		/// doesnt allow the user to type in an invalid date.
		/// It remove the valid entry and changes the back date
		/// as appropriate.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dtpDate_Leave(object sender, System.EventArgs e)
		{
			// Detached so a value change caused by the messages below does not start a reload or
			// touch _dateTimeChanged and _delivDate.
			this.dtpDate.ValueChanged -= new System.EventHandler(this.dtpDate_ValueChanged);

			uint WM_KEYDOWN = 0x0100;        
			IntPtr hwnd = dtpDate.Handle;
			// Two key-down messages, codes 37 and then 39, go straight to the picker's window;
			// SendMessage waits for each to be handled, so both finish before the handler is
			// attached again.
			Win32.SendMessage(hwnd.ToInt32() , WM_KEYDOWN, 37, 0);

			Win32.SendMessage(dtpDate.Handle.ToInt32 () , WM_KEYDOWN, 39, 0);

			this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
		}

		/// <summary>
		/// Format the size of the columns in the datagrid.
		/// 
		/// The grid width is split into 15 parts.
		/// Column 1:  Gets one part
		/// Columns 2 to 7:  Get two parts each
		/// Column 8:  Gets the remaining width
		/// All other columns are hidden.
		/// </summary>
		private void FormatColumnSizes()
		{
			// With a 900-pixel grid each part is 60: column 0 gets 0, column 1 gets 60, columns 2
			// to 7 get 120 each, and column 8 gets 900 - 780 - 4 = 116, so any remainder of the
			// integer division ends up in the last column.
			int mGridWidth = grdRoutes.Width - 0;
			int fixedWidth = 0;
			int colCount = 15;
			int currentSize = mGridWidth / colCount;

			foreach (C1.Win.C1FlexGrid.Column col in grdRoutes.Cols)
			{
				if ((int)(col.Index) == 1)
				{
					col.Width = currentSize;
				}
				else if ((int)(col.Index) == 2)
				{
					col.Width = (currentSize * 2);
				}
				else if ((int)(col.Index) == 3)
				{
					col.Width = (currentSize * 2);
				}
                else if ((int)(col.Index) == 4)
                {
                    col.Width = (currentSize * 2);
                }
                else if ((int)(col.Index) == 5)
                {
                    col.Width = (currentSize * 2);
                }
				else if ((int)(col.Index) == 6)
				{
					col.Width = (currentSize * 2);
				}
				else if ((int)(col.Index) == 7)
				{
					col.Width = (currentSize * 2);
				}
				else if((int)(col.Index) == 8)
				{
					col.Width = mGridWidth - fixedWidth - 4;
				}
				else
				{
					col.Width = 0;
				}
				fixedWidth += col.Width;
			}
		}

		/// <summary>
		/// This method is called then the dialogs size is changed.
		/// Its sole purpose is to adjust the size of the columns of the
		/// datagrid so that it maintains its pre-defined size.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void TruckReturnUI_SizeChanged(object sender, EventArgs e)
		{
			this.FormatColumnSizes();
		}

		/// <summary>
		/// This method is used to finish all edits if a 
		/// scrool occurs
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">RangeEventArgs</param>
		private void grdRoutes_BeforeScroll(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			// Ends any open cell editor before the grid scrolls, so an embedded combo or picker is
			// not left over a row that has moved.
			if (grdRoutes.Editor != null)
			{
				grdRoutes.FinishEditing(false);
			}
		}

		/// <summary>
		/// This method is a helper method that is used to enable
		/// either the OK or Cancel button.
		/// </summary>
		/// <param name="control">Control</param>
		/// <param name="enable">bool</param>
		private void EnableControl(Control control, bool enable)
		{
			// Used through EnableControlDelegate with Invoke from the load callbacks; a null
			// control is ignored.
			if (control != null)
			{
				control.Enabled = enable;
			}
		}
        /// <summary>
        /// Method to close the scanner resources
        /// </summary>
        public void DisposeTruckReturn()
        {
            // The scanner is cleared, released and closed before the form itself is disposed; a
            // failure in these calls is logged and disposal still goes ahead.
            if (_scanner != null)
            {
                try
                {
                    _scanner.ClearInput();
                    _scanner.ReleaseDevice();
                    _scanner.Close();
                }
                catch (Exception er)
                {
                    Common.Log.Write(LogLevel.ERROR, "Unable to claim the Bar Code scanner {0}", er);
                }
            }
            base.Dispose();
        }
		#endregion Helpers

		/// <summary>
		/// Blocks editing of the driver cell (column 2) for rows whose READ_ONLY_DRIVER is above 0;
		/// other columns, and rows where the flag is null, edit normally. The row is found by
		/// CurrentRowIndex in the bound table.
		/// </summary>
		private void grdRoutes_StartEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			try
			{
				if (e.Col == 2)  // driver column
				{
					TruckReturnDataset.DeliveryTruckReturnLoadDataTable dt = (TruckReturnDataset.DeliveryTruckReturnLoadDataTable)grdRoutes.DataSource;
					if (dt != null)
					{
						TruckReturnDataset.DeliveryTruckReturnLoadRow dr = (TruckReturnDataset.DeliveryTruckReturnLoadRow)dt.Rows[grdRoutes.CurrentRowIndex];
						if (!dr.IsREAD_ONLY_DRIVERNull() && dr.READ_ONLY_DRIVER > 0)
						{
							/* user cannot edit driver
							   canceling edit so we do not give an edit box
							*/
							e.Cancel = true; 
						}
					}
				}
			}
			catch (Exception ex)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, ex);
				MercuryMessageBox.Show(errorString, this.Text);
			}
		}

        private void txtorderNumber_TextChanged(object sender, EventArgs e)
        {
            // Search is enabled only while the box has text; clearing it reloads the list at once,
            // and the empty text is what PopulateStore passes as the order filter.
            if (txtorderNumber.Text.Length > 0)
            {
                btnSearchOrder.Enabled = true;
            }
            else
            {
                btnSearchOrder.Enabled = false;
                //refresh when user clears text box
                RefreshData();
            }
        }
        /// <summary>
        /// Handles the keypressing in the order number box for the scenario that a bar code is
        /// scanned with an enter key
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">KeyPressEventArgs</param>
        private void txtorderNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any key typed while the box already holds text marks the next load as a search, so a
            // single matching route opens its stops automatically.
            if (txtorderNumber.Text.Length > 0)
            {
                _scannedClickedSearch = true;
            }
            // Enter starts a refresh unless a load is already pending, which DisableDialog signals
            // with the wait cursor.
            if (e.KeyChar == (char)ENTER_KEY && this.Cursor != Cursors.WaitCursor)
            {
                RefreshData();
            }
        }
        /// <summary>
        /// Loads the data when the scroll search is clicked
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventsArgs</param>
        private void btnSearchOrder_Click(object sender, EventArgs e)
        {
            // Marks the load as a search, so PopulateGrid opens the stops dialog when exactly one
            // route matches.
            _scannedClickedSearch = true;
            RefreshData();
        }
	}
}

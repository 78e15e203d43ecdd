/*
 * Runs the main delivery window, which shows per-zone order counts for a chosen store, delivery
 * date and priority filter in a grid. From that window the user opens the routing, truck return,
 * zone, report and GPS loader screens. Main allows one running instance through a named mutex,
 * initializes Common, checks that the map component can be built, authenticates the user from the
 * command line or a login form, and then runs the form. Stores, priorities and zone summaries are
 * all loaded asynchronously by CommonWorker. Each result returns to LoadInfoCallback, which picks
 * a handler by the dataset's type name and marshals it onto the UI thread to fill the combo box,
 * the priority control or the grid. EnableButtons(false) locks the form while a load is
 * outstanding, and PopulateSummary or an error path unlocks it. A timer drives auto refresh; each
 * child-screen handler stops it while the dialog is open and restarts it afterwards if the Auto
 * Refresh menu item is checked.
 */
#region using directives

using System;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Collections; 
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Timers;
using System.Text;
using System.Threading;


using C1.Win.C1FlexGrid;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

#endregion
namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// This class is used to display the "Delivery Snapshot" UI.
	/// </summary>
	internal class DeliverySnapshotUI : DeliveryApplicationBase
	{
		/// <summary>
		/// Folder under Application.StartupPath that holds one subfolder per driver;
		/// DeleteCompletedGPSPhoneRoutes builds GPX file paths beneath it.
		/// </summary>
		private const string GPS_DATA = "\\GPSdata";
		private const string GPS_EXTENSION = ".GPX";

		/// <summary>
		/// Display text of the extra row that PopulateStore inserts at index 0 with ID 0;
		/// RefreshData treats selected index 0 as the all-stores case.
		/// </summary>
		private const string ALL_STORE = "All Stores";

		/// <summary>
		/// Appended to Application.StartupPath and started as a separate process by the GPS Device
		/// toolbar button.
		/// </summary>
		private const string POI_LOADER = "\\PoiLoader.exe";

		// Grid Column Constants
		private const int COL_NOT_DESIGNED = 2;
		/// <summary>
		/// Grid layout used throughout: column 0 holds the zone ID at zero width, column 1 holds
		/// the check box and zone description, columns 2 and 3 hold not-designed and designed
		/// counts, 4 not delivered, 5 routed, 6 on truck, 7 delivered and 8 highest priority; row 0
		/// is the header and row 1 the totals.
		/// </summary>
		private const int COL_DESIGNED = 3;
		private const int COL_ON_TRUCK = 6;
		private const int COL_DELIVERED = 7;

		// auto refresh.
		private System.Timers.Timer _autoRefreshTimer;
		/// <summary>
		/// When the second command-line argument equals this value, StartApplication opens the
		/// routes screen directly instead of this window.
		/// </summary>
		private const string SHOW_ROUTE_PROGRESS = "SHOW_GPS";

		// Delegate used to allow the cross thread calls.
		private delegate void LoadStoreDelegate(StoreDataset storeDataSet);
		/// <summary>
		/// These delegates are passed to Control.Invoke so that dataset results arriving on a
		/// worker thread are applied to controls on the UI thread.
		/// </summary>
		private delegate void LoadListDelegate(ZoneSummaryDataset zoneDataSet);
		// retrieving priority codes
		private delegate void LoadPriorityDelegate(PriorityDataSet priorityDataSet);
		/// <summary>
		/// Lets the auto-refresh timer's Elapsed handler, which runs off the UI thread, invoke
		/// cmdRefresh_Click on the UI thread.
		/// </summary>
		private delegate void CmdRefreshDelegate(System.Object sender, System.EventArgs e);
		
        /// <summary>
        /// Marks that no employee is authenticated yet; StartApplication sets Common.EmployeeID to
        /// this value first and shows the login form if it is still unchanged.
        /// </summary>
        const   int     INVALID_EMPLOYEE_ID = -1;
        const   int     INVALID_USER = -1;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblStoreID;
		private System.Windows.Forms.Button cmdRefresh;
		private System.Windows.Forms.Button cmdCreateRoutes;
		private System.Windows.Forms.Button cmdEscape;
		private System.Windows.Forms.ComboBox cboStoreId;
		private System.Windows.Forms.DateTimePicker dtpDeliveryDate;
		private System.Windows.Forms.CheckBox chkDesignedOnly;
		private System.Windows.Forms.ToolBar tlbDelivery;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.ImageList imgList1;
		private System.Windows.Forms.ToolBarButton tbbFollowUpDeliveries;
		private System.Windows.Forms.ToolBarButton tbbTruckReturn;
		private System.Windows.Forms.ToolBarButton tbbRouteInProgress;
		private System.Windows.Forms.ToolBarButton tbbSavedRoutes;
		private System.Windows.Forms.ToolBarButton tbbReports;
		private System.Windows.Forms.ToolBarButton tbbZones;

		/// <summary>
		/// The values must match the order in which buttons sit in tlbDelivery.Buttons, because
		/// toolBar_ButtonClick and EnableButtons index the collection with them; GPSDevice at 6
		/// exists only after the Load handler appends that button.
		/// </summary>
		private enum ToolBarButton
		{
			TruckReturn = 0,
			RouteInProgress = 1,
			SavedRoutes = 2,
			Reports = 3,
			FollowUpDeliveries = 4,
			Zones = 5,
			GPSDevice = 6
		}
		private System.Windows.Forms.ToolBarButton tbbGPSDevice;
		/// <summary>
		/// Index, not store ID, of the selected store combo entry; PopulateStore reselects it after
		/// the store list is rebuilt.
		/// </summary>
		private int currentStore;
		/// <summary>
		/// Holds the persisted auto-refresh flag that the Load handler reads and
		/// menuItemAutoRefresh_Click saves.
		/// </summary>
		private GeneralSystemConfiguration _systemConfig = new GeneralSystemConfiguration();
		/// <summary>
		/// Cleared by CreateRoutes when the routing screen reports a created route.
		/// </summary>
		private System.Collections.ArrayList _zoneList = new ArrayList();
		private CommonWorker _workerCommon = new CommonWorker();
		/// <summary>
		/// Comma-separated priority IDs from the priority control, or empty for no filter; passed
		/// to every zone summary load and to the routing screen.
		/// </summary>
		private string currentPriority = string.Empty;
		/// <summary>
		/// Supplies the address verification and GPS licence flags and the auto-refresh interval in
		/// minutes.
		/// </summary>
		private ConfigDP _configDP;

		/// <summary>
		/// Set from Common.DeliveryWebAPI each time DeleteCompletedGPSPhoneRoutes runs.
		/// </summary>
		private DPService deliveryService;

		/// <summary>
		/// Failures are logged and shown in a message box instead of being rethrown, so the caller
		/// still receives a form object even when setup failed.
		/// </summary>
		internal DeliverySnapshotUI()
		{
			try
			{
				// Created before InitializeComponent so the configuration object exists before any
				// designer-wired handler can run.
				_configDP = new ConfigDP();
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoading);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container, which owns the image list and main menu created in
			// InitializeComponent.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuRoute;
		private System.Windows.Forms.MenuItem mnuSavedRoutes;
		private System.Windows.Forms.MenuItem mnuRoutingProgress;
		private System.Windows.Forms.MenuItem mnuTruckReturn;
		private System.Windows.Forms.MenuItem mnuFollowUpDeliveries;
		private System.Windows.Forms.MenuItem mnuReport;
		private System.Windows.Forms.MenuItem mnuDeliveryZoneReport;
		private System.Windows.Forms.MenuItem mnuDeliveryReport;
		private System.Windows.Forms.MenuItem mnuDeliveryTripAnalysisReport;
		private System.Windows.Forms.MenuItem mnuDeliveryProblemReport;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuCreateRoutes;
		private System.Windows.Forms.MenuItem mnuRefresh;
		private System.Windows.Forms.MenuItem mnuZones;
		private System.Windows.Forms.MenuItem mnuGPSDevice;
		private System.Windows.Forms.MenuItem mnuContents;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.MenuItem mnuZoneManage;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuFileMenuSeparator;
		private System.Windows.Forms.MenuItem mnuHelpMenuSeparator;
		private System.Windows.Forms.MenuItem mnuEscape;
		private System.Windows.Forms.Button cmdSelectAll;
		private System.Windows.Forms.Button cmdDeSellectAll;
		private System.Windows.Forms.MenuItem mnuSelectAll;
		private System.Windows.Forms.MenuItem mnuDeselectAll;
		private System.Windows.Forms.CheckBox chkEnableMap;
		private C1.Win.C1FlexGrid.C1FlexGrid grdOrders;
		private System.Windows.Forms.MenuItem menuItemAutoRefresh;
		private System.Windows.Forms.Label lblPriority;
		private MultiSelectComboBox _ctlMultiSelectComboBox;
		#region Win32 API support

		
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage( 
								 IntPtr hWnd,  // handle to window
								 uint Msg,     // message
								 uint wParam,  // first message parameter
								 uint lParam   // second message parameter
								 );

		/// <summary>
		/// Main uses these three imports to find an already running instance's window by its title
		/// and bring it to the front.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
		public static extern uint Win32_FindWindow(string className, string windowName);
		[DllImport("User32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
		public static extern uint Win32_ShowWindow(uint hWnd, int command);
		[DllImport("User32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto)]
		public static extern uint Win32_SetForegroundWindow(uint hWnd);
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeliverySnapshotUI));
			this.tlbDelivery = new System.Windows.Forms.ToolBar();
			this.tbbTruckReturn = new System.Windows.Forms.ToolBarButton();
			this.tbbRouteInProgress = new System.Windows.Forms.ToolBarButton();
			this.tbbSavedRoutes = new System.Windows.Forms.ToolBarButton();
			this.tbbReports = new System.Windows.Forms.ToolBarButton();
			this.tbbFollowUpDeliveries = new System.Windows.Forms.ToolBarButton();
			this.tbbZones = new System.Windows.Forms.ToolBarButton();
			this.imgList1 = new System.Windows.Forms.ImageList(this.components);
			this.tbbGPSDevice = new System.Windows.Forms.ToolBarButton();
			this.cboStoreId = new System.Windows.Forms.ComboBox();
			this.dtpDeliveryDate = new System.Windows.Forms.DateTimePicker();
			this.lblStoreID = new System.Windows.Forms.Label();
			this.lblDate = new System.Windows.Forms.Label();
			this.cmdRefresh = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.cmdCreateRoutes = new System.Windows.Forms.Button();
			this.chkDesignedOnly = new System.Windows.Forms.CheckBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuCreateRoutes = new System.Windows.Forms.MenuItem();
			this.mnuRefresh = new System.Windows.Forms.MenuItem();
			this.mnuSelectAll = new System.Windows.Forms.MenuItem();
			this.mnuDeselectAll = new System.Windows.Forms.MenuItem();
			this.menuItemAutoRefresh = new System.Windows.Forms.MenuItem();
			this.mnuFileMenuSeparator = new System.Windows.Forms.MenuItem();
			this.mnuEscape = new System.Windows.Forms.MenuItem();
			this.mnuRoute = new System.Windows.Forms.MenuItem();
			this.mnuTruckReturn = new System.Windows.Forms.MenuItem();
			this.mnuRoutingProgress = new System.Windows.Forms.MenuItem();
			this.mnuSavedRoutes = new System.Windows.Forms.MenuItem();
			this.mnuFollowUpDeliveries = new System.Windows.Forms.MenuItem();
			this.mnuZoneManage = new System.Windows.Forms.MenuItem();
			this.mnuZones = new System.Windows.Forms.MenuItem();
			this.mnuReport = new System.Windows.Forms.MenuItem();
			this.mnuDeliveryZoneReport = new System.Windows.Forms.MenuItem();
			this.mnuDeliveryReport = new System.Windows.Forms.MenuItem();
			this.mnuDeliveryTripAnalysisReport = new System.Windows.Forms.MenuItem();
			this.mnuDeliveryProblemReport = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuContents = new System.Windows.Forms.MenuItem();
			this.mnuHelpMenuSeparator = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.mnuGPSDevice = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkEnableMap = new System.Windows.Forms.CheckBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.cmdSelectAll = new System.Windows.Forms.Button();
			this.cmdDeSellectAll = new System.Windows.Forms.Button();
			this.grdOrders = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.lblPriority = new System.Windows.Forms.Label();
			this._ctlMultiSelectComboBox = new MultiSelectComboBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdOrders)).BeginInit();
			this.SuspendLayout();
			// 
			// tlbDelivery
			// 
			this.tlbDelivery.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbDelivery.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tlbDelivery.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbbTruckReturn,
																						   this.tbbRouteInProgress,
																						   this.tbbSavedRoutes,
																						   this.tbbReports,
																						   this.tbbFollowUpDeliveries,
																						   this.tbbZones});
			this.tlbDelivery.DropDownArrows = true;
			this.tlbDelivery.ImageList = this.imgList1;
			this.tlbDelivery.Location = new System.Drawing.Point(0, 0);
			this.tlbDelivery.Name = "tlbDelivery";
			this.tlbDelivery.ShowToolTips = true;
			this.tlbDelivery.Size = new System.Drawing.Size(796, 29);
			this.tlbDelivery.TabIndex = 0;
			this.tlbDelivery.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.tlbDelivery.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// tbbTruckReturn
			// 
			this.tbbTruckReturn.ImageIndex = 11;
			this.tbbTruckReturn.Name = "tbbTruckReturn";
			this.tbbTruckReturn.Text = "Truck Return";
			// 
			// tbbRouteInProgress
			// 
			this.tbbRouteInProgress.ImageIndex = 1;
			this.tbbRouteInProgress.Name = "tbbRouteInProgress";
			this.tbbRouteInProgress.Text = "Routing Progress";
			// 
			// tbbSavedRoutes
			// 
			this.tbbSavedRoutes.ImageIndex = 2;
			this.tbbSavedRoutes.Name = "tbbSavedRoutes";
			this.tbbSavedRoutes.Text = "Saved Routes";
			// 
			// tbbReports
			// 
			this.tbbReports.ImageIndex = 3;
			this.tbbReports.Name = "tbbReports";
			this.tbbReports.Text = "Reports";
			// 
			// tbbFollowUpDeliveries
			// 
			this.tbbFollowUpDeliveries.ImageIndex = 10;
			this.tbbFollowUpDeliveries.Name = "tbbFollowUpDeliveries";
			this.tbbFollowUpDeliveries.Text = "Follow Up Deliveries";
			// 
			// tbbZones
			// 
			this.tbbZones.ImageIndex = 5;
			this.tbbZones.Name = "tbbZones";
			this.tbbZones.Text = "Zones";
			// 
			// imgList1
			// 
			this.imgList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList1.ImageStream")));
			this.imgList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imgList1.Images.SetKeyName(0, "");
			this.imgList1.Images.SetKeyName(1, "");
			this.imgList1.Images.SetKeyName(2, "");
			this.imgList1.Images.SetKeyName(3, "");
			this.imgList1.Images.SetKeyName(4, "");
			this.imgList1.Images.SetKeyName(5, "");
			this.imgList1.Images.SetKeyName(6, "");
			this.imgList1.Images.SetKeyName(7, "");
			this.imgList1.Images.SetKeyName(8, "");
			this.imgList1.Images.SetKeyName(9, "");
			this.imgList1.Images.SetKeyName(10, "");
			this.imgList1.Images.SetKeyName(11, "");
			this.imgList1.Images.SetKeyName(12, "GPS_First.bmp");
			// 
			// tbbGPSDevice
			// 
			this.tbbGPSDevice.ImageIndex = 12;
			this.tbbGPSDevice.Name = "tbbGPSDevice";
			this.tbbGPSDevice.Text = "GPS Device";
			// 
			// cboStoreId
			// 
			this.cboStoreId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStoreId.Location = new System.Drawing.Point(41, 40);
			this.cboStoreId.Name = "cboStoreId";
			this.cboStoreId.Size = new System.Drawing.Size(208, 21);
			this.cboStoreId.TabIndex = 1;
			this.cboStoreId.SelectedIndexChanged += new System.EventHandler(this.cboStoreId_SelectedIndexChanged);
			// 
			// dtpDeliveryDate
			// 
			this.dtpDeliveryDate.AllowDrop = true;
			this.dtpDeliveryDate.CustomFormat = "MM/dd/YYYY";
			this.dtpDeliveryDate.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.dtpDeliveryDate.Location = new System.Drawing.Point(288, 40);
			this.dtpDeliveryDate.Name = "dtpDeliveryDate";
			this.dtpDeliveryDate.Size = new System.Drawing.Size(185, 20);
			this.dtpDeliveryDate.TabIndex = 3;
			this.dtpDeliveryDate.Value = new System.DateTime(2007, 7, 11, 12, 0, 42, 203);
			this.dtpDeliveryDate.ValueChanged += new System.EventHandler(this.dtpDeliveryDate_ValueChanged);
			this.dtpDeliveryDate.GotFocus += new System.EventHandler(this.dtpDeliveryDate_GotFocus);
			// 
			// lblStoreID
			// 
			this.lblStoreID.Location = new System.Drawing.Point(5, 42);
			this.lblStoreID.Name = "lblStoreID";
			this.lblStoreID.Size = new System.Drawing.Size(48, 16);
			this.lblStoreID.TabIndex = 0;
			this.lblStoreID.Text = "S&tore:";
			// 
			// lblDate
			// 
			this.lblDate.Location = new System.Drawing.Point(257, 42);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(32, 16);
			this.lblDate.TabIndex = 2;
			this.lblDate.Text = "&Date:";
			// 
			// cmdRefresh
			// 
			this.cmdRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdRefresh.Location = new System.Drawing.Point(5, 454);
			this.cmdRefresh.Name = "cmdRefresh";
			this.cmdRefresh.Size = new System.Drawing.Size(80, 25);
			this.cmdRefresh.TabIndex = 7;
			this.cmdRefresh.Text = "Refres&h";
			this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
			// 
			// cmdEscape
			// 
			this.cmdEscape.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdEscape.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdEscape.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmdEscape.Location = new System.Drawing.Point(711, 454);
			this.cmdEscape.Name = "cmdEscape";
			this.cmdEscape.Size = new System.Drawing.Size(80, 25);
			this.cmdEscape.TabIndex = 12;
			this.cmdEscape.Text = "&Escape ";
			this.cmdEscape.Click += new System.EventHandler(this.cmdEscape_Click);
			// 
			// cmdCreateRoutes
			// 
			this.cmdCreateRoutes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdCreateRoutes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmdCreateRoutes.Location = new System.Drawing.Point(110, 10);
			this.cmdCreateRoutes.Name = "cmdCreateRoutes";
			this.cmdCreateRoutes.Size = new System.Drawing.Size(100, 25);
			this.cmdCreateRoutes.TabIndex = 11;
			this.cmdCreateRoutes.Text = "&Create Routes";
			this.cmdCreateRoutes.Click += new System.EventHandler(this.cmdCreateRoutes_Click);
			// 
			// chkDesignedOnly
			// 
			this.chkDesignedOnly.Location = new System.Drawing.Point(655, 41);
			this.chkDesignedOnly.Name = "chkDesignedOnly";
			this.chkDesignedOnly.Size = new System.Drawing.Size(141, 16);
			this.chkDesignedOnly.TabIndex = 6;
			this.chkDesignedOnly.Text = "Designed &Orders Only";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuFile,
																					  this.mnuRoute,
																					  this.mnuZoneManage,
																					  this.mnuReport,
																					  this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuCreateRoutes,
																					this.mnuRefresh,
																					this.mnuSelectAll,
																					this.mnuDeselectAll,
																					this.menuItemAutoRefresh,
																					this.mnuFileMenuSeparator,
																					this.mnuEscape});
			this.mnuFile.Text = "&File";
			// 
			// mnuCreateRoutes
			// 
			this.mnuCreateRoutes.Index = 0;
			this.mnuCreateRoutes.Text = "&Create Routes";
			this.mnuCreateRoutes.Click += new System.EventHandler(this.mnuCreateRoutes_Click);
			// 
			// mnuRefresh
			// 
			this.mnuRefresh.Index = 1;
			this.mnuRefresh.Text = "Re&fresh";
			this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
			// 
			// mnuSelectAll
			// 
			this.mnuSelectAll.Index = 2;
			this.mnuSelectAll.Text = "&Select All";
			this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
			// 
			// mnuDeselectAll
			// 
			this.mnuDeselectAll.Index = 3;
			this.mnuDeselectAll.Text = "D&eselect All";
			this.mnuDeselectAll.Click += new System.EventHandler(this.mnuDeselectAll_Click);
			// 
			// menuItemAutoRefresh
			// 
			this.menuItemAutoRefresh.Index = 4;
			this.menuItemAutoRefresh.Text = "Auto Refresh";
			this.menuItemAutoRefresh.Click += new System.EventHandler(this.menuItemAutoRefresh_Click);
			// 
			// mnuFileMenuSeparator
			// 
			this.mnuFileMenuSeparator.Index = 5;
			this.mnuFileMenuSeparator.Text = "-";
			// 
			// mnuEscape
			// 
			this.mnuEscape.Index = 6;
			this.mnuEscape.Text = "&Exit";
			this.mnuEscape.Click += new System.EventHandler(this.mnuEscape_Click);
			// 
			// mnuRoute
			// 
			this.mnuRoute.Index = 1;
			this.mnuRoute.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuTruckReturn,
																					 this.mnuRoutingProgress,
																					 this.mnuSavedRoutes,
																					 this.mnuFollowUpDeliveries});
			this.mnuRoute.Text = "&Route Management";
			// 
			// mnuTruckReturn
			// 
			this.mnuTruckReturn.Index = 0;
			this.mnuTruckReturn.Text = "&Truck Return";
			this.mnuTruckReturn.Click += new System.EventHandler(this.mnuTruckReturn_Click);
			// 
			// mnuRoutingProgress
			// 
			this.mnuRoutingProgress.Index = 1;
			this.mnuRoutingProgress.Text = "R&outing Progress";
			this.mnuRoutingProgress.Click += new System.EventHandler(this.mnuRoutingProgress_Click);
			// 
			// mnuSavedRoutes
			// 
			this.mnuSavedRoutes.Index = 2;
			this.mnuSavedRoutes.Text = "&Saved Routes";
			this.mnuSavedRoutes.Click += new System.EventHandler(this.mnuSavedRoutes_Click);
			// 
			// mnuFollowUpDeliveries
			// 
			this.mnuFollowUpDeliveries.Index = 3;
			this.mnuFollowUpDeliveries.Text = "Follo&w Up Deliveries";
			this.mnuFollowUpDeliveries.Click += new System.EventHandler(this.mnuFollowUpDeliveries_Click);
			// 
			// mnuZoneManage
			// 
			this.mnuZoneManage.Index = 2;
			this.mnuZoneManage.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.mnuZones});
			this.mnuZoneManage.Text = "Zone &Management";
			// 
			// mnuZones
			// 
			this.mnuZones.Index = 0;
			this.mnuZones.Text = "&Zones";
			this.mnuZones.Click += new System.EventHandler(this.mnuZones_Click);
			// 
			// mnuReport
			// 
			this.mnuReport.Index = 3;
			this.mnuReport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuDeliveryZoneReport,
																					  this.mnuDeliveryReport,
																					  this.mnuDeliveryTripAnalysisReport,
																					  this.mnuDeliveryProblemReport});
			this.mnuReport.Text = "Re&ports";
			// 
			// mnuDeliveryZoneReport
			// 
			this.mnuDeliveryZoneReport.Index = 0;
			this.mnuDeliveryZoneReport.Text = "De&livery Zone Report";
			this.mnuDeliveryZoneReport.Click += new System.EventHandler(this.mnuDeliveryZoneReport_Click);
			// 
			// mnuDeliveryReport
			// 
			this.mnuDeliveryReport.Index = 1;
			this.mnuDeliveryReport.Text = "Del&ivery Report";
			this.mnuDeliveryReport.Click += new System.EventHandler(this.mnuDeliveryReport_Click);
			// 
			// mnuDeliveryTripAnalysisReport
			// 
			this.mnuDeliveryTripAnalysisReport.Index = 2;
			this.mnuDeliveryTripAnalysisReport.Text = "Deli&very Trip Analysis Report";
			this.mnuDeliveryTripAnalysisReport.Click += new System.EventHandler(this.mnuDeliveryTripAnalysisReport_Click);
			// 
			// mnuDeliveryProblemReport
			// 
			this.mnuDeliveryProblemReport.Index = 3;
			this.mnuDeliveryProblemReport.Text = "Delivery &Problem Report";
			this.mnuDeliveryProblemReport.Click += new System.EventHandler(this.mnuDeliveryProblemReport_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 4;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuContents,
																					this.mnuHelpMenuSeparator,
																					this.mnuAbout});
			this.mnuHelp.Text = "He&lp";
			// 
			// mnuContents
			// 
			this.mnuContents.Index = 0;
			this.mnuContents.Text = "Co&ntents";
			this.mnuContents.Click += new System.EventHandler(this.mnuContents_Click);
			// 
			// mnuHelpMenuSeparator
			// 
			this.mnuHelpMenuSeparator.Index = 1;
			this.mnuHelpMenuSeparator.Text = "-";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 2;
			this.mnuAbout.Text = "&About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// mnuGPSDevice
			// 
			this.mnuGPSDevice.Index = -1;
			this.mnuGPSDevice.Text = "";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.cmdCreateRoutes);
			this.groupBox1.Controls.Add(this.chkEnableMap);
			this.groupBox1.Location = new System.Drawing.Point(485, 446);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(220, 40);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			// 
			// chkEnableMap
			// 
			this.chkEnableMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.chkEnableMap.Checked = true;
			this.chkEnableMap.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkEnableMap.Location = new System.Drawing.Point(14, 14);
			this.chkEnableMap.Name = "chkEnableMap";
			this.chkEnableMap.Size = new System.Drawing.Size(92, 16);
			this.chkEnableMap.TabIndex = 12;
			this.chkEnableMap.Text = "Ena&ble Map";
			// 
			// cmdSelectAll
			// 
			this.cmdSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdSelectAll.Location = new System.Drawing.Point(92, 454);
			this.cmdSelectAll.Name = "cmdSelectAll";
			this.cmdSelectAll.Size = new System.Drawing.Size(80, 25);
			this.cmdSelectAll.TabIndex = 8;
			this.cmdSelectAll.Text = "&Select All";
			this.cmdSelectAll.Click += new System.EventHandler(this.cmdSelectAll_Click);
			// 
			// cmdDeSellectAll
			// 
			this.cmdDeSellectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdDeSellectAll.Location = new System.Drawing.Point(180, 454);
			this.cmdDeSellectAll.Name = "cmdDeSellectAll";
			this.cmdDeSellectAll.Size = new System.Drawing.Size(80, 25);
			this.cmdDeSellectAll.TabIndex = 9;
			this.cmdDeSellectAll.Text = "Deselect &All";
			this.cmdDeSellectAll.Click += new System.EventHandler(this.cmdDeSellectAll_Click);
			// 
			// grdOrders
			// 
			this.grdOrders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grdOrders.BackColor = System.Drawing.SystemColors.Window;
			this.grdOrders.ColumnInfo = resources.GetString("grdOrders.ColumnInfo");
			this.grdOrders.ExtendLastCol = true;
			this.grdOrders.ForeColor = System.Drawing.SystemColors.WindowText;
			this.grdOrders.Location = new System.Drawing.Point(8, 72);
			this.grdOrders.Name = "grdOrders";
			this.grdOrders.Rows.Count = 2;
			this.grdOrders.Rows.Fixed = 2;
			this.grdOrders.Size = new System.Drawing.Size(776, 368);
			this.grdOrders.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("grdOrders.Styles"));
			this.grdOrders.TabIndex = 13;
			this.grdOrders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdOrders_MouseDown);
			// 
			// lblPriority
			// 
			this.lblPriority.AutoSize = true;
			this.lblPriority.Location = new System.Drawing.Point(480, 43);
			this.lblPriority.Name = "lblPriority";
			this.lblPriority.Size = new System.Drawing.Size(41, 13);
			this.lblPriority.TabIndex = 4;
			this.lblPriority.Text = "Priorit&y:";
			// 
			// _ctlMultiSelectComboBox
			// 
			this._ctlMultiSelectComboBox.AllItems = ((System.Collections.ArrayList)(resources.GetObject("_ctlMultiSelectComboBox.AllItems")));
			this._ctlMultiSelectComboBox.Location = new System.Drawing.Point(521, 40);
			this._ctlMultiSelectComboBox.Name = "_ctlMultiSelectComboBox";
			this._ctlMultiSelectComboBox.SelectedItems = ((System.Collections.ArrayList)(resources.GetObject("_ctlMultiSelectComboBox.SelectedItems")));
			this._ctlMultiSelectComboBox.Size = new System.Drawing.Size(127, 21);
			this._ctlMultiSelectComboBox.TabIndex = 5;
			this._ctlMultiSelectComboBox.SetWidth(this._ctlMultiSelectComboBox.Size.Width);
			// 
			// DeliverySnapshotUI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(796, 513);
			this.Controls.Add(this.lblPriority);
			this.Controls.Add(this.grdOrders);
			this.Controls.Add(this.chkDesignedOnly);
			this.Controls.Add(this.cmdDeSellectAll);
			this.Controls.Add(this.cmdSelectAll);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.cmdRefresh);
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.cboStoreId);
			this.Controls.Add(this.dtpDeliveryDate);
			this.Controls.Add(this.lblStoreID);
			this.Controls.Add(this.lblDate);
			this.Controls.Add(this.tlbDelivery);
			this.Controls.Add(this._ctlMultiSelectComboBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(804, 540);
			this.Name = "DeliverySnapshotUI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Delivery Snapshot";
			this.Load += new System.EventHandler(this.DeliverySnapshotUI_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdOrders)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{

			// Outer handler for any startup failure; it logs when the log exists and shows a
			// generic error.
			try
			{
				// Enable error logging
				Common.Log = new Log("CALBETEC.Mercury.Applications.AppDelivery.Main()");

				// Ensure single instance of this application.
				bool single = true, isFirstInstance;
				// isFirstInstance comes back false when another process already created the named
				// mutex; because single is true, the test below depends only on that flag.
				Mutex m = new Mutex(single, "AppDeliveryMutex", out isFirstInstance);
				if( !single || !isFirstInstance ) 
				{   
					string genericErrorMsg = Common.GetMessageDescription(ClientUIMessage.DeliveryAppRunning);
					Common.Log.Write(LogLevel.INFO, genericErrorMsg );
                    // The lookup uses the window title, which must stay equal to this form's Text,
                    // "Delivery Snapshot", for the running instance to be found.
                    uint myhWnd = Win32_FindWindow(null, "Delivery Snapshot");
                    if(myhWnd > 0)
                    {
                        Win32_ShowWindow(myhWnd, 1);
                        Win32_SetForegroundWindow(myhWnd);
                    }
				}
				else
				{
					try
					{
						// If initialization fails, a licensing message shows the description
						// dialog and any other failure shows a web-services warning; the
						// application then exits without opening the main window.
						try
						{
							// Initialize common class to hold common data and helpers
							Common.Initialize();
						}
						catch(Exception mexc)
						{
							// The licence case is recognized only by this text appearing in the
							// exception message.
							if(mexc.Message.IndexOf("The module is not licensed.") != -1)
							{
								AppDeliveryDescription addDialog = new AppDeliveryDescription();	
								addDialog.ShowDialog();
							}
							else
							{
								string genericErrorMsg = Common.GetErrorDescription(ClientUIError.ErrorInitializingWebServices);
								Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
								MercuryMessageBox.Show(genericErrorMsg, "CALBETEC Mercury - Delivery Processing", 
									MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							}
							System.Windows.Forms.Application.Exit();
							return;
						}

						// Blocks until the main form closes, because StartApplication ends in
						// Application.Run.
						StartApplication(args);

						System.Windows.Forms.Application.Exit();
					}
					finally
					{
						// Releases the mutex in finally, so ownership is given up whether the
						// application ended normally or threw.
						m.ReleaseMutex();
					}
				}
			}
			catch(Exception mexc)
			{
				// Common.Log can still be null here if the failure happened while the Log itself
				// was being created.
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.ErrorStartDeliveryApplication);
				if(Common.Log != null)
				{
					Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				}                
                Common.DisplayMessageBox(genericErrorMsg, "Error");
            }
		}

		/// <summary>
		/// Verifies the map component, works out the user from the arguments or a login, then runs
		/// either the routes screen or this window as the main form.
		/// </summary>
		private static void StartApplication(string[] args)
		{		
			try
			{
				try
				{
					// Verify that the map component can be created
					CreateRoutesUI jettest = new CreateRoutesUI();
					jettest.Dispose();
					jettest = null;
				}
				catch(Exception vExc)
				{
					string mapNotFound = Common.GetErrorDescription(ClientUIError.ErrorMapPointNotFound);
					Common.Log.Write(LogLevel.ERROR, mapNotFound, vExc);
					MercuryMessageBox.Show(mapNotFound, "CALBETEC Mercury - Delivery Processing", 
						MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return;
				}

				DeliverySnapshotUI deliverySnapshot;
                // Starts unauthenticated so that the login form appears unless the arguments below
                // establish a user.
                Common.EmployeeID = INVALID_EMPLOYEE_ID;

				// Handle command line arguments
				if(args.Length > 0)
				{
					Common.Log.Write(LogLevel.DEBUG, "Authenticating User: {0}", args[0]);
					// args[0] must be a numeric user ID; a non-numeric value throws here and ends
					// up in the general catch below.
					int jetUserID = Convert.ToInt32(args[0]);
					
					// Check to see if an employee id was passed from Order Processing.
					if(args.Length == 1)
					{
						// Pull permissions from database to verify user has valid permissions.
                        Permission[] userPermission = Security.LoadPermissions(jetUserID);
						// With a single argument, the ID is accepted only when the user has at
						// least one delivery permission; otherwise EmployeeID stays invalid and
						// the login form is shown.
						if(UserMeetsMinimumPermissions(userPermission))
						{
							Common.EmployeeID = jetUserID;
							Common.Permissions = userPermission;
						}
					}
					// Handle when Order Processing has requested to view the status of the gps routes
					else if(args[1] == SHOW_ROUTE_PROGRESS)
					{
						// Route-progress mode loads permissions without the minimum-permission
						// check and runs RoutesUI for the current time as the main form.
						Common.EmployeeID = jetUserID;
						Common.Permissions = Security.LoadPermissions(jetUserID);

						RoutesUI routeProgress = new RoutesUI(System.DateTime.Now);
						routeProgress.StartPosition=FormStartPosition.CenterScreen;
						System.Windows.Forms.Application.Run(routeProgress);
						return;
					}				
				}

				// This first instance is used for the HasUserLicense check; if it reports no
				// licence, nothing else runs.
				deliverySnapshot = new DeliverySnapshotUI();
                if (deliverySnapshot.HasUserLicense)
                {
                    bool authenticated = true;

                    if (Common.EmployeeID == INVALID_EMPLOYEE_ID)
                    {
                        MercuryLogin loginForm = new MercuryLogin();
                        loginForm.ShowDialog();

                        // A cancelled or failed login leaves authenticated false, so the
                        // application ends without showing the main window.
                        if (loginForm.DialogResult.Equals(DialogResult.OK))
                        {
                            // Extract permissions from login form.
                            Common.Permissions = loginForm.EmployeePermission;
                            Common.EmployeeID = loginForm.EmployeeID;
                            loginForm.Dispose();
                        }
                        else //login failed
                        {
                            authenticated = false;
                        }
                    }

                    if (authenticated)
                    {
                        // After authentication, the licence-check instance is closed through the
                        // base class's close handler and disposed, and a new form is constructed
                        // for the actual run.
                        deliverySnapshot.MercuryApplicationBase_Closed(deliverySnapshot, new EventArgs());
                        deliverySnapshot.Dispose();
                        deliverySnapshot = new DeliverySnapshotUI();

                        // Applies permission-based enabling before the form is shown.
                        deliverySnapshot.IntializeForm();
                        // Registered before Run so unhandled UI-thread exceptions are logged and
                        // shown through OnThreadException instead of the default dialog.
                        System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
                        System.Windows.Forms.Application.Run(deliverySnapshot);
                    }
                }
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoading);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(genericErrorMsg, "Error");
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(genericErrorMsg, "Error");
			}
		}

		/// <summary>
		/// Logs the sender's type and shows the generic UI error; any exception raised while
		/// reporting is swallowed so the handler itself cannot fail.
		/// </summary>
		internal static void OnThreadException(System.Object sender, ThreadExceptionEventArgs t)
		{
			try
			{
				Common.Log.Write(LogLevel.ERROR, "An OnThreadException occured", sender.GetType().ToString());
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.DisplayMessageBox(genericErrorMsg, "Error");
			}
			catch(Exception) {}
		}
		/// <summary>
		/// Handles the load event of the form.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DeliverySnapshotUI_Load(object sender, System.EventArgs e)
		{
            try 
            {
            // The saved flag is compared lowercased to "true", so both "True" and "true" enable
            // auto refresh.
            menuItemAutoRefresh.Checked = _systemConfig.DeliveryAutoRefreshFlag.ToLower().Equals("true");
			// Images 6 to 9 of the image list become the header icons of the not-designed,
			// designed, on-truck and delivered columns.
			grdOrders.SetCellImage(0, COL_NOT_DESIGNED, (Image) this.imgList1.Images[6]);
			grdOrders.SetCellImage(0, COL_DESIGNED, (Image) this.imgList1.Images[7]);
			grdOrders.SetCellImage(0, COL_ON_TRUCK, (Image) this.imgList1.Images[8]);
			grdOrders.SetCellImage(0, COL_DELIVERED, (Image) this.imgList1.Images[9]);

			grdOrders.Rows[0].Height = 20;

			// ListBox mode lets several rows be highlighted; grdOrders_MouseDown adds its own
			// single-select and check-toggle behaviour on top.
			grdOrders.SelectionMode = SelectionModeEnum.ListBox;
            grdOrders.FocusRect = FocusRectEnum.None;
			// This raises ValueChanged, but the store combo has no selection yet, so RefreshData
			// does nothing until the store list arrives.
			dtpDeliveryDate.Value = System.DateTime.Now;
			EnableButtons(true);

			Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the LoadStore method in Common Worker...");  
			// Both requests run asynchronously and report to LoadInfoCallback in whichever order
			// they finish; the zone summary is requested later by PopulateStore.
			_workerCommon.LoadStore(new AsynchronousCallback(LoadInfoCallback));
            _workerCommon.LoadPriority(new AsynchronousCallback(LoadInfoCallback));


			SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.DeliverySnapShot);

			// The GPS button is appended after the six designer buttons, so it lands at index 6,
			// matching ToolBarButton.GPSDevice.
			if(_configDP.AutoAddressVerification && _configDP.GPSDeviceLicensed)
			{
				System.Windows.Forms.ToolBarButton[] gps = {tbbGPSDevice};
				this.tlbDelivery.Buttons.AddRange(gps);
			}
			// The interval is configured in minutes, so 5 becomes 300000 milliseconds; the timer
			// starts disabled and LoadInfoCallback enables it after the first load if auto refresh
			// is checked.
			_autoRefreshTimer = new System.Timers.Timer(_configDP.DeliveryRefreshInterval * 60000);// minutes to milliseconds.
			_autoRefreshTimer.Elapsed += new ElapsedEventHandler(autoRefreshTimer_Elapsed);
			_autoRefreshTimer.Enabled = false;
            }
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoading);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
		}
		/// <summary>
		/// Fires when the user pushes the toolbar buttons. Handles the loading of all
		/// other screens from the "Main" UI.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Auto refresh is paused while a modal child screen is open and resumed at the end
			// only if the menu item is checked.
			_autoRefreshTimer.Enabled = false;
			try
			{
				Form childForm = null;

				// The clicked button's position in the toolbar collection is matched against the
				// ToolBarButton values.
				switch(tlbDelivery.Buttons.IndexOf(e.Button))
				{
					case (int)ToolBarButton.TruckReturn:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the TruckReturn screen...");
						// Truck return and saved routes use their own dispose methods after the
						// dialog closes, then reactivate this window and reload the grid.
						TruckReturnUI truckReturnForm = new TruckReturnUI(dtpDeliveryDate.Value);
						truckReturnForm.ShowDialog(this);
						// forcing all printers to unload for delegate picking up
						truckReturnForm.DisposeTruckReturn();
						this.Activate();
						RefreshData();  
						break;
					case (int)ToolBarButton.RouteInProgress:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Routes in progress screen...");
						childForm = new RoutesUI(dtpDeliveryDate.Value);
						break;
					case (int)ToolBarButton.SavedRoutes:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the SavedRoutes screen...");
						SelectRoutesNonCompletedUI routesNonCompleted = new SelectRoutesNonCompletedUI(dtpDeliveryDate.Value);
						routesNonCompleted.ShowDialog(this);
						routesNonCompleted.DisposeSelectRoutesNonCompleted();
						this.Activate();
						RefreshData();  
						break;
					case (int)ToolBarButton.Reports:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Reports screen...");
						childForm = new ReportsUI();
						break;
					case (int)ToolBarButton.FollowUpDeliveries:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the FailedDeliveries screen...");
						childForm = new FailedDeliveriesUI();
						break;
					case (int)ToolBarButton.Zones:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the CreateZones screen...");
						childForm = new ZoneCreationUI();
						break;
					case (int)ToolBarButton.GPSDevice:
						Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the GPS Device screen...");
						childForm = null;
						// Completed GPX files are removed before the loader starts; Process.Start
						// returns at once, so the grid is not refreshed for this button.
						DeleteCompletedGPSPhoneRoutes();
						string path = Application.StartupPath + POI_LOADER;
						System.Diagnostics.Process.Start(path);
						break;
				}
				// The remaining screens share this path: they are shown modally, disposed, and
				// followed by a grid reload.
				if(childForm != null)
				{
					childForm.ShowDialog(this);
					childForm.Dispose();
					this.Activate();
					RefreshData();  
				}
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadWindow);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Handles the action items when the store changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cboStoreId_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A negative index, which occurs while the data source is rebuilt, leaves currentStore
			// unchanged, and RefreshData then does nothing.
			if(this.cboStoreId.SelectedIndex >= 0)
			{
					currentStore = cboStoreId.SelectedIndex;
				
			}
			RefreshData();                
		}

		/// <summary>
		/// Handles the action items when the date changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dtpDeliveryDate_ValueChanged(object sender, System.EventArgs e)
		{
			RefreshData();                
		}

		/// <summary>
		/// Handles the Create Routes button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmdCreateRoutes_Click(object sender, System.EventArgs e)
		{
			// Auto refresh is paused while the routing screen is open, in the same way as for the
			// toolbar screens.
			_autoRefreshTimer.Enabled = false;
			try
			{
				CreateRoutes();	
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadCreateRoute);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Asks the delivery web service for completed routes and deletes each route's GPX file
		/// from the driver's folder when it exists.
		/// </summary>
		private void DeleteCompletedGPSPhoneRoutes()
		{
			RouteCompletedDataSet rcds = null;
			string directory = string.Empty;

			deliveryService = Common.DeliveryWebAPI;
			rcds = deliveryService.RouteCompletedLoad();

			foreach(RouteCompletedDataSet.DeliveryRouteCompletedLoadRow drclr in rcds.DeliveryRouteCompletedLoad.Rows)
			{				
				// For a row with DRIVER_NAME "D1" and GPX_FILE "r.gpx" the path is
				// StartupPath\GPSdata\D1\r.gpx; missing files are skipped.
				directory = Application.StartupPath+GPS_DATA+"\\"+drclr.DRIVER_NAME+"\\"+drclr.GPX_FILE;
				if(File.Exists(directory))
				{
					Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Deleting {0} it was completed by GPS Phone...", directory);
					// Attributes are reset to Normal first so a read-only file can still be
					// deleted.
					File.SetAttributes(directory,FileAttributes.Normal);
					File.Delete(directory);
				}
			}
		}

		/// <summary>
		/// Performs the operations necessary for the Create Routes button.
		/// </summary>
		private void CreateRoutes()
		{
			// Collects the checked zones and opens the routing screen when at least one of them
			// has orders that qualify under the designed-only setting.
			int count = 0;
			System.Collections.ArrayList arrZoneList = new ArrayList();

			// Starts after the fixed header and totals rows, so only zone rows are examined.
			for (int intCtr = grdOrders.Rows.Fixed; intCtr < grdOrders.Rows.Count; intCtr++)
			{
				// Each checked zone is passed on as a pair of "true" and the zone ID read from
				// hidden column 0.
				string[] strZone = new string[2];
				if (grdOrders.GetCellCheck(intCtr, 1) == CheckEnum.Checked)
				{
					strZone[0]="true";
					strZone[1]=grdOrders[intCtr, 0].ToString();
					arrZoneList.Add(strZone);
					// With Designed Orders Only checked, a zone counts when its designed cell is
					// not "0"; otherwise it counts when not-designed plus designed is above zero,
					// so 3 not-designed and 0 designed counts only in the second case.
					if((this.chkDesignedOnly.Checked && !grdOrders[intCtr, COL_DESIGNED].ToString().Equals("0"))
						|| (!this.chkDesignedOnly.Checked
						&&(Convert.ToInt32(grdOrders[intCtr, COL_NOT_DESIGNED].ToString()) 
						+ Convert.ToInt32(grdOrders[intCtr, COL_DESIGNED].ToString()))  > 0))
					{
						count++;
					}
				}
			}
			// Checked zones that do not qualify are still passed on, but if none qualify the user
			// is asked to select a zone and no screen opens.
			if(count != 0)
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the CreateRoutes screen...");
				// The store ID comes from the combo's SelectedValue, which is 0 when All Stores is
				// selected.
				CreateRoutesUI createRoutes = new CreateRoutesUI(arrZoneList, Convert.ToInt32(this.cboStoreId.SelectedValue),dtpDeliveryDate.Value, this.chkDesignedOnly.Checked,
					cboStoreId.Text, this.chkEnableMap.Checked, currentPriority );
				createRoutes.ShowDialog(this);
				this.Activate();
				// The zone list is cleared only when the routing screen reports that a route was
				// created; the grid is reloaded either way.
				if (createRoutes.HasRouteCreated())
				{
					_zoneList.Clear();
				}
				RefreshData();  
			}
			else
			{
				Common.DisplayMessageBox(this,Common.GetMessageDescription(ClientUIMessage.DeliverySnapshotMsgSelectZone), this.Text);
			}
		}

		/// <summary>
		/// Performs the operation to end the application.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmdEscape_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Closing the delivery application...");  
                // Closing this form ends Application.Run in StartApplication, which then returns
                // to Main.
                this.Close();
            }
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorEndApplication);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
		}

		/// <summary>
		/// Reloads the store combo box, refreshes the stores and loads the zone summary grid.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmdRefresh_Click(object sender, System.EventArgs e)
		{
			// Reloads the store list first; PopulateStore then calls RefreshData, so one click
			// produces a store reload followed by a zone summary reload.
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the LoadStore method in Common Worker...");  
				_workerCommon.LoadStore(new AsynchronousCallback(LoadInfoCallback));
				// Controls stay disabled until PopulateSummary finishes or an error path
				// re-enables them.
				EnableButtons(false);
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadStore);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
		}


		/// <summary>
		/// Refreshes the data in the datagrid. Called when the date or store number change or the load of the
		/// stores is finished.
		/// </summary>
		private void RefreshData()
		{
			// Requests the zone summary for the selected store, date and priority filter; with no
			// store selected it does nothing.
			try
			{
				System.DateTime chosenDate = dtpDeliveryDate.Value;
				if(cboStoreId.SelectedIndex >= 0)
				{
					// The form is locked here and unlocked by PopulateSummary or by the error
					// handling in LoadInfoCallback.
					EnableButtons(false);
					Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the LoadZoneSummary method in Common Worker...");  
					
					// Index 0 is the inserted All Stores row, so it uses the overload without a
					// store ID; any other row parses its store ID from SelectedValue.
					if(cboStoreId.SelectedIndex != 0)
					{
						_workerCommon.LoadZoneSummary(Int32.Parse(cboStoreId.SelectedValue.ToString()),chosenDate, currentPriority, new AsynchronousCallback(LoadInfoCallback));
					}
					else
					{
						_workerCommon.LoadZoneSummary(chosenDate, currentPriority, new AsynchronousCallback(LoadInfoCallback));
					}
					this.BringToFront();
				}
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadZoneSummary);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
		}

		/// <summary>
		/// Callback function that handles the loading of the store combo box and zone summary grid.
		/// </summary>
		private void LoadInfoCallback(bool success, AsynchronousError error, params object[] data)
		{
			// Shared completion handler for every CommonWorker load; it may run on a worker
			// thread, so each population step is invoked onto the UI thread when required.
			try
			{
				if (success)
				{
					// Dispatch depends on the runtime type name of the first data item; a name not
					// listed below is ignored, and renaming a dataset class would silently skip
					// its handler.
					string objectName = data[0].GetType().Name.ToString();
					switch (objectName)
					{
						case "StoreDataset":
							StoreDataset storeData = (StoreDataset) data[0];
							Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the PopulateStore method...");  

							if (this.InvokeRequired)
							{
								LoadStoreDelegate load = new LoadStoreDelegate(PopulateStore);
								this.Invoke(load, new object[] {storeData});
							} 
							else 
							{
								PopulateStore(storeData);
							}
							break;
						case "PriorityDataSet":
							PriorityDataSet priorityData = (PriorityDataSet) data[0];
							Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the PopulatePriority method...");  

							if (this.InvokeRequired)
							{
								LoadPriorityDelegate load = new LoadPriorityDelegate(PopulatePriority);
								this.Invoke(load, new object[] {priorityData});
							} 
							else 
							{
								PopulatePriority(priorityData);
							}
							break;
						case "ZoneSummaryDataset":
							ZoneSummaryDataset zoneData = (ZoneSummaryDataset) data[0];
							Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the PopulateSummary method...");  

							if (this.InvokeRequired)
							{
								LoadListDelegate load = new LoadListDelegate(PopulateSummary);
								this.Invoke(load, new object[] {zoneData});
							} 
							else 
							{
								PopulateSummary(zoneData);
							}
							break;
					}
				}
				else
				{
					// A failed load is turned into an exception so that it follows the same catch
					// path that shows the message and unlocks the form.
					string genericErrorMsg = "Error loading information for dialog.";
					throw new MercuryException(genericErrorMsg);
				}
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = "Error loading information for dialog.";
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);

				// Both the message box and the re-enable call go through Invoke when the callback
				// is off the UI thread.
				if (this.InvokeRequired)
				{
					DelegateMessageBox mbox = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(mbox, new object[] {this,genericErrorMsg, this.Text});
					EnableControlsDelegate invokeDelegate = new EnableControlsDelegate(EnableButtons);
					this.Invoke(invokeDelegate, new object[] {true});
				} 
				else 
				{
					Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
					EnableButtons(true);
				}
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);

				// Returning from a Threadpool call - it is unable to present messages to the user
				// unless it calls the delegate ;(
				if (this.InvokeRequired)
				{
					DelegateMessageBox mbox = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(mbox, new object[] {this,genericErrorMsg, this.Text});
					EnableControlsDelegate invokeDelegate = new EnableControlsDelegate(EnableButtons);
					this.Invoke(invokeDelegate, new object[] {true});
				} 
				else
				{
					Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
					EnableButtons(true);
				}
			}
			// Runs after every callback, successful or not, which is also how the timer first
			// starts after the Load handler.
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Loads the store data into the combo box.
		/// </summary>
		/// <param name="storeData"></param>
		private void PopulateStore(StoreDataset storeData)
		{
			// The store combo's change handler is detached while the data source and selection are
			// set and reattached in finally, so these programmatic changes do not trigger extra
			// reloads; RefreshData is called once explicitly instead.
			try
			{
			try
			{
				// Avoid change event for programmatic changes
				cboStoreId.SelectedIndexChanged -= new EventHandler(this.cboStoreId_SelectedIndexChanged);

				// Insert 'All Stores' at beginning of dataset.
				DataRow dr = storeData.DeliveryStoreLoad.NewRow();
				// Column 0 holds the ID and column 1 the name, so the inserted row has ID 0 and
				// the All Stores text.
				dr[0] = 0;
				dr[1] = ALL_STORE;
				// Inserting at index 0 is what makes SelectedIndex 0 mean all stores in
				// RefreshData.
				storeData.DeliveryStoreLoad.Rows.InsertAt(dr, 0);

				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Populating the store combo box...");
				cboStoreId.DataSource = storeData.DeliveryStoreLoad;
				cboStoreId.DisplayMember = storeData.DeliveryStoreLoad.STORE_NAMEColumn.ColumnName;
				cboStoreId.ValueMember = storeData.DeliveryStoreLoad.IDColumn.ColumnName;

				// Restores the previous selection; with 5 rows and currentStore 3, index 3 is
				// reselected, and on the first load currentStore is 0, which selects All Stores.
				if (storeData.DeliveryStoreLoad.Rows.Count >= currentStore)
				{
					cboStoreId.SelectedIndex = currentStore;
				}
			
				// Requested explicitly because the change handler is detached at this point.
				RefreshData();                
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorPopulateStore);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
			}
			finally
			{
				// Reattached even when populating failed, so later user selections still reload
				// the grid.
				cboStoreId.SelectedIndexChanged += new EventHandler(this.cboStoreId_SelectedIndexChanged);
			}
		}
		// load priority dataset
		private void PopulatePriority(PriorityDataSet priorityData)
		{
            // Fills the priority control with one item per priority ID, keeping the description of
            // the first row seen for each ID.
            ArrayList listAllItems = new ArrayList();
			try
			{
                foreach (DataRowView drv in priorityData.DELIVERY_PRIORITY_CODE.DefaultView)
                {
					//check for duplicates since the view is distinced on 2 colums (DELIVERY_PRIORITY_CODE = PRINT_DESCRIPTION)
                    SingleMultiSelectComboBoxItem comboItem = new SingleMultiSelectComboBoxItem();
                    comboItem.ID = (int)drv["ID"];
					comboItem.Description = (string)drv["PRINT_DESCRIPTION"];
					bool found = false;
                    
					// Linear search of the items already added; a row whose ID is already present
					// is dropped.
					for(int i=0;i<listAllItems.Count;i++)
					{
						SingleMultiSelectComboBoxItem compItem = (SingleMultiSelectComboBoxItem)listAllItems[i];
						if(compItem.ID == comboItem.ID)
						{
							found = true;
							break;
						}
					}

                    if (!found)
						listAllItems.Add(comboItem);
					
                }
                //load the priority control
                this._ctlMultiSelectComboBox.AllItems = listAllItems;
                // LoadPriority is requested only from the Load handler, so in this window this
                // subscription is made once per successful priority load.
                this._ctlMultiSelectComboBox.MultiSelectComboBoxCustomEvent += new ListBoxVisibleHandler(_ctlMultiSelectComboBox_SelectionChanged);
            }
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorPopulatePriority);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
		}

		/// <summary>
		/// Populates the zone summary grid with the information from the database.
		/// </summary>
		/// <param name="zoneSummaryData"></param>
		private void PopulateSummary(ZoneSummaryDataset zoneSummaryData)
		{
			// Shrinks the grid back to its two fixed rows before refilling; column 0 keeps the
			// zone IDs but has zero width.
			this.grdOrders.Rows.Count = 2;
			this.grdOrders.Cols[0].Width = 0;

			Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Populating the zone summary in the list view...");  

			string zoneDescription;
			int totNotDesigned = 0;
			int totDesigned = 0;
			int totNotDelivered = 0;
			int totRouted = 0;
			int totOnTruck = 0;
			int totDelivered = 0;

			int intRowCount = 2;
			// Two fixed rows plus one per zone, so 4 zones give 6 grid rows; with no zones the
			// totals row is cleared instead.
			int intRow = zoneSummaryData.DeliveryZoneSummaryLoad.Rows.Count + 2;
			if(intRow > 2)
			{
				// Only column 1 with the zone check boxes is editable, and the totals row is
				// locked.
				this.grdOrders.Rows.Count = intRow;
			(this.grdOrders.Cols[0]).AllowEditing = false;
			(this.grdOrders.Cols[1]).AllowEditing = true;
			(this.grdOrders.Cols[2]).AllowEditing = false;
			(this.grdOrders.Cols[3]).AllowEditing = false;
			(this.grdOrders.Cols[4]).AllowEditing = false;
			(this.grdOrders.Cols[5]).AllowEditing = false;
			(this.grdOrders.Cols[6]).AllowEditing = false;
			(this.grdOrders.Cols[7]).AllowEditing = false;
			(this.grdOrders.Rows[1]).AllowEditing = false;
			this.grdOrders.AllowSorting = AllowSortingEnum.SingleColumn;

			// The first pass sums every count into the totals row and the second pass writes one
			// row per zone.
			foreach (ZoneSummaryDataset.DeliveryZoneSummaryLoadRow dr in zoneSummaryData.DeliveryZoneSummaryLoad.Rows)
			{
				totNotDesigned += dr.NOT_DESIGNED;
				totDesigned += dr.DESIGNED;
				totNotDelivered += dr.NOT_DELIVERED;
				totRouted += dr.ROUTED;
				totOnTruck += dr.ON_TRUCK;
				totDelivered += dr.DELIVERED;
			}

			this.grdOrders[1, 1] = "TOTALS:";
			this.grdOrders[1, COL_NOT_DESIGNED] = totNotDesigned.ToString();
			this.grdOrders[1, COL_DESIGNED] = totDesigned.ToString();
			this.grdOrders[1, 4] = totNotDelivered.ToString();
			this.grdOrders[1, 5] = totRouted.ToString();
			this.grdOrders[1, COL_ON_TRUCK] = totOnTruck.ToString();
			this.grdOrders[1, COL_DELIVERED] = totDelivered.ToString();

			foreach (ZoneSummaryDataset.DeliveryZoneSummaryLoadRow dr in zoneSummaryData.DeliveryZoneSummaryLoad.Rows)
			{
				zoneDescription = String.Empty;
				
				// A zone with a code shows as "North (N1)"; a null or blank code shows the name
				// alone.
				if (dr.IsDELIVERY_ZONE_CODENull()|| dr.DELIVERY_ZONE_CODE.Trim().Equals(""))
				{
					zoneDescription = dr.ZONE_NAME;
				}
				else
				{
					zoneDescription = dr.ZONE_NAME + " (" + dr.DELIVERY_ZONE_CODE + ")";
				}
				// CreateRoutes reads this hidden zone ID back for each checked row.
				grdOrders[intRowCount, 0] = dr.ZONE_ID.ToString();
				grdOrders[intRowCount, 1] = zoneDescription; 
				// Every reload clears all zone check boxes.
				grdOrders.SetCellCheck(intRowCount, 1, CheckEnum.Unchecked);
				grdOrders[intRowCount, COL_NOT_DESIGNED] = dr.NOT_DESIGNED.ToString();
				grdOrders[intRowCount, COL_DESIGNED] = dr.DESIGNED.ToString();
				grdOrders[intRowCount, 4] = dr.NOT_DELIVERED.ToString();
				grdOrders[intRowCount, 5] = dr.ROUTED.ToString();
				grdOrders[intRowCount, COL_ON_TRUCK] = dr.ON_TRUCK.ToString();
				grdOrders[intRowCount, COL_DELIVERED] = dr.DELIVERED.ToString();
				// Line breaks in the priority text are replaced by spaces so the cell shows on one
				// line.
				grdOrders[intRowCount, 8] = dr.HIGHEST_PRIORITY.ToString().Replace("\n", " ");
				intRowCount ++;
			}
			
            grdOrders.Select(1, COL_NOT_DESIGNED);
			}
			else
			{
				grdOrders.Rows[1].Clear(ClearFlags.Content);
			}
			// Unlocks the form after both the filled and the empty cases.
			EnableButtons(true);
			cboStoreId.Focus();
		}

		/// <summary>
		/// Called by StartApplication before Run so controls reflect the user's permissions on
		/// first display.
		/// </summary>
		internal void IntializeForm()
		{
			EnableButtons(true);           
		}

		/// <summary>
		/// Enables and disables the entire form.
		/// </summary>
		/// <param name="enable"></param>
		private void EnableButtons(bool enable)
		{
			// enable gates everything; permission-bound items also need HasPermission, so with
			// enable true but zone access NONE, the Zones button and menu stay disabled.
			tlbDelivery.Enabled = enable;
			cmdCreateRoutes.Enabled =  enable && HasPermission(MercuryResource.DELIVERY_ROUTES);
			cmdEscape.Enabled = enable;
			cmdRefresh.Enabled = enable;
			dtpDeliveryDate.Enabled = enable;
			cboStoreId.Enabled = enable;
			cmdSelectAll.Enabled = enable;
			cmdDeSellectAll.Enabled = enable;
			chkEnableMap.Enabled = enable;
			chkDesignedOnly.Enabled = enable;

			// Buttons are indexed through the ToolBarButton values; the optional GPS button is not
			// changed here, so it stays enabled while other controls are disabled.
			tlbDelivery.Buttons[(int)ToolBarButton.FollowUpDeliveries].Enabled = enable && HasPermission(MercuryResource.DELIVERY_FOLLOW_UP);
			tlbDelivery.Buttons[(int)ToolBarButton.RouteInProgress].Enabled =  enable && HasPermission(MercuryResource.DELIVERY_MONITOR);
			tlbDelivery.Buttons[(int)ToolBarButton.SavedRoutes].Enabled = enable && HasPermission(MercuryResource.DELIVERY_ROUTES);
			tlbDelivery.Buttons[(int)ToolBarButton.TruckReturn].Enabled = enable && HasPermission(MercuryResource.DELIVERY_RETURN);
			tlbDelivery.Buttons[(int)ToolBarButton.Zones].Enabled = enable && HasPermission(MercuryResource.DELIVERY_ZONES);
			tlbDelivery.Buttons[(int)ToolBarButton.Reports].Enabled = enable && HasPermission(MercuryResource.DELIVERY_REPORTS);
			// Enable/Disable the top level menu
			mnuReport.Enabled = enable && HasPermission(MercuryResource.DELIVERY_REPORTS);

			// Enable/Disable the File menu
			mnuFile.Enabled = enable;
			mnuCreateRoutes.Enabled = enable && HasPermission(MercuryResource.DELIVERY_ROUTES);
			mnuRefresh.Enabled = enable;
			
			mnuEscape.Enabled = enable;          

			// Enable/Disable the Route Management menu              
			mnuRoute.Enabled = enable;
			mnuTruckReturn.Enabled = enable && HasPermission(MercuryResource.DELIVERY_RETURN);
			mnuRoutingProgress.Enabled = enable && HasPermission(MercuryResource.DELIVERY_MONITOR);
			mnuSavedRoutes.Enabled = enable && HasPermission(MercuryResource.DELIVERY_ROUTES);
			mnuFollowUpDeliveries.Enabled = enable && HasPermission(MercuryResource.DELIVERY_FOLLOW_UP);
			mnuZoneManage.Enabled = enable && HasPermission(MercuryResource.DELIVERY_ZONES);

			// Enable/Disable the Help menu
			mnuHelp.Enabled = enable;
			mnuContents.Enabled = enable;
			mnuAbout.Enabled = enable;

			// The wait cursor marks the locked state while a load is outstanding.
			if(enable)
			{
				this.Cursor = Cursors.Default;
			}
			else
			{
				this.Cursor = Cursors.WaitCursor;
			}
		}
		
		
		/// <summary>
		/// The first permission entry for the resource decides the result; a missing entry, null
		/// permissions or an exception during the scan gives false.
		/// </summary>
		private bool HasPermission(MercuryResource mercuryResource)
		{
			if (Common.Permissions != null)
			{
				try
				{
					for(int i = 0; i < Common.Permissions.Length; i++)
					{
						if(Common.Permissions[i].MercuryResourceID == mercuryResource)
						{
							return ! (Common.Permissions[i].Access == PermissionLevel.NONE);
						}
					}
				}
				catch(Exception ex)
				{
					string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
					Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				}
			}
			return false;
		}

		/// <summary>
		/// Same closing behaviour as the Escape button.
		/// </summary>
		private void mnuEscape_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Closing the delivery application...");  
                this.Close();
            }
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorEndApplication);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
		}

		/// <summary>
		/// Same behaviour as the Refresh button: store reload first, zone summary after.
		/// </summary>
		private void mnuRefresh_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Calling the LoadStore method in Common Worker...");  
				_workerCommon.LoadStore(new AsynchronousCallback(LoadInfoCallback));
				EnableButtons(false);
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadStore);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
				EnableButtons(true);
			}
		}

		/// <summary>
		/// Menu version of the Truck Return toolbar path, including the pause and resume of auto
		/// refresh.
		/// </summary>
		private void mnuTruckReturn_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the TruckReturn screen...");
				TruckReturnUI truckReturnForm = new TruckReturnUI(dtpDeliveryDate.Value);
				truckReturnForm.ShowDialog(this);
				// forcing all printers to unload for delegate picking up
				truckReturnForm.DisposeTruckReturn();
				this.Activate();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadWindow);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
}

		/// <summary>
		/// Menu version of the Routing Progress toolbar path.
		/// </summary>
		private void mnuRoutingProgress_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Routes in progress screen...");
				Form childForm = new RoutesUI(dtpDeliveryDate.Value);
				childForm.ShowDialog(this);
				this.Activate();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadWindow);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Menu version of the Create Routes button.
		/// </summary>
		private void mnuCreateRoutes_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				CreateRoutes();	
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadCreateRoute);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Menu version of the Saved Routes toolbar path.
		/// </summary>
		private void mnuSavedRoutes_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the SavedRoutes screen...");
				SelectRoutesNonCompletedUI routesNonCompleted = new SelectRoutesNonCompletedUI(dtpDeliveryDate.Value);
				routesNonCompleted.ShowDialog(this);
				routesNonCompleted.DisposeSelectRoutesNonCompleted();
				this.Activate();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadWindow);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Menu version of the Follow Up Deliveries toolbar path.
		/// </summary>
		private void mnuFollowUpDeliveries_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the FailedDeliveries screen...");
				Form childForm = new FailedDeliveriesUI();
				childForm.ShowDialog(this);
				this.Activate();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadWindow);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Menu version of the Zones toolbar path.
		/// </summary>
		private void mnuZones_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the CreateZones screen...");
				Form childForm = new ZoneCreationUI();
				childForm.ShowDialog(this);
				this.Activate();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadWindow);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Each report menu item creates a reports screen and calls its method for one report,
		/// without showing that screen modally here, then reloads the grid.
		/// </summary>
		private void mnuDeliveryZoneReport_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Reports screen...");
				ReportsUI childForm = new ReportsUI();
				childForm.DeliveryZoneSelected();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.ReportsUIErrorOpenReport);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		private void mnuDeliveryReport_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Reports screen...");
				ReportsUI childForm = new ReportsUI();
				childForm.DeliverySelected();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.ReportsUIErrorOpenReport);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		private void mnuDeliveryTripAnalysisReport_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Reports screen...");
				ReportsUI childForm = new ReportsUI();
				childForm.DeliveryTripAnalysisSelected();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.ReportsUIErrorOpenReport);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		private void mnuDeliveryProblemReport_Click(object sender, System.EventArgs e)
		{
			_autoRefreshTimer.Enabled = false;
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "DeliverySnapshot: Loading the Reports screen...");
				ReportsUI childForm = new ReportsUI();
				childForm.DeliveryProblemSelected();
				RefreshData();  
			}
			catch(MercuryException mexc)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.ReportsUIErrorOpenReport);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, mexc);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			catch(Exception ex)
			{
				string genericErrorMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, genericErrorMsg, ex);
				Common.DisplayMessageBox(this,genericErrorMsg, this.Text);
			}
			if(this.menuItemAutoRefresh.Checked)
			{
				_autoRefreshTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Shows the about box with this window's description and the running assembly's details.
		/// </summary>
		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			MercuryAboutBox mercuryAboutBox = new MercuryAboutBox(Common.GetErrorDescription(ClientUIError.DeliverySnapshotAbout), System.Reflection.Assembly.GetExecutingAssembly());
			mercuryAboutBox.ShowDialog();
		}

        private void mnuContents_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The help file name is joined with a backslash only when the path lacks one, so
                // both "C:\App" and "C:\App\" become "C:\App\Delivery.chm".
                string helpFilename = LocalConfiguration.GetMercuryApplicationPath();
                helpFilename += helpFilename.EndsWith(@"\")? "Delivery.chm" : @"\Delivery.chm"; 
                System.Windows.Forms.Help.ShowHelp(this, helpFilename, System.Windows.Forms.HelpNavigator.Index);
            }
            catch (Exception)
            {
                // A missing or unreadable help file is only logged; the user sees no message.
                Log.Write(LogLevel.ERROR, "An error occured while loading the help information");
            }
        }

        /// <summary>
        /// The Select All and Deselect All buttons and menu items all loop from the first non-fixed
        /// row, so the totals row is never checked or cleared.
        /// </summary>
        private void cmdSelectAll_Click(object sender, System.EventArgs e)
        {
            for (int intCtr = grdOrders.Rows.Fixed; intCtr < grdOrders.Rows.Count; intCtr++)
                this.grdOrders.SetCellCheck(intCtr, 1, CheckEnum.Checked);
        }

        private void cmdDeSellectAll_Click(object sender, System.EventArgs e)
        {
            for (int intCtr = grdOrders.Rows.Fixed; intCtr < grdOrders.Rows.Count; intCtr++)
                this.grdOrders.SetCellCheck(intCtr, 1, CheckEnum.Unchecked);
        }

        private void mnuSelectAll_Click(object sender, System.EventArgs e)
        {
            for (int intCtr = grdOrders.Rows.Fixed; intCtr < grdOrders.Rows.Count; intCtr++)
                this.grdOrders.SetCellCheck(intCtr, 1, CheckEnum.Checked);
        }

        private void mnuDeselectAll_Click(object sender, System.EventArgs e)
        {
            for (int intCtr = grdOrders.Rows.Fixed; intCtr < grdOrders.Rows.Count; intCtr++)
                this.grdOrders.SetCellCheck(intCtr, 1, CheckEnum.Unchecked);
        }

		/// <summary>
		/// ValueChanged is detached while the Left and Right key codes are sent to the picker with
		/// message 0x100, so any value change these messages cause does not start a reload; the
		/// handler is reattached afterwards.
		/// </summary>
		private void dtpDeliveryDate_GotFocus(object sender, System.EventArgs e)
		{
			//prevent processing multiple times
			dtpDeliveryDate.ValueChanged -= new EventHandler(this.dtpDeliveryDate_ValueChanged);

			uint wParam = (uint)37;// Keys.Left
			IntPtr r = dtpDeliveryDate.Handle;
			Win32.SendMessage(r.ToInt32(), 0x100, wParam, 0);

			wParam =(uint)39;// Keys.Right
			Win32.SendMessage(dtpDeliveryDate.Handle.ToInt32(), 0x100, wParam, 0);
			
			dtpDeliveryDate.ValueChanged += new EventHandler(this.dtpDeliveryDate_ValueChanged);
		
		}

		/// <summary>
		/// Ignores a null control.
		/// </summary>
		private void EnableControl(Control control,bool enable)
		{
			if(control != null)
				control.Enabled = enable; 
		}
		/// <summary>
		/// Returns true when any one of the six delivery resources has a level other than NONE in
		/// the given permissions.
		/// </summary>
		private static bool UserMeetsMinimumPermissions(Permission[] permissions)
		{
			bool hasPermission = false;

			if (Security.FilterMercuryResourcePermission(permissions, MercuryResource.DELIVERY_ROUTES) != PermissionLevel.NONE ||
				Security.FilterMercuryResourcePermission(permissions, MercuryResource.DELIVERY_ZONES) != PermissionLevel.NONE ||
				Security.FilterMercuryResourcePermission(permissions, MercuryResource.DELIVERY_FOLLOW_UP) != PermissionLevel.NONE ||
				Security.FilterMercuryResourcePermission(permissions, MercuryResource.DELIVERY_REPORTS) != PermissionLevel.NONE ||
				Security.FilterMercuryResourcePermission(permissions, MercuryResource.DELIVERY_MONITOR) != PermissionLevel.NONE ||
				Security.FilterMercuryResourcePermission(permissions, MercuryResource.DELIVERY_RETURN) != PermissionLevel.NONE)
			{
				hasPermission = true;
			}

			return hasPermission;
		}

		/// <summary>
		/// The hit test uses the current mouse position converted to grid coordinates rather than
		/// the event arguments.
		/// </summary>
		private void grdOrders_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			C1FlexGrid grid = (C1FlexGrid) sender;

			System.Drawing.Point mouse = grid.PointToClient(Control.MousePosition);
			int row = grid.HitTest(mouse.X, mouse.Y).Row;

			HitTestTypeEnum hContext = grid.HitTest(mouse.X, mouse.Y).Type;

			if (e.Button == MouseButtons.Left)
			{
				if (hContext == HitTestTypeEnum.Checkbox)
				{
					if (grdOrders.GetCellCheck(row, 1) == CheckEnum.Unchecked)
					{
						grdOrders.SetCellCheck(row, 1,CheckEnum.Unchecked);
					}
					else
					{
						grdOrders.SetCellCheck(row, 1, CheckEnum.Checked);
					}
				}
				else if (hContext != HitTestTypeEnum.ColumnHeader && hContext != HitTestTypeEnum.RowHeader && row != -1)
				{
					if (!grid.Rows[row].Selected)
					{
						foreach (Row g in grid.Rows)
						{
							if (g.Index != row)
							{
								g.Selected = false;
							}
							else
							{
								g.Selected = true;
							}
						}
					}
					else if (grid.Rows[row].Selected)
					{
						if (grdOrders.GetCellCheck(row, 1) == CheckEnum.Unchecked)
						{
							grdOrders.SetCellCheck(row, 1, CheckEnum.Checked);
						}
						else
						{
							grdOrders.SetCellCheck(row, 1,CheckEnum.Unchecked);
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the flag as Boolean.ToString, "True" or "False", which the Load handler's
		/// lowercase comparison reads back correctly.
		/// </summary>
		private void menuItemAutoRefresh_Click(object sender, System.EventArgs e)
		{
			menuItemAutoRefresh.Checked = !menuItemAutoRefresh.Checked;
			_autoRefreshTimer.Enabled = menuItemAutoRefresh.Checked;
			_systemConfig.DeliveryAutoRefreshFlag = menuItemAutoRefresh.Checked.ToString();
			_systemConfig.Save();
		}

		/// <summary>
		/// The timer is stopped before refreshing so it cannot fire again during the load;
		/// LoadInfoCallback restarts it when the load completes and auto refresh is checked.
		/// </summary>
		private void autoRefreshTimer_Elapsed(object source, ElapsedEventArgs e)
		{
			_autoRefreshTimer.Enabled = false;

			try
			{
				if(this.InvokeRequired)
				{
					CmdRefreshDelegate dl = new CmdRefreshDelegate(cmdRefresh_Click);
					object[] userParams = new object[2];
					// Calls cmdRefresh_Click on the UI thread with null sender and event
					// arguments, which that handler does not use.
					this.Invoke(dl, userParams);
				}
				else
				{
					cmdRefresh_Click(null, null);
				}
			}	
			catch(Exception ex)
			{
				Common.Log.Write(LogLevel.ERROR,ex);
			}
		}

        /// <summary>
        /// Turns the selected priorities into a comma-separated ID list, so IDs 2 and 5 give "2,5,"
        /// trimmed to "2,5"; an empty selection clears the filter; then the grid is reloaded.
        /// </summary>
        private void _ctlMultiSelectComboBox_SelectionChanged(object sender, EventArgs e)
        {
            //load up the grid based on any priority selections made.
            if (this._ctlMultiSelectComboBox.SelectedItems.Count > 0)
            {
                StringBuilder priorityQuery = new StringBuilder();
                string delimiter = ",";
                foreach (SingleMultiSelectComboBoxItem compItem in this._ctlMultiSelectComboBox.SelectedItems)
                {
                    priorityQuery.Append(compItem.ID.ToString());
                    priorityQuery.Append(delimiter);
                }
                this.currentPriority = priorityQuery.ToString();
                if (currentPriority.Length > 0)
                    this.currentPriority = currentPriority.Substring(0, currentPriority.Length - 1);
            }
            else
            {
                this.currentPriority = string.Empty;
            }
            RefreshData();
        }
	}
}

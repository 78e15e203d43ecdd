using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using System.Text;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal partial class RouteProgressUI : Form
	{

        private const string MAPPED_STATUS = "MAPPED";
        /// <summary>
        /// Period of the GPS refresh timer in milliseconds: 300000 ms is five minutes between
        /// Refresh_Timer ticks.
        /// </summary>
        public const int TIMER_INTERVAL = 300000;

        private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.GroupBox grpRoutingInfo;
		private System.Windows.Forms.Panel panelOrder;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelLeftPane;
		private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.MenuItem mnuItemRename;
        private System.Windows.Forms.MenuItem mnuItemDelete;
        private System.Windows.Forms.MenuItem mnuItemOrigin;
		private System.Windows.Forms.Label lblOrderZones;
		private System.Windows.Forms.TreeView trvOrders;
		private System.Windows.Forms.Button cmdShowDetails;
		private System.Windows.Forms.Button cmdPrintMap;
		private System.Windows.Forms.Button cmdPrintManifest;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.TabControl tabRoute;
		private System.Windows.Forms.Panel pnlOrderBottom;
		private System.Windows.Forms.Panel pnlMiddleControls;
		private System.Windows.Forms.Panel pnlClose;
		private System.Windows.Forms.Splitter splLeftPane;
		private System.Windows.Forms.Splitter splBottomPane;
        private System.Windows.Forms.ContextMenu ctmRoute;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Read-only grid whose nine text columns are stretched to fill its width by
        /// grdRoutes_SizeChanged each time it is resized.
        /// </summary>
        private System.Windows.Forms.DataGrid grdRoutes;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn9;
        /// <summary>
        /// MapPoint ActiveX map, handed to whichever IMapViewHelper the constructor picks;
        /// RouteProgressUI_Closing disposes it and sets the field to null unless the close is
        /// cancelled.
        /// </summary>
        private AxMapPoint.AxMappointControl axMappoint;
        /// <summary>
        /// Created only in PopulateRoutesList, once orders, routes and stops have all arrived; it
        /// owns the route tabs and the route and order data used by the print, tab and origin
        /// handlers.
        /// </summary>
        private RouteHelper _rtHelper;
        /// <summary>
        /// Either the real map helper or the map-less one, chosen by enableMap; every drawing,
        /// zooming and printing call in this form goes through it.
        /// </summary>
        private IMapViewHelper _mpViewHelper;
        private TreeViewHelper _trViewHelper;
        /// <summary>
        /// The caller's list, kept by reference rather than copied, so clearing it in
        /// cmdClose_Click also empties the list the caller passed in; every worker load is issued
        /// for these routes.
        /// </summary>
        private ArrayList _routes = null;
        /// <summary>
        /// Delivery date and store number passed to LoadOrder and to the RouteHelper; the date is
        /// also printed on the manifest.
        /// </summary>
        private DateTime _dtTime;
        private int _store;
        /// <summary>
        /// Used only as the store name printed on the route manifest.
        /// </summary>
        private string _storeName;
        private RoutingWorker _rtWorker = null;
        /// <summary>
        /// Route rows from the LoadRoute reply, held by PopulateRoutesCallback until the stops
        /// arrive so PopulateRoutesList can hand both to the RouteHelper.
        /// </summary>
        private RouteDataset _rtDataset;
        /// <summary>
        /// Orders from the latest LoadOrder reply, replaced on every refresh; ZoomOrder and the
        /// tooltip handler search it by USER_REFERENCE.
        /// </summary>
        private OrderDataset _orderData;
		private System.Windows.Forms.Button cmdRefresh;
        /// <summary>
        /// Current state of the map detail view, flipped on each Show/Hide Details click.
        /// </summary>
        private bool _showDetailClick = false;
        /// <summary>
        /// Latest LoadGPS reply; DrawGPSTracks filters its table per route, so tracks can only be
        /// drawn once the first GPS callback has stored it.
        /// </summary>
        private GPSDataset _GPSInformation;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button cmdPrintDirections;
		/// <summary>
		/// Windows Forms timer, so its Tick runs on the UI thread; started in the constructor and
		/// again after every GPS pass in DisplayRoute.
		/// </summary>
		private System.Windows.Forms.Timer _timer;
		/// <summary>
		/// Set by the Refresh button and not cleared anywhere in this form; once true,
		/// PopulateOrdersTree goes straight to GPS instead of reloading routes and stops.
		/// </summary>
		private bool _refreshClicked = false;
		/// <summary>
		/// Set when a tab change starts a store lookup; PopulateOriginStore clears it and skips its
		/// first DrawOrigin call for that reply.
		/// </summary>
		private bool _handleTab = false;
		private System.Windows.Forms.ImageList imgIcons;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.HelpProvider helpProvider1;
        /// <summary>
        /// Set as soon as closing starts; each asynchronous callback here checks it first and
        /// returns without touching the form.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// Whether mapping is available; fixed in the constructor and read by EnableButtons to keep
        /// the map-dependent buttons off.
        /// </summary>
        private bool _enableMap;


        #region InitializeComponent

        /// <summary>
        /// Builds the layout: a top panel with the map, a splitter and the order tree; a bottom
        /// splitter; and a bottom panel holding the route tabs and grid, the map buttons, and
        /// Refresh and Close. Sizes, texts and positions come from the form's resources through
        /// ApplyResources, keyed by each control's name, so a renamed control needs a matching
        /// resource key. It also wires the control, timer and form event handlers, and it enables
        /// the GPS timer.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RouteProgressUI));
			this.panelBottom = new System.Windows.Forms.Panel();
			this.grpRoutingInfo = new System.Windows.Forms.GroupBox();
			this.panelOrder = new System.Windows.Forms.Panel();
			this.grdRoutes = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn9 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tabRoute = new System.Windows.Forms.TabControl();
			this.pnlOrderBottom = new System.Windows.Forms.Panel();
			this.cmdPrintManifest = new System.Windows.Forms.Button();
			this.pnlMiddleControls = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmdShowDetails = new System.Windows.Forms.Button();
			this.cmdPrintMap = new System.Windows.Forms.Button();
			this.cmdPrintDirections = new System.Windows.Forms.Button();
			this.pnlClose = new System.Windows.Forms.Panel();
			this.cmdRefresh = new System.Windows.Forms.Button();
			this.cmdClose = new System.Windows.Forms.Button();
			this.panelTop = new System.Windows.Forms.Panel();
			this.axMappoint = new AxMapPoint.AxMappointControl();
			this.splLeftPane = new System.Windows.Forms.Splitter();
			this.panelLeftPane = new System.Windows.Forms.Panel();
			this.trvOrders = new System.Windows.Forms.TreeView();
			this.imgIcons = new System.Windows.Forms.ImageList(this.components);
			this.lblOrderZones = new System.Windows.Forms.Label();
			this.lblMsg = new System.Windows.Forms.Label();
			this.mnuItemRename = new System.Windows.Forms.MenuItem();
			this.ctmRoute = new System.Windows.Forms.ContextMenu();
			this.mnuItemDelete = new System.Windows.Forms.MenuItem();
			this.mnuItemOrigin = new System.Windows.Forms.MenuItem();
			this.splBottomPane = new System.Windows.Forms.Splitter();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.panelBottom.SuspendLayout();
			this.grpRoutingInfo.SuspendLayout();
			this.panelOrder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdRoutes)).BeginInit();
			this.pnlOrderBottom.SuspendLayout();
			this.pnlMiddleControls.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.pnlClose.SuspendLayout();
			this.panelTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axMappoint)).BeginInit();
			this.panelLeftPane.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.grpRoutingInfo);
			this.panelBottom.Controls.Add(this.pnlMiddleControls);
			this.panelBottom.Controls.Add(this.pnlClose);
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.Name = "panelBottom";
			this.helpProvider1.SetShowHelp(this.panelBottom, ((bool)(resources.GetObject("panelBottom.ShowHelp"))));
			// 
			// grpRoutingInfo
			// 
			this.grpRoutingInfo.Controls.Add(this.panelOrder);
			this.grpRoutingInfo.Controls.Add(this.pnlOrderBottom);
			resources.ApplyResources(this.grpRoutingInfo, "grpRoutingInfo");
			this.grpRoutingInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.grpRoutingInfo.Name = "grpRoutingInfo";
			this.helpProvider1.SetShowHelp(this.grpRoutingInfo, ((bool)(resources.GetObject("grpRoutingInfo.ShowHelp"))));
			this.grpRoutingInfo.TabStop = false;
			// 
			// panelOrder
			// 
			this.panelOrder.Controls.Add(this.grdRoutes);
			this.panelOrder.Controls.Add(this.tabRoute);
			resources.ApplyResources(this.panelOrder, "panelOrder");
			this.panelOrder.Name = "panelOrder";
			this.helpProvider1.SetShowHelp(this.panelOrder, ((bool)(resources.GetObject("panelOrder.ShowHelp"))));
			// 
			// grdRoutes
			// 
			this.grdRoutes.AllowDrop = true;
			this.grdRoutes.DataMember = "";
			resources.ApplyResources(this.grdRoutes, "grdRoutes");
			this.grdRoutes.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.grdRoutes.Name = "grdRoutes";
			this.grdRoutes.ReadOnly = true;
			this.helpProvider1.SetShowHelp(this.grdRoutes, ((bool)(resources.GetObject("grdRoutes.ShowHelp"))));
			this.grdRoutes.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								   this.dataGridTableStyle1});
			this.grdRoutes.SizeChanged += new System.EventHandler(this.grdRoutes_SizeChanged);
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.AllowSorting = false;
			this.dataGridTableStyle1.DataGrid = this.grdRoutes;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn1,
																												  this.dataGridTextBoxColumn2,
																												  this.dataGridTextBoxColumn3,
																												  this.dataGridTextBoxColumn4,
																												  this.dataGridTextBoxColumn5,
																												  this.dataGridTextBoxColumn6,
																												  this.dataGridTextBoxColumn7,
																												  this.dataGridTextBoxColumn8,
																												  this.dataGridTextBoxColumn9});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.ReadOnly = true;
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn1, "dataGridTextBoxColumn1");
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn2, "dataGridTextBoxColumn2");
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Format = "";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn3, "dataGridTextBoxColumn3");
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Format = "";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn4, "dataGridTextBoxColumn4");
			this.dataGridTextBoxColumn4.NullText = CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
			// 
			// dataGridTextBoxColumn5
			// 
			this.dataGridTextBoxColumn5.Format = "";
			this.dataGridTextBoxColumn5.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn5, "dataGridTextBoxColumn5");
			// 
			// dataGridTextBoxColumn6
			// 
			this.dataGridTextBoxColumn6.Format = "";
			this.dataGridTextBoxColumn6.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn6, "dataGridTextBoxColumn6");
			// 
			// dataGridTextBoxColumn7
			// 
			this.dataGridTextBoxColumn7.Format = "";
			this.dataGridTextBoxColumn7.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn7, "dataGridTextBoxColumn7");
			// 
			// dataGridTextBoxColumn8
			// 
			this.dataGridTextBoxColumn8.Format = "";
			this.dataGridTextBoxColumn8.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn8, "dataGridTextBoxColumn8");
			// 
			// dataGridTextBoxColumn9
			// 
			this.dataGridTextBoxColumn9.Format = "";
			this.dataGridTextBoxColumn9.FormatInfo = null;
			resources.ApplyResources(this.dataGridTextBoxColumn9, "dataGridTextBoxColumn9");
			this.dataGridTextBoxColumn9.NullText = CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
			// 
			// tabRoute
			// 
			resources.ApplyResources(this.tabRoute, "tabRoute");
			this.tabRoute.Name = "tabRoute";
			this.tabRoute.SelectedIndex = 0;
			this.helpProvider1.SetShowHelp(this.tabRoute, ((bool)(resources.GetObject("tabRoute.ShowHelp"))));
			this.tabRoute.SelectedIndexChanged += new System.EventHandler(this.tabRoute_SelectedIndexChanged);
			// 
			// pnlOrderBottom
			// 
			this.pnlOrderBottom.Controls.Add(this.cmdPrintManifest);
			resources.ApplyResources(this.pnlOrderBottom, "pnlOrderBottom");
			this.pnlOrderBottom.Name = "pnlOrderBottom";
			this.helpProvider1.SetShowHelp(this.pnlOrderBottom, ((bool)(resources.GetObject("pnlOrderBottom.ShowHelp"))));
			// 
			// cmdPrintManifest
			// 
			resources.ApplyResources(this.cmdPrintManifest, "cmdPrintManifest");
			this.cmdPrintManifest.Name = "cmdPrintManifest";
			this.helpProvider1.SetShowHelp(this.cmdPrintManifest, ((bool)(resources.GetObject("cmdPrintManifest.ShowHelp"))));
			this.cmdPrintManifest.Click += new System.EventHandler(this.cmdPrintManifest_Click);
			// 
			// pnlMiddleControls
			// 
			this.pnlMiddleControls.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.pnlMiddleControls, "pnlMiddleControls");
			this.pnlMiddleControls.Name = "pnlMiddleControls";
			this.helpProvider1.SetShowHelp(this.pnlMiddleControls, ((bool)(resources.GetObject("pnlMiddleControls.ShowHelp"))));
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.cmdShowDetails);
			this.groupBox1.Controls.Add(this.cmdPrintMap);
			this.groupBox1.Controls.Add(this.cmdPrintDirections);
			this.groupBox1.Name = "groupBox1";
			this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
			this.groupBox1.TabStop = false;
			// 
			// cmdShowDetails
			// 
			resources.ApplyResources(this.cmdShowDetails, "cmdShowDetails");
			this.cmdShowDetails.Name = "cmdShowDetails";
			this.helpProvider1.SetShowHelp(this.cmdShowDetails, ((bool)(resources.GetObject("cmdShowDetails.ShowHelp"))));
			this.cmdShowDetails.Click += new System.EventHandler(this.cmdShowDetails_Click);
			// 
			// cmdPrintMap
			// 
			resources.ApplyResources(this.cmdPrintMap, "cmdPrintMap");
			this.cmdPrintMap.Name = "cmdPrintMap";
			this.helpProvider1.SetShowHelp(this.cmdPrintMap, ((bool)(resources.GetObject("cmdPrintMap.ShowHelp"))));
			this.cmdPrintMap.Click += new System.EventHandler(this.cmdPrintMap_Click);
			// 
			// cmdPrintDirections
			// 
			resources.ApplyResources(this.cmdPrintDirections, "cmdPrintDirections");
			this.cmdPrintDirections.Name = "cmdPrintDirections";
			this.helpProvider1.SetShowHelp(this.cmdPrintDirections, ((bool)(resources.GetObject("cmdPrintDirections.ShowHelp"))));
			this.cmdPrintDirections.Click += new System.EventHandler(this.cmdPrintDirections_Click);
			// 
			// pnlClose
			// 
			this.pnlClose.Controls.Add(this.cmdRefresh);
			this.pnlClose.Controls.Add(this.cmdClose);
			resources.ApplyResources(this.pnlClose, "pnlClose");
			this.pnlClose.Name = "pnlClose";
			this.helpProvider1.SetShowHelp(this.pnlClose, ((bool)(resources.GetObject("pnlClose.ShowHelp"))));
			// 
			// cmdRefresh
			// 
			resources.ApplyResources(this.cmdRefresh, "cmdRefresh");
			this.cmdRefresh.Name = "cmdRefresh";
			this.helpProvider1.SetShowHelp(this.cmdRefresh, ((bool)(resources.GetObject("cmdRefresh.ShowHelp"))));
			this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
			// 
			// cmdClose
			// 
			resources.ApplyResources(this.cmdClose, "cmdClose");
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdClose.Name = "cmdClose";
			this.helpProvider1.SetShowHelp(this.cmdClose, ((bool)(resources.GetObject("cmdClose.ShowHelp"))));
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.axMappoint);
			this.panelTop.Controls.Add(this.splLeftPane);
			this.panelTop.Controls.Add(this.panelLeftPane);
			this.panelTop.Controls.Add(this.lblMsg);
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.Name = "panelTop";
			this.helpProvider1.SetShowHelp(this.panelTop, ((bool)(resources.GetObject("panelTop.ShowHelp"))));
			// 
			// axMappoint
			// 
			resources.ApplyResources(this.axMappoint, "axMappoint");
			this.axMappoint.Name = "axMappoint";
			this.axMappoint.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMappoint.OcxState")));
			this.helpProvider1.SetShowHelp(this.axMappoint, ((bool)(resources.GetObject("axMappoint.ShowHelp"))));
			this.axMappoint.SelectionChange += new AxMapPoint._IMappointCtrlEvents_SelectionChangeEventHandler(this.axMappoint_SelectionChange);
			// 
			// splLeftPane
			// 
			resources.ApplyResources(this.splLeftPane, "splLeftPane");
			this.splLeftPane.Name = "splLeftPane";
			this.helpProvider1.SetShowHelp(this.splLeftPane, ((bool)(resources.GetObject("splLeftPane.ShowHelp"))));
			this.splLeftPane.TabStop = false;
			// 
			// panelLeftPane
			// 
			this.panelLeftPane.Controls.Add(this.trvOrders);
			this.panelLeftPane.Controls.Add(this.lblOrderZones);
			resources.ApplyResources(this.panelLeftPane, "panelLeftPane");
			this.panelLeftPane.Name = "panelLeftPane";
			this.helpProvider1.SetShowHelp(this.panelLeftPane, ((bool)(resources.GetObject("panelLeftPane.ShowHelp"))));
			// 
			// trvOrders
			// 
			resources.ApplyResources(this.trvOrders, "trvOrders");
			this.trvOrders.HideSelection = false;
			this.trvOrders.ImageList = this.imgIcons;
			this.trvOrders.ItemHeight = 16;
			this.trvOrders.Name = "trvOrders";
			this.helpProvider1.SetShowHelp(this.trvOrders, ((bool)(resources.GetObject("trvOrders.ShowHelp"))));
			this.trvOrders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvOrders_AfterSelect);
			this.trvOrders.MouseMove += new System.Windows.Forms.MouseEventHandler(this.trvOrders_MouseMove);
			// 
			// imgIcons
			// 
			this.imgIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgIcons.ImageStream")));
			this.imgIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.imgIcons.Images.SetKeyName(0, "");
			this.imgIcons.Images.SetKeyName(1, "");
			this.imgIcons.Images.SetKeyName(2, "");
			this.imgIcons.Images.SetKeyName(3, "");
			this.imgIcons.Images.SetKeyName(4, "");
			this.imgIcons.Images.SetKeyName(5, "");
			this.imgIcons.Images.SetKeyName(6, "");
			this.imgIcons.Images.SetKeyName(7, "");
			this.imgIcons.Images.SetKeyName(8, "");
			this.imgIcons.Images.SetKeyName(9, "");
			this.imgIcons.Images.SetKeyName(10, "");
			// 
			// lblOrderZones
			// 
			resources.ApplyResources(this.lblOrderZones, "lblOrderZones");
			this.lblOrderZones.Name = "lblOrderZones";
			this.helpProvider1.SetShowHelp(this.lblOrderZones, ((bool)(resources.GetObject("lblOrderZones.ShowHelp"))));
			// 
			// lblMsg
			// 
			resources.ApplyResources(this.lblMsg, "lblMsg");
			this.lblMsg.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.lblMsg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblMsg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblMsg.ForeColor = System.Drawing.SystemColors.MenuText;
			this.lblMsg.Name = "lblMsg";
			this.helpProvider1.SetShowHelp(this.lblMsg, ((bool)(resources.GetObject("lblMsg.ShowHelp"))));
			// 
			// mnuItemRename
			// 
			this.mnuItemRename.Index = 0;
			resources.ApplyResources(this.mnuItemRename, "mnuItemRename");
			// 
			// ctmRoute
			// 
			this.ctmRoute.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuItemRename,
																					 this.mnuItemDelete,
																					 this.mnuItemOrigin});
			// 
			// mnuItemDelete
			// 
			this.mnuItemDelete.Index = 1;
			resources.ApplyResources(this.mnuItemDelete, "mnuItemDelete");
			// 
			// mnuItemOrigin
			// 
			this.mnuItemOrigin.Index = 2;
			resources.ApplyResources(this.mnuItemOrigin, "mnuItemOrigin");
			// 
			// splBottomPane
			// 
			this.splBottomPane.Cursor = System.Windows.Forms.Cursors.HSplit;
			resources.ApplyResources(this.splBottomPane, "splBottomPane");
			this.splBottomPane.Name = "splBottomPane";
			this.helpProvider1.SetShowHelp(this.splBottomPane, ((bool)(resources.GetObject("splBottomPane.ShowHelp"))));
			this.splBottomPane.TabStop = false;
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Interval = TIMER_INTERVAL;
			this._timer.Tick += new System.EventHandler(this.Refresh_Timer);
			// 
			// RouteProgressUI
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cmdClose;
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.splBottomPane);
			this.Controls.Add(this.panelBottom);
			this.Name = "RouteProgressUI";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Shown += new System.EventHandler(this.RouteProgressUI_Shown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.RouteProgressUI_Closing);
			this.Load += new System.EventHandler(this.RouteProgressUI_Load);
			this.panelBottom.ResumeLayout(false);
			this.grpRoutingInfo.ResumeLayout(false);
			this.panelOrder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdRoutes)).EndInit();
			this.pnlOrderBottom.ResumeLayout(false);
			this.pnlMiddleControls.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.pnlClose.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.axMappoint)).EndInit();
			this.panelLeftPane.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion InitializeComponent

        /// <summary>
        /// Disposes the components container, which owns the image list, timer and tooltip created
        /// with it, before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}

        /// <summary>
        /// Builds the form and starts the load chain straight away, before the dialog is shown. The
        /// buttons start disabled and are turned back on by the end of the order step or by any
        /// error path. With enableMap false, the map-less helper is used and the order tree is
        /// docked over the whole top area. A failure during setup is logged, shown with a generic
        /// message and leaves the buttons usable.
        /// </summary>
        internal RouteProgressUI(ArrayList routes, DateTime dtTime, int store, string storeName, bool enableMap)
        {
            try
            {
				this.InitializeComponent();
				// The GPS timer runs from construction; DisplayRoute and Refresh_Timer start it
				// again after each GPS pass.
				_timer.Start();
				this._enableMap = enableMap;
        
                _routes = routes;
                _dtTime = dtTime;
                _store = store;
                _storeName = storeName;

                // Kept off until the order step finishes or an error path re-enables them.
                EnableButtons(false);
                _rtWorker = new RoutingWorker();

                if (enableMap)
                {
                  _mpViewHelper = new MapViewHelper(this.axMappoint);
                }
                else
                {
                  _mpViewHelper = new MapViewHelperNoMap(this.axMappoint);
                  // With no map the left pane is brought to the front and docked to fill, covering
                  // the map area.
                  ExpandTreeView();
                }
                _mpViewHelper.ShowMapNonZoom();
                _trViewHelper = new TreeViewHelper(trvOrders);
                // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
                CreateHandle();
                // Only issues the first request; the constructor returns before any reply, and the
                // results arrive in PopulateOrdersCallback.
                PopulateOrders();
            }
            catch (MercuryException me)
            {
                Common.Log.Write(LogLevel.PRODUCTION, me);
                Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.UIUnknown), Text);
                EnableButtons(true);
            }
            catch (Exception e)
            {
                Common.Log.Write(LogLevel.PRODUCTION, e);
                Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.UIUnknown), Text);
                EnableButtons(true);
            }
        }


        #region Private Helper Functions

        /// <summary>
        /// First step of the load chain, called by the constructor and by Refresh. It only sends
        /// LoadOrder for this form's routes, date and store; the reply is handled in
        /// PopulateOrdersCallback. If the request cannot even be started, the error is shown here
        /// and the buttons are re-enabled, since no callback will run to do it.
        /// </summary>
        private void PopulateOrders()
        {
            try
            {
                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: Populating grid orders.");
                _rtWorker.LoadOrder(_routes, _dtTime, _store, new AsynchronousCallback(PopulateOrdersCallback));
            }
            catch (MercuryException me)
            {
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorInvokeRouteWorkerLoadOrder);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                Common.DisplayMessageBox(this, err, Text);
                EnableButtons(true);
            }
            catch (Exception e)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                Common.DisplayMessageBox(this, err, Text);
                EnableButtons(true);
            }
        }

        /// <summary>
        /// Second step, reached only while _refreshClicked is false. Requests the route rows for
        /// this form's routes; PopulateRoutesCallback continues with the stops.
        /// </summary>
        private void PopulateRoutes()
        {
            try
            {
                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: Populating grid routes.");
                _rtWorker.LoadRoute(_routes, new AsynchronousCallback(PopulateRoutesCallback));
            }
            catch (MercuryException me)
            {
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorInvokeRouteWorkerLoadRoute);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                Common.DisplayMessageBox(this, err, Text);
                EnableButtons(true);
            }
            catch (Exception e)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                Common.DisplayMessageBox(this, err, Text);
                EnableButtons(true);
            }
        }

        /// <summary>
        /// Receives the order reply, possibly on a worker thread, so any control work goes through
        /// Invoke when InvokeRequired. On success the dataset is stored in _orderData and the tree
        /// and pushpins are built on the UI thread. On failure the worker's error text is logged
        /// and shown and the buttons are re-enabled, because the chain stops here.
        /// </summary>
        private void PopulateOrdersCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                //ignore callback if form is closing
                if (_closing) return;

                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: Received callback for PopulateOrders.");

                if (!success)
                {
                    // Error Call back
                    string errDesc = error.Description;
                    Common.Log.Write(LogLevel.PRODUCTION, errDesc);

                    if (this.InvokeRequired)
                    {
                        // Invoke waits for each delegate to finish on the UI thread, so the
                        // message is shown before the buttons are turned back on.
                        this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, errDesc, base.Text});
                        this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, errDesc, Text);
                        EnableButtons(true);
                    }    
                }
                else
                {
                    //Post Back call back
                    _orderData = (OrderDataset)data[0];

                    // The dataset was already stored on the calling thread; only the tree and map
                    // work is marshalled.
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new populateOrdersDelegate(PopulateOrdersTree), new object[]{_orderData});
                    }
                    else
                    {
                        PopulateOrdersTree(_orderData);
                    }
                }
            }
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPopulateOrdersTreeDelegage);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
			}
			catch(Exception ex)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
			}
        }

        /// <summary>
        /// Runs on the UI thread. Fills the tree, places a pushpin for each order, and lists in one
        /// message the orders that could not be placed. It then continues the chain: the first load
        /// goes on to routes and stops, and later refreshes go straight to GPS because the tabs and
        /// route data already exist. The finally block re-enables the buttons whether this step
        /// succeeded or failed, while the following requests may still be pending.
        /// </summary>
        private void PopulateOrdersTree(OrderDataset ordDataSet)
        {
            try
            {
				_trViewHelper.Populate(ordDataSet);
				// CreatePushpins returns the identifiers of orders it could not place; an empty
				// builder means no message is shown.
				StringBuilder badAddressIds = this._mpViewHelper.CreatePushpins(ordDataSet);
                //create a message to display the list of non-geocoded orders
                if(badAddressIds.Length != 0)
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRoutePushpinAddress) + "\n" + badAddressIds.ToString(), Text);
				// Because _refreshClicked is never reset, every pass after the first Refresh takes
				// the GPS branch.
				if(!_refreshClicked)
					PopulateRoutes();
				else
					GetGPS();
			}
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPopulateOrdersTree);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                Common.DisplayMessageBox(this, err, Text);
			}
			catch(Exception ex)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);
                Common.DisplayMessageBox(this, err, Text);
			}
			finally
			{
				EnableButtons(true);
			}
        }

        /// <summary>
        /// Third step. On success it keeps the routes in _rtDataset and immediately asks for the
        /// stops of the same routes. It touches no controls on that path, so nothing is marshalled
        /// there. Its error handling matches PopulateOrdersCallback.
        /// </summary>
        private void PopulateRoutesCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                //ignore callback if form is closing
                if (_closing) return;

                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: Received callback for PopulateRoutes.");

                if (!success)
                {
                    // Error Call back
                    string errDesc = error.Description;
                    Common.Log.Write(LogLevel.PRODUCTION, errDesc);

                    if (this.InvokeRequired)
                    {
                        this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, errDesc, base.Text});
                        this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, errDesc, Text);
                        EnableButtons(true);
                    }    
                }
                else
                {
                    //Post Back call back
                    _rtDataset = (RouteDataset)data[0];
                    // The chain continues in PopulateRoutesStopsCallback, which relies on
                    // _rtDataset being set just above.
                    _rtWorker.LoadStop(_routes, new AsynchronousCallback(PopulateRoutesStopsCallback));
                }
            }
            catch (MercuryException me)
            {
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorInvokeRouteWorkerLoadStop);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
            }
            catch (Exception e)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
            }
        }

        /// <summary>
        /// Fourth step: receives the stops and passes them to PopulateRoutesList on the UI thread,
        /// where the tabs are built. A failed reply is logged and shown, and the buttons are
        /// re-enabled.
        /// </summary>
        private void PopulateRoutesStopsCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                //ignore callback if form is closing
               	if (_closing) return;
 
                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: Received callback for PopulateRoutes.");

                if (!success)
                {
                    // Error Call back
                    string errDesc = error.Description;
                    Common.Log.Write(LogLevel.PRODUCTION, errDesc);
                    
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, errDesc, base.Text});
                        this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, errDesc, Text);
                        EnableButtons(true);
                    }
                }
                else
                {
                    //Post Back call back
                    RouteStopDataset rtStpDataSet = (RouteStopDataset)data[0];
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new populateRoutesDelegate(PopulateRoutesList), new object[]{rtStpDataSet});
                    }
                    else
                    {
                        PopulateRoutesList(rtStpDataSet);
                    }
                }
            }
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPopulateRoutesListDelegate);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
			}
			catch( Exception ex )
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
			}
        }

        /// <summary>
        /// Creates a new RouteHelper over the grid, tabs, map and tree and gives it the route and
        /// order data. It then adds the route tabs with their stops and finally requests GPS.
        /// Failures are logged and shown and re-enable the buttons; GPS is then not requested.
        /// </summary>
        private void PopulateRoutesList(RouteStopDataset rtStpDataSet)
        {
            try
            {
                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: In PopulateRoutesList.");
                _rtHelper = new RouteHelper(grdRoutes, tabRoute, _mpViewHelper, _trViewHelper, _dtTime, _store);
                _rtHelper.RouteInformation = _rtDataset;
                _rtHelper.Orders = _orderData;
                // Mono raises SelectedIndexChanged when the first tab is added (.NET does not), before its origin is kept.
                tabRoute.SelectedIndexChanged -= new System.EventHandler(this.tabRoute_SelectedIndexChanged);
                _rtHelper.AddTab(_rtDataset, rtStpDataSet);
                tabRoute.SelectedIndexChanged += new System.EventHandler(this.tabRoute_SelectedIndexChanged);

                // GPS is requested last, so GPSCallback finds the tabs and _rtHelper already in
                // place when it draws.
                GetGPS();
            }
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPopulateRoutesList);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                Common.DisplayMessageBox(this, err, Text);
                EnableButtons(true);
			}
			catch(Exception ex)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);
                Common.DisplayMessageBox(this, err, Text);
                EnableButtons(true);
			}
        }

        /// <summary>
        /// Empties the caller's route list (the same ArrayList instance) and closes; Close raises
        /// Closing, which sets _closing so later replies are ignored.
        /// </summary>
        private void cmdClose_Click(object sender, System.EventArgs e)
		{
            _routes.Clear();
			Close();
		}

        /// <summary>
        /// Collects the invoice id of every stop on the selected tab, as strings, and asks the
        /// worker for their items; the actual printing happens in LoadItemsCallback. For example,
        /// stops with INVOICE_ID 10 and 11 give the list "10", "11". This handler does not disable
        /// the buttons, so the callback has none to re-enable.
        /// </summary>
        private void cmdPrintManifest_Click(object sender, System.EventArgs e)
        {
            try
            {
                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: In PrintManifest_Click.");
                ArrayList invIdList = new ArrayList();
                // The helper is asked by tab index, so the tab shown decides which route's stops
                // are printed.
                RouteStopDataset rtStopData = _rtHelper.GetRouteStopDetails(tabRoute.SelectedIndex);
                foreach (RouteStopDataset.DeliveryRouteStopLoadRow rtStopRow in rtStopData.DeliveryRouteStopLoad.Rows)
                {
                    invIdList.Add(rtStopRow.INVOICE_ID.ToString());
                }

                _rtWorker.LoadItems(invIdList, new AsynchronousCallback(LoadItemsCallback));
            }
            catch (MercuryException me)
            {
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPrintManifest);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                Common.DisplayMessageBox(this, err, Text);
            }
            catch (Exception e1)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e1);
                Common.DisplayMessageBox(this, err, Text);
            }
        }

        /// <summary>
        /// Receives the item data for the manifest. On failure the worker's text is logged but the
        /// user sees a fixed message. On success the selected route's row is looked up and printed
        /// with the items and the configured barcode setting, on the UI thread either directly or
        /// through printRouteManifestHandler.
        /// </summary>
        private void LoadItemsCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                //ignore callback if form is closing
                if (_closing) return;

                if (!success)
                {
                    // Error Call back
                    Common.Log.Write(LogLevel.PRODUCTION, error.Description);
                    
                    // The worker's own error text goes only to the log; the user is shown the
                    // fixed load-items message.
                    string errDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadItemData);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, errDesc, base.Text});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, errDesc, Text);
                    }
                }
                else
                {
                    //Post Back call back
                    ItemDataset itemDataset = (ItemDataset)data[0];
                    RouteDataset routeDataSet = _rtHelper.RouteInformation;

                    // On the UI thread the route is printed here directly; from any other thread
                    // the same work is marshalled to printRouteManifestHandler.
                    if (!this.InvokeRequired)
                    {
                        // The selected tab's Tag holds the route id as text; an empty or
                        // non-numeric Tag makes Int32.Parse throw, which the outer catch reports
                        // as an unknown error.
                        RouteDataset.DeliveryRouteLoadRow routeRow = routeDataSet.DeliveryRouteLoad.FindByROUTE_ID(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
                        // A route id with no matching row prints nothing and shows no message.
                        if (routeRow != null)
                        {
                            Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PrintRouteManifest method in the RouteHelper...");
                            try
                            {
                                _rtHelper.PrintRouteManifest(routeRow, _dtTime, this._storeName, itemDataset, Common.Configuration.PrintDeliveryBarCodeManifest);

                                //Show Success Message box
                                string succMsgDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgessPrintManifestSuccess);
                                // This branch is only entered when InvokeRequired was false, so
                                // the direct path below is the one that runs.
                                if (this.InvokeRequired)
                                {
                                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, succMsgDesc, base.Text});
                                    this.Invoke(new MethodInvoker(this.Activate));
                                }
                                else
                                {
                                    Common.DisplayMessageBox(this, succMsgDesc, Text);
                                    this.Activate();
                                }
                            }
                            catch (MercuryException me1)
                            {
                                if (this.InvokeRequired)
                                {
                                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, me1.Message, base.Text});
                                }
                                else
                                {
                                    Common.DisplayMessageBox(this, me1.Message, Text);
                                }
                            }
                            catch (Exception e)
                            {
                                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                                if (this.InvokeRequired)
                                {
                                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                                }
                                else
                                {
                                    Common.DisplayMessageBox(this, err, Text);
                                }                                                    
                            }
                        }
                    }
                    else
                    {
                        // Marshals the print to the UI thread; Invoke waits for it, including any
                        // message box it shows, before Activate is queued.
                        printrouteManifestDelegate routeDelegate;
                        routeDelegate = new printrouteManifestDelegate(this.printRouteManifestHandler);
                        this.Invoke(routeDelegate, new object[]{itemDataset});
                        // Brings the form back to the front once printing and its message are
                        // done.
                        this.Invoke(new MethodInvoker(this.Activate));
                    }
                }

            }
            catch (MercuryException me)
            {
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPrintManifest);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                }
            }
            catch (Exception e)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                }
            }
        }

        /// <summary>
        /// UI-thread version of the print path in LoadItemsCallback, reached through Invoke. It
        /// finds the selected route's row by the tab's Tag and prints the manifest. A
        /// MercuryException's own message is shown to the user without logging; other exceptions
        /// are logged and shown as unknown errors. Exceptions from the lookup before the try travel
        /// back through Invoke to LoadItemsCallback's catch.
        /// </summary>
        private void printRouteManifestHandler(ItemDataset items)
        {
                ItemDataset itemDataset = items;
                RouteDataset routeDataSet = _rtHelper.RouteInformation;
                RouteDataset.DeliveryRouteLoadRow routeRow = routeDataSet.DeliveryRouteLoad.FindByROUTE_ID(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
                
                    if (routeRow != null)
                    {
                        Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PrintRouteManifest method in the RouteHelper...");
                        try
                        {
                            _rtHelper.PrintRouteManifest(routeRow, _dtTime, this._storeName, itemDataset, Common.Configuration.PrintDeliveryBarCodeManifest);

                            //Show Success Message box
                            string succMsgDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgessPrintManifestSuccess);
                            // Reached through Invoke, so InvokeRequired is false here and the
                            // direct branch runs.
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, succMsgDesc, base.Text});
                                this.Invoke(new MethodInvoker(this.Activate));
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, succMsgDesc, Text);
                                this.Activate();
                            }
                        }
                        catch (MercuryException me1)
                        {
                                if (this.InvokeRequired)
                                {
                                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, me1.Message, base.Text});
                                }
                                else
                                {
                                    Common.DisplayMessageBox(this, me1.Message, Text);
                                }
                        }
                        catch (Exception e)
                        {
                            string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                            Common.Log.Write(LogLevel.PRODUCTION, err, e);
                                if (this.InvokeRequired)
                                {
                                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                                }
                                else
                                {
                                    Common.DisplayMessageBox(this, err, Text);
                                }
                        }
                    }
               }

        /// <summary>
        /// Prints the current map through the helper; errors are logged and shown, with a specific
        /// message for MercuryException.
        /// </summary>
        private void cmdPrintMap_Click(object sender, System.EventArgs e)
        {
            try
            {
                Common.Log.Write(LogLevel.DEBUG, "RouteInProgress.cs: Calling the PrintMap method in the MapViewHelper...");
                _mpViewHelper.PrintMap();
            }
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorPrintMap);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                Common.DisplayMessageBox(this, err, Text);
			}
			catch(Exception ex)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);
                Common.DisplayMessageBox(this, err, Text);
			}
        }

        /// <summary>
        /// Flips the detail flag, passes it to the helper and relabels the button with the next
        /// action. For example, the first click sets the flag true, shows details and changes the
        /// caption to Hide Details; the ampersand marks the Alt-key letter.
        /// </summary>
        private void cmdShowDetails_Click(object sender, System.EventArgs e)
        {
            _showDetailClick = !_showDetailClick;
            _mpViewHelper.ToggleDetails(_showDetailClick);
            cmdShowDetails.Text = _showDetailClick ? "&Hide Details" : "&Show Details";
        }

        /// <summary>
        /// Looks through the direct child controls for a VScrollBar and returns the Visible flag of
        /// the first one found; with no such child it returns false.
        /// </summary>
        private bool IsScrollBarVisible(Control aControl)
        {
            foreach (Control childControl in aControl.Controls)
            {
                // Exact type match, so a class derived from VScrollBar would not be counted.
                if (childControl.GetType().Equals(typeof(VScrollBar)))
                {
                    return childControl.Visible;
                }
            }

            return false;
        }

        /// <summary>
        /// Spreads the grid's usable width evenly over the columns. Usable width is the grid width
        /// minus the row header, minus four more pixels, and minus the scroll bar width when a
        /// vertical scroll bar shows. Errors are logged and shown as unknown.
        /// </summary>
        private void grdRoutes_SizeChanged(object sender, System.EventArgs e)
        {
            try
            {
                int rowheaderwidth = grdRoutes.RowHeaderWidth;
                int numCols = dataGridTableStyle1.GridColumnStyles.Count;
                GridColumnStylesCollection cols = dataGridTableStyle1.GridColumnStyles;

                int adjustwidth = grdRoutes.Size.Width - rowheaderwidth - 4;
                if (IsScrollBarVisible(grdRoutes))
                {
                    adjustwidth -= SystemInformation.VerticalScrollBarWidth;
                }

                // Shrink the last column to 0.
                int lastcol = numCols - 1;
                // The last column is set to zero before the others are sized; its final width is
                // computed as the remainder below.
                cols[lastcol].Width = 0;

                // Determine an average column width.
                int avgcol = adjustwidth / numCols;

                // Set the column width accordingly.
                for (int k = 0; k < lastcol; k++)
                {
                    cols[k].Width = avgcol;
                }
                // The last column takes what the division left over, so the widths add up exactly
                // to adjustwidth. Example: width 500, row header 35, no scroll bar: adjustwidth =
                // 461, avgcol = 461 / 9 = 51, the first eight columns take 408 and the last gets
                // 53.
                cols[lastcol].Width = adjustwidth - ((numCols - 1) * avgcol);
            }
            catch (Exception ex)
            { 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);
                Common.DisplayMessageBox(this, err, Text);
            }
        }

        /// <summary>
        /// Redraws the map for the newly selected route tab. An origin with a street address is
        /// drawn through HandleTabClick; an origin with only a store id starts an asynchronous
        /// store lookup; with neither, the helper's plain TabClick runs and the GPS tracks are
        /// drawn. Errors are logged, shown as unknown and re-enable the buttons.
        /// </summary>
        private void tabRoute_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                EnableButtons(false);
                RouteOrigin origin = _rtHelper.Origin;
                // GPS tracks are added in this branch only for a tab that has a route id and an
                // origin that is not a store.
                if (origin.OriginAddress.Address1 != null)
                {
                    Common.Log.Write(LogLevel.DEBUG, "RoutesInProgressUI: Calling the DrawOrigin method in the MapViewHelper...");
                    _rtHelper.HandleTabClick(origin.OriginAddress);

					if(tabRoute.SelectedTab.Tag != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty && origin.StoreID == 0)
						DrawGPSTracks(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
                }
                else if (origin.StoreID != 0)
                {
                    // The store has no address yet, so it is loaded asynchronously; _handleTab
                    // tells PopulateOriginStore that this lookup came from a tab change.
                    EnableButtons(false);
                    _handleTab = true;
                    Common.Log.Write(LogLevel.DEBUG, "RoutesInProgressUI: Calling the LoadStore method in the CommonWorker by passing the StoreID...");
                    CommonWorker cmnWorker = new CommonWorker();
                    cmnWorker.LoadStore(origin.StoreID, new AsynchronousCallback(LoadStoreCallback));
                }
                else
                {
                    // No address and no store id: plain tab click, then tracks for the selected
                    // route; Int32.Parse throws here if the Tag is empty.
                    _rtHelper.TabClick();
                    DrawGPSTracks(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
                }
                
                // Runs after every branch, including the store branch whose lookup may still be
                // pending.
                EnableButtons(true);
            }
			catch(MercuryException me)
			{ 
                Common.Log.Write( LogLevel.PRODUCTION, me );
                Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.UIUnknown), Text);
                EnableButtons(true);
			}
			catch(Exception se)
			{
                Common.Log.Write( LogLevel.PRODUCTION, se);
                Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.UIUnknown), Text);
                EnableButtons(true);
			}
        }


        /// <summary>
        /// Creates a new map control instance when the field is null, as it is after Closing has
        /// disposed it.
        /// </summary>
        private void RouteProgressUI_Shown(object sender, System.EventArgs e)
        {
            // initialize the ActiveX control
            if(axMappoint == null)
            {
                axMappoint = new AxMapPoint.AxMappointControl();

            }
        }


        /// <summary>
        /// Marks the form as closing before anything else, so replies arriving from now on return
        /// early. Marking the active map as saved comes next. The finally block then disposes the
        /// map control and clears the field unless another handler cancelled the close; it runs
        /// even when the steps above throw.
        /// </summary>
        private void RouteProgressUI_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                this._closing = true; 
            //prevent mappoint from loading "unsaved changes" dialog
                if(axMappoint != null && axMappoint.ActiveMap != null)
                {
                    axMappoint.ActiveMap.Saved = true;
                }
            }
            catch( Exception ex )
            {
                Common.Log.Write( LogLevel.PRODUCTION, ex );
                Common.DisplayMessageBox(this, 
                                Common.GetErrorDescription(ClientUIError.UIUnknown), 
                                Text);
            }
            catch
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err);
                Common.DisplayMessageBox(this, err, Text);
            }
            finally
            {
                // A cancelled close keeps the map control, since the form stays open.
                if(!e.Cancel)
                {
                    //dispose mappoint since we've instatiated it locally now.
                    axMappoint.Dispose();
                    axMappoint = null;
                }
            }
        }

        /// <summary>
        /// Called from DisplayRoute after each GPS reply. With an origin address it draws the
        /// selected route's tracks, redraws the route without re-optimizing, then draws the origin.
        /// With only a store id it loads the store address, and drawing finishes in
        /// PopulateOriginStore. With neither it draws the tracks and route only.
        /// </summary>
        private void AddOrigin()
        {
            RouteOrigin origin = _rtHelper.Origin;
            // Buttons come back on here; the store branch turns them off again until the store
            // reply has been handled.
            EnableButtons(true);
            if (origin.OriginAddress.Address1 != null)
            {
				// Int32.Parse throws on an empty or non-numeric Tag; DisplayRoute catches it, logs
				// it and re-enables the buttons.
				DrawGPSTracks(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
				// GetOptimizationType reads the type from the selected route's row, falling back
				// to 1.
				_rtHelper.TabClickNoOptimize(GetOptimizationType());

                Common.Log.Write(LogLevel.DEBUG, "RoutesInProgressUI: Calling the DrawOrigin method in the MapViewHelper...");
                _mpViewHelper.DrawOrigin(origin.OriginAddress, GetOptimizationType());
            }
            else if (origin.StoreID != 0)
            {
                EnableButtons(false);
                Common.Log.Write(LogLevel.DEBUG, "RoutesInProgressUI: Calling the LoadStore method in the CommonWorker by passing the StoreID...");
                CommonWorker cmnWorker = new CommonWorker();
                cmnWorker.LoadStore(origin.StoreID, new AsynchronousCallback(LoadStoreCallback));
            } 
            else 
            {
				DrawGPSTracks(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
				_rtHelper.TabClickNoOptimize(GetOptimizationType());
			}
        }

        /// <summary>
        /// Receives the store details for an origin that only had a store id. On success it hands
        /// the dataset to PopulateOriginStore on the UI thread. On failure it logs the worker's
        /// text, shows the fixed store-origin message and re-enables the buttons.
        /// </summary>
        private void LoadStoreCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                //ignore callback if form is closing
                if (_closing) return;

                if (success)
                {
                    if (this.InvokeRequired)
                    {
                        // data[0] is cast to StoreDetailsDataset before Invoke, so a wrong type
                        // throws here and is reported by the general catch.
                        this.Invoke(new populateStoreDelegate(PopulateOriginStore), new object[]{(StoreDetailsDataset)data[0]});
                    }
                    else
                    {
                        PopulateOriginStore((StoreDetailsDataset)data[0]);
                    }

                }
                else
                {
                    //Callback error
                    Common.Log.Write(LogLevel.PRODUCTION, error.Description);

                    string errDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadStoreOrigin);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, errDesc, base.Text});
                        this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, errDesc, Text);
                        EnableButtons(true);
                    }
                }

            }
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadStoreOrigin);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
			}
			catch(Exception ex)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
			}
        }

        /// <summary>
        /// Builds an origin Address from the first store row; any other rows are ignored. If
        /// _handleTab is set, the flag is cleared and the first DrawOrigin is skipped; otherwise
        /// the origin is drawn right away. Then, for a tab with a route id, it draws the tracks,
        /// redraws the route and draws the origin again, in that order. An empty result shows a
        /// warning and re-enables the buttons.
        /// </summary>
        private void PopulateOriginStore(StoreDetailsDataset storeData)
        {
            if (storeData.DeliveryStoreDetailsLoad.Rows.Count != 0)
            {
                EnableButtons(true);
                Address origin = new Address();
                origin.Address1 = storeData.DeliveryStoreDetailsLoad[0].ADDRESS;
                origin.City = storeData.DeliveryStoreDetailsLoad[0].CITY_NAME;
                origin.Country = storeData.DeliveryStoreDetailsLoad[0].COUNTRY_NAME;
                origin.PostalCode = storeData.DeliveryStoreDetailsLoad[0].POSTAL_CODE;
                origin.State = storeData.DeliveryStoreDetailsLoad[0].STATE_NAME;

                try
                {
					if (_handleTab)
					{
						_handleTab = false;
					}
					else 
					{
						_mpViewHelper.DrawOrigin(origin, GetOptimizationType());
					}
                }
                catch (MercuryException)
                {
                    // Only a MercuryException from DrawOrigin becomes a warning here; other
                    // exceptions leave the method and are reported by LoadStoreCallback, through
                    // Invoke when it was used.
                    string errDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadStoreOrigin);
                    Common.DisplayMessageBox(this, errDesc, Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

				// Checked for null and empty before Int32.Parse, so a tab without a route id draws
				// only the first origin, if any.
				if(tabRoute.SelectedTab.Tag != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
				{
					DrawGPSTracks(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
					_rtHelper.TabClickNoOptimize(GetOptimizationType());
					_mpViewHelper.DrawOrigin(origin, GetOptimizationType());
				}
            }
            else
            {
                string errDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadStoreOrigin);
                Common.Log.Write(LogLevel.PRODUCTION, errDesc);
                Common.DisplayMessageBox(this, errDesc, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                EnableButtons(true);
            }
        }

		/// <summary>
		/// Fifth step, and the only one the timer repeats. Stores the GPS dataset and runs
		/// DisplayRoute on the UI thread. A failed reply is thrown as a MercuryException so that it
		/// shares the catch below, which logs it, shows the GPS error and re-enables the buttons.
		/// </summary>
		private void GPSCallback(bool success, AsynchronousError error, params object[] data)
		{
            try
            {

                //ignore callback if form is closing
                if (_closing) return;

                if (success)
                {
					// Replaced on every reply before drawing, so DrawGPSTracks filters the newest
					// data.
					_GPSInformation = (GPSDataset)data[0];
					if (this.InvokeRequired)
					{
						this.Invoke(new populateGPSDelegate(DisplayRoute), new object[]{});
					}
					else
					{
						DisplayRoute();
					}
                }
                else
                {
                    throw new MercuryException(Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadGPS));
                }
            }
            catch (MercuryException me)
            {
                string err = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadGPS);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
            }
            catch (Exception e)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[]{this, err, base.Text});
                    this.Invoke(new EnableControlsDelegate(EnableButtons), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, err, Text);
                    EnableButtons(true);
                }
            }
		}

		/// <summary>
		/// Disables the buttons and repeats the chain from the orders step; with the flag set,
		/// PopulateOrdersTree skips routes and stops and goes to GPS, so existing tabs are kept.
		/// </summary>
		private void cmdRefresh_Click(object sender, System.EventArgs e)
		{
			EnableButtons(false);
			_refreshClicked = true;
			PopulateOrders();
		}

		/// <summary>
		/// Requests GPS for this form's routes; the reply goes to GPSCallback. Called at the end of
		/// the first load, after each Refresh and on each timer tick. It catches nothing itself, so
		/// an exception while starting the request reaches its caller.
		/// </summary>
		private void GetGPS()
		{
			_rtWorker.LoadGPS(_routes, new AsynchronousCallback(this.GPSCallback));
		}

		/// <summary>
		/// Runs on the UI thread after each GPS reply and draws everything for the selected tab
		/// through AddOrigin. Errors are logged but not shown, and they re-enable the buttons. The
		/// finally block restores the cursor and starts the timer, so the next timed refresh
		/// follows every pass, even a failed one.
		/// </summary>
		private void DisplayRoute()
		{
            try
            {
                this.Cursor = Cursors.WaitCursor;
                //Since we're drawing everything, it made sense to group the 
                //origin checking in with the presentation and event handling
                //routines
                AddOrigin();

            }
            catch (Exception e)
            {
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, e);
                EnableButtons(true);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                _timer.Start();
            }
		}

		/// <summary>
		/// Draws one route's GPS points in ID order. It reuses the table's DefaultView, so each
		/// call replaces the previous sort and filter rather than making a new view. Example:
		/// routeID 42 gives the filter "&lt;ROUTE_ID column name&gt; = 42". _GPSInformation must
		/// already hold a reply.
		/// </summary>
		private void DrawGPSTracks(int routeID)
		{
			DataView view = _GPSInformation.GPS.DefaultView;
			view.Sort = _GPSInformation.GPS.IDColumn.ColumnName;
			view.RowFilter = _GPSInformation.GPS.ROUTE_IDColumn.ColumnName + " = " + routeID.ToString();
			_mpViewHelper.DrawGPS(view);
		}

        /// <summary>
        /// Turns the five main buttons on or off together and shows the wait cursor while they are
        /// off. When mapping is unavailable, Print Directions, Show Details, Print Map and Print
        /// Manifest are forced off afterwards whatever the argument. Close is also disabled while a
        /// step runs.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            cmdShowDetails.Enabled = enable;
            cmdPrintMap.Enabled = enable;
            cmdPrintManifest.Enabled = enable;
			cmdRefresh.Enabled = enable;
            cmdClose.Enabled = enable;
            // The form's cursor follows the button state, so each path that re-enables the buttons
            // also clears the wait cursor.
            if (enable)
	            this.Cursor = Cursors.Default;
	        else
	            this.Cursor = Cursors.WaitCursor;

            //Turn off the following controls if the mapping services are unavailable
            if (!_enableMap)
            {
                cmdPrintDirections.Enabled = false;
                cmdShowDetails.Enabled = false;
                cmdPrintMap.Enabled = false;
                cmdPrintManifest.Enabled = false;
            }

        }

        /// <summary>
        /// Zooms the map to the order behind a tree node, found by matching the node's Tag against
        /// USER_REFERENCE. A node whose Tag matches no order makes Select return no rows; indexing
        /// [0] then throws, and the catch only logs it, so the map does not move.
        /// </summary>
        private void ZoomOrder(TreeNode node)
        {
            try
            {
                string city = string.Empty;
                string state = string.Empty;
                string zipcode = string.Empty;
                string zoomRegion = string.Empty;

                string userReference = "USER_REFERENCE = '" + node.Tag.ToString() + "'";
                OrderDataset.DeliveryOrderLoadRow orderRow = (OrderDataset.DeliveryOrderLoadRow)_orderData.DeliveryOrderLoad.Select(userReference)[0];
                city = orderRow.CITY_NAME.Trim();
                zipcode = orderRow.POSTAL_CODE.Trim();
                state = orderRow.STATE_NAME.Trim();
                zoomRegion = orderRow.ADDRESS.Trim();

                //Pick most precise data available
                if (zipcode != String.Empty)
                    zoomRegion = zipcode;
                else if (state != String.Empty)
                    zoomRegion = state;
                else if (city != String.Empty)
                    zoomRegion = city;

                // Example: a row with no postal code but a state zooms to the state; if postal
                // code, state and city are all empty, the trimmed street address is used.
                this._mpViewHelper.Zoom(zoomRegion);
            }
            catch (Exception ex)
            {
                Common.Log.Write(LogLevel.PRODUCTION, ex);
            }
        }

        /// <summary>
        /// Every selection in the tree, by mouse or keyboard, zooms the map to that order.
        /// </summary>
        private void trvOrders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            ZoomOrder(e.Node);
        }

        /// <summary>
        /// Selecting an order's pushpin on the map selects that order in the tree. A pushpin's
        /// name starts with the order's USER_REFERENCE and " | " (MapViewHelper.InsertPushpin),
        /// and the order nodes under each zone node hold the USER_REFERENCE in Tag. The tree's
        /// AfterSelect handler is detached meanwhile, so the map stays on the pushpin instead of
        /// zooming to the order's postal code. Other selections (origin, shapes) are ignored.
        /// </summary>
        private void axMappoint_SelectionChange(object sender, AxMapPoint._IMappointCtrlEvents_SelectionChangeEvent e)
        {
            try
            {
                if (e.pNewSelection is MapPoint.Pushpin)
                {
                    string pushpinName = ((MapPoint.Pushpin)e.pNewSelection).Name;
                    int position = pushpinName.IndexOf(" | ");
                    // Position 0 (name starting with the separator) or -1 (no separator) leaves no
                    // reference, so the selection is ignored.
                    if (position > 0)
                    {
                        string userReference = pushpinName.Substring(0, position);
                        foreach (TreeNode nodeZone in trvOrders.Nodes)
                        {
                            foreach (TreeNode nodeOrder in nodeZone.Nodes)
                            {
                                if (nodeOrder.Tag != null && nodeOrder.Tag.ToString() == userReference)
                                {
                                    trvOrders.AfterSelect -= new System.Windows.Forms.TreeViewEventHandler(this.trvOrders_AfterSelect);
                                    try
                                    {
                                        trvOrders.SelectedNode = nodeOrder;
                                        nodeOrder.EnsureVisible();
                                    }
                                    finally
                                    {
                                        trvOrders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvOrders_AfterSelect);
                                    }
                                    // Only the first matching order node is selected; the search
                                    // stops there.
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Log.Write(LogLevel.PRODUCTION, ex);
            }
        }

		/// <summary>
		/// Shows the delivery instructions of the order under the mouse as the tree's tooltip, or
		/// clears the tooltip when there are none. Errors are only logged, so hovering never shows
		/// a message box.
		/// </summary>
		private void trvOrders_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				TreeNode node = trvOrders.GetNodeAt(trvOrders.PointToClient(Cursor.Position));
				if (node != null) 
				{ 
					// A node with no children is swapped for its parent before the lookup, so the
					// tooltip comes from the parent's Tag; a childless top-level node has no
					// parent, and the resulting error lands in the general catch.
					if (node.GetNodeCount(false) == 0)
						node = node.Parent;
      
					DataRow[] rows = _orderData.DeliveryOrderLoad.Select("USER_REFERENCE = '" + node.Tag + "'");
					if (rows != null && rows.Length > 0)
					{
						OrderDataset.DeliveryOrderLoadRow orderRow = (OrderDataset.DeliveryOrderLoadRow)rows[0];
						if (!orderRow.IsDELIVERY_INSTRUCTIONSNull() && !orderRow.DELIVERY_INSTRUCTIONS.Trim().Equals(string.Empty)) 
						{
							// Null or blank instructions fall to the else branch and clear the
							// tooltip instead.
							toolTip1.SetToolTip(this.trvOrders, orderRow.DELIVERY_INSTRUCTIONS); 
						}
						else
						{
							toolTip1.SetToolTip(this.trvOrders, string.Empty);
						}
					} 
					else
					{
						toolTip1.SetToolTip(this.trvOrders, string.Empty);
					}
				}
			}
			catch(MercuryException me)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.CreateRouteErrorShowToolTip);
                Common.Log.Write(LogLevel.PRODUCTION, err, me);
			}
			catch(Exception ex)
			{ 
                string err = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.PRODUCTION, err, ex);
			}
		}

        /// <summary>
        /// Prints driving directions through the map helper, then logs at INFO and shows a success
        /// message; failures show a map-component error.
        /// </summary>
        private void cmdPrintDirections_Click(object sender, System.EventArgs e)
        {
            try
            {
                _mpViewHelper.PrintDirections();
                string errDesc = Common.GetErrorDescription(ClientUIError.RoutesInProgressSuccessDirections);
                Common.Log.Write(LogLevel.INFO, errDesc);
                Common.DisplayMessageBox(this, errDesc, Text);
            }
            catch (MercuryException me)
            {
                string errDesc = Common.GetErrorDescription(ClientComponentError.MapErrorPrintDirections);
                Common.Log.Write(LogLevel.PRODUCTION, errDesc, me);
                Common.DisplayMessageBox(this, errDesc, Text);
            }
            catch (Exception ee)
            {
                string errDesc = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.PRODUCTION, errDesc, ee);
                Common.DisplayMessageBox(this, errDesc, Text);
            }
        }

		/// <summary>
		/// Stops the timer, requests GPS and starts it again. Starting after the stop restarts the
		/// five-minute countdown from when the request was sent; DisplayRoute starts the timer
		/// again when the reply has been drawn.
		/// </summary>
		private void Refresh_Timer(object sender, System.EventArgs e)
		{
			_timer.Stop();
			GetGPS();
			_timer.Start();
		}

		/// <summary>
		/// Reads OPTIMIZATION_TYP_ID from the selected route's row. Returns 1 when the tab has no
		/// id, no row matches, or the type is null. Any exception, such as a non-numeric Tag, is
		/// logged and also gives 1, which the log text calls quickest time.
		/// </summary>
		private int GetOptimizationType()
		{
			try
			{
				int optTypeVal = 1;
				// A null Tag throws NullReferenceException on ToString, which the catch turns into
				// the fallback 1.
				if (tabRoute.SelectedTab.Tag.ToString() != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
				{
					RouteDataset routeDataSet = _rtHelper.RouteInformation;
					RouteDataset.DeliveryRouteLoadRow routeRow = routeDataSet.DeliveryRouteLoad.FindByROUTE_ID(Int32.Parse(tabRoute.SelectedTab.Tag.ToString()));
					if(routeRow != null && !routeRow.IsOPTIMIZATION_TYP_IDNull())
					{
						optTypeVal = routeRow.OPTIMIZATION_TYP_ID;
					}
				}
				return optTypeVal;
			}
			catch (Exception e)
			{
				Common.Log.Write(LogLevel.PRODUCTION, "Error obtaining optimization type for the route, therefore returning as quickest time", e);
				return 1;
			}
		}

		/// <summary>
		/// Associates this form with its help entry so the help provider can open the right topic.
		/// </summary>
		private void RouteProgressUI_Load(object sender, System.EventArgs e)
		{
            DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.RoutingProgress);
		}

		/// <summary>
		/// Delegate signatures used with Control.Invoke to run callback results on the UI thread;
		/// each matches the UI method it wraps.
		/// </summary>
		private delegate void populateOrdersDelegate(OrderDataset ordDataSet);
		private delegate void populateRoutesDelegate(RouteStopDataset rtStpDataset);
		private delegate void populateGPSDelegate();
		private delegate void populateStoreDelegate(StoreDetailsDataset storeDataSet);
		private delegate void printrouteManifestDelegate(ItemDataset itemDataSet);

        /// <summary>
        /// Brings the order tree's pane to the front and docks it to fill, so the tree takes the
        /// space of the map area.
        /// </summary>
        private void ExpandTreeView()
        {
            this.panelLeftPane.BringToFront();
            this.panelLeftPane.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Sets Enabled only when the control exists; a null control is ignored.
        /// </summary>
        private void EnableControl(Control control, bool enable)
        {
            if (control != null)
            {
                control.Enabled = enable;
            }
        }

        /// <summary>
        /// Sets the cursor only when both the control and the cursor are non-null.
        /// </summary>
        private void SetCursor(Control control, Cursor cursor)
        {
            if (control != null && cursor != null)
            {
                control.Cursor = cursor;
            }
        }
        #endregion Private Helper Functions

    }
}

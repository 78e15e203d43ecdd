/*
 * Holds the state of a Windows Forms dialog for building delivery routes: a map control, an order
 * tree and grid, and the buttons and menus that act on them. Helper and worker objects, the chosen
 * orders, and the delivery date, store and priority filter are kept as fields so every handler
 * works on the same data. Flags let callers read and set save and routing progress from outside
 * the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Security.Principal;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;



namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for CreateRoutes.
	/// </summary>
	internal partial class CreateRoutesUI : System.Windows.Forms.Form
	{
		private AxMapPoint.AxMappointControl axMappoint;
        private System.Windows.Forms.GroupBox grpRoutingInfo;
        private System.Windows.Forms.Label lblMsg;

		
		/// <summary>
		/// Designer required member variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		System.Windows.Forms.TreeNode _lastNode;

		/// <summary>
		/// Numeric route status, held as a constant so comparisons use one value rather than a
		/// repeated literal.
		/// </summary>
		private const int ROUTE_COMPLETE = 1;
		/// <summary>
		/// One-character origin codes held as strings, so they compare directly with string values.
		/// </summary>
		private const string STORE_ORIGIN = "S";
		private const string NEW_ADDRESS_ORIGIN = "J";
		/// <summary>
		/// Pipe separator between the parts of a command string; any change must match the code
		/// that builds or splits those strings.
		/// </summary>
		private const string COMMAND_DELIMITER = "|";

		private IMapViewHelper _mapHelper;
		
		private TreeViewHelper _orderListHelper;

		/// <summary>
		/// Protected, unlike the other helpers, so a derived form can reach the route tab logic.
		/// </summary>
		protected RouteHelper _routeTabHelper;
		
		private OrderDataset _selectedOrders;
		private RoutingWorker _routeWorker;
		private ZoneCreationWorker _zoneWorker;
		private CommonWorker _workerCommon;


		private DateTime _deliveryDate;
		private int _storeID;
		private string _storeName;
		private bool _designedOnly;
		/// <summary>
		/// Keeps the priority IDs as one string, not a collection.
		/// </summary>
		private string _priorityIDList;
		private bool _controlKeyPressed;

		/// <summary>
		/// An untyped ArrayList, so each element must be cast back to its real type when read.
		/// </summary>
		private ArrayList _zoneList;

		private const string ORIGIN_NAME = "Origin";
		/// <summary>
		/// NO_STOPS and ALL_STORES are both zero, so only the context where each is used tells them
		/// apart.
		/// </summary>
		private const int NO_STOPS = 0;
		private const int ALL_STORES = 0;
		private const string MAPPED_STATUS = "MAPPED";
		

		private bool _handleTab;
		private	bool _closing;

		// This is a flag that will signal so that after calee finishs saving routes, we know how to handle the 
		// dialog.
		private bool _caleeSavedRoutes;
		private bool _caleeRoutingProgress;

		/// <summary>
		/// Builds the invoice text by appending in place, not by creating a new string for each
		/// part.
		/// </summary>
		private StringBuilder invoiceList;
		private bool _includeMap;
        private bool _isRouteCreated;
		private bool _ignoreEnable;
		private bool _dialogBeingCreated;

		private System.Windows.Forms.Label lblOrderZones;
        private System.Windows.Forms.Button cmdAddZones;

		private System.Windows.Forms.Button cmdShowDetails;
		private System.Windows.Forms.Button cmdPrintMap;
		private System.Windows.Forms.Button cmdAddToRoute;
		private System.Windows.Forms.Button cmdStopMoveUp;
		private System.Windows.Forms.Button cmdStopMoveDown;
		private System.Windows.Forms.Button cmdRemoveOrder;
		private System.Windows.Forms.Button cmdPrintManifest;
		private System.Windows.Forms.Button cmdCompleteRoute;
		private System.Windows.Forms.Button cmdOptimize;
		private System.Windows.Forms.Button cmdAddOrder;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdRefresh;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.TreeView trvOrders;
		
		/// <summary>
		/// Protected so a derived form can work with the route tabs.
		/// </summary>
		protected System.Windows.Forms.TabControl tabRoute;

		private System.Windows.Forms.DataGrid grdOrders;
		private System.Windows.Forms.Panel pnlOrderControls;
		private System.Windows.Forms.Panel pnlOrderBottom;
		private System.Windows.Forms.Splitter splLeftPane;
		private System.Windows.Forms.Panel pnlMiddleControls;
		private System.Windows.Forms.Splitter splBottomPane;
		private System.Windows.Forms.Panel pnlOrder;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlLeftPane;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.MenuItem mniAddRoute;
		private System.Windows.Forms.ContextMenu ctmAddRoute;
		private System.Windows.Forms.ContextMenu ctmRoute;
		private System.Windows.Forms.MenuItem mniRename;
		private System.Windows.Forms.MenuItem mniDelete;
		private System.Windows.Forms.MenuItem mniOrigin;

		private System.Windows.Forms.ImageList imgList;
		/// <summary>
		/// One table style holding nine custom text columns, which sets how the grid lays out order
		/// rows.
		/// </summary>
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn1;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn2;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn3;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn4;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn5;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn6;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn7;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn8;
		private CustomDataGridTextBoxColumn dataGridTextBoxColumn9;

		/// <summary>
		/// Public fields with no property logic, so any holder of the form can read or reset them
		/// directly.
		/// </summary>
		public bool userClickCompleteBtn;
		public bool userClickSaveBtn;


		private System.Windows.Forms.Panel pnlClose;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.MenuItem mniOrderDetails;
        private System.Windows.Forms.Button cmdOrigin;
        private MenuItem mniChangeZone;
       
		/// <summary>
		/// Write-only: callers can set the flag, but only code inside the form can read it.
		/// </summary>
		public bool CaleeSavedRoutes
		{
			set	{_caleeSavedRoutes = value;}
		}

        /// <summary>
        /// Plain read/write wrapper around the field with no checks, so any caller can change the
        /// routing-progress state at any time.
        /// </summary>
        public bool CaleeRoutingProgress
        {
            get { return _caleeRoutingProgress; }
            set { _caleeRoutingProgress = value; }
        }
	}
}

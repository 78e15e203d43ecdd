/*
 * Shows the stops of one truck route in a flex grid so a user can set each stop's delivery status,
 * time delivered and comment, then save them. Loading and saving go through TruckReturnWorker
 * asynchronously: the constructor and Refresh start a stop load, whose callback binds the grid and
 * then requests the note codes that fill the status combo. Save sends the bound table, and its
 * callback either settles a data-updated conflict with the user or reloads the route. While a call
 * is pending the dialog is disabled, and the callbacks re-enable it, marshalling onto the UI
 * thread with Invoke when needed. The status combo, time picker and grid event handlers edit the
 * bound rows directly, and closing compares current with original values to offer a save.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using CALBETEC.Mercury.Common;
using F1=XCtrls;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Dialog built from a route id, the route's display name and an order number; the order number
	/// only decides which rows PopulateGrid preselects.
	/// </summary>
	internal class TruckReturnStopsUI : System.Windows.Forms.Form
	{
        /// <summary>
        /// Values of DELIVERY_STATUS_TYP_ID as this class compares them: 1 is treated as not
        /// delivered and 2 as delivered, and PopulateGrid draws no icon for any other value.
        /// </summary>
        private const int NOT_DELIVERED = 1;
        /// <summary>
        /// Stored into ROUTE_STATUS_ID whenever a not-delivered status is picked; the combo handler
        /// replaces it with 3 only when the redelivery dialog returns a date.
        /// </summary>
        private const int NOT_RESCHEDULED = 0;
        private const int DELIVERED = 2;

        /// <summary>
        /// Indexes into imgLstIcons passed to SetCellImage for the icon column; they must match the
        /// order of the images in the list's resource stream.
        /// </summary>
        private const int DELIVERED_ICONINDEX = 0;
        private const int NOTDELIVERED_ICONINDEX = 1;
        private const int NOSTATUS_ICONINDEX = 2;
        private const int DATA_PRESENT = 1;
        /// <summary>
        /// Compared with DELIVERED_IND, which PopulateGrid checks before the delivery status, so
        /// this indicator decides the icon when it is 1, or when it is 0 and the route status is
        /// null.
        /// </summary>
        private const int NOT_DELIVERED_WADV = 0;
        private const int DELIVERED_WADV = 1;

        /// <summary>
        /// Grid column indexes, one more than the position of each style in InitializeDataGrid's
        /// AddRange list; column 0 is none of them and FormatColumnSizes gives it width 0. The
        /// scanner, mouse, edit and sizing code all compare against these values, so changing one
        /// changes all of them.
        /// </summary>
        private const int COL_STOP_NUM = 1;
        private const int COL_ORDRER_NUM = 2;
        private const int COL_RECIP_NAME = 3;
        private const int COL_ADDRESS = 4;
        private const int COL_POSTAL_CODE = 5;
        private const int COL_DELIV_STATUS = 6;
        private const int COL_DELIV_STATUS_IMAGE = 7;
        private const int COL_TIME_DELIV = 8;
        private const int COL_COMMENTS = 9;

        /// <summary>
        /// Values of UPLOAD_STATUS_ID. 5 marks a route whose stops were all completed on the
        /// driver's console; TruckReturnUI checks the same 5 before its own route-complete warning.
        /// </summary>
        private enum uploadStatus
        {
            Console_Complete = 5
        }


        #region Delegates

        private delegate void AcceptChangesToTable();
        private delegate void EnableDisableDialog();
        /// <summary>
        /// UpdateDataSetDelegate and UpdateStatusDelegate carry PopulateGrid and PopulateStatus
        /// onto the UI thread when a worker callback arrives on another thread.
        /// </summary>
        private delegate void UpdateDataSetDelegate(TruckStopDataset dataSet);
        private delegate void UpdateStatusDelegate(NoteCodeDataset noteCodeSet);
        #endregion



        #region Designer generated private form variable declarations
		private System.Windows.Forms.Label lblRoute;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.HelpProvider helpProvider1;
        #endregion



        #region Member level variable declarations
        /// <summary>
        /// Route id sent with every LoadTruckStop call, from the constructor and from RefreshData.
        /// </summary>
        private int _route;
        private string _routeName;
        /// <summary>
        /// One worker serves the stop load, the note-code load and both kinds of save call; each
        /// call is handed one of this form's callback methods.
        /// </summary>
        private TruckReturnWorker _workerTruckReturn;
        #endregion

		private System.Windows.Forms.TextBox txtRoute;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.Button cmdRefresh;
        private MercuryFlexGridBase grdRouteStops;
        private System.Windows.Forms.ComboBox cboDeliveryStatus;

        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn colStopNumber;
        private System.Windows.Forms.DataGridTextBoxColumn colOrderNumber;
        private System.Windows.Forms.DataGridTextBoxColumn colRecipientName;
        private System.Windows.Forms.DataGridTextBoxColumn colAddress;
        private System.Windows.Forms.DataGridTextBoxColumn colZipCode;
        private System.Windows.Forms.DataGridTextBoxColumn colComment;
        private System.Windows.Forms.DataGridTextBoxColumn colDeliveryStatus;
        private DeliveryStatusColumn colDeliveryStatusIcon;
        private System.Windows.Forms.DataGridTextBoxColumn colTimeDelivered;
        private System.Windows.Forms.ImageList imgLstIcons;
        /// <summary>
        /// Copy of the bound table taken at the end of each successful PopulateGrid, after the
        /// default times were applied and accepted; later edits to the grid do not reach it.
        /// </summary>
        private CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.TruckStopDataset.DeliveryTruckStopLoadDataTable initialTruckStopTable = null;

        /// <summary>
        /// Set as soon as the Closing handler runs; both load callbacks then skip all work, so a
        /// reply that arrives late does not rebind or re-enable a closing form.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// Last real index picked in, or left in, the status combo; -1 until the first pick. The
        /// scanner handler replays it on the row it finds, so scanning order after order applies
        /// the same status to each.
        /// </summary>
        private int _selectedComboValue = -1;
        /// <summary>
        /// _saleID and _ticketPos hold the parts of the requested order number before and after its
        /// first '/'; PopulateGrid matches on the full number when a ticket part exists and on the
        /// sale part otherwise.
        /// </summary>
        private string _saleID = string.Empty;
        private string _ticketPos = string.Empty;
        private string _orderNumber = string.Empty;
        private System.Windows.Forms.Panel panel1;



		#region Constructors/Destructor
		/// <summary>
		/// Disables the dialog and starts the asynchronous stop load before parsing orderNumber, so
		/// the parse must not depend on loaded data. Either catch re-enables the controls but
		/// leaves Save off, since no table may have been bound yet.
		/// </summary>
		internal TruckReturnStopsUI(int route, string routeName, string orderNumber)
		{
			try
			{
				InitializeComponent();

                this.txtRoute.Text = routeName;
                this._route = route;
                this._routeName = routeName;
                this._workerTruckReturn = new TruckReturnWorker();
                DisableDialog();
                // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
                CreateHandle();
                _workerTruckReturn.LoadTruckStop(_route, new AsynchronousCallback(LoadTruckStopCallback));

                Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Dialog initialized.");

                _orderNumber = orderNumber;
                // Example: "1234/2" gives sale "1234" and ticket "2"; "1234" gives sale "1234" and
                // an empty ticket; "1234/" also gives an empty ticket, so PopulateGrid treats it
                // like the bare sale number.
                int position = orderNumber.IndexOf('/');
                if(position < 0)
                {
                    _saleID = orderNumber;
                }
                else
                {
                    _saleID = orderNumber.Substring(0, position);
                    _ticketPos = orderNumber.Substring(position + 1, (orderNumber.Length - position - 1));
                }
            }
			catch (MercuryException merEx)
			{
                string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadDialog);
                Common.Log.Write(LogLevel.CRITICAL, error, merEx);
                MercuryMessageBox.Show(error, this.Text);
                
                //Avoid an other not rerun errors
                EnableDialog();
                // EnableDialog switches Save back on, so Save is turned off after it rather than
                // before.
                this.cmdSave.Enabled = false;

			}

			catch (Exception ex)
			{
                string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.CRITICAL, error, ex);
                MercuryMessageBox.Show(error, this.Text);
                
                //Avoid an other not rerun errors
                EnableDialog();
                this.cmdSave.Enabled = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion


        #region Methods
        /// <summary>
        /// Treats the tilde key as a barcode scan: it reads the scanned text from a ScanInput
        /// dialog, finds the first row whose order number matches, opens the status editor there
        /// and returns true so the key goes no further. Letters A to Z are swallowed while the grid
        /// lacks focus; every other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if(keyData == Keys.Oemtilde)
            {
                ScanInput scanInput = new ScanInput();
                scanInput.ShowDialog(this);
                // The text is read after ShowDialog returns and before Close, while the dialog
                // object still holds the value.
                string scanResult = scanInput.txtScanInput.Text;
                scanInput.Close();

                int currentRow = this.grdRouteStops.RowSel;
                Common.Log.Write(LogLevel.VERBOSE, "ProcessCmdKey: Barcode scanner data [{0}]", scanResult);

                // Rows.Count includes the fixed header row, so data row i sits at grid row i + 1
                // and the loop stops at rows - 1. Example: three stops give 4 grid rows and i runs
                // from 0 to 2.
                int rows = this.grdRouteStops.Rows.Count;

                TruckStopDataset.DeliveryTruckStopLoadDataTable data =
                    (TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                bool scannerSuccess = false;

                for(int i = 0; i < rows - 1; i++)
                {
                    TruckStopDataset.DeliveryTruckStopLoadRow row =
                                (TruckStopDataset.DeliveryTruckStopLoadRow)data.Rows[i];

                    //Parse data in case it has the PoS delimiter code
                    string[] orderNumberParsed = row.USER_REFERENCE.Split('/');
                    // Which '/'-separated part is compared depends on configuration. Example: for
                    // "1234/2" the scan is compared with "2" when AdvantagePresent is set and with
                    // "1234" otherwise; a reference without '/' is skipped in the first case.
                    int orderNumberPos = 0;
                    if(Common.Configuration.AdvantagePresent)
                    {
                        orderNumberPos = 1;
                    }
                    if(orderNumberPos >= orderNumberParsed.Length)
                        continue;
                    //compare string to the order#  in the data 
                    if(scanResult == orderNumberParsed[orderNumberPos].ToString())
                    {
                        //exact found!
                        scannerSuccess = true;
                        //row found, activate combo box
                        int oldSelection = _selectedComboValue;

                        // Grid row i + 1 is the data row because of the header row; StartEditing
                        // opens the status editor on that cell at once.
                        this.grdRouteStops.Select(i + 1, COL_DELIV_STATUS);
                        this.grdRouteStops.StartEditing(i + 1, COL_DELIV_STATUS);

                        //first time user has to select the combo
                        if(oldSelection == -1)
                            break;

                        // Reached only when a status was picked before; the editor is read as a
                        // ComboBox and given that earlier index, which raises the combo's
                        // SelectedIndexChanged just as a user pick would.
                        ComboBox combo = this.grdRouteStops.Editor as ComboBox;

                        //paranoic check for null  returned from cast
                        if(combo == null)
                            break;

                        //simulate previously selected value selection
                        combo.SelectedIndex = oldSelection;
                        break;
                    }
                }
                // The message appears only when no row matched; the key is still reported as
                // handled.
                if(!scannerSuccess)
                {
                    Common.DisplayMessageBox(this,"The scanned order number does not exist in the selected route. " +
                        "Please scan a valid order number.",  "Truck Stop Details");
                }
                return true;
            }
            else
            {
                // keyData carries the modifier bits, so Shift or Ctrl with a letter is a larger
                // value than Keys.Z and goes to the base handler.
                if(keyData >= Keys.A && keyData <= Keys.Z && !this.grdRouteStops.ContainsFocus)
                    return true;
                else
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            
        }
		#endregion



        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TruckReturnStopsUI));
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.lblRoute = new System.Windows.Forms.Label();
            this.txtRoute = new System.Windows.Forms.TextBox();
            this.cmdRefresh = new System.Windows.Forms.Button();
            this.grdRouteStops = new MercuryFlexGridBase();
            this.cboDeliveryStatus = new System.Windows.Forms.ComboBox();
            this.imgLstIcons = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.grdRouteStops)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdSave
            // 
            this.cmdSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSave.Location = new System.Drawing.Point(564, 5);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(80, 25);
            this.cmdSave.TabIndex = 2;
            this.cmdSave.Text = "&Save";
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Location = new System.Drawing.Point(649, 5);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(80, 25);
            this.cmdClose.TabIndex = 3;
            this.cmdClose.Text = "&Escape";
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // lblRoute
            // 
            this.lblRoute.Location = new System.Drawing.Point(16, 20);
            this.lblRoute.Name = "lblRoute";
            this.lblRoute.Size = new System.Drawing.Size(100, 15);
            this.lblRoute.TabIndex = 0;
            this.lblRoute.Text = "Route:";
            this.lblRoute.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtRoute
            // 
            this.txtRoute.Location = new System.Drawing.Point(70, 20);
            this.txtRoute.Name = "txtRoute";
            this.txtRoute.ReadOnly = true;
            this.txtRoute.Size = new System.Drawing.Size(160, 20);
            this.txtRoute.TabIndex = 0;
            this.txtRoute.TabStop = false;
            this.txtRoute.Text = "";
            // 
            // cmdRefresh
            // 
            this.cmdRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdRefresh.Location = new System.Drawing.Point(474, 5);
            this.cmdRefresh.Name = "cmdRefresh";
            this.cmdRefresh.Size = new System.Drawing.Size(80, 25);
            this.cmdRefresh.TabIndex = 1;
            this.cmdRefresh.Text = "Re&fresh";
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // grdRouteStops
            // 
            this.grdRouteStops.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.grdRouteStops.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.grdRouteStops.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.grdRouteStops.BackColor = System.Drawing.SystemColors.Window;
            this.grdRouteStops.ColumnInfo = "2,0,0,0,0,85,Columns:0{Width:0;}\t";
            this.grdRouteStops.ForeColor = System.Drawing.SystemColors.WindowText;
            this.grdRouteStops.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.grdRouteStops.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcrossOut;
            this.grdRouteStops.Location = new System.Drawing.Point(11, 44);
            this.grdRouteStops.Name = "grdRouteStops";
            this.grdRouteStops.Rows.Count = 2;
            this.grdRouteStops.ShowSort = false;
            this.grdRouteStops.Size = new System.Drawing.Size(720, 214);
            this.grdRouteStops.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Microsoft Sans Serif, 8.25pt;}\tFixed{BackColor:Control;ForeColor:ControlText;Bord" +
                "er:Flat,1,ControlDark,Both;}\tHighlight{BackColor:Highlight;ForeColor:HighlightTex" +
                "t;}\tSearch{BackColor:Highlight;ForeColor:HighlightText;}\tFrozen{BackColor:Beig" +
                "e;}\tEmptyArea{BackColor:AppWorkspace;Border:Flat,1,ControlDarkDark,Both;}\tGrand" +
                "Total{BackColor:Black;ForeColor:White;}\tSubtotal0{BackColor:ControlDarkDark;For" +
                "eColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal2{" +
                "BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackColor:ControlDarkDark" +
                ";ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;ForeColor:White;}\tSubto" +
                "tal5{BackColor:ControlDarkDark;ForeColor:White;}\t");
            this.grdRouteStops.TabIndex = 0;
            this.grdRouteStops.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdRouteStops_BeforeEdit);
            this.grdRouteStops.MouseUp += new System.Windows.Forms.MouseEventHandler(this.grdRouteStops_MouseUp);
            this.grdRouteStops.SetupEditor += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdRouteStops_SetupEditor);
            this.grdRouteStops.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.grdRouteStops_ValidateEdit);
            this.grdRouteStops.BeforeScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.grdRouteStops_BeforeScroll);
            // 
            // cboDeliveryStatus
            // 
            this.cboDeliveryStatus.DisplayMember = "DESCRIPTION";
            this.cboDeliveryStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDeliveryStatus.Location = new System.Drawing.Point(20, 60);
            this.cboDeliveryStatus.Name = "cboDeliveryStatus";
            this.cboDeliveryStatus.Size = new System.Drawing.Size(121, 21);
            this.cboDeliveryStatus.TabIndex = 17;
            this.cboDeliveryStatus.ValueMember = "DELIVERY_STATUS_TYP_ID";
            this.cboDeliveryStatus.LostFocus += new System.EventHandler(this.cboDeliveryStatus_LostFocus);
            this.cboDeliveryStatus.SelectedIndexChanged += new System.EventHandler(this.cboDeliveryStatus_SelectedIndexChanged);
            // 
            // imgLstIcons
            // 
            this.imgLstIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.imgLstIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstIcons.ImageStream")));
            this.imgLstIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox1.Location = new System.Drawing.Point(5, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(729, 260);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmdRefresh);
            this.panel1.Controls.Add(this.cmdClose);
            this.panel1.Controls.Add(this.cmdSave);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 267);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(736, 35);
            this.panel1.TabIndex = 20;
            // 
            // TruckReturnStopsUI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdClose;
            this.ClientSize = new System.Drawing.Size(736, 302);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtRoute);
            this.Controls.Add(this.grdRouteStops);
            this.Controls.Add(this.lblRoute);
            this.Controls.Add(this.cboDeliveryStatus);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "TruckReturnStopsUI";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Truck Stop Details";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TruckReturnStopsUI_Closing);
            this.SizeChanged += new System.EventHandler(this.TruckReturnStopsUI_SizeChanged);
            this.Load += new System.EventHandler(this.TruckReturnStopsUI_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdRouteStops)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion



        #region Events handling
        /// <summary>
        /// Attaches this dialog's help keyword once the form has loaded.
        /// </summary>
        private void TruckReturnStopsUI_Load(object sender, System.EventArgs e)
        {
            DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.TruckReturnDetails);
        }

		/// <summary>
		/// Save only starts the asynchronous save. It rethrows every failure as a MercuryException,
		/// so the first catch shows the save error text, and the second is reached only by failures
		/// outside Save, such as the log write.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			try 
			{
				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Saving data.");

				Save();
			}

			catch (MercuryException merEx)
			{
                string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorSave);
                Common.Log.Write(LogLevel.CRITICAL, error, merEx);
                MercuryMessageBox.Show(error, this.Text);	
			}

			catch (Exception ex)
			{
				string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				MercuryMessageBox.Show(error, this.Text);	
			}


		}

		/// <summary>
		/// Returns the Visible flag of the first direct child whose type is exactly VScrollBar, or
		/// false when there is none; derived scroll bar types and nested children are not found.
		/// </summary>
		private bool IsScrollBarVisible( System.Windows.Forms.Control aControl )
		{			
			foreach ( System.Windows.Forms.Control child in aControl.Controls )
				if( child.GetType().Equals(typeof (System.Windows.Forms.VScrollBar)) )
					return	child.Visible;
			return	false;
		}


		private void grdRouteStops_CurrentCellChanged(object sender, System.EventArgs e)
		{

		}

        /// <summary>
        /// Prepares the editor of the clicked column from the current row. For the status column it
        /// selects the combo entry whose text equals the row's trimmed description, or clears the
        /// combo when the row has no note code; for the time column it disables the picker on
        /// not-delivered rows and loads the row's time into it. A click outside a cell moves focus
        /// to Refresh.
        /// </summary>
        private void grdRouteStops_MouseUp(object sender, MouseEventArgs e)
        {
            int row = grdRouteStops.HitTest(e.X, e.Y).Row;
            // The hit column is compared with the COL_ constants directly, so a click on grid
            // column 6 counts as COL_DELIV_STATUS (6). The row comes from
            // CurrentRowIndex, not from the hit row.
            int col = grdRouteStops.HitTest(e.X, e.Y).Column;
            if ((row >= 0) && (col >= 0))
            {
                if (col == COL_DELIV_STATUS)  //combo Deliv Status... populate with cmb current value
                {

                    TruckStopDataset.DeliveryTruckStopLoadDataTable data =
                        (TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                    TruckStopDataset.DeliveryTruckStopLoadRow tsdrow =
                                (TruckStopDataset.DeliveryTruckStopLoadRow)data.Rows[this.grdRouteStops.CurrentRowIndex];

                    if (!tsdrow.IsNOTE_CODE_IDNull())
                    {
                        // FindStringExact returns -1 when no entry matches, which clears the
                        // selection; the change handler returns at once on -1, so the row is left
                        // as it is.
                        this.cboDeliveryStatus.SelectedIndex = this.cboDeliveryStatus.
                            FindStringExact(tsdrow.NOTE_CODE_DESCRIPTION.Trim());
                    }
                    else
                    {
                        if (this.cboDeliveryStatus.Items.Count > 0)
                        {
                            // Setting -1 raises the change handler, which returns on -1 without
                            // touching the row.
                            this.cboDeliveryStatus.SelectedIndex = -1;
                            if (this.cboDeliveryStatus.SelectedIndex == 0)
                            {
                                this.cboDeliveryStatus.SelectedIndex = -1;
                            }
                        }
                    }
                }
                else if (col == COL_TIME_DELIV)  //TimePicker, on second click, help position it well
                {
                    DateTimePicker timepicker =
                        ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols[col])).Editor
                        as DateTimePicker;

                    TruckStopDataset.DeliveryTruckStopLoadDataTable data =
                        (TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                    TruckStopDataset.DeliveryTruckStopLoadRow tsdrow =
                                (TruckStopDataset.DeliveryTruckStopLoadRow)data.Rows[this.grdRouteStops.CurrentRowIndex];

                    // A null status leaves the picker enabled, so a time can be set before any
                    // status is picked.
                    if (!tsdrow.IsDELIVERY_STATUS_TYP_IDNull())
                    {
                        if (tsdrow.DELIVERY_STATUS_TYP_ID == NOT_DELIVERED)
                        {
                            timepicker.Enabled = false;
                        }
                        else
                        {
                            timepicker.Enabled = true;
                        }
                    }
                    else
                    {
                        timepicker.Enabled = true;
                    }

                    if (!tsdrow.IsDATE_DELIVEREDNull())
                    {
                        // Setting Text makes the picker parse the row's full date and time string;
                        // a null time leaves whatever value the picker held before.
                        timepicker.Text = tsdrow.DATE_DELIVERED.ToString();
                    }
                }
                // Status, time and comment are the columns edited in place; a click on any other
                // column moves focus to Refresh, so adding an editable column means listing it
                // here.
                switch (col)
                {
                    case COL_DELIV_STATUS:
                    case COL_TIME_DELIV:
                    case COL_COMMENTS:
                        break;
                    default:
                        this.cmdRefresh.Focus();
                        break;
                }
            
            }//if

            else
            {
                this.cmdRefresh.Focus();
            }
        }

		/// <summary>
		/// RefreshData rethrows every failure as a MercuryException, so the refresh error text is
		/// what the user sees in practice.
		/// </summary>
		private void cmdRefresh_Click(object sender, System.EventArgs e)
		{
			try 
			{
				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Refreshing data.");

				RefreshData();
			}
			
			catch (MercuryException merEx)
			{
                string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorRefresh);
                Common.Log.Write(LogLevel.CRITICAL, error, merEx);
                MercuryMessageBox.Show(error, this.Text);
			}

			catch (Exception ex)
			{
                string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				MercuryMessageBox.Show(error, this.Text);	
			}

			
		}

		/// <summary>
		/// cmdClose is also the form's CancelButton, so Escape comes here too. Close raises the
		/// Closing handler, which may ask to save and start an asynchronous save.
		/// </summary>
		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			try 
			{
				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Closing dialog.");
				this.Focus();
				this.Select();
				this.Close();
			}
			
			catch (MercuryException merEx)
			{
                string error = CALBETEC.Mercury.Applications.AppDelivery.Common.GetErrorDescription(ClientUIError.TruckStopErrorClose);
				CALBETEC.Mercury.Applications.AppDelivery.Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				MercuryMessageBox.Show(error, this.Text);
			}

			catch (Exception ex)
			{
                string error = CALBETEC.Mercury.Applications.AppDelivery.Common.GetErrorDescription(ClientUIError.UIUnknown);
				CALBETEC.Mercury.Applications.AppDelivery.Common.Log.Write(LogLevel.CRITICAL, error, ex);
				MercuryMessageBox.Show(error, this.Text);
			}
		}

		/// <summary>
		/// Offers to save when any row's delivery status or comment differs from its original
		/// version, then lets the close go on; e.Cancel is never set, so answering No or hitting an
		/// error still closes the dialog. Original versions exist because PopulateGrid accepted its
		/// changes before binding.
		/// </summary>
		private void TruckReturnStopsUI_Closing( object sender, System.ComponentModel.CancelEventArgs e)
		{
			try 
			{
                _closing = true;

				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Saving data.");

				TruckStopDataset.DeliveryTruckStopLoadDataTable data =
					(TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                //Check to see if data changed
                bool changed = false;
                foreach(TruckStopDataset.DeliveryTruckStopLoadRow row in data.Rows)
                {
                    row.ClearErrors();                    
                    
                    // A null on either side becomes -1 before comparing. Example: original null
                    // and current 2 give -1 and 2, a change; a row null in both versions skips
                    // this check.
                    if(!row.IsDELIVERY_STATUS_TYP_IDNull() ||
                        row[data.DELIVERY_STATUS_TYP_IDColumn, DataRowVersion.Original] != DBNull.Value)
                    {
                        int newDelStatusId = -1;
                        int oldDelStatusId = -1;
                        if(row[data.DELIVERY_STATUS_TYP_IDColumn, DataRowVersion.Current] != DBNull.Value)
                        {
                            newDelStatusId = Convert.ToInt32(row[data.DELIVERY_STATUS_TYP_IDColumn, 
                                DataRowVersion.Current]);
                        }
                        if(row[data.DELIVERY_STATUS_TYP_IDColumn, DataRowVersion.Original] != DBNull.Value)
                        {
                            oldDelStatusId = Convert.ToInt32(row[data.DELIVERY_STATUS_TYP_IDColumn, 
                                DataRowVersion.Original]);
                        }
                        if(newDelStatusId != oldDelStatusId)
                        {
                            changed = true;
                            break;
                        }
                    }

                    // The comment is compared only while its current value is not null, and as
                    // text on both versions, so an original null and a current empty string count
                    // as equal.
                    if(!row.IsCOMMENTNull())
                    if(row[data.COMMENTColumn, DataRowVersion.Current].ToString() != 
                            row[data.COMMENTColumn, DataRowVersion.Original].ToString())
                     {
                            changed = true;
                            break;
                     }
                }

                // Focus and Select bring the form forward before the Yes/No prompt; Yes starts the
                // same asynchronous Save as the Save button.
                if(changed)
                {
                    string error = Common.GetErrorDescription(ClientUIError.TruckStopWarnSaveData);
                    this.Focus();
                    this.Select();
                    DialogResult result = MercuryMessageBox.Show(error, 
                        this.Text, 
                        MessageBoxButtons.YesNo);
                            
                    if(result == DialogResult.Yes)
                    {
                        Save();
                    }
                }   


				Common.Log.Write(LogLevel.INFO, "TruckReturn.cs: Closing dialog.");
			}

			catch (MercuryException merEx)
			{
                string error = Common.GetErrorDescription(ClientUIError.TruckReturnErrorClose);
				Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				MercuryMessageBox.Show(error, this.Text);
			}

			catch (Exception ex)
			{
                string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				MercuryMessageBox.Show(error, this.Text);
			}
		}
        #endregion


        #region Private instance methods
		/// <summary>
		/// Disables the dialog and starts a fresh stop load; LoadTruckStopCallback re-enables it.
		/// On failure it re-enables the controls with Save off and rethrows for the caller to show.
		/// </summary>
		private void RefreshData()
		{
			try 
			{
                DisableDialog();

				Common.Log.Write(LogLevel.INFO, "TruckReturn.cs: Refreshing truck stop data.");

				_workerTruckReturn.LoadTruckStop(_route, new AsynchronousCallback(LoadTruckStopCallback));
			}

			catch (MercuryException merEx)
			{
				string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorRefresh);
				Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				EnableDialog();

                this.cmdSave.Enabled = false;
                throw new MercuryException(error, merEx);
			}

			catch (Exception ex)
			{
				string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);	
				EnableDialog();
                
                this.cmdSave.Enabled = false;
                throw new MercuryException(error, ex);
			}
		}

		/// <summary>
		/// Prepares the bound rows and starts the asynchronous save. Each row's time is moved onto
		/// its delivery day, notices appear for rows with a time but no status and for a route
		/// completed on the console, and the grid is then bound to a copy so the original table can
		/// be sent without its display column. The dialog stays disabled until a callback or the
		/// reload it triggers re-enables it.
		/// </summary>
		private void Save()
		{
			try 
			{
                bool saveAtSameTime = false;

				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Saving data.");

				TruckStopDataset.DeliveryTruckStopLoadDataTable data =
					(TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                bool notespresent = false;
				foreach(TruckStopDataset.DeliveryTruckStopLoadRow row in data.Rows)
				{
					row.ClearErrors();

					if(!row.IsDATE_DELIVEREDNull())
					{
						// Only the hour and minute are kept, moved onto DELIVERY_DATE's day with
						// seconds zeroed. Example: 14:37:22 stamped one day after DELIVERY_DATE
						// becomes 14:37:00 on DELIVERY_DATE; a time already on that day keeps its
						// seconds.
						if(row.DATE_DELIVERED.ToShortDateString().CompareTo(row.DELIVERY_DATE.ToShortDateString()) != 0)
						{
							// Set the date delivered to the same date because we are really only dealing with time here 
							int hours = row.DATE_DELIVERED.Hour;
							int minutes = row.DATE_DELIVERED.Minute;
							row.DATE_DELIVERED = new DateTime(row.DELIVERY_DATE.Year,
											row.DELIVERY_DATE.Month,
											row.DELIVERY_DATE.Day,
											hours, minutes, 0, 0);
						}
					}
                    // One such row is enough; the warning is shown once and the save still goes
                    // ahead.
                    if (!row.IsUPLOAD_STATUS_IDNull() && row.UPLOAD_STATUS_ID == (int)uploadStatus.Console_Complete)
                    {
                       saveAtSameTime = true;
                    }               
                    // Such rows still go to the save; this flag only drives the notice below.
                    if (row.IsDELIVERY_STATUS_TYP_IDNull() && !row.IsDATE_DELIVEREDNull())
                    {
                        notespresent = true;
                    }
				}

                if (notespresent)
                {
                    MercuryMessageBox.Show("The Time Delivered will not be saved without a delivery status.", 
                    "Please Note:", 
                   System.Windows.Forms.MessageBoxButtons.OK, 
                   System.Windows.Forms.MessageBoxIcon.Asterisk );
                }

                if (saveAtSameTime)
                {
                    string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorUserWarnRouteComplete);
                    MercuryMessageBox.Show(error, this.Text);	
                }

				//Save grid modifications to cache
				this.grdRouteStops.DataSource = data.Copy();
				// The grid is bound to a copy at this point, so the ICON removal below changes
				// only the table whose DataSet is sent, not what is shown.
				this.grdRouteStops.ResetCoulumns();
				this.grdRouteStops.ResetDataSet(data);
                // ICON is a display-only column; PopulateGrid adds it back to any table bound
                // without it.
                data.Columns.Remove("ICON");
                DisableDialog();
				// false asks for a normal save; the callback repeats the call with true only after
				// the user answers Yes to the data-updated prompt.
				_workerTruckReturn.SaveDeliveryStatus((TruckStopDataset)data.DataSet, false, 
                    new AsynchronousCallback(SaveDeliveryStatusCallback));
			}

			catch (MercuryException merEx)
			{
				string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorSave);
				Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				EnableDialog();

                throw new MercuryException(error, merEx);
			}

			catch (Exception ex)
			{
				string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				EnableDialog();
                throw new MercuryException(error, ex);
			}
			
		}
        #endregion


		#region Asynchronous callback methods
		/// <summary>
		/// Runs after LoadTruckStop, possibly off the UI thread. On success it binds the dataset
		/// through PopulateGrid, via Invoke when needed, then chains LoadNoteCodes so the status
		/// combo is refilled after the grid on every load. On failure or any exception it shows an
		/// error, re-enables the dialog and turns Save off; nothing happens once the form is
		/// closing.
		/// </summary>
		private void LoadTruckStopCallback(bool success, AsynchronousError error, params object[] data)
		{
			Common.Log.Write(LogLevel.INFO, "TruckReturn.cs: Recieved callback for LoadTruckStop.");

			try
			{
                if (!this._closing)
                {
                    if(success)
                    {
                        TruckStopDataset truckStopData = (TruckStopDataset)data[0];

                        // Mono answers InvokeRequired from the grid's own handle only (.NET asks its window).
                        if(this.InvokeRequired)
                        {
                            UpdateDataSetDelegate PopulateGrid = new UpdateDataSetDelegate(this.PopulateGrid);
                            this.Invoke(PopulateGrid, new object[]{truckStopData});
                        }
                        else
                        {
                            this.PopulateGrid(truckStopData);
                            this.EnableDialog();
                        }

                        // Invoke waits for PopulateGrid to finish, so the note-code request starts
                        // only after the grid is bound.
                        _workerTruckReturn.LoadNoteCodes(new AsynchronousCallback(LoadDeliveryStatusCallback));
                    }
                    else
                    {
                        string errorMessage = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadTruckStop);
                        Common.Log.Write(LogLevel.CRITICAL, "TruckReturn.cs: Error loading truck stop data.");

                        if (this.InvokeRequired)
                        {
                            DelegateMessageBox displayMessageDelegate = 
                                new DelegateMessageBox(Common.DisplayMessageBox);
                            this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
                            this.Invoke(new MethodInvoker(EnableDialog));
                            // Each step is marshalled separately, and Save is disabled last so
                            // EnableDialog does not switch it back on.
                            this.Invoke(new EnableControlDelegate(this.EnableControl), 
                                new object[] {this.cmdSave, false} );
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, errorMessage, this.Text);
                            EnableDialog();
                            this.cmdSave.Enabled = false;
                        }
                    }
                }
			}

			catch (MercuryException merEx)
			{
                string errorMessage = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadTruckStop);
				Common.Log.Write(LogLevel.CRITICAL, errorMessage, merEx);

                if (this.InvokeRequired)
                {
                    DelegateMessageBox displayMessageDelegate = 
                        new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
                    this.Invoke(new MethodInvoker(EnableDialog));
                    this.Invoke(new EnableControlDelegate(this.EnableControl), 
                        new object[] {this.cmdSave, false} );
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, this.Text);
                    EnableDialog();
                    this.cmdSave.Enabled = false;
                }
			}

			catch (Exception ex)
			{
                string errorMessage  = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, errorMessage, ex);

                if (this.InvokeRequired)
                {
                    DelegateMessageBox displayMessageDelegate = 
                        new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
                    this.Invoke(new MethodInvoker(EnableDialog));
                    this.Invoke(new EnableControlDelegate(this.EnableControl), 
                        new object[] {this.cmdSave, false} );
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, this.Text);
                    EnableDialog();
                    this.cmdSave.Enabled = false;
                }
			}
		}

		/// <summary>
		/// Fills the status combo from the note-code reply, marshalled onto the UI thread when
		/// needed. Failures show the status-load error, re-enable the dialog and turn Save off;
		/// replies arriving while the form closes are ignored.
		/// </summary>
		private void LoadDeliveryStatusCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				if (!this._closing)
				{
					Common.Log.Write(LogLevel.INFO, "TruckReturn.cs: Recieved callback for Status.");

					if(success)
					{
						NoteCodeDataset deliveryStatusData = (NoteCodeDataset)data[0];

						// Mono answers InvokeRequired from the combo's own handle only (.NET asks its window).
						if(this.InvokeRequired)
						{
							UpdateStatusDelegate PopulateStatus = new UpdateStatusDelegate(this.PopulateStatus);
							this.Invoke(PopulateStatus, new object[]{deliveryStatusData});
						}
						else
						{
							this.PopulateStatus(deliveryStatusData);
						}
					}
					else
					{
						string errorMessage = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadDelStatus);
						Common.Log.Write(LogLevel.CRITICAL, "TruckReturn.cs: Error loading delivery status.");

						if (this.InvokeRequired)
						{
							DelegateMessageBox displayMessageDelegate = 
								new DelegateMessageBox(Common.DisplayMessageBox);
							this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
							this.Invoke(new MethodInvoker(EnableDialog));
							this.Invoke(new EnableControlDelegate(this.EnableControl), 
								new object[] {this.cmdSave, false} );
						}
						else
						{
							Common.DisplayMessageBox(this, errorMessage, this.Text);
							EnableDialog();
							this.cmdSave.Enabled = false;
						}
					}
				}
			}

			catch (MercuryException merEx)
			{
				string errorMessage = Common.GetErrorDescription(ClientUIError.TruckStopErrorLoadDelStatus);
				Common.Log.Write(LogLevel.CRITICAL, errorMessage, merEx);

				if (this.InvokeRequired)
				{
					DelegateMessageBox displayMessageDelegate = 
						new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
					this.Invoke(new MethodInvoker(EnableDialog));
					this.Invoke(new EnableControlDelegate(this.EnableControl), 
						new object[] {this.cmdSave, false} );
				}
				else
				{
					Common.DisplayMessageBox(this, errorMessage, this.Text);
					EnableDialog();
					this.cmdSave.Enabled = false;
				}
			}

			catch (Exception ex)
			{
				string errorMessage  = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, errorMessage, ex);

				if (this.InvokeRequired)
				{
					DelegateMessageBox displayMessageDelegate = 
						new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
					this.Invoke(new MethodInvoker(EnableDialog));
					this.Invoke(new EnableControlDelegate(this.EnableControl), 
						new object[] {this.cmdSave, false} );
				}
				else
				{
					Common.DisplayMessageBox(this, errorMessage, this.Text);
					EnableDialog();
					this.cmdSave.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Handles the save reply. A failed call shows the save error and re-enables the dialog. A
		/// dataset with row errors is treated as a data-updated conflict: Yes resends it with force
		/// on and comes back here, No rebinds the returned dataset. A clean reply reloads the route
		/// and shows the success message, but only while the form is visible.
		/// </summary>
		private void SaveDeliveryStatusCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Received callback for save delivery status.");

				if(!success)
				{
					Common.Log.Write(LogLevel.INFO, "TruckReturn.cs: Recieved callback for Status.");
					string errorMessage = Common.GetErrorDescription(ClientUIError.TruckStopErrorSave);

					if (this.InvokeRequired)
					{
						DelegateMessageBox displayMessageDelegate = 
							new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
						this.Invoke(new MethodInvoker(EnableDialog));
					}
					else
					{
						Common.DisplayMessageBox(this, errorMessage, this.Text);
						EnableDialog();
					}
				}
				else
				{

					//Check if the data has any errors
					TruckStopDataset dataSet = (TruckStopDataset)data[0];

					if(dataSet.HasErrors)
					{
						//Some one has the same record open.
						string errorMessage = Common.GetErrorDescription(ClientUIError.UIDataUpdated);
                        Common.Log.Write(LogLevel.CRITICAL, "TruckStopDetails.cs: Error saving data since it has been updated by another user.");

						DialogResult result;
						if (this.InvokeRequired)
						{
							// Button2 makes No the default answer, so pressing Enter does not
							// overwrite.
							DelegateButtonMessageBox messageBox = new DelegateButtonMessageBox(Common.DisplayMessageBox);
							result = (DialogResult)this.Invoke(messageBox, new object[] {
								errorMessage, 
								this.Text, 
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Question, 
								MessageBoxDefaultButton.Button2});
						}
						else
						{
							result = Common.DisplayMessageBox(this, errorMessage, 
								this.Text, 
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Question, 
								MessageBoxDefaultButton.Button2);
						}

						if(result == DialogResult.Yes)
						{
							// Call the save again but use the extra infomation to overwrite the data without prompts
                            Common.Log.Write(LogLevel.CRITICAL, "TruckStopDetails.cs: Overwriting truckstopdetail data in the database.");

							// The dialog stays disabled while the forced save runs; its reply
							// passes through this method again.
							_workerTruckReturn.SaveDeliveryStatus(dataSet, true, 
                                new AsynchronousCallback(SaveDeliveryStatusCallback));
						}
						else
						{
							// Load this data from the cache
							if (this.grdRouteStops.InvokeRequired)
							{
								// PopulateGrid re-enables the dialog and adds ICON to the returned
								// table when it lacks one.
								UpdateDataSetDelegate PopulateGrid = new UpdateDataSetDelegate(this.PopulateGrid);
								this.Invoke(PopulateGrid, new object[]{dataSet});
							}
							else
							{
								this.PopulateGrid(dataSet);
							}
						}
					}
					else
					{
                        // When the form is no longer visible the reply ends here, with no reload
                        // and no message.
                        if (this.Visible)
                        {
                            string errorMessage = Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved);

                            if (this.InvokeRequired)
                            {
                                // RefreshData disables the dialog again and starts a new load; the
                                // success message appears right after, while that load is still
                                // pending.
                                this.Invoke(new MethodInvoker(this.RefreshData));
                                DelegateMessageBox displayMessageDelegate =
                                    new DelegateMessageBox(Common.DisplayMessageBox);
                                this.Invoke(displayMessageDelegate, new object[] { this, errorMessage, this.Text });
                            }
                            else
                            {
                                this.RefreshData();
                                Common.DisplayMessageBox(this, errorMessage, this.Text);
                            }
                        }
					}
				}
			}
			
			catch (MercuryException merEx)
			{
				string errorMessage = Common.GetErrorDescription(ClientUIError.TruckStopErrorSave);
				Common.Log.Write(LogLevel.CRITICAL, errorMessage, merEx);

				if (this.InvokeRequired)
				{
					DelegateMessageBox displayMessageDelegate = 
						new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
					this.Invoke(new MethodInvoker(EnableDialog));
				}
				else
				{
					Common.DisplayMessageBox(this, errorMessage, this.Text);
					EnableDialog();
				}
			}

			catch (Exception ex)
			{
				string errorMessage  = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, errorMessage, ex);

				if (this.InvokeRequired)
				{
					DelegateMessageBox displayMessageDelegate = 
						new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(displayMessageDelegate, new object[]{this, errorMessage, this.Text});
					this.Invoke(new MethodInvoker(EnableDialog));
				}
				else
				{
					Common.DisplayMessageBox(this, errorMessage, this.Text);
					EnableDialog();
				}
			}
		}
		#endregion


        #region Asynchronous helper methods
        /// <summary>
        /// Rebuilds the combo items: an empty string at index 0 stands for no status, followed by
        /// the note-code rows themselves. The change handler relies on this layout, clearing the
        /// row's status for index 0 and casting every other item to a note-code row.
        /// </summary>
        private void PopulateStatus(NoteCodeDataset deliveryStatusData)
		{

			try
			{
				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Populating deliverystatus combo.");

                // If there are no records, do no worry
                this.cboDeliveryStatus.Items.Clear();

                this.cboDeliveryStatus.Items.Add(string.Empty);

				//Copy all the rows because we need to disconnect it

				foreach(NoteCodeDataset.DeliveryNoteCodeLoadRow row in deliveryStatusData.DeliveryNoteCodeLoad.Rows)
				{
					// Rows are added as objects, so DisplayMember gives the description text that
					// FindStringExact in the mouse handler matches against a stop's description.
					this.cboDeliveryStatus.Items.Add(row);
				}

				// Member names are taken from the dataset's columns and set after the items are in
				// place.
				this.cboDeliveryStatus.ValueMember = deliveryStatusData.DeliveryNoteCodeLoad.DELIVERY_STATUS_TYP_IDColumn.
					ColumnName;
				this.cboDeliveryStatus.DisplayMember = deliveryStatusData.DeliveryNoteCodeLoad.DESCRIPTIONColumn.
					ColumnName;

				TruckStopDataset.DeliveryTruckStopLoadDataTable data =
					(TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

			    // This is here to take care of the scroll bar item that was visable in the grid the first time but should 
			    // no longer be visable
                this.grdRouteStops.Focus();
            }

			catch (MercuryException merEx)
			{
                string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorPopulateStatus);
				Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				throw new MercuryException(error, merEx);
			}

			catch (Exception ex)
			{
                string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				throw new MercuryException(error, ex);
			}
			
		}

        /// <summary>
        /// Binds a freshly loaded or returned dataset. It adds the display-only ICON column, fills
        /// default times, accepts the changes, rebinds, sets the icons and preselects the requested
        /// order. A dataset returned by a save already holds the ICON column, which is kept.
        /// </summary>
        private void PopulateGrid(TruckStopDataset truckStopData)
		{
			try
			{
				Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Populating data grid");
				// Enables every control, Save included; Save is turned off again below when the
				// table is empty.
				EnableDialog();

				TruckStopDataset.DeliveryTruckStopLoadDataTable deliveryData =
					truckStopData.DeliveryTruckStopLoad;

				if (!deliveryData.Columns.Contains("ICON")) deliveryData.Columns.Add("ICON");
                

                // Rows may be edited through the default view but not added.
                deliveryData.DefaultView.AllowEdit = true;
				deliveryData.DefaultView.AllowNew = false;

                bool firstSelection = false;
               
				foreach(DataRow drow in deliveryData.Rows)
				{
					TruckStopDataset.DeliveryTruckStopLoadRow row  = drow as TruckStopDataset.DeliveryTruckStopLoadRow;

					// Rows without a note code get a default time: the current hour and minute on
					// the row's delivery day, so 15:42 now gives 15:42:00 on DELIVERY_DATE.
					// Not-delivered rows lose their time; rows with another status keep theirs.
					if(row.IsNOTE_CODE_IDNull())
					{
						DateTime now = System.DateTime.Now;
						DateTime dateTime = new DateTime(row.DELIVERY_DATE.Year,
							row.DELIVERY_DATE.Month,
							row.DELIVERY_DATE.Day,
							now.Hour, now.Minute, 0);
						row.DATE_DELIVERED = dateTime;
					}
					else if(row.DELIVERY_STATUS_TYP_ID == NOT_DELIVERED)
					{
						row.SetDATE_DELIVEREDNull();
					}
				}
				// Accepting makes these defaults the original values, so the Closing check does
				// not count them as edits and every later change is measured against this state.
				deliveryData.AcceptChanges();

				this.grdRouteStops.DataSource = null;
                this.grdRouteStops.Clear();  // reset for next truckreturn
				this.grdRouteStops.DataSource = deliveryData;

                if (deliveryData.Rows.Count < 1)
                {
                    this.cmdSave.Enabled = false;
                }

				//Setting control type
                InitializeDataGrid();
                // The icon column is looked up by a two-space name here and in every SetCellImage
                // call; InitializeDataGrid gives the ICON style the same two-space header.
                this.grdRouteStops.InitDateGrid();
                this.grdRouteStops.Cols["  "].ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;
       
                // Status (6), time (8) and comment (9) are left editable.
                this.grdRouteStops.Cols[COL_STOP_NUM].AllowEditing = false;
                this.grdRouteStops.Cols[COL_ORDRER_NUM].AllowEditing = false;
                this.grdRouteStops.Cols[COL_RECIP_NAME].AllowEditing = false;
                this.grdRouteStops.Cols[COL_ADDRESS].AllowEditing = false;
                this.grdRouteStops.Cols[COL_POSTAL_CODE].AllowEditing = false;
                this.grdRouteStops.Cols[COL_DELIV_STATUS_IMAGE].AllowEditing = false;

				// Setting the icons on the grid per row.
				int count = 1;
                // Both counters start at 1 because grid row 0 is the header, so data row i is
                // drawn on grid row i + 1; they always move together.
                int rCount = 1;
				foreach(DataRow drow in deliveryData.Rows)
				{
					TruckStopDataset.DeliveryTruckStopLoadRow row = drow as TruckStopDataset.DeliveryTruckStopLoadRow;

					// The DELIVERED_IND checks win over the status. Example: DELIVERED_IND 1 shows
					// the delivered icon even on a not-delivered status; DELIVERED_IND 0 with a
					// route status falls through to the status checks, and a status other than 1
					// or 2 gets no icon.
					if(row.DELIVERED_IND == NOT_DELIVERED_WADV && row.IsROUTE_STATUS_IDNull())
                    {
						this.grdRouteStops.SetCellImage(count, 
							((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
							this.imgLstIcons.Images[NOTDELIVERED_ICONINDEX]);
					}
					else if(row.DELIVERED_IND == DELIVERED_WADV)
                    {
						this.grdRouteStops.SetCellImage(count, 
							((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
							this.imgLstIcons.Images[DELIVERED_ICONINDEX]);
					}
					else if(row.IsDELIVERY_STATUS_TYP_IDNull())
					{
						this.grdRouteStops.SetCellImage(count, 
							((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
							this.imgLstIcons.Images[NOSTATUS_ICONINDEX]);
					}
					else if(row.DELIVERY_STATUS_TYP_ID == NOT_DELIVERED)
					{
						this.grdRouteStops.SetCellImage(count, 
							((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
							this.imgLstIcons.Images[NOTDELIVERED_ICONINDEX]);
					}
					else if(row.DELIVERY_STATUS_TYP_ID == DELIVERED)
					{
                        this.grdRouteStops.SetCellImage(count, 
							((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
							this.imgLstIcons.Images[DELIVERED_ICONINDEX]);
					}

                    // Preselection runs only when an order number was given; every matching row is
                    // selected and the cursor goes to the status column of the first. Example:
                    // "1234" selects both "1234/1" and "1234/2", while "1234/2" selects only that
                    // row.
                    if (_orderNumber.Length > 0)
                    {
                        if(_ticketPos.Length > 0)
                        {
                            //compare string to the order#  in the data 
                            if (row.USER_REFERENCE.ToString().CompareTo(_orderNumber) == 0)
                            {
                                //row found, select row and the delivery status column
                                ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Rows[rCount])).Selected = true;
                                if (!firstSelection)
                                {
                                    this.grdRouteStops.Select(rCount, COL_DELIV_STATUS);
                                    firstSelection = true;
                                }
                      
                            }
                        }
                        else
                        {
                            //user entered a sales id, parse data and compare to catch the first row for the "parent disclosed"
                            int position = row.USER_REFERENCE.ToString().IndexOf('/');
                            // A reference without '/' is compared whole; otherwise only its part
                            // before the first '/' is compared with the sale id.
                            if ((position < 0 ? row.USER_REFERENCE.ToString() : row.USER_REFERENCE.ToString().Substring(0,position)).CompareTo(_saleID) == 0)
                            {
                                //row found, select row and the delivery status column
                                ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Rows[rCount])).Selected = true;
                                if (!firstSelection)
                                {
                                    this.grdRouteStops.Select(rCount, COL_DELIV_STATUS);
                                    firstSelection = true;
                                }
                      
                            }     
                        }
                    }

                    count++;
                    rCount++;
                }

				// Columns are sized for the new binding before the snapshot is taken.
				FormatColumnSizes();

				TruckStopDataset.DeliveryTruckStopLoadDataTable truckStopTable = (TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;
				// The snapshot is a separate copy, so edits to the bound table after this point do
				// not reach it.
				this.initialTruckStopTable = (TruckStopDataset.DeliveryTruckStopLoadDataTable)truckStopTable.Copy();
			}

			catch (MercuryException merEx)
			{
				string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorPopulateGrid);
				Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				throw new MercuryException(error, merEx);
			}

			catch (Exception ex)
			{
				string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				throw new MercuryException(error, ex);
			}
		}

		/// <summary>
		/// Builds column styles for the nine bound fields and hangs the time picker and the status
		/// combo onto two of them. The table style is added to TableStyles only on the first call,
		/// so later calls attach a new picker and the combo to the columns of that first style,
		/// read back through TableStyles[0].
		/// </summary>
		private void InitializeDataGrid()
		{
			try
			{
				//
				// dataGridTableStyle1
				// 
				this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
				this.dataGridTableStyle1.AllowSorting = false;
				//
				// colStopNumber
				// 
				this.colStopNumber = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colOrderNumber
				// 
				this.colOrderNumber = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colRecipientName
				// 
				this.colRecipientName = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colAddress
				// 
				this.colAddress = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colZipCode
				// 
				this.colZipCode = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colDeliveryStatus
				// 
				this.colDeliveryStatus = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colDeliveryStatusIcon
				// 
				this.colDeliveryStatusIcon = new DeliveryStatusColumn(this.imgLstIcons);
				//
				// colTimeDelivered
				// 
				this.colTimeDelivered = new System.Windows.Forms.DataGridTextBoxColumn();
				//
				// colComment
				// 
				this.colComment = new System.Windows.Forms.DataGridTextBoxColumn();

                // Mono refuses a second style with the same (empty) mapping name; .NET adds it but only
                // TableStyles[0] is ever read, so on a reload the first style is kept as it is.
                if (this.grdRouteStops.TableStyles.Count == 0)
                this.grdRouteStops.TableStyles.AddRange(
					new System.Windows.Forms.DataGridTableStyle[] {				
																	  this.dataGridTableStyle1});
				// The order of this list fixes the positions read below, index 5 for delivery
				// status and 7 for time, and matches the COL_ constants shifted down by one;
				// inserting a style means updating both.
				this.dataGridTableStyle1.GridColumnStyles.AddRange(
					new System.Windows.Forms.DataGridColumnStyle[] {colStopNumber,
																		colOrderNumber,
																		colRecipientName,
																		colAddress, 
																		colZipCode,
                                                                        colDeliveryStatus,           
                                                                        colDeliveryStatusIcon,                                                              
																		colTimeDelivered,
                                                                       colComment});
				this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
				// Replaced by 30 at the end of the method.
				this.dataGridTableStyle1.PreferredRowHeight = 25;
				// 
				// colStopNumber
				// 
				this.colStopNumber.Format = "";
				this.colStopNumber.FormatInfo = null;
				this.colStopNumber.HeaderText = "Stop No";
				this.colStopNumber.MappingName = "STOP_NUMBER";
				this.colStopNumber.NullText = "";
				this.colStopNumber.ReadOnly = true;
				this.colStopNumber.Width = 48;
				// 
				// colOrderNumber
				// 
				this.colOrderNumber.Format = "";
				this.colOrderNumber.FormatInfo = null;
				this.colOrderNumber.HeaderText = "Order No";
				this.colOrderNumber.MappingName = "USER_REFERENCE";
				this.colOrderNumber.NullText = "";
				this.colOrderNumber.ReadOnly = true;
				this.colOrderNumber.Width = 75;
				// 
				// colRecipientName
				// 
				this.colRecipientName.Format = "";
				this.colRecipientName.FormatInfo = null;
				this.colRecipientName.HeaderText = "Recipient Name";
				this.colRecipientName.MappingName = "RECIPIENT_NAME";
				this.colRecipientName.NullText = "";
				this.colRecipientName.ReadOnly = true;
				this.colRecipientName.Width = 105;
				// 
				// colAddress
				// 
				this.colAddress.Format = "";
				this.colAddress.FormatInfo = null;
				this.colAddress.HeaderText = "Address";
				this.colAddress.MappingName = "ADDRESS";
				this.colAddress.NullText = "";
				this.colAddress.ReadOnly = true;
				this.colAddress.Width = 115;
				// 
				// colZipCode
				// 
				this.colZipCode.Format = "";
				this.colZipCode.FormatInfo = null;
				this.colZipCode.HeaderText = "Zip Code";
				this.colZipCode.MappingName = "POSTAL_CODE";
				this.colZipCode.NullText = "";
				this.colZipCode.ReadOnly = true;
				this.colZipCode.Width = 75;
				// 
				// colDeliveryStatus
				// 
				this.colDeliveryStatus.Format = "";
				this.colDeliveryStatus.FormatInfo = null;
				this.colDeliveryStatus.HeaderText = "Delivery Status";
				this.colDeliveryStatus.MappingName = "NOTE_CODE_DESCRIPTION";
				this.colDeliveryStatus.NullText = "";
				this.colDeliveryStatus.ReadOnly = true;
				this.colDeliveryStatus.Width = 105;
				// 
				// colDeliveryStatusIcon
				// 
				this.colDeliveryStatusIcon.Format = "";
				this.colDeliveryStatusIcon.FormatInfo = null;
				this.colDeliveryStatusIcon.HeaderText = "  ";
				this.colDeliveryStatusIcon.MappingName = "ICON";
				this.colDeliveryStatusIcon.NullText = "";
				this.colDeliveryStatusIcon.ReadOnly = true;
				this.colDeliveryStatusIcon.Width = 23;
				// 
				// colTimeDelivered
				// 
				this.colTimeDelivered.Format = "hh:mm tt";
				this.colTimeDelivered.FormatInfo = null;
				this.colTimeDelivered.HeaderText = "Time Delivered";
				this.colTimeDelivered.MappingName = "DATE_DELIVERED";
				this.colTimeDelivered.NullText = "";				
				this.colTimeDelivered.Width = 75;
                // 
                // colComment
                // 
                this.colComment.FormatInfo = null;
                this.colComment.HeaderText = "Comment";
                this.colComment.MappingName = "COMMENT";
                this.colComment.NullText = "";
                // Time and comment are the only styles not marked read-only.
                this.colComment.Width = 120;

                //Add time picker
                DateTimePicker dateTimePicker = new DateTimePicker();
				dateTimePicker.CustomFormat = "hh:mm tt";
				dateTimePicker.Format = DateTimePickerFormat.Custom;
                dateTimePicker.Location = new System.Drawing.Point(20, 95);
				dateTimePicker.Name = "dtpTimeDelivered";
				dateTimePicker.ShowUpDown = true;
				dateTimePicker.TabIndex = 18;

                // A new picker is created on every call and placed inside the time column's text
                // box.
                DataGridTextBoxColumn dateTimeColumn = 
					(DataGridTextBoxColumn)this.grdRouteStops.TableStyles[0].GridColumnStyles[7];

                dateTimeColumn.TextBox.Controls.Add(dateTimePicker);
				dateTimePicker.BringToFront();

				DataGridTextBoxColumn deliveryStatusColumn = 
					(DataGridTextBoxColumn)this.grdRouteStops.TableStyles[0].GridColumnStyles[5];

				// Adding the combo here moves it off the form and into the column's text box,
				// since a control has a single parent.
				deliveryStatusColumn.TextBox.Controls.Add(this.cboDeliveryStatus);
                this.cboDeliveryStatus.BringToFront();
                    
              
                this.dataGridTableStyle1.PreferredRowHeight = 30;
			}
			catch (MercuryException me)
			{
				string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorInitDataGrid);
				Common.Log.Write(LogLevel.CRITICAL, error, me);

				throw new MercuryException(error, me);
			}


			catch (Exception ex)
			{
				string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);

				throw new MercuryException(error, ex);
			}
		}

		/// <summary>
		/// Sets the same four controls and the cursor that DisableDialog does; callers that must
		/// keep Save off set it after this call, as the error paths do.
		/// </summary>
		private void EnableDialog()
		{
			this.grdRouteStops.Enabled = true;
			this.cmdRefresh.Enabled = true;
			this.cmdSave.Enabled = true;
			this.cmdClose.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Called before each asynchronous request so nothing can be edited or saved while a reply
		/// is pending; the wait cursor stays until a callback restores it.
		/// </summary>
		private void DisableDialog()
		{
			this.grdRouteStops.Enabled = false;
			this.cmdRefresh.Enabled = false;
			this.cmdSave.Enabled = false;
			this.cmdClose.Enabled = false;
			this.Cursor = Cursors.WaitCursor;
		}
        #endregion

        private void grdRouteStops_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e)
		{
			try
			{
                // Rebuilds DATE_DELIVERED from the picker when a time edit ends, enabling the
                // picker first in case BeforeEdit or the mouse handler disabled it. The day is the
                // row's existing one, or today when it has none. Example: a row at 09:00 and a
                // picker at 14:30 become 14:30 on that same day.
                if(e.Col == COL_TIME_DELIV)

                {
                    ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols[e.Col])).Editor.Enabled = true;

                    Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Time delivered value changed.");

                    TruckStopDataset.DeliveryTruckStopLoadDataTable data =
                        (TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                    TruckStopDataset.DeliveryTruckStopLoadRow row =
                        (TruckStopDataset.DeliveryTruckStopLoadRow)data.Rows[this.grdRouteStops.CurrentRowIndex];
                   

                    DateTimePicker dateTimePicker = ((C1.Win.C1FlexGrid.RowCol)  
                        (this.grdRouteStops.Cols[COL_TIME_DELIV])).Editor as DateTimePicker;

                    // If there was a date already in the date_delivered column, add the new time to that day
                    // otherwise add it to the system date
                    if (!row.IsDATE_DELIVEREDNull())
                    {                        
                        // Both parts round-trip through the current culture's short date and time
                        // strings, so the parse uses the same culture that formatted them.
                        row.DATE_DELIVERED = DateTime.Parse(row.DATE_DELIVERED.ToShortDateString() + " "
                                + dateTimePicker.Value.ToShortTimeString());
                    }
                    else
                    {
                        row.DATE_DELIVERED = DateTime.Parse(System.DateTime.Now.ToShortDateString() + " "
                            + dateTimePicker.Value.ToShortTimeString());
                    }
                }
            }
				
			catch (MercuryException merEx)
			{
                string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorDelStatusCombo);
				Common.Log.Write(LogLevel.CRITICAL, error, merEx);
				MercuryMessageBox.Show(error, this.Text);
			}

			catch (Exception ex)
			{
                string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.CRITICAL, error, ex);
				MercuryMessageBox.Show(error, this.Text);
			}
		}

        /// <summary>
        /// Decides whether the time or comment cell may be edited from the current row. Time is
        /// blocked on a not-delivered row, which also loses its time and gets its picker disabled;
        /// the comment is blocked on a not-delivered row whose ROUTE_STATUS_ID is 3, which also
        /// loses its comment. Rows without a status allow both, with the picker enabled.
        /// </summary>
        private void grdRouteStops_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if ((e.Col == COL_TIME_DELIV) || (e.Col == COL_COMMENTS))
            {

                    TruckStopDataset.DeliveryTruckStopLoadRow tsdrow = 
                        (TruckStopDataset.DeliveryTruckStopLoadRow)
                        ((TruckStopDataset.DeliveryTruckStopLoadDataTable)
                        this.grdRouteStops.DataSource).Rows[this.grdRouteStops.CurrentRowIndex];
            

                    if(!tsdrow.IsDELIVERY_STATUS_TYP_IDNull())
                    {
                        // For the comment column with a null ROUTE_STATUS_ID nothing is set and
                        // the edit proceeds with the event's default. Example: a comment on a
                        // not-delivered row with ROUTE_STATUS_ID 0 is allowed; with 3 it is
                        // cancelled.
                        if((e.Col == COL_TIME_DELIV) || (!tsdrow.IsROUTE_STATUS_IDNull()))
                        {
                            if(tsdrow.DELIVERY_STATUS_TYP_ID == NOT_DELIVERED)
                            {
                                if((e.Col == COL_TIME_DELIV) || (tsdrow.ROUTE_STATUS_ID == 3))
                                {
                                    // disable date time picker
                                    e.Cancel = true;

                                    if (e.Col == COL_TIME_DELIV)
                                    {
                                        // FinishEditing(true) discards any pending time edit
                                        // before the time is cleared.
                                        this.grdRouteStops.FinishEditing(true);
                                        tsdrow.SetDATE_DELIVEREDNull();
                                        ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols[e.Col])).Editor.Enabled = false;
                                    }
                                    if (e.Col == COL_COMMENTS)
                                    {
                                        this.grdRouteStops.FinishEditing();
                                        tsdrow.SetCOMMENTNull();
                                    }
                                                              
                                    return;
                                }
                            }
                            e.Cancel = false;
                            if (e.Col == COL_TIME_DELIV)
                            {
                                ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols[e.Col])).Editor.Enabled = true;
                            }
                            
                        }

                    }
                    else
                    {
                        e.Cancel = false;
                        if (e.Col == COL_TIME_DELIV)
                        {
                            ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols[e.Col])).Editor.Enabled = true;
                        }
                    }
            }        
                
        }

        #region Grid Format Code
        /// <summary>
        /// Re-do the column sizes for new window size
        /// </summary>
        private void FormatColumnSizes()
        {
            // Splits the grid width into 35 units and gives each known column a share, the comment
            // column taking what remains. Example: width 720 gives 20 per unit, so columns 1 to 8
            // take 60, 60, 100, 100, 80, 100, 20 and 80, column 0 takes 0, and the comment gets
            // 720 - 600 - 4 = 116.
            int gridWidth = this.grdRouteStops.Width;
            int columnsWidth = 0;
            int numberOfColumns = 35;
            int averageWidth = gridWidth / numberOfColumns;

            foreach (C1.Win.C1FlexGrid.Column col in this.grdRouteStops.Cols) 
            {
                if(col.Index == COL_STOP_NUM)
                 {
                     col.Width = 3 * averageWidth;
                 }
                else if(col.Index == COL_ORDRER_NUM)
                {
                    col.Width = 3 * averageWidth;
                }
                else if(col.Index == COL_RECIP_NAME)
                {
                    col.Width = 5 * averageWidth;
                }
                else if(col.Index == COL_ADDRESS)
                {
                    col.Width = 5 * averageWidth;
                }
                else if(col.Index == COL_POSTAL_CODE)
                {
                    col.Width = 4 * averageWidth;
                }
                else if(col.Index == COL_DELIV_STATUS)
                {
                 col.Width = 5 * averageWidth;
                }
                else if(col.Index == COL_DELIV_STATUS_IMAGE)
                {
                    col.Width = 1 * averageWidth;
                }
                else if(col.Index == COL_TIME_DELIV)
                {
                    col.Width = 4 * averageWidth;
                }
                else if(col.Index == COL_COMMENTS)
                {
                        // This relies on the comment column coming after the others, so
                        // columnsWidth already holds their widths; any column after it gets 0.
                        col.Width = gridWidth - columnsWidth - 4;
                }
                else
                {
                    col.Width = 0;
                }

                columnsWidth += col.Width;
            }
        }
        #endregion

        /// <summary>
        /// Resizing the form reapplies the same split to the columns.
        /// </summary>
        private void TruckReturnStopsUI_SizeChanged(object sender, System.EventArgs e)
        {
            FormatColumnSizes();
        }

        /// <summary>
        /// An open editor is closed with its value kept before the grid scrolls.
        /// </summary>
        private void grdRouteStops_BeforeScroll(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            if(((C1.Win.C1FlexGrid.C1FlexGridBase)this.grdRouteStops).Editor != null)
            {
                ((C1.Win.C1FlexGrid.C1FlexGridBase)this.grdRouteStops).FinishEditing(false);
            }
        }

        /// <summary>
        /// Limits the text editor to 200 characters when the column is named "Comment"; other
        /// editors and columns are left as they are.
        /// </summary>
        private void grdRouteStops_SetupEditor(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            TextBox txtControl = ((C1.Win.C1FlexGrid.C1FlexGridBase)this.grdRouteStops).Editor as System.Windows.Forms.TextBox;
            if(txtControl != null)
            {
                if(((C1.Win.C1FlexGrid.C1FlexGridBase)this.grdRouteStops).Cols[e.Col].Name == "Comment")
                {
                    txtControl.MaxLength= 200;
                }
            }
        }

        /// <summary>
        /// Called through Invoke to set Enabled from callback threads; a null control is ignored.
        /// </summary>
        void EnableControl(Control control, bool enable)
        {
            if(control != null)
            {
                control.Enabled = enable;
            }
        }

        /// <summary>
        /// Applies the picked combo entry to the current row. Index -1 is a reset and is ignored,
        /// index 0 clears the status, and any other index copies the note-code fields and, for a
        /// not-delivered type, asks for a redelivery date. Picking the status the row already has
        /// changes nothing. The icon is set to delivered first and then replaced for a
        /// not-delivered or cleared status.
        /// </summary>
        private void cboDeliveryStatus_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                Common.Log.Write(LogLevel.INFO, "TruckStopDetails.cs: Delivery status changed.");

                TruckStopDataset.DeliveryTruckStopLoadDataTable data =
                    (TruckStopDataset.DeliveryTruckStopLoadDataTable)this.grdRouteStops.DataSource;

                if(data != null)
                {
                    TruckStopDataset.DeliveryTruckStopLoadRow row =
                        (TruckStopDataset.DeliveryTruckStopLoadRow)data.Rows[this.grdRouteStops.CurrentRowIndex];

                    StringBuilder newDeliveryDate = new StringBuilder(string.Empty);
                    NoteCodeDataset.DeliveryNoteCodeLoadRow newStatus = null;

                    if(this.cboDeliveryStatus.SelectedIndex == -1)
                        return;

                    if(this.cboDeliveryStatus.SelectedIndex != 0)
                    {
                        newStatus =
                            (NoteCodeDataset.DeliveryNoteCodeLoadRow)cboDeliveryStatus.SelectedItem;
                    }

                    // Stored before the same-status return, so the scanner replays the last pick
                    // even when that pick changed nothing.
                    _selectedComboValue = this.cboDeliveryStatus.SelectedIndex;

                    // Example: a row with note code 7 and a pick of note code 7 returns here; a
                    // row with no note code, or the empty entry, goes on.
                    if(!row.IsNOTE_CODE_IDNull())
                    {
                        if(newStatus != null)
                        {
                            if(row.NOTE_CODE_ID == newStatus.NOTE_CODE_ID)
                            {
                                return;             //no real value change, don't do any modifications to the db
                            }
                        }
                    }

                    if(this.cboDeliveryStatus.SelectedIndex == 0)
                    {
                        row.SetDELIVERY_STATUS_TYP_IDNull();
                        row.SetNOTE_CODE_DESCRIPTIONNull();
                        row.SetNOTE_CODE_IDNull();
                    }
                    else
                    {
                        if(!newStatus.IsNOTE_CODENull())
                        {
                            row.NOTE_CODE = newStatus.NOTE_CODE;
                        }

                        row.DELIVERY_STATUS_TYP_ID = newStatus.DELIVERY_STATUS_TYP_ID;
                        row.NOTE_CODE_DESCRIPTION = newStatus.DESCRIPTION;
                        row.NOTE_CODE_ID = newStatus.NOTE_CODE_ID;
                    }

                    // Grid row CurrentRowIndex + 1 matches the data row because of the header row.
                    this.grdRouteStops.SetCellImage(grdRouteStops.CurrentRowIndex + 1,
                        ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
                        this.imgLstIcons.Images[DELIVERED_ICONINDEX]);

                    // The index test comes first, so newStatus, which is null for the empty entry,
                    // is read only for a real note code.
                    if(this.cboDeliveryStatus.SelectedIndex != 0 && newStatus.DELIVERY_STATUS_TYP_ID == NOT_DELIVERED)
                    {
                        this.grdRouteStops.SetCellImage(grdRouteStops.CurrentRowIndex + 1, 
                        ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
                        this.imgLstIcons.Images[NOTDELIVERED_ICONINDEX]);

                        row.ROUTE_STATUS_ID = NOT_RESCHEDULED;

                        // newDeliveryDate is read back after the dialog closes, and blank text
                        // means no new date; the dialog is given the row's delivery date only when
                        // one is set.
                        if (row.IsDELIVERY_DATENull())
                        {
                            RedeliverUI redeliverDialog = 
                                new RedeliverUI(newDeliveryDate);
                            redeliverDialog.ShowDialog();
                        }
                        else
                        {
                            RedeliverUI redeliverDialog = 
                                new RedeliverUI(newDeliveryDate, row.DELIVERY_DATE);
                            redeliverDialog.ShowDialog();
                        }

                        // Only a chosen date together with an existing comment asks; No empties
                        // the builder, so the row keeps its date and comment and stays at
                        // ROUTE_STATUS_ID 0.
                        if (!newDeliveryDate.ToString().Trim().Equals(string.Empty) && (!row.IsCOMMENTNull()))
                        {
                            DialogResult deleteComment = MercuryMessageBox.Show("Redelivery of this order will remove your comments. Are you sure you wish to redeliver this order?\nIf you answer No, you can redeliver in Follow Up Deliveries at a later time.",
                                this.Text,
                                MessageBoxButtons.YesNo);

                            if(deleteComment == DialogResult.No)
                            {
                                newDeliveryDate.Length = 0;
                            }
                        }


                        if (!newDeliveryDate.ToString().Trim().Equals(string.Empty))
                        {
                            // DateTime.Parse reads the text in the current culture;
                            // ROUTE_STATUS_ID 3 is the value BeforeEdit and the comment rule below
                            // test.
                            row.DELIVERY_DATE = DateTime.Parse(newDeliveryDate.ToString());
                            row.ROUTE_STATUS_ID = 3;
                        }

                        // Every not-delivered pick clears the time, and BeforeEdit keeps the time
                        // cell from being edited on such rows.
                        row.SetDATE_DELIVEREDNull();

                        if (!row.IsCOMMENTNull() && row.ROUTE_STATUS_ID == 3)
                        {
                            row.SetCOMMENTNull();
                        }
                    }
                    else if(row.IsDATE_DELIVEREDNull())
                    {
                        // This branch also runs for the empty entry, so clearing the status of a
                        // row with no time stamps it with the current time; a time already set is
                        // kept.
                        row.DATE_DELIVERED = System.DateTime.Now;
                    }

                    if(this.cboDeliveryStatus.SelectedIndex == 0)
                    {
                        this.grdRouteStops.SetCellImage(grdRouteStops.CurrentRowIndex + 1,
                            ((C1.Win.C1FlexGrid.RowCol)(this.grdRouteStops.Cols["  "])).Index, 
                            this.imgLstIcons.Images[NOSTATUS_ICONINDEX]);
                    }
                }
            }

            catch (MercuryException merEx)
            {
                string error = Common.GetErrorDescription(ClientUIError.TruckStopErrorDeliveryStatusChange);
                Common.Log.Write(LogLevel.CRITICAL, error, merEx);
                MercuryMessageBox.Show(error, this.Text);
            }

            catch (Exception ex)
            {
                string error = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.CRITICAL, error, ex);
                MercuryMessageBox.Show(error, this.Text);
            }
        }

        /// <summary>
        /// Keeps the last real index for the scanner; a -1 from a cleared combo does not overwrite
        /// it.
        /// </summary>
        private void cboDeliveryStatus_LostFocus(object sender, System.EventArgs e)
        {
            if(this.cboDeliveryStatus.SelectedIndex == -1)
                return;
            _selectedComboValue = this.cboDeliveryStatus.SelectedIndex;
        }
	}
}

/*
 * Lets the user pick in-progress delivery routes for a date and store, then hands the chosen
 * routes to a progress view or an edit view. The date picker and store combo each ask
 * RoutingWorker for a route summary asynchronously. CommonWorker loads the store list once, and
 * only from the constructor that takes a date. Each worker reply arrives in a callback that uses
 * Invoke to run on the form's UI thread before it touches any control. The fields _selectedRoutes
 * and _modifyData carry state from a button click into later callbacks. Editing a route is a
 * chain: ModifyRouteAndTicketStatus with true, then SavedRoutesUI, then either a reload or a
 * second call with false.
 */
using System;
using System.Collections;

using System.Data;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Summary description for SelectRoute.
    /// </summary>
    internal class RoutesUI : System.Windows.Forms.Form
    {
        /// <summary>
        /// Check-box list of route rows. PopulateRoutes puts the route ID string in each item's Tag
        /// and the status text in SubItems[2]. cmdModifyRoute_Click reads that status to decide
        /// whether an edit is allowed.
        /// </summary>
        protected System.Windows.Forms.ListView listViewRoutes;
        protected System.Windows.Forms.GroupBox groupBox1;
        protected System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.Label lblDate;
        /// <summary>
        /// Bound to the store table after PopulateStore runs. Index 0 is always the inserted "All
        /// Stores" row, which is why the handlers test SelectedIndex &gt; 0 for a real store.
        /// </summary>
        protected System.Windows.Forms.ComboBox cboStores;
        private System.Windows.Forms.Label lblStore;
        protected System.Windows.Forms.Button cmdOk;
        protected System.Windows.Forms.Button cmdEscape;
        protected System.Windows.Forms.ColumnHeader columnHeader1;
        protected System.Windows.Forms.ColumnHeader columnHeader8;
        protected System.Windows.Forms.ColumnHeader columnHeader9;

        private System.ComponentModel.Container components;
        /// <summary>
        /// Route ID strings taken from the Tags of checked list items. It is rebuilt on each Ok or
        /// Modify click and cleared by PopulateRoutes. ModifyRoute later reads its element 0, so it
        /// must still hold the one chosen route when the modify callback arrives.
        /// </summary>
        private ArrayList _selectedRoutes = new ArrayList();
        /// <summary>
        /// Chooses what ModifyRoute does when a ModifyRouteAndTicketStatus reply arrives. True
        /// means open the edit form. False means only reload the summary. The same value is passed
        /// to the worker on each call.
        /// </summary>
        private bool _modifyData = false;
        protected System.Windows.Forms.CheckBox chkEnableMap;
        protected CommonWorker commonWorker;
        private System.Windows.Forms.HelpProvider helpProvider1;
        protected Button cmdModifyRoute;
        protected RoutingWorker routeWorker;
        
        /// <summary>
        /// Delegate types that match PopulateRoutes, PopulateStore and ModifyRoute, so the worker
        /// callbacks can pass them to Invoke and run them on the UI thread.
        /// </summary>
        private delegate void loadRoutesDelegate(RouteSummaryDataset rtSumDataSet);
        private delegate void loadStoreListDelegate(StoreDataset stDataSet);
        private delegate void modifyDataDelegate(Object data);
        
		/// <summary>
		/// Main constructor. It sets the picker to the given date and starts the asynchronous store
		/// load. The route list stays empty until a store or date change, or a reload, asks for a
		/// summary.
		/// </summary>
		internal RoutesUI(DateTime dtUseDate)
		{
			//Used to intialize controls with the Date passed in by the panel.

			// Required default method call for InitializeComponent
			InitializeComponent();

			routeWorker = new RoutingWorker();
			commonWorker = new CommonWorker();
			// The handler is detached while the date is set and then attached again. This keeps
			// the assignment from starting a route summary load before the store list exists.
			dtpDate.ValueChanged -=new System.EventHandler(this.dtpDate_ValueChanged);
			dtpDate.Value = dtUseDate;
			dtpDate.ValueChanged +=new System.EventHandler(this.dtpDate_ValueChanged);
			// The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
			CreateHandle();
			//load the stores
			//Invoke LoadStore 
			commonWorker.LoadStore(new AsynchronousCallback(LoadStoreCallback));
		}
               
        /// <summary>
        /// Builds the form without setting a date, without forcing a window handle and without
        /// loading stores. The combo keeps only its designer items until a caller fills it.
        /// </summary>
        internal RoutesUI()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            routeWorker = new RoutingWorker();
            commonWorker = new CommonWorker();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed disposal releases the designer container. The base call runs in both
            // cases.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoutesUI));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listViewRoutes = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.lblDate = new System.Windows.Forms.Label();
			this.cboStores = new System.Windows.Forms.ComboBox();
			this.lblStore = new System.Windows.Forms.Label();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.chkEnableMap = new System.Windows.Forms.CheckBox();
			this.cmdModifyRoute = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.listViewRoutes);
			this.groupBox1.Controls.Add(this.dtpDate);
			this.groupBox1.Controls.Add(this.lblDate);
			this.groupBox1.Controls.Add(this.cboStores);
			this.groupBox1.Controls.Add(this.lblStore);
			this.groupBox1.Name = "groupBox1";
			this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
			this.groupBox1.TabStop = false;
			// 
			// listViewRoutes
			// 
			resources.ApplyResources(this.listViewRoutes, "listViewRoutes");
			this.listViewRoutes.AutoArrange = false;
			this.listViewRoutes.CheckBoxes = true;
			this.listViewRoutes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeader1,
																							  this.columnHeader8,
																							  this.columnHeader9});
			this.listViewRoutes.FullRowSelect = true;
			this.listViewRoutes.GridLines = true;
			this.listViewRoutes.Name = "listViewRoutes";
			this.helpProvider1.SetShowHelp(this.listViewRoutes, ((bool)(resources.GetObject("listViewRoutes.ShowHelp"))));
			this.listViewRoutes.UseCompatibleStateImageBehavior = false;
			this.listViewRoutes.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader8
			// 
			resources.ApplyResources(this.columnHeader8, "columnHeader8");
			// 
			// columnHeader9
			// 
			resources.ApplyResources(this.columnHeader9, "columnHeader9");
			// 
			// dtpDate
			// 
			resources.ApplyResources(this.dtpDate, "dtpDate");
			this.dtpDate.Name = "dtpDate";
			this.helpProvider1.SetShowHelp(this.dtpDate, ((bool)(resources.GetObject("dtpDate.ShowHelp"))));
			this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
			// 
			// lblDate
			// 
			resources.ApplyResources(this.lblDate, "lblDate");
			this.lblDate.Name = "lblDate";
			this.helpProvider1.SetShowHelp(this.lblDate, ((bool)(resources.GetObject("lblDate.ShowHelp"))));
			// 
			// cboStores
			// 
			this.cboStores.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboStores, "cboStores");
			this.cboStores.Items.AddRange(new object[] {
														   resources.GetString("cboStores.Items"),
														   resources.GetString("cboStores.Items1"),
														   resources.GetString("cboStores.Items2"),
														   resources.GetString("cboStores.Items3")});
			this.cboStores.Name = "cboStores";
			this.helpProvider1.SetShowHelp(this.cboStores, ((bool)(resources.GetObject("cboStores.ShowHelp"))));
			this.cboStores.SelectedIndexChanged += new System.EventHandler(this.cboStores_SelectedIndexChanged);
			// 
			// lblStore
			// 
			resources.ApplyResources(this.lblStore, "lblStore");
			this.lblStore.Name = "lblStore";
			this.helpProvider1.SetShowHelp(this.lblStore, ((bool)(resources.GetObject("lblStore.ShowHelp"))));
			// 
			// cmdOk
			// 
			resources.ApplyResources(this.cmdOk, "cmdOk");
			this.cmdOk.Name = "cmdOk";
			this.helpProvider1.SetShowHelp(this.cmdOk, ((bool)(resources.GetObject("cmdOk.ShowHelp"))));
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdEscape
			// 
			resources.ApplyResources(this.cmdEscape, "cmdEscape");
			this.cmdEscape.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdEscape.Name = "cmdEscape";
			this.helpProvider1.SetShowHelp(this.cmdEscape, ((bool)(resources.GetObject("cmdEscape.ShowHelp"))));
			this.cmdEscape.Click += new System.EventHandler(this.cmdEscape_Click);
			// 
			// chkEnableMap
			// 
			resources.ApplyResources(this.chkEnableMap, "chkEnableMap");
			this.chkEnableMap.Checked = true;
			this.chkEnableMap.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkEnableMap.Name = "chkEnableMap";
			this.helpProvider1.SetShowHelp(this.chkEnableMap, ((bool)(resources.GetObject("chkEnableMap.ShowHelp"))));
			// 
			// cmdModifyRoute
			// 
			resources.ApplyResources(this.cmdModifyRoute, "cmdModifyRoute");
			this.cmdModifyRoute.Name = "cmdModifyRoute";
			this.helpProvider1.SetShowHelp(this.cmdModifyRoute, ((bool)(resources.GetObject("cmdModifyRoute.ShowHelp"))));
			this.cmdModifyRoute.Click += new System.EventHandler(this.cmdModifyRoute_Click);
			// 
			// RoutesUI
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cmdEscape;
			this.Controls.Add(this.cmdModifyRoute);
			this.Controls.Add(this.chkEnableMap);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RoutesUI";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.RoutesUI_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion

        /// <summary>
        /// Asks for a new route summary for the chosen store and the current picker date.
        /// SelectedIndex &gt; 0 sends the parsed ID of the chosen row; index 0 ("All Stores") or no
        /// selection sends -1. For example, index 2 sends that row's ID. The result comes back
        /// later through LoadRouteSummaryCallback.
        /// </summary>
        protected virtual void cboStores_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //This event will  pass the store information to the pending routes worker.
			
            try
            {
                // enter change in combo box
                Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: Identified an index change in stores combo box");
                //invoke routeworker
                if(cboStores.SelectedIndex > 0)
                    routeWorker.LoadInProgressRouteSummary(int.Parse(cboStores.SelectedValue.ToString().Trim()), dtpDate.Value, new AsynchronousCallback(LoadRouteSummaryCallback));
                else
                    routeWorker.LoadInProgressRouteSummary(-1, dtpDate.Value, new AsynchronousCallback(LoadRouteSummaryCallback));
            }
            catch(MercuryException me)
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorInvokeRouteWorkerLoad);
                // MercuryException from the worker call gets a route-load message. Any other
                // failure, such as a SelectedValue that does not parse as an int, falls to the
                // generic handler below.
                Common.Log.Write(LogLevel.Error, strError, me);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
            catch(Exception ex)
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
        }

        /// <summary>
        /// Same request as the store handler, triggered by a date change. It uses the current store
        /// choice in the same way, with -1 when no single store is chosen.
        /// </summary>
        protected virtual void dtpDate_ValueChanged(object sender, System.EventArgs e)
        {
            //Will resubmit request to location worker when the date value changes.
            try
            {
                Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: Identified a close up event  in the date time picker");
                //invoke routeworker
                if(cboStores.SelectedIndex > 0)
                    routeWorker.LoadInProgressRouteSummary(int.Parse(cboStores.SelectedValue.ToString().Trim()), dtpDate.Value, new AsynchronousCallback(LoadRouteSummaryCallback));
                else
                    routeWorker.LoadInProgressRouteSummary(-1, dtpDate.Value, new AsynchronousCallback(LoadRouteSummaryCallback));
            }
            catch(MercuryException me)
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorInvokeRouteWorkerLoad);
                Common.Log.Write(LogLevel.Error, strError, me);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
            catch(Exception ex)
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
        }

        /// <summary>
        /// Opens RouteProgressUI for the checked routes, or shows an error when none are checked.
        /// </summary>
        protected virtual void cmdOk_Click(object sender, System.EventArgs e)
        {
            Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: On ok");

            // The list is rebuilt from the check boxes on each click, so IDs left from an earlier
            // click or a Modify attempt never carry over.
            _selectedRoutes.Clear();

            foreach(ListViewItem lvItem in listViewRoutes.Items)
            {
                if(lvItem.Checked == true)
                    _selectedRoutes.Add(lvItem.Tag.ToString());
            }

            // Zero checked items only logs and shows a message. The form stays open and nothing
            // else runs.
            if(_selectedRoutes.Count == 0)
            {
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorNoRoutesSelected);
                Common.Log.Write(LogLevel.Error, strError);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
            else
            {
                // The store ID is parsed from SelectedValue with no SelectedIndex test. With "All
                // Stores" chosen, the value sent is that row's 0, not the -1 that the summary
                // requests use.
                RouteProgressUI rpForm = new RouteProgressUI(this._selectedRoutes, dtpDate.Value, int.Parse(cboStores.SelectedValue.ToString().Trim()), cboStores.Text, chkEnableMap.Checked);
                // ShowDialog blocks here until the progress form closes. Activate then brings this
                // form back to the front.
                rpForm.ShowDialog(this);
                Activate();
            }
        }

        /// <summary>
        /// Close is called directly; cmdEscape is also the CancelButton, so Esc reaches this
        /// handler through the same click.
        /// </summary>
        protected void cmdEscape_Click(object sender, System.EventArgs e)
        {
            Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: On escape");
            Close();
        }

        /// <summary>
        /// Inserts an "All Stores" row at position 0 of the given table and binds the combo to that
        /// table. The passed dataset itself is changed. Columns 0 and 1 of the new row get 0 and
        /// the text; the combo shows STORE_NAME and returns ID.
        /// </summary>
        protected void PopulateStore(StoreDataset storeData)
        {
            //Accepts a populated dataset as an input to populate the store combo box .

            Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: Populating the store combo box."); 

            DataRow dr=storeData.DeliveryStoreLoad.NewRow();

            dr[0]=0;
            dr[1]="All Stores";

            // InsertAt(…, 0) puts the row first, which is what makes index 0 mean "all stores" in
            // every SelectedIndex > 0 test in this form.
            storeData.DeliveryStoreLoad.Rows.InsertAt(dr,0);
            // Binding replaces the items the designer added from resources.
            cboStores.DataSource=storeData.DeliveryStoreLoad;
            cboStores.DisplayMember="STORE_NAME";
            cboStores.ValueMember="ID";
        }

        /// <summary>
        /// Receives the reply to ModifyRouteAndTicketStatus, which cmdModifyRoute_Click and
        /// ModifyRoute send. On success it passes data[0] to ModifyRoute on the UI thread. On
        /// failure it shows error.Description and stops.
        /// </summary>
        protected void ModifyRouteAndTicketStatusCallback( bool success, AsynchronousError error, params Object[] data )
        {
            try
            {
                Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: Received callback for ModifyRouteAndTicketStatus.");

                if( !success )
                {
                    string strError = error.Description;
                    Common.Log.Write(LogLevel.Error, strError );

                    // The callback may run on a worker thread. The message box is then shown
                    // through Invoke, which waits until the UI thread has run it.
                    if(this.InvokeRequired)
                    {
                        DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                        this.Invoke(del, new object[]{this,strError, this.Text});
                    }
                    else
                    {
                        Common.DisplayMessageBox( this, strError, this.Text );
                    }

                    return;  // nothing more to do
                }

                // data[0] is passed on as it is; ModifyRoute casts it to bool.
                if(this.InvokeRequired)
                {
                    modifyDataDelegate del = new modifyDataDelegate(ModifyRoute);
                    this.Invoke(del, new Object[]{data[0]});
                }
                else
                {
                    ModifyRoute(data[0]);
                }
            }
            catch(MercuryException me)
            {
                string strError = "Select Routes: Error when modifying route and ticket statuses.";
                Common.Log.Write(LogLevel.Error, strError, me);

                if(this.InvokeRequired)
                {
                    DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(del, new object[]{this,strError, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, strError, this.Text);
                }
            }
            catch( Exception ex )
            {
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);

                if(this.InvokeRequired)
                {
                    DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(del, new object[]{this,strError, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, strError, this.Text);
                }
            }
        }

        /// <summary>
        /// Receives the reply to CommonWorker.LoadStore. On success data[0] is cast to StoreDataset
        /// and bound through PopulateStore on the UI thread. On failure the error description is
        /// logged and shown.
        /// </summary>
        protected void LoadStoreCallback(bool success, AsynchronousError error, params Object[] data)
        {
            // This  method will receive the callback from the CommonWorkers Store worker.

            try
            {
                Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: Received callback for StoreLoad.");

                if(!success)
                {
                    string strError = error.Description;
                    Common.Log.Write(LogLevel.Error, strError);

                    if(this.InvokeRequired)
                    {
                        DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                        this.Invoke(del, new object[]{this, strError, this.Text});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, strError, this.Text);
                    }
                }
                else
                {
                    // A data[0] that is not a StoreDataset throws an InvalidCastException, which
                    // the generic catch reports as an unknown UI error.
                    StoreDataset storeData = ((StoreDataset)data[0]);
                    // This checks the combo box rather than the form. Both belong to the same UI
                    // thread, so the result is the same.
                    // Mono answers InvokeRequired from the combo's own handle only (.NET asks its window).
                    if(this.InvokeRequired)
                    {
                        loadStoreListDelegate del = new loadStoreListDelegate(PopulateStore);
                        this.Invoke(del, new object[]{storeData});
                    }
                    else
                    {
                        PopulateStore(storeData);
                    }
                }
            }
            catch(MercuryException me)
            {
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorLoadStoreData);
                Common.Log.Write(LogLevel.Error, strError, me);

                if(this.InvokeRequired)
                {
                    DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(del, new object[]{this, strError, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, strError, this.Text);
                }
            }
            catch(Exception ex)
            {
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);

                if(this.InvokeRequired)
                {
                    DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(del, new object[]{this, strError, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, strError, this.Text);
                }
            }
        }
                /// This  method will receive the callback from the RoutingWorkers RouteSummary delegate.
		protected void LoadRouteSummaryCallback(bool success, AsynchronousError error, params object[] data)
		{
			// Receives the reply to each LoadInProgressRouteSummary request, which can come from
			// the store handler, the date handler or ReLoadRouteData. On success data[0] is cast
			// to RouteSummaryDataset and shown by PopulateRoutes on the UI thread.
			try
			{
                Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: Received callback for RouteSummaryLoad.");

				if( !success )
				{
					string strError = error.Description;
                    Common.Log.Write(LogLevel.Error, strError);

                    if(this.InvokeRequired)
                    {
                        DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                        this.Invoke(del, new object[]{this,strError, this.Text});
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, strError, this.Text);
                    }
					return;  // nothing more to do
				}
                RouteSummaryDataset rtSummData=null;
                // A bad cast here falls to the generic catch. The existing list items are then
                // left in place.
                rtSummData = ((RouteSummaryDataset)data[0]);
				//do anything additional processing the delegate requires before sending data to delegate

                if(this.InvokeRequired)
                {
                    loadRoutesDelegate del = new loadRoutesDelegate(PopulateRoutes);
                    this.Invoke(del, new object[]{rtSummData});
                }
                else
                {
                    PopulateRoutes(rtSummData);
                }
			}
			catch(MercuryException me)
            {
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorLoadRouteSummaryData);
				Common.Log.Write(LogLevel.Error, strError, me);

                if(this.InvokeRequired)
                {
                    DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(del, new object[]{this,strError, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, strError, this.Text);
                }
			}
            catch( Exception ex )
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);

                if(this.InvokeRequired)
                {
                    DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(del, new object[]{this,strError, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this, strError, this.Text);
                }
            }
		}

		/// <summary>
		/// Replaces the list with one item per summary row. The Ok button is enabled only when at
		/// least one row exists. It always runs on the UI thread, so its catches show messages
		/// directly.
		/// </summary>
		protected virtual void PopulateRoutes(RouteSummaryDataset routeSummary)
		{
            //Will take the RoutingDataSet  as a parameter and populate the list view .

            try
            {
                Common.Log.Write(LogLevel.Debug, "SelectRoute.cs: In PopulateRoutes.");

                // Clearing _selectedRoutes here means a reload that lands between a Modify click
                // and its callback leaves ModifyRoute with an empty list.
                listViewRoutes.Items.Clear();
                _selectedRoutes.Clear();

                // An empty summary leaves the list empty and disables Ok. cmdModifyRoute stays as
                // it was.
                if (routeSummary.DeliveryRouteSummaryLoad.Rows.Count == 0)
                    cmdOk.Enabled = false;
                else
                {
                    cmdOk.Enabled = true;

                    foreach (DataRow dr in routeSummary.DeliveryRouteSummaryLoad.Rows)
					{
                        // Item text comes from NAME. The two sub-items follow in the order of the
                        // columns, so STATUS ends up at SubItems[2].
                        ListViewItem lvItem = new ListViewItem(dr["NAME"].ToString());
						
                        lvItem.Tag = dr["ID"].ToString();
                        lvItem.SubItems.Add(dr["NUM_ORDERS"].ToString());
                        lvItem.SubItems.Add(dr["STATUS"].ToString());
						listViewRoutes.Items.Add(lvItem);
					}
                }
            }
            catch(MercuryException me)
            {
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorPopulateRoutesData);
                Common.Log.Write(LogLevel.Error, strError, me);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
            catch( Exception ex )
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
		}

        /// <summary>
        /// Allows an edit only when exactly one route is checked and its status is "On Truck". It
        /// then sends ModifyRouteAndTicketStatus with true and waits for the callback. It shows no
        /// error for a wrong choice; it only shows a message.
        /// </summary>
        protected void cmdModifyRoute_Click(object sender, System.EventArgs e)
        {
            // Stays true unless a checked item with another status is found. Unchecked items are
            // never looked at.
            bool bOnTruck = true;

            try
            {
                _selectedRoutes.Clear();
	
                foreach(ListViewItem lvItem in listViewRoutes.Items)
                {
                    if(lvItem.Checked)
                    {
                        string status = lvItem.SubItems[2].Text;
                        // Uppercasing makes the match case-insensitive, so "On Truck" and "ON
                        // TRUCK" both pass.
                        if(status.ToUpper().CompareTo("ON TRUCK") == 0)
                        {
                            _selectedRoutes.Add(lvItem.Tag.ToString());
                        }
                        else
                        {
                            bOnTruck = false;
                            // The scan stops at the first checked item that is not on the truck.
                            // With three checked items where the second says "Loaded", only the
                            // first is added and the "On Truck" message is shown.
                            break;
                        }
                    }
                }

                // Zero items gives the no-routes error. Two or more gives the one-route message.
                // Exactly one starts the modify request.
                if (bOnTruck == true)
                {
                    if (_selectedRoutes.Count == 0)
                    {
                        string Er = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorNoRoutesSelected);
                        Common.Log.Write(LogLevel.Error, Er);
                        Common.DisplayMessageBox(this, Er, this.Text);
                    }
                    else if(_selectedRoutes.Count > 1)
                    {
                        string strMsg = "More than one route has been selected.\nMultiple routes can not be updated.\nSelect only one route.";
						MercuryMessageBox.Show(strMsg, this.Text);
                    }
                    else
                    {
                        // Set before the request so the callback's ModifyRoute opens the edit
                        // form. The same true is sent to the worker.
                        _modifyData = true;
                        int routeId = -1;
                        // The Tag string is trimmed and converted. A Tag that is not numeric
                        // throws and is reported by the generic catch.
                        routeId = Convert.ToInt32(_selectedRoutes[0].ToString().Trim());
                        routeWorker.ModifyRouteAndTicketStatus(routeId, this._modifyData, new AsynchronousCallback(ModifyRouteAndTicketStatusCallback));
                    }
                }
                else
                {
                    string strMsg = "Only Route with \"On Truck\" status can be updated.";
                    MercuryMessageBox.Show(strMsg, this.Text);   
                }
            }
            catch( Exception ex )
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
        }

        /// <summary>
        /// Runs on the UI thread for each successful ModifyRouteAndTicketStatus reply, and branches
        /// on _modifyData. When it is true it shows SavedRoutesUI for the one selected route. When
        /// it is false it only reloads the summary.
        /// </summary>
        protected void ModifyRoute(Object data)
        {
            try
            {
                bool bSuccess = false;
                // The reply payload must be a boxed bool. Any other type throws and is shown as an
                // unknown error.
                bSuccess = (bool)data;
                if (bSuccess)
                {
                    // modify workflow
                    if (_modifyData)
                    {
                        // SavedRoutesUI gets the selected route IDs, the store ID (-1 unless a
                        // real store is chosen), date, store text, map setting and true.
                        SavedRoutesUI saveRoutForm=null;

                        if(cboStores.SelectedIndex > 0)
                            saveRoutForm = new SavedRoutesUI(this._selectedRoutes, int.Parse(cboStores.SelectedValue.ToString().Trim()), dtpDate.Value, cboStores.Text, chkEnableMap.Checked, true);
                        else
                            saveRoutForm = new SavedRoutesUI(this._selectedRoutes, -1, dtpDate.Value, cboStores.Text, chkEnableMap.Checked, true);
                        

                        // Modal. The save and complete flags are read only after the edit form has
                        // closed.
                        saveRoutForm.ShowDialog(this);
                        Activate();

                        // After a save or complete, the summary is reloaded. Otherwise a second
                        // request with false is sent. Its reply comes back here and takes the
                        // reload branch.
                        if (saveRoutForm.userClickCompleteBtn || saveRoutForm.userClickSaveBtn)
                        {
                            Common.Log.Write(LogLevel.Debug, "SelectRoutes.cs: Refreshing the route in progress summary data");
                            ReLoadRouteData();
                        }
                        else
                        {
                            // Cleared before the second request, so the next ModifyRoute call
                            // reloads instead of opening the edit form again, which ends the
                            // chain.
                            this._modifyData = false;
                            int routeId = -1;
                            routeId = Convert.ToInt32(_selectedRoutes[0].ToString().Trim());
                            routeWorker.ModifyRouteAndTicketStatus(routeId, this._modifyData, new AsynchronousCallback(ModifyRouteAndTicketStatusCallback));
                        }
                    }
                    else // cancel routing
                    {
                        // Reached on the reply to the false request. The list is refreshed to show
                        // the route's new status.
                        ReLoadRouteData();
                    }
                }
                else
                {
                    // this case should not come at this time
                    throw new Exception("Can not modify route and ticket's status.");
                }
             }
             catch(MercuryException me)
            {
                string strError = "Error occured during Modifying Route.";
                Common.Log.Write(LogLevel.Error, strError, me);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
            catch( Exception ex )
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
        }

        /// <summary>
        /// Sends a new summary request with the current store and date, the same request the combo
        /// and picker handlers send. Its reply goes to LoadRouteSummaryCallback.
        /// </summary>
        protected void ReLoadRouteData()
        {
            try
            {
                //invoke routeworker
                if(cboStores.SelectedIndex > 0)
                    routeWorker.LoadInProgressRouteSummary(int.Parse(cboStores.SelectedValue.ToString().Trim()), dtpDate.Value, new AsynchronousCallback(LoadRouteSummaryCallback));
                else
                    routeWorker.LoadInProgressRouteSummary(-1, dtpDate.Value, new AsynchronousCallback(LoadRouteSummaryCallback));
            }
            catch(MercuryException me)
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorInvokeRouteWorkerLoad);
                Common.Log.Write(LogLevel.Error, strError, me);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
            catch(Exception ex)
            {
                // report error
                string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strError, ex);
                Common.DisplayMessageBox(this, strError, this.Text);
            }
        }

        /// <summary>
        /// Sets the help context when this form loads.
        /// </summary>
        private void RoutesUI_Load(object sender, System.EventArgs e)
        {
            // Ties this form and its help provider to the route-selection help topic when the form
            // first loads.
            DeliveryApplicationBase.SetHelpKeyword(this, this.helpProvider1, DeliveryHelpIds.SelectRoutes);
        }

        /// <summary>
        /// Disables or Enables the Modify Button base on
        /// the value sent. This method is called by the
        /// RoutingPreBatchUI form.
        /// </summary>
        /// <param name="disableMe"></param>
        public void DisableModifyButton(bool disableMe)
        {
            // The argument is assigned to Enabled as it is, so true leaves the button enabled.
            cmdModifyRoute.Enabled = disableMe;
        }//eod
   
	}
}

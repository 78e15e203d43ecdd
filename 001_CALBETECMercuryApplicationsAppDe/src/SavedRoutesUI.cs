using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for SavedRoutesUI.
	/// </summary>
	internal class SavedRoutesUI : CreateRoutesUI
	{
        private RoutingWorker _routeWorker;

        private ArrayList _routeList;
        private int _storeID;
        private DateTime _selectedDate;

        private RouteDataset _savedRoutes;
        private RouteStopDataset _savedRouteStops;

        #region Constructor, Dispose and InitialiseComponent()

        /// <summary>
        /// Opens in view-only mode: the base form is told not to limit itself to designed routes
        /// and gets an empty final string. The base constructor runs before this body, so anything
        /// it triggers still sees _storeID and _selectedDate unset.
        /// </summary>
        internal SavedRoutesUI(ArrayList routeList, int storeID, DateTime deliveryDate, string storeName, bool includeMap, bool fromRoutingProgress): base(routeList, storeID, deliveryDate, false, storeName, includeMap, string.Empty)
		{
            try
            {
                InitializeComponent();
                // Marks this form as the saved-routes caller so the shared route screen can adjust
                // its behaviour. It must be set before the base class asks for it.
                this.CaleeSavedRoutes = true;

                //Modified to include RoutingProgress
                if (fromRoutingProgress)
                {
                    // Flag is only ever set here, never cleared. Forms opened from elsewhere keep
                    // whatever default the base class gives it.
                    this.CaleeRoutingProgress = true;
                }

                // Replaces the designer caption from InitializeComponent with the resource text.
                // The handlers below use this.Text as their message box caption.
                this.Text = Common.GetMessageDescription(ClientUIMessage.SavedRoutesFormCaption);

                _routeList = routeList;

                //If the store id is 0 / empty, then set it to all stores / -1
                if (storeID == 0)
                     _storeID = -1;
                else
                    _storeID = storeID;

                _selectedDate = deliveryDate;
            }
            catch(MercuryException mex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoad);
                Common.Log.Write(LogLevel.Error, msg, mex);
                Common.DisplayMessageBox(this,  msg, this.Text);
                // A failure here is shown and swallowed, so the form still opens with whatever
                // fields were set before the exception.
                return;
            }
            catch(Exception ex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, msg, ex);
                Common.DisplayMessageBox(this,  msg, this.Text);
                return;
            }
        }
 
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Initiates load of route stop information for the given routes
        /// </summary>
        /// <param name="routeList"></param>
        /// <param name="storeID"></param>
        /// <param name="deliveryDate"></param>
        /// <param name="designedOnly"></param>
        protected override void LoadOrders(ArrayList routeList , int storeID , DateTime deliveryDate, bool designedOnly)
        {
            try
            {
                // Each load gets a new worker. RetrieveOrders later uses this field, so LoadOrders
                // must run before the base class asks for orders, or the call hits a null worker.
                _routeWorker = new RoutingWorker();
                
                // The latest route list is kept so the route-stop step and later refreshes load
                // the same routes.
                _routeList = routeList;

                Common.Log.Write(LogLevel.Debug, "SavedRoutesUI: Calling the LoadOrder method in Route Worker by passing the route list...");

                //Initiate call to load orders for given routes (asynchronous call)
                this._routeWorker.LoadRoute(routeList, new AsynchronousCallback(this.LoadRouteCallback));
            }
            catch(MercuryException mex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadRoutes);
                Common.Log.Write(LogLevel.Error, msg, mex);
                Common.DisplayMessageBox(this,  msg, this.Text);
                return;
            }
            catch(Exception ex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, msg, ex);
                Common.DisplayMessageBox(this,  msg, this.Text);
                return;
            }
        }

        /// <summary>
        /// Build and populate tabs for the created routes
        /// </summary>
        protected override void CreateTabs(RouteDataset routeData)
        {
            //empty the method as there is no automatic route generation in viewing the saved routes.
        }

        /// <summary>
        /// Called back by the base class with the zone list built in PopulateZones. Store and date
        /// are passed through unchanged, and _routeList narrows the order load to the saved routes.
        /// </summary>
        protected override void RetrieveOrders(ArrayList zoneList, DateTime delivDate, int storeID, bool designedOnly)
        {
            Common.Log.Write(LogLevel.Debug, "SavedRoutesUI: Calling the LoadOrder method in Route Worker by passing the route list and the zone list...");

            this._routeWorker.LoadOrder(zoneList, delivDate, storeID, _routeList, new AsynchronousCallback(this.LoadOrderCallback));
        }

        /// <summary>
        /// Populate the data grids contained in each route tab with corresponding section of
        /// the retrieved route summary data
        /// </summary>
        /// <param name="routeTabHelper"></param>
        protected override void PopulateRoutes(RouteHelper routeTabHelper)
        {
            try
            {
                // Handler is detached while tabs are cleared, so removing pages does not fire
                // selection logic against tabs that are half torn down.
                this.tabRoute.SelectedIndexChanged -= new EventHandler(this.tabRoute_SelectedIndexChanged);
                this.tabRoute.TabPages.Clear();
                this.tabRoute.SelectedIndexChanged += new EventHandler(this.tabRoute_SelectedIndexChanged);

                // The helper gets the saved datasets, not freshly generated routes, because
                // CreateTabs is blank on this screen. Both datasets must be loaded first, which
                // the callback chain ensures.
                routeTabHelper.RouteInformation = this._savedRoutes;
                routeTabHelper.RouteStops = this._savedRouteStops;
                // Mono raises SelectedIndexChanged when the first tab is added (.NET does not), before its origin is kept.
                this.tabRoute.SelectedIndexChanged -= new EventHandler(this.tabRoute_SelectedIndexChanged);
                routeTabHelper.AddTab(this._savedRoutes, this._savedRouteStops);
                this.tabRoute.SelectedIndexChanged += new EventHandler(this.tabRoute_SelectedIndexChanged);
                // Adds one blank route tab after the saved ones.
                routeTabHelper.AddNewRouteTab();
            }
            catch(MercuryException mex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadRoutes);
                Common.Log.Write(LogLevel.Error, msg, mex);
                Common.DisplayMessageBox(this,  msg, this.Text);
                return;
            }
            catch(Exception ex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, msg, ex);
                Common.DisplayMessageBox(this,  msg, this.Text);
                return;
            }
        }

        /// <summary>
        /// Invoker for the Dispose() method
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose( disposing );
        }


        /// <summary>
        /// Method invoked upon selection of Refresh tool bar button.  Prompts 
        /// user for confirmation of refresh then initiates data re-load
        /// </summary>
        protected override void RefreshData()
        {
           
                // Button2 (Cancel) is the default, so pressing Enter does not reload by accident.
                DialogResult result = Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.SavedRoutesMsgRefreshRoute), this.Text,
                                                                MessageBoxButtons.OKCancel,
                                                                MessageBoxIcon.Asterisk,
                                                                MessageBoxDefaultButton.Button2);

                if (result == DialogResult.OK)
                {
                    //invoke parent load method (re-load zones)
                    this.LoadOrders(_routeList, this._storeID, this._selectedDate, false);
                    // Starts the async reload chain first, then runs the base refresh. The chain
                    // finishes later, after base.RefreshData has returned.
                    base.RefreshData();
                }
        }

     
        /// <summary>
        /// Handler for change zone menu item.  Calls parent to change the zone
        /// and refreshes the route screen upon successful change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void mniChangeZone_Click(object sender, System.EventArgs e)
        {
            string msg = Common.GetErrorDescription(ClientUIError.CreateRouteShowChangeZoneWarning);

            // Confirm Change
            DialogResult result = Common.DisplayMessageBox(this, msg, this.Text,
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Question,
                                                            MessageBoxDefaultButton.Button1);

            // ChangeZone is only reached when the user answered Yes, thanks to short-circuit
            // evaluation. A reload happens only if the change also returns OK.
            if ((result.Equals(DialogResult.Yes)) && (ChangeZone(result).Equals(DialogResult.OK)))
            {
                LoadOrders(_routeList, _storeID, _selectedDate, false);
                base.RefreshData();
                EnableControls(true);
            }
        }

        #endregion

        #region Custom Methods
        /// <summary>
        /// Callback method threaded for each of the individual asynchronous method calls.  It is invoked
        /// to handle the result upon completion of a load call in the business worker layer.
        /// </summary>
        /// <param name="success"></param>
        /// <param name="error"></param>
        /// <param name="data"></param>
        private void LoadRouteCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                // On the worker's thread, so every UI touch below is marshalled with Invoke.
                if (success == true) //if call to load routes successful
                {
                    if(this.InvokeRequired == true)
                    {
                        loadDataDelegate setData = new loadDataDelegate(this.PopulateRouteStops);
                        // Invoke blocks this worker thread until PopulateRouteStops has run on the
                        // UI thread. data[0] is expected to be the RouteDataset.
                        this.Invoke(setData, new object[]{data[0]});
                    }
                    else
                    {
                        this.PopulateRouteStops(data[0]);
                    }
                }
                else
                {
                    // Failure is turned into an exception so both failure paths share the catch
                    // blocks below. The AsynchronousError details are not shown.
                    throw new MercuryException(Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadRouteStops));
                }
            }
            catch(MercuryException mex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadRouteStops);
                Common.Log.Write(LogLevel.Error, msg, mex);
                if(this.InvokeRequired == true)
                {
                    // Message box goes through the UI thread so it gets a valid owner window.
                    DelegateMessageBox dele = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(dele, new object[]{this, msg, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this,  msg, this.Text);
                }
            }
            catch(Exception ex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, msg, ex);
                if(this.InvokeRequired == true)
                {
                    DelegateMessageBox dele = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(dele, new object[]{this, msg, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this,  msg, this.Text);
                }
            }
        }

        /// <summary>
        /// Initiates load of route stop information for the given route object
        /// </summary>
        /// <param name="data"></param>
        private void PopulateRouteStops(object data)
        {

            // Routes are stored before the stop load starts, so PopulateRoutes later finds both
            // datasets filled.
            this._savedRoutes = (RouteDataset)data;

            // Stops are loaded for _routeList, the same list used for the routes, so the two
            // datasets stay consistent.
            this._routeWorker.LoadStop(_routeList, new AsynchronousCallback(this.LoadRouteStopsCallback));
        }

        /// <summary>
        /// Callback method threaded for each of the individual asynchronous method calls.  It is invoked
        /// to handle the result upon completion of a load call in the business worker layer.
        /// </summary>
        /// <param name="success"></param>
        /// <param name="error"></param>
        /// <param name="data"></param>
        private void LoadRouteStopsCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                if (success == true) //if call to load routes successful
                {
                    if(this.InvokeRequired == true)
                    {
                        loadDataDelegate setData = new loadDataDelegate(this.PopulateOrderData);
                        this.Invoke(setData, new object[]{data[0]});
                    }
                    else
                    {
                        this.PopulateOrderData(data[0]);
                    }
                }
                else
                {
                    throw new MercuryException(Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadOrders));
                }
            }
            catch(MercuryException mex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadOrders);
                Common.Log.Write(LogLevel.Error, msg, mex);
                if(this.InvokeRequired == true)
                {
                    DelegateMessageBox dele = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(dele, new object[]{this, msg, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this,  msg, this.Text);
                }
            }
            catch(Exception ex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, msg, ex);
                if(this.InvokeRequired == true)
                {
                    DelegateMessageBox dele = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(dele, new object[]{this, msg, this.Text});
                }
                else
                {
                    Common.DisplayMessageBox(this,  msg, this.Text);
                }
            }
        }

        /// <summary>
        /// Initiates load of zone summary information for the given order object
        /// </summary>
        /// <param name="data"></param>
        private void PopulateOrderData(object data)
        {
            // Route stops must be set here, before zone summaries arrive. PopulateZones filters
            // this dataset.
            this._savedRouteStops = (RouteStopDataset)data;
            CommonWorker routingCommon = new CommonWorker();

            Common.Log.Write(LogLevel.Debug, "SavedRoutesUI: Calling the LoadZoneSummary method in Common Worker...");

            // -1 (all stores) uses the overload without a store id. Any other value limits the
            // summary to that store.
            if(this._storeID != -1)
                routingCommon.LoadZoneSummary(this._storeID, this._selectedDate, string.Empty, new AsynchronousCallback(this.LoadZoneSummaryCallback));
            else
                routingCommon.LoadZoneSummary(this._selectedDate, string.Empty, new AsynchronousCallback(this.LoadZoneSummaryCallback));
        }

        /// <summary>
        /// Callback method threaded for each of the individual asynchronous method calls.  It is invoked
        /// to handle the result upon completion of a load call in the business worker layer.
        /// </summary>
        /// <param name="success"></param>
        /// <param name="error"></param>
        /// <param name="data"></param>
        private void LoadZoneSummaryCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                if (success == true) //if call to load routes successful
                {
                    Common.Log.Write(LogLevel.Debug, "SavedRoutesUI: Calling the PopulateSummary method...");

                    if (this.InvokeRequired == true)
                    {
                        loadDataDelegate setData = new loadDataDelegate(this.PopulateZones);
                        this.Invoke(setData, new object[] { data[0] });
                    }
                    else
                    {
                        this.PopulateZones(data[0]);
                    }
                }
                else
                {
                    throw new MercuryException(Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadZoneSummary));
                }
            }
            catch (MercuryException mex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.SavedRoutesErrorLoadZoneSummary);
                Common.Log.Write(LogLevel.Error, msg, mex);
                if (this.InvokeRequired == true)
                {
                    DelegateMessageBox dele = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(dele, new object[] { this, msg, this.Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, msg, this.Text);
                }
            }
            catch (Exception ex)
            {
                string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, msg, ex);
                if (this.InvokeRequired == true)
                {
                    DelegateMessageBox dele = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(dele, new object[] { this, msg, this.Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, msg, this.Text);
                }
            }
        }

        /* Delegate declarations */
        private delegate void loadDataDelegate(object data);

        /* Methods that act as delegates ( invocation when control is on different thread ) */

        /// <summary>
        /// Populate the data grid contained in the route tab with the retrieved
        /// zone summary information for the route
        /// </summary>
        /// <param name="data"></param>
        private void PopulateZones(object data)
        {
            // data[0] from the zone summary callback is expected to be a ZoneSummaryDataset. Any
            // other type makes this cast throw.
            ZoneSummaryDataset summaryData =(ZoneSummaryDataset) data;

            //Group the zone information into two. 
            //Group One - Zones loaded for the selected date and operator..
            //Group Two - zones not loaded for the selected date and operator..
            ArrayList zoneList = new ArrayList();
            foreach (ZoneSummaryDataset.DeliveryZoneSummaryLoadRow zoneRow in summaryData.DeliveryZoneSummaryLoad.Rows)
            {

                // Each entry holds two strings: [0] is "True" or "False" for whether any saved
                // stop is in the zone, and [1] is the zone id.
                string[] list = new string[2];
                
                // Check for any matching stops in the routestop table for the zone and
                //make a boolean flag in the arraylist...
                DataView dv = _savedRouteStops.DeliveryRouteStopLoad.DefaultView;
                // Filter reuses the table's shared DefaultView, so the last zone's filter stays on
                // it afterwards. The id is joined into the expression unquoted, which assumes
                // ZONE_ID is numeric. Example: zone 12 gives "DELIVERY_ZONE_ID = 12".
                dv.RowFilter = _savedRouteStops.DeliveryRouteStopLoad.DELIVERY_ZONE_IDColumn.ColumnName + " = " + zoneRow.ZONE_ID;
                if (dv.Count != 0)
                    list[0] = true.ToString();
                else
                    list[0] = false.ToString();

                list[1] = zoneRow.ZONE_ID.ToString();
                
                zoneList.Add(list);
            }

            Common.Log.Write(LogLevel.Debug, "SavedRoutesUI: Calling the LoadOrders method of the base  class...");
            // Final step: the base class loads orders for every zone, flagged by whether it has
            // saved stops. This is what leads to RetrieveOrders above.
            base.LoadOrders(zoneList, this._storeID, this._selectedDate, false);

            
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SavedRoutesUI));
			
			AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			MinimizeBox = false;
			MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			Name = "SavedRoutesUI";
			RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			Text = resources.GetString("$this.Text");
            tabRoute.Name = "tabRoute";
        }
        #endregion


    }
}

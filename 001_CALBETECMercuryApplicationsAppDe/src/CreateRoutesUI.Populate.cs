using System;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using System.Text;
namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Form for building delivery routes from orders and showing them on a map.
	/// </summary>
	internal partial class CreateRoutesUI : System.Windows.Forms.Form
	{
		#region Private Methods

		private void RefreshOrderListCallback(bool success, AsynchronousError error, params object[] data)
		{
            try
            {
                // Once the form is closing, a late result is dropped so it does not touch disposed
                // controls.
                if (!_closing)
                {
                    if (success)
                    {
                        //Calling the PopulateRefreshedOrders method
                        Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PopulateRefreshedOrders method...");
                        // Async callbacks can arrive on a worker thread, and WinForms controls may
                        // only be changed from the UI thread, so the work is marshalled with
                        // Invoke.
                        if (InvokeRequired)
                        {
                            loadDataDelegate loadData = new loadDataDelegate(PopulateRefreshedOrdersList);
                            Invoke(loadData, new object[] { data[0] });
                        }
                        else
                        {
                            PopulateRefreshedOrdersList(data[0]);
                        }
                    }
                    else
                    {
                        // A failed load is sent through the MercuryException handler below, so it
                        // gets the load-order message rather than the unknown-error one.
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder));
                    }
                }
            }
            catch (MercuryException exp)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
                Common.Log.Write(LogLevel.ERROR, errorDescription, exp);
                // Both the message box and re-enabling the controls must run on the UI thread,
                // because the controls were disabled before the async request started.
                if (InvokeRequired)
                {
                    DelegateMessageBox d = new DelegateMessageBox(Common.DisplayMessageBox);
                    Invoke(d, new object[] { this, errorDescription, this.Text });
                    EnableControlsDelegate de = new EnableControlsDelegate(EnableControls);
                    Invoke(de, new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorDescription, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception exp)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errorDescription, exp);
                if (InvokeRequired)
                {
                    DelegateMessageBox d = new DelegateMessageBox(Common.DisplayMessageBox);
                    Invoke(d, new object[] { this, errorDescription, this.Text });
                    EnableControlsDelegate de = new EnableControlsDelegate(EnableControls);
                    Invoke(de, new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorDescription, this.Text);
                    EnableControls(true);
                }
            }
		}

		private void RefreshOrderCallback(bool success, AsynchronousError error, params object[] data)
		{

            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        //Calling the PopulateRefreshedOrders method
                        Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PopulateRefreshedOrders method...");
                        if (InvokeRequired)
                        {
                            loadDataDelegate loadData = new loadDataDelegate(PopulateRefreshedOrders);
                            Invoke(loadData, new object[] { data[0] });
                        }
                        else
                        {
                            PopulateRefreshedOrders(data[0]);
                        }
                    }
                    else
                    {
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder));
                    }
                }
            }
            catch (MercuryException exp)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
                Common.Log.Write(LogLevel.ERROR, errorDescription, exp);
                if (InvokeRequired)
                {
                    DelegateMessageBox d = new DelegateMessageBox(Common.DisplayMessageBox);
                    Invoke(d, new object[] { this, errorDescription, this.Text });
                    EnableControlsDelegate de = new EnableControlsDelegate(EnableControls);
                    Invoke(de, new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorDescription, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception exp)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errorDescription, exp);
                if (InvokeRequired)
                {
                    DelegateMessageBox d = new DelegateMessageBox(Common.DisplayMessageBox);
                    Invoke(d, new object[] { this, errorDescription, this.Text });
                    EnableControlsDelegate de = new EnableControlsDelegate(EnableControls);
                    Invoke(de, new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorDescription, this.Text);
                    EnableControls(true);
                }
            }
		}

		private void PopulateOriginStore(object data)
		{
			StoreDetailsDataset sds = (StoreDetailsDataset) data;

			//Determine if the route is complete or not. The user will only be able to print if it is complete.
			RouteDataset routeInfo = _routeTabHelper.RouteInformation;
			// Only tabs tagged with a route ID belong to saved routes; the "+" tab and unsaved
			// tabs have no route row to check.
			if (tabRoute.SelectedTab.Tag.ToString() != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
			{
				RouteDataset.DeliveryRouteLoadRow routeRow;
				routeRow = routeInfo.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
				// A completed route is made read-only before the origin is drawn, leaving only the
				// details, manifest and map print buttons enabled.
				if(routeRow != null && routeRow.COMPLETE_IND == 1) //COMPLETE_IND is non nullable
				{
					RouteEditable(false);
				}
			}


			// With no store row the origin cannot be drawn; the error is logged and shown instead.
			if(sds.DeliveryStoreDetailsLoad.Rows.Count != 0)
			{
				try
				{
					Address orderAddress = new Address();
					orderAddress.Address1 = sds.DeliveryStoreDetailsLoad[0].ADDRESS;
					orderAddress.City = sds.DeliveryStoreDetailsLoad[0].CITY_NAME;
					orderAddress.Country = sds.DeliveryStoreDetailsLoad[0].COUNTRY_NAME;
					orderAddress.PostalCode = sds.DeliveryStoreDetailsLoad[0].POSTAL_CODE;
					orderAddress.State = sds.DeliveryStoreDetailsLoad[0].STATE_NAME;
					
					//Depending on whether the information is being loaded after a user clicks	
					//on the tab or after a form is being loaded or shown again, call a different method
					if (_handleTab)
					{
						_routeTabHelper.HandleTabClick(orderAddress);
					}
					else
					{
						_mapHelper.DrawOrigin(orderAddress, GetOptimizationType()); 
					}
				}
				catch (MercuryException err)
				{
					Common.DisplayMessageBox(this, err.Message, this.Text);
				}
			}
			else
			{
				string errorMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadStoreAddress);
				Common.Log.Write(LogLevel.ERROR, errorMessage);
				Common.DisplayMessageBox(this, errorMessage, this.Text);
			}
            // The first grid row is selected only when the grid holds more than one row.
            if (_caleeSavedRoutes && grdOrders.BindingContext[grdOrders.DataSource, grdOrders.DataMember].Count > 1)
                grdOrders.Select(0);

            //to undo the turning off of the EnableControls when an iteration through the nodes and cities/zipcodes is performed
            EnableControls(true);
		}

		private void PopulateZoneOrders(object data)
		{
            OrderDataset orderList = (OrderDataset)data;
			//Calling the CreatePushpins method in the MapViewHelper
			Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the CreatePushpins method in the MapViewHelper...");

            invoiceList = new StringBuilder();

			//Creates all the pushpins in the orderlist and returns any invoice numbers for orders not pushpinned
            invoiceList = _mapHelper.CreatePushpins(orderList);

            // CreatePushpins returns the invoice numbers it could not place on the map; when the
            // list is empty every order was mapped.
            if (invoiceList.Length != 0)
            {
                Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRoutePushpinAddress) + "\n" +
                    invoiceList.ToString(), this.Text);
            }

			//Calling the AddOrder method in the RouteHelper
			Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the AddOrder method in the RouteHelper...");
			
			//Add any missing fields to the order list, and add the orders to the order list dataset.
			_orderListHelper.AddOrders(orderList);
			// The merge preserves changes already made to the route orders, so the new zone orders
			// are added without overwriting them.
			_routeTabHelper.Orders.Merge(orderList, true);
			_orderListHelper.UpdateNonMappedIcons();
			
			//Shows the current zone. This will only work if a city was selected beforehand that
			//gave the user a valid zone outline
			ZoomOrder(trvOrders.SelectedNode);
        }

		private void PopulateOrders()
		{
			try
			{
				_orderListHelper = new TreeViewHelper(trvOrders);
				trvOrders.ShowNodeToolTips = true;
				// Route 0 loads all routes for the delivery date; the tree helper must exist first
				// because the callback populates it.
				_routeWorker.LoadRoute(0,_deliveryDate,new AsynchronousCallback(LoadRoutesCallback));
			}
			catch (MercuryException err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
			catch (Exception err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
		}

		private void PopulateOrdersAndSavedRoute(object data)
		{
			try
			{
				//Disable all the controls as all onscreen management will occur. Enable once done.
				EnableControls(false);

				RouteDataset routeInfo = (RouteDataset)data;
		
				//Instantiate RouteHelper class
				_routeTabHelper = new RouteHelper(grdOrders, tabRoute, _mapHelper, _orderListHelper, _selectedOrders, routeInfo, _deliveryDate, _storeID);

				//Add tabs on route tab control
				CreateTabs(routeInfo);

				//Populate the route tree
				_orderListHelper.Populate(_selectedOrders);

                // Pushpins are created only after the tree is populated, so UpdateNonMappedIcons
                // can mark orders that were not mapped.
                invoiceList = _mapHelper.CreatePushpins(_selectedOrders);

                if (invoiceList.Length != 0)
                {
                    Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRoutePushpinAddress) + "\n" +
                        invoiceList.ToString(), this.Text);
                }

                //Populate routes
                PopulateRoutes(_routeTabHelper);

                //Select the first tab
                tabRoute.SelectedIndex = 0;

                // Saved routes carry their own origin, so the default origin is loaded only for a
                // new plan.
                if (!_caleeSavedRoutes)
                    LoadDefaultOrigin(_routeTabHelper.Origin);
                //raise click on the first tab
                _routeTabHelper.TabClick();

                _mapHelper.ShowAllOrdersOnMap();

                _orderListHelper.UpdateNonMappedIcons();

                // AddOrigin runs after the tab click so it reads the selected route's origin and
                // completion state.
                AddOrigin();

                if (_caleeSavedRoutes)
                {
                    // Runs last, once tabs, orders and the map exist, because it selects tabs and
                    // deletes orders and routes.
                    ValidateSavedRouteData();
                }
			}
			catch (MercuryException err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
			catch (Exception err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
		}

        /// <summary>
        /// If there are saved routes, deleted undeliverable orders or empty routes,
        /// user is alerted
        /// </summary>
        private void ValidateSavedRouteData()
        {
            try
            {
                EnableControls(false);
                _ignoreEnable = true;

                //Disable the route tabs while the saved routes are checked
                tabRoute.Enabled = false;

                bool rightOrder = true;
                string orders = string.Empty;
                string empty = string.Empty;

                // The last tab is never visited here; RefreshRoutes adds the "+" new-route tab
                // after the saved route tabs, so every loop over route tabs stops at TabCount - 1.
                for (int i = 0; i < tabRoute.TabCount - 1; i++)
                {
                    RouteStopDataset stopInformation = _routeTabHelper.GetRouteStopDetails(i);

                    foreach (RouteStopDataset.DeliveryRouteStopLoadRow deliveryRouteStopRow in stopInformation.DeliveryRouteStopLoad.Rows)
                    {
                        if (!_orderListHelper.Find(deliveryRouteStopRow.USER_REFERENCE))
                        {
                            // Selecting the tab first makes TabClickNoDraw repopulate the route
                            // that owns this stop, not whichever tab happened to be selected.
                            tabRoute.SelectedTab = tabRoute.TabPages[i];

                            //Repops routes with order removed
                            _routeTabHelper.TabClickNoDraw();

                            //concatenates any stops with orders not for delivery
                            if (orders.Length == 0)
                                orders = string.Format("{0}: {1}", deliveryRouteStopRow.ROUTE_NAME.ToString(), deliveryRouteStopRow.USER_REFERENCE.ToString());
                            else
                                orders += string.Format("\n{0}: {1}", deliveryRouteStopRow.ROUTE_NAME.ToString(), deliveryRouteStopRow.USER_REFERENCE.ToString());

                            //Remove order from order grid (if order is not for shipping/pickup for selected date)
                            if (deliveryRouteStopRow.INVOICE_ID != 0)
                                _routeTabHelper.DeleteOrder(deliveryRouteStopRow.INVOICE_ID);
                            // Any stop whose order is not in the order tree marks the saved routes
                            // as changed, which triggers the empty-route cleanup and the save
                            // below.
                            rightOrder = false;
                        }
                    }
                }

                //if any orders were removed, delete the routes left empty and save
                if (rightOrder == false)
                {
                    RouteDataset routeInfo = _routeTabHelper.RouteInformation;
                    // Sized to TabCount so it can be indexed by tab position; slots for routes
                    // that are kept stay 0, and 0 is skipped when deleting.
                    int[] marked = new int[tabRoute.TabCount];
                    //Pull route information for each route tab
                    for (int i = 0; i < tabRoute.TabCount - 1; i++)
                    {
                        RouteDataset.DeliveryRouteLoadRow row = routeInfo.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.TabPages[i].Tag.ToString()));
                        //If route is found and has rows in the details dataset
                        if (row != null)
                        {
                            RouteStopDataset stopInformation = _routeTabHelper.GetRouteStopDetails(i);
                            if (stopInformation.DeliveryRouteStopLoad.Count == 0)
                            {
                                //Mark for delete
                                marked[i] = row.ROUTE_ID;
                                // The first empty route adds the heading, and later ones are
                                // appended one per line under it.
                                if (empty.Length == 0)
                                    empty = "\n\nThe following routes were empty and have been deleted: \n" + row.ROUTE_NAME;
                                else
                                    empty = empty + "\n" + row.ROUTE_NAME;
                            }
                        }
                    }

                    //Remove marked routes
                    foreach (int delete in marked)
                    {
                        // Zero means "not marked"; this relies on a real ROUTE_ID never being 0.
                        if (delete != 0)
                        {
                            // Deletion is deferred until after the scan so removing routes cannot
                            // shift tab indexes while the loop is still reading them.
                            _routeTabHelper.DeleteSavedRoute(delete);
                        }
                    }

                    //Display remove exception messages
                    if (orders.Length != 0 || empty.Length != 0)
                    {
                        //Concat final message
                        if (empty.Length != 0)
                            orders += empty;
                        Common.DisplayMessageBox(this, string.Format("The following orders are not for delivery on the \nselected date and have been removed from the route: \n{0}", orders), this.Text);
                    }

                    //Save call
                    RouteDataset newRouteSet = _routeTabHelper.RouteInformation;
                    RouteStopDataset routeStopSet = _routeTabHelper.RouteStops;
                    // The flag is cleared before Save so the save callback can enable the controls
                    // again once the save finishes.
                    _ignoreEnable = false;
                    Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the Save method in the RouteWorker by passing the RouteDataset and the RouteStopDataset...");
                    // The save is asynchronous, so controls stay disabled here and are re-enabled
                    // from SaveRouteCallback rather than in this method.
                    _routeWorker.Save(newRouteSet, routeStopSet, false, new AsynchronousCallback(SaveRouteCallback));
                }
                else
                {
                    // Nothing was removed, so there is nothing to save; the controls are
                    // re-enabled straight away.
                    _ignoreEnable = false;
                    EnableControls(true);
                    return;
                }
            }
            catch (MercuryException err)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorValidateSavedRoutes);
                Common.Log.Write(LogLevel.ERROR, errorDescription, err);
                Common.DisplayMessageBox(this, errorDescription, this.Text);
                // On failure the flag is set back to true right before EnableControls, unlike the
                // success paths, which clear it first.
                _ignoreEnable = true;
                EnableControls(true);
            }
            catch (Exception err)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errorDescription, err);
                Common.DisplayMessageBox(this, errorDescription, this.Text);
                _ignoreEnable = true;
                EnableControls(true);
            }
            finally
            {
                //After all the checks are complete, enables the route control
                tabRoute.Enabled = true;
            }
        }

		private void DisplayZones(object data)
		{
			try
			{
                ZoneMIFDataset mif = (ZoneMIFDataset)data;

				//Calling the DrawZone method in the MapViewHelper
				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the DrawZone method in the MapViewHelper...");
				_mapHelper.DrawZone(mif);
			}
			catch (MercuryException err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadZonesMIF);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
			catch (Exception err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
		}

		private void PopulateRefreshedOrdersList(object data)
		{
			try
			{
                OrderDataset orderList = (OrderDataset)data;

				//adds the new orders to the already existing ones without deleting the ones that was added by
				//the user from the tree
				_selectedOrders = _routeTabHelper.RefreshOrderDataWithoutRemove(orderList, _ordersAdded,
					_notAddedToRoute);

				//populate the orders
				_orderListHelper.Populate(_selectedOrders);
				
				//Calling the CreatePushpins method in the MapViewHelper
                invoiceList = _mapHelper.CreatePushpins(_selectedOrders);

				//Update icons in the tree
				_orderListHelper.UpdateNonMappedIcons();
				
				EnableControls(true);
			}
			catch (MercuryException err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
			catch (Exception err)
			{
				string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorDescription, err);
				Common.DisplayMessageBox(this, errorDescription, this.Text);
				EnableControls(true);
			}
		}
		
		private void PopulateRefreshedOrders(object data)
		{
            try
            {
                OrderDataset orderList = (OrderDataset)data;

                //refresh the dataset without removing some of the columns
                _selectedOrders = _routeTabHelper.RefreshOrderData(orderList);

                // When the user has added no orders, the refresh is drawn directly; otherwise
                // those orders are reloaded first through RefreshOrderListCallback.
                if (_ordersAdded.Equals(string.Empty))
                {
                    //populate the orders
                    _orderListHelper.Populate(_selectedOrders);
                    
                    //Calling the CreatePushpins method in the MapViewHelper
                    invoiceList = _mapHelper.CreatePushpins(_selectedOrders);

                    // A saved route, identified by its tag, gets its origin re-added and the route
                    // updated; an unsaved tab is redrawn without optimizing.
                    if (tabRoute.SelectedTab.Tag.ToString() != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
                    {
                        AddOriginToRouteAndUpdate();
                    }
                    else
                    {
                        _routeTabHelper.TabClickNoOptimize(GetOptimizationType());
                        EnableControls(true);
                        Cursor = Cursors.Default;
                    }

                    //Update icons in the tree
                    _orderListHelper.UpdateNonMappedIcons();
                }
                else
                {
                    //now that the dataset has been refreshed and the changes that were in the tree has not been lost
                    //we may now call the LoadOrder method in the route worker class to set the new flags and get the
                    //new attributes and add it to the tree
                    Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadOrder method in Route Worker by passing the orderList list...");
                    _routeWorker.LoadOrder(_ordersAdded, _deliveryDate, _storeID, _designedOnly, new AsynchronousCallback(RefreshOrderListCallback));
                }
            }
            catch (MercuryException err)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
                Common.Log.Write(LogLevel.ERROR, errorDescription, err);
                Common.DisplayMessageBox(this, errorDescription, this.Text);
                EnableControls(true);
            }
            catch (Exception err)
            {
                string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errorDescription, err);
                Common.DisplayMessageBox(this, errorDescription, this.Text);
                EnableControls(true);
            }
		}

        /// <summary>
        /// Sets the CreateRoutesUI form editable or non-editable based on the argument
        /// </summary>
        /// <param name="enable">true to allow the route to be edited</param>
        private void RouteEditable(bool enable)
        {
            cmdAddOrder.Enabled = enable;
            cmdAddZones.Enabled = enable;
            cmdAddToRoute.Enabled = enable;
            cmdCompleteRoute.Enabled = enable;
            cmdOptimize.Enabled = enable;
            cmdRemoveOrder.Enabled = enable;
            cmdStopMoveDown.Enabled = enable;
            cmdStopMoveUp.Enabled = enable;
            mniAddRoute.Enabled = enable;
            mniDelete.Enabled = enable;
            mniOrigin.Enabled = enable;
            mniRename.Enabled = enable;
            cmdOrigin.Enabled = enable;
            
            //keep these available
            if (!enable)
            {
                // When the route is locked, viewing and printing stay available.
                cmdShowDetails.Enabled = true; 
                cmdPrintManifest.Enabled = true;
                cmdPrintMap.Enabled = true;
            }

            // Applied last so that, without a map, map-dependent buttons stay off even when the
            // route is editable or locked.
            if (!_includeMap)
            {
                cmdOptimize.Enabled = false;
                cmdShowDetails.Enabled = false;
                cmdAddToRoute.Enabled = false;
                cmdPrintMap.Enabled = false;
            }
		}

        /// <summary>
        /// Adds the Origin Store to the CreateRoutesUI and draws it on the Map
        /// </summary>
        private void AddOrigin()
        {
            RouteOrigin routeOrigin = _routeTabHelper.Origin;

            //Determine if the route is complete or not. The user will only be able to print if it is complete.
            RouteDataset routeInfo = _routeTabHelper.RouteInformation;
            if (tabRoute.SelectedTab.Tag.ToString() != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
            {
                RouteDataset.DeliveryRouteLoadRow routeRow;
                routeRow = routeInfo.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
                if (routeRow != null && routeRow.COMPLETE_IND == 1) //COMPLETE_IND is non nullable
                {
                    RouteEditable(false);
                }
            }

            // A known street address is drawn straight away; otherwise the store address is
            // fetched asynchronously and drawn in the callback.
            if (routeOrigin.OriginAddress.Address1 != null)
            {
                //calling the DrawOrigin method in the MapViewHelper class
                Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the DrawOrigin method in the MapViewHelper...");
                try
                {
                    _mapHelper.DrawOrigin(routeOrigin.OriginAddress, GetOptimizationType());
                }
                catch (MercuryException err)
                {
                    Common.DisplayMessageBox(this, err.Message, this.Text);
                }
                catch (Exception)
                {
                    string errorMessage = Common.GetErrorDescription(ClientComponentError.MapErrorOriginAddress);
                    Common.DisplayMessageBox(this, errorMessage, this.Text);
                }
                if (_caleeSavedRoutes)
                    grdOrders.Select(0);
                EnableControls(true);
            }
            else if (routeOrigin.StoreID != 0)
            {
                //Calling the LoadStore method in the CommonWorker
                Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadStore method in the CommonWorker by passing the StoreID...");
                _workerCommon.LoadStore(routeOrigin.StoreID, new AsynchronousCallback(LoadStoreCallback));
            }
            else if (routeOrigin.noneSelected)
            {
                EnableControls(true);
            }

            // For saved routes this runs regardless of which origin branch ran, so the controls
            // end enabled even while the store load is still pending.
            if (_caleeSavedRoutes)
            {
                grdOrders.Select(0);
                EnableControls(true);
            }

            //Put focus to add order button if called from dialog box
            if (_dialogBeingCreated)
            {
                _dialogBeingCreated = false;
                cmdAddOrder.Focus();
            }
        }

		/// <summary>
		/// Determines which tabs have no column data in the route stop dataset
		/// Those tabs are the tabs that have no stops
		/// </summary>
		private StringBuilder GetEmptyRoutes()
		{
			//have to create a local variable instance in order to create a blank filter for the route stop dataset
			RouteStopDataset routeStopDs = (RouteStopDataset)_routeTabHelper.RouteStops.Copy();
			StringBuilder empty = new StringBuilder();

			// The copied dataset gets a filter on its own DefaultView, so views bound to the live
			// stops are left unfiltered.
			for (int i = 0; i < tabRoute.TabPages.Count - 1; i++)
			{
				//checks whether the tab as a tag
				if (tabRoute.TabPages[i].Tag != null && tabRoute.TabPages[i].Tag.ToString() != string.Empty)
				{
					//creates a filter for the Route Stop dataset based on the tags in the route tab
					DataView dvRouteStopDs = routeStopDs.DeliveryRouteStopLoad.DefaultView;
					// The tag is put into the filter as a number, for example "ROUTE_ID = 12".
					dvRouteStopDs.RowFilter = routeStopDs.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName + " = " + tabRoute.TabPages[i].Tag.ToString();
					if (dvRouteStopDs.Count == 0)
					{
						//this would mean that there weren't any cities or zip codes in the selection and no 
						//stops have been defined
						RouteDataset.DeliveryRouteLoadRow oRouteLoadRow;
						oRouteLoadRow = _routeTabHelper.RouteInformation.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.TabPages[i].Tag.ToString()));
						if (oRouteLoadRow != null)
						{
							// Names are separated by spaces, so the result ends with a trailing
							// space.
							empty.Append(tabRoute.TabPages[i].Text + " ");
						}
					}
				}
			}
			return empty;
		}

		/// <summary>
		/// refreshes all routes
		/// </summary>
		private void RefreshRoutes()
		{
			// Detached while the tabs are cleared and rebuilt; otherwise every Clear and Add would
			// raise a selection change and redraw half-built routes.
			tabRoute.SelectedIndexChanged -= new System.EventHandler(tabRoute_SelectedIndexChanged);

			RouteDataset dsRoute = _routeTabHelper.RouteInformation;
			RouteStopDataset dsRouteStop = _routeTabHelper.RouteStops;

			// With no saved routes the existing tabs, including the "+" tab, are left as they are.
			if (dsRoute.DeliveryRouteLoad.Rows.Count != 0)
			{
				//remove all tabs
				tabRoute.TabPages.Clear();

				//reset the tabs array
				_routeTabHelper.TabOrigins = new ArrayList();
					
				//re-add all tabs
				_routeTabHelper.AddTab(dsRoute,dsRouteStop);
                
				//Add the + tab
				_routeTabHelper.AddNewRouteTab();
			}

			tabRoute.SelectedIndexChanged += new System.EventHandler(tabRoute_SelectedIndexChanged);

            // Repopulates the selected route without redrawing the map.
            _routeTabHelper.TabClickNoDraw();

            //Determine if the route is complete or not. The user will only be able to print if it is complete.
            RouteDataset.DeliveryRouteLoadRow routeRow = null;
            if (tabRoute.SelectedTab.Tag != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
            {
                routeRow = _routeTabHelper.RouteInformation.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
            }
            // A completed route locks editing, but this method never unlocks one, so a route that
            // is not complete keeps whatever state it had before.
            if (routeRow != null && routeRow.COMPLETE_IND == 1) //COMPLETE_IND is non nullable
            {
                RouteEditable(false);
            }
        }

		/// <summary>
		/// returns a boolean based upon whether the user has selected
		/// exactly one row
		/// </summary>
		private bool IsOneRowSelected()
		{
			int rowsSelected=0;

			for (int i=0;i < grdOrders.BindingContext[grdOrders.DataSource,grdOrders.DataMember].Count;i++)
			{
				if (grdOrders.IsSelected(i))
				{
					rowsSelected ++;
				}
				// Stops counting as soon as a second selected row is found.
				if (rowsSelected > 1)
				{
					return false;
				}
			}

			//returns false when no rows are selected
			if (rowsSelected == 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// This method returns whether the vertical scroll bar of the control is visible
		/// </summary>
		/// <param name="aControl">the control whose child controls are checked</param>
		private bool IsScrollBarVisible(Control aControl)
		{				
			foreach (Control childControl in aControl.Controls)
			{
				// Only the first VScrollBar child counts; returns false if there is none.
				if ( childControl.GetType().Equals( typeof(System.Windows.Forms.VScrollBar) ) )	return childControl.Visible;
			}

			return false;
		}

        /// <summary>
        /// Gets the optimization type from the selected route
        /// defaults to time.
        /// </summary>
        private int GetOptimizationType()
        {
            try
            {
                // 1 is the fallback used when the route has no type stored, and also when reading
                // the type fails.
                int OptimizationType = 1;

                if (tabRoute.SelectedTab.Tag.ToString() != null && tabRoute.SelectedTab.Tag.ToString() != string.Empty)
                {
                    RouteDataset routeInfo = _routeTabHelper.RouteInformation;
                    RouteDataset.DeliveryRouteLoadRow routeRow;
                    routeRow = routeInfo.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
                    if (routeRow != null && !routeRow.IsOPTIMIZATION_TYP_IDNull())
                    {
                        OptimizationType = routeRow.OPTIMIZATION_TYP_ID;
                    }
                }

                return OptimizationType;
            }
            catch (Exception err)
            {
                Common.Log.Write(LogLevel.ERROR, "Error obtaining optimization type for the route, therefore returning as quickest time", err);
                return 1;
            }
            
        }

		/// <summary>
		/// Sets the panel containing tree to front.
		/// Sets the dockstyle to fill.
		/// This will present a much larger view for 
		/// the order tree
		/// </summary>
		private void ExpandTreeView()
		{
			pnlLeftPane.BringToFront();
			pnlLeftPane.Dock = DockStyle.Fill;
		}

		private void EnableControl(Control control, bool enable)
		{
			if ( control != null ) control.Enabled = enable;
		}

		#endregion Private Methods

		#region Delegates

		private delegate void loadSavedDataDelegate(object[] data);
		private delegate void loadOrdersDelegate();
		private delegate void loadDataDelegate(object data);

		#endregion Delegates
	}
}

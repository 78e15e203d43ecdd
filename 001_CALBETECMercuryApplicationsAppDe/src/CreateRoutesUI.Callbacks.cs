/*
 * Receives the results of the asynchronous web-service calls made by the route-creation form and
 * applies them to the UI, plus two helpers: one gathers order tags from the order tree and one
 * starts manifest printing. Each callback first checks _closing and drops the result if it is set.
 * Otherwise it moves to the UI thread with Invoke when InvokeRequired, then passes the data to a
 * populate or merge method. On failure it logs an error description, shows a message box and
 * usually re-enables the controls. The save and complete merges update the route and stop datasets
 * held by _routeTabHelper, report the outcome, and set _isRouteCreated and the callee-routing
 * flags. Printing runs PrintManifest, then RoutingWorker.LoadItems, LoadItemsCallback,
 * PopulateOrderItems and finally PrintRouteManifest.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.Resources;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using System.Collections;
using C1.Win.C1FlexGrid;
using CALBETEC.Mercury.Common;
using System.Diagnostics;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal partial class CreateRoutesUI : Form
	{
		#region Event Handling

		/// <summary>
		/// Collects the Tag values of the orders under the selected tree node as comma-separated
		/// text. It returns only the orders whose icon is RoutedOrder or RoutedOrderHighPriority, and gives every
		/// order it looks at through allOrdersInNode. A root node (an origin) covers all of its
		/// direct children. A child node is only counted when it has exactly one child itself, or
		/// when its parent has exactly one child. In any other case both strings come back empty.
		/// </summary>
		private string AddedToRoute(ref TreeNode selectedNode, out string allOrdersInNode)
		{
			// Each match is added with a trailing comma and space, and the last two characters are
			// cut off after the branches. So two matching orders tagged 101 and 102 give "101,
			// 102".
			string addedOrders = string.Empty;
			allOrdersInNode = string.Empty;
			//find out if an origin node or a order node was selected
            if (selectedNode.Parent == null)
			{

				//For each node in the set of nodes
				foreach (TreeNode childNode in selectedNode.Nodes)
				{
					// Only RoutedOrder and RoutedOrderHighPriority icons count as already added to a route. Every
					// child is still appended to allOrdersInNode whatever its icon.
					if (childNode.ImageIndex == (short)TreeIcon.RoutedOrder
                        || childNode.ImageIndex == (short)TreeIcon.RoutedOrderHighPriority)
					{
						// Counted orders are also added to allOrdersInNode below, so every entry
						// in the returned string also appears in allOrdersInNode.
						addedOrders += childNode.Tag.ToString() + ", ";
					}
					allOrdersInNode += childNode.Tag.ToString() + ", ";
				}
			}
			else if (selectedNode.Nodes.Count == 1)
			{
				// The (int) and (short) casts both end up as int comparisons against ImageIndex,
				// so the two forms test the same thing.
				if (selectedNode.ImageIndex == (int)TreeIcon.RoutedOrder || selectedNode.ImageIndex == (short)TreeIcon.RoutedOrderHighPriority)
				{
					// Only this one node is counted here. Its single child is not looked at, so
					// for a non-root node the result holds at most one tag.
					addedOrders += selectedNode.Tag.ToString() + ", ";
				}
				allOrdersInNode += selectedNode.Tag.ToString() + ", ";
			}
			else if (selectedNode.Parent.Nodes.Count == 1)
			{
				// Because selectedNode is passed by ref, this reassignment also moves the caller's
				// variable to the parent. After the call the caller sees the parent node, not the
				// node that was clicked.
				selectedNode = selectedNode.Parent;
				if (selectedNode.ImageIndex == (int)TreeIcon.RoutedOrder || selectedNode.ImageIndex == (short)TreeIcon.RoutedOrderHighPriority)
				{
					addedOrders += selectedNode.Tag.ToString() + ", ";
				}
				allOrdersInNode += selectedNode.Tag.ToString() + ", ";
			}

			// Trimming only when the string is non-empty keeps Substring from getting a negative
			// length. When nothing matched, an empty string comes back unchanged.
			if (addedOrders.Length > 0)
				addedOrders = addedOrders.Substring(0, addedOrders.Length - 2);
			if (allOrdersInNode.Length > 0)
				allOrdersInNode = allOrdersInNode.Substring(0, allOrdersInNode.Length - 2);

			return addedOrders;
		}

		/// <summary>
		/// Print the manifest for the selected route
		/// </summary>
		private void PrintManifest()
		{
			// Holds one invoice ID string per stop row of the selected route, in the row order of
			// the stop table.
			ArrayList stops = new ArrayList();
			// The selected tab index picks the route whose stop details the helper returns.
			RouteStopDataset routeStops = _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex);
			foreach (RouteStopDataset.DeliveryRouteStopLoadRow stop in routeStops.DeliveryRouteStopLoad.Rows)
			{
				stops.Add(stop.INVOICE_ID.ToString());
			}

            //Load the set of items
            RoutingWorker routeWorker = new RoutingWorker();
            // Printing is finished in LoadItemsCallback once LoadItems reports its result. The
            // manifest needs the item data that this call fetches for the collected invoice IDs.
            routeWorker.LoadItems(stops, new AsynchronousCallback(this.LoadItemsCallback));
		}

        /// <summary>
        /// This method is Asynchronous call and gets invoked by the web service once it gets the results
        /// </summary>
        private void LoadItemsCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Each MercuryException, whether thrown below or coming from PopulateOrderItems
            // through Invoke, is reported with the print-manifest message. Any other exception
            // gets the generic unknown-error text.
            try
            {
                // When the form is closing, the result is dropped without any message, so nothing
                // touches controls that are being disposed.
                if (!_closing)
                {
                    if (success)
                    {
                        // The callback may run on a worker thread. Invoke runs PopulateOrderItems
                        // on the UI thread and waits for it, and any exception it throws comes
                        // back here. data[0] is the item dataset.
                        if (InvokeRequired)
                            this.Invoke(new loadDataDelegate(this.PopulateOrderItems), new object[] { data[0] });
                        else
                            PopulateOrderItems(data[0]);
                    }
                    else
                    {
                        // The failure is thrown so that it falls into the catch below. That catch
                        // shows the print-manifest text, and this load-item text only reaches the
                        // log through ex.
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadItemData));
                    }
                }
            }
            catch (MercuryException ex)
            {
                // Unlike the save, complete and load callbacks, this handler does not call
                // EnableControls.
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorPrintManifest);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                if (InvokeRequired)
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                else
                    Common.DisplayMessageBox(this, strMessage, this.Text);
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                else
                    Common.DisplayMessageBox(this, strMessage, this.Text);

            }
        }

        /// <summary>
        /// Runs on the UI thread. It casts the loaded items, finds the route row for the selected
        /// tab, and passes both to the helper to print.
        /// </summary>
        private void PopulateOrderItems(object data)
        {
            // The cast throws InvalidCastException if data is not an ItemDataset. That exception
            // is outside the try below, so it reaches LoadItemsCallback's general catch.
            ItemDataset orderItems = (CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.ItemDataset)data;
            RouteDataset routeInfo = _routeTabHelper.RouteInformation;
            RouteDataset.DeliveryRouteLoadRow selectedRoute;
            // The selected tab's Tag holds the ROUTE_ID as text. int.Parse throws when the text is
            // not numeric, and that also happens before the try below.
            selectedRoute = routeInfo.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
            // When no route row matches the tab's ID, nothing is printed and no message is shown.
            if (selectedRoute != null)
            {
                Common.Log.Write(LogLevel.Debug, "CreateRoutesUI: Calling the PrintRouteManifest method in the RouteHelper...");
                try
                {
                    // The configuration flag PrintDeliveryBarCodeManifest is passed straight
                    // through to the helper with the delivery date and store name.
                    _routeTabHelper.PrintRouteManifest(selectedRoute, _deliveryDate, _storeName, orderItems, Common.Configuration.PrintDeliveryBarCodeManifest);
                }
                catch (MercuryException ex)
                {
                    // A MercuryException is shown with its own message and is not logged. Other
                    // exceptions are logged and shown with the generic unknown-error text.
                    Common.DisplayMessageBox(this, ex.Message, this.Text);
                }
                catch (Exception ex) //unknown error
                {
                    string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                    Common.Log.Write(LogLevel.Error, strMessage, ex);
                    Common.DisplayMessageBox(this, strMessage, this.Text);

                }
            }
        }

        /// <summary>
        /// This method is Asynchronous call and gets invoked by the web service once it gets the results
        /// </summary>
        private void SaveRouteCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Same pattern as the load callbacks, except that the whole data array is handed to
            // MergeSavedData.
            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        // Wrapping data in a new object[] makes Invoke pass the array as one
                        // argument, so MergeSavedData gets the array itself rather than its
                        // elements spread out.
                        if (InvokeRequired)
                            this.Invoke(new loadSavedDataDelegate(this.MergeSavedData), new object[] { data });
                        else
                            MergeSavedData(data);
                    }
                    else
                    {
                        // Both catch blocks re-enable the controls after showing the message. When
                        // _closing is set, neither runs, and the controls are left as they are.
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute));
                    }
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
        }

        /// <summary>
        /// data[0] must be a RouteDataset and data[1] a RouteStopDataset. Both replace the helper's
        /// current datasets before the tabs are rebuilt, and the outcome is reported afterwards.
        /// </summary>
        private void MergeSavedData(object[] data)
        {
            try
            {
                // displayError gathers errors from both datasets. strMessage collects the IDs of
                // failed routes that still have a tab.
                bool displayError = false;
                string strMessage = string.Empty;
                DataRow[] dr;
                RouteDataset.DeliveryRouteLoadRow currentRoute;
                // A wrong type in either slot throws InvalidCastException, which the general catch
                // reports as an unknown error.
                RouteDataset routeDS = (RouteDataset)data[0];
                RouteStopDataset routeStopDS = (RouteStopDataset)data[1];

                // Refresh the route information
                _routeTabHelper.RouteInformation = routeDS;
                // Both datasets are assigned before RefreshRoutes runs, so the rebuilt tabs
                // reflect the saved data rather than the old data.
                _routeTabHelper.RouteStops = routeStopDS;

                //track the route tab in focus
                int selectedIndex = tabRoute.SelectedIndex;

                // RefreshRoutes rebuilds the tabs and can change the selection, so the index saved
                // above is restored right after.
                RefreshRoutes();

                //set the selected index.
                tabRoute.SelectedIndex = selectedIndex;

                // Check for errors
                if (routeDS.HasErrors)
                {
                    displayError = true;
                    // GetErrors returns only the route rows flagged with errors. A row's ROUTE_ID
                    // is added to strMessage only when a tab with the same Tag exists, and the IDs
                    // are joined with nothing between them.
                    dr = routeDS.DeliveryRouteLoad.GetErrors();
                    foreach (DataRow currentRow in dr)
                    {
                        currentRoute = (RouteDataset.DeliveryRouteLoadRow)currentRow;
                        foreach (TabPage currentTab in tabRoute.TabPages)
                        {
                            if (currentTab.Tag.ToString() == currentRoute.ROUTE_ID.ToString())
                            {
                                strMessage += currentRoute.ROUTE_ID.ToString();
                                break;
                            }
                        }
                    }
                }
                // Stop-table errors set the flag but add no route IDs, so the message then carries
                // only the generic save-error text.
                if (routeStopDS.HasErrors)
                {
                    displayError = true;
                }

                //check if some error has occurred.
                if (!displayError)
                {
                    // Shown only when neither dataset has errors. _isRouteCreated then stays true
                    // for the rest of the form's life.
                    Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgRouteSaved), this.Text);
                    if (!_isRouteCreated)
                        _isRouteCreated = true;

                    //flag the save for callee routing when no error has occurred.
                    if (CaleeRoutingProgress)
                    {
                        // userClickSaveBtn is set only after an error-free save while
                        // CaleeRoutingProgress is true.
                        userClickSaveBtn = true;
                    }
                }
                else
                {
                    string errorMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                    Common.Log.Write(LogLevel.Error, errorMessage);
                    // The route IDs from strMessage go on a new line under the generic save-error
                    // description. Only that description is written to the log.
                    Common.DisplayMessageBox(this, errorMessage + "\n" + strMessage, this.Text);
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                Common.DisplayMessageBox(this, strMessage, this.Text);
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                Common.DisplayMessageBox(this, strMessage, this.Text);
            }
            finally
            {
                // The finally re-enables the controls on every path, including exceptions and
                // datasets with errors, so SaveRouteCallback's success path does not need to.
                EnableControls(true);
            }
        }

        /// <summary>
        /// Same pattern as SaveRouteCallback. MergeCompletedData takes the data array but does not
        /// read it, and works on the helper's current datasets instead.
        /// </summary>
        private void CompleteRouteCallback(bool success, AsynchronousError error, params object[] data)
        {
            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        if (InvokeRequired)
                            this.Invoke(new loadSavedDataDelegate(this.MergeCompletedData), new object[] { data });
                        else
                            MergeCompletedData(data);
                    }
                    else
                    {
                        // A failed completion reports the save-route error text, both here and in
                        // the catch blocks.
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute));
                    }
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
        }

        /// <summary>
        /// Marks the selected route complete and accepts its stop changes. The finally then decides
        /// whether to close the form, remove the tab or unlock the route.
        /// </summary>
        private void MergeCompletedData(object[] data)
        {
            // Declared outside the try so that the finally can see which route was completed. It
            // stays null when the route dataset had errors or no row matched the tab's ID.
            RouteDataset.DeliveryRouteLoadRow currentRoute = null;

            try
            {
                bool displayError = false;
                RouteDataset routeDS = _routeTabHelper.RouteInformation;
                RouteStopDataset routeStopDS = _routeTabHelper.RouteStops;


                //Mark the routes that have been completed and data tables have been accepted
                string routeId = tabRoute.SelectedTab.Tag.ToString();

                // Check for errors
                if (!routeDS.HasErrors)
                {
                    // COMPLETE_IND is set to 1 and AcceptChanges commits the row, so the row no
                    // longer counts as a pending change in the dataset.
                    currentRoute = _routeTabHelper.RouteInformation.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(routeId));
                    if (currentRoute != null)
                    {
                        currentRoute.COMPLETE_IND = 1;
                        currentRoute.AcceptChanges();
                    }
                }

                // Sort the data
                routeStopDS.DeliveryRouteStopLoad.DefaultView.Sort = routeStopDS.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;

                // Check for errors
                if (!routeStopDS.HasErrors)
                {
                    // This is the table's DefaultView, so the RowFilter set here stays in place
                    // after the method returns. Other code reading DefaultView will see only this
                    // route's stops, sorted by STOP_NUMBER.
                    DataView routeStops = routeStopDS.DeliveryRouteStopLoad.DefaultView;
                    routeStops.RowFilter = routeStopDS.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName + "=" + routeId;
                    routeStops.Sort = routeStopDS.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;
                    // Each stop of the selected route is committed with AcceptChanges. Stops of
                    // other routes keep their pending changes.
                    for (int cnt = 0; cnt < routeStops.Count; cnt++)
                    {
                        RouteStopDataset.DeliveryRouteStopLoadRow routeStop = (RouteStopDataset.DeliveryRouteStopLoadRow)routeStops[cnt].Row;
                        routeStop.AcceptChanges();
                    }
                }

                //Re-populate any routes in the UI
                _routeTabHelper.PopulateList(tabRoute.SelectedIndex);

                // Check for errors
                if (routeDS.HasErrors)
                {
                    // Errors are checked again after the accept steps. Either dataset having
                    // errors skips the success actions.
                    displayError = true;
                }
                if (routeStopDS.HasErrors)
                {
                    displayError = true;
                }

                //check if some error occurred.
                if (!displayError)
                {
                    // The completed route is locked against editing only when neither dataset has
                    // errors.
                    RouteEditable(false);
                    //mark the route as created.
                    if (!_isRouteCreated)
                        _isRouteCreated = true;

                    //flag the completion for callee routing when no error has occurred.
                    if (CaleeRoutingProgress)
                    {
                        // userClickCompleteBtn is set only after an error-free completion while
                        // CaleeRoutingProgress is true.
                        userClickCompleteBtn = true;
                    }
                }
                else
                {
                    string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                    Common.Log.Write(LogLevel.Error, strMessage);
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                Common.DisplayMessageBox(this, strMessage, this.Text);
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);
                Common.DisplayMessageBox(this, strMessage, this.Text);
            }
            finally
            {
                //Get the dataset and select the rows that are not completed
                RouteDataset newRouteDims = _routeTabHelper.RouteInformation;
                // The finally re-reads the helper's datasets so that it runs even after an
                // exception in the try.
                RouteStopDataset newRouteStopDims = _routeTabHelper.RouteStops;

                // routeComplete stays true only when every route row has COMPLETE_IND equal to 1.
                // An empty route table also leaves it true.
                bool routeComplete = true;
                foreach (DataRow row in newRouteDims.DeliveryRouteLoad.Rows)
                {
                    // The cell is unboxed as short, so the COMPLETE_IND column must hold short
                    // values. Incomplete routes are skipped for the GPX step.
                    if ((short)row["COMPLETE_IND"] != 1)
                    {
                        routeComplete = false;
                        continue;
                    }
                    int iRouteID = int.Parse(row["ROUTE_ID"].ToString());
                    // A GPX file is built only when GPS devices are licensed, and only for the
                    // route just completed. Routes that were already complete are passed over.
                    if (Common.Configuration.GPSDeviceLicensed)
                    {
                        if (currentRoute != null && currentRoute.ROUTE_ID == iRouteID)
                            _routeTabHelper.BuildGPX(iRouteID, newRouteStopDims);
                    }
                }


                //Close the form if all the routes are completed and the 
                //selected route was completed.
                if (currentRoute != null && routeComplete != false)
                {
                    // Reached only when all routes are complete. Closing the form at that point
                    // ends the route-creation session.
                    if (currentRoute.COMPLETE_IND == 1)
                    {
                        Common.Log.Write(LogLevel.Debug, "CreateRoutesUI: Exiting the CreateRoutesUI screen...");
                        
                            this.Close();
                    }
                    else
                        RouteEditable(true);
                    
                }
                else
                {   //Remove only the selected tab when there are more than one tabs present.
                    
                        // With other routes still open, only the selected tab is removed, and only
                        // if its route was just marked complete. For example, finishing route 2 of
                        // 3 while 1 and 3 are open removes tab 2 and keeps the form open.
                        if (currentRoute != null && currentRoute.COMPLETE_IND == 1)
                            tabRoute.TabPages.Remove(tabRoute.SelectedTab);
                    
                }

                // Runs on every path, including after Close has been called above.
                EnableControls(true);
            }
        }

        /// <summary>
        /// This method is Asynchronous call and gets invoked by the web service once it gets the results
        /// </summary>
        private void LoadStoreCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Loads the origin store. On success data[0] goes to PopulateOriginStore, and any
            // failure shows the load-order error and re-enables the controls.
            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        if (InvokeRequired)
                            this.Invoke(new loadDataDelegate(this.PopulateOriginStore), new object[] { data[0] });
                        else
                            PopulateOriginStore(data[0]);
                    }
                    else
                    {
                        // A failed call is turned into a MercuryException so that it shares the
                        // catch below with exceptions thrown by PopulateOriginStore.
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder));
                    }
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
        }

        /// <summary>
        /// This method is Asynchronous call and gets invoked by the web service once it gets the results
        /// </summary>
        private void LoadZonesCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Loads the zones. On success data[0] goes to DisplayZones, and failure shows the
            // load-zones error and re-enables the controls.
            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        if (InvokeRequired)
                            this.Invoke(new loadDataDelegate(this.DisplayZones), new object[] { data[0] });
                        else
                            DisplayZones(data[0]);
                    }
                    else
                    {
                        // The same description is used again in the catch. Either way the user
                        // sees one load-zones message.
                        string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadZonesMIF);
                        throw new MercuryException(strMessage);
                    }
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadZonesMIF);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
        }

        /// <summary>
        /// This method is Asynchronous call and gets invoked by the web service once it gets the results
        /// </summary>
        private void LoadRoutesCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Loads the orders and any saved route. On success data[0] goes to
            // PopulateOrdersAndSavedRoute, and failure shows the load-route error and re-enables
            // the controls.
            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        if (InvokeRequired)
                            this.Invoke(new loadDataDelegate(this.PopulateOrdersAndSavedRoute), new object[] { data[0] });
                        else
                            PopulateOrdersAndSavedRoute(data[0]);
                    }
                    else
                    {
                        string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadRoute);
                        throw new MercuryException(strMessage);
                    }
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadRoute);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                    EnableControls(true);
                }
            }
        }

        /// <summary>
        /// This method is Asynchronous call and gets invoked by the web service once it gets the results
        /// </summary>
        private void LoadAddZoneCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Loads the orders for an added zone. Unlike the other load callbacks, it re-enables
            // the controls in its finally, on success as well as failure and even when _closing is
            // set.
            try
            {
                if (!_closing)
                {
                    if (success)
                    {
                        if (InvokeRequired)
                            this.Invoke(new loadDataDelegate(this.PopulateZoneOrders), new object[] { data[0] });
                        else
                            PopulateZoneOrders(data[0]);
                    }
                    else
                    {
                        // The failure is reported with the load-order error text, the same text as
                        // LoadStoreCallback.
                        throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder));
                    }
                }
            }
            catch (MercuryException ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                }
            }
            catch (Exception ex)
            {
                string strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, strMessage, ex);

                //decide if we should call invoke
                if (InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, strMessage, this.Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, this.Text);
                }
            }
            finally
            {
                //decide if we should call invoke
                if (InvokeRequired)
                {
                    // Invoke is needed here too, because the finally may run on the worker thread
                    // that delivered the result.
                    this.Invoke(new EnableControlsDelegate(EnableControls), new object[] { true });
                }
                else
                {
                    EnableControls(true);
                }
            }
        }

		#endregion

	}
}

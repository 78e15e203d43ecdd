using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// The route builder's handlers of the order tree, the map, the route tab menu and the buttons.
	/// </summary>
	internal partial class CreateRoutesUI : System.Windows.Forms.Form
	{
		#region Fields

		/// <summary>
		/// The route being completed, alone in its dataset and marked complete, and its stops. They
		/// are held while the route's manifest prints and sent to the service afterwards.
		/// </summary>
		private RouteDataset _routeToComplete;
		private RouteStopDataset _stopsToComplete;

		#endregion

		#region Order tree events

		/// <summary>
		/// Zooms the map to the order selected in the tree. A details line stands for its order, so
		/// moving between an order and its details line does not zoom again.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void trvOrders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode orderNode = e.Node;
			if (orderNode == null)
			{
				return;
			}
			if (orderNode.Parent != null && orderNode.GetNodeCount(false) == 0)
			{
				orderNode = orderNode.Parent;
			}

			if (orderNode != _lastNode)
			{
				_lastNode = orderNode;
				ZoomOrder(orderNode);
			}
		}

		/// <summary>
		/// While Ctrl is held, a click on an order in the tree (or on its pushpin) picks the order for
		/// adding to the route instead of only selecting it.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void trvOrders_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.Control)
			{
				_controlKeyPressed = true;
			}
		}

		/// <summary>
		/// Letting Ctrl go ends picking orders by clicking.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void trvOrders_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (!e.Control)
			{
				_controlKeyPressed = false;
			}
		}

		/// <summary>
		/// A Ctrl+click on an order picks it for adding to the route, or drops it when it is picked
		/// already (TreeViewHelper.SelectNodesToAdd); on a zone it does so for every order of the zone.
		/// The node under the mouse is used, because the click can be raised before the tree moves
		/// its selection.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void trvOrders_Click(object sender, System.EventArgs e)
		{
			try
			{
				MouseEventArgs mouseArgs = e as MouseEventArgs;
				if (_controlKeyPressed && _orderListHelper != null
					&& (mouseArgs == null || mouseArgs.Button == MouseButtons.Left))
				{
					TreeNode node = trvOrders.GetNodeAt(trvOrders.PointToClient(Control.MousePosition));
					if (node != null)
					{
						// A details line stands for its order.
						if (node.Parent != null && node.GetNodeCount(false) == 0)
						{
							node = node.Parent;
						}
						Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the SelectNodesToAdd method in the TreeViewHelper...");
						_orderListHelper.SelectNodesToAdd(node);
					}
				}
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
		}

		/// <summary>
		/// Starts dragging an order or a zone out of the tree; grdOrders_DragDrop adds it to the
		/// route of the selected tab when it is dropped on the stop grid.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void trvOrders_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			if (e.Button == MouseButtons.Left && e.Item is TreeNode)
			{
				trvOrders.SelectedNode = (TreeNode)e.Item;
				trvOrders.DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}

		#endregion

		#region Map events

		/// <summary>
		/// Keeps whether Ctrl is held for this click on the map (shift state 2), so that the
		/// selection change that follows picks the clicked order for adding to the route.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void axMappoint_BeforeClick(object sender, AxMapPoint._IMappointCtrlEvents_BeforeClickEvent e)
		{
			_controlKeyPressed = ((e.shift & 2) == 2);
		}

		/// <summary>
		/// Selecting an order's pushpin on the map selects the order in the tree, and with Ctrl held
		/// also picks the order for adding to the route (or drops it). A pushpin's name starts with
		/// the order's USER_REFERENCE followed by COMMAND_DELIMITER. AfterSelect is detached meanwhile,
		/// so the map stays on the pushpin. Other selections (the origin, shapes) are left alone.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void axMappoint_SelectionChange(object sender, AxMapPoint._IMappointCtrlEvents_SelectionChangeEvent e)
		{
			try
			{
				MapPoint.Pushpin pushpin = e.pNewSelection as MapPoint.Pushpin;
				if (pushpin == null)
				{
					return;
				}
				int position = pushpin.Name.IndexOf(COMMAND_DELIMITER);
				if (position <= 0)
				{
					return;
				}
				string userReference = pushpin.Name.Substring(0, position).Trim();

				foreach (TreeNode nodeZone in trvOrders.Nodes)
				{
					foreach (TreeNode nodeOrder in nodeZone.Nodes)
					{
						if (nodeOrder.Tag != null && nodeOrder.Tag.ToString().Trim() == userReference)
						{
							if (_controlKeyPressed && _orderListHelper != null)
							{
								_orderListHelper.SelectNodesToAdd(nodeOrder);
							}

							trvOrders.AfterSelect -= new System.Windows.Forms.TreeViewEventHandler(this.trvOrders_AfterSelect);
							try
							{
								trvOrders.SelectedNode = nodeOrder;
								nodeOrder.EnsureVisible();
								_lastNode = nodeOrder;
							}
							finally
							{
								trvOrders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvOrders_AfterSelect);
							}
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Common.Log.Write(LogLevel.WARN, ex);
			}
		}

		/// <summary>
		/// Zooms the map to an order of the tree; a details line stands for its order and a zone for
		/// its first order. An order whose address was placed on the map (its MAPPED_STATUS is not one
		/// of the non-mapped icons) is zoomed to by that address; any other order, and the order
		/// standing for a zone, by the most precise of postal code, state and city.
		/// </summary>
		/// <param name="node">The tree node; nothing happens for null</param>
		private void ZoomOrder(TreeNode node)
		{
			try
			{
				if (node == null)
				{
					return;
				}

				bool zoneSelected = false;
				if (node.Parent == null)
				{
					if (node.Nodes.Count == 0)
					{
						return;
					}
					node = node.Nodes[0];
					zoneSelected = true;
				}
				else if (node.GetNodeCount(false) == 0)
				{
					node = node.Parent;
				}

				DataRow[] rows = _selectedOrders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + EscapeFilterValue(node.Tag.ToString().Trim()) + "'");
				if (rows.Length == 0)
				{
					return;
				}
				OrderDataset.DeliveryOrderLoadRow orderRow = (OrderDataset.DeliveryOrderLoadRow)rows[0];

				// The MAPPED column is added when the pushpins are created, which is after the tree
				// is first filled.
				bool mapped = false;
				if (_selectedOrders.DeliveryOrderLoad.Columns.Contains(MAPPED_STATUS) && !orderRow.IsNull(MAPPED_STATUS))
				{
					string mappedStatus = orderRow[MAPPED_STATUS].ToString();
					mapped = mappedStatus != ((int)TreeIcon.NonMappedOrder).ToString()
						&& mappedStatus != ((int)TreeIcon.NonMapedOrderHighPriority).ToString();
				}

				string zoomRegion = string.Empty;
				if (mapped && !zoneSelected && !orderRow.IsADDRESSNull() && orderRow.ADDRESS.Trim() != string.Empty)
				{
					zoomRegion = orderRow.ADDRESS.Replace("\n", " ").Trim() + " " + orderRow.CITY_NAME.Trim() + " "
						+ orderRow.STATE_NAME.Trim() + " " + orderRow.POSTAL_CODE.Trim();
				}
				else if (orderRow.POSTAL_CODE.Trim() != string.Empty)
				{
					zoomRegion = orderRow.POSTAL_CODE.Trim();
				}
				else if (orderRow.STATE_NAME.Trim() != string.Empty)
				{
					zoomRegion = orderRow.STATE_NAME.Trim();
				}
				else
				{
					zoomRegion = orderRow.CITY_NAME.Trim();
				}

				if (zoomRegion != string.Empty)
				{
					Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the Zoom method in the MapViewHelper...");
					_mapHelper.Zoom(zoomRegion);
				}
			}
			catch (Exception ex)
			{
				Common.Log.Write(LogLevel.WARN, ex);
			}
		}

		#endregion

		#region Route tab menu events

		/// <summary>
		/// Deletes the route of the selected tab once the user confirms the warning: its stops are
		/// taken off, its orders go back to not routed in the tree and on the map, and the deletion
		/// reaches the service with the next save. The "New Route" tab holds no route.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void mniDelete_Click(object sender, System.EventArgs e)
		{
			if (_routeTabHelper == null || tabRoute.SelectedIndex < 0 || tabRoute.SelectedIndex == tabRoute.TabPages.Count - 1)
			{
				return;
			}

			try
			{
				DialogResult result = Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgWarnDeleteTab),
					this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (result != DialogResult.OK)
				{
					return;
				}

				EnableControls(false);
				int optimizationType = GetOptimizationType();
				// The stops are read before the route goes, so that the icons of their orders can be
				// set back afterwards.
				RouteStopDataset routeStops = _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex);

				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the DeleteRoute method in the RouteHelper...");
				_routeTabHelper.DeleteRoute(optimizationType);

				foreach (RouteStopDataset.DeliveryRouteStopLoadRow stop in routeStops.DeliveryRouteStopLoad.Rows)
				{
					OrderDataset.DeliveryOrderLoadRow order = _routeTabHelper.Orders.DeliveryOrderLoad.FindByINVOICE_NO(stop.INVOICE_ID);
					if (order != null)
					{
						_orderListHelper.ChangeIcon(order);
					}
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorDeleteRoute);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				EnableControls(true);
			}
		}

		/// <summary>
		/// Chooses the origin of the route of the selected tab.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void mniOrigin_Click(object sender, System.EventArgs e)
		{
			SelectOrigin(false);
		}

		#endregion

		#region Button events

		/// <summary>
		/// Chooses the origin of the route of the selected tab and keeps it as the default origin,
		/// which every new route starts from.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdOrigin_Click(object sender, System.EventArgs e)
		{
			SelectOrigin(true);
		}

		/// <summary>
		/// Takes the selected stop off the route once the user confirms; its order goes back to not
		/// routed (RouteHelper.DeleteClick).
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdRemoveOrder_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (!IsRouteStopSelected())
				{
					return;
				}

				DialogResult result = Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteDeleteStop),
					this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if (result == DialogResult.Yes)
				{
					EnableControls(false);
					Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the DeleteClick method in the RouteHelper...");
					_routeTabHelper.DeleteClick();
				}
			}
			catch (MercuryException ex)
			{
				Common.Log.Write(LogLevel.ERROR, ex.Message, ex);
				Common.DisplayMessageBox(this, ex.Message, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				EnableControls(true);
			}
		}

		/// <summary>
		/// Moves the selected stop one place up (a pool zone's stops move together,
		/// RouteHelper.MoveUpClick) and keeps it selected.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdStopMoveUp_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (IsRouteStopSelected())
				{
					EnableControls(false);
					string userReference = GetSelectedStopReference();
					Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the MoveUpClick method in the RouteHelper...");
					_routeTabHelper.MoveUpClick();
					SelectStop(userReference);
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorMoveStopUp);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				EnableControls(true);
			}
		}

		/// <summary>
		/// Moves the selected stop one place down (a pool zone's stops move together,
		/// RouteHelper.MoveDownClick) and keeps it selected.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdStopMoveDown_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (IsRouteStopSelected())
				{
					EnableControls(false);
					string userReference = GetSelectedStopReference();
					Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the MoveDownClick method in the RouteHelper...");
					_routeTabHelper.MoveDownClick();
					SelectStop(userReference);
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorMoveStopDown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				EnableControls(true);
			}
		}

		/// <summary>
		/// Opens AddOrderUI over the route of the selected tab: each order number entered there is
		/// loaded and added to the route, the tree and the map. The orders it added are kept in
		/// _ordersAdded, so that a refresh loads them again although they are not in the zones shown.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdAddOrder_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (_routeTabHelper == null)
				{
					return;
				}
				if (invoiceList == null)
				{
					invoiceList = new StringBuilder();
				}

				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Loading the AddOrderUI screen...");
				AddOrderUI addOrder = new AddOrderUI(_mapHelper, _routeTabHelper, tabRoute, _orderListHelper,
					_selectedOrders, _storeID, _deliveryDate, invoiceList);
				addOrder.ShowDialog(this);
				this.Activate();

				_ordersAdded = _ordersAdded + addOrder.OrderAdded;
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorAddOrder);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
		}

		/// <summary>
		/// Prints the manifest of the route of the selected tab (PrintManifest loads the items of its
		/// stops and prints through RouteHelper.PrintRouteManifest).
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdPrintManifest_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (GetSelectedRoute() == null
					|| _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex).DeliveryRouteStopLoad.Count == 0)
				{
					Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.CreateRouteErrorPrintEmptyRoute), this.Text);
					return;
				}

				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PrintManifest method...");
				PrintManifest();
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorPrintManifest);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
		}

		/// <summary>
		/// Completes the route of the selected tab and hands it to the driver. RouteDetailsUI takes
		/// the driver, the truck, the start mileage and what to print; the driver and the departure
		/// time go on the route, the directions and the manifest print as asked, and the route alone
		/// is saved as complete (CompleteRouteCallback and MergeCompletedData, which writes the GPX
		/// file when a GPS device is licensed and closes the builder once every route is complete).
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdCompleteRoute_Click(object sender, System.EventArgs e)
		{
			bool completing = false;
			try
			{
				RouteDataset.DeliveryRouteLoadRow route = GetSelectedRoute();
				if (route == null
					|| _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex).DeliveryRouteStopLoad.Count == 0)
				{
					Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.CreateRouteErrorCompleteEmptyRoute), this.Text);
					return;
				}

				RouteDetails details = new RouteDetails();
				details.name = route.ROUTE_NAME;
				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Loading the RouteDetailsUI screen...");
				RouteDetailsUI routeDetails = new RouteDetailsUI(details);
				routeDetails.SetNoMap(!_includeMap);
				routeDetails.ShowDialog(this);
				this.Activate();
				if (!routeDetails.Result)
				{
					return;
				}

				EnableControls(false);

				// The manifest and the GPX file read the driver from the route; Truck Return reads the
				// driver id and the start mileage.
				route.DRIVER_NAME = details.user_Name;
				route.USER_ID = details.user_ID.ToString();
				route.DRIVER_ID = details.driverID;
				route.TRUCK_ID = details.truckID;
				route.START_MILEAGE = details.startMileage;
				route.TRUCK_DEPART_DATETIME = DateTime.Now;
				route.PUBLISH_IND = Convert.ToInt16(details.downloadToPhone);

				// Only this route and its stops are sent, marked complete, because MergeCompletedData
				// accepts the changes of this route alone; the other routes keep theirs for the next
				// save. The stops are copied with their changes and the other routes' stops taken
				// out; a merge would match renumbered stops by their old numbers and drop some.
				_routeToComplete = new RouteDataset();
				_routeToComplete.DeliveryRouteLoad.ImportRow(route);
				_routeToComplete.DeliveryRouteLoad[0].COMPLETE_IND = (short)ROUTE_COMPLETE;
				_stopsToComplete = (RouteStopDataset)_routeTabHelper.RouteStops.Copy();
				foreach (DataRow stop in new ArrayList(_stopsToComplete.DeliveryRouteStopLoad.Rows))
				{
					DataRowVersion version = stop.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
					if ((int)stop[_stopsToComplete.DeliveryRouteStopLoad.ROUTE_IDColumn, version] != route.ROUTE_ID)
					{
						_stopsToComplete.DeliveryRouteStopLoad.Rows.Remove(stop);
					}
				}

				if (details.printDirections)
				{
					try
					{
						Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PrintDirections method in the MapViewHelper...");
						_mapHelper.PrintDirections();
					}
					catch (Exception ex)
					{
						string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorPrintDirections);
						Common.Log.Write(LogLevel.ERROR, errMsg, ex);
						Common.DisplayMessageBox(this, errMsg, this.Text);
					}
				}

				if (details.printManifest)
				{
					// The manifest is printed for the selected tab, which completing removes, so the
					// route is sent once its manifest has printed (CompleteRouteItemsCallback).
					ArrayList stops = new ArrayList();
					foreach (RouteStopDataset.DeliveryRouteStopLoadRow stop in _stopsToComplete.DeliveryRouteStopLoad.Rows)
					{
						if (stop.RowState != DataRowState.Deleted)
						{
							stops.Add(stop.INVOICE_ID.ToString());
						}
					}
					RoutingWorker itemWorker = new RoutingWorker();
					itemWorker.LoadItems(stops, new AsynchronousCallback(this.CompleteRouteItemsCallback));
				}
				else
				{
					SaveCompletedRoute();
				}
				completing = true;
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorCompleteRoute);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				// Once the route is on its way, the callbacks enable the controls again.
				if (!completing)
				{
					_routeToComplete = null;
					_stopsToComplete = null;
					EnableControls(true);
				}
			}
		}

		/// <summary>
		/// Optimizes the route of the selected tab on the map (OptimizeRouteUI, quickest time or
		/// shortest distance) and renumbers its stops in the order the map gives them
		/// (RouteHelper.ReorderDataGridAfterOptimize). Without the map there is nothing to optimize
		/// on; the button stays disabled then, and a click that gets through does nothing.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdOptimize_Click(object sender, System.EventArgs e)
		{
			MapViewHelper mapViewHelper = _mapHelper as MapViewHelper;
			if (mapViewHelper == null || _routeTabHelper == null)
			{
				return;
			}

			try
			{
				int stopCount = _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex).DeliveryRouteStopLoad.Count;
				if (stopCount == 0)
				{
					Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.CreateRouteErrorOptimizeEmptyRoute), this.Text);
					return;
				}
				if (stopCount == 1)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteErrorRouteHasSingleStop), this.Text);
					return;
				}

				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Loading the OptimizeRouteUI screen...");
				OptimizeRouteUI optimizeRoute = new OptimizeRouteUI(GetOptimizationType(), mapViewHelper, stopCount);
				optimizeRoute.ShowDialog(this);
				this.Activate();

				if (!optimizeRoute.Cancel)
				{
					EnableControls(false);
					Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the ReorderDataGridAfterOptimize method in the RouteHelper...");
					ArrayList stopList = _mapHelper.GetActiveStops(new StringBuilder(), string.Empty);
					_routeTabHelper.ReorderDataGridAfterOptimize(stopList);
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorOptimizeRoute);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				EnableControls(true);
			}
		}

		/// <summary>
		/// Closes the builder; CreateRoutesUI_Closing offers to save unsaved routes.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Adds the orders picked in the tree or on the map (Ctrl+click), or else the order selected
		/// in the tree, to the route of the selected tab, as the Add Route menu item does. With
		/// nothing picked and a zone selected, the user is told that only single orders are added.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdAddToRoute_Click(object sender, System.EventArgs e)
		{
			if (_orderListHelper == null)
			{
				return;
			}
			if (_orderListHelper.GetSelectedOrders().Count == 0)
			{
				Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgSingleOrderOnly), this.Text);
				return;
			}
			mniAddRoute_Click(sender, e);
		}

		/// <summary>
		/// Adds the orders of one more zone to the tree and the map: the zones are loaded, the user
		/// picks one that is not shown yet (AddZone), and its orders follow (LoadAddZoneCallback).
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdAddZones_Click(object sender, System.EventArgs e)
		{
			try
			{
				EnableControls(false);
				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadZone method in the ZoneCreationWorker...");
				ZoneCreationWorker zoneWorker = new ZoneCreationWorker();
				zoneWorker.LoadZone(new AsynchronousCallback(this.LoadZonesToAddCallback));
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.AddZoneErrorLoadZone);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
		}

		/// <summary>
		/// Saves every route with its stops (SaveRouteCallback, MergeSavedData). Routes without stops
		/// are named and nothing is saved.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (_routeTabHelper == null)
				{
					return;
				}

				RouteDataset routeDataset = _routeTabHelper.RouteInformation;
				RouteStopDataset routeStops = _routeTabHelper.RouteStops;
				StringBuilder sb = GetEmptyRoutes();
				if (sb.Length != 0)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgRoutesNotSaved) + "\n" + sb, this.Text);
					return;
				}

				EnableControls(false);
				// Routes and stops are sent sorted by ROUTE_ID, as on closing.
				DataView dv = routeDataset.DeliveryRouteLoad.DefaultView;
				dv.Sort = routeDataset.DeliveryRouteLoad.ROUTE_IDColumn.ColumnName;
				dv = routeStops.DeliveryRouteStopLoad.DefaultView;
				dv.Sort = routeStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName;

				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the Save method in the RouteWorker by passing the RouteDataset and the RouteStopDataset...");
				_routeWorker.Save(routeDataset, routeStops, false, new AsynchronousCallback(SaveRouteCallback));
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
		}

		/// <summary>
		/// Reloads the orders of the zones shown (RefreshData; the saved routes screen asks first).
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		private void cmdRefresh_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the RefreshData method...");
				RefreshData();
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// The items of the route being completed are in: its manifest is printed (LoadItemsCallback
		/// runs PopulateOrderItems on the UI thread and waits for it), then the route is sent.
		/// </summary>
		private void CompleteRouteItemsCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				LoadItemsCallback(success, error, data);
				if (InvokeRequired)
					this.Invoke(new MethodInvoker(this.SaveCompletedRoute));
				else
					SaveCompletedRoute();
			}
			catch (Exception ex)
			{
				Common.Log.Write(LogLevel.Error, Common.GetErrorDescription(ClientUIError.CreateRouteErrorCompleteRoute), ex);
			}
		}

		/// <summary>
		/// This method is Asynchronous call and gets invoked by the web service once it gets the results
		/// </summary>
		private void LoadZonesToAddCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				if (!_closing)
				{
					if (success)
					{
						if (InvokeRequired)
							this.Invoke(new loadDataDelegate(this.AddZone), new object[] { data[0] });
						else
							AddZone(data[0]);
					}
					else
					{
						throw new MercuryException(Common.GetErrorDescription(ClientUIError.AddZoneErrorLoadZone));
					}
				}
			}
			catch (MercuryException ex)
			{
				string strMessage = Common.GetErrorDescription(ClientUIError.AddZoneErrorLoadZone);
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

		#endregion

		#region Class methods

		/// <summary>
		/// Opens RouteOriginUI on the origin of the selected route and, on OK, stores the choice on
		/// the route and draws it (AddOriginToRouteAndUpdate). With saveAsDefault the choice also
		/// becomes the default origin of new routes (SaveDefaultOrigin); a route without stops then
		/// starts the dialog from the default, and only the default changes, since its first stops
		/// take the default origin. Without saveAsDefault a route without stops has nothing to hold
		/// an origin yet, and the user is told so.
		/// </summary>
		/// <param name="saveAsDefault">true to keep the choice as the default origin</param>
		private void SelectOrigin(bool saveAsDefault)
		{
			try
			{
				if (_routeTabHelper == null || tabRoute.SelectedIndex < 0)
				{
					return;
				}

				bool routeEmpty = GetSelectedRoute() == null
					|| _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex).DeliveryRouteStopLoad.Count == 0;
				if (routeEmpty && !saveAsDefault)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgEmptyRouteOrigin), this.Text);
					return;
				}

				// The dialog works on a copy, so Cancel leaves the route's origin as it was.
				RouteOrigin origin = new RouteOrigin();
				if (routeEmpty)
				{
					LoadDefaultOrigin(origin);
				}
				else
				{
					origin.OriginAddress = _routeTabHelper.Origin.OriginAddress;
					origin.StoreID = _routeTabHelper.Origin.StoreID;
					origin.noneSelected = _routeTabHelper.Origin.noneSelected;
				}

				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Loading the RouteOriginUI screen...");
				RouteOriginUI routeOrigin = new RouteOriginUI(origin);
				routeOrigin.ShowDialog(this);
				this.Activate();
				if (!routeOrigin.OkSelected)
				{
					return;
				}

				if (saveAsDefault)
				{
					Origin option = Origin.None;
					if (origin.OriginAddress.Address1 != null)
					{
						option = Origin.Other;
					}
					else if (origin.StoreID != 0)
					{
						option = Origin.Store;
					}
					SaveDefaultOrigin(origin, option);
				}

				if (!routeEmpty)
				{
					_routeTabHelper.Origin = origin;
					AddOriginToRouteAndUpdate();
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorAddOrigin);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
		}

		/// <summary>
		/// Sends the route being completed with its stops (CompleteRouteCallback).
		/// </summary>
		private void SaveCompletedRoute()
		{
			try
			{
				if (_closing || _routeToComplete == null)
				{
					return;
				}
				Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the Save method in the RouteWorker to complete the route...");
				_routeWorker.Save(_routeToComplete, _stopsToComplete, false, new AsynchronousCallback(CompleteRouteCallback));
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorCompleteRoute);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
				EnableControls(true);
			}
			finally
			{
				_routeToComplete = null;
				_stopsToComplete = null;
			}
		}

		/// <summary>
		/// Lets the user pick a zone that the tree does not show yet, then loads its orders. The zone
		/// is also marked in _zoneList, so that a refresh loads it again.
		/// </summary>
		/// <param name="data">The zones (ZoneDataset)</param>
		private void AddZone(object data)
		{
			bool loading = false;
			try
			{
				ZoneDataset zones = (ZoneDataset)data;

				// The zones shown in the tree are not offered again.
				StringBuilder shownZones = new StringBuilder();
				foreach (TreeNode zoneNode in trvOrders.Nodes)
				{
					if (shownZones.Length != 0)
					{
						shownZones.Append(",");
					}
					shownZones.Append(int.Parse(zoneNode.Tag.ToString()));
				}
				DataView zoneView = zones.DeliveryZoneLoad.DefaultView;
				if (shownZones.Length != 0)
				{
					zoneView.RowFilter = "NOT (" + zones.DeliveryZoneLoad.DELIVERY_ZONE_IDColumn.ColumnName + " IN (" + shownZones + "))";
				}

				object zoneID = ChooseZoneToAdd(zoneView);
				if (zoneID == null)
				{
					return;
				}

				string zone = zoneID.ToString();
				bool listed = false;
				foreach (string[] zoneInfo in _zoneList)
				{
					if (zoneInfo[1] == zone)
					{
						zoneInfo[0] = true.ToString();
						listed = true;
					}
				}
				if (!listed)
				{
					_zoneList.Add(new string[] { true.ToString(), zone });
				}

				ArrayList zoneIDList = new ArrayList();
				zoneIDList.Add(zone);
				DrawZones(zoneIDList);

				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadOrder method in Route Worker by passing the zone to add...");
				RoutingWorker zoneOrderWorker = new RoutingWorker();
				zoneOrderWorker.LoadOrder(zoneIDList, _deliveryDate, _storeID, _designedOnly, _priorityIDList,
					new AsynchronousCallback(LoadAddZoneCallback));
				loading = true;
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorAddZones);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				Common.DisplayMessageBox(this, errMsg, this.Text);
			}
			finally
			{
				// While the orders load, LoadAddZoneCallback enables the controls again.
				if (!loading)
				{
					EnableControls(true);
				}
			}
		}

		/// <summary>
		/// Shows the zones to choose from in a drop-down list and returns the DELIVERY_ZONE_ID picked,
		/// or null when the user cancels or picks none (the latter is told to pick one).
		/// </summary>
		/// <param name="zoneView">The zones offered</param>
		private object ChooseZoneToAdd(DataView zoneView)
		{
			Form zoneDialog = new Form();
			Label lblZone = new Label();
			ComboBox cboZone = new ComboBox();
			Button cmdOk = new Button();
			Button cmdCancel = new Button();
			HelpProvider zoneHelp = new HelpProvider();
			try
			{
				lblZone.Text = "Zone:";
				lblZone.Location = new Point(12, 18);
				lblZone.Size = new Size(48, 20);

				cboZone.DropDownStyle = ComboBoxStyle.DropDownList;
				cboZone.Location = new Point(64, 15);
				cboZone.Size = new Size(220, 21);

				cmdOk.Text = "OK";
				cmdOk.DialogResult = DialogResult.OK;
				cmdOk.Location = new Point(128, 52);
				cmdOk.Size = new Size(75, 23);

				cmdCancel.Text = "Cancel";
				cmdCancel.DialogResult = DialogResult.Cancel;
				cmdCancel.Location = new Point(209, 52);
				cmdCancel.Size = new Size(75, 23);

				zoneDialog.Text = cmdAddZones.Text.Replace("&", "");
				zoneDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				zoneDialog.StartPosition = FormStartPosition.CenterParent;
				zoneDialog.MaximizeBox = false;
				zoneDialog.MinimizeBox = false;
				zoneDialog.ShowInTaskbar = false;
				zoneDialog.ClientSize = new Size(296, 87);
				zoneDialog.Controls.Add(lblZone);
				zoneDialog.Controls.Add(cboZone);
				zoneDialog.Controls.Add(cmdOk);
				zoneDialog.Controls.Add(cmdCancel);
				zoneDialog.AcceptButton = cmdOk;
				zoneDialog.CancelButton = cmdCancel;
				// Bound once the list is on the dialog, which gives it the binding context.
				cboZone.DataSource = zoneView;
				cboZone.DisplayMember = "ZONENAMECODE";
				cboZone.ValueMember = "DELIVERY_ZONE_ID";
				DeliveryApplicationBase.SetHelpKeyword(zoneDialog, zoneHelp, DeliveryHelpIds.AddZone);

				if (zoneDialog.ShowDialog(this) != DialogResult.OK)
				{
					return null;
				}
				this.Activate();
				if (cboZone.SelectedValue == null)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.AddOrderMsgSelectZone), this.Text);
					return null;
				}
				return cboZone.SelectedValue;
			}
			finally
			{
				zoneDialog.Dispose();
			}
		}

		/// <summary>
		/// The route row of the selected tab, or null for a tab that holds no route yet.
		/// </summary>
		private RouteDataset.DeliveryRouteLoadRow GetSelectedRoute()
		{
			if (_routeTabHelper == null || tabRoute.SelectedTab == null || tabRoute.SelectedTab.Tag == null
				|| tabRoute.SelectedTab.Tag.ToString() == string.Empty)
			{
				return null;
			}
			return _routeTabHelper.RouteInformation.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
		}

		/// <summary>
		/// Whether exactly one stop of the route is selected in the stop grid; tells the user when the
		/// route is empty or not one stop is selected.
		/// </summary>
		private bool IsRouteStopSelected()
		{
			if (_routeTabHelper == null || grdOrders.DataSource == null
				|| grdOrders.BindingContext[grdOrders.DataSource, grdOrders.DataMember].Count == 0)
			{
				Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteErrorRouteEmpty), this.Text);
				return false;
			}
			if (!IsOneRowSelected())
			{
				Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop), this.Text);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The USER_REFERENCE of the stop selected in the stop grid, or an empty string.
		/// </summary>
		private string GetSelectedStopReference()
		{
			DataView stopView = grdOrders.DataSource as DataView;
			if (stopView != null)
			{
				for (int i = 0; i < stopView.Count; i++)
				{
					if (grdOrders.IsSelected(i))
					{
						return stopView[i]["USER_REFERENCE"].ToString();
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Selects the stop of an order in the stop grid, which is bound afresh after every move.
		/// </summary>
		/// <param name="userReference">The order's USER_REFERENCE</param>
		private void SelectStop(string userReference)
		{
			DataView stopView = grdOrders.DataSource as DataView;
			if (stopView != null && userReference != string.Empty)
			{
				for (int i = 0; i < stopView.Count; i++)
				{
					if (stopView[i]["USER_REFERENCE"].ToString() == userReference)
					{
						grdOrders.CurrentRowIndex = i;
						// Moving the current row can leave another row selected as well.
						for (int j = 0; j < stopView.Count; j++)
						{
							grdOrders.UnSelect(j);
						}
						grdOrders.Select(i);
						break;
					}
				}
			}
		}

		#endregion
	}
}

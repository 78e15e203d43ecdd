/*
 * Loads delivery orders and zone outlines through asynchronous workers, manages route tabs and
 * their origins, and adds single orders to the current route. RetrieveOrders and RefreshData start
 * an order load whose callback stores the result in _selectedOrders and runs PopulateOrders on the
 * UI thread; on failure the callbacks show a message and re-enable the controls. Long operations
 * call EnableControls(false) first and EnableControls(true) when they finish, and _ignoreEnable
 * can make both calls do nothing. AddOrderToRoute runs after an order lookup and, when the order
 * is new, merges it into _routeTabHelper, _selectedOrders and _orderListHelper before numbering
 * its stops and redrawing the map through _mapHelper.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Windows.Forms;

using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;


namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for CreateRoutesUI.
	/// </summary>
	internal partial class CreateRoutesUI : System.Windows.Forms.Form
	{
		#region Data Access
		/// <summary>
		/// Calls the worker class to get the order information.
		/// </summary>
		/// <param name="zoneList">An arraylist of zone ids</param>
		protected virtual void RetrieveOrders(ArrayList zoneList, DateTime delivDate, int storeID, bool designedOnly)
		{
			// call worker to load the orders
			Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadOrder method in Route Worker by passing the zone list...");
			// A storeID of zero selects the overload without a store argument, and any other value
			// is passed on. Both overloads report back to LoadOrderCallback.
			if (storeID != 0)
			{
				_routeWorker.LoadOrder(zoneList, delivDate, storeID, designedOnly, _priorityIDList, new AsynchronousCallback(LoadOrderCallback));
			}
			else
			{
				_routeWorker.LoadOrder(zoneList, delivDate, designedOnly, _priorityIDList, new AsynchronousCallback(LoadOrderCallback));
			}
		}
		/// <summary>
		/// Retrieves the data from the worker class
		/// </summary>
		/// <param name="success">bool value stating if the world class executed successfully</param>
		/// <param name="error">AsynchronousError object</param>
		/// <param name="data">orderList object</param>
		protected void LoadOrderCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				// When the form is closing, the loaded data is dropped and no message is shown.
				if(!_closing)
				{
					if(success)
					{
						// data[0] must be an OrderDataset; if the cast fails, the general
						// Exception handler below reports an unknown error.
						_selectedOrders = (OrderDataset)data[0];
						OrderDataset.DeliveryOrderLoadDataTable dt = _selectedOrders.DeliveryOrderLoad;
						Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PopulateOrders method of CreateRoutesUI...");
						// The worker may call back on a non-UI thread, so PopulateOrders is
						// marshalled to the UI thread with Invoke, which waits until it finishes.
						if (this.InvokeRequired)
						{
							loadOrdersDelegate routeDel=new loadOrdersDelegate(PopulateOrders);
							this.Invoke(routeDel);
						}
						else
							PopulateOrders();
					}
					else
					{
						// A failed load is thrown as a MercuryException so it takes the same path
						// as other Mercury errors: log, message box, re-enable controls.
						throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder));
					}
				}
			}
			catch (MercuryException exception)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				// The message box and the re-enable are each marshalled in turn, so the controls
				// come back only after the user closes the message.
				if(this.InvokeRequired)
				{
					DelegateMessageBox messageDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(messageDelegate, new object[] {this, errorString, this.Text});
					EnableControlsDelegate enableCtrlDelegate = new EnableControlsDelegate(EnableControls);
					this.Invoke(enableCtrlDelegate, new object[] {true});
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);		
					EnableControls(true);
				}
			}
			catch (Exception exception)
			{
				// Any other exception gets the generic unknown-error text but the same recovery.
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				if(this.InvokeRequired)
				{
					DelegateMessageBox messageDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(messageDelegate, new object[] {this, errorString, this.Text});
					EnableControlsDelegate enableCtrlDelegate = new EnableControlsDelegate(EnableControls);
					this.Invoke(enableCtrlDelegate, new object[] {true});
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);		
					EnableControls(true);
				}
			}
		}
		#endregion		
		
		#region Class methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer components are disposed only on an explicit dispose. The base form is
			// disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Populates the form controls based on the route data.
		/// </summary>
		/// <param name="routeTabHelper">RouteHelper object having the currently loaded information.</param>
		protected virtual void PopulateRoutes(RouteHelper routeTabHelper)
		{
		}

		/// <summary>
		/// Calls the worker class to get the zone information
		/// </summary>
		/// <param name="selectedZones">An arraylist of selected zoneIds</param>
		protected void DrawZones(ArrayList selectedZones)
		{
			// Zone drawing depends on configuration; when it is off, no MIF load starts and
			// LoadZonesCallback is not called.
			if (Common.Configuration.DrawZoneInCreateRoute)
			{
				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadMIF method in Route Worker by passing the zone list...");
				_zoneWorker.LoadMIF(selectedZones, new AsynchronousCallback(LoadZonesCallback));
			}
		}

		
		/// <summary>
		/// Creates a new tab on the route screen associated with the selected route in the treeview control.
		/// </summary>
		/// <param name="routeData">RouteDataSet having the route information.</param>
		protected virtual void CreateTabs(RouteDataset routeData)
		{
			try
			{
				int newSuffix = 0;
				// Finds the next free route number from names whose second whitespace-separated
				// word is numeric. For example, "Route 3", "Route 7" and "North" leave newSuffix
				// at 7, and the new tab is named "Route 8". With no numbered names, the new tab is
				// "Route 1".
				for (int i = 0; i<routeData.DeliveryRouteLoad.Rows.Count; i++)
				{
					string[] name = routeData.DeliveryRouteLoad[i].ROUTE_NAME.Split();
					// Because of the && short-circuit, int.Parse runs only after IsNumber has
					// accepted the text.
					if (name.Length > 1 && _routeTabHelper.IsNumber(name[1]) && newSuffix < int.Parse(name[1]))
					{
						newSuffix = int.Parse(name[1]);
					}
				}
				newSuffix ++;

				// The helper's route data is replaced with a new, empty RouteDataset before the
				// tab is added.
				_routeTabHelper.RouteInformation = new RouteDataset();
				_routeTabHelper.AddTab("Route " + newSuffix);
			}
			catch (MercuryException ex)
			{
				// Only MercuryException is caught here; other exceptions reach the caller.
				Common.Log.Write(LogLevel.ERROR, ex.Message, ex);
				Common.DisplayMessageBox(this, ex.Message, this.Text);
				EnableControls(true);
			}
		}
		#endregion
		
		#region GUI events

		/// <summary>
		/// Calls the RouteHelper to refresh the grid data
		/// </summary>
		protected virtual void RefreshData()
		{
			// Controls are disabled before the asynchronous load starts, and this method does not
			// re-enable them itself.
			EnableControls(false);
			// The orders that are not yet routed are captured before the order data is reloaded.
			this._notAddedToRoute=_orderListHelper.GetNonRoutedOrders();
			ArrayList zoneIDList = new ArrayList();
			//Get the selected zone ids
			for (int i = 0; i < _zoneList.Count; i ++)
			{
				// Each _zoneList entry is a string pair: [0] is a boolean text flag for selection
				// and [1] is the zone id. Only selected ids are collected. Convert.ToBoolean
				// throws a FormatException for text other than "True" or "False".
				string[] zoneInfo = (string[])_zoneList[i];
				if (Convert.ToBoolean(zoneInfo[0]) == true)
				{
					zoneIDList.Add(zoneInfo[1]);
				}
			}

			DrawZones(zoneIDList);
			// Each refresh creates a new RoutingWorker. Unlike RetrieveOrders, it always uses the
			// overload that takes the store, even when _storeID is zero.
			_routeWorker = new RoutingWorker();
			_routeWorker.LoadOrder(zoneIDList, _deliveryDate, _storeID, _designedOnly,
									_priorityIDList, new AsynchronousCallback(RefreshOrderCallback));
		}
		/// <summary>
		/// Calls the RouteHelper to refresh the grid data
		/// </summary>
		protected virtual void RefreshDataZoneChange()
		{
			// Does the same as RefreshData, with the non-routed orders captured before the
			// controls are disabled.
			_notAddedToRoute=_orderListHelper.GetNonRoutedOrders();
			EnableControls(false);
			ArrayList zoneIDList = new ArrayList();
			//Get the selected zone ids
			for (int i = 0; i < _zoneList.Count; i ++)
			{
				string[] zoneInfo = (string[])_zoneList[i];
				if (Convert.ToBoolean(zoneInfo[0]) == true)
				{
					zoneIDList.Add(zoneInfo[1]);
				}
			}
			
			DrawZones(zoneIDList);
			_routeWorker = new RoutingWorker();
			_routeWorker.LoadOrder(zoneIDList, _deliveryDate, _storeID, _designedOnly,
									_priorityIDList, new AsynchronousCallback(RefreshOrderCallback));

		}
		/// <summary>
		/// Event handler for the tab control click event. Redraws the route on the map based on the tab selection.
		/// </summary>
		/// <param name="sender">The event origin</param>
		/// <param name="e">Event class</param>
		protected void tabRoute_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Controls are disabled for the whole handler; the finally block turns them back
				// on whichever branch or error occurs.
				EnableControls(false);
				RouteDataset.DeliveryRouteLoadRow route = null;
				// SelectedIndex is -1 when no tab is selected, and then only the finally block
				// runs.
				if (tabRoute.SelectedIndex >= 0)
				{
					grdOrders.Refresh();
					
					RouteDataset routeDataset = _routeTabHelper.RouteInformation;
					// The tab's Tag holds the route id as text. An empty Tag marks a tab that has
					// no saved route, which goes to the default-origin branch below.
					if (tabRoute.SelectedTab.Tag.ToString() != null && tabRoute.SelectedTab.Tag.ToString() != String.Empty)
					{
						route = routeDataset.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));

						RouteOrigin origin = new RouteOrigin();
						// A route with no origin type code is marked as having no origin, and its
						// address fields are not read.
						if (route.IsORIGIN_ADDRESS_INDV_ORG_TYP_CDNull())
						{
							origin.noneSelected = true;
						}
						else
						{
							// Only non-null columns are copied, so missing parts of the address
							// keep the values RouteOrigin starts with.
							if (!route.IsORIGIN_ADDRESSNull())
							{
								origin.OriginAddress.Address1 = route.ORIGIN_ADDRESS;
							}
							if (!route.IsCITY_NAMENull())
							{
								origin.OriginAddress.City = route.CITY_NAME;
							}
							if (!route.IsSTATE_PROVINCE_NAMENull())
							{
								origin.OriginAddress.State = route.STATE_PROVINCE_NAME;
							}
							if (!route.IsZIP_CODENull())
							{
								origin.OriginAddress.PostalCode = route.ZIP_CODE;
							}
							if (!route.IsCOUNTRY_NAMENull())
							{
								origin.OriginAddress.Country = route.COUNTRY_NAME;
							}
							// StoreID is set only for the type code "S" with a non-null id. Other
							// codes leave it at its initial value.
							if (!route.IsORIGIN_ADDRESS_INDV_ORG_TYP_CDNull() && !route.IsORIGIN_ADDRESS_INDV_ORG_IDNull() && route.ORIGIN_ADDRESS_INDV_ORG_TYP_CD.Equals("S"))
							{
								origin.StoreID = route.ORIGIN_ADDRESS_INDV_ORG_ID;
							}
						}

						// The origin is stored on the helper before any drawing, so the branches
						// below and any later callback read the same origin.
						_routeTabHelper.Origin = origin;
						
						// Three cases: with an address line, the origin is drawn at once; with
						// only a non-zero store id, the store is loaded asynchronously first;
						// otherwise a plain tab click is handled.
						if (origin.OriginAddress.Address1 != null)
						{
							Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the DrawOrigin method in the MapViewHelper...");
							try
							{
								_routeTabHelper.HandleTabClick(origin.OriginAddress);
							}
							catch (MercuryException mercuryexception)
							{

								// A drawing error is shown as-is and not logged, and the rest of
								// the handler goes on.
								Common.DisplayMessageBox(this, mercuryexception.Message, this.Text);

							}
						}
						else if (origin.StoreID != 0)
						{
							// The flag is set before the asynchronous call, so it is already in
							// place when LoadStoreCallback runs.
							_handleTab = true;
							Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the LoadStore method in the CommonWorker by passing the StoreID...");
							_workerCommon.LoadStore(origin.StoreID, new AsynchronousCallback(LoadStoreCallback));
						}
						else
						{
							_routeTabHelper.TabClick();
						}
					}
					else
					{
						// A tab with no saved route uses the default origin and is always left
						// editable.
						LoadDefaultOrigin(_routeTabHelper.Origin);
						_routeTabHelper.TabClick();
						RouteEditable(true);
					}
				}				
			}
			catch (MercuryException exception)
			{
				// Both catch branches show the same draw-route error text; only the logged
				// exception differs.
				string errorString = Common.GetErrorDescription(ClientUIError.CreateRouteErrorDrawRoute);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				Common.DisplayMessageBox(this, errorString, this.Text);	
			}
			catch (Exception exception)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.CreateRouteErrorDrawRoute);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				Common.DisplayMessageBox(this, errorString, this.Text);	
			}
			finally
			{
				// This runs as soon as LoadStore has been started, so the controls can be enabled
				// again before the store load completes.
				EnableControls(true);
			}
		}

		protected void EnableControls(bool enable)
		{
			// When _ignoreEnable is true, nothing changes, not even the cursor.
			if(!_ignoreEnable)
			{
				cmdAddZones.Enabled = enable;
				cmdShowDetails.Enabled = enable;
				cmdAddToRoute.Enabled = enable;
				cmdStopMoveUp.Enabled = enable;
				cmdPrintMap.Enabled = enable;
				cmdStopMoveDown.Enabled = enable;
				cmdRemoveOrder.Enabled = enable;
				cmdPrintManifest.Enabled = enable;
				cmdCompleteRoute.Enabled = enable;
				cmdOptimize.Enabled = enable;
				cmdAddOrder.Enabled = enable;
				cmdSave.Enabled = enable;
				cmdRefresh.Enabled = enable;
				mniAddRoute.Enabled = enable;
				mniRename.Enabled = enable;
				mniDelete.Enabled = enable;
				mniOrigin.Enabled = enable;
				cmdOrigin.Enabled = enable;

				// Without a map, the map-dependent buttons stay off even when enable is true.
				if(!_includeMap)
				{
					cmdOptimize.Enabled = false;
					cmdShowDetails.Enabled = false;
					cmdAddToRoute.Enabled = false;
					cmdPrintMap.Enabled = false;
				}

				// For a tab holding a saved route, a completed route (COMPLETE_IND 1) is made
				// read-only on every call. An unfinished route is made editable only when
				// enabling, so disabling leaves it as it was.
				if(tabRoute.TabPages.Count != 0 &&
					!tabRoute.SelectedTab.Tag.ToString().Equals(String.Empty))
				{
					RouteDataset routeDataset = _routeTabHelper.RouteInformation;
					RouteDataset.DeliveryRouteLoadRow route = routeDataset.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
					if(route != null)
					{
						if(route.COMPLETE_IND == 1)
						{
							RouteEditable(false);
						}
						else if(enable)
						{
							RouteEditable(true);
						}
					}
				}
				// The wait cursor follows the disabled state and is reset when the controls are
				// enabled again.
				if(enable)
					this.Cursor = Cursors.Default;
				else
					this.Cursor = Cursors.WaitCursor;
			}
		}
		#endregion

		#region Overriden Methods

		protected override bool ProcessCmdKey(ref Message msg,Keys keyData)
		{
			// The key beside "1" is consumed by returning true, so no control or menu receives it;
			// every other key goes through the base handling.
			if (Keys.Oemtilde == keyData)
			{// not really tilde but tilde button on next to 1 key and will wotk for the ~ key
				return true;
			}
			else
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}
		#endregion

		#region Callbacks
		private void LoadAddOrderCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				// On success the returned order data goes to AddOrderToRoute on the UI thread. On
				// failure, the worker's error text is logged and a fixed add-order message is
				// shown.
				if(success)
				{
					if(this.InvokeRequired)
					{
						loadDataDelegate addOrderDel=new loadDataDelegate(AddOrderToRoute);
						this.Invoke(addOrderDel,new object[]{data[0]});
					}
					else
						AddOrderToRoute(data[0]);					
				}
				else
				{
					Common.Log.Write(LogLevel.ERROR, error.Description);
					Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder), this.Text);
				}
			}
			catch (MercuryException exception)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				if(this.InvokeRequired)
				{
					DelegateMessageBox messageDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(messageDelegate, new object[] {this, errorString, this.Text});
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			catch (Exception exception)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				if(this.InvokeRequired)
				{
					DelegateMessageBox messageDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(messageDelegate, new object[] {this, errorString, this.Text});
				}
				else
				{
					Common.DisplayMessageBox(this, errorString, this.Text);
				}
			}
			finally
			{
				// The finally block re-enables the whole form through Enabled, not through
				// EnableControls, and marshals the call when off the UI thread.
				if(this.InvokeRequired)
				{
					EnableControlDelegate enableControllDel=new EnableControlDelegate(EnableControl);
					this.Invoke(enableControllDel,new object[]{this,true});
				}
				else
					this.Enabled=true;
			}
		}

		#endregion

		#region Class methods

		/// <summary>
		/// Adds the order to the route - tab control and the map.
		/// </summary>
		/// <param name="data">The order dataset</param>
		private void AddOrderToRoute(object data)
		{
			// The lookup result decides the branch: one row adds a new order, several rows are
			// reported as ambiguous, and no rows fall back to the orders already loaded in
			// _selectedOrders, matched by _txtOrderNumber.
			OrderDataset order=(OrderDataset)data;
			int optType = GetOptimizationType();
			this.Enabled=true;
			// get the count of stops
			Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the GetRouteStopDetails method in RouteHelper...");
			// The highest stop number is the last row after an ascending sort, or 0 for an empty
			// route. For example, stops 1, 2 and 5 give 5, so the next order becomes stop 6.
			RouteStopDataset routeStopInfo = _routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex);
			DataView view = routeStopInfo.DeliveryRouteStopLoad.DefaultView;
			view.Sort = routeStopInfo.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName + " ASC";
			int stopNumber = 0;
			if (view.Count != 0)
			{
				stopNumber = ((RouteStopDataset.DeliveryRouteStopLoadRow)view[view.Count - 1].Row).STOP_NUMBER;
			}
					
			if (order.DeliveryOrderLoad.Rows.Count == 1)
			{
				// check if the orderid is already added to the route
				RouteStopDataset routeStopTemp = (RouteStopDataset)this._routeTabHelper.RouteStops.Copy();
				DataView viewOrder = routeStopTemp.DeliveryRouteStopLoad.DefaultView;
				string userReference = ((OrderDataset.DeliveryOrderLoadRow)order.DeliveryOrderLoad.Rows[0]).USER_REFERENCE;
				// For example, the reference O'Neil becomes the filter value 'O''Neil', so the
				// quote does not end the string early.
				viewOrder.RowFilter = routeStopTemp.DeliveryRouteStopLoad.USER_REFERENCEColumn.ColumnName + " = '" + EscapeFilterValue(userReference) + "'";				
				if (viewOrder.Count != 0)
				{
					// add the content to the tab
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.AddOrderMsgOrderRouted), this.Text);
					return;
				}
				// check if the order is already delivered
				if (((OrderDataset.DeliveryOrderLoadRow)order.DeliveryOrderLoad.Rows[0]).DELIVERED_IND == 1)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.OrderAlreadyDelivered), this.Text);
					return;
				}
				Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the CreatePushpins method in MapViewHelper...");
				// CreatePushpins returns text about addresses it could not place. Any such text is
				// shown, but the order is still added.
				StringBuilder result = this._mapHelper.CreatePushpins(order);
				if (result.Length != 0)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRoutePushpinAddress) + "\n" + result.ToString(), this.Text);
				}
				
				//  combine the datasets
				this._routeTabHelper.Orders.Merge(order);
				this._selectedOrders.Merge(order.DeliveryOrderLoad);
				Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the AddOrder method in the RouteHelper...");
				this._orderListHelper.AddOrders(order);
				ArrayList prioZones=new ArrayList();
			
				// The added order's zones are drawn on the map.
				foreach(OrderDataset.DeliveryOrderLoadRow row in order.DeliveryOrderLoad.Rows)
				{
					prioZones.Add(row.ZONE_ID);
				}
				Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the DrawZones method...");
				DrawZones(prioZones);
				try
				{
					// add a new tab on the tree control
					Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the AddTab method in the RouteHelper...");
					// If AddTab fails, the method returns, but the merges and pushpins above stay
					// in place.
					this._routeTabHelper.AddTab();
				}
				catch(MercuryException ex)
				{
					Common.DisplayMessageBox(this, ex.Message, this.Text);
					return;
				}
				
				// add the orders to the tab
				Common.Log.Write(LogLevel.INFO, "AddOrderUI: Adding the orders to the tab control...");
				
					
				// Each row gets the next stop number after the route's highest existing one.
				for (int i = 0; i<order.DeliveryOrderLoad.Rows.Count; i++)
				{
					stopNumber ++;					
					this._routeTabHelper.AddOrder(tabRoute.SelectedIndex, order.DeliveryOrderLoad[i].USER_REFERENCE.ToString(), stopNumber);
				}
				// update the tab order
				Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the PopulateList method in the RouteHelper...");
				this._routeTabHelper.PopulateList(tabRoute.SelectedIndex);
				// re-draw the route
				Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the DrawRoute method in MapViewHelper...");
				routeStopInfo = this._routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex);
				// A route that now has exactly one stop is drawn fresh with its origin. A longer
				// route gets the new stop added using the optimization type.
				if (routeStopInfo.DeliveryRouteStopLoad.Count == 1)
				{
					this._mapHelper.DrawRoute(routeStopInfo);
					this.AddOrigin();
				}
				else if (routeStopInfo.DeliveryRouteStopLoad.Count > 1)
				{
					this._mapHelper.AddNewStop(routeStopInfo, 1, optType);
				}
			
				// empty the txtOrderNumber
				this._txtOrderNumber = string.Empty;
								
			}
			else if (order.DeliveryOrderLoad.Rows.Count > 1)
			{
				// With several matching orders, nothing is added, and the stored order number is
				// kept.
				Common.Log.Write(LogLevel.WARN, "AddOrderUI: Ambiguities order Ids found for the given order ID");
				Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.AmbiguitieOrderIds), this.Text);
			}
			else
			{
				// No data found when downloaded for the given Order Id
				if (!this.IsAddedToRoute(this._txtOrderNumber.Trim()))
				{
					DataRow[] orders = _selectedOrders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + EscapeFilterValue(this._txtOrderNumber.Trim()) + "'");
					OrderDataset.DeliveryOrderLoadRow orderRow = null;
					if (orders.Length > 0)
					{
						orderRow = (OrderDataset.DeliveryOrderLoadRow)orders[0];
						try
						{
							// add a new tab on the tree control
							Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the AddTab method in the RouteHelper...");
							this._routeTabHelper.AddTab();
						}
						catch(MercuryException ex)
						{
							Common.DisplayMessageBox(this, ex.Message, this.Text);
							return;
						}
						//add the order to the tab
						Common.Log.Write(LogLevel.INFO, "AddOrderUI: Adding the orders to the tab control...");
						stopNumber ++;
						this._routeTabHelper.AddOrder(tabRoute.SelectedIndex, orderRow.USER_REFERENCE.ToString(), stopNumber);
						// update the tab order
						Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the PopulateList method in the RouteHelper...");
						this._routeTabHelper.PopulateList(tabRoute.SelectedIndex);
						// re-draw the route
						Common.Log.Write(LogLevel.INFO, "AddOrderUI: Calling the DrawRoute method in MapViewHelper...");
						routeStopInfo = this._routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex);
						if (routeStopInfo.DeliveryRouteStopLoad.Count == 1)
						{
							this._mapHelper.DrawRoute(routeStopInfo);
							this.AddOrigin();
						}
						else if (routeStopInfo.DeliveryRouteStopLoad.Count > 1)
						{
							this._mapHelper.AddNewStop(routeStopInfo, 1, optType);
						}
						// empty the txtOrderNumber
						this._txtOrderNumber = string.Empty;
						return;
					}
						// Data not loaded on the DOT
					else
					{
						// The typed number is not among the loaded orders either, so an add-order
						// error is shown.
						Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder), this.Text);
						return;
					}
				}
				else
				{
					// The order already has a route status other than 0, 2 or 3, so it is reported
					// as routed.
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.AddOrderMsgOrderRouted), this.Text);
				}
			}
		}

		/// <summary>
		/// Checks whether the order is already routed or not by checking the route status id
		/// </summary>
		/// <param name="orderID">Order ID of the order</param>
		/// <returns>True or False</returns>
		private bool IsAddedToRoute(string orderID)
		{
			// Only the first loaded order with this reference is checked. With no match, the
			// result is false.
			DataRow[] rows = _selectedOrders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + EscapeFilterValue(orderID) + "'");
			OrderDataset.DeliveryOrderLoadRow orderRow = null;
			if (rows.Length > 0)
			{
				orderRow = (OrderDataset.DeliveryOrderLoadRow)rows[0];
				// currently unrouted, pending, completed unrouted orders
				if (orderRow.ROUTE_STATUS_ID != 0 && orderRow.ROUTE_STATUS_ID != 2 && orderRow.ROUTE_STATUS_ID != 3)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Escapes a value for use inside a quoted data filter expression.
		/// </summary>
		/// <param name="value">The value to escape</param>
		/// <returns>The escaped value</returns>
		private static string EscapeFilterValue(string value)
		{
			// Null is returned unchanged; when it is joined into a filter string, it adds nothing,
			// so the filter compares against ''.
			if (value == null)
			{
				return value;
			}
			// Each single quote is doubled, which the DataTable filter syntax reads as one quote
			// inside a quoted string.
			return value.Replace("'", "''");
		}

		#endregion

		#region GUI Events

		private void CreateRoutesUI_Load(object sender, System.EventArgs e)
		{
            // Sets the help keyword used when help is requested on this form.
            DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.CreateRoutes);
		}

		private void cmdShowDetails_Click(object sender, System.EventArgs e)
		{
			Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the ToggleDetails method in the MapViewHelper...");
			// disbale the controls
			this.EnableControls(false);
			string showMessage = Common.GetMessageDescription(ClientUIMessage.CreateRouteShowDetails);
			// The button's own text holds the toggle state: if it shows the "show details"
			// message, details are shown and the text switches to "hide".
			if (cmdShowDetails.Text == showMessage)
			{
				// re-sizes the map
				_mapHelper.ToggleDetails(true);
				cmdShowDetails.Text = Common.GetMessageDescription(ClientUIMessage.CreateRouteHideDetails);
			}
			else
			{
				_mapHelper.ToggleDetails(false);
				cmdShowDetails.Text = Common.GetMessageDescription(ClientUIMessage.CreateRouteShowDetails);
			}
			
			// There is no try block, so an exception from ToggleDetails leaves the controls
			// disabled.
			EnableControls(true);
		}

		private void cmdPrintMap_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "CreateRoutesUI: Calling the PrintMap method in the MapViewHelper...");
				// The "printed" message appears only if PrintMap returns without throwing.
				_mapHelper.PrintMap();
				Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRoutePrintedMap), this.Text);
			}
			catch(MercuryException exception)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.CreateRouteErrorPrintMap);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				Common.DisplayMessageBox(this, errorString, this.Text);
			}
			catch (Exception exception)
			{
				string errorString = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorString, exception);
				Common.DisplayMessageBox(this, errorString, this.Text);
			}
		}
		#endregion
	}
}

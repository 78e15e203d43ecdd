using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// To view, add, edit and delete the Routes - and Route Stops.
	/// </summary>
	internal class RouteHelper
	{
		private IMapViewHelper _mapHelper;

		private const string ROUTE_MANIFEST_TEMPLATE = "\\RouteManifestTemplate.xls";
		private System.Windows.Forms.DataGrid _orderList;
		private System.Windows.Forms.TabControl _routingInfoTab;

		private TreeViewHelper _treeHelper;
		private OrderDataset _orders;
		private RouteDataset _routeData;
		private RouteStopDataset _routeStops;		//This dataset has both the current route info and saved route stops
		private ArrayList _tabData;			//To store origin and store ID
		private DateTime _deliveryDate;
		private int _routeCount;
		private int _storeID;
		private bool _returnToCaller;
		private const string CURRENT_DATE_COL = "B1"; 
		private const string DELIVERY_DATE_COL = "D2"; 
		private const string TRUCK_DEPARTURE_COL = "F3"; 
		private const string TRUCK_COL = "F1"; 
		private const string TRIP_NUMBER_COL = "F2"; 
		private const string CURRENT_TIME_COL = "B2"; 
		private const string STORE_COL = "B3"; 
		private const string STOP_COL = "A";
		private const string ZONE_COL = "B";
		private const string ORDER_COL = "C";
		private const string RECEPIENT_DETAILS_COL = "D";
		private const string DESCRIPTION_COL = "E";
		private const string DELIV_INSTRUCTIONS_COL = "F";
		private const string NEW_ROUTE_TAB_CAPTION = "New Route";
		private const string STORE_ORIGIN = "S";
		private const int ROUTED_ORDER = 1;
		private const int ROUTED_ORDER_HIGH_PRIORITY = 10;
		private const string NEW_ADDRESS_ORIGIN = "J";
		private const string GPS_DATA = "\\GPSdata";
		private const string GPS_EXTENSION = ".gpx";

		/// <summary>
		/// Constructor for the RouteHelper class (called when 'Resume Route' functionality is selcted).
		/// </summary>
		/// <param name="listOrders">DataGrid that displays the list of orders</param>
		/// <param name="tabRoutingInfo">Tabstrip object that holds the routing info</param>
		/// <param name="mapHelper">Mapview helper object</param>
		/// <param name="treeHelper">TreeView helper object</param>
		/// <param name="orders">A dataset containing the saved orders</param>
		/// <param name="routeInfo">A dataset containing the saved routes</param>
		/// <param name="delivDate">The delivery date to which the saved routes belong</param>
		/// <param name="storeID">The EDS id of the store</param>
		internal RouteHelper(System.Windows.Forms.DataGrid listOrders, TabControl tabRoutingInfo, IMapViewHelper mapHelper, 
												TreeViewHelper treeHelper, OrderDataset orders, RouteDataset routeInfo, DateTime delivDate, int storeID)
		{
			_tabData = new ArrayList();
			_mapHelper = mapHelper;
			_orderList = listOrders;
			_routingInfoTab = tabRoutingInfo;
			_treeHelper = treeHelper;
			_orders = orders;
			_deliveryDate = delivDate;
			_routeData = routeInfo;
			_routeStops = new RouteStopDataset();
			_storeID = storeID;
			//We will check the routes that were saved and set route count to the highest value
			this.UpdateRouteCount();
		}

		/// <summary>
		/// Constructor for the RouteHelper class (called when 'Resume Route' functionality is not selcted).
		/// </summary>
		/// <param name="listOrders">DataGrid that displays the list of orders</param>
		/// <param name="tabRoutingInfo">Tabstrip object that holds the routing info</param>
		/// <param name="mapHelper">Mapview helper object</param>
		/// <param name="treeHelper">TreeView helper object</param>
		/// <param name="delivDate">The delivery date to which the saved routes belong</param>
		/// <param name="storeID">The EDS id of the store</param>
		internal RouteHelper(System.Windows.Forms.DataGrid listOrders, TabControl tabRoutingInfo, IMapViewHelper mapHelper, 
			TreeViewHelper treeHelper, DateTime delivDate, int storeID)
		{
			_mapHelper = mapHelper;
			_orderList = listOrders;
			_routingInfoTab = tabRoutingInfo;
			_treeHelper = treeHelper;
			_tabData = new ArrayList();
			_deliveryDate = delivDate;
			_routeStops = new RouteStopDataset();
			_storeID = storeID;
		}

		internal RouteHelper()
		{
		}

		#region Properties
		/// <summary>
		/// Accessor method for the RouteData
		/// </summary>
		internal RouteDataset RouteInformation
		{
			get { return _routeData; }
			set { _routeData = value; }
		}

		/// <summary>
		/// Accessor for Store and Origin data
		/// </summary>
		internal ArrayList TabOrigins
		{
			get { return _tabData; }
			set { _tabData = value; }
		}

		/// <summary>
		/// Accessor method for the RouteStops data
		/// </summary>
		internal RouteStopDataset RouteStops
		{
			get { return _routeStops; }
			set { _routeStops = value; }
		}

		/// <summary>
		/// Accessor method for the Origin of the selected tab
		/// </summary>
		internal RouteOrigin Origin
		{
			// The origin is looked up by the selected tab's index, which relies on _tabData
			// matching TabPages one to one.
			get { return (RouteOrigin) _tabData[_routingInfoTab.SelectedIndex]; }
			set { _tabData[_routingInfoTab.SelectedIndex] = value; }
		}

		/// <summary>
		/// Accessor method for the orders data
		/// </summary>
		internal OrderDataset Orders
		{
			get { return _orders; }
			set { _orders = value; }
		}
		#endregion

		/// <summary>
		/// Get all the details of all the stops belonging to a route
		/// </summary>
		/// <returns>A dataset containing all the route stops details,
		/// which is tab specific</returns>
		internal RouteStopDataset GetRouteStopDetails(int selectedIndex)
		{
			RouteStopDataset tempData = new RouteStopDataset();

			//Create a strongly typed DataView so as to filter out the 
			//route stops about the selected tab
			DataView routeDetailView = _routeStops.DeliveryRouteStopLoad.Copy().DefaultView;
			routeDetailView.Table.Namespace = tempData.Namespace;
			// A tab without a route id, such as the placeholder, filters on ROUTE_ID = -1 and so
			// gets an empty dataset.
			string selectedTabRoute = "-1";
			if(_routingInfoTab.TabPages[selectedIndex].Tag!=null &&  _routingInfoTab.TabPages[selectedIndex].Tag.ToString() != string.Empty)
			{
				selectedTabRoute = _routingInfoTab.TabPages[selectedIndex].Tag.ToString();
			}
			routeDetailView.RowFilter = _routeStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName + " = " + selectedTabRoute;

			//All the details of the route are moved in one go to the tempData dataset
			DataRow[] childrows = new DataRow[routeDetailView.Count];
			for(int k=0; k< routeDetailView.Count; k++) 
			{
				childrows[k]=routeDetailView[k].Row;    
			}
			tempData.Merge(childrows);
			tempData.DeliveryRouteStopLoad.DefaultView.Sort = tempData.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;
			return tempData;
		}

		/// <summary>
		/// Add the "New Route" tab to the TabStrip
		/// </summary>
		internal void AddNewRouteTab()
		{
			TabPage tempTab = new TabPage();
			tempTab.Tag = string.Empty;
			tempTab.Name = NEW_ROUTE_TAB_CAPTION;
			tempTab.Text = NEW_ROUTE_TAB_CAPTION;
			_routingInfoTab.TabPages.Add(tempTab);
			_tabData.Add(new RouteOrigin());
		}

		/// <summary>
		/// Adds a new tab to the TabStrip
		/// </summary>
		/// <param name="routeName">The new routes name</param>
		internal int AddTab(params string[] routeName)
		{
			TabPage tempTab = new TabPage();
			tempTab.Tag = string.Empty;
			int selectedIndex = _routingInfoTab.SelectedIndex;
			string tabName = string.Empty;
			UpdateRouteCount();
			// The last tab is always the "New Route" placeholder, and _tabData holds one
			// RouteOrigin for each tab in the same order. A new route is refused when the
			// placeholder is selected and the route on the first tab has no stops.
			if((_routingInfoTab.SelectedIndex == _routingInfoTab.TabPages.Count - 1) && 
				(_routingInfoTab.TabPages.Count != 0) && this.GetRouteStopDetails(0).DeliveryRouteStopLoad.Rows.Count == 0)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorRouteEmpty);
				Common.Log.Write(LogLevel.Debug, errMsg);
				throw new MercuryException(errMsg);			
			}
			else if((_routingInfoTab.TabPages.Count != 0) && (_routingInfoTab.SelectedIndex != _routingInfoTab.TabPages.Count - 1))
			{
				selectedIndex = _routingInfoTab.SelectedIndex;
			}
			else
			{
				Common.Log.Write(LogLevel.Info,"RouteHelper: Creating a new tab page...");
				if(routeName.Length>0)
				{
					tabName = routeName[0];
				}
				else
				{
					// Unnamed routes are numbered on from the highest "Route n" found. With routes
					// up to "Route 3" the new tab is "Route 4".
					_routeCount = _routeCount + 1;
					tabName = "Route " + _routeCount;
				}
				// With no tabs yet, the named tab is added and a placeholder is added after it,
				// and 0 is returned.
				if(_routingInfoTab.TabPages.Count == 0)
				{
					tempTab.Name = tabName;
					tempTab.Text = tabName;
					// Origin first: Mono raises SelectedIndexChanged when the first tab is added (.NET does not).
					_tabData.Add(new RouteOrigin());
					_routingInfoTab.TabPages.Add(tempTab);
					this.AddNewRouteTab();
					return 0;
				}
				selectedIndex = _routingInfoTab.TabPages.Count - 1;
				tabName = tabName;
				// Otherwise the placeholder itself is renamed into the new route, and a fresh
				// placeholder is appended after it.
				_routingInfoTab.TabPages[_routingInfoTab.TabPages.Count - 1].Text = tabName;
				_routingInfoTab.TabPages[_routingInfoTab.TabPages.Count - 1].Name = tabName;
				tempTab.Name = RouteHelper.NEW_ROUTE_TAB_CAPTION;
				tempTab.Text = RouteHelper.NEW_ROUTE_TAB_CAPTION;
				_routingInfoTab.TabPages.Add(tempTab);
				_tabData.Add(new RouteOrigin());
				_routingInfoTab.SelectedIndex = selectedIndex;
			}
			return selectedIndex;
		}

		/// <summary>
		/// Add the saved route and its details to the tab strip
		/// </summary>
		/// <param name="routeData">A dataset containing the saved routes</param>
		/// <param name="routeStops">A dataset containing the saved route stops</param>
		internal void AddTab(RouteDataset routeData, RouteStopDataset routeStops)
		{
			TabPage tempTab = new TabPage();
			_routeStops.Merge(routeStops);
			Common.Log.Write(LogLevel.Info, "RouteHelper: Creating the tab pages for the saved routes...");
			this.UpdateRouteCount();
			for(int i=0; i < routeData.DeliveryRouteLoad.Rows.Count; i++)
			{
				tempTab = new TabPage();
				tempTab.Name = routeData.DeliveryRouteLoad[i].ROUTE_NAME;
				tempTab.Text = routeData.DeliveryRouteLoad[i].ROUTE_NAME;
				tempTab.Tag = routeData.DeliveryRouteLoad[i].ROUTE_ID.ToString();

				RouteStopDataset tempRouteStop = new RouteStopDataset();								//Temporary holder for storing certain routes stop data
				// Filtering the incoming dataset's DefaultView leaves that view filtered to the
				// last route once the loop ends.
				DataView routeDetailView = routeStops.DeliveryRouteStopLoad.DefaultView;				//DataView used for filtering
				routeDetailView.RowFilter = routeStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName + " = " + routeData.DeliveryRouteLoad[i].ROUTE_ID.ToString();
				//Add individual route stops to the temporary region
				DataRow[] childrows = new DataRow[routeDetailView.Count];
				for(int j=0; j< routeDetailView.Count; j++) 
				{
					childrows[j]=routeDetailView[j].Row;    
				}
				tempRouteStop.Merge(childrows);

				_routingInfoTab.TabPages.Add(tempTab);		//Add tab
				RouteOrigin tempOriginStore = new RouteOrigin();
				// A saved route with no origin type has no origin chosen. An "S" type with an id
				// is a store origin, and an address fills OriginAddress.
				if(routeData.DeliveryRouteLoad[i].IsORIGIN_ADDRESS_INDV_ORG_TYP_CDNull())
				{
					tempOriginStore.noneSelected = true;
				}
				else 
				{
					if(!routeData.DeliveryRouteLoad[i].IsORIGIN_ADDRESSNull())
					{
						tempOriginStore.OriginAddress.Address1 = routeData.DeliveryRouteLoad[i].ORIGIN_ADDRESS;
						tempOriginStore.OriginAddress.City = routeData.DeliveryRouteLoad[i].CITY_NAME;
						tempOriginStore.OriginAddress.Country = routeData.DeliveryRouteLoad[i].COUNTRY_NAME;
						tempOriginStore.OriginAddress.PostalCode = routeData.DeliveryRouteLoad[i].ZIP_CODE;
						tempOriginStore.OriginAddress.State = routeData.DeliveryRouteLoad[i].STATE_PROVINCE_NAME;
					}
					if(!routeData.DeliveryRouteLoad[i].IsORIGIN_ADDRESS_INDV_ORG_TYP_CDNull() && 
						routeData.DeliveryRouteLoad[i].ORIGIN_ADDRESS_INDV_ORG_TYP_CD == RouteHelper.STORE_ORIGIN &&
						!routeData.DeliveryRouteLoad[i].IsORIGIN_ADDRESS_INDV_ORG_IDNull())
					{
						tempOriginStore.StoreID = routeData.DeliveryRouteLoad[i].ORIGIN_ADDRESS_INDV_ORG_ID;
					}
				}
				// One RouteOrigin is added per tab so _tabData stays parallel to TabPages.
				_tabData.Add(tempOriginStore);
			}
		}

		/// <summary>
		/// Add the selected order(s) to the Routes
		/// </summary>
		/// <param name="tabId">The tab to which the order is to be added</param>
		/// <param name="pushpinId">The units reference number of the order, which is the identification number</param>
		/// <param name="stopNumber">The stop number to which the order is to occupy</param>
		internal void AddOrder(int tabId, string pushpinId, int stopNumber)
		{
			try
			{
				string userRef = pushpinId;
				int index = -1;
				// A pushpin id may carry a "|" suffix. Only the part before it is used as the
				// order's USER_REFERENCE.
				index = userRef.IndexOf("|",0,userRef.Length-1);
				if(index != -1)
				{
					userRef = userRef.Substring(0,index-1);
				}
				string selectedTabRoute = "-1";
				if(_routingInfoTab.TabPages[tabId].Tag!=null &&  _routingInfoTab.TabPages[tabId].Tag.ToString() != string.Empty)
				{
					selectedTabRoute = _routingInfoTab.TabPages[tabId].Tag.ToString();
				}

				// A tab without a route row gets one created on its first order, and that also
				// writes the new ROUTE_ID into the tab's Tag.
				RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(selectedTabRoute));
				if(routeInfo != null)
				{
					// The route name is written back unchanged.
					string routeName = routeInfo.ROUTE_NAME;
					routeInfo.ROUTE_NAME = routeName;
				}
				else
				{
					this.InsertRouteData(_routingInfoTab.TabPages[tabId].Text, tabId);
				}

				int status = ROUTED_ORDER;
				bool routestopExists = false;
				// An order that already sits on any route is not added again. Deleted stop rows
				// are ignored, so an order removed earlier can be routed again.
				foreach(RouteStopDataset.DeliveryRouteStopLoadRow existingRouteStopRow in _routeStops.DeliveryRouteStopLoad.Rows)
				{
					if(existingRouteStopRow.RowState!= DataRowState.Deleted)
					{
						if(existingRouteStopRow.USER_REFERENCE.ToString() == userRef)
						{
							routestopExists = true;
							break;
						}
					}
				}
				if(!routestopExists)
				{
					DataRow[] rows = _orders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + userRef + "'");
					OrderDataset.DeliveryOrderLoadRow newOrdDsRow = null;

					if(rows.Length > 0)
					{
						// The tree icon shows a high-priority routed order (10) when PRIORITY is
						// set and a plain routed order (1) otherwise. The order row itself is
						// always given status 1.
						if(!((OrderDataset.DeliveryOrderLoadRow)rows[0]).IsPRIORITYNull())
						{
							status = ROUTED_ORDER_HIGH_PRIORITY;
						}
						_treeHelper.ChangeIcon(userRef, status);
						newOrdDsRow = (OrderDataset.DeliveryOrderLoadRow)rows[0];
						RouteStopDataset.DeliveryRouteStopLoadRow routeStopsLoad = _routeStops.DeliveryRouteStopLoad.NewDeliveryRouteStopLoadRow();
						routeStopsLoad.ROUTE_ID = Convert.ToInt32(_routingInfoTab.SelectedTab.Tag);
						routeStopsLoad.ROUTE_NAME = _routingInfoTab.SelectedTab.Name;
						routeStopsLoad.STOP_NUMBER = stopNumber;
						routeStopsLoad.INVOICE_ID = newOrdDsRow.INVOICE_NO;
						// Extra recipients in MULTI_RECIPS, separated by commas, are joined to the
						// main name with " , ".
						StringBuilder name = new StringBuilder(newOrdDsRow.RECIPIENT_NAME);
						if( !newOrdDsRow["MULTI_RECIPS"].Equals(DBNull.Value) && !string.IsNullOrEmpty(newOrdDsRow.MULTI_RECIPS)) {
							string[] multiRecips = newOrdDsRow.MULTI_RECIPS.Split(',');
							foreach(string recip in multiRecips){
								name.Append(" , ").Append(recip);
							}
						}
						routeStopsLoad.RECIPIENT_NAME = name.ToString();
						if( !newOrdDsRow.IsADDRESSNull())
						{
							routeStopsLoad.ADDRESS = newOrdDsRow.ADDRESS;
						}
						routeStopsLoad.CITY_NAME = newOrdDsRow.CITY_NAME;
						routeStopsLoad.STATE_PROV_NAME = newOrdDsRow.STATE_NAME;
						routeStopsLoad.POSTAL_CODE = newOrdDsRow.POSTAL_CODE;
						routeStopsLoad.USER_REFERENCE = newOrdDsRow.USER_REFERENCE;

						if( !newOrdDsRow.IsPRIORITYNull() ) {
							routeStopsLoad.PRIORITY = newOrdDsRow.PRIORITY;
							routeStopsLoad.DELIVERY_PRIORITY_CODE_ID = newOrdDsRow.DELIVERY_PRIORITY_CODE_ID;
							routeStopsLoad.EXTENDED_PRIORITY = newOrdDsRow.EXTENDED_PRIORITY;
						}
						routeStopsLoad.DELIVERY_ZONE_NAME = newOrdDsRow.DELIVERY_ZONE_NAME;
						routeStopsLoad.DELIVERY_ZONE_ID = newOrdDsRow.DELIVERY_ZONE_ID;
						routeStopsLoad.ZONENAMECODE = newOrdDsRow.ZONENAMECODE;

            routeStopsLoad.POOL_ZONE_IND = newOrdDsRow.POOL_ZONE_IND;

						routeStopsLoad.RECIPIENT_ADDRESS = newOrdDsRow.RECIPIENT_ADDRESS;
						routeStopsLoad.RECIPIENT_CITY_NAME = newOrdDsRow.RECIPIENT_CITY_NAME;
						routeStopsLoad.RECIPIENT_STATE_PROV_NAME = newOrdDsRow.RECIPIENT_STATE_PROV_NAME;
						routeStopsLoad.RECIPIENT_POSTAL_CODE = newOrdDsRow.RECIPIENT_POSTAL_CODE;
						if( !newOrdDsRow.IsRECIPIENT_COUNTRY_NAMENull() )
						  routeStopsLoad.RECIPIENT_COUNTY_NAME = newOrdDsRow.RECIPIENT_COUNTRY_NAME;
						if( !newOrdDsRow.IsRECIPIENT_PHONE_NUMBERNull() )
							routeStopsLoad.RECIPIENT_PHONE_NUMBER = newOrdDsRow.RECIPIENT_PHONE_NUMBER;
						// New stops start unpublished.
						routeStopsLoad.PUBLISH_IND = 0;
						// Unbound while the stop is added: Mono's grid locks its current cell when the empty list it shows gets a row (.NET's does not); PopulateList binds it again.
						_orderList.DataSource = null;
						_routeStops.DeliveryRouteStopLoad.Rows.Add(routeStopsLoad);
						newOrdDsRow.ROUTE_STATUS_ID = ROUTED_ORDER;
            
            //if this is a pool zone order, move it up so that it is at the end of it's pool zone
            this.MoveUpPoolTicket(userRef);
					}
				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorAddStops);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				throw new MercuryException(errMsg, me);	
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);	
			}
		}
        
		/// <summary>
		/// Populates the data grid when a tab is selected
		/// </summary>
		/// <param name="tabId">The tab number</param>
		internal void PopulateList(int tabId)
		{
			if(_tabData.Count > 0)
			{
				Common.Log.Write(LogLevel.Info, "RouteHelper: Populating the RouteStops data grid...");
				// Unbound before the filter changes: Mono's grid locks its current cell when the empty list it shows gets rows (.NET's does not).
				_orderList.DataSource = null;
				DataView viewStops = this.UpdateRouteStopView(tabId);
				FormatRouteStopGrid(viewStops);
				_orderList.DataSource = viewStops;
			}
		}

		/// <summary>
		/// Actions to be performed when a tab is selected
		/// </summary>
		internal void TabClickNoDraw()
		{
			if(_tabData.Count > 0)
			{
				PopulateList(_routingInfoTab.SelectedIndex);
			}
		}
		
		/// <summary>
		/// Actions to be performed when a tab is selected, using the given point-to-point optimization
		/// </summary>
		internal void TabClickNoOptimize(int optimizeOption)
		{
			if(_tabData.Count > 0)
			{
				PopulateList(_routingInfoTab.SelectedIndex);
				this._mapHelper.DrawRoute(this.GetRouteStopDetails(_routingInfoTab.SelectedIndex));
				this._mapHelper.OptimizePointToPoint(optimizeOption);
			}
		}

		/// <summary>
		/// Actions to be performed when a tab is selected
		/// </summary>
		internal void TabClick()
		{
			if(_tabData.Count > 0)
			{
				PopulateList(_routingInfoTab.SelectedIndex);
				this._mapHelper.DrawRoute(this.GetRouteStopDetails(_routingInfoTab.SelectedIndex));
				if(_routingInfoTab.SelectedTab.Tag != null && _routingInfoTab.SelectedTab.Tag.ToString() != string.Empty )
				{
					RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
					if(routeInfo != null && !routeInfo.IsOPTIMIZATION_TYP_IDNull())
						this._mapHelper.OptimizePointToPoint(routeInfo.OPTIMIZATION_TYP_ID);
				}
			}
		}

		/// <summary>
		/// Actions to be performed when a tab is selected
		/// </summary>
		internal void HandleTabClick(Address OriginAddress)
		{
			if(_tabData.Count > 0)
			{
				PopulateList(_routingInfoTab.SelectedIndex);
				this._mapHelper.HandleDrawRoute(this.GetRouteStopDetails(_routingInfoTab.SelectedIndex), OriginAddress);
				if(_routingInfoTab.SelectedTab.Tag != null && _routingInfoTab.SelectedTab.Tag.ToString() != string.Empty )
				{
					RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
					if( routeInfo != null && !routeInfo.IsOPTIMIZATION_TYP_IDNull())
						this._mapHelper.OptimizePointToPoint(routeInfo.OPTIMIZATION_TYP_ID);
				}
			}
		}

		/// <summary>
		/// Reorders the DataGridView after a route is optimized to point-to-point
		/// </summary>
		/// <param name="StopsList"></param>
		internal void ReorderDataGridAfterOptimize(ArrayList StopsList)
		{
			DataView stopsView = (DataView)_orderList.DataSource;
			if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
				 && _routingInfoTab.SelectedTab.Tag != null)
			{
				RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
				if(routeInfo != null)
				{
					string routeName = routeInfo.ROUTE_NAME;
					routeInfo.ROUTE_NAME = routeName;
				}
				stopsView = (DataView)_orderList.DataSource;
				//Assume that data is in thousands
				for (int j=0; j< stopsView.Count ; j++)
				{
					RouteStopDataset.DeliveryRouteStopLoadRow row = (RouteStopDataset.DeliveryRouteStopLoadRow)stopsView[0].Row;
					row.STOP_NUMBER = ((j+1) * 1000);
				}
				//Now set the actual number
				//Get route in 'index' order from ds(list), and find that reference in DataView(0 through count), set user_ref on corresponding ds row to that of present indices row user_ref
				//So if ds(ord != list)[i] == (string)dv[j].Value then set ds.row.index == (i+1)
				for (int i=stopsView.Count - 1; i>= 0 ; i--)
				{
					RouteStopDataset.DeliveryRouteStopLoadRow row = (RouteStopDataset.DeliveryRouteStopLoadRow)stopsView[stopsView.Count - 1].Row;
					for (int j=0; j< StopsList.Count; j++)
					{
						string refString = ((StopList)StopsList[j]).StopName; 
						int indx = refString.IndexOf("|");
						if( indx > 0 ) refString = refString.Substring(0,indx-1);
						string userRef = row.USER_REFERENCE;
						if (refString == userRef )
						{
							row.STOP_NUMBER = ((StopList)StopsList[j]).StopNumber;
							break;
						}
					}
				}
				// If any stop still holds a number of 1000 or more, every stop of the table's default
				// view, which is filtered to the current route, is renumbered 1..n in STOP_NUMBER
				// order, which keeps the relative order the optimiser set.
				string funnyStopsStrMatch = "STOP_NUMBER >= 1000";	//row dont exist in stopList
				RouteStopDataset.DeliveryRouteStopLoadRow[] funnyStopNumberRow = (RouteStopDataset.DeliveryRouteStopLoadRow[])_routeStops.DeliveryRouteStopLoad.Select(funnyStopsStrMatch);
				if( funnyStopNumberRow.Length > 0)
				{
					DataView sortedStopsView = _routeStops.DeliveryRouteStopLoad.DefaultView;
					sortedStopsView.Sort = _routeStops.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;
					for(int i=1; i<= sortedStopsView.Count; i++)
					{
						RouteStopDataset.DeliveryRouteStopLoadRow row = (RouteStopDataset.DeliveryRouteStopLoadRow)sortedStopsView[i-1].Row;
						row.STOP_NUMBER = i;
					}			
				}
				this.TabClickNoDraw();
			}
		}

		/// <summary>
		/// Groups the stops of a pool zone together.
		/// Algorithm
		///		The first stop found for a pool zone is followed by all the other stops of the same zone,
		///		the remaining stops keep their order. The stops are then renumbered in that order.
		/// </summary>
    //drawOnMap is false when the stops are not yet painted on the map (no active tab)
    internal void GroupOrdersByPoolZone(bool drawOnMap)
    {
      ArrayList priorityOrder = new ArrayList();
      ArrayList zonesAlreadyGrouped = new ArrayList();
      int isPriority = 0;

      DataView stopView = (DataView)_orderList.DataSource;
      bool gotZones = false;

      // This walks the grid's rows in stop order. The first stop met for a pool zone pulls in
      // every later stop of that zone right behind it. The zone is then recorded so its later
      // stops are not added a second time.
      for (int i=0;i < stopView.Count;i++) 
      {
        RouteStopDataset.DeliveryRouteStopLoadRow row = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
        if(row.POOL_ZONE_IND == 1){
          if(!zonesAlreadyGrouped.Contains(row.DELIVERY_ZONE_ID))
          {
            isPriority = row.IsPRIORITYNull() ? 0 : 1;
            priorityOrder.Add(row.USER_REFERENCE + "," + isPriority);
            zonesAlreadyGrouped.Add(row.DELIVERY_ZONE_ID);
            for(int ctr=i+1;ctr < stopView.Count;ctr++)
            {
              var insideRow = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[ctr].Row;
              if(insideRow.DELIVERY_ZONE_ID == row.DELIVERY_ZONE_ID)
              {
                gotZones = true;
                isPriority = insideRow.IsPRIORITYNull() ? 0 : 1;                
                priorityOrder.Add(insideRow.USER_REFERENCE + "," + isPriority);
              }
            }
          }
        }else{
          isPriority = row.IsPRIORITYNull() ? 0 : 1;
          priorityOrder.Add(row.USER_REFERENCE + "," + isPriority);

        }
      }

      // Renumbering happens only when some pool zone had more than one stop in the route. A route
      // with no such zone keeps its numbers and is not redrawn.
      if(gotZones)
      {	
        // The key is dropped while stops are renumbered, because the numbers in between can repeat
        // (two rows holding 2 for a moment). The finally block always puts the saved key back,
        // even when renumbering throws.
        DataColumn[] keys = stopView.Table.PrimaryKey;		
        stopView.Table.PrimaryKey = null;
        try
        {	
          // This writes the collected order back as stop numbers 1..n. For stops A(pool zone 5),
          // B, C(pool zone 5) the list is A, C, B, so A stays 1, C becomes 2 and B becomes 3.
          for (int i=0; i < priorityOrder.Count; i++ )
          {
            // Each entry is "USER_REFERENCE,flag", with flag 1 when PRIORITY is set. Only the
            // reference is used here; the whole list goes to the map when drawing.
            string [] keyArray = ((string)priorityOrder[i]).Split(",".ToCharArray());
            string hackState = "USER_REFERENCE = '" + keyArray[0] + "'";
            DataRow[] priorityRow = stopView.Table.Select(hackState);
            RouteStopDataset.DeliveryRouteStopLoadRow route_row = (RouteStopDataset.DeliveryRouteStopLoadRow)priorityRow[0];
            if ( route_row.STOP_NUMBER != (i + 1) )
            {
              route_row.STOP_NUMBER = i + 1;
            }
          }
          if(drawOnMap && _tabData.Count != 0)
          {
            this._mapHelper.DrawPrioritySortedRoute(priorityOrder);
          }
        }
        catch(Exception ex)
        {
          string errMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
          Common.Log.Write(LogLevel.Debug, errMsg, ex);
          throw new MercuryException(errMsg, ex);	
        }
        finally
        {
          stopView.Table.PrimaryKey = keys;
        }
      }
    }

		/// <summary>
		/// Sort by Priority flag. 
		/// Algorithm
		///		Reorder an orders delivery zone tickets [ by lowest stop number ] 
		///		followed by other orders in increasing stop number 
		///
		/// </summary>
		internal void SortByPriority()
		{
			bool sortOrders = false;
			bool hasBeenSorted = false;
			if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
				&& _routingInfoTab.SelectedTab.Tag != null)
			{
				RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
				if(routeInfo != null)
				{
					string routeName = routeInfo.ROUTE_NAME;
					routeInfo.ROUTE_NAME = routeName;
				}
				DataView stopView = (DataView)_orderList.DataSource;
				for (int i=0;i< stopView.Count-1; i++) 
				{
					for(int j=i+1; j< stopView.Count; j++)
					{
						RouteStopDataset.DeliveryRouteStopLoadRow row_i, row_j;
						row_i = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[i].Row;
						row_j = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[j].Row;

						// Stops with a lower PRIORITY value are placed first. A stop without a
						// priority is placed after one that has a priority. Two stops without a
						// priority keep their order.
						if(!row_i.IsPRIORITYNull() && !row_j.IsPRIORITYNull())
						{
							if ( row_i.PRIORITY > row_j.PRIORITY ) sortOrders = true;
						}
						else if(row_i.IsPRIORITYNull() && row_j.IsPRIORITYNull())
						{
							sortOrders = false;
						}
						else if(row_i.IsPRIORITYNull())
						{
							sortOrders = true;
						}

						if( sortOrders )
						{
							int tmp = row_i.STOP_NUMBER;
							int tmp_2 = row_j.STOP_NUMBER;
							// The temporary -1 is needed because STOP_NUMBER and ROUTE_ID together
							// look up a stop (FindBySTOP_NUMBERROUTE_ID), so giving row_i the
							// number row_j still holds would clash. For stops 3 and 5: row_i
							// becomes -1, row_j becomes 3, then row_i becomes 5.
							row_i.STOP_NUMBER = -1;
							row_j.STOP_NUMBER = -2;
							row_i.STOP_NUMBER = tmp_2;
							row_j.STOP_NUMBER = tmp;
							hasBeenSorted = true;
						}
						sortOrders = false;
					}
				}
				// Swapping stop numbers can split a pool zone apart, so the zones are grouped
				// again and the map is redrawn whenever anything moved.
				if( hasBeenSorted ) this.GroupOrdersByPoolZone(true);
			}
		}

		/// <summary>
		/// Move the selected route stop(s) one level up
		/// </summary>
		internal void MoveUpClick()
		{
      int zoneIdOfStopMovingUp = 0;
      int indexToSwapWith = 0;
      RouteStopDataset.DeliveryRouteStopLoadRow currentStopBeingModified = null;
			if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
				&& _routingInfoTab.SelectedTab.Tag != null)
			{
				RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
				if(routeInfo != null)
				{
					string routeName = routeInfo.ROUTE_NAME;
					routeInfo.ROUTE_NAME = routeName;
				}
				DataView stopView = (DataView)_orderList.DataSource;
				for (int i=0;i< stopView.Count; i++)
				{
          if(_orderList.IsSelected(i))
          {
            currentStopBeingModified = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
            RouteStopDataset.DeliveryRouteStopLoadRow previousRow = null;
            RouteStopDataset.DeliveryRouteStopLoadRow prePreviousRow = null;

            indexToSwapWith = 0;            
            // indexToSwapWith counts single-step moves. It stays 0 when nothing is selected or the
            // top row is selected, and that raises the select-stop error below.
            if(i == 1) //if row is 2nd row, just move it to the top (there is no previous row)
            {
              indexToSwapWith = 1;
            }
            else if(i > 1) //has to be a previous row
            {
              indexToSwapWith = 1;
              //ok, find out how many spaces to go up
              for(int j=i-1;j > 0;j--)
              {
                previousRow = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[j].Row);
                prePreviousRow = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[j-1].Row);

                //looking to see if within pool zone
                if (previousRow.POOL_ZONE_IND == 1 && prePreviousRow.POOL_ZONE_IND == 1 &&
                    previousRow.DELIVERY_ZONE_ID == prePreviousRow.DELIVERY_ZONE_ID && currentStopBeingModified.DELIVERY_ZONE_ID != previousRow.DELIVERY_ZONE_ID)
                {
                  //the stop above belongs to another pool zone, skip over that whole zone
                  indexToSwapWith++;  
                }
                else if(currentStopBeingModified.POOL_ZONE_IND != 1 || previousRow.DELIVERY_ZONE_ID != currentStopBeingModified.DELIVERY_ZONE_ID)
                { 
                  break;
                }
              }
            }

            //a pool ticket moves up together with all the other stops of its zone
            if(currentStopBeingModified.POOL_ZONE_IND != 1)
            {
              break;
            }
            zoneIdOfStopMovingUp = currentStopBeingModified.DELIVERY_ZONE_ID;
            break; 
          }
				}
				if (indexToSwapWith == 0)
				{
					string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop);
					Common.Log.Write(LogLevel.Debug, errMsg);
					throw new MercuryException(errMsg);
				}
        if(zoneIdOfStopMovingUp > 0)
				{
          //there is a pool zone swap in the mix
          //now get a list of all the stops in this zone
					for (int i=0;i< stopView.Count; i++)
          {
            currentStopBeingModified = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
            if(currentStopBeingModified.DELIVERY_ZONE_ID == zoneIdOfStopMovingUp)
            {
              if(i == 0)
              {
                string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop);
                Common.Log.Write(LogLevel.Debug, errMsg);
                throw new MercuryException(errMsg);
              }else{                
                this.MoveUp(currentStopBeingModified.USER_REFERENCE, indexToSwapWith);
              }
            }
          }
        }else{
          this.MoveUp(currentStopBeingModified.USER_REFERENCE, indexToSwapWith);
        }
			}

		}

		/// <summary>
		/// Move the selected route stop one level up
		/// </summary>
		private void MoveUp(string userReference)
		{
			string userRef = string.Empty;	
			if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
				&& _routingInfoTab.SelectedTab.Tag != null)
			{
				RouteStopDataset.DeliveryRouteStopLoadRow row_i = null;	
				DataView stopView = (DataView)_orderList.DataSource;
				for (int i=0;i<stopView.Count ; i++)
				{
			
					if ( stopView[i]["USER_REFERENCE"].ToString() == userReference) 
					{
						if (i == 0) break;
						Common.Log.Write(LogLevel.Info, "RouteHelper: Moving the selected order one level up...");
						row_i = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[i].Row;
						RouteStopDataset.DeliveryRouteStopLoadRow row_j = (RouteStopDataset.DeliveryRouteStopLoadRow)
								stopView[i-1].Row;
						int tmp = row_j.STOP_NUMBER;
						int tmp_2 = row_i.STOP_NUMBER;
						userRef = row_i.USER_REFERENCE;
						// row_i is parked at -1 so row_j can take its number without two stops of
						// one route sharing a stop number for a moment. For stops 4 and 5: row_i
						// becomes -1, row_j becomes 5, then row_i becomes 4.
						row_i.STOP_NUMBER = -1;
						row_j.STOP_NUMBER = tmp_2;
						row_i.STOP_NUMBER = tmp;
						break;
					}
				}
				if (_tabData.Count != 0)
				{
					PopulateList(_routingInfoTab.SelectedIndex);
					_mapHelper.RouteStopOperation(userRef, 0);
				}
			}
		}

		private void MoveUp(string userReference, int count)
		{
			for(int i = 0; i < count; i++)
			{
				this.MoveUp(userReference);
			}
		}

    /// <summary>
    /// This returns how many single-step moves put a pool ticket directly after the last other stop
    /// of its zone. With zone stops at 2 and 3 and the ticket at 7, the count is 7 - 3 - 1 = 3,
    /// which puts it at stop 4. The count is 0 when the ticket is not a pool ticket or is alone in
    /// its zone.
    /// </summary>
    private int MoveUpCountForPoolTicket(string userReference)
    {
      int tmpCount = 0;			
      var rowOrdOrderDataset = (RouteStopDataset.DeliveryRouteStopLoadRow[] )_routeStops.DeliveryRouteStopLoad.Select("USER_REFERENCE='" + userReference + "'" );
      if (rowOrdOrderDataset.Length > 0)
      {	
        var selectedRow = rowOrdOrderDataset[0];			
        if (selectedRow.POOL_ZONE_IND == 1) 
        {
          // Rows come back sorted by STOP_NUMBER, so the newly added ticket, which holds the
          // highest number, is last. The scan begins one before it.
          var rowsInPoolZone = (RouteStopDataset.DeliveryRouteStopLoadRow[] )_routeStops.DeliveryRouteStopLoad.Select("DELIVERY_ZONE_ID='" + selectedRow.DELIVERY_ZONE_ID + "'","STOP_NUMBER" );
          if(rowsInPoolZone.Length > 1)
          {
            //dont check last index, thats where the ticket is right now
            for(int looping = rowsInPoolZone.Length - 2; looping >= 0; looping--) 
            {
              var previousStop = rowsInPoolZone[looping];
              if(previousStop.RowState == DataRowState.Deleted)
              {
                //deleted rows cannot be used
                continue;
              }
              tmpCount = selectedRow.STOP_NUMBER - previousStop.STOP_NUMBER - 1;
              break;
            }	
          }	
        }
      }
      return tmpCount;
    }

    //if there are other tickets in this zone, move it up to become the last ticket in the pool zone.
    internal void MoveUpPoolTicket(string userReference)
    {
     
      // This is called from AddOrder after the new stop is added at the end. A pool ticket is
      // pulled up behind its zone so the zone's stops stay together.
      OrderDataset.DeliveryOrderLoadRow[] rowOrdOrderDataset = (OrderDataset.DeliveryOrderLoadRow[] )_orders.DeliveryOrderLoad.Select("USER_REFERENCE='" + userReference + "'" );
      if (rowOrdOrderDataset.Length > 0 && rowOrdOrderDataset[0].POOL_ZONE_IND == 1) 
      {				
        var howManySpotsToMoveUp = this.MoveUpCountForPoolTicket(userReference);
        this.MoveUp(userReference, howManySpotsToMoveUp);	
      }
    }
    
    internal void MoveDownClick()
		{
      int zoneIdOfStopMovingDownMovingUp = 0;
      int indexToSwapWith = 0;
      RouteStopDataset.DeliveryRouteStopLoadRow currentStopBeingModified = null;
			if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
				&& _routingInfoTab.SelectedTab.Tag != null)
			{
				RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
				if(routeInfo != null)
				{
					string routeName = routeInfo.ROUTE_NAME;
					routeInfo.ROUTE_NAME = routeName;
				}
				DataView stopView = (DataView)_orderList.DataSource;
				for (int i=0;i< stopView.Count; i++)
        {
          if(_orderList.IsSelected(i))
          { 
            currentStopBeingModified = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
            RouteStopDataset.DeliveryRouteStopLoadRow nextRow = null;
            RouteStopDataset.DeliveryRouteStopLoadRow postNextRow = null;
            indexToSwapWith = 0;            

            // This mirrors MoveUpClick, looking downward. indexToSwapWith stays 0 when nothing is
            // selected or the bottom row is selected.
            if(i == stopView.Count - 2) //if row is the second to last row, just move it to the bottom (there is no next row)
            {
              indexToSwapWith = 1;
            }
            else if(i < stopView.Count - 2) //has to be a next row
            {
              indexToSwapWith = 1;
              //ok, find out how many spaces to go down
              for(int j=i+1;j < stopView.Count - 1;j++)
              {
                nextRow = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[j].Row);
                postNextRow = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[j+1].Row);

                //looking to see if within pool zone
                if (nextRow.POOL_ZONE_IND == 1 && postNextRow.POOL_ZONE_IND == 1 &&
                    nextRow.DELIVERY_ZONE_ID == postNextRow.DELIVERY_ZONE_ID && currentStopBeingModified.DELIVERY_ZONE_ID != nextRow.DELIVERY_ZONE_ID)
                {
                  //the stop below belongs to another pool zone, skip over that whole zone
                  indexToSwapWith++;  
                }
                else if(currentStopBeingModified.POOL_ZONE_IND == 1 && nextRow.DELIVERY_ZONE_ID != currentStopBeingModified.DELIVERY_ZONE_ID)
                {
                  break;
                }else if(currentStopBeingModified.POOL_ZONE_IND != 1){
                  //not a pool ticket, dont care if next is pool ticket zone
                  break;
                }
              }
            }

            //a pool ticket moves down together with all the other stops of its zone
            if(currentStopBeingModified.POOL_ZONE_IND != 1)
            {
              break;
            }
            zoneIdOfStopMovingDownMovingUp = currentStopBeingModified.DELIVERY_ZONE_ID;
            break; 
          }
        }
				if (indexToSwapWith == 0)
				{
					string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop);
					Common.Log.Write(LogLevel.Debug, errMsg);
					throw new MercuryException(errMsg);
				}
        if(zoneIdOfStopMovingDownMovingUp > 0)
				{
          //there is a pool zone swap in the mix
          //now get a list of all the stops in this zone
					for (int i=stopView.Count - 1;i>= 0; i--)
          {
            currentStopBeingModified = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
            if(currentStopBeingModified.DELIVERY_ZONE_ID == zoneIdOfStopMovingDownMovingUp)
            {
              if(i == stopView.Count - 1)
              {
                string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop);
                Common.Log.Write(LogLevel.Debug, errMsg);
                throw new MercuryException(errMsg);
              }else{                
                this.MoveDown(currentStopBeingModified.USER_REFERENCE, indexToSwapWith);
              }
            }
          }
        }else{
          this.MoveDown(currentStopBeingModified.USER_REFERENCE, indexToSwapWith);
        }
			}

		}

		/// <summary>
		/// Move the selected route stop one level down
		/// </summary>
		private void MoveDown(string userReference)
		{
			string userRef = string.Empty;	
			if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
				&& _routingInfoTab.SelectedTab.Tag != null)
			{
				DataView stopView = (DataView)_orderList.DataSource;
				for (int i=0;i<stopView.Count ; i++)
				{
					if ( stopView[i]["USER_REFERENCE"].ToString() == userReference) 
					{
						if (i == stopView.Count-1) break;
						Common.Log.Write(LogLevel.Info, "RouteHelper: Moving the selected order one level down...");
						RouteStopDataset.DeliveryRouteStopLoadRow row_i,row_j;
						row_i = row_i = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[i].Row;
						row_j = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[i+1].Row;
						int tmp = row_j.STOP_NUMBER;
						int tmp_2 = row_i.STOP_NUMBER;
						userRef = row_i.USER_REFERENCE;
						// Same parking step as MoveUp. row_i is set to -1 before row_j takes its
						// old number, so no two stops of the route share a number during the swap.
						row_i.STOP_NUMBER = -1;
						row_j.STOP_NUMBER = tmp_2;
						row_i.STOP_NUMBER = tmp;
						break;
					}

				}
				if (_tabData.Count != 0)
				{
					PopulateList(_routingInfoTab.SelectedIndex);
					_mapHelper.RouteStopOperation(userRef, 1);
				}
			}
		}

		private void MoveDown(string userReference, int count)
		{
			for(int i = 0; i < count; i++)
			{
				this.MoveDown(userReference);
			}
		}

		/// <summary>
		/// Delete the selected order from the route
		/// </summary>
		/// <param name="invoiceID">The invoice ID of the order, that will be the unique identification number.</param>
		internal void DeleteOrder(int invoiceID)
		{
			try
			{
				bool deleteFound = false;
				string userRef = string.Empty;	
				if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
					&& _routingInfoTab.SelectedTab.Tag != null)
				{
					RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
					if(routeInfo != null)
					{
						string routeName = routeInfo.ROUTE_NAME;
						routeInfo.ROUTE_NAME = routeName;
					}
					DataView stopView = (DataView)_orderList.DataSource;

					for (int i=0;i < stopView.Count; i++) 
					{
						RouteStopDataset.DeliveryRouteStopLoadRow row = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
						if( row.INVOICE_ID == invoiceID)
						{
							Common.Log.Write(LogLevel.Info, string.Format("RouteHelper: Deleting order {0}", invoiceID));
							int startNum = row.STOP_NUMBER;
							userRef = row.USER_REFERENCE;
							foreach(OrderDataset.DeliveryOrderLoadRow loadRow in _orders.DeliveryOrderLoad.Rows)
							{
								if (row.INVOICE_ID == loadRow.INVOICE_NO) 
								{
									loadRow.ROUTE_STATUS_ID = 0;
									this._treeHelper.ChangeIcon(loadRow);
									this._mapHelper.ChangeIcon(loadRow);
									break;
								}
							}
							row.Delete();
							// After Delete the view no longer shows the row, because
							// UpdateRouteStopView shows only current rows. Index i therefore
							// points at the next stop, and each following stop takes the number
							// one below its old one. Deleting stop 3 of 5 turns stops 4 and 5 into
							// 3 and 4.
							for (int j=i; j < stopView.Count; j++ ) 
							{
								RouteStopDataset.DeliveryRouteStopLoadRow row_inc = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[j].Row);
								row_inc.STOP_NUMBER = startNum;
								startNum++;
							}
							deleteFound = true;
							break;
						}
					}
					if(stopView.Count>0 && !deleteFound)
					{
						string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop);
						Common.Log.Write(LogLevel.Debug, errMsg);
						throw new MercuryException(errMsg);
					}

					if (_tabData.Count != 0)
					{
						_mapHelper.RouteStopOperation(userRef, 2);
					}

				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorDeleteStops);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				throw new MercuryException(errMsg, me);	
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);	
			}
		}

		/// <summary>
		/// Delete the selected stop(s), if any
		/// </summary>
		internal void DeleteClick()
		{
			try
			{
				bool deleteFound = false;
				string userRef = string.Empty;	
				if (_routingInfoTab.SelectedTab.Tag.ToString() != string.Empty
					&& _routingInfoTab.SelectedTab.Tag != null)
				{
					RouteDataset.DeliveryRouteLoadRow routeInfo = _routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
					if(routeInfo != null)
					{
						string routeName = routeInfo.ROUTE_NAME;
						routeInfo.ROUTE_NAME = routeName;
					}
					DataView stopView = (DataView)_orderList.DataSource;

					int hackRowChange = 0;

					for (int i=0;i < stopView.Count; i++) 
					{
						if(_orderList.IsSelected(i))
						{
							Common.Log.Write(LogLevel.Info, "RouteHelper: Deleting the selected order...");
							RouteStopDataset.DeliveryRouteStopLoadRow rowOrd = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[i].Row);
							int startNum = rowOrd.STOP_NUMBER;
							userRef = rowOrd.USER_REFERENCE;
							foreach(OrderDataset.DeliveryOrderLoadRow row in _orders.DeliveryOrderLoad.Rows)
							{
								if (rowOrd.INVOICE_ID == row.INVOICE_NO) 
								{
									row.ROUTE_STATUS_ID = 0;
									this._treeHelper.ChangeIcon(row);
									this._mapHelper.ChangeIcon(row);
									hackRowChange = i;
									break;
								}
							}
							rowOrd.Delete();
							// Same renumbering as DeleteOrder. The deleted row has left the view,
							// so stops from index i on are numbered on from the deleted stop's
							// number.
							for (int j=i; j < stopView.Count; j++ ) 
							{
								RouteStopDataset.DeliveryRouteStopLoadRow row_inc = (RouteStopDataset.DeliveryRouteStopLoadRow)(stopView[j].Row);
								row_inc.STOP_NUMBER = startNum;
								startNum++;
							}
							deleteFound = true;
							break;
						}
					}

					// Rows above the deleted stop keep their numbers. Those still Unchanged get
					// RECIPIENT_NAME written back to its own value, a write that touches them as
					// well as the renumbered rows.
					for(int destroyMe = 0; destroyMe < hackRowChange; destroyMe++)
					{
						RouteStopDataset.DeliveryRouteStopLoadRow changeRows = (RouteStopDataset.DeliveryRouteStopLoadRow)stopView[destroyMe].Row;
						if(changeRows.RowState == DataRowState.Unchanged)
						{
							changeRows.RECIPIENT_NAME = changeRows.RECIPIENT_NAME + "";
						}
					}

					if(stopView.Count>0 && !deleteFound)
					{
						string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorSelectStop);
						Common.Log.Write(LogLevel.Debug, errMsg);
						throw new MercuryException(errMsg);
					}
					if (_tabData.Count != 0)
					{
						this.PopulateList(_routingInfoTab.SelectedIndex);
						_mapHelper.RouteStopOperation(userRef, 2);
					}
				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorDeleteStops);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				throw new MercuryException(errMsg, me);	
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);	
			}
		}

		/// <summary>
		/// Build the GPX XML for the specified route & store it in file system
		/// </summary>
		/// <param name="routeID">The route that has to be built into GPX</param>
		/// <param name="completeStops">The list of stops for the specified route</param>
		internal void BuildGPX(int routeID, RouteStopDataset completeStops)
		{
			//Memory stream to build the XML
			var memStream = new MemoryStream();
			// The GPX is built in memory first. A file is written only when at least one stop had
			// coordinates and the route has a driver name.
			var xmlTextWriter = new XmlTextWriter(memStream, Encoding.UTF8);
			
			try
			{
				Common.Log.Write(LogLevel.Status, "Start building GPX File.");

				string rte_name          = string.Empty;
				string filePath          = string.Empty;	//Holds the actual path where the GPX has to be saved
				string IStore_UserData	 = "GPSdata";		//Holds the GPS relative path
				bool validData           = false;

				var dsRte = _routeData;	//route information is taken from this dataset using route#
				var Drte = dsRte.DeliveryRouteLoad.FindByROUTE_ID(routeID);	//A single record for the selected route ONLY
				
				//
				// If there is at least one record, format the GPX
				//
				if(Drte!= null)
				{
					if(!Drte.IsDRIVER_NAMENull())
					{
						//This GPX should be stored in a folder with the drivers name
						rte_name =  Drte.DRIVER_NAME;
					}
					//
					//Writing the actual GPX //
					xmlTextWriter.Indentation = 3;
					xmlTextWriter.Formatting = Formatting.Indented;
					xmlTextWriter.WriteStartDocument(true);

					Common.Log.Write(LogLevel.Info, "Start of gpx tag");
					xmlTextWriter.WriteStartElement("gpx");
					xmlTextWriter.WriteAttributeString("version",null, "1.1");
					xmlTextWriter.WriteAttributeString("creator",null,
						"POIConverter 3.18 - http://poiconverter.example");
					xmlTextWriter.WriteAttributeString("xmlns","xsi",null, "http://www.w3.org/2001/XMLSchema-instance" );
					xmlTextWriter.WriteAttributeString("xmlns",null, "http://www.topografix.com/GPX/1/1" );
					xmlTextWriter.WriteAttributeString("xsi","schemaLocation",null,
						"http://www.topografix.com/GPX/1/1 http://www.topografix.com/GPX/1/1/gpx.xsd");

					Common.Log.Write(LogLevel.Info, "Start of rte tag");
					xmlTextWriter.WriteStartElement("rte");
					xmlTextWriter.WriteElementString("name", Drte.ROUTE_NAME);
					xmlTextWriter.WriteElementString("number", Drte.ROUTE_ID.ToString());
          Common.Log.Write(LogLevel.Info, "BuildGPXrteptSection: Creating RTEPT section with RouteID [{0}]...", routeID.ToString());
          validData = BuildGPXrteptSection(ref xmlTextWriter, Drte, completeStops, routeID);

					Common.Log.Write(LogLevel.Info, "End of rte tag");
					xmlTextWriter.WriteEndElement();
					Common.Log.Write(LogLevel.Info, "End of gpx tag");
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndDocument();

					xmlTextWriter.Flush();

          Common.Log.Write(LogLevel.Info, "Memory Stream Position = 0");
          memStream.Position = 0;
          var strmReader = new StreamReader(memStream);
          string gpxXmlString = strmReader.ReadToEnd();
          strmReader.Close();

					//Only if there was atleast one record, make a file with GPS Data
					if(validData && rte_name != string.Empty)
					{
						//Create GPSdata directory under bin if not exists
						Directory.SetCurrentDirectory(Application.StartupPath);
						if(Directory.Exists(IStore_UserData))
						{
							Directory.SetCurrentDirectory(IStore_UserData);
							if(!Directory.Exists(rte_name))
							{
								Directory.CreateDirectory(rte_name);
							}
						}
						else
						{
							Directory.CreateDirectory(IStore_UserData);
							Directory.SetCurrentDirectory(IStore_UserData);
							Directory.CreateDirectory(rte_name);
						}
						// Create & open a file for output
						filePath = Application.StartupPath + @"\" + IStore_UserData + @"\" + rte_name + @"\";
						// The file name is built from ROUTE_DATE and the route name as
						// "ddd_MMMdd_yyyy_name.gpx", for example "Mon_Jan05_2026_Route 3.gpx".
						string fileName = Drte.ROUTE_DATE.ToString("ddd") + "_" + Drte.ROUTE_DATE.ToString("MMMdd") + "_" + Drte.ROUTE_DATE.ToString("yyyy") + "_" + Drte.ROUTE_NAME + GPS_EXTENSION;
						filePath = filePath+fileName;
                        
						FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
						StreamWriter m_streamWriter = new StreamWriter(fs);
						try
						{
							m_streamWriter.Write(gpxXmlString);
              
						}
						finally
						{
							m_streamWriter.Close();
							fs.Close();
							Common.Log.Write(LogLevel.Status, "File " + fs.Name + " closed");
						}
					}
					else
					{
						Common.DisplayMessageBox(Common.GetMessageDescription(ClientUIMessage.BuildGPXNoValidData), "Build GPX");
					}
				}
				Common.Log.Write(LogLevel.Status, "End building GPX File.");
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorDeleteStops);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
			}
      finally
      {
        xmlTextWriter.Close();
        memStream.Close();
      }
		}

		/// <summary>
		/// Builds the 'stop' portion of the GPX structure
		/// </summary>
		/// <returns>True when atleast one record has been written to the buffer - otherwise false</returns>
		internal bool BuildGPXrteptSection(ref XmlTextWriter xmlWriter, RouteDataset.DeliveryRouteLoadRow routeInfo, RouteStopDataset completeStops, int routeID)
		{
			bool validData = false;

			try
			{
				int orderNo = int.MinValue;
				int orderStopNo = int.MinValue;
				string rteptName	= string.Empty;
				string  rteptDesc = string.Empty;
				string rteptTime  = string.Empty;
				
				GetRouteStopDetails(_routingInfoTab.SelectedIndex);
				//Now sort by stopped order
				completeStops.DeliveryRouteStopLoad.DefaultView.Sort = 
					completeStops.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;
				DataView stopViewSorted = completeStops.DeliveryRouteStopLoad.DefaultView;
				RouteStopDataset.DeliveryRouteStopLoadRow routeTempRow = null;
				for (int j=0; j< stopViewSorted.Count; j++)
				{
					//Access the order number
					orderNo = int.Parse(stopViewSorted[j][RouteStops.DeliveryRouteStopLoad.INVOICE_IDColumn.ColumnName].ToString());
					orderStopNo = int.Parse(stopViewSorted[j][RouteStops.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName].ToString());
					OrderDataset.DeliveryOrderLoadRow drOrderInfo = _orders.DeliveryOrderLoad.FindByINVOICE_NO(orderNo);
					routeTempRow = RouteStops.DeliveryRouteStopLoad.FindBySTOP_NUMBERROUTE_ID(orderStopNo, routeID);

					if ( routeTempRow != null )
					{
						//Build the name and description of the stop from the route stop record
						rteptName = orderStopNo + @"-" + routeTempRow.RECIPIENT_NAME + @" on " + this.GetStreetAddress(routeTempRow);
						rteptDesc = GetFullAddress(routeTempRow);

						//Format time as specified by GPS structure
						rteptTime = DateTime.Now.ToString("s");
						rteptTime = rteptTime + "Z";

						//Only if there is a valid lat/lon sitting in the database, store the GPX information, otherwise display a warning message
						if(!drOrderInfo.IsLATITUDENull() && !drOrderInfo.IsLONGITUDENull()
							&& drOrderInfo.LATITUDE.Length >0 && drOrderInfo.LONGITUDE.Length > 0)
						{
							Common.Log.Write(LogLevel.Info, "Writing rte tag with the following info: Latitude-[{0}], Longitude-[{1}]", 
								drOrderInfo.LATITUDE, drOrderInfo.LONGITUDE);
	
							xmlWriter.WriteStartElement("rtept");
							xmlWriter.WriteAttributeString("lat", drOrderInfo.LATITUDE);
							xmlWriter.WriteAttributeString("lon", drOrderInfo.LONGITUDE);
							xmlWriter.WriteElementString("time", rteptTime);
							xmlWriter.WriteElementString("name", rteptName);
							xmlWriter.WriteElementString("desc", rteptDesc);
							xmlWriter.WriteElementString("sym", "Waypoint");
							xmlWriter.WriteEndElement();
							validData = true;
						}
						else
						{
							Common.DisplayMessageBox(Common.GetMessageDescription(ClientUIMessage.BuildGPXValidData) + "\r\n" + rteptDesc, "Build GPX");
						}
					}
				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorDeleteStops);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				validData = false;
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				validData = false;
			}

			return validData;
		}

		/// <summary>
		/// Extract the actual street address from 'Address' field
		/// </summary>
		/// <param name="dtRow">The present LoadRow</param>
		/// <returns>string -- Actual street address that has to appear inside the 'name' tag within GPX</returns>
		internal string GetStreetAddress(RouteStopDataset.DeliveryRouteStopLoadRow dtRow)
		{
			string sReturn = string.Empty;
			string tmpAddr;
			// The last line of a multi-line ADDRESS is used as the street. "Shop\r\n12 Main St"
			// gives "12 Main St", and a single line is returned as it is.
			string[] addrSplit = new string[]{};
			tmpAddr = dtRow.ADDRESS.Trim();
			if(tmpAddr != null)
			{
				if(tmpAddr != string.Empty)
				{
					tmpAddr = tmpAddr.Replace("\r\n","|");
					tmpAddr = tmpAddr.Replace("\n","|");
					addrSplit = tmpAddr.Split("|".ToCharArray());
					if(addrSplit.Length > 0)
					{
						if(addrSplit.Length > 1)
						{
							sReturn = addrSplit[addrSplit.Length - 1];
						}
						else
						{
							sReturn = addrSplit[0];
						}
					}
				}
			}

			return sReturn;
		}

		/// <summary>
		/// Extract the full address from 'Address' field
		/// </summary>
		/// <param name="dtRow">The present LoadRow</param>
		/// <returns>string -- Concatenation of address details</returns>
		internal string GetFullAddress(RouteStopDataset.DeliveryRouteStopLoadRow dtRow)
		{
			//Concatenate the rest of the details to this tag
			string sReturn = string.Empty;
			// Line breaks inside each part become spaces so the description stays on one line. The
			// address is joined directly to the city, with no separator between them.
			string address = dtRow.ADDRESS.Replace("\n"," ");
			string city = dtRow.CITY_NAME.Replace("\n"," ");
			string state = dtRow.STATE_PROV_NAME.Replace("\n"," ");
			string postal = dtRow.POSTAL_CODE.Replace("\n"," ");
			sReturn = address + city + ", " + state + " " + postal;

			return sReturn;

		}

		/// <summary>
		/// Print the route manifest
		/// </summary>
		/// <param name="routeInfo">Information about the routeitself</param>
		/// <param name="delivDate">The delivery date</param>
		/// <param name="storeName">The store name</param>		
		internal void PrintRouteManifest(RouteDataset.DeliveryRouteLoadRow routeInfo, DateTime delivDate, 
																		string storeName, ItemDataset itemData, bool printBarCodes)
		{
			Excel.Application excelApp;
			Excel.Workbook wkBook;
			Excel.Worksheet wkSheet;

			// Stop rows start at sheet row 7, below the header cells the template fills in B1 to
			// F3.
			int rowIndex = 7;
			int stopNumber = 0;
			object fakeObj = System.Reflection.Missing.Value;
			object openAsReadOnly = false;
			object editable = true;
			string path = Application.StartupPath + RouteHelper.ROUTE_MANIFEST_TEMPLATE;
			// This holds the zone id of the last pool header printed. Starting from int.MaxValue
			// ensures the first pool stop always gets a header.
			int firstStopRow = int.MaxValue;
			string invoiceNo = string.Empty;
			try
			{
				excelApp = new Excel.ApplicationClass();
				excelApp.Visible = false;
				if(!File.Exists(path))
				{
					string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorRouteManifest);
					Common.Log.Write(LogLevel.Debug, errMsg);
					throw new MercuryException(errMsg);
				}
				wkBook = excelApp.Workbooks.Open(path,fakeObj,openAsReadOnly,fakeObj,fakeObj,
					fakeObj,fakeObj,fakeObj,fakeObj,editable,fakeObj,fakeObj,fakeObj,fakeObj,fakeObj);				

				wkSheet = (Excel.Worksheet)wkBook.ActiveSheet;
				wkSheet.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape;
				wkSheet.PageSetup.RightFooter = routeInfo.ROUTE_NAME;
				wkSheet.PageSetup.LeftFooter = "Delivery Date: " + delivDate.Date.ToString("MM/dd/yyyy");
				wkSheet.get_Range(CURRENT_DATE_COL,CURRENT_DATE_COL).Value2 = DateTime.Now.Date.ToString("MM/dd/yyyy").Replace("\n","");
				wkSheet.get_Range(CURRENT_TIME_COL,CURRENT_TIME_COL).Value2 = DateTime.Now.ToShortTimeString().Replace("\n","");
				wkSheet.get_Range(DELIVERY_DATE_COL,DELIVERY_DATE_COL).Value2 = "DELIVERY DATE: " + delivDate.Date.ToString("MM/dd/yyyy").Replace("\n","");
				wkSheet.get_Range(STORE_COL,STORE_COL).Value2 = storeName.Replace("\n","");
				if (!routeInfo.IsTRUCK_DEPART_DATETIMENull())
					wkSheet.get_Range(TRUCK_DEPARTURE_COL, TRUCK_DEPARTURE_COL).Value2 = "TRUCK DEPART TIME: "
						+ routeInfo.TRUCK_DEPART_DATETIME.ToString("hh:mm tt").Replace("\n","") ;

				string userNameText = "TRUCK DRIVER: ";
				if (!routeInfo.IsUSER_IDNull())
				{
					userNameText = userNameText + routeInfo.USER_ID.ToString() + ", ";
					userNameText = userNameText + routeInfo.DRIVER_NAME.ToString();
				}
				wkSheet.get_Range(TRUCK_COL,TRUCK_COL).Value2 = userNameText.Replace("\n","");
				wkSheet.get_Range(TRIP_NUMBER_COL ,TRIP_NUMBER_COL).Value2 = "TRIP NUMBER: " + routeInfo.ROUTE_NAME.Replace("\n","");

				RouteStopDataset routeStopDS = GetRouteStopDetails(_routingInfoTab.SelectedIndex);
				//A temporary holder for zone ids, to stop repitition of same zone id
				System.Data.DataTable zoneTable = new System.Data.DataTable("zoneTable");
				zoneTable.Columns.Add("ZoneID");
				DataColumn[] pKeyZone = new DataColumn[1];
				pKeyZone[0] = zoneTable.Columns[0];
				zoneTable.PrimaryKey = pKeyZone;
				//Now sort by stopped order
				routeStopDS.DeliveryRouteStopLoad.DefaultView.Sort = 
					routeStopDS.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;
				DataView stopViewSorted = routeStopDS.DeliveryRouteStopLoad.DefaultView;
				string strPrintRow;
				RouteStopDataset.DeliveryRouteStopLoadRow routeTempRow = null;
				for (int j=0; j< stopViewSorted.Count; j++)
				{
					//Access the order number
					invoiceNo = stopViewSorted[j][RouteStops.DeliveryRouteStopLoad.INVOICE_IDColumn.ColumnName].ToString();
					int routeid = int.Parse(stopViewSorted[j][RouteStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName].ToString());
					stopNumber = int.Parse(stopViewSorted[j][RouteStops.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName].ToString());

					OrderDataset.DeliveryOrderLoadRow dsOrderRow = _orders.DeliveryOrderLoad.FindByINVOICE_NO(Convert.ToInt32(invoiceNo));
					routeTempRow = RouteStops.DeliveryRouteStopLoad.FindBySTOP_NUMBERROUTE_ID(stopNumber, routeid);

					object zoneTablePrimaryKey = dsOrderRow.DELIVERY_ZONE_ID;
					DataRow dsZoneRow = zoneTable.Rows.Find(zoneTablePrimaryKey);
					if ( dsZoneRow == null )
					{
						DataRow newRow = zoneTable.NewRow();
						newRow[0]  = dsOrderRow.DELIVERY_ZONE_ID;
						zoneTable.Rows.Add(newRow);
					}

					//A pool zone gets a header row with the zone name and pool address
					int printRowTemp = rowIndex;
					// A pool zone gets one header row (zone name over B:C, "Pool" in A, pool
					// address in D) before its first stop, followed by a blank row, so the stop
					// starts two rows lower.
					if ( routeTempRow.POOL_ZONE_IND == 1 && routeTempRow.DELIVERY_ZONE_ID != firstStopRow  ) 
					{		
						string routeID = ZONE_COL + rowIndex.ToString();
						firstStopRow = routeTempRow.DELIVERY_ZONE_ID;
						wkSheet.get_Range(routeID, ORDER_COL + rowIndex.ToString()).Merge(false);
						wkSheet.get_Range(routeID, routeID).Value2 = routeTempRow.DELIVERY_ZONE_NAME.ToString().Replace("\n","");
						routeID = STOP_COL + rowIndex.ToString();
						wkSheet.get_Range(routeID, routeID).Value2 = "Pool";
						routeID = RECEPIENT_DETAILS_COL + rowIndex.ToString();
						wkSheet.get_Range(routeID, routeID).Value2 = routeTempRow.ADDRESS.TrimEnd("\n".ToCharArray());
						rowIndex = rowIndex + 2;
						printRowTemp = printRowTemp + 2;
					}

					// A pool stop's number is printed in column B, and other stops print it in
					// column A. Non-pool rows are unmerged in B:C in case an earlier header merged
					// them.
					strPrintRow = routeTempRow.POOL_ZONE_IND == 1 ? ZONE_COL + rowIndex.ToString() : STOP_COL + rowIndex.ToString();
					wkSheet.get_Range(strPrintRow, strPrintRow).Value2 = routeTempRow.STOP_NUMBER.ToString().Replace("\n","");
					strPrintRow = ZONE_COL + rowIndex.ToString();
					if(routeTempRow.POOL_ZONE_IND == 0){
						wkSheet.get_Range(strPrintRow, ORDER_COL + rowIndex.ToString()).UnMerge();
					}


					string zoneCodeText = string.Empty;
					if(!dsOrderRow.IsZONE_CODENull())
					{
						zoneCodeText = dsOrderRow.ZONE_CODE;
					}
					if(routeTempRow.POOL_ZONE_IND != 1)
					{
						wkSheet.get_Range(strPrintRow, strPrintRow).Value2 = routeTempRow.DELIVERY_ZONE_NAME.Trim() +"  " + zoneCodeText.Trim().Replace("\n","");
					}


					strPrintRow = ORDER_COL + rowIndex.ToString();
					if( !routeTempRow.IsUSER_REFERENCENull())
					{
						if(!printBarCodes)
						{
							wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = routeTempRow.USER_REFERENCE.ToString().Replace("\n","");
						}
						else
						{
							//
							//pad the user reference, so it has 6 digits always
							//

							//THIS IS THE ROW FOR THE BARCODE
							int testCount = 0;
							string test = routeTempRow.USER_REFERENCE.Replace("\n","");
							wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = test;

							// The reference is padded with leading zeros until "/" sits at index
							// 6. Then "*reference*" is added on a new line of the cell and set in
							// the "Free 3 of 9" font, where the asterisks mark the start and end
							// of the barcode.
							if(test.IndexOf("/") > -1 && test.IndexOf("/") < 6)
							{
								int howMany = 0;
								while(test.IndexOf("/") < 6)
								{
									//00909/08-001
									test = test.Insert(0,"0");
									howMany++;
								}
							}

							wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = wkSheet.get_Range(strPrintRow,strPrintRow).Value2 + "\n*";
							// get_Characters counts from 1. Starting at testCount + 2 skips the
							// plain reference and the newline, and the length covers the padded
							// text and both asterisks.
							testCount = wkSheet.get_Range(strPrintRow,strPrintRow).Value2.ToString().IndexOf("\n");

							wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = wkSheet.get_Range(strPrintRow,strPrintRow).Value2 + test + "*";
							Excel.Characters characterCounts = (Excel.Characters)wkSheet.get_Range(strPrintRow,strPrintRow).get_Characters(testCount + 2, test.Length + 2); 
							characterCounts.Font.Size = 20;
							characterCounts.Font.Name = "Free 3 of 9";							
						}
					}
					strPrintRow = DELIV_INSTRUCTIONS_COL + rowIndex.ToString();
					string deliveryInstr = string.Empty;
					if( !dsOrderRow.IsDELIVERY_INSTRUCTIONSNull())
					{
						deliveryInstr = dsOrderRow.DELIVERY_INSTRUCTIONS;
						deliveryInstr = deliveryInstr.Replace("\n\n","\n");
						deliveryInstr = deliveryInstr.TrimEnd("\n".ToCharArray());
					}
					deliveryInstr = "RECEIVED BY: ______________________________\n" + deliveryInstr;
					wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = deliveryInstr;

					strPrintRow = RECEPIENT_DETAILS_COL + rowIndex.ToString();
					wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = getAddressDetails(dsOrderRow, routeTempRow);
					rowIndex++;

					//-------------Get all rows for this invoice number----------------//
					DataView itemDV = itemData.DeliveryItemLoad.DefaultView;
					itemDV.RowFilter = itemData.DeliveryItemLoad.TICKET_IDColumn.ColumnName + " = " + dsOrderRow.INVOICE_NO.ToString();
					ItemDataset.DeliveryItemLoadDataTable itemTable = (ItemDataset.DeliveryItemLoadDataTable)itemDV.Table;
					int total_qty = 0;
          foreach(DataRowView dv_item in itemDV)
          {
            var itemRow = (ItemDataset.DeliveryItemLoadRow)dv_item.Row;
            total_qty += itemRow.QUANTITY;
          }
				
          string itemsText = "TOT PRODUCTS: " + total_qty + "\n";
          for(int itemDVIndx=0; itemDVIndx < itemDV.Count; itemDVIndx++)
          {
            var itemRow = (ItemDataset.DeliveryItemLoadRow)itemDV[itemDVIndx].Row;
            if(!itemsText.EndsWith("\n"))
              itemsText += "\n";

            // The " FILL VALUE:" part and everything after it is cut from the item description.
            // This changes the row in itemData itself, not just the printed text.
            var maybeIndex = itemRow.DESCRIPTION.IndexOf(" FILL VALUE:");
            if(maybeIndex > -1)
            {
              itemRow.DESCRIPTION = itemRow.DESCRIPTION.Substring(0, maybeIndex);
            }
            itemsText = itemsText + itemRow.QUANTITY + " - " + itemRow.DESCRIPTION;
          }
				
          // Items are printed in column E, starting on the stop's first row. rowIndex then moves
          // past whichever of the stop row or the item cell ends lower, and one more row is left
          // blank.
          strPrintRow = DESCRIPTION_COL + printRowTemp;
          wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = itemsText;
          printRowTemp++;
          if(rowIndex < printRowTemp)
            rowIndex = printRowTemp;

          rowIndex++;
				}
        rowIndex++;

				strPrintRow = STOP_COL + rowIndex.ToString();
				wkSheet.get_Range(STOP_COL + rowIndex.ToString(), RECEPIENT_DETAILS_COL + rowIndex).Merge(true);
				// ORDERS and STOPS both print the number of stop rows. ZONES counts the distinct
				// delivery zones met.
				wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = "TOTAL ZONES: " + zoneTable.Rows.Count.ToString() + 
					"    TOTAL ORDERS: " + routeStopDS.DeliveryRouteStopLoad.Rows.Count.ToString() + 
					"    TOTAL STOPS: " + routeStopDS.DeliveryRouteStopLoad.Rows.Count.ToString() ;
				wkSheet.get_Range(strPrintRow, strPrintRow).Font.Bold = true;

				object saveChanges = false;
				object printOut = true;
				wkBook.PrintOut(fakeObj, fakeObj,
					fakeObj, fakeObj,fakeObj, fakeObj, printOut, fakeObj);
				wkBook.Close( saveChanges,fakeObj,fakeObj); 

				excelApp.Quit();
			}

			catch(MercuryException me)
			{
				throw me;
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);
			}
		}


		/// <summary>
		/// Print the route manifest
		/// </summary>
		/// <param name="route">Information about the truck itself</param>
		/// <param name="delivDate">The delivery date</param>
		/// <param name="storeName">The store name</param>
		internal void PrintRouteManifest(TruckReturnDataset.DeliveryTruckReturnLoadRow route, DateTime delivDate, 
																			string storeName, ItemDataset itemData, TruckStopDataset truckStop)
		{
			Excel.Application excelApp;
			Excel.Workbook wkBook;
			Excel.Worksheet wkSheet;

			int tmpZCount = 0;
			string tmpZoneStr = "";

			int rowIndex = 7;
			int stopNumber = 0;
			object fakeObj = System.Reflection.Missing.Value;
			object openAsReadOnly = false;
			object editable = true;
			string path = Application.StartupPath + RouteHelper.ROUTE_MANIFEST_TEMPLATE;
			int firstStopRow = int.MaxValue;
			try
			{
				excelApp = new Excel.ApplicationClass();
				excelApp.Visible = false;
				if(!File.Exists(path))
				{
					string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorRouteManifest);
					Common.Log.Write(LogLevel.Debug, errMsg);
					throw new MercuryException(errMsg);
				}
				wkBook = excelApp.Workbooks.Open(path,fakeObj,openAsReadOnly,fakeObj,fakeObj,
					fakeObj,fakeObj,fakeObj,fakeObj,editable,fakeObj,fakeObj,fakeObj,fakeObj,fakeObj);				

				wkSheet = (Excel.Worksheet)wkBook.ActiveSheet;
				wkSheet.PageSetup.Orientation = Excel.XlPageOrientation.xlLandscape;
				wkSheet.PageSetup.RightFooter = route.ROUTE_NAME;
				wkSheet.PageSetup.LeftFooter = "Delivery Date: " + delivDate.Date.ToString("MM/dd/yyyy");
				wkSheet.get_Range(CURRENT_DATE_COL,CURRENT_DATE_COL).Value2 = DateTime.Now.Date.ToString("MM/dd/yyyy").Replace("\n","");
				wkSheet.get_Range(CURRENT_TIME_COL,CURRENT_TIME_COL).Value2 = DateTime.Now.ToShortTimeString().Replace("\n","");
				wkSheet.get_Range(DELIVERY_DATE_COL,DELIVERY_DATE_COL).Value2 = "DELIVERY DATE: " + delivDate.Date.ToString("MM/dd/yyyy").Replace("\n","");
				wkSheet.get_Range(STORE_COL,STORE_COL).Value2 = storeName.Replace("\n","");
				if (!route.IsTRUCK_DEPART_DATETIMENull())
					wkSheet.get_Range(TRUCK_DEPARTURE_COL,TRUCK_DEPARTURE_COL).Value2 = "TRUCK DEPARTURE: " 
						+ route.TRUCK_DEPART_DATETIME.ToString("hh:mm tt").Replace("\n","");

				string userNameText = "TRUCK DRIVER: ";
				if (!route.IsUSER_IDNull())
				{
					userNameText = userNameText + route.USER_ID.ToString() + ", ";
					userNameText = userNameText + route.DRIVER_NAME.ToString();
				}
				wkSheet.get_Range(TRUCK_COL,TRUCK_COL).Value2 = userNameText.Replace("\n","");
				wkSheet.get_Range(TRIP_NUMBER_COL ,TRIP_NUMBER_COL).Value2 = "TRIP NUMBER: " + route.ROUTE_NAME.Replace("\n","");

				//A temporary holder for zone ids, to stop repitition of same zone id
				System.Data.DataTable zoneTable = new System.Data.DataTable("zoneTable");
				zoneTable.Columns.Add("ZoneID");
				DataColumn[] pKeyZone = new DataColumn[1];
				pKeyZone[0] = zoneTable.Columns[0];
				zoneTable.PrimaryKey = pKeyZone;
				//Now sort by stopped order
				truckStop.DeliveryTruckStopLoad.DefaultView.Sort = 
					truckStop.DeliveryTruckStopLoad.STOP_NUMBERColumn.ColumnName;
				DataView stopViewSorted = truckStop.DeliveryTruckStopLoad.DefaultView;
				string strPrintRow;
				TruckStopDataset.DeliveryTruckStopLoadRow routeTempRow = null;
				for (int j=0; j< stopViewSorted.Count; j++)
				{
					//Access the order number
					int invoiceNo = int.Parse(stopViewSorted[j][truckStop.DeliveryTruckStopLoad.TICKET_IDColumn.ColumnName].ToString());
					int routeid = int.Parse(stopViewSorted[j][truckStop.DeliveryTruckStopLoad.ROUTE_IDColumn.ColumnName].ToString());
					stopNumber = int.Parse(stopViewSorted[j][truckStop.DeliveryTruckStopLoad.STOP_NUMBERColumn.ColumnName].ToString());
					routeTempRow = truckStop.DeliveryTruckStopLoad.FindByROUTE_IDSTOP_NUMBER(routeid, stopNumber);

          //UNIQUE ZONE CODES THAT WE VE ENCOUNTERED
					if(tmpZoneStr.IndexOf(routeTempRow.ZONENAMECODE) < 0)
          {
            tmpZCount++;
            tmpZoneStr = tmpZoneStr + "," + routeTempRow.ZONENAMECODE;
          }

          int printRowTemp = rowIndex;
					if ( routeTempRow.POOL_ZONE_IND == 1 && routeTempRow.DELIVERY_ZONE_ID != firstStopRow  ) 
					{		
						string routeID = ZONE_COL + rowIndex.ToString();
						firstStopRow = routeTempRow.DELIVERY_ZONE_ID;
						wkSheet.get_Range(routeID, ORDER_COL + rowIndex.ToString()).Merge(false);
						wkSheet.get_Range(routeID, routeID).Value2 = routeTempRow.DELIVERY_ZONE_NAME.ToString().Replace("\n","");
						routeID = STOP_COL + rowIndex.ToString();
						wkSheet.get_Range(routeID, routeID).Value2 = "Pool";
						routeID = RECEPIENT_DETAILS_COL + rowIndex.ToString();
						wkSheet.get_Range(routeID, routeID).Value2 = routeTempRow.POOL_ADDRESS.TrimEnd("\n".ToCharArray());
						rowIndex = rowIndex + 2;
						printRowTemp = printRowTemp + 2;
					}

          strPrintRow = routeTempRow.POOL_ZONE_IND == 1 ? ZONE_COL + rowIndex.ToString() : STOP_COL + rowIndex.ToString();
          wkSheet.get_Range(strPrintRow, strPrintRow).Value2 = routeTempRow.STOP_NUMBER.ToString().Replace("\n","");
          strPrintRow = ZONE_COL + rowIndex.ToString();
					if(routeTempRow.POOL_ZONE_IND == 0){
						wkSheet.get_Range(strPrintRow, ORDER_COL + rowIndex.ToString()).UnMerge();
					}
					if(routeTempRow.POOL_ZONE_IND != 1)
					{
						wkSheet.get_Range(strPrintRow, strPrintRow).Value2 = routeTempRow.ZONENAMECODE.Trim();
					}
          strPrintRow = ORDER_COL + rowIndex.ToString();
          if( !routeTempRow.IsUSER_REFERENCENull())
          {
            wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = routeTempRow.USER_REFERENCE.ToString().Replace("\n","");
          }
          strPrintRow = DELIV_INSTRUCTIONS_COL + rowIndex.ToString();
          string deliveryInstr = string.Empty;
          if( !routeTempRow.IsDELIVERY_INSTRUCTIONSNull())
          {
            deliveryInstr = routeTempRow.DELIVERY_INSTRUCTIONS;
            deliveryInstr = deliveryInstr.Replace("\n\n","\n");
          }
          deliveryInstr = "RECEIVED BY: ______________________________\n" + deliveryInstr;
          wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = deliveryInstr;

          strPrintRow = RECEPIENT_DETAILS_COL + rowIndex.ToString();
          wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = getAddressDetails(routeTempRow);
          rowIndex++;
          //-------------Get all rows for this invoice number----------------//
          DataView itemDV = itemData.DeliveryItemLoad.DefaultView;
          itemDV.RowFilter = itemData.DeliveryItemLoad.TICKET_IDColumn.ColumnName + " = " + routeTempRow.TICKET_ID.ToString();
          int total_qty = 0;
          ItemDataset.DeliveryItemLoadDataTable itemTable = (ItemDataset.DeliveryItemLoadDataTable)itemDV.Table;
          string itemsText = string.Empty;
          for(int itemDVIndx=0; itemDVIndx < itemDV.Count; itemDVIndx++)
          {
            var itemRow = (ItemDataset.DeliveryItemLoadRow)itemDV[itemDVIndx].Row;
            if(!itemsText.EndsWith("\n"))
              itemsText += "\n";
            itemsText = itemsText + itemRow.QUANTITY + " - " + itemRow.DESCRIPTION;
            total_qty += itemRow.QUANTITY;
          }
				
          strPrintRow = DESCRIPTION_COL + printRowTemp;
          
          total_qty=0;
          foreach(DataRowView dv_item in itemDV)
          {
            var itemRow = (ItemDataset.DeliveryItemLoadRow)dv_item.Row;
            total_qty += itemRow.QUANTITY;
          }
          // The product total is put in front of the item lines, which each begin with a newline.
          itemsText = "TOTAL PRODUCTS: " + total_qty + itemsText;
          
          wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = itemsText;
          printRowTemp++;
          if(rowIndex < printRowTemp)
            rowIndex = printRowTemp;

          rowIndex++;
				}
        rowIndex++;

				strPrintRow = STOP_COL + rowIndex.ToString();
				wkSheet.get_Range(STOP_COL + rowIndex.ToString(), RECEPIENT_DETAILS_COL + rowIndex).Merge(true);
				wkSheet.get_Range(strPrintRow,strPrintRow).Value2 = "TOTAL ZONES: " + tmpZCount + 
					"    TOTAL ORDERS: " + truckStop.DeliveryTruckStopLoad.Rows.Count.ToString() + 
					"    TOTAL STOPS: " + truckStop.DeliveryTruckStopLoad.Rows.Count.ToString() ;
				wkSheet.get_Range(strPrintRow, strPrintRow).Font.Bold = true;

				object saveChanges = false;
				object printOut = true;
				wkBook.PrintOut(fakeObj, fakeObj,
					fakeObj, fakeObj,fakeObj, fakeObj, printOut, fakeObj);
				wkBook.Close(saveChanges,fakeObj,fakeObj); 

				excelApp.Quit();
		}

			catch(MercuryException me)
			{
				throw me;
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);
			}
		}

		/// <summary>
		/// Update individual orders staus when the main dataset gets updated
		/// </summary>
		/// <param name="orderData">dataset containing the complete order information</param>
		/// <returns>The modified dataset</returns>
		internal OrderDataset RefreshOrderData(OrderDataset orderData)
		{
			if(_orders == null)
			{
				_orders = orderData;
				this.RefreshRouteStopDetails();
				return _orders;
			}

			// Accepting changes first leaves nothing pending in the local rows before the server
			// data is merged over them.
			_orders.AcceptChanges();

			//Orders that have been removed from the server are removed from the local dataset too
			RemoveNonExistantOrders(_orders, orderData);
			
			//Create tabe to hold current route statuses
			Hashtable tbl = new Hashtable();
			
			foreach(OrderDataset.DeliveryOrderLoadRow ordRow in _orders.DeliveryOrderLoad.Rows)
			{
				//Preserve ROUTE_STATUS_ID, so that it is not overwritten by the merge
				if(!ordRow.IsROUTE_STATUS_IDNull())
				{
					tbl.Add(ordRow.INVOICE_NO, ordRow.ROUTE_STATUS_ID);
				}
				else
				{
					tbl.Add(ordRow.INVOICE_NO, 0); //store unrouted status
				}
			}

			_orders.Merge(orderData, false);

			int ROUTE_STATUS;

			foreach(OrderDataset.DeliveryOrderLoadRow ordRow in _orders.DeliveryOrderLoad.Rows)
			{
				// Orders that were already known get their saved status back. Orders new from the
				// server are not in the table and keep whatever status the server sent.
				if(tbl[ordRow.INVOICE_NO] != null)
				{
					ROUTE_STATUS = (int)tbl[ordRow.INVOICE_NO];

					if(!ordRow.IsROUTE_STATUS_IDNull())
					{
						if(ordRow.ROUTE_STATUS_ID != ROUTE_STATUS )
						{
							ordRow.ROUTE_STATUS_ID = ROUTE_STATUS;
						}
					}
					else
					{
						ordRow.ROUTE_STATUS_ID = ROUTE_STATUS;
					}
				}
			}
			Common.Log.Write(LogLevel.Info, "RouteHelper: Populating the RouteStops data grid...");
			this.RefreshRouteStopDetails();
			return _orders;
		}

    internal OrderDataset RefreshOrderDataWithoutRemove(OrderDataset orderData, string _ordersAdded, string _ordersNoInRoute)
    {
      if (_orders == null)
      {
        _orders = orderData;
        this.RefreshRouteStopDetails();
        return _orders;
      }

      _orders.AcceptChanges();

      //Create tabe to hold current route statuses
      Hashtable tbl = new Hashtable();

      foreach (OrderDataset.DeliveryOrderLoadRow ordRow in _orders.DeliveryOrderLoad.Rows)
      {
        //Preserve ROUTE_STATUS_ID, so that it is not overwritten by the merge
        if (!ordRow.IsROUTE_STATUS_IDNull())
        {
          tbl.Add(ordRow.INVOICE_NO, ordRow.ROUTE_STATUS_ID);
        }
        else
        {
          tbl.Add(ordRow.INVOICE_NO, 0); //store unrouted status
        }
      }

      _orders.Merge(orderData, false);

      int ROUTE_STATUS;

      foreach (OrderDataset.DeliveryOrderLoadRow ordRow in _orders.DeliveryOrderLoad.Rows) {
        if (tbl[ordRow.INVOICE_NO] != null) {
          ROUTE_STATUS = (int)tbl[ordRow.INVOICE_NO];

          if (!ordRow.IsROUTE_STATUS_IDNull()) {
            if (ordRow.ROUTE_STATUS_ID != ROUTE_STATUS) {
              ordRow.ROUTE_STATUS_ID = ROUTE_STATUS;
            }
          } else {
            ordRow.ROUTE_STATUS_ID = ROUTE_STATUS;
          }
        }else{
          //an order that came in while saving: mark it routed if it was added to a route
          if(_ordersAdded.IndexOf(ordRow.USER_REFERENCE) >= 0 && _ordersNoInRoute.IndexOf(ordRow.USER_REFERENCE) < 0)
          {
            ordRow.ROUTE_STATUS_ID = 1; //routed
          }
        }
      }

      Common.Log.Write(LogLevel.Info, "RouteHelper: Populating the RouteStops data grid...");
      this.RefreshRouteStopDetails();
      return _orders;
    }


		/// <summary>
		/// Update route stops if any routed order has been updated
		/// </summary>
		internal void RefreshRouteStopDetails()
		{
			try
			{
				if(_orders!=null)
				{
					OrderDataset.DeliveryOrderLoadRow orderRow;
					DataRow[] rows;
					// Address, priority and zone code are copied from the refreshed order onto its
					// stop only where the order has a value. Null fields keep the stop's old data.
					foreach(RouteStopDataset.DeliveryRouteStopLoadRow routeStopRow in _routeStops.DeliveryRouteStopLoad.Rows)
					{
						if(!((DataRowState)routeStopRow.RowState).Equals(DataRowState.Deleted))
						{
							rows = _orders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + routeStopRow.USER_REFERENCE + "'");

							if(rows.Length > 0)
							{
								orderRow = (OrderDataset.DeliveryOrderLoadRow)rows[0];

								if(!orderRow.IsADDRESSNull())
								{
									routeStopRow.ADDRESS = orderRow.ADDRESS;
								}
                if(!orderRow.IsCITY_NAMENull())
                {
                  routeStopRow.CITY_NAME = orderRow.CITY_NAME;
                }
                if(!orderRow.IsSTATE_NAMENull())
                {
                  routeStopRow.STATE_PROV_NAME = orderRow.STATE_NAME;
                }
                if(!orderRow.IsPOSTAL_CODENull())
                {
                  routeStopRow.POSTAL_CODE = orderRow.POSTAL_CODE;
                }
								if(!orderRow.IsPRIORITYNull())
								{
									routeStopRow.PRIORITY = orderRow.PRIORITY;
								}
								if(!orderRow.IsZONENAMECODENull())
								{
									routeStopRow.ZONENAMECODE = orderRow.ZONENAMECODE;
								}
								this._mapHelper.RefreshPushpins(orderRow);
							}
						}
					}			
				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				throw new MercuryException(errMsg, me);
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);
			}
		}

		/// <summary>
		/// Delete route information
		/// </summary>
		internal void DeleteRoute(int optimizationType)
		{
			try
			{
				string routeID = "-1";
				if(_routingInfoTab.TabPages[_routingInfoTab.SelectedIndex].Tag!=null && _routingInfoTab.TabPages[_routingInfoTab.SelectedIndex].Tag.ToString()!= string.Empty)
				{
					routeID = _routingInfoTab.TabPages[_routingInfoTab.SelectedIndex].Tag.ToString();
				}
				DataView viewStops = this.UpdateRouteStopView(_routingInfoTab.SelectedIndex);
				OrderDataset.DeliveryOrderLoadRow[] selectedOrderRows = new OrderDataset.DeliveryOrderLoadRow[viewStops.Count];
				int rowsAdded = 0;
				for (int i=0; i< viewStops.Count ; i--, i++ )
				{
					RouteStopDataset.DeliveryRouteStopLoadRow tempRow = (RouteStopDataset.DeliveryRouteStopLoadRow)viewStops[i].Row;
					OrderDataset.DeliveryOrderLoadRow orderRow = _orders.DeliveryOrderLoad.FindByINVOICE_NO(tempRow.INVOICE_ID);
					if ( orderRow != null )
					{
						orderRow.ROUTE_STATUS_ID = 0;
						selectedOrderRows[rowsAdded] = orderRow;
						rowsAdded ++;
					}
					tempRow.Delete();
				}
        this._mapHelper.DeleteRoute(selectedOrderRows);
				RouteDataset.DeliveryRouteLoadRow routeDataRow = this._routeData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(routeID));
				if(routeDataRow != null)
				{
					routeDataRow.Delete();
				}
				// The origin entry is removed at the same index as the tab, keeping _tabData
				// parallel to TabPages.
				_tabData.RemoveAt(_routingInfoTab.SelectedIndex);
				// When only this route and the placeholder remain, the tab is kept and emptied
				// instead of removed, and a fresh origin is appended so the counts still match.
				if (_routingInfoTab.TabPages.Count == 2)
				{
					_routingInfoTab.SelectedTab.Tag = string.Empty;
					_tabData.Add(new RouteOrigin()); // reset origin for tab
					this.TabClickNoOptimize(optimizationType);
				}
				else
				{
					_routingInfoTab.TabPages.Remove(_routingInfoTab.SelectedTab);
				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				throw new MercuryException(errMsg, me);
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);
			}
		}

		/// <summary>
		/// Delete route information corresponding to a saved route
		/// </summary>
		/// <param name="routeID">The route ID of the route to be deleted</param>
		internal void DeleteSavedRoute(int routeID)
		{
			try
			{
				int selectedTabIndex = -1;
				for(int i=0; i< _routingInfoTab.TabCount;i++)
				{
					// If more than one tab matches the route id, the last match is used.
					if(_routingInfoTab.TabPages[i].Tag.ToString() == routeID.ToString())
					{
						selectedTabIndex = i;
					}
				}
				if(selectedTabIndex != -1)
				{
					_routingInfoTab.SelectedIndex = selectedTabIndex;
					this.TabClickNoDraw();
					DataView viewStops = this.UpdateRouteStopView(selectedTabIndex);
					OrderDataset.DeliveryOrderLoadRow[] selectedOrderRows = new OrderDataset.DeliveryOrderLoadRow[viewStops.Count];
					int rowsAdded = 0;
					for (int i=0; i< viewStops.Count ; i--, i++ )
					{
						RouteStopDataset.DeliveryRouteStopLoadRow tempRow = (RouteStopDataset.DeliveryRouteStopLoadRow)viewStops[i].Row;
						OrderDataset.DeliveryOrderLoadRow orderRow = _orders.DeliveryOrderLoad.FindByINVOICE_NO(tempRow.INVOICE_ID);
						if ( orderRow != null )
						{
							orderRow.ROUTE_STATUS_ID = 0;
							selectedOrderRows[rowsAdded] = orderRow;
							rowsAdded ++;
						}
						tempRow.Delete();
					}
					this._mapHelper.DeleteRoute(selectedOrderRows);
					RouteDataset.DeliveryRouteLoadRow routeDataRow = this._routeData.DeliveryRouteLoad.FindByROUTE_ID(routeID);
					if(routeDataRow != null)
					{
						routeDataRow.Delete();
					}
					_tabData.RemoveAt(selectedTabIndex);
					// When only this route and the placeholder remain, the route tab is removed,
					// the placeholder is renamed to the next "Route n", and a new placeholder is
					// appended. There is always one route tab in front of the placeholder.
					if (_routingInfoTab.TabPages.Count == 2)
					{
						_routingInfoTab.TabPages.Remove(_routingInfoTab.TabPages[selectedTabIndex]);
						TabPage tempTab = new TabPage();
						tempTab.Tag = string.Empty;
						_routeCount = _routeCount + 1;
						string tabName = "Route " + _routeCount;
						int selectedIndex = _routingInfoTab.TabPages.Count - 1;
						_routingInfoTab.TabPages[_routingInfoTab.TabPages.Count - 1].Text = tabName;
						_routingInfoTab.TabPages[_routingInfoTab.TabPages.Count - 1].Name = tabName;
						tempTab.Name = RouteHelper.NEW_ROUTE_TAB_CAPTION;
						tempTab.Text = RouteHelper.NEW_ROUTE_TAB_CAPTION;
						_routingInfoTab.TabPages.Add(tempTab);
						_tabData.Add(new RouteOrigin());
						_routingInfoTab.SelectedIndex = selectedIndex;
						this.TabClick();
					}
					else
					{
						_routingInfoTab.TabPages.Remove(_routingInfoTab.TabPages[selectedTabIndex]);
					}

				}
			}
			catch(MercuryException me)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorDeleteStops);
				Common.Log.Write(LogLevel.Debug, errMsg, me);
				throw new MercuryException(errMsg, me);
			}
			catch(Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorDeleteStops);
				Common.Log.Write(LogLevel.Debug, errMsg, ex);
				throw new MercuryException(errMsg, ex);
			}
		}

		/// <summary>
		/// Return if a string is a number
		/// </summary>
		/// <param name="s">The input</param>
		/// <returns>True if the string is an integer</returns>
		internal bool IsNumber(string s)
		{
			bool retVal = true;
			try
			{
				// An empty string is not a number. Every character must pass char.IsNumber.
				if(s.Length < 1)
					retVal = false;
				foreach(char c in s)
				{
					if (!char.IsNumber(c))
					{
						retVal = false;
						break;
					}
				}
			}
			catch(Exception)
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Add the selected origin to the selected route
		/// </summary>
		internal void AddOriginToRoute()
		{
			RouteOrigin selectedRouteOrigin = (RouteOrigin)_tabData[_routingInfoTab.SelectedIndex];

			RouteDataset tempData = _routeData;
			RouteDataset.DeliveryRouteLoadRow selectedRouteRow = 
				tempData.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_routingInfoTab.SelectedTab.Tag.ToString()));
			if(selectedRouteRow != null)
			{
				//Reset all field in case the store has been reselected
				selectedRouteRow.SetORIGIN_ADDRESS_INDV_ORG_IDNull();
				selectedRouteRow.SetORIGIN_ADDRESS_INDV_ORG_TYP_CDNull();
				selectedRouteRow.SetSTORE_NAMENull();
				selectedRouteRow.SetORIGIN_ADDRESSNull();
				selectedRouteRow.SetCITY_NAMENull();
				selectedRouteRow.SetSTATE_PROVINCE_NAMENull();
				selectedRouteRow.SetZIP_CODENull();
				selectedRouteRow.SetCOUNTRY_NAMENull();
				selectedRouteRow.SetLATITUDENull();
				selectedRouteRow.SetLONGITUDENull();
				
				// The origin is marked unverified until coordinates are copied below.
				selectedRouteRow.VERIFIED_IND = Convert.ToInt16(false);
				// An origin with Address1 set is stored as a typed address ("J"). Otherwise a
				// non-zero StoreID is stored as a store origin ("S"). With neither, the origin is
				// removed from the map.
				if(selectedRouteOrigin.OriginAddress.Address1 != null)
				{
					//If the selected store is 'None'- store the origin info'
					selectedRouteRow.ORIGIN_ADDRESS = selectedRouteOrigin.OriginAddress.Address1;
					selectedRouteRow.CITY_NAME = selectedRouteOrigin.OriginAddress.City;
					selectedRouteRow.STATE_PROVINCE_NAME = selectedRouteOrigin.OriginAddress.State;
					selectedRouteRow.ZIP_CODE = selectedRouteOrigin.OriginAddress.PostalCode;
					selectedRouteRow.COUNTRY_NAME = selectedRouteOrigin.OriginAddress.Country;
					selectedRouteRow.ORIGIN_ADDRESS_INDV_ORG_TYP_CD = RouteHelper.NEW_ADDRESS_ORIGIN;
					if(selectedRouteOrigin.OriginAddress.Latitude != null)
					{
						selectedRouteRow.LATITUDE = selectedRouteOrigin.OriginAddress.Latitude;
						selectedRouteRow.LONGITUDE = selectedRouteOrigin.OriginAddress.Longitude;
						selectedRouteRow.VERIFIED_IND = Convert.ToInt16(true);
					}
				}
				else
				{
					//If the selected store is not none
					if(selectedRouteOrigin.StoreID != 0)
					{
						selectedRouteRow.ORIGIN_ADDRESS_INDV_ORG_ID = selectedRouteOrigin.StoreID;
						selectedRouteRow.ORIGIN_ADDRESS_INDV_ORG_TYP_CD = RouteHelper.STORE_ORIGIN;
					}
					else
					{
						//remove the origin if both are zero
						_mapHelper.RemoveOrigin();
					}
				}
			}
		}

		#region Private methods

		/// <summary>
		/// Update the route stop datagrid uniformly
		/// </summary>
		/// <param name="stopsTableView">Table containing the stops information</param>
		private void FormatRouteStopGrid(DataView stopsTableView)
		{
			// The grid's first table style is mapped to this table, and the id and name columns
			// are hidden from view.
			RouteStopDataset.DeliveryRouteStopLoadDataTable dt = (RouteStopDataset.DeliveryRouteStopLoadDataTable)stopsTableView.Table;
            
			//Hide columns
			_orderList.TableStyles[0].MappingName = dt.TableName;
			dt.ROUTE_IDColumn.ColumnMapping = MappingType.Hidden;
			dt.DELIVERY_PRIORITY_CODE_IDColumn.ColumnMapping = MappingType.Hidden;
			dt.DELIVERY_ZONE_IDColumn.ColumnMapping = MappingType.Hidden;
			dt.ROUTE_NAMEColumn.ColumnMapping = MappingType.Hidden;
			dt.INVOICE_IDColumn.ColumnMapping = MappingType.Hidden;        
			
		}

		/// <summary>
		/// Insert the route details into the RouteInfo Dataset
		/// </summary>
		/// <param name="routeName">The selected tab name</param>
		/// <param name="tabID">The 'count' prefixed with 'Route ' that represents the route name. Also, to which the route_id is associated.</param>
		private void InsertRouteData(string routeName, int tabID)
		{
			RouteDataset.DeliveryRouteLoadRow newRoute = _routeData.DeliveryRouteLoad.NewDeliveryRouteLoadRow();
			newRoute.ROUTE_NAME = routeName;
			newRoute.COMPLETE_IND = 0;
			newRoute.PUBLISH_IND = 0;
			newRoute.ORIGIONAL_ROUTE_STOPS_TOTAL = 0;
			// A store id of -1 stores no store on the route.
			if(_storeID == -1)
			{
				newRoute.SetSTORE_IDNull();
			}
			else
			{
				newRoute.STORE_ID = _storeID;
			}
			newRoute.OPTIMIZATION_TYP_ID = 1;
			newRoute.ROUTE_DATE = _deliveryDate;
			// The Tag is set from the ROUTE_ID the new row already carries, and the row is then
			// added to the table. Later lookups by FindByROUTE_ID(int.Parse(Tag)) depend on that
			// id.
			_routingInfoTab.TabPages[tabID].Tag = newRoute.ROUTE_ID;
			_routeData.DeliveryRouteLoad.Rows.Add(newRoute);
		}

		/// <summary>
		/// To make sure that routenames are not duplicated
		/// </summary>
		private void UpdateRouteCount()
		{
			try
			{
				for (int i=0; i< _routeData.DeliveryRouteLoad.Rows.Count; i++)
				{
					if(_routeData.DeliveryRouteLoad[i].RowState != System.Data.DataRowState.Deleted)
					{
						// Split with an empty separator array splits on whitespace, so "Route 12"
						// gives "12". Only names shorter than 9 characters whose last word is all
						// digits are counted. If anything throws, the count is simply bumped by
						// one.
						string[] opResult = _routeData.DeliveryRouteLoad[i].ROUTE_NAME.Split(new char[0]);
						if(_routeData.DeliveryRouteLoad[i].ROUTE_NAME.Length <9 && 
							opResult[opResult.Length-1].Trim() != string.Empty && IsNumber(opResult[opResult.Length-1]))
						{
							int tempCount = int.Parse(opResult[opResult.Length-1]);
							if (_routeCount < tempCount)
							{
								_routeCount = tempCount;
							}
						}
					}
				}

			}
			catch(Exception)
			{
				_routeCount = _routeCount + 1;
			}
		}

		/// <summary>
		/// Given a particular selected tab, assemble the corresponding stop information from a dataable and view
		/// </summary>
		/// <param name="tabIndex">The selected tab index</param>
		/// <returns>A dataview consisting of route stop information</returns>
		private DataView UpdateRouteStopView(int tabIndex)
		{
			// This is the table's shared DefaultView. The grid is bound to it, so setting the
			// filter and sort here also changes what the grid shows. Only current rows are shown,
			// which hides deleted stops.
			DataView viewStops = this._routeStops.DeliveryRouteStopLoad.DefaultView;
			string selectedTabRoute = "-1";
			if(_routingInfoTab.TabPages[tabIndex].Tag!=null &&  _routingInfoTab.TabPages[tabIndex].Tag.ToString() != string.Empty)
			{
				selectedTabRoute = _routingInfoTab.TabPages[tabIndex].Tag.ToString();
			}
            
			viewStops.RowFilter = this._routeStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName + " = " + selectedTabRoute;
			viewStops.RowStateFilter = DataViewRowState.CurrentRows;
			viewStops.Sort = this._routeStops.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;
			return viewStops;
		}

		/// <summary>
		/// Assemble the recipient details column
		/// </summary>
		/// <param name="order">input order row</param>
		/// <param name="dtRow">Input route stop row</param>
		/// <returns></returns>
		private string getAddressDetails(OrderDataset.DeliveryOrderLoadRow order, RouteStopDataset.DeliveryRouteStopLoadRow dtRow)
		{
			string sb = string.Empty;

			if(dtRow.RECIPIENT_NAME.EndsWith("\n"))
			{
				sb = dtRow.RECIPIENT_NAME.ToString();
			}
			else
			{
				sb = dtRow.RECIPIENT_NAME.ToString() + "\n";
			}

			if( !dtRow.IsRECIPIENT_ADDRESSNull())
			{
				if(dtRow.RECIPIENT_ADDRESS.ToString().IndexOf(",\r\n",0) != -1)
				{
					// Only the part before the first ",\r\n" of the recipient address is printed,
					// minus one more character.
					sb = sb + dtRow.RECIPIENT_ADDRESS.ToString().Substring(0, dtRow.RECIPIENT_ADDRESS.ToString().IndexOf(",\r\n",0) - 1);
				}
				else
				{
					sb = sb + dtRow.RECIPIENT_ADDRESS;
				}
				if(!sb.EndsWith("\n"))
				{
					sb = sb + "\n";
				}
			}
			if (!order.IsRECIPIENT_CITY_NAMENull()
				&& !order.IsRECIPIENT_STATE_PROV_NAMENull()
				&& !order.IsRECIPIENT_POSTAL_CODENull())
			{
				sb = sb + order.RECIPIENT_CITY_NAME + ", " + order.RECIPIENT_STATE_PROV_NAME + "  " + order.RECIPIENT_POSTAL_CODE;
				if(!sb.EndsWith("\n"))
				{
					sb = sb + "\n";
				}
			}
			if (!order.IsRECIPIENT_PHONE_NUMBERNull())
            {
                string phone = order.RECIPIENT_PHONE_NUMBER.ToString().Replace("\n", " ");
                // Ten-digit numbers print as "(123)456-7890" and seven-digit numbers as
                // "123-4567". Any other length is printed as stored.
                if(phone.Length == 10)
                {
                    phone = String.Format("({0}){1}-{2}", phone.Substring(0,3), phone.Substring(3,3), phone.Substring(6,4));
                }
                else if(phone.Length == 7)
                {
                    phone = String.Format("{0}-{1}", phone.Substring(0,3), phone.Substring(3,4));
                }
				sb = sb + "Tel: " + phone;
            }
			// Trailing newlines are removed so the cell does not end in blank lines.
			sb = sb.TrimEnd("\n".ToCharArray());

			return sb;
		}

		/// <summary>
		/// Assemble the recipient details column
		/// </summary>
		/// <param name="dtRow">Input route stop row</param>
		/// <returns></returns>
		private string getAddressDetails(TruckStopDataset.DeliveryTruckStopLoadRow dtRow)
		{
			string sb = string.Empty;

			if(dtRow.RECIPIENT_NAME.EndsWith("\n"))
			{
				sb = dtRow.RECIPIENT_NAME.ToString() ;
			}
			else
			{
				sb = dtRow.RECIPIENT_NAME.ToString() + "\n";
			}

			if( !dtRow.IsADDRESSNull())
			{
				if(dtRow.ADDRESS.ToString().IndexOf(",\r\n",0) != -1)
				{
					sb = sb + dtRow.ADDRESS.ToString().Substring(0, dtRow.ADDRESS.ToString().IndexOf(",\r\n",0) - 1);
				}
				else
				{
					sb = sb + dtRow.ADDRESS;
				}	
				if(!sb.EndsWith("\n"))
				{
					sb = sb + "\n";
				}
				}
			if (!dtRow.IsCITY_NAMENull()
				&& !dtRow.IsSTATE_NAMENull()
				&& !dtRow.IsPOSTAL_CODENull())
			{
				sb = sb + dtRow.CITY_NAME + ", " + dtRow.STATE_NAME + "  " + dtRow.POSTAL_CODE;
				if(!sb.EndsWith("\n"))
				{
					sb = sb + "\n";
				}
			}
			if (!dtRow.IsRECIPIENT_PHONE_NUMBERNull())
			{
                string test = dtRow.RECIPIENT_PHONE_NUMBER.ToString().Replace("\n", " ");
                if(test.Length == 10)
                {
                    test = String.Format("({0}){1}-{2}", test.Substring(0,3), test.Substring(3,3), test.Substring(6,4));
                }
                else if(test.Length == 7)
                {
                    test = String.Format("{0}-{1}", test.Substring(0,3), test.Substring(3,4));
                }
				sb = sb + "Tel: " + test;
			}
			sb = sb.TrimEnd("\n".ToCharArray());

			return sb;
		}

		/// <summary>
		///Removes orders no longer available(CLOSED) on the server
		///(granted if route contains an order now closed, it will still remain in the route, 
		///because orderQuery never returns it now about to be removed.  Super rare race condition)
		/// </summary>
		/// <param name="_orders">Main order dataset</param>
		/// <param name="orderData">Latest orders from server</param>
		private void RemoveNonExistantOrders(OrderDataset _orders, OrderDataset orderData)
		{
			for(int i = 0; i < _orders.DeliveryOrderLoad.Rows.Count; i++)
			{
				if(i > _orders.DeliveryOrderLoad.Rows.Count - 1)
				{
					break;
				}

				OrderDataset.DeliveryOrderLoadRow ordRow = 
					(OrderDataset.DeliveryOrderLoadRow)_orders.DeliveryOrderLoad.Rows[i];

				OrderDataset.DeliveryOrderLoadRow serverOrderRow = orderData.DeliveryOrderLoad.FindByINVOICE_NO(ordRow.INVOICE_NO);
				if(serverOrderRow == null) //Order does not exist, Remove Order
				{
					// Remove, unlike Delete, takes the row out of the table at once, leaving no
					// Deleted row behind.
					_orders.DeliveryOrderLoad.Rows.Remove(ordRow); //removed rather than deleted, so that a reload does not bring it back
					// Rows.Remove shifts the following rows down one place, so the index steps
					// back to look at the row that moved into slot i.
					i--;
				}
			}
		}

		#endregion
	}
}

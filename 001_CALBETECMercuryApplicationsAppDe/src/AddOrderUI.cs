using System;
using System.Collections;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Text;
using System.Data;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;
using OposScanner_1_9_Lib;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for AddOrderUI.
	/// </summary>
	internal class AddOrderUI : Form
	{
		private const int ENTER_KEY = 13;
		private const string NEW_ADDRESS_ORIGIN = "J";
		private const string STORE_ORIGIN = "S";

		/// <summary>
		/// Single-argument signature used to Invoke the data handlers on the UI thread.
		/// </summary>
		delegate void loadDataDelegate(object data);
		private System.Windows.Forms.Label lblInstructions;
		private System.Windows.Forms.TextBox txtOrderNumber;
	
		private System.Windows.Forms.Label lblOrderNumber;
		private System.Windows.Forms.Button cmdEscape;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.GroupBox grpBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private RoutingWorker	 _routeWorker;
		private ZoneCreationWorker _zoneWorker;
		private int _storeID;
		private DateTime _delivDate;
		private IMapViewHelper _mapHelper;
		private RouteHelper _routeTabHelper;
		private CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.OrderDataset _selectedOrders;
		private System.Windows.Forms.TabControl _tabRoute;
		private TreeViewHelper _treeHelper;
		private string _ordersAdded;
		private StringBuilder  _invoiceList;
		private OPOSScannerClass _scanner = null;
		private System.Windows.Forms.HelpProvider helpProvider1;
		/// <summary>
		/// Comma-prefixed list of the USER_REFERENCE values added while the dialog was open.
		/// </summary>
		internal string OrderAdded
		{
			get{return _ordersAdded;}
			set{_ordersAdded = value;}
		}

		/// <summary>
		/// Opens the dialog over the route being edited. Each order entered is added to the route of
		/// the selected tab of tabRoute through routeTabHelper, to the order tree through treeHelper
		/// and to selectedOrders, and is drawn through mapHelper. The address text that mapHelper
		/// reports while placing the pushpins is also appended to invoiceList.
		/// </summary>
		internal AddOrderUI(IMapViewHelper mapHelper, RouteHelper routeTabHelper, TabControl tabRoute, TreeViewHelper treeHelper, OrderDataset selectedOrders, int storeID, DateTime delivDate, StringBuilder invoiceList)
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			_mapHelper = mapHelper;
			_routeTabHelper = routeTabHelper;
			_tabRoute = tabRoute;
			_treeHelper = treeHelper;
			_selectedOrders = selectedOrders;
			_storeID = storeID;
			_delivDate = delivDate;
			_invoiceList = invoiceList;
			_ordersAdded = String.Empty;

			_routeWorker = new RoutingWorker();
			_zoneWorker = new ZoneCreationWorker();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddOrderUI));
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.grpBox = new System.Windows.Forms.GroupBox();
			this.lblInstructions = new System.Windows.Forms.Label();
			this.txtOrderNumber = new System.Windows.Forms.TextBox();
			this.lblOrderNumber = new System.Windows.Forms.Label();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.grpBox.SuspendLayout();
			this.SuspendLayout();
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
			this.cmdEscape.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cmdEscape, "cmdEscape");
			this.cmdEscape.Name = "cmdEscape";
			this.helpProvider1.SetShowHelp(this.cmdEscape, ((bool)(resources.GetObject("cmdEscape.ShowHelp"))));
			this.cmdEscape.Click += new System.EventHandler(this.cmdEscape_Click);
			// 
			// grpBox
			// 
			this.grpBox.Controls.Add(this.lblInstructions);
			this.grpBox.Controls.Add(this.txtOrderNumber);
			this.grpBox.Controls.Add(this.lblOrderNumber);
			resources.ApplyResources(this.grpBox, "grpBox");
			this.grpBox.Name = "grpBox";
			this.helpProvider1.SetShowHelp(this.grpBox, ((bool)(resources.GetObject("grpBox.ShowHelp"))));
			this.grpBox.TabStop = false;
			// 
			// lblInstructions
			// 
			resources.ApplyResources(this.lblInstructions, "lblInstructions");
			this.lblInstructions.Name = "lblInstructions";
			this.helpProvider1.SetShowHelp(this.lblInstructions, ((bool)(resources.GetObject("lblInstructions.ShowHelp"))));
			// 
			// txtOrderNumber
			// 
			resources.ApplyResources(this.txtOrderNumber, "txtOrderNumber");
			this.txtOrderNumber.Name = "txtOrderNumber";
			this.helpProvider1.SetShowHelp(this.txtOrderNumber, ((bool)(resources.GetObject("txtOrderNumber.ShowHelp"))));
			this.txtOrderNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtOrderNumber_KeyPress);
			// 
			// lblOrderNumber
			// 
			resources.ApplyResources(this.lblOrderNumber, "lblOrderNumber");
			this.lblOrderNumber.Name = "lblOrderNumber";
			this.helpProvider1.SetShowHelp(this.lblOrderNumber, ((bool)(resources.GetObject("lblOrderNumber.ShowHelp"))));
			// 
			// AddOrderUI
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cmdEscape;
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.grpBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddOrderUI";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.AddOrderUI_Load);
			this.grpBox.ResumeLayout(false);
			this.grpBox.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Handles an OPOS data event. The order is loaded only while this dialog holds focus;
		/// otherwise the scan is dropped. In both cases the scanner is re-armed below.
		/// </summary>
		public void ScannerInterface_DataEvent(int Status)
		{
			try
			{
				Common.Log.Write(LogLevel.DEBUG,"Scanner Event Recieved");

				if (this.ContainsFocus)
				{
					Common.Log.Write(LogLevel.VERBOSE,"Scan Event recieved");
					//if there was something in the scanner of type scandata use that otherwise use the scandatalabel
					if (_scanner.ScanData.ToString().Length > 0)
					{		
						txtOrderNumber.Text = _scanner.ScanData.ToString();
					}
					else if (_scanner.ScanDataLabel.ToString().Length > 0)
					{		
						txtOrderNumber.Text =  _scanner.ScanDataLabel.ToString();
					}
						
					LoadOrder();
				}

				// OPOS turns DataEventEnabled off after each data event is delivered. Re-enabling
				// it and clearing input here is what lets the next scan raise an event at all.
				_scanner.DataEventEnabled = true;
				_scanner.DeviceEnabled = true;
				_scanner.FreezeEvents = false;
				_scanner.ClearInput();
			}
			catch (Exception ex)
			{
				Common.Log.Write(LogLevel.ERROR,"Unable to claim the Bar Code scanner {0}", ex);
			}
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			const int WM_ACTIVATEAPP = 0x1C;
			// For WM_ACTIVATEAPP, a nonzero WParam means this application is being activated.
			// Deactivation is passed on untouched.
			if (m.Msg == WM_ACTIVATEAPP && _scanner != null)
			{
				bool activated = (m.WParam.ToInt32() == 0) ? false : true;
				// The claim is redone on reactivation only when the device was left enabled, and
				// data events and decoding are switched back on with it.
				if (activated && _scanner.DeviceEnabled == true)
				{
					_scanner.ClaimDevice(GetScannerTimeout());
					_scanner.DataEventEnabled = true;
					_scanner.DecodeData = true;
				}
			}
			base.WndProc (ref m);
		}

		/// <summary>
		/// Returns the ClaimDevice timeout in milliseconds, falling back to 100 when reading or
		/// converting the setting throws. Convert.ToInt32 turns a null string into 0 rather than
		/// throwing.
		/// </summary>
		protected int GetScannerTimeout()
		{
			int iTimeout = 100;
			try
			{
				string strConversionTool = LocalConfiguration.GetMercurySetting( MercurySettingType.Client,
					"OPOS Hardware",
					"DEVICETIMEOUT" );
				iTimeout = Convert.ToInt32(strConversionTool);
			}
			catch (Exception ex)
			{
				Common.Log.Write(LogLevel.ERROR,"Unable to read scanner timeout configuration {0}", ex);
			}
			return iTimeout;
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
		
		/// <summary>
		/// This procedure intercepts command such as hotkeys.
		/// In this case when the the tilde key is pressed, a window pops-up and basically simulates a barcode scanner.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
			// Returning true consumes the tilde key so it is never typed into the order box.
			if (Keys.Oemtilde == keyData)
			{
				ScanInput _input = new ScanInput();

				_input.ShowDialog(this); 

				// The text is read after ShowDialog returns, whatever button closed it, so a
				// dismissed dialog still loads whatever it holds.
				txtOrderNumber.Text = _input.txtScanInput.Text;
				
				_input.Close();

				Common.Log.Write(LogLevel.DEBUG,"ProcessCmdKey: Barcode scanner data [{0}]", txtOrderNumber.Text);

				LoadOrder();
				return true;
			}

			//Defaults to parent processing
			return base.ProcessCmdKey(ref msg, keyData);
		}


		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			LoadOrder();
		}

		private void cmdEscape_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void txtOrderNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 13 is the carriage return that KeyPress reports for Enter.
			if (e.KeyChar == ENTER_KEY)
				LoadOrder();
		}

		/// <summary>
		/// Loads the order entered in the order number text box
		/// </summary>
		private void LoadOrder()
		{
			string strOrderID = null;
			
			// The check runs before Trim, so text of only spaces passes and reaches the worker as
			// an empty string.
			if (txtOrderNumber.Text != String.Empty)
			{
				try
				{
					strOrderID = txtOrderNumber.Text.Trim();
				}
				catch (Exception) 
				{
					Common.DisplayMessageBox(this,Common.GetErrorDescription(ClientUIError.AddOrderErrorInvalidID),this.Text);
					return;
				}			
				// The form stays disabled while the load runs asynchronously, which blocks a
				// second submit. It is re-enabled in AddOrderToRoute or in the error paths of
				// LoadAddOrderCallback.
				this.Enabled = false;
			
				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the LoadOrder method in the RouteWorker...");

				_routeWorker.LoadOrder(_delivDate, _storeID, strOrderID, new AsynchronousCallback(this.LoadAddOrderCallback));
			}
			//If there is no text in the textbox, then display the message
			else
				Common.DisplayMessageBox(this,Common.GetMessageDescription(ClientUIMessage.AddOrderMsgEnterOrderNo),this.Text);
		}

		private void AddOrderUI_Load(object sender, System.EventArgs e)
		{
			txtOrderNumber.Focus();
			DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.AddOrder);
		}

		private bool IsNumber(String s) 
		{
			foreach (Char c in s) 
			{
				if (!Char.IsNumber(c)) 
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Callback from LoadOrder(). Adds the order and displays the updated list of orders.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadAddOrderCallback(bool success, AsynchronousError error, params object[] data)
		{
			// The worker may call back off the UI thread, so each UI action is marshalled through
			// Invoke. On failure, both the message and the re-enable go through Invoke, in that
			// order.
			try
			{
				if (success)
				{
					//add the order to the route.
					if(this.InvokeRequired)
					{
						loadDataDelegate  del = new loadDataDelegate(AddOrderToRoute);
						this.Invoke(del, new object[] {data[0]});
					}
					else
						this.AddOrderToRoute(data[0]);
				}
				else
				{
					Common.Log.Write(LogLevel.ERROR, error.Description);
				
					string strError = Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder);
					if(this.InvokeRequired) 
					{	
						DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(del, new object[] {this, strError, this.Text});
						EnableControlDelegate enableDel = new EnableControlDelegate(EnableControl);
						this.Invoke(enableDel,  new  object[] {this, true});
					}
					else
					{
						Common.DisplayMessageBox(this,strError,this.Text);
						this.Enabled = true;
					}
				}

			}
			catch (MercuryException ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder);
				Common.Log.Write(LogLevel.ERROR, strError, ex);
			
				if(this.InvokeRequired) 
				{								
					DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(del, new object[] {this, strError, this.Text});
					EnableControlDelegate enableDel = new EnableControlDelegate(EnableControl);
					this.Invoke(enableDel, new object[] {this, true});
				}
				else
				{
					Common.DisplayMessageBox(this,strError,this.Text);
					this.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, strError, ex);
				if(this.InvokeRequired) 
				{
					DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(del, new object[] {this, strError, this.Text});
					EnableControlDelegate enableDel = new EnableControlDelegate(EnableControl);
					this.Invoke(enableDel, new object[] {this, true});
				}
				else
				{
					Common.DisplayMessageBox(this,strError,this.Text);
					this.Enabled = true;
				}
			}
		}


		/// <summary>
		/// Add the order to the route. If the order ID doesn't exist, then a message stating so is displayed stating that the order is not valid.
		/// If the Order ID exists, then it checks to see if the order is in the selected route already, if so then a stating so is displayed.
		/// If no errors occur, then the order is added to the route.
		/// </summary>
		/// <param name="data"></param>
		private void AddOrderToRoute(object data)
		{
			OrderDataset orders = (OrderDataset)data;
			int optimizeType = GetOptimizationType();

			// Enabled is restored before any check, so every early return below leaves the dialog
			// usable.
			this.Enabled = true;

			Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the GetRouteStopDetails method in RouteHelper...");

			RouteStopDataset routeStops = _routeTabHelper.GetRouteStopDetails(_tabRoute.SelectedIndex);
			DataView view = routeStops.DeliveryRouteStopLoad.DefaultView;
			// Sorting ascending puts the highest stop number last. For stops 1, 2 and 5, intSeqNo
			// becomes 5 and the next order gets 6. An empty route starts at 0, so its first order
			// gets 1.
			view.Sort = routeStops.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName + " ASC";

			int intSeqNo = 0;

			if(view.Count != 0)
				intSeqNo = ((RouteStopDataset.DeliveryRouteStopLoadRow)(view[view.Count - 1].Row)).STOP_NUMBER;

			if(orders.DeliveryOrderLoad.Rows.Count > 0)
			{
				RouteStopDataset dtSource;
				// The filter is applied to a copy, so setting RowFilter leaves the helper's own
				// RouteStops view untouched.
				dtSource = (RouteStopDataset)_routeTabHelper.RouteStops.Copy();
				DataView dv = dtSource.DeliveryRouteStopLoad.DefaultView;
				string strUserReference = ((OrderDataset.DeliveryOrderLoadRow)orders.DeliveryOrderLoad.Rows[0]).USER_REFERENCE;
				// Only the first loaded row's USER_REFERENCE is checked against the stops. Quotes
				// are doubled, so O'Neil becomes 'O''Neil' inside the filter.
				dv.RowFilter = dtSource.DeliveryRouteStopLoad.USER_REFERENCEColumn.ColumnName +  " = '" + EscapeFilterValue(strUserReference) + "'";             
				if(dv.Count != 0)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.AddOrderMsgOrderRouted), this.Text);
					txtOrderNumber.Focus();
					return;
				}

				if(((OrderDataset.DeliveryOrderLoadRow)orders.DeliveryOrderLoad.Rows[0]).DELIVERED_IND == (int)DeliveryStatus.Delivered)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.OrderAlreadyDelivered), this.Text);
					txtOrderNumber.Focus();
					return;
				}
				//check if the order is within the delivery date range
				if(!((OrderDataset.DeliveryOrderLoadRow)orders.DeliveryOrderLoad.Rows[0]).IsDELIVERY_DATE_INDNull() && ((OrderDataset.DeliveryOrderLoadRow)orders.DeliveryOrderLoad.Rows[0]).DELIVERY_DATE_IND.CompareTo("0") == 0)
				{
					if (Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.OrderNotWithinRouteDateRange), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						txtOrderNumber.Focus();
						return;
					}
				}
				//check to see if the order is for the selected store
				if(!((OrderDataset.DeliveryOrderLoadRow)orders.DeliveryOrderLoad.Rows[0]).IsSTORE_IDNull() && ((OrderDataset.DeliveryOrderLoadRow)orders.DeliveryOrderLoad.Rows[0]).STORE_ID.CompareTo(string.Format("{0}",_storeID)) != 0 && _storeID > 0)
				{
					if (Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.OrderNotForThisStore), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						txtOrderNumber.Focus();
						return;
					}
				}
				
				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the CreatePushpins method in MapViewHelper...");

				// Any text returned is shown to the user and also appended to _invoiceList with a
				// leading space.
				StringBuilder addressInfo = _mapHelper.CreatePushpins(orders);
				if(addressInfo.Length > 0)
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRoutePushpinAddress) + "\n" + addressInfo.ToString(), this.Text);
					_invoiceList.Append(" " + addressInfo.ToString());
				}

				// Merging into _selectedOrders is what lets IsAddedToRoute and the fallback branch
				// below find this order on a later entry.
				_routeTabHelper.Orders.Merge(orders);
				_selectedOrders.Merge(orders.DeliveryOrderLoad);

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the AddOrder method in the RouteHelper...");

				_treeHelper.AddOrders(orders);

				ArrayList ZoneList = new ArrayList();
            
				foreach(OrderDataset.DeliveryOrderLoadRow orderRow in orders.DeliveryOrderLoad.Rows)
				{
					ZoneList.Add(orderRow.ZONE_ID);
				}

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the DrawZones method...");

				// Zone loading is asynchronous; zones are drawn later by LoadZonesCallback,
				// independently of the steps below.
				DrawZones(ZoneList);

				// When AddTab fails, the merge, tree and pushpin updates above are already
				// applied. The return skips only the stop numbering, list refresh and map route.
				try 
				{
					Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the AddTab method in the RouteHelper...");

					_routeTabHelper.AddTab();
				} 
				catch(MercuryException ex)
				{
					Common.DisplayMessageBox(this, ex.Message, this.Text);
					return;
				}

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Adding the orders to the tab control...");

				// Each loaded row takes the next sequence number. _ordersAdded gains a comma
				// before every reference, so adding 100 then 101 to an empty value gives
				// ",100,101".
				for(int itr = 0; itr < orders.DeliveryOrderLoad.Rows.Count; itr++)
				{
					intSeqNo++;
					_routeTabHelper.AddOrder(_tabRoute.SelectedIndex,orders.DeliveryOrderLoad[itr].USER_REFERENCE.ToString(), intSeqNo);        
					_ordersAdded = _ordersAdded + "," + orders.DeliveryOrderLoad[itr].USER_REFERENCE.Trim();
				}

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the PopulateList method in the RouteHelper...");

				_routeTabHelper.PopulateList(_tabRoute.SelectedIndex);

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the DrawRoute method in MapViewHelper...");

				routeStops = _routeTabHelper.GetRouteStopDetails(_tabRoute.SelectedIndex);

				// A single stop means the route is new, so the whole route and its origin are
				// drawn. More stops are appended with the route's optimization type, and zero
				// stops draw nothing.
				if(routeStops.DeliveryRouteStopLoad.Count == 1) //Then it will draw the origin and the route
				{
					_mapHelper.DrawRoute(routeStops);
					AddOrigin();
				}
				else if(routeStops.DeliveryRouteStopLoad.Count > 1)
				{
					_mapHelper.AddNewStop(routeStops, 1, optimizeType);
				}

				txtOrderNumber.Text = String.Empty;
				txtOrderNumber.Focus();
			}
			else
			{
				// No rows came back from the load, so the order is looked up among orders already
				// held in _selectedOrders.
				if (!IsAddedToRoute(txtOrderNumber.Text.Trim())) //order not added to route, however it is valid
				{
					DataRow[] lstOrders = _selectedOrders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + EscapeFilterValue(txtOrderNumber.Text.Trim()) + "'");
					OrderDataset.DeliveryOrderLoadRow row = null;

					if(lstOrders.Length > 0)
					{
						row = (OrderDataset.DeliveryOrderLoadRow)lstOrders[0];
          
						try
						{
							Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the AddTab method in the RouteHelper...");

							_routeTabHelper.AddTab();
						}
						catch(MercuryException ex)
						{
							Common.DisplayMessageBox(this, ex.Message, this.Text);
							return;
						}

						Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Adding the orders to the tab control...");
          
						intSeqNo++;
						_routeTabHelper.AddOrder(_tabRoute.SelectedIndex, row.USER_REFERENCE.ToString(), intSeqNo);
						_ordersAdded = _ordersAdded + "," + row.USER_REFERENCE.Trim();

						Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the PopulateList method in the RouteHelper...");

						_routeTabHelper.PopulateList(_tabRoute.SelectedIndex);

						Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the DrawRoute method in MapViewHelper...");

						routeStops = _routeTabHelper.GetRouteStopDetails(_tabRoute.SelectedIndex);

						if(routeStops.DeliveryRouteStopLoad.Count == 1) //Then it will draw the origin and the route
						{
							_mapHelper.DrawRoute(routeStops);
							AddOrigin();
						}
						else if(routeStops.DeliveryRouteStopLoad.Count > 1)
						{
							_mapHelper.AddNewStop(routeStops, 1, optimizeType);
						}

						txtOrderNumber.Text = String.Empty;
						txtOrderNumber.Focus();
					}
					else
					{
						// The order is neither loaded nor held locally, so it is reported as
						// unloadable.
						Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder), this.Text);
					}
				}
				else
				{
					Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.AddOrderMsgOrderRouted), this.Text);
				}
			}
		}

		/// <summary>
		/// Escapes single quotes so a value can be used inside a quoted filter expression
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string EscapeFilterValue(string value)
		{
			// Null is returned unchanged and becomes empty text when concatenated into a filter.
			return value == null ? value : value.Replace("'", "''");
		}


		/// <summary>
		/// Draws the selected zone if the zone is selected from the tree view in CreateRoutesUI
		/// </summary>
		/// <param name="selectedZones"></param>
		private void DrawZones(ArrayList selectedZones)
		{
			Common.Log.Write(LogLevel.VERBOSE,"CreateRoutesUI: Calling the LoadMIF method in Route Worker by passing the zone list...");

			_zoneWorker.LoadMIF(selectedZones, new AsynchronousCallback(this.LoadZonesCallback));
		}


		/// <summary>
		/// Callback for the LoadZones. Checks the success condition and handles errors. Calls the
		/// DisplayZones if no errors occur.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadZonesCallback(bool success, AsynchronousError error, params object[] data)
		{
			// A failed load is thrown as a MercuryException so a single catch logs it and shows
			// the zone error. error.Description is not logged on this path.
			try
			{
				if (success)
				{
					if(this.InvokeRequired)
					{
						loadDataDelegate  del = new loadDataDelegate(DisplayZones);
						this.Invoke(del, new object[] {data[0]});
					}
					else
						this.DisplayZones(data[0]);
				}
				else
				{
					throw new MercuryException(Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadZonesMIF));
				}
			}
			catch (MercuryException ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadZonesMIF);
				Common.Log.Write(LogLevel.ERROR, strError, ex);
        
				if(this.InvokeRequired) 
				{
					DelegateMessageBox  del = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(del, new object[] {this, strError, this.Text});
				}
				else
					Common.DisplayMessageBox(this,strError,this.Text);
			}
			catch (Exception ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, strError, ex);

				if(this.InvokeRequired) 
				{
					DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(del, new object[] {this, strError, this.Text});
				}
				else
					Common.DisplayMessageBox(this,strError,this.Text);
			}
		}


		/// <summary>
		/// Calls the DrawZone method in the MapViewHelper to Draw the zone that is passed.
		/// </summary>
		/// <param name="data">Dataset of type ZoneMIFDataset that contains the MIF information. (Points of a polygon)</param>
		private void DisplayZones(object data)
		{
			try
			{
				ZoneMIFDataset zoneDs = (ZoneMIFDataset)data;

				Common.Log.Write(LogLevel.VERBOSE,"CreateRoutesUI: Calling the DrawZone method in the MapViewHelper...");

				_mapHelper.DrawZone(zoneDs);
			}
			catch (MercuryException ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadZonesMIF);
				Common.Log.Write(LogLevel.ERROR, strError, ex);
				Common.DisplayMessageBox(this,strError,this.Text);
			}        
			catch (Exception ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, strError, ex);
				Common.DisplayMessageBox(this,strError,this.Text);
			}
		}
		/// <summary>
		/// Determines if an order ID is already added to a route
		/// </summary>
		/// <param name="orderID"></param>
		/// <returns></returns>
		private bool IsAddedToRoute(string orderID)
		{
			// Only the first matching row is checked. An order counts as routed unless its status
			// is NotRouted, OnTruck or ReRouted, and an order not found counts as not routed.
			DataRow[] lstOrders = _selectedOrders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + EscapeFilterValue(orderID) + "'");
			OrderDataset.DeliveryOrderLoadRow row = null;
			if(lstOrders.Length > 0)
			{
				row = (OrderDataset.DeliveryOrderLoadRow)lstOrders[0];
				if(row.ROUTE_STATUS_ID != (int)RouteStatus.NotRouted &&
					row.ROUTE_STATUS_ID != (int)RouteStatus.OnTruck &&
					row.ROUTE_STATUS_ID != (int)RouteStatus.ReRouted)
						return true;
				else
					return false;
			}
			else
				return false;
			
		}

		/// <summary>
		/// AddOrgin - gets the origin for the currently selected route. Adds the origin to the database
		/// if not present in the RouteHelper. If present in the RouteHelper, then it calls MapViewHelper
		/// to DrawOrigin.
		/// </summary>
		private void AddOrigin()
		{
			RouteOrigin origin = _routeTabHelper.Origin;
			// An explicit origin address takes priority. Otherwise the store address is fetched
			// asynchronously, and when neither is set no origin is drawn.
			if(origin.OriginAddress.Address1 != null) //1st pri
			{
				_routeTabHelper.AddOriginToRoute();

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the DrawOrigin method in the MapViewHelper...");

				_mapHelper.DrawOrigin(origin.OriginAddress, GetOptimizationType());
			}
			else if (origin.StoreID != 0)//2nd/default. Check performed in route loading, but in case a store migrates while the route is being edited
			{
				CommonWorker commonWorker = new CommonWorker();

				Common.Log.Write(LogLevel.VERBOSE,"AddOrderUI: Calling the LoadStore method in the CommonWorker by passing the StoreID...");

				commonWorker.LoadStore(origin.StoreID, new AsynchronousCallback(this.LoadStoreCallback));
			}
		}
		/// <summary>
		/// Check for errors
		/// Call PopulateOriginStore to display origin store.
		/// </summary>
		/// <param name="success"></param>
		/// <param name="error"></param>
		/// <param name="data"></param>
		private void LoadStoreCallback(bool success, AsynchronousError error, params object[] data)
		{
			try
			{
				if (success)
				{
					if(this.InvokeRequired)
					{
						loadDataDelegate  del = new loadDataDelegate(PopulateOriginStore);
						this.Invoke(del, new object[] {data[0]});
					}
					else
						this.PopulateOriginStore(data[0]);
				}
				else
				{
					Common.Log.Write(LogLevel.ERROR, error.Description);
					string strError = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);

					if(this.InvokeRequired) 
					{	
						DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
						this.Invoke(del, new object[] {this, strError, this.Text});
					}
					else
						Common.DisplayMessageBox(this,strError,this.Text);
				}
			}
			catch (MercuryException ex)
			{
				//see if the source has the code for delivery point which would mean
				//that it was from a inactive/non-existant site. Otherwise, previous message
				//would be displayed

				string strError = string.Empty;
				if (ex.Source.Equals(ClientUIError.DpErrorCode.ToString()))
				{
					strError =  ex.Message;
				}
				else
				{
					strError = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
				}

				Common.Log.Write(LogLevel.ERROR, strError, ex);

				if(this.InvokeRequired) 
				{								
					DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(del, new object[] {this, strError, this.Text});
				}
				else
					Common.DisplayMessageBox(this,strError,this.Text);
			}
			catch (Exception ex)
			{
				string strError = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, strError, ex);
				if(this.InvokeRequired) 
				{
					DelegateMessageBox del = new DelegateMessageBox(Common.DisplayMessageBox);
					this.Invoke(del, new object[] {this, strError, this.Text});
				}
				else
					Common.DisplayMessageBox(this,strError,this.Text);
			}
		}

		/// <summary>
		/// Check that the count is not 0, adds the origin and calls MapViewHelper
		/// to DrawOrigin.
		/// </summary>
		/// <param name="data"></param>
		private void PopulateOriginStore(object data)
		{
			StoreDetailsDataset ds = (StoreDetailsDataset)data;
			// An empty store result shows an error, and no origin is added to the route.
			if(ds.DeliveryStoreDetailsLoad.Rows.Count != 0)
			{
				Address address = new Address();
				address.Address1 = ds.DeliveryStoreDetailsLoad[0].ADDRESS;
				address.City = ds.DeliveryStoreDetailsLoad[0].CITY_NAME;
				address.Country = ds.DeliveryStoreDetailsLoad[0].COUNTRY_NAME;
				address.PostalCode = ds.DeliveryStoreDetailsLoad[0].POSTAL_CODE;
				address.State = ds.DeliveryStoreDetailsLoad[0].STATE_NAME;
				_routeTabHelper.AddOriginToRoute();
				_mapHelper.DrawOrigin(address, GetOptimizationType());
			}
			else
			{
				string strError = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadStoreAddress);
				Common.Log.Write(LogLevel.ERROR, strError);
				Common.DisplayMessageBox(this,strError,this.Text);
			}
		}

		private int GetOptimizationType()
		{
			try
			{
				int iOptimizationTypeID = ((int)OptimizationType.Time);
				// Tag holds the route ID as text. An empty Tag, a missing route row or a null
				// optimization type all give Quickest. A null or non-numeric Tag throws and is
				// caught, which also gives Quickest.
				if(_tabRoute.SelectedTab.Tag.ToString() != null && _tabRoute.SelectedTab.Tag.ToString() != "")
				{
					RouteDataset routeDS = _routeTabHelper.RouteInformation;
					RouteDataset.DeliveryRouteLoadRow routeRow = routeDS.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(_tabRoute.SelectedTab.Tag.ToString()));
					if(routeRow != null)
					{
						if(!routeRow.IsOPTIMIZATION_TYP_IDNull())
							iOptimizationTypeID = routeRow.OPTIMIZATION_TYP_ID;

					}
				}
				return iOptimizationTypeID;
			}
			catch (System.Exception ex)
			{
				Common.Log.Write(LogLevel.ERROR, "Error obtaining optimization type for the route, therefore returning as quickest time", ex);
				return ((int)OptimizationType.Time);
			}
		}
		/// <summary>
		/// A common method to enable or disable the controls
		/// </summary>
		/// <param name="control">Current contro</param>
		/// <param name="enable">enable: true, false</param>
		private void EnableControl(Control control, bool enable)
		{
			if(control != null)
				control.Enabled = enable;
		}

		/// <summary>
		/// The input is cleared, then the claim is released, then the device is closed, before the
		/// form is disposed. Scanner errors are only logged, so disposal always goes ahead.
		/// </summary>
		public void DisposeAddOrder()
		{
			if (_scanner != null)
			{
				try
				{
					_scanner.ClearInput();
					_scanner.ReleaseDevice();
					_scanner.Close();
				}
				catch (Exception ex)
				{
					Common.Log.Write(LogLevel.ERROR,"Unable to claim the Bar Code scanner {0}", ex);
				}
			}
			base.Dispose();
		}
	}
}

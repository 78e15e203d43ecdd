/*
 * Handles the order tree's context menu, the orders grid and dragging from the tree to the grid
 * for the route-building form. It also keeps the selected route's origin in step with a default
 * saved in configuration. Orders reach a route through Add Route on the tree menu or by dropping a
 * node on the grid. Both paths use _routeTabHelper, whose RouteInformation and RouteStops datasets
 * hold routes and stops; the selected tab's Tag carries the route ID. A route's first stops
 * trigger LoadDefaultOrigin and then AddOriginToRouteAndUpdate, while later additions go to
 * _mapHelper.AddNewStop. Closing asks to save pending changes before disposing the map control.
 */
using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.ComponentModel;

using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

using MapPoint;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    internal partial class CreateRoutesUI : System.Windows.Forms.Form
    {
        /// <summary>
        /// Adds the origin to the route and update it.
        /// </summary>
        private void AddOriginToRouteAndUpdate()
        {
            // Writes the origin held in _routeTabHelper.Origin into the selected route's
            // DeliveryRouteLoad row, then redraws the tab and the origin on the map. It runs after
            // LoadDefaultOrigin when a route gets its first stops, so a new route starts from the
            // saved default origin.
            RouteDataset rd;
            RouteStopDataset rsd;
            Boolean routeAccepted, stopSaved;
            CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.RouteDataset.DeliveryRouteLoadRow row;

            try
            {
                rd = _routeTabHelper.RouteInformation;
                rsd = _routeTabHelper.RouteStops;

                // Captures each dataset's pending-change state before the origin edit. If a
                // dataset had nothing pending before, it is accepted again at the end, so setting
                // the origin alone does not make the closing handler ask to save.
                routeAccepted = !(rd.HasChanges(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified));
                stopSaved = !(rsd.HasChanges(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified));
                // The selected tab's Tag holds the route ID as text. int.Parse throws on an empty
                // or non-numeric tag, and the general catch below reports it.
                row = rd.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));

                if (row != null)
                {
                    //clear out the origin fields
                    row.SetORIGIN_ADDRESS_INDV_ORG_IDNull();
                    row.SetORIGIN_ADDRESS_INDV_ORG_TYP_CDNull();
                    row.SetSTORE_NAMENull();
                    row.SetORIGIN_ADDRESSNull();
                    row.SetCITY_NAMENull();
                    row.SetSTATE_PROVINCE_NAMENull();
                    row.SetZIP_CODENull();
                    row.SetCOUNTRY_NAMENull();
                    row.SetLATITUDENull();
                    row.SetLONGITUDENull();
                    // All origin fields are cleared first so values from the previous origin kind
                    // (address or store) do not linger. VERIFIED_IND starts at 0 and becomes 1
                    // only when the address supplies a latitude.
                    row.VERIFIED_IND = Convert.ToInt16(false);

                    // The three outcomes exclude each other: an explicit address wins over a store
                    // ID, and with neither the origin is taken off the map while the row keeps its
                    // cleared fields. The type code written is "J" in the address branch and "S"
                    // in the store branch.
                    if (_routeTabHelper.Origin.OriginAddress.Address1 != null)
                    {
                        row.ORIGIN_ADDRESS = _routeTabHelper.Origin.OriginAddress.Address1;
                        row.CITY_NAME = _routeTabHelper.Origin.OriginAddress.City;
                        row.STATE_PROVINCE_NAME = _routeTabHelper.Origin.OriginAddress.State;
                        row.ZIP_CODE = _routeTabHelper.Origin.OriginAddress.PostalCode;
                        row.COUNTRY_NAME = _routeTabHelper.Origin.OriginAddress.Country;
                        row.ORIGIN_ADDRESS_INDV_ORG_TYP_CD = "J";

                        // Coordinates are copied only when a latitude is present, and only then is
                        // the origin marked verified; an address without a latitude stays
                        // unverified.
                        if (_routeTabHelper.Origin.OriginAddress.Latitude != null)
                        {
                            row.LATITUDE = _routeTabHelper.Origin.OriginAddress.Latitude;
                            row.LONGITUDE = _routeTabHelper.Origin.OriginAddress.Longitude;
                            row.VERIFIED_IND = Convert.ToInt16(true);
                        }
                    }
                    else if (_routeTabHelper.Origin.StoreID != 0)
                    {
                        row.ORIGIN_ADDRESS_INDV_ORG_ID = _routeTabHelper.Origin.StoreID;
                        row.ORIGIN_ADDRESS_INDV_ORG_TYP_CD = "S";
                    }
                    else
                    {
                        _mapHelper.RemoveOrigin();
                    }
                }

                // When the edits above leave the row Modified, the route ID is written onto the
                // first stop row in the filtered stop view. That view must hold at least one stop,
                // or dv[0] throws. The RowFilter stays on the shared default view afterwards.
                if (row.RowState == DataRowState.Modified)
                {
                    DataView dv = _routeTabHelper.RouteStops.DeliveryRouteStopLoad.DefaultView;
                    dv.RowFilter = rd.DeliveryRouteLoad.ROUTE_IDColumn.ColumnName + " = " + row.ROUTE_ID.ToString();
                    RouteStopDataset.DeliveryRouteStopLoadRow stopRow = (RouteStopDataset.DeliveryRouteStopLoadRow)dv[0].Row;
                    stopRow.ROUTE_ID = row.ROUTE_ID;

                }

                // Redraws the selected tab without re-optimizing, using the current optimization
                // choice, and then places the origin on the map from the row values set above.
                _routeTabHelper.TabClickNoOptimize(GetOptimizationType());
                AddOrigin();

                // Example: if RouteInformation had no pending rows before this call, routeAccepted
                // is true and the origin edit is accepted, leaving the dataset unchanged for
                // saving purposes. If other edits were already pending, they and the origin edit
                // stay pending for the next save.
                if (routeAccepted)
                {
                    rd.AcceptChanges();
                }

                if (stopSaved)
                {
                    rsd.AcceptChanges();
                }

            }
            catch (MercuryException mEx)
            {
                // A MercuryException gets the add-origin description; any other exception is
                // reported with the draw-route description.
                string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorAddOrigin);
                Common.Log.Write(LogLevel.ERROR, errMsg, mEx);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
            catch (Exception eEx)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorDrawRoute);
                Common.Log.Write(LogLevel.ERROR, errMsg, eEx);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
        }
    
        /// <summary>
        /// Called to load the right origin based on persisted configuration.
        /// </summary>
        /// <param name="origin"></param>
        private void LoadDefaultOrigin(RouteOrigin origin)
        {
            // Reads the saved origin choice and its value, both written by SaveDefaultOrigin.
            // Enum.Parse is case-sensitive here, so an option string that does not exactly match
            // an Origin member throws ArgumentException to the caller.
            Origin option = (Origin)Enum.Parse(typeof(Origin), Common.Configuration.OriginOption, false);
            string address = Common.Configuration.OriginAddress;

            switch (option)
            {
                case Origin.Store:
                    // For a store origin the saved value is the store ID as text; Convert.ToInt32
                    // throws on non-numeric text.
                    origin.StoreID = Convert.ToInt32(address);
                    break;
                case Origin.None:
                    origin.StoreID = 0;
                    // StoreID is zeroed for None and Other so that AddOriginToRouteAndUpdate does
                    // not take its store branch.
                    origin.noneSelected = true;
                    break;
                case Origin.Other:
                    origin.StoreID = 0;
                    // The saved value has five '|'-separated parts: address, city, state, postal
                    // code, country. For example, "a|b|c|d|e" fills Address1 with "a" and Country
                    // with "e". Fewer than five parts make the indexing throw
                    // IndexOutOfRangeException, and a '|' inside any saved field shifts every
                    // later part.
                    string[] add = address.Split("|".ToCharArray());
                    origin.OriginAddress.Address1 = add[0] != null ? add[0] : "";
                    origin.OriginAddress.City = add[1] != null ? add[1] : "";
                    origin.OriginAddress.State = add[2] != null ? add[2] : "";
                    origin.OriginAddress.PostalCode = add[3] != null ? add[3] : "";
                    origin.OriginAddress.Country = add[4] != null ? add[4] : "";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called to save the new default.
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="option"></param>
        private void SaveDefaultOrigin(RouteOrigin origin, Origin option)
        {
            // Saves the origin option and its value so LoadDefaultOrigin can rebuild the origin
            // next time. The value format for each option must stay in step with the parsing
            // there.
            switch (option)
            {
                case Origin.Store:
                    Common.Configuration.OriginOption = Origin.Store.ToString();
                    Common.Configuration.OriginAddress = origin.StoreID.ToString();
                    break;
                case Origin.Other:
                    Common.Configuration.OriginOption = Origin.Other.ToString();
                    // Fields are joined with '|' in the same order LoadDefaultOrigin splits them.
                    // A null field concatenates as an empty part, so the five-part shape is kept.
                    Common.Configuration.OriginAddress = origin.OriginAddress.Address1 + "|"
                        + origin.OriginAddress.City + "|"
                        + origin.OriginAddress.State + "|"
                        + origin.OriginAddress.PostalCode + "|"
                        + origin.OriginAddress.Country;
                    break;
                case Origin.None:
                    Common.Configuration.OriginOption = Origin.None.ToString();
                    // None stores an empty value; LoadDefaultOrigin does not read the value for
                    // that option.
                    Common.Configuration.OriginAddress = "";
                    break;
                default:
                    break;
            }
        } 

        /// <summary>
        /// Event handler for rename.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniRename_Click(object sender, System.EventArgs e)
        {
            // Renaming needs a route that already has stops. totalStop stays 0 when the last tab
            // is selected, which leads to the warning branch.
            int totalStop = 0;
            if (tabRoute.SelectedIndex != tabRoute.TabPages.Count - 1)
            {
                // AddTab returns the route ID used to fetch that route's stops, the same way the
                // drop handler uses it.
                totalStop = _routeTabHelper.GetRouteStopDetails(_routeTabHelper.AddTab()).DeliveryRouteStopLoad.Rows.Count;
            }

            if (totalStop > 0)
            {
                // The current tab name goes into a StringBuilder that is handed to RenameRouteUI.
                // After the modal dialog closes, whatever the builder holds becomes the new name,
                // so the dialog returns its result by editing the builder.
                StringBuilder sb = new StringBuilder();
                sb.Append(tabRoute.SelectedTab.Name.ToString());
                Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Loading the RenameRRouteUI screen...");
                RenameRouteUI ReNameRoute = new RenameRouteUI(sb, _storeID, _deliveryDate, _routeTabHelper);
                ReNameRoute.ShowDialog(this);
                // Re-activates this form after the modal dialog so it regains focus.
                this.Activate();
                tabRoute.SelectedTab.Name = sb.ToString();
                tabRoute.SelectedTab.Text = sb.ToString();

                // Propagates the new name to the route row whose ROUTE_ID matches the tab Tag and
                // to every stop row of that route, keeping ROUTE_NAME consistent across both
                // datasets. Only the first matching route row is updated, because the loop breaks
                // after it.
                RouteDataset rd = _routeTabHelper.RouteInformation;
                foreach (RouteDataset.DeliveryRouteLoadRow row in rd.DeliveryRouteLoad.Rows)
                {
                    if (row.ROUTE_ID.ToString() == tabRoute.SelectedTab.Tag.ToString())
                    {
                        row.ROUTE_NAME = sb.ToString();

                        // update delivery route stop
                        DataView dv = _routeTabHelper.RouteStops.DeliveryRouteStopLoad.DefaultView;
                        // This filter stays on the shared DefaultView after the handler returns.
                        dv.RowFilter = _routeTabHelper.RouteStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName + " = " + row.ROUTE_ID.ToString();
                        RouteStopDataset.DeliveryRouteStopLoadRow stopRow = null;
                        try
                        {
                            // An exception while updating stop rows just ends the search; rows
                            // already updated keep the new name.
                            foreach (DataRowView drow in dv)
                            {
                                stopRow = (RouteStopDataset.DeliveryRouteStopLoadRow)drow.Row;
                                stopRow.ROUTE_ID = row.ROUTE_ID;
                                stopRow.ROUTE_NAME = row.ROUTE_NAME; 
                            }

                        }
                        catch (Exception)
                        {
                            break;
                        }
                        break;
                    }
                }
            }
            else
            {
                string errMsg = Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgWarnRename);

                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
        }
    
        /// <summary>
        /// Event Handler for showing the context menu 
        /// for accepting the node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trvOrders_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a right-click does anything. The node under the cursor becomes the selected
            // node, so the menu items act on it. A click on empty tree space selects nothing and
            // shows no menu.
            if (e.Button == MouseButtons.Right)
            {
                mniAddRoute.Enabled = true; 
                TreeNode nd = trvOrders.GetNodeAt(e.X, e.Y);
                trvOrders.SelectedNode = nd;

                mniChangeZone.Enabled = true;
                
                if (nd != null)
                {
                    // A leaf node is checked through its parent, because the order lookup uses the
                    // Tag of a node that has children.
                    TreeNode nodeToCheck = nd;
                    if (nd.GetNodeCount(false) == 0) {
                         nodeToCheck = nd.Parent;
                    }
                  
                    // Single quotes in the tag are doubled for the DataTable filter expression, so
                    // a tag A'B becomes 'A''B'. A matching order with POOL_ZONE_IND equal to 1
                    // disables Change Zone; with no match, Change Zone stays enabled.
                    DataRow[] rows = _selectedOrders.DeliveryOrderLoad.Select("USER_REFERENCE = '" + Convert.ToString(nodeToCheck.Tag).Replace("'", "''") + "'");
                    if (rows != null && rows.Length > 0)
                    {
                        OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow)rows[0];
                        if (row.POOL_ZONE_IND == 1) {
                            mniChangeZone.Enabled = false;
                        }
                    }
                }

                // The menu is shown only for nodes that have a parent. Add Route stays enabled for
                // a node with exactly one descendant whose own icon is not None, or for a leaf
                // whose parent's icon is not None. Otherwise the menu still opens with Add Route
                // disabled.
                if (nd != null && nd.Parent != null)
                {
                    if ((nd.GetNodeCount(true) == 1) &&
                        (nd.SelectedImageIndex != (int)TreeIcon.None) &&
                        (nd.SelectedImageIndex != (int)TreeIcon.None)) 
                    {
                        ctmAddRoute.Show(trvOrders, new Point(e.X, e.Y));
                    }
                    else if ((nd.GetNodeCount(true) == 0) &&
                            (nd.Parent.SelectedImageIndex != (int)TreeIcon.None) && 
                            (nd.Parent.SelectedImageIndex != (int)TreeIcon.None))
                    {
                        ctmAddRoute.Show(trvOrders, new Point(e.X, e.Y));
                    }
                    else
                    {
                        mniAddRoute.Enabled = false;
                        ctmAddRoute.Show(trvOrders, new Point(e.X, e.Y));
                    }
                }
            }
        }
        
        /// <summary>
        /// Event Handler for add route
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniAddRoute_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Controls are disabled for the whole operation and re-enabled in finally,
                // including after a failure.
                int optimizationsState = 1;
                EnableControls(false);
               
                // Get list of selected orders.
                ArrayList rowIndexes = _orderListHelper.GetSelectedOrders();
                // With no selected orders, nothing is drawn and only the grid selection is
                // refreshed.
                if (rowIndexes.Count > 0)
                {
                    Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the DrawRoute method in the MapViewHelper...");
                    // AddTab supplies the selected route's ID. The stop count read before drawing
                    // decides between the first-stops path and the add-to-existing path.
                    RouteStopDataset rsd = this._routeTabHelper.GetRouteStopDetails(_routeTabHelper.AddTab());

                    optimizationsState = GetOptimizationType();

                    if (rsd.DeliveryRouteStopLoad.Rows.Count == 0)
                    {

                        // For a route with no stops yet, the default origin is loaded before
                        // drawing and then written into the route row. This order matters, since
                        // AddOriginToRouteAndUpdate reads the origin that LoadDefaultOrigin fills.
                        LoadDefaultOrigin(_routeTabHelper.Origin);
                        _mapHelper.DrawRoute(_routeTabHelper, rowIndexes, optimizationsState);
                        AddOriginToRouteAndUpdate();
                        

                    }
                    else
                    {
                        _mapHelper.DrawRoute(_routeTabHelper, rowIndexes, optimizationsState);
                        
                        Common.Log.Write(LogLevel.DEBUG, "AddOrderUI: Calling the DrawRoute method in MapViewHelper...");
                        // After drawing, stops are re-read using the tab's SelectedIndex to see
                        // how many the route now has. Exactly one stop gets a full redraw plus the
                        // origin; more than one are extended by AddNewStop with a count of 1.
                        rsd = this._routeTabHelper.GetRouteStopDetails(tabRoute.SelectedIndex);
                        if (rsd.DeliveryRouteStopLoad.Count == 1)
                        {
                            _mapHelper.DrawRoute(rsd);
                            AddOrigin();
                        }
                        else if (rsd.DeliveryRouteStopLoad.Count > 1)
                        {
                            _mapHelper.AddNewStop(rsd, 1, optimizationsState);
                        }
                    }
                }
                
                // Re-selects the grid row at the binding position so the highlight matches the
                // current record.
                grdOrders.Select(grdOrders.BindingContext[grdOrders.DataSource].Position);
            }
            catch (MercuryException ex)
            {
                Common.Log.Write(LogLevel.WARN, ex);
                Common.DisplayMessageBox(this, ex.Message, this.Text);
            }
            catch (Exception ex)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorDrawRoute);
                Common.Log.Write(LogLevel.ERROR, errMsg, ex);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
            finally
            {
                EnableControls(true);
            }
        }

        /// <summary>
        /// Event Handler for showing order details
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mniOrderDetails_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A leaf node is replaced by its parent so the invoice and sale date come from the
                // order node. A null selection throws and is reported by the catch.
                TreeNode nd = trvOrders.SelectedNode;
                if (nd.GetNodeCount(true) == 0)
                    nd = nd.Parent;

                int invoiceID = _orderListHelper.GetInvoiceID(nd);
                DateTime orderDate = _orderListHelper.GetSaleDate(nd);

                ArrayList list = new ArrayList();
                list.Add(invoiceID);
                // The details dialog receives a one-element list holding the invoice ID, plus the
                // trimmed order tag and the sale date.
                OrderDetails orderDetails = new OrderDetails(list,
                    nd.Tag.ToString().Trim(), orderDate);
                orderDetails.ShowDialog();
            }
            catch (Exception Ex)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errMsg, Ex);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
        }

        /// <summary>
        /// Change Zone Handler
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected virtual DialogResult ChangeZone(DialogResult result)
        {
            // Works on the order node, replacing a leaf with its parent, and passes the node's
            // trimmed tag and its parent's text to the ChangeZone dialog.
            TreeNode nd = trvOrders.SelectedNode;
            if (nd.GetNodeCount(true) == 0) {
                nd = nd.Parent;
            }
            ChangeZone screen = new ChangeZone(nd.Tag.ToString().Trim(), nd.Parent.Text.Trim(), _selectedOrders);
            screen.ShowDialog();
            // On success the order tag is appended to _ordersAdded with a leading comma, so ""
            // becomes ",X" and then ",X,Y". The caller refreshes only when OK comes back.
            if (screen.Succsess.Equals(true))
            {
                _ordersAdded = _ordersAdded + "," + nd.Tag.ToString().Trim();
                return DialogResult.OK;
            }
            return DialogResult.No;
        }

        /// <summary>
        /// Event Handler for changing the zone of the selected order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void mniChangeZone_Click(object sender, System.EventArgs e)
        {
            try
            {
                // RefreshData runs only when the dialog reports success. Any exception, including
                // one from a missing tree selection, is logged and shown.
                DialogResult result = DialogResult.Yes;
                if (this.ChangeZone(result).Equals(DialogResult.OK))
                {
                    this.RefreshData();
                }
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
        /// Event Handler for resizing the grid columns
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdOrders_SizeChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Splits the available width evenly across all column styles and gives the
                // remainder to the last one. Example: a grid 600 wide with a 40-wide row header
                // gives 556. A visible vertical scroll bar of 17 leaves 539. With 8 columns,
                // colWidth is 67, the first seven total 469, and the last gets 70, so the columns
                // fill the width exactly.
                int rowHeaderWidth = grdOrders.RowHeaderWidth;
                int colcnt = dataGridTableStyle1.GridColumnStyles.Count;
                GridColumnStylesCollection gcs = dataGridTableStyle1.GridColumnStyles;
                int width = grdOrders.Size.Width - rowHeaderWidth - 4;

                if (IsScrollBarVisible(grdOrders))
                {
                    width -= SystemInformation.VerticalScrollBarWidth;
                }

                int lastCol = colcnt - 1;
                // With no column styles, lastCol is -1 and this indexing throws; the catch reports
                // it.
                gcs[lastCol].Width = 0;

                // Integer division drops the remainder, which the final assignment adds to the
                // last column.
                int colWidth = width / colcnt;

                for (int i = 0; i < lastCol; i++)
                {
                    gcs[i].Width = colWidth;
                }

                gcs[lastCol].Width = width - (colcnt - 1) * colWidth;
            }
            catch (Exception ex)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errMsg, ex);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
        }

        /// <summary>
        /// Event Handler for changing the grid cell
        /// when it changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdOrders_CurrentCellChanged(object sender, System.EventArgs e)
        {
            // .NET's grid clears the selected rows when a click moves the current cell; Mono's keeps them.
            for (int i = 0; i < grdOrders.BindingContext[grdOrders.DataSource].Count; i++) grdOrders.UnSelect(i);
            // The row at the binding position is selected again, leaving one highlighted row, and
            // focus returns to the tree so keyboard input goes there.
            grdOrders.Select(grdOrders.BindingContext[grdOrders.DataSource].Position);
            trvOrders.Focus();
        }

        /// <summary>
        /// Event Handler for clicking the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdOrders_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Clicks are ignored while the grid has no data source.
                if (grdOrders.DataSource != null)
                {
                    DataGrid.HitTestInfo htInfo = grdOrders.HitTest(e.X, e.Y);

                    // A click on the header of the column at index 8, with Row equal to -1, calls
                    // SortByPriority when the bound list has more than one row. One row or none
                    // shows the matching message instead. Focus then returns to the tree.
                    if (htInfo.Type == DataGrid.HitTestType.ColumnHeader
                        && htInfo.Row == -1
                        && htInfo.Column == 8) //You are in the column header and in the column number
                    {
                        if (grdOrders.BindingContext[grdOrders.DataSource, grdOrders.DataMember].Count > 1)
                        {
                            Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the SortByPriority method in the RouteHelper...");
                            _routeTabHelper.SortByPriority();
                           
                        }
                        else if (grdOrders.BindingContext[grdOrders.DataSource, grdOrders.DataMember].Count == 1)
                        {
                            Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteErrorRouteHasSingleStop),
                                this.Text);
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteErrorRouteEmpty),
                                this.Text);
                        }

                        trvOrders.Focus();
                    }
                    else if (htInfo.Row >= 0) //You are on a row
                    {
                        trvOrders.Focus();
                    }

                    // After any handled click, the current binding row is re-selected so the
                    // highlight follows the position.
                    if (grdOrders.BindingContext[grdOrders.DataSource].Count > 0)
                        grdOrders.Select(grdOrders.BindingContext[grdOrders.DataSource].Position);
                }
            }
            catch (MercuryException ex)
            {
                // A MercuryException shows its own message text rather than a looked-up
                // description.
                string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorMoveStopUp);
                Common.Log.Write(LogLevel.ERROR, ex.Message, ex);
                Common.DisplayMessageBox(this, ex.Message, this.Text);
            }
            catch (Exception ex)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errMsg, ex);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
        }

        /// <summary>
        /// Event Handler for setting the drop effects 
        /// to a move instead of a copy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdOrders_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over the grid is offered as a move; the drop handler checks that the data
            // really is a TreeNode.
            e.Effect = DragDropEffects.Move;
        }
        
        /// <summary>
        /// Event Handler for dropping the node
        /// into the grid for adding a record
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdOrders_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                Boolean isAdd;
                int intRouteID;
                DataView dv;
                int maxStop, totalStop, addedStops;
                int optimizationsState;
            
                // Dropping a tree node on the grid adds its order, or a zone's orders, as stops on
                // the selected route. Controls stay disabled until the finally block, which also
                // runs on each early return.
                EnableControls(false);
                isAdd = false;
                intRouteID = 0;
               
                maxStop = 0;
                totalStop = 0;
                addedStops = 0;
                optimizationsState = 1; //the default state;
                if (e.Data.GetDataPresent(typeof(TreeNode)))
                {
                    try
                    {
                        Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the AddTab method in the RouteHelper...");
                        // AddTab returns the selected route's ID; a MercuryException here aborts
                        // the drop and shows its message.
                        intRouteID = _routeTabHelper.AddTab();
                    }
                    catch (MercuryException Ex)
                    {
                        Common.DisplayMessageBox(this, Ex.Message,
                            this.Text);
                        return;
                    }
                    // A completed route (COMPLETE_IND 1) refuses new stops. totalStop records the
                    // stop count before adding; it later separates a first addition from an
                    // extension and gives the number of added stops.
                    if (tabRoute.SelectedTab.Tag.ToString() != null && 
                        tabRoute.SelectedTab.Tag.ToString() != string.Empty)
                    {
                        CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.RouteDataset.DeliveryRouteLoadRow row = 
                            _routeTabHelper.RouteInformation.DeliveryRouteLoad.FindByROUTE_ID(int.Parse(tabRoute.SelectedTab.Tag.ToString()));
                        if (row != null && row.COMPLETE_IND == 1)
                        {
                            Common.DisplayMessageBox(this, 
                                Common.GetErrorDescription(ClientUIError.CreateRouteErrorCompleteRoute),
                                this.Text);
                            return;
                        }

                        RouteStopDataset rsd = _routeTabHelper.GetRouteStopDetails(intRouteID);
                        totalStop = rsd.DeliveryRouteStopLoad.Rows.Count;
                        rsd.Dispose();
                        rsd = null;
                    }
                    TreeNode nd = (TreeNode)e.Data.GetData(typeof(TreeNode));
                    try
                    {
                        Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the AddedToRoute method...");
                        string temp = string.Empty;
                        // AddedToRoute takes nd by ref, so nd may refer to another node
                        // afterwards, and returns invoice IDs that are compared with temp. A node
                        // with one child and a non-empty result is refused. Equal strings,
                        // including two empty ones, end the drop with the all-orders-in-zone
                        // message. A root node with a non-empty result gets a Yes/No question
                        // defaulting to No, and No ends the drop.
                        string invoiceID = AddedToRoute(ref nd, out temp); 
                        if ((nd.Nodes.Count == 1) && (invoiceID.Length > 0))
                        {
                            string errMsg = Common.GetErrorDescription(ClientComponentError.MapErrorSingleOrderAddedToRoute);
                            errMsg = errMsg + "\nInvoice No: " + invoiceID;
                            
                            Common.Log.Write(LogLevel.ERROR, errMsg);
                            Common.DisplayMessageBox(this, errMsg, this.Text, MessageBoxButtons.OK, 
                                             MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        if (invoiceID.Equals(temp))
                        {
                            string errMsg = Common.GetErrorDescription(ClientComponentError.MapErrorAllOrdersInZoneAdded);
                            Common.Log.Write(LogLevel.ERROR, errMsg);
                            Common.DisplayMessageBox(this, errMsg, this.Text);
                            return;
                        }
    
                        if ((nd.Parent == null) && (invoiceID.Length > 0))
                        {
                            string errMsg = Common.GetErrorDescription(ClientComponentError.MapErrorAddedToRouteContinue);
                            errMsg = errMsg + "\nInvoice No: " + invoiceID;

                            Common.Log.Write(LogLevel.ERROR, errMsg);
                            DialogResult dr = Common.DisplayMessageBox(this, errMsg, this.Text, MessageBoxButtons.YesNo, 
                                             MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                            if (dr == DialogResult.No)
                            {
                                return;
                            }
                        }
                       
                    }
                    catch (MercuryException Ex)
                    {
                        Common.DisplayMessageBox(this, Ex.Message,
                            this.Text);
                        return;
                    }
                    if (nd.Nodes.Count > 0)
                    {
                        // maxStop becomes the highest STOP_NUMBER on the route. It is scanned over
                        // all table rows, so the view's sort order does not affect it, and an
                        // empty route leaves it at 0.
                        RouteStopDataset rsd = _routeTabHelper.GetRouteStopDetails(intRouteID);
                        if (rsd.DeliveryRouteStopLoad.Rows.Count > 0)
                        {
                            dv = rsd.DeliveryRouteStopLoad.DefaultView;
                            dv.Sort = rsd.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName + " ASC";
                            int max = 0;
                            for (int i = 0; i < dv.Count; i++)
                            {
                                if (rsd.DeliveryRouteStopLoad[i].STOP_NUMBER > max)
                                {
                                    max = rsd.DeliveryRouteStopLoad[i].STOP_NUMBER;
                                }
                            }
                            maxStop = max;
                        }

                        // New stops are numbered upward from maxStop + 1. A root (zone) node adds
                        // each child whose icon is not None, and a child node with children adds
                        // itself. Example: existing stops 1 to 3 and a zone with two eligible
                        // orders give stops 4 and 5.
                        if (nd.Parent == null)
                        {
                            foreach (TreeNode node in nd.Nodes)
                            {
                                if (node.ImageIndex != (int)TreeIcon.None && 
                                    node.ImageIndex != (int)TreeIcon.None)
                                {
                                    maxStop++;

                                    Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the AddOrder method in the RouteHelper...");
                                    _routeTabHelper.AddOrder(intRouteID, node.Tag.ToString(), maxStop);
                                    isAdd = true;
                                }
                            }
                        }
                        else if (nd.Nodes.Count != 0 && 
                                 nd.ImageIndex != (int)TreeIcon.None && 
                                 nd.ImageIndex != (int)TreeIcon.None)
                        {
                            maxStop++;

                            Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the AddOrder method in the RouteHelper...");
                            _routeTabHelper.AddOrder(intRouteID, nd.Tag.ToString(), maxStop);
                            isAdd = true;
                        }

                        // The list is repopulated and the route re-read only when something was
                        // added. addedStops is the new count minus totalStop, for example 5 - 3 =
                        // 2. A route that had no stops gets the default origin instead of an
                        // incremental map update. Otherwise AddNewStop draws just the added stops
                        // with the current optimization type.
                        if (isAdd)
                        {
                            _routeTabHelper.PopulateList(intRouteID);

                            Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the GetRouteStopDetails method in the RouteHelper...");
                            rsd = _routeTabHelper.GetRouteStopDetails(intRouteID);

                            addedStops = rsd.DeliveryRouteStopLoad.Count - totalStop;

                            Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the DrawRoute method in the MapViewHelper...");

                            if (totalStop == 0)
                            {
                                LoadDefaultOrigin(_routeTabHelper.Origin);
                                AddOriginToRouteAndUpdate();
                            }
                            else
                            {
                                optimizationsState = GetOptimizationType();
                                _mapHelper.AddNewStop(rsd, addedStops, optimizationsState);
                            }
                        }
                    }
                }

                // Keeps the grid highlight on the current binding position after the drop.
                if (grdOrders.BindingContext[grdOrders.DataSource].Count > 0)
                    grdOrders.Select(grdOrders.BindingContext[grdOrders.DataSource].Position);
            }
            catch (MercuryException ex)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorCreateRoute);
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
        /// Returns the _isRouteCreated flag as stored; none of these handlers change it.
        /// </summary>
        internal bool HasRouteCreated()
        {
            return _isRouteCreated;
        }

        /// <summary>
        /// This method will be called when the form is shown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateRoutesUI_Shown(object sender, System.EventArgs e)
        {
            // Recreates the map control when an earlier close disposed it and set it to null.
            if (axMappoint == null) {
                axMappoint = new AxMapPoint.AxMappointControl();
            }
        }

        /// <summary>
        /// This method will be called when the user closes this
        /// screen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateRoutesUI_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The closing flag is set before any prompt or save begins.
                _closing = true;

                if (axMappoint.ActiveMap != null)
                {
                    // This step is required in case user did not save the map.
                    axMappoint.ActiveMap.Saved = true;
                }

                // A save prompt appears only when either dataset has pending rows and neither the
                // save nor the complete button was clicked; answering No closes without saving.
                // This is why AddOriginToRouteAndUpdate re-accepts changes that were not pending
                // before it ran.
                if (_routeTabHelper != null)
                {
                    RouteDataset routeDataset = _routeTabHelper.RouteInformation;
                    RouteStopDataset routeStops = _routeTabHelper.RouteStops;
                    StringBuilder sb = GetEmptyRoutes();
                       
                    if (routeDataset.HasChanges(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified)
                        || routeStops.HasChanges(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified))
                    {
                        //if the user did not click the save button or the complete button, ask to save
                        if (!userClickSaveBtn && !userClickCompleteBtn)
                        {
                            DialogResult result = Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgSaveRoute),
                                this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                            if (result == DialogResult.Yes)
                            {
                                // Saving proceeds only when GetEmptyRoutes lists nothing.
                                // Otherwise the empty routes are shown and the close is cancelled
                                // so the user can deal with them first.
                                if (sb.Length == 0)
                                {
                                    //need to sort the data before passing it to the remoting server
                                    //Sorting is required just in case updater.update populates the wrong dr in remoting
                                    DataView dv = routeDataset.DeliveryRouteLoad.DefaultView;
                                    dv.Sort = routeDataset.DeliveryRouteLoad.ROUTE_IDColumn.ColumnName;

                                    dv = routeStops.DeliveryRouteStopLoad.DefaultView;
                                    dv.Sort = routeStops.DeliveryRouteStopLoad.ROUTE_IDColumn.ColumnName;

                                    Common.Log.Write(LogLevel.VERBOSE, "CreateRoutesUI: Calling the Save method in the RouteWorker by passing the RouteDataset and the RouteStopDataset...");
                                    // The save goes through _routeWorker with SaveRouteCallback as
                                    // its callback, and this handler does not wait for it before
                                    // the close continues.
                                    _routeWorker.Save(routeDataset, routeStops, false, new AsynchronousCallback(SaveRouteCallback));
                                }
                                else
                                {
                                    Common.DisplayMessageBox(this, Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgRoutesNotSaved) + "\n" + sb, this.Text);
                                    e.Cancel = true;
                                }
                            }
                        }
                    }
                  
                }

            }
            catch (MercuryException mEx)
            {
                // Errors are logged and shown, but they do not cancel the close, so the map
                // control is still disposed.
                string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorSaveRoute);
                Common.Log.Write(LogLevel.ERROR, errMsg, mEx);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
            catch (Exception eEx)
            {
                string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, errMsg, eEx);
                Common.DisplayMessageBox(this, errMsg, this.Text);
            }
            finally
            {
                // The map control is disposed only when the close goes ahead; a cancelled close
                // keeps it for further use.
                if (e.Cancel == false)
                {
                    axMappoint.Dispose();
                    axMappoint = null;
                }
            }
        }

    }
}

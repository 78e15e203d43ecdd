/*
 * Shows delivery orders as a two-level tree: one top-level node per delivery zone, with Tag set to
 * the zone id, and under it one node per order, with Tag set to the user reference. Each order
 * node has a single child node that shows the address. Populate rebuilds the tree and stores the
 * dataset. GetInvoiceID, GetSaleDate, UpdateNonMappedIcons and ChangeNodeIcon later look up rows
 * in that dataset by USER_REFERENCE, so Populate must run first. An order's state is held in its
 * icon index: ChangeNodeIcon toggles it between pairs of values, and GetSelectedOrders and
 * GetNonRoutedOrders read the orders back by those values.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;

using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

using C1.Win.C1FlexGrid;


namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class TreeViewHelper
	{
		private System.Windows.Forms.TreeView _treeView;
		/// <summary>
		/// Set only by Populate and null until then. AddOrders does not replace it, so every lookup
		/// searches the dataset last passed to Populate.
		/// </summary>
		private OrderDataset _orderDatasetMember;
		
		/// <summary>
		/// Column read with Int32.Parse wherever it is used, so a null or non-numeric value throws
		/// FormatException.
		/// </summary>
		private const string MAPPED_STATUS = "MAPPED";		

		internal TreeViewHelper(System.Windows.Forms.TreeView treeView)
		{
			this._treeView = treeView;
		}

		/// <summary>
		/// Does nothing when there is no zone or when the first zone has no orders.
		/// </summary>
		internal void SelectFirstOrder()
		{
			if(_treeView.Nodes.Count > 0 && _treeView.Nodes[0].Nodes.Count > 0)
			{
				_treeView.SelectedNode = _treeView.Nodes[0].Nodes[0];
			}
		}

		/// <summary>
		/// Scans every order node in every zone and does not stop at a match. The comparison is
		/// exact: case-sensitive and without trimming.
		/// </summary>
		internal Boolean Find(String userReference)
		{
			Boolean retFind = false;

			foreach (TreeNode nodeZone in _treeView.Nodes)
			{
				foreach (TreeNode nodeOrder in nodeZone.Nodes)
				{
					String orderUserRef = nodeOrder.Tag.ToString();
					if(orderUserRef != null)
					{
						if(userReference == orderUserRef)
							retFind = true;
					}
				}
			}

			return retFind;
		}

		/// <summary>
		/// Converts the order's Tag straight to a number without using the dataset, e.g. "1042"
		/// gives 1042. A null Tag gives -1, and a non-numeric Tag is logged and also gives -1.
		/// </summary>
		internal Int32 GetInvoiceNo(TreeNode node)
		{
			try
			{
				String userRef = (String) node.Tag;
				if(userRef != null)
				{
					Int32 invoiceNo = System.Convert.ToInt32(userRef);
					return invoiceNo;
				}
				else
				{
					return -1;
				}
			}
			catch(Exception e)
			{
				Common.Log.Write(LogLevel.Error, e);
				return -1;
			}
		}

		/// <summary>
		/// Returns INVOICE_NO from the first row whose USER_REFERENCE equals the trimmed Tag. It
		/// returns -1 when there is no such row or when anything throws, including a call before
		/// Populate.
		/// </summary>
		internal Int32 GetInvoiceID(TreeNode node)
		{
			try
			{
				String userRef = node.Tag.ToString().Trim();
				if(userRef != null)
				{
					DataRow[] findRows;
					// Doubling quotes keeps the DataTable filter expression valid, e.g. Tag "A'1 "
					// becomes USER_REFERENCE = 'A''1'.
					findRows = _orderDatasetMember.DeliveryOrderLoad.Select("USER_REFERENCE = '" + userRef.Replace("'", "''") + "'");
					if (findRows != null && findRows.Length > 0)
					{
						OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow) findRows[0];
						return row.INVOICE_NO;
					}
					else
					{
						return -1;
					}
				}
				else
				{
					return -1;
				}
			}
			catch(Exception e)
			{
				Common.Log.Write(LogLevel.Error, e);
				return -1;
			}
		}

		/// <summary>
		/// Same lookup as GetInvoiceID, but returns SALE_DATE, with DateTime.MinValue as the
		/// not-found and failure value.
		/// </summary>
		internal DateTime GetSaleDate(TreeNode node)
		{
			try
			{
				String userRef = node.Tag.ToString().Trim();
				if(userRef != null)
				{
					DataRow[] findRows;
					findRows = _orderDatasetMember.DeliveryOrderLoad.Select("USER_REFERENCE = '" + userRef.Replace("'", "''") + "'");
					if (findRows != null && findRows.Length > 0)
					{
						OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow) findRows[0];
						return row.SALE_DATE;
					}
					else
					{
						return DateTime.MinValue;
					}
				}
				else
				{
					return DateTime.MinValue;
				}
			}
			catch(Exception e)
			{
				Common.Log.Write(LogLevel.Error, e);
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Rebuilds the tree in two passes. Rows with a priority come first, in ascending priority,
		/// and rows without one follow. Zones appear in the order their first row is met.
		/// </summary>
		internal void Populate(OrderDataset orderData)
		{
			_orderDatasetMember = orderData;

			try 
			{
				// One counter runs across all zones, so it usually exceeds the target zone's child
				// count, and AddNewOrderNode clamps it. For example, zone A is created (index 1),
				// then zone B (index 2), then A's second order goes to Min(2, 1) = 1, which
				// appends it.
				int index = 0;

				_treeView.BeginUpdate();
				_treeView.Nodes.Clear();

				// DefaultView is shared by everything that uses this table, so the Sort and
				// RowFilter set here stay on it after the method returns.
				DataView dataView = orderData.DeliveryOrderLoad.DefaultView;

				dataView.Sort = orderData.DeliveryOrderLoad.PRIORITYColumn.ColumnName; 

				dataView.RowFilter = orderData.DeliveryOrderLoad.PRIORITYColumn.ColumnName + " IS NOT NULL";
				
				Common.Log.Write(LogLevel.Debug, "TreeViewHelper: Populating the tree view control...");

				for(int r = 0; r < dataView.Count; r++)
				{
					OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow) dataView[r].Row;

                    bool createZoneNode = false;

					// Matches on the zone id converted to a string, which is how AddNewZoneNode
					// stores it in the Tag.
					for(int i = 0; i < _treeView.Nodes.Count; i++)
					{
						if (row.DELIVERY_ZONE_ID.ToString() == _treeView.Nodes[i].Tag.ToString())
						{
							AddNewOrderNode(_treeView.Nodes[i], index, row);
							index++;
                            createZoneNode = true;
						}
					}


                    // A new zone is built with this order as its first child and appended after
                    // all existing zones.
                    if (!createZoneNode)
                    {
                        //This adds a new zone node for the order
                        AddNewZoneNode(row);
                        index++;
                    }
				}
				dataView.RowFilter = "";
				// Orders without a priority are placed after that zone's prioritized orders. Zones
				// first seen in this pass come after every zone from the first pass.
				dataView.RowFilter = orderData.DeliveryOrderLoad.PRIORITYColumn.ColumnName + " IS NULL";
				
				for(int r = 0; r < dataView.Count; r++)
				{
					OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow) dataView[r].Row;

                    bool createZoneNode = false;

					for(int i = 0; i < _treeView.Nodes.Count; i++)
					{
						if (row.DELIVERY_ZONE_ID.ToString() == _treeView.Nodes[i].Tag.ToString())
						{
							AddNewOrderNode(_treeView.Nodes[i], index, row);
							index++;
                            createZoneNode = true;
						}
					}

                    if (!createZoneNode)
					{
						//If both the zone and order node are not created, create.
						AddNewZoneNode(row);
						index++;
					}
				}


				// EndUpdate comes before expanding and selecting so that the tree repaints once
				// after the bulk insert.
				_treeView.EndUpdate();
				_treeView.ExpandAll();
				SelectFirstOrder();
			}
			catch(MercuryException me)
			{
				String errorMsg = Common.GetErrorDescription(ClientComponentError.WorkerErrorLoadData);
				Common.Log.Write(LogLevel.Error, errorMsg, me);
				throw new MercuryException(errorMsg, me);
			}
			catch(Exception e)
			{
				String errorMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, errorMsg, e);
				throw new MercuryException(errorMsg, e);
			}
		}

		/// <summary>
		/// Merges rows into the existing tree without clearing it and skips any order whose user
		/// reference already sits under its zone. Unlike Populate, it leaves the stored dataset and
		/// the selection unchanged.
		/// </summary>
		internal void AddOrders(OrderDataset orderData)
		{
			try
			{
				// index is counted again for each row: the orders of its zone with a lower
				// priority, which the row goes after.
				int index = 0;

				_treeView.BeginUpdate();

				DataView dataView = orderData.DeliveryOrderLoad.DefaultView;

				dataView.Sort = orderData.DeliveryOrderLoad.PRIORITYColumn.ColumnName;

				dataView.RowFilter = orderData.DeliveryOrderLoad.PRIORITYColumn.ColumnName + " IS NOT NULL";

				Common.Log.Write(LogLevel.Debug, "TreeViewHelper: Adding orders to the existing tree view items...");
				
				for(int r = 0; r < dataView.Count; r++)
				{
					OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow) dataView[r].Row;
					bool zoneFound = false;

					for(int i = 0; i < _treeView.Nodes.Count; i++)
					{

						if (row.DELIVERY_ZONE_ID.ToString() == _treeView.Nodes[i].Tag.ToString())
						{
							bool orderFound = false;
							// Reset for each matching zone so that the position counts only that
							// zone's orders.
							index = 0;
							
							// For inserting items at proper position.
							foreach(TreeNode node in _treeView.Nodes[i].Nodes)
							{
								if (node.Tag.ToString() == row.USER_REFERENCE.ToString())
								{
									orderFound = true;
									break;
								}
								else
								{							
									int prior = 0;
									DataRow[] selectedRows;
									// The existing order's priority is looked up in the incoming
									// dataset. When no row is found or its priority is null, it
									// counts as 0.
									selectedRows = orderData.DeliveryOrderLoad.Select("USER_REFERENCE = '" + node.Tag.ToString().Trim().Replace("'", "''") + "'");
									if (selectedRows != null && selectedRows.Length > 0)
									{
										OrderDataset.DeliveryOrderLoadRow newrow = (OrderDataset.DeliveryOrderLoadRow) selectedRows[0];
										if (!newrow.IsPRIORITYNull())
											prior = newrow.PRIORITY;
									}

									short prior1 = 0;
									if (!row.IsPRIORITYNull())
										prior1 = row.PRIORITY;

									// The comparison is strict, so an equal priority is not
									// counted. With existing priorities 1, 3 and 5, a new priority
									// of 4 counts 1 and 3, giving index 2, and is inserted between
									// 3 and 5.
									if (prior1 > prior)
										index++;
								}
							}
							
							if (orderFound == false)
							{
                                AddNewOrderNode(_treeView.Nodes[i], index, row);
							}
							
							zoneFound = true;
						}
					}


					// When the zone is not in the tree, it is added as a new last zone holding
					// this order.
					if(zoneFound != true)
					{
						//If both the zone and order node are not created, create.
						AddNewZoneNode(row);
					}
				}

				dataView.RowFilter = "";
				dataView.RowFilter = orderData.DeliveryOrderLoad.PRIORITYColumn.ColumnName + " IS NULL";

				for(int r = 0; r < dataView.Count; r++)
				{
					OrderDataset.DeliveryOrderLoadRow row = (OrderDataset.DeliveryOrderLoadRow) dataView[r].Row;
					bool zoneFound = false;

					for(int i = 0; i < _treeView.Nodes.Count; i++)
					{

						if (row.DELIVERY_ZONE_ID.ToString() == _treeView.Nodes[i].Tag.ToString())
						{
							bool orderFound = false;

							foreach(TreeNode node in _treeView.Nodes[i].Nodes)
							{
								if (node.Tag.ToString() == row.USER_REFERENCE.ToString())
								{
									orderFound = true;
									break;
								}
							}

							if (orderFound == false)
							{
                                // Orders without a priority are appended at the end of their zone.
                                AddNewOrderNode(_treeView.Nodes[i], _treeView.Nodes[i].Nodes.Count, row);
							}
							
							zoneFound = true;
						}
					}


					if(zoneFound != true)
					{
						//If both the zone and order node are not created, create.
						AddNewZoneNode(row);
					}
				}

				_treeView.EndUpdate();
				_treeView.ExpandAll();
			}
			catch(MercuryException me)
			{
				String errorMsg = Common.GetErrorDescription(ClientComponentError.TreeHelperErrorPopulateList);
				Common.Log.Write(LogLevel.Error, errorMsg, me);
				throw new MercuryException(errorMsg, me);
			}
			catch(Exception e)
			{
				String errorMsg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, errorMsg, e);
				throw new MercuryException(errorMsg, e);
			}
		}

		/// <summary>
		/// Recomputes the icon of the first order node whose Tag equals the row's user reference;
		/// if none matches, nothing changes.
		/// </summary>
		internal void ChangeIcon(OrderDataset.DeliveryOrderLoadRow order)
		{
			bool nodeFound = false;

			foreach(TreeNode nodeZone in _treeView.Nodes) 
			{
				foreach(TreeNode nodeOrder in nodeZone.Nodes)
				{
					if(nodeOrder.Tag.ToString() == order.USER_REFERENCE.ToString())
					{
						// ROUTE_STATUS_ID 1 or 2 overrides everything else and gives icon 10 when
						// PRIORITY_CODE is set, otherwise 1.
						if(!order.IsROUTE_STATUS_IDNull() && (order.ROUTE_STATUS_ID == 1 || order.ROUTE_STATUS_ID == 2))
						{
							if(!order.IsPRIORITY_CODENull())
							{
								nodeOrder.ImageIndex = 10;
								nodeOrder.SelectedImageIndex = 10;
							}
							else
							{
								nodeOrder.ImageIndex = 1;
								nodeOrder.SelectedImageIndex = 1;
							}

						}
						else
						{
							// For an undelivered order, a mapped status of 11 or 12 becomes the
							// icon directly. Otherwise DESIGNER_ID -1 gives 8 or 4 and DESIGNER_ID
							// 1 gives 6 or 2, the first value when PRIORITY_CODE is set. Any other
							// designer id leaves the icon as it was.
							if(order.DELIVERED_IND == 0)
							{
								// Not inside a try block, so a null or non-numeric mapped status
								// propagates to the caller.
								Int32 mappedStatus = Int32.Parse(order[MAPPED_STATUS].ToString());

								if(mappedStatus == 11)
								{
									nodeOrder.ImageIndex = 11;
									nodeOrder.SelectedImageIndex = 11;
								}
								else if(mappedStatus == 12)
								{
									nodeOrder.ImageIndex = 12;
									nodeOrder.SelectedImageIndex = 12;
								}
								else if(order.DESIGNER_ID == -1)
								{
									if(!order.IsPRIORITY_CODENull())
									{
										nodeOrder.ImageIndex = 8;
										nodeOrder.SelectedImageIndex = 8;
									}
									else
									{
										nodeOrder.ImageIndex = 4;
										nodeOrder.SelectedImageIndex = 4;
									}
								}
								else if(order.DESIGNER_ID == 1)
								{
									if(!order.IsPRIORITY_CODENull())
									{
										nodeOrder.ImageIndex = 6;
										nodeOrder.SelectedImageIndex = 6;
									}
									else
									{
										nodeOrder.ImageIndex = 2;
										nodeOrder.SelectedImageIndex = 2;
									}
								}
							}
							else
							{
								// Any nonzero DELIVERED_IND sets icon 0.
								nodeOrder.ImageIndex = 0;
								nodeOrder.SelectedImageIndex = 0;
							}
						}

						nodeFound = true;
						break;
					}
				}

				if(nodeFound)
					break;
			}
		}

		/// <summary>
		/// Applies mapped statuses 11 and 12 as icons to every order whose ROUTE_STATUS_ID is null
		/// or is neither 1 nor 2. Other values leave the icon alone. It reads the dataset stored by
		/// Populate.
		/// </summary>
		internal void UpdateNonMappedIcons()
		{
			DataRow[] findRows;
			OrderDataset.DeliveryOrderLoadRow row;

			int mappedStatus;
			
			foreach(TreeNode nodeZone in _treeView.Nodes) 
			{
				if(nodeZone.Nodes.Count > 0) 
				{
					foreach(TreeNode nodeOrder in nodeZone.Nodes)
					{
						findRows = _orderDatasetMember.DeliveryOrderLoad.Select("USER_REFERENCE = '" + nodeOrder.Tag.ToString().Trim().Replace("'", "''") + "'");
						if (findRows != null && findRows.Length > 0)
						{
							row = (OrderDataset.DeliveryOrderLoadRow) findRows[0];
							if(!row.IsROUTE_STATUS_IDNull()) 
							{
								if(row.ROUTE_STATUS_ID != 1 && row.ROUTE_STATUS_ID != 2) 
								{
									mappedStatus = Int32.Parse(row[MAPPED_STATUS].ToString());
									if(mappedStatus == 12) 
									{
										nodeOrder.ImageIndex = 12;
										nodeOrder.SelectedImageIndex = 12;
									}
									else if(mappedStatus == 11) 
									{
										nodeOrder.ImageIndex = 11;
										nodeOrder.SelectedImageIndex = 11;
									}
								}
							}
							else 
							{
								mappedStatus = Int32.Parse(row[MAPPED_STATUS].ToString());
								if(mappedStatus == 12) 
								{
									nodeOrder.ImageIndex = 12;
									nodeOrder.SelectedImageIndex = 12;
								}
								else if(mappedStatus == 11) 
								{
									nodeOrder.ImageIndex = 11;
									nodeOrder.SelectedImageIndex = 11;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets both image indexes on the first order node with a matching Tag. It does nothing
		/// when the order is absent.
		/// </summary>
		internal void ChangeIcon(String orderId, Int32 icon)
		{
			bool nodeFound = false;

			foreach (TreeNode nodeZone in _treeView.Nodes)
			{
				foreach (TreeNode nodeOrder in nodeZone.Nodes)
				{
					if (nodeOrder.Tag.ToString() == orderId)
					{
						nodeOrder.ImageIndex = icon;
						nodeOrder.SelectedImageIndex = icon;
						nodeFound = true;
						break;
					}
				}

				if (nodeFound)
					break;
			}
		}

		internal void DeleteAll()
		{
			Common.Log.Write(LogLevel.Debug, "TreeViewHelper: Deleting all the nodes in the tree view control...");
			// Only the nodes are removed; the stored dataset stays in place for later lookups.
			_treeView.Nodes.Clear();
		}

		/// <summary>
		/// Removes the first order node with a matching Tag. Its zone node stays, even if it is
		/// left empty.
		/// </summary>
		internal void DeleteOrder(String orderId)
		{	
			bool nodeFound = false;

			foreach(TreeNode nodeZone in _treeView.Nodes) 
			{
				foreach(TreeNode nodeOrder in nodeZone.Nodes)
				{
					if(nodeOrder.Tag.ToString() == orderId)
					{
						Common.Log.Write(LogLevel.Debug, "TreeViewHelper: Deleting the specified node from the tree view...");
						nodeZone.Nodes.Remove(nodeOrder);
						nodeFound = true;
						// Leaving both loops right after Remove keeps the foreach from continuing
						// over the collection it just changed.
						break;
					}
				}

				if(nodeFound)
					break;
			}
		}

		/// <summary>
		/// Collects the orders whose icon is 3, 5, 7, 9, 13 or 14, the values ChangeNodeIcon
		/// toggles to from 2, 4, 6, 8, 11 and 12.
		/// </summary>
		internal ArrayList GetSelectedOrders()
		{
			ArrayList returnList = new ArrayList();

			Common.Log.Write(LogLevel.Debug, "TreeViewHelper: Retrieving the selected order IDs...");
			
			foreach(TreeNode node in _treeView.Nodes) 
			{
				foreach(TreeNode childNode in node.Nodes)
				{
					if(childNode.ImageIndex == 3 || childNode.ImageIndex == 5 || childNode.ImageIndex == 7 || childNode.ImageIndex == 9 || childNode.ImageIndex == 14 || childNode.ImageIndex == 13)
					{
						returnList.Add(childNode.Tag.ToString());
					}
				}
			}

			TreeNode selectedNode = _treeView.SelectedNode;
			// When nothing is toggled, the current selection is used instead. A node with no
			// descendants is an address node, so its parent's user reference is returned. A node
			// with exactly one descendant is an order node. A zone has at least two descendants
			// and adds nothing.
			if(selectedNode != null && returnList.Count == 0)
			{
				if(selectedNode.GetNodeCount(true) == 0)
				{
					returnList.Add(selectedNode.Parent.Tag.ToString());
				}
				else if(selectedNode.GetNodeCount(true) == 1)
				{
					returnList.Add(selectedNode.Tag.ToString());
				}
			}

			return returnList;
		}
		/// <summary>
		/// An index of 0 is how AddNewZoneNode marks zones, so selecting a zone toggles each of its
		/// orders. A childless node with index 0 only has its ImageIndex reset. Any other node is
		/// toggled itself.
		/// </summary>
		internal void SelectNodesToAdd (TreeNode selectedNode)
		{
			if (selectedNode.SelectedImageIndex == 0) {
				if (selectedNode.Nodes.Count != 0) {
					foreach (TreeNode tn in selectedNode.Nodes) {
						ChangeNodeIcon(tn);
					}
				} else {
					selectedNode.ImageIndex = 0;
					return;
				}
			} else {
				ChangeNodeIcon(selectedNode);
			}
		}

		/// <summary>
		/// Joins the trimmed user references of orders whose icon is neither 1 nor 10, the icons
		/// given when ROUTE_STATUS_ID is 1 or 2. Each one is prefixed with a comma, e.g. A1 and B2
		/// give ",A1,B2", and the result is empty when none qualify.
		/// </summary>
		internal String GetNonRoutedOrders()
		{
			String returnValue = String.Empty;
			foreach(TreeNode node in _treeView.Nodes) 
			{
				if (node.Nodes.Count > 0)
				{
					foreach(TreeNode childNode in node.Nodes)
					{
						if (childNode.SelectedImageIndex != 1 && childNode.SelectedImageIndex != 10)
						{
							returnValue = returnValue + "," + childNode.Tag.ToString().Trim();
						}
					}
				}
			}
			return returnValue;
		}

		/****************************
		 * HELPER METHODS
		 * ************************/
		private void AddNewOrderNode(TreeNode parentNode, Int32 insertPosition, OrderDataset.DeliveryOrderLoadRow order)
		{
			// EXTENDED_PRIORITY is read only when PRIORITY is set, so an order without priority
			// shows as "ref : ".
			String extendedPriority = String.Empty;

			if(!order.IsPRIORITYNull()) 
			{
				extendedPriority = order.EXTENDED_PRIORITY.Trim();
			}
			
			TreeNode orderNode = new TreeNode(order.USER_REFERENCE + " : " + extendedPriority);

			TreeNode detailsNode;
			if(!order.IsADDRESSNull())
			{
				// Newlines in the address are replaced with spaces so that the details text stays
				// on one line.
				detailsNode = new TreeNode(order.POSTAL_CODE + " - " + order.ADDRESS.Replace("\n", " ") + ", " + order.CITY_NAME + ", " + order.STATE_NAME);
			}
			else
			{
				detailsNode = new TreeNode(order.POSTAL_CODE + " - " + order.CITY_NAME + ", " + order.STATE_NAME);	
			}

			detailsNode.ImageIndex = 0;

			// The Tag holds the user reference that Find, DeleteOrder, ChangeIcon and the dataset
			// lookups all match on.
			orderNode.Tag = order.USER_REFERENCE.ToString();
			// If the order has delivery instructions, show them as the tooltip text of the details node.
			if(!order.IsDELIVERY_INSTRUCTIONSNull() && !(order.DELIVERY_INSTRUCTIONS.Trim().Equals(String.Empty)))
				detailsNode.ToolTipText = order.DELIVERY_INSTRUCTIONS;			

			// Same icon rules as ChangeIcon, except that the priority test uses PRIORITY and there
			// is no mapped-status branch.
			if(!order.IsROUTE_STATUS_IDNull() && (order.ROUTE_STATUS_ID == 1 || order.ROUTE_STATUS_ID == 2))
			{
				if(!order.IsPRIORITYNull())
				{
					orderNode.ImageIndex = 10;
					orderNode.SelectedImageIndex = 10;
				}
				else
				{
					orderNode.ImageIndex = 1;
					orderNode.SelectedImageIndex = 1;
				}
			}
			else
			{
				// Only undelivered orders with DESIGNER_ID 1 or -1 get a designer icon (6/2 or
				// 8/4). All other orders get 0.
				if(order.DESIGNER_ID == 1 && order.DELIVERED_IND == 0)
				{
					if(!order.IsPRIORITYNull())
					{
						orderNode.ImageIndex = 6;
						orderNode.SelectedImageIndex = 6;
					}
					else
					{
						orderNode.ImageIndex = 2;
						orderNode.SelectedImageIndex = 2;
					}
				}
				else if(order.DESIGNER_ID == -1 && order.DELIVERED_IND == 0)
				{
					if(!order.IsPRIORITYNull())
					{
						orderNode.ImageIndex = 8;
						orderNode.SelectedImageIndex = 8;
					}
					else
					{
						orderNode.ImageIndex = 4;
						orderNode.SelectedImageIndex = 4;
					}
				}
				else
				{
					orderNode.ImageIndex = 0;
					orderNode.SelectedImageIndex = 0;
				}
			}

			// The details child is attached before insertion, so each order node has exactly the
			// one descendant that ChangeNodeIcon and GetSelectedOrders test for.
			orderNode.Nodes.Add(detailsNode);
			// A position past the zone's last order appends the order, as the .NET tree does (Mono throws).
			parentNode.Nodes.Insert(Math.Min(insertPosition, parentNode.Nodes.Count), orderNode);
		}

		/// <summary>
		/// Names the zone with its code in parentheses when ZONE_CODE is present.
		/// </summary>
		private void AddNewZoneNode(OrderDataset.DeliveryOrderLoadRow order)
		{
			TreeNode zoneNode = null;

			if(order.IsZONE_CODENull() || order.ZONE_CODE == String.Empty)
			{
				zoneNode = new TreeNode(order.DELIVERY_ZONE_NAME);
			}
			else
			{
				zoneNode = new TreeNode(order.DELIVERY_ZONE_NAME + "(" + order.ZONE_CODE.ToString() + ")");	
			}
			// Stored as a string so that it can be compared with DELIVERY_ZONE_ID.ToString() in
			// Populate and AddOrders.
			zoneNode.Tag = order.DELIVERY_ZONE_ID.ToString();
			// A SelectedImageIndex of 0 is what SelectNodesToAdd checks to treat a node as a zone.
			zoneNode.ImageIndex = 0;
		    zoneNode.SelectedImageIndex = 0;
			// The first order is attached before the zone is added to the tree, so a new zone
			// never appears empty.
			AddNewOrderNode(zoneNode, 0, order);
			_treeView.Nodes.Add(zoneNode);
		}

		/// <summary>
		/// Toggles an order's icon between pairs: 2 and 3, 4 and 5, 6 and 7, 8 and 9, 11 and 13, 12
		/// and 14. Calling it twice restores the original icon. Icons 1 and 10 are reassigned
		/// unchanged, and any other index is left as it is.
		/// </summary>
		private void ChangeNodeIcon (TreeNode selectedNode)
		{
				// Only nodes with exactly one descendant, which are order nodes, are toggled.
				// Zones and address nodes are skipped.
				if (selectedNode.GetNodeCount(true) != 1)
				{
					return;
				}

				DataRow[] findRows;
				OrderDataset.DeliveryOrderLoadRow row;
				int mappedStatus = 0;
				// The lookup uses the dataset stored by Populate and parses the mapped status,
				// which throws FormatException when that value is null.
				findRows = _orderDatasetMember.DeliveryOrderLoad.Select("USER_REFERENCE = '" + selectedNode.Tag.ToString().Trim().Replace("'", "''") + "'");
				if (findRows != null && findRows.Length > 0)
				{
					row = (OrderDataset.DeliveryOrderLoadRow) findRows[0];
					mappedStatus = int.Parse(row[MAPPED_STATUS].ToString());
				}

				if(selectedNode.ImageIndex == 1)
				{
					selectedNode.ImageIndex = 1;
					selectedNode.SelectedImageIndex = 1;
				}
				else if(selectedNode.ImageIndex == 10)
				{
					selectedNode.ImageIndex = 10;
					selectedNode.SelectedImageIndex = 10;
				}
				else if(selectedNode.ImageIndex == 11)
				{
					selectedNode.ImageIndex = 13;
					selectedNode.SelectedImageIndex = 13;
				}
				else if(selectedNode.ImageIndex == 12)
				{
					selectedNode.ImageIndex = 14;
					selectedNode.SelectedImageIndex = 14;
				}
				else if(selectedNode.ImageIndex == 2)
				{
					selectedNode.ImageIndex = 3;
					selectedNode.SelectedImageIndex = 3;
				}
				else if(selectedNode.ImageIndex == 4)
				{
					selectedNode.ImageIndex = 5;
					selectedNode.SelectedImageIndex = 5;
				}
				else if(selectedNode.ImageIndex == 13)
				{
					selectedNode.ImageIndex = 11;
					selectedNode.SelectedImageIndex = 11;
				}
				else if(selectedNode.ImageIndex == 14)
				{
					selectedNode.ImageIndex = 12;
					selectedNode.SelectedImageIndex = 12;
				}
				//user is toggling to a mapped node that is not a priority
				else if(selectedNode.ImageIndex == 3)
				{
					selectedNode.ImageIndex = 2;
					selectedNode.SelectedImageIndex = 2;
				}
				else if(selectedNode.ImageIndex == 5)
				{
					selectedNode.ImageIndex = 4;
					selectedNode.SelectedImageIndex = 4;
				}
				//user is toggling to a mapped node that IS a priority
				else if(selectedNode.ImageIndex == 7)
				{
					selectedNode.ImageIndex = 6;
					selectedNode.SelectedImageIndex = 6;
				}
				else if(selectedNode.ImageIndex == 9)
				{
					selectedNode.ImageIndex = 8;
					selectedNode.SelectedImageIndex = 8;
				}
				//user is toggling from a priority that is mapped
				else if(selectedNode.ImageIndex == 6)
				{
					selectedNode.ImageIndex = 7;
					selectedNode.SelectedImageIndex = 7;
				}
				else if(selectedNode.ImageIndex == 8)
				{
					selectedNode.ImageIndex = 9;
					selectedNode.SelectedImageIndex = 9;
				}
		}
	}
}

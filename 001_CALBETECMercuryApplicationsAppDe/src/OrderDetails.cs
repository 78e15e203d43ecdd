using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Shows one order of the route builder's tree: its reference and sale date, the order as the
	/// delivery service holds it (recipient, delivery address, phone, zone, priority, route status
	/// and delivery instructions) and the items of its invoices. Both are loaded when the form
	/// opens.
	/// </summary>
	internal class OrderDetails : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblOrder;
		private System.Windows.Forms.TextBox txtOrder;
		private System.Windows.Forms.Label lblItems;
		private System.Windows.Forms.ListView lvwItems;
		private System.Windows.Forms.ColumnHeader colQuantity;
		private System.Windows.Forms.ColumnHeader colDescription;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.HelpProvider helpProvider1;

		private ArrayList _invoiceIds;
		private string _orderRef;
		private DateTime _saleDate;

		/// <summary>
		/// One worker per request, because a worker hands every reply to the last callback given.
		/// </summary>
		private RoutingWorker _orderWorker;
		private RoutingWorker _itemWorker;
		private bool _closing;

		/// <summary>
		/// Single-argument signature used to Invoke the data handlers on the UI thread.
		/// </summary>
		private delegate void loadDataDelegate(object data);

		#region Constructor

		/// <summary>
		/// Opens the details of an order.
		/// </summary>
		/// <param name="invoiceIds">The invoice ids of the order, whose items are shown</param>
		/// <param name="orderRef">The order's USER_REFERENCE</param>
		/// <param name="saleDate">The order's sale date</param>
		internal OrderDetails(ArrayList invoiceIds, string orderRef, DateTime saleDate)
		{
			InitializeComponent();

			_invoiceIds = invoiceIds;
			_orderRef = orderRef;
			_saleDate = saleDate;

			this.Text = "Order Details - " + orderRef;
			txtOrder.Text = "Order: " + orderRef + "\r\n" + "Sale date: " + FormatDate(saleDate);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblOrder = new System.Windows.Forms.Label();
			this.txtOrder = new System.Windows.Forms.TextBox();
			this.lblItems = new System.Windows.Forms.Label();
			this.lvwItems = new System.Windows.Forms.ListView();
			this.colQuantity = new System.Windows.Forms.ColumnHeader();
			this.colDescription = new System.Windows.Forms.ColumnHeader();
			this.cmdClose = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.SuspendLayout();
			// 
			// lblOrder
			// 
			this.lblOrder.Location = new System.Drawing.Point(12, 9);
			this.lblOrder.Name = "lblOrder";
			this.lblOrder.Size = new System.Drawing.Size(200, 16);
			this.lblOrder.Text = "Order";
			// 
			// txtOrder
			// 
			this.txtOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtOrder.Location = new System.Drawing.Point(12, 28);
			this.txtOrder.Multiline = true;
			this.txtOrder.Name = "txtOrder";
			this.txtOrder.ReadOnly = true;
			this.txtOrder.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtOrder.Size = new System.Drawing.Size(416, 170);
			this.txtOrder.TabIndex = 0;
			// 
			// lblItems
			// 
			this.lblItems.Location = new System.Drawing.Point(12, 206);
			this.lblItems.Name = "lblItems";
			this.lblItems.Size = new System.Drawing.Size(200, 16);
			this.lblItems.Text = "Items";
			// 
			// lvwItems
			// 
			this.lvwItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvwItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colQuantity,
			this.colDescription});
			this.lvwItems.FullRowSelect = true;
			this.lvwItems.Location = new System.Drawing.Point(12, 225);
			this.lvwItems.Name = "lvwItems";
			this.lvwItems.Size = new System.Drawing.Size(416, 150);
			this.lvwItems.TabIndex = 1;
			this.lvwItems.View = System.Windows.Forms.View.Details;
			// 
			// colQuantity
			// 
			this.colQuantity.Text = "Quantity";
			this.colQuantity.Width = 70;
			// 
			// colDescription
			// 
			this.colDescription.Text = "Description";
			this.colDescription.Width = 320;
			// 
			// cmdClose
			// 
			this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdClose.Location = new System.Drawing.Point(353, 385);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new System.Drawing.Size(75, 23);
			this.cmdClose.TabIndex = 2;
			this.cmdClose.Text = "Close";
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// OrderDetails
			// 
			this.CancelButton = this.cmdClose;
			this.ClientSize = new System.Drawing.Size(440, 420);
			this.Controls.Add(this.lblOrder);
			this.Controls.Add(this.txtOrder);
			this.Controls.Add(this.lblItems);
			this.Controls.Add(this.lvwItems);
			this.Controls.Add(this.cmdClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(360, 320);
			this.Name = "OrderDetails";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OrderDetails_Closing);
			this.Load += new System.EventHandler(this.OrderDetails_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region GUI events

		/// <summary>
		/// Loads the order and the items of its invoices once the form exists, so the replies can be
		/// handed to it.
		/// </summary>
		private void OrderDetails_Load(object sender, System.EventArgs e)
		{
			DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.OrderDetails);
			try
			{
				Common.Log.Write(LogLevel.DEBUG, "OrderDetails: Calling the LoadOrder method in the RoutingWorker...");
				_orderWorker = new RoutingWorker();
				_orderWorker.LoadOrder(_saleDate, 0, _orderRef, new AsynchronousCallback(LoadOrderCallback));

				// An order the tree cannot find has the id -1, which has no items.
				ArrayList invoices = new ArrayList();
				foreach (object invoiceId in _invoiceIds)
				{
					if (Convert.ToInt32(invoiceId) > 0)
					{
						invoices.Add(invoiceId.ToString());
					}
				}
				if (invoices.Count > 0)
				{
					Common.Log.Write(LogLevel.DEBUG, "OrderDetails: Calling the LoadItems method in the RoutingWorker...");
					_itemWorker = new RoutingWorker();
					_itemWorker.LoadItems(invoices, new AsynchronousCallback(LoadItemsCallback));
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.CreateRouteErrorShowToolTip);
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

		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Replies that come in after this drop silently.
		/// </summary>
		private void OrderDetails_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_closing = true;
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// This method is Asynchronous call and gets invoked by the web service once it gets the results
		/// </summary>
		private void LoadOrderCallback(bool success, AsynchronousError error, params object[] data)
		{
			HandleReply(success, error, data, new loadDataDelegate(PopulateOrder), ClientUIError.CreateRouteErrorShowToolTip);
		}

		/// <summary>
		/// This method is Asynchronous call and gets invoked by the web service once it gets the results
		/// </summary>
		private void LoadItemsCallback(bool success, AsynchronousError error, params object[] data)
		{
			HandleReply(success, error, data, new loadDataDelegate(PopulateItems), ClientUIError.CreateRouteErrorLoadItemData);
		}

		/// <summary>
		/// Hands a reply to its handler on the UI thread, or shows the error given for a failed call.
		/// </summary>
		private void HandleReply(bool success, AsynchronousError error, object[] data, loadDataDelegate handler, ClientUIError errorCode)
		{
			try
			{
				if (_closing || this.IsDisposed)
				{
					return;
				}
				if (success)
				{
					if (this.InvokeRequired)
						this.Invoke(handler, new object[] { data[0] });
					else
						handler(data[0]);
				}
				else
				{
					Common.Log.Write(LogLevel.ERROR, error.Description);
					throw new MercuryException(Common.GetErrorDescription(errorCode));
				}
			}
			catch (MercuryException ex)
			{
				string errMsg = Common.GetErrorDescription(errorCode);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				ShowMessage(errMsg);
			}
			catch (Exception ex)
			{
				string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errMsg, ex);
				ShowMessage(errMsg);
			}
		}

		#endregion

		#region Class methods

		/// <summary>
		/// Shows the order's rows under its reference and sale date. An order reference that
		/// matches no order leaves those two alone.
		/// </summary>
		/// <param name="data">The order (OrderDataset)</param>
		private void PopulateOrder(object data)
		{
			OrderDataset orders = (OrderDataset)data;
			StringBuilder text = new StringBuilder();
			text.Append("Order: " + _orderRef + "\r\n");
			text.Append("Sale date: " + FormatDate(_saleDate) + "\r\n");

			foreach (OrderDataset.DeliveryOrderLoadRow order in orders.DeliveryOrderLoad.Rows)
			{
				text.Append("\r\n");
				text.Append("Invoice: " + order.INVOICE_NO.ToString() + "\r\n");

				string recipient = order.IsRECIPIENT_NAMENull() ? string.Empty : order.RECIPIENT_NAME.Trim();
				if (!order.IsMULTI_RECIPSNull() && order.MULTI_RECIPS.Trim() != string.Empty)
				{
					recipient = recipient + " , " + order.MULTI_RECIPS.Trim();
				}
				text.Append("Recipient: " + recipient + "\r\n");

				string address = order.IsADDRESSNull() ? string.Empty : order.ADDRESS.Replace("\n", " ").Trim() + ", ";
				text.Append("Address: " + address + Value(order, "CITY_NAME") + ", " + Value(order, "STATE_NAME")
					+ " " + Value(order, "POSTAL_CODE") + " " + Value(order, "COUNTRY_NAME") + "\r\n");
				text.Append("Phone: " + Value(order, "RECIPIENT_PHONE_NUMBER") + "\r\n");
				text.Append("Zone: " + (order.IsZONENAMECODENull() ? Value(order, "DELIVERY_ZONE_NAME") : order.ZONENAMECODE.Trim()) + "\r\n");
				text.Append("Priority: " + Value(order, "EXTENDED_PRIORITY") + "\r\n");
				text.Append("Route status: " + Value(order, "ROUTE_STATUS_DESCRIPTION") + "\r\n");
				text.Append("Delivered: " + (order.DELIVERED_IND == (int)DeliveryStatus.Delivered ? "Yes" : "No") + "\r\n");
				text.Append("Delivery instructions: " + Value(order, "DELIVERY_INSTRUCTIONS") + "\r\n");
			}

			txtOrder.Text = text.ToString();
		}

		/// <summary>
		/// Lists the items of the order's invoices.
		/// </summary>
		/// <param name="data">The items (ItemDataset)</param>
		private void PopulateItems(object data)
		{
			ItemDataset items = (ItemDataset)data;
			lvwItems.BeginUpdate();
			lvwItems.Items.Clear();
			foreach (ItemDataset.DeliveryItemLoadRow item in items.DeliveryItemLoad.Rows)
			{
				ListViewItem line = new ListViewItem(item.IsQUANTITYNull() ? string.Empty : item.QUANTITY.ToString());
				line.SubItems.Add(item.IsDESCRIPTIONNull() ? string.Empty : item.DESCRIPTION.Replace("\n", " ").Trim());
				lvwItems.Items.Add(line);
			}
			lvwItems.EndUpdate();
		}

		/// <summary>
		/// The text of a column of an order row; empty for a null.
		/// </summary>
		private static string Value(OrderDataset.DeliveryOrderLoadRow order, string column)
		{
			return order.IsNull(column) ? string.Empty : order[column].ToString().Replace("\n", " ").Trim();
		}

		/// <summary>
		/// A date as shown here; DateTime.MinValue is what the tree gives for an order it cannot
		/// find, and shows as empty.
		/// </summary>
		private static string FormatDate(DateTime date)
		{
			return date == DateTime.MinValue ? string.Empty : date.ToShortDateString();
		}

		/// <summary>
		/// Shows a message on the UI thread.
		/// </summary>
		private void ShowMessage(string message)
		{
			try
			{
				if (_closing || this.IsDisposed)
				{
					return;
				}
				if (this.InvokeRequired)
					this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), new object[] { this, message, this.Text });
				else
					Common.DisplayMessageBox(this, message, this.Text);
			}
			catch (Exception ex)
			{
				// The form went away meanwhile.
				Common.Log.Write(LogLevel.WARN, ex);
			}
		}

		#endregion
	}
}

/*
 * Shows a modal dialog that moves one order to a different delivery zone. The constructor fills
 * the read-only invoice and current-zone boxes and starts an asynchronous zone load. The load's
 * callback fills the drop-down. OK writes the chosen zone ID into the matching row of the caller's
 * order dataset and sends the whole dataset to the server. The update callback either closes the
 * dialog with Succsess set, or asks a yes/no question and resends with the overwrite flag. Both
 * callbacks may run off the UI thread, so every UI call goes through Invoke when InvokeRequired is
 * true.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;

using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;
using Security = CALBETEC.Mercury.Common.Security;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for ChangeZone.
	/// </summary>
	public class ChangeZone : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCurrentZone;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtInvoiceNo;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.Button cmdOk;
		/// <summary>
		/// Set to DropDownList in InitializeComponent, so the user can only pick one of the loaded
		/// zones and cannot type a zone.
		/// </summary>
		private System.Windows.Forms.ComboBox cmbZone;
        
		// Required designer variable.
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// The caller's dataset, edited in place. After OK the caller's own object holds the new
        /// DELIVERY_ZONE_ID even if the save later fails.
        /// </summary>
        private DeliveryWebAPI.OrderDataset _orderData;
        /// <summary>
        /// Becomes true only when the server returns the dataset with no row errors. Pressing
        /// Escape leaves it false.
        /// </summary>
        private bool _success = false;

        /// <summary>
        /// if the save was successful
        /// </summary>
        public bool Succsess
        {
            // Read by the caller after the dialog closes. A successful close goes through
            // Form.Close, which leaves DialogResult as Cancel on a modal form, so this flag is the
            // only sign of success.
            get
            {
                return _success;
            }
        }

		/// <summary>
		/// userReference and deliveryZoneCode are trimmed straight away, so passing null throws
		/// before the form is usable.
		/// </summary>
		public ChangeZone(string userReference, string deliveryZoneCode, DeliveryWebAPI.OrderDataset orderData)
		{
            _orderData = orderData;

			InitializeComponent();

            // The trimmed invoice number is the key that cmdOk_Click later uses to find the order
            // row.
            txtInvoiceNo.Text = userReference.Trim();
            txtCurrentZone.Text = deliveryZoneCode.Trim();

            // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
            CreateHandle();
            // The drop-down stays empty until LoadZoneCallback runs with the result.
            new ZoneCreationWorker().LoadZone( new AsynchronousCallback(LoadZoneCallback) );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer code never assigns components, so in practice only base.Dispose does
			// any work.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.txtCurrentZone = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtInvoiceNo = new System.Windows.Forms.TextBox();
            this.cmbZone = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(24, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 23);
            this.label1.TabIndex = 4;
            this.label1.Text = "Invoice No";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtCurrentZone
            // 
            this.txtCurrentZone.Enabled = false;
            this.txtCurrentZone.Location = new System.Drawing.Point(96, 51);
            this.txtCurrentZone.Name = "txtCurrentZone";
            this.txtCurrentZone.Size = new System.Drawing.Size(160, 20);
            this.txtCurrentZone.TabIndex = 7;
            this.txtCurrentZone.Text = "";
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(16, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 6;
            this.label2.Text = "Current Zone";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtInvoiceNo
            // 
            this.txtInvoiceNo.Enabled = false;
            this.txtInvoiceNo.Location = new System.Drawing.Point(96, 11);
            this.txtInvoiceNo.Name = "txtInvoiceNo";
            this.txtInvoiceNo.Size = new System.Drawing.Size(160, 20);
            this.txtInvoiceNo.TabIndex = 5;
            this.txtInvoiceNo.Text = "";
            // 
            // cmbZone
            // 
            this.cmbZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbZone.Location = new System.Drawing.Point(96, 88);
            this.cmbZone.Name = "cmbZone";
            this.cmbZone.Size = new System.Drawing.Size(160, 21);
            this.cmbZone.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(15, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 23);
            this.label3.TabIndex = 9;
            this.label3.Text = "&New Zone";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmdClose
            // 
            this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdClose.Location = new System.Drawing.Point(176, 120);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(80, 25);
            this.cmdClose.TabIndex = 10;
            this.cmdClose.Text = "&Escape";
            // 
            // cmdOk
            // 
            this.cmdOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdOk.Location = new System.Drawing.Point(80, 120);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(80, 25);
            this.cmdOk.TabIndex = 11;
            this.cmdOk.Text = "&Ok";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // ChangeZone
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdClose;
            this.ClientSize = new System.Drawing.Size(264, 149);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbZone);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtCurrentZone);
            this.Controls.Add(this.txtInvoiceNo);
            this.Controls.Add(this.label2);
            this.Name = "ChangeZone";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Zone";
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// populate the combobox
        /// </summary>
        /// <param name="zoneDataSet">data sent from dw</param>
        private void PopulateZones(ZoneDataset zoneDataSet) 
        {
            // Any exception, including a failed int cast of DELIVERY_TYP_ID, is caught below and
            // shown as a generic error. The drop-down is then left unbound.
            try
            {
                // remove the pool delivery option from the list
                foreach(DataRow row in zoneDataSet.DeliveryZoneLoad.Rows)
                {
                    // Delete only marks an unchanged row as deleted. The combo box binds to the
                    // table's default view, which hides deleted rows, so type 5 never appears as a
                    // choice.
                    if ((int)row["DELIVERY_TYP_ID"] == 5)
                    {
                        row.Delete();
                        Common.Log.Write(LogLevel.DEBUG, "ChangeZone.cs: Removing pool delivery zone.");
                    }
                }

                // add the zones to the combobox
                Common.Log.Write(LogLevel.DEBUG, "ChangeZone.cs: Populating combobox with the zones.");
                // After this binding, SelectedValue returns the DELIVERY_ZONE_ID of the chosen
                // row. cmdOk_Click parses that value.
                cmbZone.DataSource = zoneDataSet.DeliveryZoneLoad;
                cmbZone.DisplayMember = zoneDataSet.DeliveryZoneLoad.ZONENAMECODEColumn.ColumnName;
                cmbZone.ValueMember = zoneDataSet.DeliveryZoneLoad.DELIVERY_ZONE_IDColumn.ColumnName;
            }
            catch ( Exception ex ) 
            {
                string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, message, ex);
                // When called through LoadZoneCallback's Invoke this is already the UI thread. The
                // check still allows a direct call from another thread.
                if (this.InvokeRequired)
                {
                    DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(myDelegate, new object[] { this, message, this.Text });
                }
                else
                    Common.DisplayMessageBox(this, message, this.Text);
            }
        }

        /// <summary>
        /// callback of zone load
        /// </summary>
        /// <param name="success">status of zone load at middle tier</param>
        /// <param name="error">error object</param>
        /// <param name="data">data returned</param>
        private void LoadZoneCallback(bool success, AsynchronousError error, params Object[] data)
        {
            // data[0] must be a ZoneDataset when success is true. Any other type fails the cast
            // and reaches the general Exception handler.
            try
            {
                if (success)
                {
                    if (this.InvokeRequired)
                    {
                        // Invoke blocks the worker's thread until PopulateZones has finished on
                        // the UI thread.
                        PopulateDelegate myDelegate = new PopulateDelegate(PopulateZones);
                        this.Invoke(myDelegate, new object[] { (ZoneDataset) data[0] });
                    }
                    else
                        PopulateZones((ZoneDataset) data[0]);
                }
                else
                {
                    // The error argument is not read here. The user sees only the fixed
                    // load-failure text.
                    string message = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZones);
                    Common.Log.Write(LogLevel.ERROR, message);
                    if (this.InvokeRequired)
                    {
                        DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                        this.Invoke(myDelegate, new object[] { this, message, this.Text });
                    }
                    else
                        Common.DisplayMessageBox(this, message, this.Text);
                }
            }
            catch (MercuryException mex) 
            {
                string message = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZones);
                Common.Log.Write(LogLevel.ERROR, message, mex);
                if (this.InvokeRequired)
                {
                    DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(myDelegate, new object[] { this, message, this.Text });
                }
                else
                    Common.DisplayMessageBox(this, message, this.Text);
            }
            catch ( Exception ex ) 
            {
                string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, message, ex);
                if (this.InvokeRequired)
                {
                    DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(myDelegate, new object[] { this, message, this.Text });
                }
                else
                    Common.DisplayMessageBox(this, message, this.Text);
            }
        }

        /// <summary>
        /// save the modified data back to the database
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event args</param>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            try
            {
                Common.Log.Write(LogLevel.DEBUG, "Updating order data");

                // modify order data
                DataRow[] rows = _orderData.DeliveryOrderLoad.Select("USER_REFERENCE = '" + txtInvoiceNo.Text.Trim().Replace("'", "''") + "'");
                // Single quotes are doubled so the reference stays one string literal in the
                // filter expression. For example, O'Neil becomes USER_REFERENCE = 'O''Neil'. If no
                // row matches, the dataset is still sent, unchanged.
                if ( rows != null && rows.Length > 0 ) 
                {
                    // Only the first matching row gets the new zone.
                    DeliveryWebAPI.OrderDataset.DeliveryOrderLoadRow od = (DeliveryWebAPI.OrderDataset.DeliveryOrderLoadRow) rows[0];
                    // If no zone is selected (for example, the load has not finished),
                    // SelectedValue is null. ToString then throws, the exception is only logged
                    // below, and nothing is sent.
                    od.DELIVERY_ZONE_ID = int.Parse(cmbZone.SelectedValue.ToString());
                }

                // send back to the server to save to database
                new DeliveryWorker().UpdateOrderData(_orderData, false, new AsynchronousCallback(UpdateOrderCallback));
            }
            catch (Exception ex) 
            {
                // No message box is shown here, so the dialog simply stays open.
                Common.Log.Write(LogLevel.ERROR, ex);
            }
        }

        /// <summary>
        /// callback of update order data
        /// </summary>
        /// <param name="success">status of the save at the middle tier</param>
        /// <param name="error">error object</param>
        /// <param name="data">return data from update</param>
        private void UpdateOrderCallback(bool success, AsynchronousError error, params Object[] data)
        {
            try
            {
                // A success reply is expected to carry the saved OrderDataset in data[0].
                if (success)
                {
                    // see if there are any errors on any rows
                    OrderDataset orderDataSet = (OrderDataset)data[0];

                    // HasErrors is true when any row in any table carries a row error. The dialog
                    // stays open, so the user can pick again and retry.
                    if (orderDataSet.HasErrors)
                    {
                        string message = Common.GetErrorDescription(ClientUIError.ChangeZoneErrorUpdatingZone);
                        Common.Log.Write(LogLevel.ERROR, "ChangeZone.cs: Error changing zone.");
                        if (this.InvokeRequired)
                        {
                            DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                            this.Invoke(myDelegate, new object[] { this, message, this.Text });
                        }
                        else
                            Common.DisplayMessageBox(this, message, this.Text);
                    }
                    else
                    {
                        // The flag is set before closing, so Succsess is already true when
                        // ShowDialog returns.
                        _success = true;
                        if (this.InvokeRequired)
                            this.Invoke( new CloseDialogDelegate(this.CloseDialog) );
                        else
                            this.CloseDialog();
                    }
                }

                // A failed save is treated as the record having been changed in the database since
                // it was loaded. The user decides whether to overwrite, with No as the default
                // button.
                if (!success)
                {
                    string message = Common.GetErrorDescription(ClientUIError.UIDataUpdated);
                    
                    Common.Log.Write(LogLevel.ERROR,"TruckReturn.cs: Error saving since data in the database has already been updated.");
                    DialogResult response;
                    if (this.InvokeRequired)
                    {
                        DelegateButtonMessageBox myDelegate = new DelegateButtonMessageBox(Common.DisplayMessageBox);
                        // Invoke returns the delegate's return value, which is cast back to the
                        // DialogResult of the button pressed. This overload passes no owner
                        // window.
                        response = (DialogResult)this.Invoke(myDelegate, new object[] {
                            message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2});
                    }
                    else
                    {
                        response = Common.DisplayMessageBox(this, message, this.Text,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    }

                    // if they say overwrite database record
                    if (response == DialogResult.Yes)
                    {
                        // The resend uses this same method as its callback. Another failure
                        // therefore asks the question again, and a success closes the dialog.
                        Common.Log.Write(LogLevel.ERROR, "ChangeZone.cs: Overwriting order data in the database.");

                        // send sql datarow update to the database.
                        new DeliveryWorker().UpdateOrderData(_orderData, true, new AsynchronousCallback(UpdateOrderCallback));
                    }
                }

            }
            catch (MercuryException mex) 
            {
                // A MercuryException thrown while handling the reply is shown with the
                // DeliverySnapshotErrorLoadZoneSummary text rather than a zone-change message.
                string message = Common.GetErrorDescription(ClientUIError.DeliverySnapshotErrorLoadZoneSummary);
                Common.Log.Write(LogLevel.ERROR, message, mex);
                if (this.InvokeRequired)
                {
                    DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(myDelegate, new object[] { this, message, this.Text });
                }
                else
                    Common.DisplayMessageBox(this, message, this.Text);
            }
            catch ( Exception ex ) 
            {
                // Covers anything else, such as data[0] not being an OrderDataset.
                string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, message, ex);
                if (this.InvokeRequired)
                {
                    DelegateMessageBox myDelegate = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(myDelegate, new object[] { this, message, this.Text });
                }
                else
                    Common.DisplayMessageBox(this, message, this.Text);
            }
        }

        // delegate and method to close window
        private delegate void CloseDialogDelegate();

        /// <summary>
        /// close dialog
        /// </summary>
        private void CloseDialog()
        {
            // Called on the UI thread, directly or through Invoke. It ends ShowDialog in the
            // caller.
            this.Close();
        }

        // delegates
        private delegate void PopulateDelegate(ZoneDataset _zoneDataSet);
	}
}

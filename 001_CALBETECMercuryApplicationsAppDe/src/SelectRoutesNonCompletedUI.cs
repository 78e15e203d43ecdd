using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using CALBETEC.Mercury.Common;
using OposScanner_1_9_Lib;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
  /// <summary>
  /// This dialog lists saved, unfinished delivery routes for one store or all stores on a date. It
  /// can filter them by an order number that is typed or scanned, and it opens the checked routes
  /// in SavedRoutesUI.
  /// </summary>
  internal class SelectRoutesNonCompletedUI : RoutesUI
	{
    #region Constants

    private const int ENTER_KEY = 13;

    #endregion

    #region Designer Varialbles

    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.HelpProvider helpProvider1;
    private System.Windows.Forms.TextBox txtOrderNumber;
    private XCtrls.BitmapButton btnSearchOrder;
    private System.Windows.Forms.Label lblOrderNumber;

    #endregion

    #region Initialization
    /// <summary>
    /// Opens the list of saved routes on the given date. This does what RoutesUI(DateTime) does,
    /// but only once this form's own controls exist: the store load selects a store, and that
    /// reloads the routes with the text of txtOrderNumber.
    /// </summary>
    /// <param name="dtUseDate">DateTime</param>
    internal SelectRoutesNonCompletedUI(DateTime dtUseDate) : base()
    {
      // Required for Windows Form Designer support
      InitializeComponent();

      _selectedRoutes = new ArrayList();

      // The date is set with its change handler detached, so no route load starts before the
      // stores are in the combo.
      dtpDate.ValueChanged -= new System.EventHandler(this.dtpDate_ValueChanged);
      dtpDate.Value = dtUseDate;
      dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
      // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
      CreateHandle();
      commonWorker.LoadStore(new AsynchronousCallback(LoadStoreCallback));
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectRoutesNonCompletedUI));
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.lblOrderNumber = new System.Windows.Forms.Label();
      this.txtOrderNumber = new System.Windows.Forms.TextBox();
      this.btnSearchOrder = new XCtrls.BitmapButton();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.txtOrderNumber);
      this.groupBox1.Controls.Add(this.btnSearchOrder);
      this.groupBox1.Controls.Add(this.lblOrderNumber);
      this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.SetChildIndex(this.lblOrderNumber, 0);
      this.groupBox1.Controls.SetChildIndex(this.btnSearchOrder, 0);
      this.groupBox1.Controls.SetChildIndex(this.cboStores, 0);
      this.groupBox1.Controls.SetChildIndex(this.dtpDate, 0);
      this.groupBox1.Controls.SetChildIndex(this.listViewRoutes, 0);
      this.groupBox1.Controls.SetChildIndex(this.txtOrderNumber, 0);
      // 
      // columnHeader9
      // 
      resources.ApplyResources(this.columnHeader9, "columnHeader9");
      // 
      // cmdOk
      // 
      resources.ApplyResources(this.cmdOk, "cmdOk");
      // 
      // cmdEscape
      // 
      resources.ApplyResources(this.cmdEscape, "cmdEscape");
      // 
      // listViewRoutes
      // 
      resources.ApplyResources(this.listViewRoutes, "listViewRoutes");
      // 
      // chkEnableMap
      // 
      resources.ApplyResources(this.chkEnableMap, "chkEnableMap");
      // 
      // cmdModifyRoute
      // 
      resources.ApplyResources(this.cmdModifyRoute, "cmdModifyRoute");
      // 
      // lblOrderNumber
      // 
      resources.ApplyResources(this.lblOrderNumber, "lblOrderNumber");
      this.lblOrderNumber.Name = "lblOrderNumber";
      this.helpProvider1.SetShowHelp(this.lblOrderNumber, ((bool)(resources.GetObject("lblOrderNumber.ShowHelp"))));
      // 
      // txtOrderNumber
      // 
      this.txtOrderNumber.AcceptsReturn = true;
      resources.ApplyResources(this.txtOrderNumber, "txtOrderNumber");
      this.txtOrderNumber.Name = "txtOrderNumber";
      this.txtOrderNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtOrderNumber_KeyPress);
      this.txtOrderNumber.TextChanged += new System.EventHandler(this.txtOrderNumber_TextChanged);
      // 
      // btnSearchOrder
      // 
      this.btnSearchOrder.BorderColor = System.Drawing.Color.DarkBlue;
      resources.ApplyResources(this.btnSearchOrder, "btnSearchOrder");
      this.btnSearchOrder.FocusRectangleEnabled = true;
      this.btnSearchOrder.Image = null;
      this.btnSearchOrder.ImageBorderColor = System.Drawing.Color.Black;
      this.btnSearchOrder.ImageBorderEnabled = true;
      this.btnSearchOrder.ImageDropShadow = true;
      this.btnSearchOrder.ImageFocused = CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16_Focus;
      this.btnSearchOrder.ImageInactive = CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16_Disabled;
      this.btnSearchOrder.ImageMouseOver = null;
      this.btnSearchOrder.ImageNormal = CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16;
      this.btnSearchOrder.ImagePressed = CALBETEC.Mercury.Applications.AppDelivery.Properties.Resources.Search_16x16_Press;
      this.btnSearchOrder.InnerBorderColor = System.Drawing.Color.Transparent;
      this.btnSearchOrder.InnerBorderColor_Focus = System.Drawing.Color.Transparent;
      this.btnSearchOrder.InnerBorderColor_MouseOver = System.Drawing.Color.Transparent;
      this.btnSearchOrder.Name = "btnSearchOrder";
      this.btnSearchOrder.OffsetPressedContent = true;
      this.btnSearchOrder.StretchImage = true;
      this.btnSearchOrder.TextDropShadow = true;
      this.btnSearchOrder.UseVisualStyleBackColor = true;
      this.btnSearchOrder.Click += new System.EventHandler(this.btnSearchOrder_Click);
      // 
      // SelectRoutesNonCompletedUI
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Name = "SelectRoutesNonCompletedUI";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.Load += new System.EventHandler(this.SelectRoutesNonCompletedUI_Load);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    #region Variables

    private ArrayList _selectedRoutes;
    private OPOSScannerClass _scanner = null;

    private DeliveryWebAPI.RouteSummaryDataset _routeSummary;

    #endregion

    #region Private Member Functions
    /// <summary>
    /// This handles an OPOS data event by copying the scanned order number into the search box and
    /// reloading the routes.
    /// </summary>
    private void ScannerInterface_DataEvent(int Status)
    {
      //Retrieve barcode data send event to main 
      try
      {
        Common.Log.Write(CALBETEC.Mercury.Common.LogLevel.info, "Scanner Event Recieved");
        // A scan is applied only while this dialog has focus. The scanner is re-enabled either
        // way, so the next barcode still raises an event.
        if (this.ContainsFocus == true)
        {
          Common.Log.Write(CALBETEC.Mercury.Common.LogLevel.debug, "Scan Event recieved");
          // ScanData is preferred and ScanDataLabel is the fallback. If both are empty the text
          // box keeps its value, but the list still refreshes.
          if (_scanner.ScanData.ToString().Length > 0)
          {
            txtOrderNumber.Text = _scanner.ScanData.ToString();
          }
          else if (_scanner.ScanDataLabel.ToString().Length > 0)
          {
            txtOrderNumber.Text = _scanner.ScanDataLabel.ToString();
          }

          RefreshData();
        }

        //Re-Enable the Scanner
        _scanner.DataEventEnabled = true;
        _scanner.DeviceEnabled = true;
        _scanner.FreezeEvents = false;

        // The buffer is emptied so a later read starts clean.
        _scanner.ClearInput();
      }
      catch (Exception exce)
      {
        Common.Log.Write(CALBETEC.Mercury.Common.LogLevel.basic, "Unable to claim the Bar Code scanner {0}", exce);
      }
    }

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      bool Visible;

      //when the application gets activated then enable data events
      const int WM_ACTIVATEAPP = 0x1C;

      switch (m.Msg)
      {
        case WM_ACTIVATEAPP:
          if (_scanner != null)
          {
            // A non-zero WParam on WM_ACTIVATEAPP means the application is being activated, not
            // deactivated.
            Visible = (m.WParam.ToInt32() != 0);
            // The claim is taken again only if the device was enabled, so a scanner that was never
            // opened is left alone.
            if (Visible == true && _scanner.DeviceEnabled == true)
            {
              _scanner.ClaimDevice(GetScannerTimeout());
              _scanner.DataEventEnabled = true;
              _scanner.DecodeData = true;
            }
          }

          break;
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// This returns the claim timeout for the scanner from the OPOS Hardware settings.
    /// </summary>
    protected int GetScannerTimeout()
    {
      // This value is returned if reading or converting the DEVICETIMEOUT setting throws.
      int timeout = 100;

      try
      {
        string timeoutString = LocalConfiguration.GetMercurySetting(MercurySettingType.Application, "OPOS Hardware", "DEVICETIMEOUT");

        timeout = Convert.ToInt32(timeoutString);
      }
      catch (Exception exce)
      {
        Common.Log.Write(LogLevel.basic, "Unable to read scanner timeout configuration {0}", exce);
      }

      return timeout;
    }


    #endregion

    #region Event Handlers

    /// <summary>
    /// Dispose of the resources
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);

    }

    /// <summary>
    /// On selection change of the stores combo box, refresh the data.
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    protected override void cboStores_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        Common.Log.Write(LogLevel.debug, "SelectRoutesNonCompleted.cs: Identified an index change in stores combo box");
        RefreshData();
      }
      catch (Mercury.Common.MercuryException exce)
      {
        string msg = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorInvokeRouteWorkerLoad);
        Common.Log.Write(Mercury.Common.LogLevel.basic, msg, exce);
        Common.DisplayMessageBox(this, msg, this.Text);
      }
      catch (Exception exce)
      {
        //An unhandled exception has occurred, log it and display a message box.
        string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
        Common.Log.Write(Mercury.Common.LogLevel.basic, errMsg, exce);
        Common.DisplayMessageBox(this, errMsg, this.Text);
      }

    }

    /// <summary>
    /// On value change of the data time picker, refresh the data.
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    protected override void dtpDate_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        Common.Log.Write(LogLevel.debug, "SelectRoutesNonCompleted.cs: Identified a close up event in the date time picker");
        RefreshData();
      }
      catch (Mercury.Common.MercuryException exce)
      {
        string msg = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorInvokeRouteWorkerLoad);
        Common.Log.Write(Mercury.Common.LogLevel.basic, msg, exce);
        Common.DisplayMessageBox(this, msg, this.Text);
      }
      catch (Exception exce)
      {
        //An unhandled exception has occurred, log it and display a message box.
        string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
        Common.Log.Write(Mercury.Common.LogLevel.basic, errMsg, exce);
        Common.DisplayMessageBox(this, errMsg, this.Text);
      }

    }

    /// <summary>
    /// Overloaded OK button Click method
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">System.EventArgs</param>
    protected override void cmdOk_Click(object sender, System.EventArgs e)
    {
      Common.Log.Write(LogLevel.debug, "SelectRoutesNonCompleted.cs: On ok");

      DateTimePicker dateTimePicker = new DateTimePicker();

      // The list is rebuilt from the check boxes on every OK, so routes unchecked since the last
      // attempt are not carried over.
      _selectedRoutes.Clear();


      //See which routes are selected
      foreach (ListViewItem lvRem in listViewRoutes.Items)
      {
        if (lvRem.Checked == true)
        {
          _selectedRoutes.Add(lvRem.Tag.ToString());

          // we want to know if someone entered the routes off the order number search
          // only do this if we have selected a route.
          if (txtOrderNumber.Text.Length > 0)
          {
            foreach (DeliveryWebAPI.RouteSummaryDataset.DeliveryRouteSummaryLoadRow drsload in _routeSummary.DeliveryRouteSummaryLoad.Rows)
            {
              if (drsload.ID == Convert.ToInt32(lvRem.Tag.ToString()))
              {
                // In an order-number search the route date is taken from the matching summary row,
                // not from dtpDate, so the route opens on its own date. If several checked routes
                // match, the last one read wins.
                dateTimePicker.Value = drsload.ROUTE_DATE;

                // store_ID might be null
                if(!drsload.IsSTORE_IDNull())
                {
                  Convert.ToInt32(drsload.STORE_ID);
                }
              }
            }
          }
        }
      }

      // This stops before SavedRoutesUI is built with an empty route list.
      if (_selectedRoutes.Count == 0)
      {
        string msg = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorNoRoutesSelected);
        Common.Log.Write(LogLevel.basic, msg);
        Common.DisplayMessageBox(this, msg, this.Text);
        return;
      }

      SavedRoutesUI savedRoutesUI = null;

      // With an order number entered, the date comes from the matched routes gathered above;
      // otherwise it comes from the picker.
      if (txtOrderNumber.Text.Length > 0)
      {
        // Index 0 of the store combo is the all-stores entry, sent as -1.
        if (cboStores.SelectedIndex > 0)
        {
          savedRoutesUI = new SavedRoutesUI(_selectedRoutes, int.Parse(cboStores.SelectedValue.ToString().Trim()), dateTimePicker.Value, cboStores.Text, chkEnableMap.Checked, false);
        }
        else
        {
          savedRoutesUI = new SavedRoutesUI(_selectedRoutes, -1, dateTimePicker.Value, cboStores.Text, chkEnableMap.Checked, false);
        }
      }
      else
      {
        if (cboStores.SelectedIndex > 0)
        {
          savedRoutesUI = new SavedRoutesUI(_selectedRoutes, int.Parse(cboStores.SelectedValue.ToString().Trim()), dtpDate.Value, cboStores.Text, chkEnableMap.Checked, false);
        }
        else
        {
          savedRoutesUI = new SavedRoutesUI(_selectedRoutes, -1, dtpDate.Value, cboStores.Text, chkEnableMap.Checked, false);
        }
      }

      savedRoutesUI.ShowDialog(this);
      // The dialog is reactivated after the modal editor closes, so it regains focus. Scans are
      // handled only while ContainsFocus is true.
      Activate();

      Common.Log.Write(LogLevel.debug, "SelectRoutesNonCompleted.cs: Refreshing the route summary data");
      // The routes may have been changed or completed in the editor, so the summary is reloaded.
      RefreshData();
    }

    private void SelectRoutesNonCompletedUI_Load(object sender, EventArgs e)
    {
      DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.SelectRoutes);
    }

    #endregion

    #region WebAPI callback methods

    /// <summary>
    /// This method is called by the WebAPI as it's callback method with the
    /// RouteSummary Dataset.  We need to catch any exceptions that are generated
    /// in the method.
    /// </summary>
    /// <param name="routeSummary">DeliveryWebAPI.RouteSummaryDataset routeSummary</param>
    protected override void PopulateRoutes(DeliveryWebAPI.RouteSummaryDataset routeSummary)
    {

      try
      {
        Common.Log.Write(LogLevel.debug, "SelectRoute.cs: In PopulateRoutes.");
        _routeSummary = routeSummary;
        listViewRoutes.Items.Clear();
        // The previous selection is dropped, because its route IDs may not be in the new list.
        _selectedRoutes.Clear();

        // An empty result disables OK, so nothing can be opened. The "not found" message appears
        // only for an order-number search, because an empty store/date list is normal.
        if (routeSummary.DeliveryRouteSummaryLoad.Rows.Count == 0)
        {
          this.cmdOk.Enabled = false;

          string errMsg = "Order number not found in saved routes";

          if (txtOrderNumber.Text.Length > 0)
          {
            // The callback may arrive off the UI thread, so the message box is marshalled to the
            // form's thread.
            if (this.InvokeRequired)
            {
              DelegateMessageBox delegateMessageBox = new DelegateMessageBox(Common.DisplayMessageBox);
              this.Invoke(delegateMessageBox, new Object[] { this, errMsg, this.Text });
            }
            else
            {
              Common.DisplayMessageBox(this, errMsg, this.Text);
            }
          }
        }
        else
        {
          this.cmdOk.Enabled = true;
        }

        //Add the rows to the listview
        foreach (DataRow drSummary in routeSummary.DeliveryRouteSummaryLoad.Rows)
        {
          ListViewItem lvItem = new ListViewItem(drSummary["NAME"].ToString());
          // The route ID is kept as a string in Tag. cmdOk_Click parses it back with
          // Convert.ToInt32 to match summary rows.
          lvItem.Tag = drSummary["ID"].ToString();
          lvItem.SubItems.Add(drSummary["NUM_ORDERS"].ToString());
          lvItem.SubItems.Add(drSummary["STATUS"].ToString());
          listViewRoutes.Items.Add(lvItem);

          // Routes found by order number are checked in advance, so pressing OK opens them with no
          // extra clicks.
          if (txtOrderNumber.Text.Length > 0)
          {
            lvItem.Checked = true;
            lvItem.Selected = true;
            listViewRoutes.Select();
          }
        }
      }
      catch (Mercury.Common.MercuryException exce)
      {
        string msg = Common.GetErrorDescription(ClientUIError.SelectRoutesErrorPopulateRoutesData);
        Common.Log.Write(Mercury.Common.LogLevel.basic, msg, exce);
        Common.DisplayMessageBox(this, msg, this.Text);
      }
      catch (Exception exce)
      {
        //An unhandled exception has occurred, log it and display a message box.
        string errMsg = Common.GetErrorDescription(ClientUIError.UIUnknown);
        Common.Log.Write(Mercury.Common.LogLevel.basic, errMsg, exce);
        Common.DisplayMessageBox(this, errMsg, this.Text);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Refresh the route summary data for the stores combo and date time picker selection
    /// </summary>
    private void RefreshData()
    {
      //Refresh the route summary data for the UI, unless the user selects <Select All Stores>
      if (cboStores.SelectedIndex > 0)
      {
        // The store ID is parsed from the combo's SelectedValue. The order-number text filters the
        // result and may be empty.
        routeWorker.LoadSavedRouteSummary(int.Parse(cboStores.SelectedValue.ToString().Trim()), dtpDate.Value, txtOrderNumber.Text,  new AsynchronousCallback(LoadRouteSummaryCallback));
      }
      else
      {
        // -1 requests routes for all stores.
        routeWorker.LoadSavedRouteSummary(-1, dtpDate.Value, txtOrderNumber.Text, new AsynchronousCallback(LoadRouteSummaryCallback));
      }
    }

    /// <summary>
    /// Releases the scanner before calling the base class Dispose() method,
    /// because OPOS misbehaves if these steps are not done before closing and
    /// "disconnecting" from it.
    /// </summary>
    public void DisposeSelectRoutesNonCompleted()
    {
      //cleanup OPOS stuff
      if (_scanner != null)
      {
        // The input is cleared, the device released and then closed, in that order, before the
        // form is disposed.
        try
        {
          //Empty the buffer to be ready to accept next barcode
          _scanner.ClearInput();

          //Give up device
          _scanner.ReleaseDevice();

          //Disconnect from OPOS
          _scanner.Close();
        }
        catch (Exception exce)
        {
          Common.Log.Write(LogLevel.basic, "Unable to claim the Bar Code scanner {0}", exce);
        }
      }

      //Call the base classes' dispose routine
      base.Dispose();
    }

    #endregion

    private void btnSearchOrder_Click(object sender, EventArgs e)
    {
      RefreshData();
    }

    private void txtOrderNumber_TextChanged(object sender, EventArgs e)
    {
      if (txtOrderNumber.Text.Length > 0)
      {
        this.btnSearchOrder.Enabled = true;
      }
      else
      {
        this.btnSearchOrder.Enabled = false;
        // Clearing the order number reloads the unfiltered list. Typing does not search until
        // Enter or the search button is used.
        RefreshData();
      }
    }

    private void txtOrderNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // 13 is the carriage return sent by the Enter key.
      if (e.KeyChar == (Char)13)
      {
        RefreshData();
      }
    }
  }
}

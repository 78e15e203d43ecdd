/*
 * Collects the settings for dispatching one route in a dialog: truck, driver, start mileage, and
 * which outputs to produce (manifest, directions, bar codes, phone download). The constructor
 * applies saved preferences and then asks a RoutingWorker for trucks. The truck reply is brought
 * onto the UI thread, binds the truck list, and only then requests drivers; the driver reply binds
 * the driver list. The chosen driver, whether picked from the list or found by typing a prefix,
 * decides whether phone download is offered. Complete writes the choices back to the shared
 * configuration and into the route details given to the constructor, and sets Result to true only
 * when the driver and mileage pass validation.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
  /// <summary>
  /// Choices live in the controls until Complete copies them into _routeInformation. Result stays
  /// false after Close, after Escape, or while a validation error keeps the dialog open.
  /// </summary>
  internal class RouteDetailsUI : System.Windows.Forms.Form
	{
    private System.Windows.Forms.Label LabelStartMileage;
    private System.Windows.Forms.Label LabelTruck;
    private System.Windows.Forms.Label labelDriver;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox grpRouteDetails;
    private System.Windows.Forms.TextBox txtStartMileage;
    private System.Windows.Forms.TextBox txtRouteName;
    private System.Windows.Forms.Label lblRouteName;
    private System.Windows.Forms.CheckBox chkDownloadToPhone;
    private System.Windows.Forms.CheckBox chkPrintDirections;
    private System.Windows.Forms.CheckBox chkPrintManifest;
    private System.Windows.Forms.Button cmdClose;
    private System.Windows.Forms.Button cmdComplete;
    private System.Windows.Forms.ComboBox cboTruck;
    private System.Windows.Forms.ComboBox cboDriverName;
    /// <summary>
    /// Dataset from the latest driver reply. The selection handlers look rows up in it by ID, so it
    /// must be set before any driver selection is handled.
    /// </summary>
    private DeliveryWebAPI.DriverEmpDataset  _drivers;
    private System.Windows.Forms.ErrorProvider errMileage;
    /// <summary>
    /// Route given to the constructor. Only its name is read here; Complete writes the chosen
    /// truck, driver, mileage and output flags into it.
    /// </summary>
    private RouteDetails _routeInformation;
    /// <summary>
    /// Used only for the truck request; each driver request builds its own RoutingWorker.
    /// </summary>
    private RoutingWorker _routeWorker = new RoutingWorker();
    private System.Windows.Forms.CheckBox chkShowAllEmployees;
    /// <summary>
    /// Backing field for Result; it becomes true only at the end of a Complete that passes
    /// validation.
    /// </summary>
    private bool result;
    private System.Windows.Forms.CheckBox chkPrintBarCode;
    private System.Windows.Forms.HelpProvider helpProvider1;
    public bool Result
    {
      get { return result; }
    }

    /// <summary>
    /// With true, when there is no map, the directions box is unchecked and disabled. With false,
    /// the box is enabled and its checked state follows the saved PrintDeliveryDirection
    /// preference.
    /// </summary>
    public void SetNoMap(bool noMap)
    {
        chkPrintDirections.Checked = !noMap;
        chkPrintDirections.Enabled = !noMap;

        if (!noMap)
        {
            if (Common.Configuration.PrintDeliveryDirection && !noMap)
                chkPrintDirections.Checked = true;
            else
                chkPrintDirections.Checked = false;
        }
    }
   
    /// <summary>
    /// Besides building the controls, this wires the handlers the class depends on: the show-all
    /// toggle, driver selection and typing, both buttons, and Load. The manifest box starts checked
    /// here, but the constructor overwrites that from configuration.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RouteDetailsUI));
      this.grpRouteDetails = new System.Windows.Forms.GroupBox();
      this.chkShowAllEmployees = new System.Windows.Forms.CheckBox();
      this.cboDriverName = new System.Windows.Forms.ComboBox();
      this.cboTruck = new System.Windows.Forms.ComboBox();
      this.chkDownloadToPhone = new System.Windows.Forms.CheckBox();
      this.chkPrintDirections = new System.Windows.Forms.CheckBox();
      this.chkPrintManifest = new System.Windows.Forms.CheckBox();
      this.txtStartMileage = new System.Windows.Forms.TextBox();
      this.LabelStartMileage = new System.Windows.Forms.Label();
      this.LabelTruck = new System.Windows.Forms.Label();
      this.labelDriver = new System.Windows.Forms.Label();
      this.txtRouteName = new System.Windows.Forms.TextBox();
      this.lblRouteName = new System.Windows.Forms.Label();
      this.cmdClose = new System.Windows.Forms.Button();
      this.cmdComplete = new System.Windows.Forms.Button();
      this.errMileage = new System.Windows.Forms.ErrorProvider(this.components);
      this.helpProvider1 = new System.Windows.Forms.HelpProvider();
      this.chkPrintBarCode = new System.Windows.Forms.CheckBox();
      this.grpRouteDetails.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) (this.errMileage)).BeginInit();
      this.SuspendLayout();
      // 
      // grpRouteDetails
      // 
      this.grpRouteDetails.Controls.Add(this.chkPrintBarCode);
      this.grpRouteDetails.Controls.Add(this.chkShowAllEmployees);
      this.grpRouteDetails.Controls.Add(this.cboDriverName);
      this.grpRouteDetails.Controls.Add(this.cboTruck);
      this.grpRouteDetails.Controls.Add(this.chkDownloadToPhone);
      this.grpRouteDetails.Controls.Add(this.chkPrintDirections);
      this.grpRouteDetails.Controls.Add(this.chkPrintManifest);
      this.grpRouteDetails.Controls.Add(this.txtStartMileage);
      this.grpRouteDetails.Controls.Add(this.LabelStartMileage);
      this.grpRouteDetails.Controls.Add(this.LabelTruck);
      this.grpRouteDetails.Controls.Add(this.labelDriver);
      this.grpRouteDetails.Controls.Add(this.txtRouteName);
      this.grpRouteDetails.Controls.Add(this.lblRouteName);
      resources.ApplyResources(this.grpRouteDetails, "grpRouteDetails");
      this.grpRouteDetails.Name = "grpRouteDetails";
      this.helpProvider1.SetShowHelp(this.grpRouteDetails, ((bool)(resources.GetObject("grpRouteDetails.ShowHelp"))));
      this.grpRouteDetails.TabStop = false;
      // 
      // chkShowAllEmployees
      // 
      resources.ApplyResources(this.chkShowAllEmployees, "chkShowAllEmployees");
      this.chkShowAllEmployees.Name = "chkShowAllEmployees";
      this.helpProvider1.SetShowHelp(this.chkShowAllEmployees, ((bool)(resources.GetObject("chkShowAllEmployees.ShowHelp"))));
      this.chkShowAllEmployees.CheckedChanged += new System.EventHandler(this.chkShowAllEmployees_CheckedChanged);
      // 
      // cboDriverName
      // 
      this.errMileage.SetIconAlignment(this.cboDriverName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboDriverName.IconAlignment"))));
      resources.ApplyResources(this.cboDriverName, "cboDriverName");
      this.cboDriverName.Name = "cboDriverName";
      this.helpProvider1.SetShowHelp(this.cboDriverName, ((bool)(resources.GetObject("cboDriverName.ShowHelp"))));
      this.cboDriverName.SelectedIndexChanged += new System.EventHandler(this.cboDriverName_SelectedIndexChanged);
      this.cboDriverName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cboDriverName_KeyUp);
      // 
      // cboTruck
      // 
      resources.ApplyResources(this.cboTruck, "cboTruck");
      this.cboTruck.Name = "cboTruck";
      this.helpProvider1.SetShowHelp(this.cboTruck, ((bool)(resources.GetObject("cboTruck.ShowHelp"))));
      // 
      // chkDownloadToPhone
      // 
      resources.ApplyResources(this.chkDownloadToPhone, "chkDownloadToPhone");
      this.chkDownloadToPhone.Name = "chkDownloadToPhone";
      this.helpProvider1.SetShowHelp(this.chkDownloadToPhone, ((bool)(resources.GetObject("chkDownloadToPhone.ShowHelp"))));
      // 
      // chkPrintDirections
      // 
      resources.ApplyResources(this.chkPrintDirections, "chkPrintDirections");
      this.chkPrintDirections.Name = "chkPrintDirections";
      this.helpProvider1.SetShowHelp(this.chkPrintDirections, ((bool)(resources.GetObject("chkPrintDirections.ShowHelp"))));
      // 
      // chkPrintManifest
      // 
      this.chkPrintManifest.Checked = true;
      this.chkPrintManifest.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.chkPrintManifest, "chkPrintManifest");
      this.chkPrintManifest.Name = "chkPrintManifest";
      this.helpProvider1.SetShowHelp(this.chkPrintManifest, ((bool)(resources.GetObject("chkPrintManifest.ShowHelp"))));
      // 
      // txtStartMileage
      // 
      this.errMileage.SetIconAlignment(this.txtStartMileage, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtStartMileage.IconAlignment"))));
      resources.ApplyResources(this.txtStartMileage, "txtStartMileage");
      this.txtStartMileage.Name = "txtStartMileage";
      this.helpProvider1.SetShowHelp(this.txtStartMileage, ((bool)(resources.GetObject("txtStartMileage.ShowHelp"))));
      // 
      // LabelStartMileage
      // 
      resources.ApplyResources(this.LabelStartMileage, "LabelStartMileage");
      this.LabelStartMileage.Name = "LabelStartMileage";
      this.helpProvider1.SetShowHelp(this.LabelStartMileage, ((bool)(resources.GetObject("LabelStartMileage.ShowHelp"))));
      // 
      // LabelTruck
      // 
      resources.ApplyResources(this.LabelTruck, "LabelTruck");
      this.LabelTruck.Name = "LabelTruck";
      this.helpProvider1.SetShowHelp(this.LabelTruck, ((bool)(resources.GetObject("LabelTruck.ShowHelp"))));
      // 
      // labelDriver
      // 
      resources.ApplyResources(this.labelDriver, "labelDriver");
      this.labelDriver.Name = "labelDriver";
      this.helpProvider1.SetShowHelp(this.labelDriver, ((bool)(resources.GetObject("labelDriver.ShowHelp"))));
      // 
      // txtRouteName
      // 
      this.txtRouteName.BackColor = System.Drawing.SystemColors.InactiveBorder;
      resources.ApplyResources(this.txtRouteName, "txtRouteName");
      this.txtRouteName.Name = "txtRouteName";
      this.helpProvider1.SetShowHelp(this.txtRouteName, ((bool)(resources.GetObject("txtRouteName.ShowHelp"))));
      // 
      // lblRouteName
      // 
      resources.ApplyResources(this.lblRouteName, "lblRouteName");
      this.lblRouteName.Name = "lblRouteName";
      this.helpProvider1.SetShowHelp(this.lblRouteName, ((bool)(resources.GetObject("lblRouteName.ShowHelp"))));
      // 
      // cmdClose
      // 
      this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.cmdClose, "cmdClose");
      this.cmdClose.Name = "cmdClose";
      this.helpProvider1.SetShowHelp(this.cmdClose, ((bool)(resources.GetObject("cmdClose.ShowHelp"))));
      this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
      // 
      // cmdComplete
      // 
      resources.ApplyResources(this.cmdComplete, "cmdComplete");
      this.cmdComplete.Name = "cmdComplete";
      this.helpProvider1.SetShowHelp(this.cmdComplete, ((bool)(resources.GetObject("cmdComplete.ShowHelp"))));
      this.cmdComplete.Click += new System.EventHandler(this.cmdComplete_Click);
      // 
      // errMileage
      // 
      this.errMileage.ContainerControl = this;
      resources.ApplyResources(this.errMileage, "errMileage");
      // 
      // chkPrintBarCode
      // 
      resources.ApplyResources(this.chkPrintBarCode, "chkPrintBarCode");
      this.chkPrintBarCode.Name = "chkPrintBarCode";
      this.helpProvider1.SetShowHelp(this.chkPrintBarCode, ((bool)(resources.GetObject("chkPrintBarCode.ShowHelp"))));
      // 
      // RouteDetailsUI
      // 
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.cmdClose;
      this.Controls.Add(this.cmdComplete);
      this.Controls.Add(this.cmdClose);
      this.Controls.Add(this.grpRouteDetails);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "RouteDetailsUI";
      this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.RouteDetailsUI_Load);
      this.grpRouteDetails.ResumeLayout(false);
      this.grpRouteDetails.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) (this.errMileage)).EndInit();
      this.ResumeLayout(false);

    }


    /// <summary>
    /// All setup runs in one try, so a failure in any step is logged and shown, and the truck
    /// request is never sent if an earlier step throws.
    /// </summary>
    internal RouteDetailsUI(RouteDetails routeInformation)
    {
      try
      {
      result = false;

      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // The preference boxes can only be set after InitializeComponent has created them. Checking
      // the show-all box here raises its CheckedChanged handler, which starts a driver load of its
      // own.
      if (Common.Configuration.PrintDeliveryManifest == true)
        chkPrintManifest.Checked = true;
      else
        chkPrintManifest.Checked = false;

      if (Common.Configuration.PrintDeliveryBarCodeManifest == true)
          chkPrintBarCode.Checked = true;
      else
          chkPrintBarCode.Checked = false;

      if (Common.Configuration.ShowAllEmployeesInDelivery == true)
        chkShowAllEmployees.Checked = true;
      else
        chkShowAllEmployees.Checked = false;
      
      // Display the route name for confirmation.
      _routeInformation = routeInformation;
      txtRouteName.Text = routeInformation.name;

      // Load the Truck combobox.
      // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
      CreateHandle();
      Common.Log.Write(LogLevel.VERBOSE, "RouteDetailsUI: Calling the LoadTruck method in the RoutingWorker...");
      // Loading is asynchronous and chained: LoadTruckCallback binds the trucks, and only
      // PopulateTruck requests the drivers.
      _routeWorker.LoadTruck(new AsynchronousCallback(LoadTruckCallback));
      }
      catch(MercuryException mex)
      {
				// Log and display the error.
				string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadUI);
				Common.Log.Write(LogLevel.ERROR, errorDescription, mex);
        Common.DisplayMessageBox(this, errorDescription, this.Text);
      }
      catch (Exception e)
      {
			  // Log and display the error.
  			string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
  			Common.Log.Write(LogLevel.ERROR, errorDescription, e);
        Common.DisplayMessageBox(this, errorDescription, this.Text);
      }

    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Preferences are saved to Common.Configuration before any validation, so they persist even
    /// when the dialog stays open with an error. Any exception thrown in this block lands in the
    /// catch below.
    /// </summary>
    private void cmdComplete_Click(object sender, System.EventArgs e)
    {
      try
      {
        Common.Configuration.PrintDeliveryDirection  = chkPrintDirections.Checked;
        Common.Configuration.PrintDeliveryManifest   = chkPrintManifest.Checked;
        Common.Configuration.ShowAllEmployeesInDelivery = chkShowAllEmployees.Checked;
        Common.Configuration.PrintDeliveryBarCodeManifest = chkPrintBarCode.Checked;


        // truckID gets the ID of the truck whose name matches the text exactly, or -1 when the text
        // matches no entry.
        int truckIndex = cboTruck.FindStringExact(cboTruck.Text);
        // FindStringExact ignores case but needs the whole name. For example, "truck 4" finds an
        // item named "Truck 4" and takes that row's ID, while "Truck" with no item of that exact
        // name gives -1. truckName keeps the typed text either way.
        _routeInformation.truckID = truckIndex == -1 ? -1 : (int)((DataRowView)cboTruck.Items[truckIndex])["ID"];
        _routeInformation.truckName = cboTruck.Text;

        // A typed name that was never picked leaves SelectedIndex at -1. In that case a prefix
        // search selects the first item starting with the text, so a partial name is enough when
        // it is unambiguous at the top of the list.
        int index1 = cboDriverName.SelectedIndex;
        int index2 = -1;
        // validate the Driver Name text entered.
        if (index1 == -1 && cboDriverName.Text.ToString() != "")
        {
          index2 = cboDriverName.FindString(cboDriverName.Text.ToString());
          if (index2 != -1)
            cboDriverName.SelectedIndex = index2;
        }

        // A driver is required. No selection, or an ID of -1 or below, puts an error beside the
        // driver box (through the same error provider used for mileage) and returns before the
        // mileage or output flags are written.
        if (cboDriverName.SelectedValue != null && (int)cboDriverName.SelectedValue > -1)
        {
          _routeInformation.driverID = (int)cboDriverName.SelectedValue;
        }
        else
        {
          errMileage.SetError(cboDriverName, "Please choose an Existing Driver from the list.");
          cboDriverName.Focus();
          return;
        }

        // get the driver active logon code for driver pick list item.
        DataRowView rowView = (DataRowView)cboDriverName.SelectedItem;
        DeliveryWebAPI.DriverEmpDataset.DeliveryDriverLoadRow row = (DeliveryWebAPI.DriverEmpDataset.DeliveryDriverLoadRow)rowView.Row;
        // EMPLOYEE_USER_ID is copied only when present. For a driver without one, user_ID keeps
        // whatever value the route already held.
        if (!row.IsEMPLOYEE_USER_IDNull()) _routeInformation.user_ID = row.EMPLOYEE_USER_ID;
        _routeInformation.user_Name = row.NAME;   // set the driver name.

        // An empty box counts as 0 miles. Non-numeric text such as "12a", or a number beyond int
        // range, makes int.Parse throw, and the catch reports an invalid mileage.
        if (txtStartMileage.Text != string.Empty)
          _routeInformation.startMileage = int.Parse(txtStartMileage.Text);
        else
          _routeInformation.startMileage = 0;

        _routeInformation.printManifest   = chkPrintManifest.Checked;
        _routeInformation.printDirections = chkPrintDirections.Checked;
        _routeInformation.downloadToPhone = chkDownloadToPhone.Checked;
        _routeInformation.printBarCodes = chkPrintBarCode.Checked;

        // Validate the mileage.
        if (_routeInformation.startMileage < 0)
        {
          // A value that parses but is negative, such as "-5", is caught here with its own
          // message. The dialog stays open, although the route fields above have already been
          // written.
          string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorInvalidStartMileage);
          errMileage.SetError(txtStartMileage, errorDescription);
          txtStartMileage.Focus();
        }
        else
        {
          // result is a plain field read only through Result, so setting it after Close still
          // reaches the caller.
          Close();
          result = true;
        }
      }      
      catch (Exception)
      {
        // This catch takes every exception from the block, not only parse failures, and reports
        // each one as a mileage error on the mileage box.
        string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsInvalidMileage);
			  errMileage.SetError(txtStartMileage, errorDescription);
        txtStartMileage.Focus();
      }
    }

    /// <summary>
    /// The designer also makes this the CancelButton, so Escape runs the same path and result stays
    /// false.
    /// </summary>
    private void cmdClose_Click(object sender, System.EventArgs e)
    {
      Close();
      result = false;
    }

    /// <summary>
    /// The worker calls this and it may run off the UI thread. InvokeRequired decides whether
    /// PopulateTruck is marshalled; Invoke waits until the UI thread has run it. On success,
    /// data[0] holds the truck dataset.
    /// </summary>
    private void LoadTruckCallback(bool success, AsynchronousError error, params object[] data)
    {
      try
      {
          if (success)
          {
              if (this.InvokeRequired)
              {
                  LoadDataDelegate method = new LoadDataDelegate(PopulateTruck);
                  this.Invoke(method, new object[]{ data[0] });
              }
              else
              {
                  PopulateTruck(data[0]);
              }
          }
          else
          {
              // Log and display the error.
              string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadTruck);
              // Only the worker's own error description is logged; the user sees the generic
              // truck-loading message.
              Common.Log.Write(LogLevel.ERROR, error.Description);

              if (this.InvokeRequired)
              {
                  DelegateMessageBox method = new DelegateMessageBox(Common.DisplayMessageBox);
                  this.Invoke(method, new object[]{ this, errorDescription, this.Text });
              }
              else
              {
                  Common.DisplayMessageBox(this, errorDescription, this.Text);
              }
          }
      }
      catch(MercuryException mex)
      {
        // Log and display the error.
        string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadTruck);
        Common.Log.Write(LogLevel.ERROR, errorDescription, mex);
        // The catch handlers marshal their message box the same way, because they can also run on
        // the worker's thread.
        if (this.InvokeRequired)
        {
            DelegateMessageBox method = new DelegateMessageBox(Common.DisplayMessageBox);
            this.Invoke(method, new object[] { this, errorDescription, this.Text });
        }
        else
        {
            Common.DisplayMessageBox(this, errorDescription, this.Text);
        }
      }
      catch (Exception e)
      {
				// Log and display the error.
				string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorDescription, e);
        if (this.InvokeRequired)
        {
            DelegateMessageBox method = new DelegateMessageBox(Common.DisplayMessageBox);
            this.Invoke(method, new object[] { this, errorDescription, this.Text });
        }
        else
        {
            Common.DisplayMessageBox(this, errorDescription, this.Text);
        }
      }
    }

    /// <summary>
    /// Binds the trucks with NAME shown and ID as the value; Complete later reads the ID back
    /// through the row's "ID" column. The driver request comes after the binding, so drivers never
    /// load if binding throws.
    /// </summary>
    private void PopulateTruck(Object data)
    {
      try
      {
        // Create a data view and populate it with the data returned.
        DeliveryWebAPI.TruckDataset truckDS = (DeliveryWebAPI.TruckDataset) data;
        cboTruck.DataSource = truckDS.DeliveryTruckLoad;
        cboTruck.DisplayMember = truckDS.DeliveryTruckLoad.NAMEColumn.ColumnName;
        cboTruck.ValueMember = truckDS.DeliveryTruckLoad.IDColumn.ColumnName;

        // Load the Driver combobox.
        Common.Log.Write(LogLevel.VERBOSE, "RouteDetailsUI: Calling the LoadDriver method in the RoutingWorker...");
        RoutingWorker routeWorker = new RoutingWorker();
        // The reply arrives in LoadDriverCallback, which also handles reloads started by the
        // show-all box.
        routeWorker.LoadDriver(new AsynchronousCallback(LoadDriverCallback));
      }
      catch(MercuryException mex)
      {
        // Log and display the error.
        string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadTruck);
        Common.Log.Write(LogLevel.ERROR, errorDescription, mex);
        Common.DisplayMessageBox(this, errorDescription, this.Text);
      }
      catch (Exception e)
      {
				// Log and display the error.
				string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.ERROR, errorDescription, e);
        Common.DisplayMessageBox(this, errorDescription, this.Text);
      }
    }

    /// <summary>
    /// Uses the same marshalling as LoadTruckCallback, but finishes in PopulateDriver.
    /// </summary>
    private void LoadDriverCallback(bool success, AsynchronousError error, params object[] data)
    {
      try
      {
          if (success)
          {
              if (this.InvokeRequired)
              {
                  LoadDataDelegate method = new LoadDataDelegate(PopulateDriver);
                  this.Invoke(method, new object[] { data[0] });
              }
              else
              {
                  PopulateDriver(data[0]);
              }
          }
          else
          {
              // Log and display the error.
              string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadDriver);
              Common.Log.Write(LogLevel.ERROR, error.Description);

              if (this.InvokeRequired)
              {
                  DelegateMessageBox method = new DelegateMessageBox(Common.DisplayMessageBox);
                  this.Invoke(method, new object[] { this, errorDescription, this.Text });
              }
              else
              {
                  Common.DisplayMessageBox(this, errorDescription, this.Text);
              }
          }
      }
      catch(MercuryException mex)
      {
        // Log and display the error.
        string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadDriver);
        Common.Log.Write(LogLevel.ERROR, errorDescription, mex);

        if (this.InvokeRequired)
        {
            DelegateMessageBox method = new DelegateMessageBox(Common.DisplayMessageBox);
            this.Invoke(method, new object[] { this, errorDescription, this.Text });
        }
        else
        {
            Common.DisplayMessageBox(this, errorDescription, this.Text);
        }
      }
      catch (Exception e)
      {
			  // Log and display the error.
			  string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
			  Common.Log.Write(LogLevel.ERROR, errorDescription, e);

        if (this.InvokeRequired)
        {
            DelegateMessageBox method = new DelegateMessageBox(Common.DisplayMessageBox);
            this.Invoke(method, new object[] { this, errorDescription, this.Text });
        }
        else
        {
            Common.DisplayMessageBox(this, errorDescription, this.Text);
        }
      }
    }

    /// <summary>
    /// Binds the driver list and sets the phone-download box for whichever driver the binding
    /// selects first.
    /// </summary>
    private void PopulateDriver(Object data)
    {
      bool showAllEmployees= false;

      try
      {
        if (chkShowAllEmployees.Checked)
        { showAllEmployees = true; }

        // Create a data view and populate it with the data returned.
        this._drivers = (DeliveryWebAPI.DriverEmpDataset) data;
        // While the handler is detached, the selection made by binding cannot run it or raise its
        // pending-route warning. The download box is set directly below instead, and the handler
        // is reattached right after binding.
        this.cboDriverName.SelectedIndexChanged -= new System.EventHandler(this.cboDriverName_SelectedIndexChanged);
        if (showAllEmployees)
        {
          cboDriverName.DataSource = this._drivers.DeliveryDriverLoad;
          cboDriverName.DisplayMember = _drivers.DeliveryDriverLoad.NAMEColumn.ColumnName;
          cboDriverName.ValueMember = _drivers.DeliveryDriverLoad.IDColumn.ColumnName;
        }
        else
        {
          this._drivers.DeliveryDriverLoad.DefaultView.RowFilter = "JOB_CODE ='T'";   // restrict to DRIVERS only
          cboDriverName.DataSource = this._drivers.DeliveryDriverLoad.DefaultView.Table;
          cboDriverName.DisplayMember = _drivers.DeliveryDriverLoad.NAMEColumn.ColumnName;
          cboDriverName.ValueMember = _drivers.DeliveryDriverLoad.IDColumn.ColumnName;
        }

        this.cboDriverName.SelectedIndexChanged += new System.EventHandler(this.cboDriverName_SelectedIndexChanged);
        // With no driver rows nothing below runs, so the download box keeps its previous state.
        if (_drivers.DeliveryDriverLoad.Count != 0)
        {
          // set Download to Phone checkbox and enabled state.
          int driverid;
          DeliveryWebAPI.DriverEmpDataset.DeliveryDriverLoadRow row ;
          // A driver with a USER_ID can receive the route on the phone, so the box is enabled and
          // checked. Without a USER_ID, or with no valid selection, the box is cleared and
          // disabled. An ID that is not found in the table leaves the box unchanged.
          if (cboDriverName.SelectedValue != null && (int)cboDriverName.SelectedValue > -1)
          {
            driverid = (int)cboDriverName.SelectedValue;
            row = this._drivers.DeliveryDriverLoad.FindByID(driverid);
            if (row != null )
            {
                if (!row.IsUSER_IDNull())
                {
                    chkDownloadToPhone.Enabled = true;
                    chkDownloadToPhone.Checked = true;
                }
                else
                {
                    chkDownloadToPhone.Checked = false;
                    chkDownloadToPhone.Enabled = false;
                }
            }
          }
          else
          {
            chkDownloadToPhone.Checked = false;
            chkDownloadToPhone.Enabled = false;
          }

          int nameSize = this.cboDriverName.Text.ToString().Length;
          // Selects the whole displayed name so that the first keystroke replaces it.
          this.cboDriverName.Select(0, nameSize);

        }
      }
      catch(MercuryException mex)
      {
				// Log and display the error.
				string errorDescription = Common.GetErrorDescription(ClientUIError.RouteDetailsErrorLoadDriver);
				Common.Log.Write(LogLevel.ERROR, errorDescription, mex);
        Common.DisplayMessageBox(this, errorDescription, this.Text);
      }
      catch (Exception e)
      {
			  // Log and display the error.
			  string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
			  Common.Log.Write(LogLevel.ERROR, errorDescription, e);
        Common.DisplayMessageBox(this, errorDescription, this.Text);
      }
    }

    //**********************************************************************************
    // show all employees check box changed
    //**********************************************************************************
    private void chkShowAllEmployees_CheckedChanged(object sender, System.EventArgs e)
    {
      // Load the Driver combobox.
      RoutingWorker routeWorker = new RoutingWorker();
      // Every toggle reloads the drivers. PopulateDriver reads the box's state when the reply
      // arrives, not when the toggle happened.
      routeWorker.LoadDriver(new AsynchronousCallback(LoadDriverCallback));
    }

    /// <summary>
    /// Runs on a list pick and after a typed match that moves the selection, but not during
    /// binding. An index of -1, from text that matches nothing, changes nothing.
    /// </summary>
    private void cboDriverName_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        if (cboDriverName.SelectedIndex >= 0)
        {
            // set Download to Phone checkbox and enabled state.
            int driverid = (int)cboDriverName.SelectedValue;
            DeliveryWebAPI.DriverEmpDataset.DeliveryDriverLoadRow row = this._drivers.DeliveryDriverLoad.FindByID(driverid);
            if (row != null)
            {
                if (!row.IsUSER_IDNull())
                {
                    chkDownloadToPhone.Enabled = true;
                    chkDownloadToPhone.Checked = true;
                    // A PENDING_ROUTE_IND of 1 only produces a warning; the driver can still be
                    // chosen and Complete is not blocked.
                    if (!row.IsPENDING_ROUTE_INDNull() && row.PENDING_ROUTE_IND == 1)
                    {
                        string driverMsg = string.Format("Driver {0} has NOT completed previous route FROM THE PHONE.\nNew route will NOT appear on phone until the driver completes the previous route FROM THE PHONE\n(i.e. Driver must Complete and Confirm Complete FROM THE PHONE).",row.USER_ID);
                        MercuryMessageBox.Show(driverMsg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    chkDownloadToPhone.Checked = false;
                    chkDownloadToPhone.Enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Autocompletes the driver box from the list as the user types.
    /// </summary>
    private void cboDriverName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      // Editing and navigation keys are ignored, so Backspace or Delete can shorten the text
      // without the completion being put straight back.
      if ((e.KeyCode == System.Windows.Forms.Keys.Back) ||
            (e.KeyCode == System.Windows.Forms.Keys.Left) ||
            (e.KeyCode == System.Windows.Forms.Keys.Right) ||
            (e.KeyCode == System.Windows.Forms.Keys.Up) ||
            (e.KeyCode == System.Windows.Forms.Keys.Down) ||
            (e.KeyCode == System.Windows.Forms.Keys.Delete) ||
            (e.KeyCode == System.Windows.Forms.Keys.Prior) ||
            (e.KeyCode == System.Windows.Forms.Keys.Next) ||
            (e.KeyCode == System.Windows.Forms.Keys.Home) ||
            (e.KeyCode == System.Windows.Forms.Keys.End) ||
            (e.KeyCode == System.Windows.Forms.Keys.ShiftKey) ||
            (e.KeyCode == System.Windows.Forms.Keys.Shift))
            return;
      int index;
      bool driverChanged = false;
      string actualText;
      ComboBox box = (ComboBox)sender;
      actualText = box.Text;
      if (actualText == "")
        return;
      // The handler is detached while a typed match is selected, and runs once below when the
      // typed name picks another driver, as a pick from the list does.
      this.cboDriverName.SelectedIndexChanged -= new System.EventHandler(this.cboDriverName_SelectedIndexChanged);  
      // FindString is a case-insensitive prefix search that returns the first matching item. For
      // example, typing "jo" selects "John Smith" if that is the first item beginning with those
      // letters.
      index = box.FindString(actualText);
      if (index > -1)
      {
        System.Data.DataRowView rowView = (DataRowView)cboDriverName.Items[index];
        DeliveryWebAPI.DriverEmpDataset.DeliveryDriverLoadRow row = (DeliveryWebAPI.DriverEmpDataset.DeliveryDriverLoadRow)rowView.Row;
        string match = row.NAME;
        // The comparison happens before the assignment, so the handler is called below only when
        // the selection really moves.
        driverChanged = box.SelectedIndex != index;
        box.SelectedIndex = index;
        // The caret stays after the typed characters and the completed rest of the name is
        // selected, so the next key overwrites it. In the example, the caret sits after "Jo" and
        // the remainder of the name is selected.
        box.SelectionStart = actualText.Length;
        box.SelectionLength = match.Length;
      }
      this.cboDriverName.SelectedIndexChanged += new System.EventHandler(this.cboDriverName_SelectedIndexChanged);
      // Called directly because the handler was detached while the index was set.
      if (driverChanged)
        cboDriverName_SelectedIndexChanged(box, EventArgs.Empty);
    
    }
    

    /// <summary>
    /// Links the form to its help topic when the form loads.
    /// </summary>
    private void RouteDetailsUI_Load(object sender, EventArgs e)
    {
        //Webhelp
        DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.CompleteRoute);
    }

    /// <summary>
    /// Signature used to invoke PopulateTruck and PopulateDriver on the UI thread, with the dataset
    /// as the only argument.
    /// </summary>
    private delegate void LoadDataDelegate(Object data);
  }
}

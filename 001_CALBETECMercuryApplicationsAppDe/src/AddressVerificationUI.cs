/*
 * Shows a source address and the candidate matches returned by the address service, then lets the
 * user pick one. The constructor fills the read-only source boxes. PopulateGridWithAddress then
 * overwrites them with the service's first entry and binds the remaining entries to the grid. It
 * keeps their coordinates in a parallel array and can pre-select a single exact match. Mouse
 * clicks record a grid row index, OK copies that row into _selectedAddress and closes, and Close
 * replaces the selection with a new Address. The caller reads the outcome through SelectedAddress.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;
using System.Data;
using System.Xml.Serialization;
using AddressWebAPI = CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI;







namespace CALBETEC.Mercury.Applications.AppDelivery
{
  /// <summary>
  /// This class is responsible for carrying and displaying the details(Address, City, State etc.) of addresses in
  /// form of an array list. This class also displays the previous address.
  /// </summary>

  internal class AddressVerificationUI : System.Windows.Forms.Form
  {
    private System.Windows.Forms.GroupBox grpSourceAddress;
    private System.Windows.Forms.Label lblCountry;
    private System.Windows.Forms.Label lblPostalCode;
    private System.Windows.Forms.Label lblState;
    private System.Windows.Forms.Label lblCity;
    private System.Windows.Forms.TextBox txtCountry;
    private System.Windows.Forms.TextBox txtPostalCode;
    private System.Windows.Forms.TextBox txtState;
    private System.Windows.Forms.TextBox txtCity;
    private System.Windows.Forms.Label lblStreet;
    private System.Windows.Forms.TextBox txtStreet;
    private System.Windows.Forms.GroupBox grpResults;
    private System.Windows.Forms.Button cmdOK;
    private System.Windows.Forms.Button cmdClose;
    private System.Windows.Forms.DataGrid grdMatches;

    /// <summary>
    /// Grid row index recorded by the last mouse click on a data row; the same index addresses the
    /// DataTable rows and _listLatLon.
    /// </summary>
    private int _dataGridRowID;
    /// <summary>
    /// Count of entries in the service result, including the source entry, so the grid holds one
    /// fewer row than this.
    /// </summary>
    private int _totalAddresses;
    /// <summary>
    /// Address handed back through SelectedAddress; set on a single exact match, filled by OK from
    /// the clicked row, or replaced by a new Address on Close.
    /// </summary>
    private Address _selectedAddress;

    /// <summary>
    /// Coordinates for each candidate, kept beside the grid because the grid shows no latitude or
    /// longitude; element r belongs to grid row r.
    /// </summary>
    private LatLon[] _listLatLon;

    private System.ComponentModel.Container components;

    delegate void verifyAddressDelegate(AddressWebAPI.AddressResult address);

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="add"></param>
    internal AddressVerificationUI(AddressWebAPI.MatchedAddress add)
    {
      InitializeComponent();

      // The two address lines are joined with no separator between them.
      txtStreet.Text = add.AddressLine1 + add.AddressLine2;
      txtCity.Text = add.City;
      txtState.Text = add.State;
      txtPostalCode.Text = add.PostalCode;
      txtCountry.Text = add.Country;

      // KeyPreview lets the form receive key events before its child controls do.
      this.KeyPreview = true;
    }
    /// <summary>
    /// This method is responsible for populating the grid with the address details.
    /// </summary>
    /// <param name="address"></param>
    public void PopulateGridWithAddress(AddressWebAPI.AddressResult address)
    {
      // Entry 0 of AddressMatched is the source address; entries 1 onward become grid rows. For
      // NumberOfItems 4, entries 1..3 fill grid rows 0..2 and _listLatLon[0..2], so grid row r
      // holds match r+1.
      try
      {
        // Create and define a new DataTable.
        DataTable addressMatches = new DataTable();

        //instantiate the address array list to the length of returned addresses - 1;
        _listLatLon = new LatLon[address.NumberOfItems - 1];

        // Define columns
        addressMatches.Columns.Add(new DataColumn("Street", typeof(string)));
        addressMatches.Columns.Add(new DataColumn("City", typeof(string)));
        addressMatches.Columns.Add(new DataColumn("State/Province", typeof(string)));
        addressMatches.Columns.Add(new DataColumn("Postal Code", typeof(string)));
        addressMatches.Columns.Add(new DataColumn("Country", typeof(string)));

        //get the total list size first
        _totalAddresses = address.NumberOfItems;

        //populate the source address first
        txtStreet.Text = address.AddressMatched[0].AddressLine1.Trim() + address.AddressMatched[0].AddressLine2.Trim();
        // The source boxes set by the constructor are refilled here from entry 0, now trimmed.
        txtState.Text = address.AddressMatched[0].State.Trim();
        txtCity.Text = address.AddressMatched[0].City.Trim();
        txtPostalCode.Text = address.AddressMatched[0].PostalCode.Trim();
        txtCountry.Text = address.AddressMatched[0].Country.Trim();

        if (_totalAddresses > 0)
        {

          DataRow row;

          // Starts at 1 so the source entry at index 0 is not listed as a candidate.
          for (int i = 1; i < _totalAddresses; ++i)
          {
            row = addressMatches.NewRow();

            row[0] = address.AddressMatched[i].AddressLine1.Trim() + address.AddressMatched[i].AddressLine2.Trim();
            row[1] = address.AddressMatched[i].City.Trim();
            row[2] = address.AddressMatched[i].State.Trim();
            row[3] = address.AddressMatched[i].PostalCode.Trim();
            row[4] = address.AddressMatched[i].Country.Trim();

            //populate the array list containig the lat and long
            _listLatLon[i - 1].Latitude = address.AddressMatched[i].Latitude;
            // Index i - 1 keeps the coordinates aligned with the grid row just built, which is how
            // cmdOK_Click looks them up.
            _listLatLon[i - 1].Longitude = address.AddressMatched[i].Longitude;

            // Assign the new row to the DataTable.
            addressMatches.Rows.Add(row);
          }
        }

        // Bind the DataGrid to the DataTable.
        grdMatches.DataSource = addressMatches;


        //if only one address available as parter address and the search was a exact match
        //select the partner address automatically
        if (_totalAddresses == 2 && address.MatchStatus == AddressWebAPI.AddressMatchStatus.Exact)
        {
          // A total of 2 means exactly one candidate; with an exact match status it is copied into
          // the selection before any row is clicked, coordinates included and trimmed like the
          // text fields.
          _selectedAddress = new Address();

          _selectedAddress.Address1 = address.AddressMatched[1].AddressLine1.Trim() + address.AddressMatched[1].AddressLine2.Trim();
          _selectedAddress.City = address.AddressMatched[1].City.Trim();
          _selectedAddress.State = address.AddressMatched[1].State.Trim();
          _selectedAddress.PostalCode = address.AddressMatched[1].PostalCode.Trim();
          _selectedAddress.Country = address.AddressMatched[1].Country.Trim();
          _selectedAddress.Latitude = address.AddressMatched[1].Latitude.Trim();
          _selectedAddress.Longitude = address.AddressMatched[1].Longitude.Trim();

        }

        // Close is enabled and given focus so keyboard input has a target once loading finishes.
        cmdClose.Enabled = true;
        //set the body focus for the keystroke operation
        cmdClose.Focus();



        // The count guard skips selection on an empty grid, which is what a result holding only
        // the source entry produces.
        if (grdMatches.BindingContext[grdMatches.DataSource].Count > 0)
        {
          grdMatches.Select(grdMatches.BindingContext[grdMatches.DataSource].Position);
        }
      }
      catch (MercuryException mEx)
      {
        // A MercuryException maps to the grid-population error text and any other exception to the
        // generic UI error; both are logged as FATAL and shown to the user.
        string msg = Common.GetErrorDescription(ClientUIError.AddressVerificationErrorPopulateGrid);
        Common.Log.Write(LogLevel.FATAL, msg, mEx);
        MercuryMessageBox.Show(msg);
      }
      catch (Exception ex)
      {
        string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
        Common.Log.Write(LogLevel.FATAL, msg, ex);
        MercuryMessageBox.Show(msg);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      // Designer components are released only when disposing is true.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddressVerificationUI));
        this.grpSourceAddress = new System.Windows.Forms.GroupBox();
        this.lblCountry = new System.Windows.Forms.Label();
        this.lblPostalCode = new System.Windows.Forms.Label();
        this.lblState = new System.Windows.Forms.Label();
        this.lblCity = new System.Windows.Forms.Label();
        this.txtCountry = new System.Windows.Forms.TextBox();
        this.txtPostalCode = new System.Windows.Forms.TextBox();
        this.txtState = new System.Windows.Forms.TextBox();
        this.txtCity = new System.Windows.Forms.TextBox();
        this.lblStreet = new System.Windows.Forms.Label();
        this.txtStreet = new System.Windows.Forms.TextBox();
        this.grpResults = new System.Windows.Forms.GroupBox();
        this.grdMatches = new System.Windows.Forms.DataGrid();
        this.cmdOK = new System.Windows.Forms.Button();
        this.cmdClose = new System.Windows.Forms.Button();
        this.grpSourceAddress.SuspendLayout();
        this.grpResults.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.grdMatches)).BeginInit();
        this.SuspendLayout();
        //
        // grpSourceAddress
        //
        this.grpSourceAddress.AccessibleDescription = resources.GetString("grpSourceAddress.AccessibleDescription");
        this.grpSourceAddress.AccessibleName = resources.GetString("grpSourceAddress.AccessibleName");
        this.grpSourceAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpSourceAddress.Anchor")));
        this.grpSourceAddress.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpSourceAddress.BackgroundImage")));
        this.grpSourceAddress.Controls.Add(this.lblCountry);
        this.grpSourceAddress.Controls.Add(this.lblPostalCode);
        this.grpSourceAddress.Controls.Add(this.lblState);
        this.grpSourceAddress.Controls.Add(this.lblCity);
        this.grpSourceAddress.Controls.Add(this.txtCountry);
        this.grpSourceAddress.Controls.Add(this.txtPostalCode);
        this.grpSourceAddress.Controls.Add(this.txtState);
        this.grpSourceAddress.Controls.Add(this.txtCity);
        this.grpSourceAddress.Controls.Add(this.lblStreet);
        this.grpSourceAddress.Controls.Add(this.txtStreet);
        this.grpSourceAddress.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpSourceAddress.Dock")));
        this.grpSourceAddress.Enabled = ((bool)(resources.GetObject("grpSourceAddress.Enabled")));
        this.grpSourceAddress.Font = ((System.Drawing.Font)(resources.GetObject("grpSourceAddress.Font")));
        this.grpSourceAddress.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpSourceAddress.ImeMode")));
        this.grpSourceAddress.Location = ((System.Drawing.Point)(resources.GetObject("grpSourceAddress.Location")));
        this.grpSourceAddress.Name = "grpSourceAddress";
        this.grpSourceAddress.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpSourceAddress.RightToLeft")));
        this.grpSourceAddress.Size = ((System.Drawing.Size)(resources.GetObject("grpSourceAddress.Size")));
        this.grpSourceAddress.TabIndex = ((int)(resources.GetObject("grpSourceAddress.TabIndex")));
        this.grpSourceAddress.TabStop = false;
        this.grpSourceAddress.Text = resources.GetString("grpSourceAddress.Text");
        this.grpSourceAddress.Visible = ((bool)(resources.GetObject("grpSourceAddress.Visible")));
        //
        // lblCountry
        //
        this.lblCountry.AccessibleDescription = resources.GetString("lblCountry.AccessibleDescription");
        this.lblCountry.AccessibleName = resources.GetString("lblCountry.AccessibleName");
        this.lblCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCountry.Anchor")));
        this.lblCountry.AutoSize = ((bool)(resources.GetObject("lblCountry.AutoSize")));
        this.lblCountry.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCountry.Dock")));
        this.lblCountry.Enabled = ((bool)(resources.GetObject("lblCountry.Enabled")));
        this.lblCountry.Font = ((System.Drawing.Font)(resources.GetObject("lblCountry.Font")));
        this.lblCountry.Image = ((System.Drawing.Image)(resources.GetObject("lblCountry.Image")));
        this.lblCountry.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCountry.ImageAlign")));
        this.lblCountry.ImageIndex = ((int)(resources.GetObject("lblCountry.ImageIndex")));
        this.lblCountry.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCountry.ImeMode")));
        this.lblCountry.Location = ((System.Drawing.Point)(resources.GetObject("lblCountry.Location")));
        this.lblCountry.Name = "lblCountry";
        this.lblCountry.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCountry.RightToLeft")));
        this.lblCountry.Size = ((System.Drawing.Size)(resources.GetObject("lblCountry.Size")));
        this.lblCountry.TabIndex = ((int)(resources.GetObject("lblCountry.TabIndex")));
        this.lblCountry.Text = resources.GetString("lblCountry.Text");
        this.lblCountry.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCountry.TextAlign")));
        this.lblCountry.Visible = ((bool)(resources.GetObject("lblCountry.Visible")));
        //
        // lblPostalCode
        //
        this.lblPostalCode.AccessibleDescription = resources.GetString("lblPostalCode.AccessibleDescription");
        this.lblPostalCode.AccessibleName = resources.GetString("lblPostalCode.AccessibleName");
        this.lblPostalCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblPostalCode.Anchor")));
        this.lblPostalCode.AutoSize = ((bool)(resources.GetObject("lblPostalCode.AutoSize")));
        this.lblPostalCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblPostalCode.Dock")));
        this.lblPostalCode.Enabled = ((bool)(resources.GetObject("lblPostalCode.Enabled")));
        this.lblPostalCode.Font = ((System.Drawing.Font)(resources.GetObject("lblPostalCode.Font")));
        this.lblPostalCode.Image = ((System.Drawing.Image)(resources.GetObject("lblPostalCode.Image")));
        this.lblPostalCode.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPostalCode.ImageAlign")));
        this.lblPostalCode.ImageIndex = ((int)(resources.GetObject("lblPostalCode.ImageIndex")));
        this.lblPostalCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblPostalCode.ImeMode")));
        this.lblPostalCode.Location = ((System.Drawing.Point)(resources.GetObject("lblPostalCode.Location")));
        this.lblPostalCode.Name = "lblPostalCode";
        this.lblPostalCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblPostalCode.RightToLeft")));
        this.lblPostalCode.Size = ((System.Drawing.Size)(resources.GetObject("lblPostalCode.Size")));
        this.lblPostalCode.TabIndex = ((int)(resources.GetObject("lblPostalCode.TabIndex")));
        this.lblPostalCode.Text = resources.GetString("lblPostalCode.Text");
        this.lblPostalCode.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblPostalCode.TextAlign")));
        this.lblPostalCode.Visible = ((bool)(resources.GetObject("lblPostalCode.Visible")));
        //
        // lblState
        //
        this.lblState.AccessibleDescription = resources.GetString("lblState.AccessibleDescription");
        this.lblState.AccessibleName = resources.GetString("lblState.AccessibleName");
        this.lblState.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblState.Anchor")));
        this.lblState.AutoSize = ((bool)(resources.GetObject("lblState.AutoSize")));
        this.lblState.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblState.Dock")));
        this.lblState.Enabled = ((bool)(resources.GetObject("lblState.Enabled")));
        this.lblState.Font = ((System.Drawing.Font)(resources.GetObject("lblState.Font")));
        this.lblState.Image = ((System.Drawing.Image)(resources.GetObject("lblState.Image")));
        this.lblState.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblState.ImageAlign")));
        this.lblState.ImageIndex = ((int)(resources.GetObject("lblState.ImageIndex")));
        this.lblState.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblState.ImeMode")));
        this.lblState.Location = ((System.Drawing.Point)(resources.GetObject("lblState.Location")));
        this.lblState.Name = "lblState";
        this.lblState.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblState.RightToLeft")));
        this.lblState.Size = ((System.Drawing.Size)(resources.GetObject("lblState.Size")));
        this.lblState.TabIndex = ((int)(resources.GetObject("lblState.TabIndex")));
        this.lblState.Text = resources.GetString("lblState.Text");
        this.lblState.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblState.TextAlign")));
        this.lblState.Visible = ((bool)(resources.GetObject("lblState.Visible")));
        //
        // lblCity
        //
        this.lblCity.AccessibleDescription = resources.GetString("lblCity.AccessibleDescription");
        this.lblCity.AccessibleName = resources.GetString("lblCity.AccessibleName");
        this.lblCity.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblCity.Anchor")));
        this.lblCity.AutoSize = ((bool)(resources.GetObject("lblCity.AutoSize")));
        this.lblCity.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblCity.Dock")));
        this.lblCity.Enabled = ((bool)(resources.GetObject("lblCity.Enabled")));
        this.lblCity.Font = ((System.Drawing.Font)(resources.GetObject("lblCity.Font")));
        this.lblCity.Image = ((System.Drawing.Image)(resources.GetObject("lblCity.Image")));
        this.lblCity.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCity.ImageAlign")));
        this.lblCity.ImageIndex = ((int)(resources.GetObject("lblCity.ImageIndex")));
        this.lblCity.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblCity.ImeMode")));
        this.lblCity.Location = ((System.Drawing.Point)(resources.GetObject("lblCity.Location")));
        this.lblCity.Name = "lblCity";
        this.lblCity.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblCity.RightToLeft")));
        this.lblCity.Size = ((System.Drawing.Size)(resources.GetObject("lblCity.Size")));
        this.lblCity.TabIndex = ((int)(resources.GetObject("lblCity.TabIndex")));
        this.lblCity.Text = resources.GetString("lblCity.Text");
        this.lblCity.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblCity.TextAlign")));
        this.lblCity.Visible = ((bool)(resources.GetObject("lblCity.Visible")));
        //
        // txtCountry
        //
        this.txtCountry.AccessibleDescription = resources.GetString("txtCountry.AccessibleDescription");
        this.txtCountry.AccessibleName = resources.GetString("txtCountry.AccessibleName");
        this.txtCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtCountry.Anchor")));
        this.txtCountry.AutoSize = ((bool)(resources.GetObject("txtCountry.AutoSize")));
        this.txtCountry.BackColor = System.Drawing.SystemColors.Window;
        this.txtCountry.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtCountry.BackgroundImage")));
        this.txtCountry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtCountry.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtCountry.Dock")));
        this.txtCountry.Enabled = ((bool)(resources.GetObject("txtCountry.Enabled")));
        this.txtCountry.Font = ((System.Drawing.Font)(resources.GetObject("txtCountry.Font")));
        this.txtCountry.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtCountry.ImeMode")));
        this.txtCountry.Location = ((System.Drawing.Point)(resources.GetObject("txtCountry.Location")));
        this.txtCountry.MaxLength = ((int)(resources.GetObject("txtCountry.MaxLength")));
        this.txtCountry.Multiline = ((bool)(resources.GetObject("txtCountry.Multiline")));
        this.txtCountry.Name = "txtCountry";
        this.txtCountry.PasswordChar = ((char)(resources.GetObject("txtCountry.PasswordChar")));
        this.txtCountry.ReadOnly = true;
        this.txtCountry.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtCountry.RightToLeft")));
        this.txtCountry.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtCountry.ScrollBars")));
        this.txtCountry.Size = ((System.Drawing.Size)(resources.GetObject("txtCountry.Size")));
        this.txtCountry.TabIndex = ((int)(resources.GetObject("txtCountry.TabIndex")));
        this.txtCountry.TabStop = false;
        this.txtCountry.Text = resources.GetString("txtCountry.Text");
        this.txtCountry.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtCountry.TextAlign")));
        this.txtCountry.Visible = ((bool)(resources.GetObject("txtCountry.Visible")));
        this.txtCountry.WordWrap = ((bool)(resources.GetObject("txtCountry.WordWrap")));
        //
        // txtPostalCode
        //
        this.txtPostalCode.AccessibleDescription = resources.GetString("txtPostalCode.AccessibleDescription");
        this.txtPostalCode.AccessibleName = resources.GetString("txtPostalCode.AccessibleName");
        this.txtPostalCode.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtPostalCode.Anchor")));
        this.txtPostalCode.AutoSize = ((bool)(resources.GetObject("txtPostalCode.AutoSize")));
        this.txtPostalCode.BackColor = System.Drawing.SystemColors.Window;
        this.txtPostalCode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtPostalCode.BackgroundImage")));
        this.txtPostalCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtPostalCode.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtPostalCode.Dock")));
        this.txtPostalCode.Enabled = ((bool)(resources.GetObject("txtPostalCode.Enabled")));
        this.txtPostalCode.Font = ((System.Drawing.Font)(resources.GetObject("txtPostalCode.Font")));
        this.txtPostalCode.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtPostalCode.ImeMode")));
        this.txtPostalCode.Location = ((System.Drawing.Point)(resources.GetObject("txtPostalCode.Location")));
        this.txtPostalCode.MaxLength = ((int)(resources.GetObject("txtPostalCode.MaxLength")));
        this.txtPostalCode.Multiline = ((bool)(resources.GetObject("txtPostalCode.Multiline")));
        this.txtPostalCode.Name = "txtPostalCode";
        this.txtPostalCode.PasswordChar = ((char)(resources.GetObject("txtPostalCode.PasswordChar")));
        this.txtPostalCode.ReadOnly = true;
        this.txtPostalCode.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtPostalCode.RightToLeft")));
        this.txtPostalCode.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtPostalCode.ScrollBars")));
        this.txtPostalCode.Size = ((System.Drawing.Size)(resources.GetObject("txtPostalCode.Size")));
        this.txtPostalCode.TabIndex = ((int)(resources.GetObject("txtPostalCode.TabIndex")));
        this.txtPostalCode.TabStop = false;
        this.txtPostalCode.Text = resources.GetString("txtPostalCode.Text");
        this.txtPostalCode.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtPostalCode.TextAlign")));
        this.txtPostalCode.Visible = ((bool)(resources.GetObject("txtPostalCode.Visible")));
        this.txtPostalCode.WordWrap = ((bool)(resources.GetObject("txtPostalCode.WordWrap")));
        //
        // txtState
        //
        this.txtState.AccessibleDescription = resources.GetString("txtState.AccessibleDescription");
        this.txtState.AccessibleName = resources.GetString("txtState.AccessibleName");
        this.txtState.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtState.Anchor")));
        this.txtState.AutoSize = ((bool)(resources.GetObject("txtState.AutoSize")));
        this.txtState.BackColor = System.Drawing.SystemColors.Window;
        this.txtState.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtState.BackgroundImage")));
        this.txtState.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtState.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtState.Dock")));
        this.txtState.Enabled = ((bool)(resources.GetObject("txtState.Enabled")));
        this.txtState.Font = ((System.Drawing.Font)(resources.GetObject("txtState.Font")));
        this.txtState.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtState.ImeMode")));
        this.txtState.Location = ((System.Drawing.Point)(resources.GetObject("txtState.Location")));
        this.txtState.MaxLength = ((int)(resources.GetObject("txtState.MaxLength")));
        this.txtState.Multiline = ((bool)(resources.GetObject("txtState.Multiline")));
        this.txtState.Name = "txtState";
        this.txtState.PasswordChar = ((char)(resources.GetObject("txtState.PasswordChar")));
        this.txtState.ReadOnly = true;
        this.txtState.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtState.RightToLeft")));
        this.txtState.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtState.ScrollBars")));
        this.txtState.Size = ((System.Drawing.Size)(resources.GetObject("txtState.Size")));
        this.txtState.TabIndex = ((int)(resources.GetObject("txtState.TabIndex")));
        this.txtState.TabStop = false;
        this.txtState.Text = resources.GetString("txtState.Text");
        this.txtState.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtState.TextAlign")));
        this.txtState.Visible = ((bool)(resources.GetObject("txtState.Visible")));
        this.txtState.WordWrap = ((bool)(resources.GetObject("txtState.WordWrap")));
        //
        // txtCity
        //
        this.txtCity.AccessibleDescription = resources.GetString("txtCity.AccessibleDescription");
        this.txtCity.AccessibleName = resources.GetString("txtCity.AccessibleName");
        this.txtCity.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtCity.Anchor")));
        this.txtCity.AutoSize = ((bool)(resources.GetObject("txtCity.AutoSize")));
        this.txtCity.BackColor = System.Drawing.SystemColors.Window;
        this.txtCity.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtCity.BackgroundImage")));
        this.txtCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtCity.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtCity.Dock")));
        this.txtCity.Enabled = ((bool)(resources.GetObject("txtCity.Enabled")));
        this.txtCity.Font = ((System.Drawing.Font)(resources.GetObject("txtCity.Font")));
        this.txtCity.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtCity.ImeMode")));
        this.txtCity.Location = ((System.Drawing.Point)(resources.GetObject("txtCity.Location")));
        this.txtCity.MaxLength = ((int)(resources.GetObject("txtCity.MaxLength")));
        this.txtCity.Multiline = ((bool)(resources.GetObject("txtCity.Multiline")));
        this.txtCity.Name = "txtCity";
        this.txtCity.PasswordChar = ((char)(resources.GetObject("txtCity.PasswordChar")));
        this.txtCity.ReadOnly = true;
        this.txtCity.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtCity.RightToLeft")));
        this.txtCity.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtCity.ScrollBars")));
        this.txtCity.Size = ((System.Drawing.Size)(resources.GetObject("txtCity.Size")));
        this.txtCity.TabIndex = ((int)(resources.GetObject("txtCity.TabIndex")));
        this.txtCity.TabStop = false;
        this.txtCity.Text = resources.GetString("txtCity.Text");
        this.txtCity.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtCity.TextAlign")));
        this.txtCity.Visible = ((bool)(resources.GetObject("txtCity.Visible")));
        this.txtCity.WordWrap = ((bool)(resources.GetObject("txtCity.WordWrap")));
        //
        // lblStreet
        //
        this.lblStreet.AccessibleDescription = resources.GetString("lblStreet.AccessibleDescription");
        this.lblStreet.AccessibleName = resources.GetString("lblStreet.AccessibleName");
        this.lblStreet.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblStreet.Anchor")));
        this.lblStreet.AutoSize = ((bool)(resources.GetObject("lblStreet.AutoSize")));
        this.lblStreet.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblStreet.Dock")));
        this.lblStreet.Enabled = ((bool)(resources.GetObject("lblStreet.Enabled")));
        this.lblStreet.Font = ((System.Drawing.Font)(resources.GetObject("lblStreet.Font")));
        this.lblStreet.Image = ((System.Drawing.Image)(resources.GetObject("lblStreet.Image")));
        this.lblStreet.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStreet.ImageAlign")));
        this.lblStreet.ImageIndex = ((int)(resources.GetObject("lblStreet.ImageIndex")));
        this.lblStreet.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblStreet.ImeMode")));
        this.lblStreet.Location = ((System.Drawing.Point)(resources.GetObject("lblStreet.Location")));
        this.lblStreet.Name = "lblStreet";
        this.lblStreet.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblStreet.RightToLeft")));
        this.lblStreet.Size = ((System.Drawing.Size)(resources.GetObject("lblStreet.Size")));
        this.lblStreet.TabIndex = ((int)(resources.GetObject("lblStreet.TabIndex")));
        this.lblStreet.Text = resources.GetString("lblStreet.Text");
        this.lblStreet.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblStreet.TextAlign")));
        this.lblStreet.Visible = ((bool)(resources.GetObject("lblStreet.Visible")));
        //
        // txtStreet
        //
        this.txtStreet.AccessibleDescription = resources.GetString("txtStreet.AccessibleDescription");
        this.txtStreet.AccessibleName = resources.GetString("txtStreet.AccessibleName");
        this.txtStreet.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtStreet.Anchor")));
        this.txtStreet.AutoSize = ((bool)(resources.GetObject("txtStreet.AutoSize")));
        this.txtStreet.BackColor = System.Drawing.SystemColors.Window;
        this.txtStreet.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtStreet.BackgroundImage")));
        this.txtStreet.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtStreet.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtStreet.Dock")));
        this.txtStreet.Enabled = ((bool)(resources.GetObject("txtStreet.Enabled")));
        this.txtStreet.Font = ((System.Drawing.Font)(resources.GetObject("txtStreet.Font")));
        this.txtStreet.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtStreet.ImeMode")));
        this.txtStreet.Location = ((System.Drawing.Point)(resources.GetObject("txtStreet.Location")));
        this.txtStreet.MaxLength = ((int)(resources.GetObject("txtStreet.MaxLength")));
        this.txtStreet.Multiline = ((bool)(resources.GetObject("txtStreet.Multiline")));
        this.txtStreet.Name = "txtStreet";
        this.txtStreet.PasswordChar = ((char)(resources.GetObject("txtStreet.PasswordChar")));
        this.txtStreet.ReadOnly = true;
        this.txtStreet.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtStreet.RightToLeft")));
        this.txtStreet.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtStreet.ScrollBars")));
        this.txtStreet.Size = ((System.Drawing.Size)(resources.GetObject("txtStreet.Size")));
        this.txtStreet.TabIndex = ((int)(resources.GetObject("txtStreet.TabIndex")));
        this.txtStreet.TabStop = false;
        this.txtStreet.Text = resources.GetString("txtStreet.Text");
        this.txtStreet.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtStreet.TextAlign")));
        this.txtStreet.Visible = ((bool)(resources.GetObject("txtStreet.Visible")));
        this.txtStreet.WordWrap = ((bool)(resources.GetObject("txtStreet.WordWrap")));
        //
        // grpResults
        //
        this.grpResults.AccessibleDescription = resources.GetString("grpResults.AccessibleDescription");
        this.grpResults.AccessibleName = resources.GetString("grpResults.AccessibleName");
        this.grpResults.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpResults.Anchor")));
        this.grpResults.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpResults.BackgroundImage")));
        this.grpResults.Controls.Add(this.grdMatches);
        this.grpResults.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpResults.Dock")));
        this.grpResults.Enabled = ((bool)(resources.GetObject("grpResults.Enabled")));
        this.grpResults.Font = ((System.Drawing.Font)(resources.GetObject("grpResults.Font")));
        this.grpResults.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpResults.ImeMode")));
        this.grpResults.Location = ((System.Drawing.Point)(resources.GetObject("grpResults.Location")));
        this.grpResults.Name = "grpResults";
        this.grpResults.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpResults.RightToLeft")));
        this.grpResults.Size = ((System.Drawing.Size)(resources.GetObject("grpResults.Size")));
        this.grpResults.TabIndex = ((int)(resources.GetObject("grpResults.TabIndex")));
        this.grpResults.TabStop = false;
        this.grpResults.Text = resources.GetString("grpResults.Text");
        this.grpResults.Visible = ((bool)(resources.GetObject("grpResults.Visible")));
        //
        // grdMatches
        //
        this.grdMatches.AccessibleDescription = resources.GetString("grdMatches.AccessibleDescription");
        this.grdMatches.AccessibleName = resources.GetString("grdMatches.AccessibleName");
        this.grdMatches.AllowNavigation = false;
        this.grdMatches.AllowSorting = false;
        this.grdMatches.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grdMatches.Anchor")));
        this.grdMatches.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grdMatches.BackgroundImage")));
        this.grdMatches.CaptionFont = ((System.Drawing.Font)(resources.GetObject("grdMatches.CaptionFont")));
        this.grdMatches.CaptionText = resources.GetString("grdMatches.CaptionText");
        this.grdMatches.DataMember = "";
        this.grdMatches.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grdMatches.Dock")));
        this.grdMatches.Enabled = ((bool)(resources.GetObject("grdMatches.Enabled")));
        this.grdMatches.Font = ((System.Drawing.Font)(resources.GetObject("grdMatches.Font")));
        this.grdMatches.HeaderForeColor = System.Drawing.SystemColors.ControlText;
        this.grdMatches.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grdMatches.ImeMode")));
        this.grdMatches.Location = ((System.Drawing.Point)(resources.GetObject("grdMatches.Location")));
        this.grdMatches.Name = "grdMatches";
        this.grdMatches.ReadOnly = true;
        this.grdMatches.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grdMatches.RightToLeft")));
        this.grdMatches.Size = ((System.Drawing.Size)(resources.GetObject("grdMatches.Size")));
        this.grdMatches.TabIndex = ((int)(resources.GetObject("grdMatches.TabIndex")));
        this.grdMatches.TabStop = false;
        this.grdMatches.Visible = ((bool)(resources.GetObject("grdMatches.Visible")));
        this.grdMatches.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdMatches_MouseDown);
        this.grdMatches.CurrentCellChanged += new System.EventHandler(this.grdMatches_CurrentCellChanged);
        //
        // cmdOK
        //
        this.cmdOK.AccessibleDescription = resources.GetString("cmdOK.AccessibleDescription");
        this.cmdOK.AccessibleName = resources.GetString("cmdOK.AccessibleName");
        this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOK.Anchor")));
        this.cmdOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOK.BackgroundImage")));
        this.cmdOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOK.Dock")));
        this.cmdOK.Enabled = true;
        this.cmdOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOK.FlatStyle")));
        this.cmdOK.Font = ((System.Drawing.Font)(resources.GetObject("cmdOK.Font")));
        this.cmdOK.Image = ((System.Drawing.Image)(resources.GetObject("cmdOK.Image")));
        this.cmdOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.ImageAlign")));
        this.cmdOK.ImageIndex = ((int)(resources.GetObject("cmdOK.ImageIndex")));
        this.cmdOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOK.ImeMode")));
        this.cmdOK.Location = ((System.Drawing.Point)(resources.GetObject("cmdOK.Location")));
        this.cmdOK.Name = "cmdOK";
        this.cmdOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOK.RightToLeft")));
        this.cmdOK.Size = ((System.Drawing.Size)(resources.GetObject("cmdOK.Size")));
        this.cmdOK.TabIndex = ((int)(resources.GetObject("cmdOK.TabIndex")));
        this.cmdOK.Text = resources.GetString("cmdOK.Text");
        this.cmdOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.TextAlign")));
        this.cmdOK.Visible = ((bool)(resources.GetObject("cmdOK.Visible")));
        this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
        //
        // cmdClose
        //
        this.cmdClose.AccessibleDescription = resources.GetString("cmdClose.AccessibleDescription");
        this.cmdClose.AccessibleName = resources.GetString("cmdClose.AccessibleName");
        this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdClose.Anchor")));
        this.cmdClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdClose.BackgroundImage")));
        this.cmdClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdClose.Dock")));
        this.cmdClose.Enabled = ((bool)(resources.GetObject("cmdClose.Enabled")));
        this.cmdClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdClose.FlatStyle")));
        this.cmdClose.Font = ((System.Drawing.Font)(resources.GetObject("cmdClose.Font")));
        this.cmdClose.Image = ((System.Drawing.Image)(resources.GetObject("cmdClose.Image")));
        this.cmdClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdClose.ImageAlign")));
        this.cmdClose.ImageIndex = ((int)(resources.GetObject("cmdClose.ImageIndex")));
        this.cmdClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdClose.ImeMode")));
        this.cmdClose.Location = ((System.Drawing.Point)(resources.GetObject("cmdClose.Location")));
        this.cmdClose.Name = "cmdClose";
        this.cmdClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdClose.RightToLeft")));
        this.cmdClose.Size = ((System.Drawing.Size)(resources.GetObject("cmdClose.Size")));
        this.cmdClose.TabIndex = ((int)(resources.GetObject("cmdClose.TabIndex")));
        this.cmdClose.Text = resources.GetString("cmdClose.Text");
        this.cmdClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdClose.TextAlign")));
        this.cmdClose.Visible = ((bool)(resources.GetObject("cmdClose.Visible")));
        this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
        //
        // AddressVerificationUI
        //
        this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
        this.AccessibleName = resources.GetString("$this.AccessibleName");
        this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
        this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
        this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
        this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
        this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
        this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
        this.Controls.Add(this.cmdOK);
        this.Controls.Add(this.cmdClose);
        this.Controls.Add(this.grpResults);
        this.Controls.Add(this.grpSourceAddress);
        this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
        this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
        this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
        this.MaximizeBox = false;
        this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
        this.MinimizeBox = false;
        this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
        this.Name = "AddressVerificationUI";
        this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
        this.ShowInTaskbar = false;
        this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
        this.Text = resources.GetString("$this.Text");
        this.grpSourceAddress.ResumeLayout(false);
        this.grpResults.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.grdMatches)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    private void cmdOK_Click(object sender, System.EventArgs e)
    {
      try
      {
        System.Data.DataTable dt = new System.Data.DataTable();
        dt = (DataTable)grdMatches.DataSource;

        // A row is accepted only when the index is not -1 and is below _totalAddresses; otherwise
        // the user is asked to pick one and the form stays open.
        if (this._dataGridRowID != -1 && _dataGridRowID < _totalAddresses)
        {
          // Text fields are read back from the bound DataTable row, which was already trimmed
          // during population, while coordinates come from _listLatLon at the same index.
          _selectedAddress.Address1 = dt.Rows[_dataGridRowID].ItemArray[0].ToString();
          _selectedAddress.City = dt.Rows[_dataGridRowID].ItemArray[1].ToString();
          _selectedAddress.State = dt.Rows[_dataGridRowID].ItemArray[2].ToString();
          _selectedAddress.PostalCode = dt.Rows[_dataGridRowID].ItemArray[3].ToString();
          _selectedAddress.Country = dt.Rows[_dataGridRowID].ItemArray[4].ToString();
          _selectedAddress.Latitude = _listLatLon[_dataGridRowID].Latitude;
          _selectedAddress.Longitude = _listLatLon[_dataGridRowID].Longitude;

          //after the populate call has returned - close this form
          this.Close();
        }
        else
        {
          string msg = "Please select one of the listed addresses";
          Common.Log.Write(LogLevel.FATAL, msg);
          MercuryMessageBox.Show(msg, "Error");            
        }
      }
      catch (MercuryException mEx)
      {
        // Same logging and message pattern as PopulateGridWithAddress, with an error code specific
        // to OK.
        string msg = Common.GetErrorDescription(ClientUIError.AddressVerificationErrorCmdOK_Click);
        Common.Log.Write(LogLevel.FATAL, msg, mEx);
        MercuryMessageBox.Show(msg);
      }
      catch (Exception ex)
      {
        string msg = Common.GetErrorDescription(ClientUIError.UIUnknown);
        Common.Log.Write(LogLevel.FATAL, msg, ex);
        MercuryMessageBox.Show(msg);
      }
    }

    /// <summary>
    /// This method is the event handler for the grdMatches mousedown event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void grdMatches_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // HitTest reports a row below zero when the click lands outside the data rows, such as on
      // headers or empty space, so such clicks leave the recorded row unchanged.
      if (grdMatches.HitTest(e.X, e.Y).Row >= 0)
      {
        // A fresh Address is created here so cmdOK_Click has an object to fill for the clicked
        // row.
        _selectedAddress = new Address();

        this._dataGridRowID = grdMatches.HitTest(e.X, e.Y).Row;
        cmdOK.Enabled = true;
        cmdOK.Focus();
      }
      // Re-selecting the current binding position keeps the whole row highlighted after a cell
      // click.
      if (grdMatches.BindingContext[grdMatches.DataSource].Count > 0)
      {
        grdMatches.Select(grdMatches.BindingContext[grdMatches.DataSource].Position);
      }
    }

    /// <summary>
    /// This event handler is for the grdMatches currentCellChanged event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void grdMatches_CurrentCellChanged(object sender, System.EventArgs e)
    {
      // Same row-highlight step as on mouse down, followed by moving focus back to OK.
      if (grdMatches.BindingContext[grdMatches.DataSource].Count > 0)
      {
        grdMatches.Select(grdMatches.BindingContext[grdMatches.DataSource].Position);
      }
      cmdOK.Focus();
    }

    /// <summary>
    /// This method is responsible for closing the address verification UI form. The selected
    /// address is cleared before the form closes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cmdClose_Click(object sender, System.EventArgs e)
    {
      // Replacing the selection with a new Address means a caller reading SelectedAddress after
      // Close gets an unfilled object rather than an earlier choice.
      _selectedAddress = new Address();
      this.Close();
    }

    /// <summary>
    /// Returns the currently selected address
    /// </summary>
    internal Address SelectedAddress
    {
      get
      {
        // Read by the caller once the form has closed; whichever of the three paths last set
        // _selectedAddress decides what is returned.
        return _selectedAddress;
      }
    }
  }
}

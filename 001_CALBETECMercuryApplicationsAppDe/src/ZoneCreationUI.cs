/*
 * Runs the delivery zone screen: a MapPoint map above a details group where zones are listed,
 * created, edited and deleted through worker calls with callbacks. The constructor requests the
 * main store and the zones. LoadZoneCallback keeps the ZoneDataset plus a placeholder row,
 * PopulateZones requests map shapes and zone types, and LoadZoneTypeCallback ends in BindControls,
 * which binds cboZone and the detail boxes to one table. Create Zone binds the boxes to a separate
 * _newZoneRow. Save runs IsRowValid, may verify addresses while blocking on an event, then
 * SaveZone sends one row and SaveZoneCallback reloads. Callbacks stop once _closing is set.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Reflection;

using AxMapPoint;
using MapPoint;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// This class represents the GUI for the Zone Creation screen
    /// </summary>
    internal class ZoneCreationUI : Form
    {
        #region Fields

        private System.Windows.Forms.TabPage tpgAddress;
        private System.Windows.Forms.TabPage tpgZip;
        private System.Windows.Forms.Label lblPostalCode;
        private System.Windows.Forms.Label lblCity;
        private System.Windows.Forms.Label lblStreet;
        private System.Windows.Forms.Label lblZipCode;
        private System.Windows.Forms.TextBox txtZipCode;
        private System.Windows.Forms.ListBox lstZipCode;
        private System.Windows.Forms.TabControl tabZoneInfo;
        private AxMapPoint.AxMappointControl axMappoint;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblStateProvince;
        private System.Windows.Forms.Panel pnlZoneDetailsTop;
        private System.Windows.Forms.Button cmdRemove;
        private System.Windows.Forms.Button cmdAdd;
        private System.Windows.Forms.Panel pnlZoneDetailsBottom;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Button cmdCreateZone;
        private System.Windows.Forms.Button cmdDelete;
        private System.Windows.Forms.Button cmdSave;
        private System.Windows.Forms.TextBox txtPostalCode;
        private System.Windows.Forms.TextBox txtStateProvince;
        private System.Windows.Forms.TextBox txtCity;
        private System.Windows.Forms.TextBox txtStreet;
        private System.Windows.Forms.Panel pnlZoneDetails;
        private System.Windows.Forms.TextBox txtZoneCode;
        private System.Windows.Forms.ComboBox cboZoneCreationType;
        private System.Windows.Forms.Label lblZoneCreationType;
        private System.Windows.Forms.Label lblZoneName;
        private System.Windows.Forms.Label lblDeliveryCharges;
        private System.Windows.Forms.TextBox txtDeliveryCharge;
        private System.Windows.Forms.Label lblZoneCode;
        private System.Windows.Forms.Panel pnlTab;
        /// <summary>
        /// Holds the zone's postal codes as one comma-separated string bound to
        /// ZONE_POSTAL_CODE_LIST. It is moved out of view on Load, and its TextChanged handler
        /// rebuilds lstZipCode, which is the list the user actually sees and selects from.
        /// </summary>
        private System.Windows.Forms.TextBox txtZipCodeList;
        private System.Windows.Forms.GroupBox grpZoneDetails;
        /// <summary>
        /// Shows the column errors that IsRowValid and its helpers set on a row; DisplayDataErrors
        /// copies them onto the matching controls and ClearDataErrors blanks them again.
        /// </summary>
        private System.Windows.Forms.ErrorProvider zoneError;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtCountry;
        private System.Windows.Forms.TextBox txtZoneTypeDummy;
		private System.Windows.Forms.HelpProvider helpProvider1;
        /// <summary>
        /// Matches ComboBox.SelectedIndex when nothing is selected; it is also the "no type chosen"
        /// test in IsRowValid and EditZoneRow.
        /// </summary>
        const int NOT_SELECTED = -1;
        /// <summary>
        /// Serves two roles: the DELIVERY_ZONE_ID given to unsaved rows in AddNewZoneRow, and the
        /// cboZone index that the selection and delete code treat as the placeholder entry.
        /// AddEmptyRow also stores it as the placeholder's ZONE_TYP_ID.
        /// </summary>
        const int NEW_ZONE_ID = 0;
        /// <summary>
        /// Id of the placeholder row that stands for all zones; IsRowValid skips every check for
        /// it, and cmdDelete_Click removes it before the dataset is sent to the worker.
        /// </summary>
        const int ALL_ZONES_ID = -1;
        /// <summary>
        /// Display name of the placeholder row; cmdCreateZone_Click compares the combo text with it
        /// to decide whether to ask before clearing the details.
        /// </summary>
        const string ALL_ZONES_NAME = " All Zones";
        /// <summary>
        /// Separator inside ZONE_POSTAL_CODE_LIST, for example "60601,60602";
        /// txtZipCodeList_TextChanged splits on the same character written as a literal.
        /// </summary>
        const string ZIP_CODE_DELIMITER = ",";
        /// <summary>
        /// Zone type ids, compared with cboZoneCreationType.SelectedValue and ZONE_TYP_ID; they
        /// decide which tab page appears and which check IsRowValid runs: address fields, a drawn
        /// map shape, or a zip code list.
        /// </summary>
        const int ZONE_TYPE_ADDRESS = 1;
        const int ZONE_TYPE_MAP = 2;
        const int ZONE_TYPE_ZIP = 3;
        /// <summary>
        /// A valid charge lies in the half-open range from DELIVERY_CHARGE_ZERO up to, but not
        /// including, MAX_DELIVERY_CHARGE, so 999.99 passes and 1000 is rejected by IsRowValid.
        /// </summary>
        static readonly decimal DELIVERY_CHARGE_ZERO = 0;
        static readonly decimal MAX_DELIVERY_CHARGE = 1000;
        const string DOLLAR = "$";
        /// <summary>
        /// Delivery type ids offered by cboDeliveryType, which PopulateDeliveryType builds locally;
        /// DELIVERY_TYPE_POOL adds the pool address tab together with pool address validation and
        /// verification.
        /// </summary>
        const int DELIVERY_TYPE_LOCAL = 2;
        const int DELIVERY_TYPE_WIREOUT = 4;
        const int DELIVERY_TYPE_POOL = 5;

        /// <summary>
        /// All drawing, zooming and MIF generation on the map goes through this helper, created in
        /// the constructor around axMappoint.
        /// </summary>
        private IMapViewHelper _mapHelper;

        private ComboBox cboZone;
        private Label lblZone;
        private TextBox txtZoneName;
        /// <summary>
        /// Zone list from the last load or save. cboZone and, through BindZoneDetails, the detail
        /// boxes are bound to its DeliveryZoneLoad table; LoadZoneCallback and SaveZoneCallback
        /// replace it wholesale.
        /// </summary>
        private ZoneDataset _zones;
        /// <summary>
        /// Shapes of the map-type zones; null when the zone list holds no map zone, in which case
        /// DrawZone draws nothing.
        /// </summary>
        private ZoneMIFDataset _zoneMIF;
		/// <summary>
		/// Given to grpZoneDetails on Load. cboZone and the detail boxes sit inside the group and
		/// inherit it, so they share one CurrencyManager for _zones.DeliveryZoneLoad and choosing a
		/// zone in the combo moves the details with it.
		/// </summary>
		private BindingContext _zoneDetailsContext = new BindingContext();
        /// <summary>
        /// Separate table for zones not yet saved, so an unsaved row never appears in cboZone's
        /// list; cmdSave_Click adds the new row to it only once validation passes.
        /// </summary>
        private ZoneDataset.DeliveryZoneLoadDataTable _newZoneTable = new ZoneDataset.DeliveryZoneLoadDataTable();
        private ZoneTypeDataset _zoneType;
        /// <summary>
        /// Row the details are bound to, or being saved from, when it is not simply cboZone's
        /// current row: a new zone from AddNewZoneRow, or an existing row during a save. Null means
        /// the details follow the combo.
        /// </summary>
        private ZoneDataset.DeliveryZoneLoadRow _newZoneRow;
        /// <summary>
        /// Store data cached by ZoomToStore only when the store dataset has rows; PopulateZones
        /// reads row 0 of it to place the store pushpin.
        /// </summary>
        private StoreDetailsDataset _mainStoreDetails;
        private ComboBox cboDeliveryType;
        private Label label2;
        private ComboBox cboDeliveryTaxCode;
        private Label label3;
        /// <summary>
        /// Chooses delete or save wording in SaveZoneCallback; set by cmdDelete_Click, cleared by
        /// cmdSave_Click and after a successful delete.
        /// </summary>
        private bool _deleteButtonClicked;
        /// <summary>
        /// Set when the form starts closing; every load, save and verify callback checks it and
        /// then does nothing, and VerifyAddressUI does not wait for a reply.
        /// </summary>
        private bool _closing = false;
        /// <summary>
        /// Set by a successful save or delete; on close, without AdvantagePresent, it triggers the
        /// message that the client must be restarted to see current zone data.
        /// </summary>
        private bool _saveUpdateOperationSuccessfull = false;
        private TextBox txtZoneInUse;
        private bool _eventsDitched = false;

        /// <summary>
        /// Tax code and delivery type lists, each with a flag that makes its Populate method bind
        /// only once for the life of the form, although BindComboList asks for the tax codes on
        /// every bind.
        /// </summary>
        private DataTable _dtTaxCodeList;
        private bool isTaxCodeListLoaded = false;
        private DataTable _dtDeliveryTypeList;
        private bool isDeliveryTypeListLoaded = false;

        /// <summary>
        /// One worker serves every address and postal code verification started from this form.
        /// </summary>
        private AddressVerificationWorker _addressWorker = new AddressVerificationWorker();
        /// <summary>
        /// Handshake for the blocking address check: VerifyAddressUI resets the event and waits on
        /// it, and VerifyAddressCallback stores success, data and error in the fields below before
        /// setting it. The pool address has its own set, so the two checks in one save never share
        /// result slots.
        /// </summary>
        private ManualResetEvent _verifyAddressSignal = new ManualResetEvent(false);
        private object[] _verifyAddressData;
        private bool _verifyAddressSuccess;
        private AsynchronousError _verifyAddressError;
        private ManualResetEvent _verifyPoolAddressSignal = new ManualResetEvent(false);
        private object[] _verifyPoolAddressData;
        private bool _verifyPoolAddressSuccess;
        private AsynchronousError _verifyPoolAddressError;
        private TabPage tpgPoolAddress;
        private Label lblPoolCountry;
        private Label lblPoolPostalCode;
        private Label lblPoolStateProvince;
        private Label lblPoolCity;
        private Label lblPoolStreet;
        private TextBox txtPoolCountry;
        private TextBox txtPoolPostalCode;
        private TextBox txtPoolStateProvince;
        private TextBox txtPoolCity;
        private TextBox txtPoolStreet;

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor initializes
        /// the data and the MapPoint map view
        /// </summary>
        internal ZoneCreationUI()
        {
            try
            {
                // Must run before the map helper is made, because MapViewHelper is handed the
                // axMappoint control that this call creates.
                InitializeComponent();

                _mapHelper = new MapViewHelper(axMappoint);

                // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
                CreateHandle();
                // Load the main store first.
                CommonWorker c = new CommonWorker();
                // The reply goes to LoadStoreCallback, which marshals to ZoomToStore; that caches
                // _mainStoreDetails and centers the map. This request and the zone load below are
                // in flight together, so either may answer first.
                c.LoadMainStore(new AsynchronousCallback(this.LoadStoreCallback));

                // Disables the form and starts the zone load; the chain LoadZoneCallback,
                // PopulateZones, LoadZoneTypeCallback, PopulateZoneType and BindControls
                // re-enables it.
                RefreshData();
                // The flag is static, so it turns off the cross-thread access check for every
                // control in the process, not only for this form.
                System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;
            }
            catch (MercuryException mex)
            {
                string s1;

                // Only exceptions thrown synchronously by the calls above land here; the form is
                // re-enabled because RefreshData may already have disabled it.
                s1 = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoad);
                Common.Log.Write(LogLevel.WARN, s1, mex);
                Common.DisplayMessageBox(this, s1, Text);
                EnableForm(true);
            }
            catch (Exception ex)
            {
                string s1;

                s1 = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, s1, ex);
                Common.DisplayMessageBox(this, s1, Text);
                EnableForm(true);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the controls on this form
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoneCreationUI));
            this.axMappoint = new AxMapPoint.AxMappointControl();
            this.grpZoneDetails = new System.Windows.Forms.GroupBox();
            this.pnlZoneDetailsTop = new System.Windows.Forms.Panel();
            this.pnlZoneDetails = new System.Windows.Forms.Panel();
            this.txtZoneInUse = new System.Windows.Forms.TextBox();
            this.cboDeliveryTaxCode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cboDeliveryType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtZoneName = new System.Windows.Forms.TextBox();
            this.lblZone = new System.Windows.Forms.Label();
            this.txtZoneTypeDummy = new System.Windows.Forms.TextBox();
            this.cboZone = new System.Windows.Forms.ComboBox();
            this.txtZoneCode = new System.Windows.Forms.TextBox();
            this.cboZoneCreationType = new System.Windows.Forms.ComboBox();
            this.lblZoneCreationType = new System.Windows.Forms.Label();
            this.lblZoneName = new System.Windows.Forms.Label();
            this.lblDeliveryCharges = new System.Windows.Forms.Label();
            this.txtDeliveryCharge = new System.Windows.Forms.TextBox();
            this.lblZoneCode = new System.Windows.Forms.Label();
            this.pnlTab = new System.Windows.Forms.Panel();
            this.tabZoneInfo = new System.Windows.Forms.TabControl();
            this.tpgAddress = new System.Windows.Forms.TabPage();
            this.txtCountry = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblPostalCode = new System.Windows.Forms.Label();
            this.lblStateProvince = new System.Windows.Forms.Label();
            this.lblCity = new System.Windows.Forms.Label();
            this.lblStreet = new System.Windows.Forms.Label();
            this.txtPostalCode = new System.Windows.Forms.TextBox();
            this.txtStateProvince = new System.Windows.Forms.TextBox();
            this.txtCity = new System.Windows.Forms.TextBox();
            this.txtStreet = new System.Windows.Forms.TextBox();
            this.tpgZip = new System.Windows.Forms.TabPage();
            this.lstZipCode = new System.Windows.Forms.ListBox();
            this.cmdRemove = new System.Windows.Forms.Button();
            this.cmdAdd = new System.Windows.Forms.Button();
            this.txtZipCode = new System.Windows.Forms.TextBox();
            this.lblZipCode = new System.Windows.Forms.Label();
            this.txtZipCodeList = new System.Windows.Forms.TextBox();
            this.tpgPoolAddress = new System.Windows.Forms.TabPage();
            this.txtPoolCountry = new System.Windows.Forms.TextBox();
            this.lblPoolCountry = new System.Windows.Forms.Label();
            this.lblPoolPostalCode = new System.Windows.Forms.Label();
            this.lblPoolStateProvince = new System.Windows.Forms.Label();
            this.lblPoolCity = new System.Windows.Forms.Label();
            this.lblPoolStreet = new System.Windows.Forms.Label();
            this.txtPoolPostalCode = new System.Windows.Forms.TextBox();
            this.txtPoolStateProvince = new System.Windows.Forms.TextBox();
            this.txtPoolCity = new System.Windows.Forms.TextBox();
            this.txtPoolStreet = new System.Windows.Forms.TextBox();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlZoneDetailsBottom = new System.Windows.Forms.Panel();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdCreateZone = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.zoneError = new System.Windows.Forms.ErrorProvider(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.axMappoint)).BeginInit();
            this.grpZoneDetails.SuspendLayout();
            this.pnlZoneDetailsTop.SuspendLayout();
            this.pnlZoneDetails.SuspendLayout();
            this.pnlTab.SuspendLayout();
            this.tabZoneInfo.SuspendLayout();
            this.tpgAddress.SuspendLayout();
            this.tpgZip.SuspendLayout();
            this.tpgPoolAddress.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlZoneDetailsBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zoneError)).BeginInit();
            this.SuspendLayout();
            // 
            // axMappoint
            // 
            resources.ApplyResources(this.axMappoint, "axMappoint");
            this.axMappoint.Name = "axMappoint";
            this.axMappoint.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMappoint.OcxState")));
            this.helpProvider1.SetShowHelp(this.axMappoint, ((bool)(resources.GetObject("axMappoint.ShowHelp"))));
            this.axMappoint.SelectionChange += new AxMapPoint._IMappointCtrlEvents_SelectionChangeEventHandler(this.axMappoint_SelectionChange);
            // 
            // grpZoneDetails
            // 
            resources.ApplyResources(this.grpZoneDetails, "grpZoneDetails");
            this.grpZoneDetails.Controls.Add(this.pnlZoneDetailsTop);
            this.grpZoneDetails.Name = "grpZoneDetails";
            this.helpProvider1.SetShowHelp(this.grpZoneDetails, ((bool)(resources.GetObject("grpZoneDetails.ShowHelp"))));
            this.grpZoneDetails.TabStop = false;
            // 
            // pnlZoneDetailsTop
            // 
            this.pnlZoneDetailsTop.Controls.Add(this.pnlZoneDetails);
            this.pnlZoneDetailsTop.Controls.Add(this.pnlTab);
            resources.ApplyResources(this.pnlZoneDetailsTop, "pnlZoneDetailsTop");
            this.pnlZoneDetailsTop.Name = "pnlZoneDetailsTop";
            this.helpProvider1.SetShowHelp(this.pnlZoneDetailsTop, ((bool)(resources.GetObject("pnlZoneDetailsTop.ShowHelp"))));
            // 
            // pnlZoneDetails
            // 
            resources.ApplyResources(this.pnlZoneDetails, "pnlZoneDetails");
            this.pnlZoneDetails.Controls.Add(this.txtZoneInUse);
            this.pnlZoneDetails.Controls.Add(this.cboDeliveryTaxCode);
            this.pnlZoneDetails.Controls.Add(this.label3);
            this.pnlZoneDetails.Controls.Add(this.cboDeliveryType);
            this.pnlZoneDetails.Controls.Add(this.label2);
            this.pnlZoneDetails.Controls.Add(this.txtZoneName);
            this.pnlZoneDetails.Controls.Add(this.lblZone);
            this.pnlZoneDetails.Controls.Add(this.txtZoneTypeDummy);
            this.pnlZoneDetails.Controls.Add(this.cboZone);
            this.pnlZoneDetails.Controls.Add(this.txtZoneCode);
            this.pnlZoneDetails.Controls.Add(this.cboZoneCreationType);
            this.pnlZoneDetails.Controls.Add(this.lblZoneCreationType);
            this.pnlZoneDetails.Controls.Add(this.lblZoneName);
            this.pnlZoneDetails.Controls.Add(this.lblDeliveryCharges);
            this.pnlZoneDetails.Controls.Add(this.txtDeliveryCharge);
            this.pnlZoneDetails.Controls.Add(this.lblZoneCode);
            this.pnlZoneDetails.Name = "pnlZoneDetails";
            this.helpProvider1.SetShowHelp(this.pnlZoneDetails, ((bool)(resources.GetObject("pnlZoneDetails.ShowHelp"))));
            // 
            // txtZoneInUse
            // 
            resources.ApplyResources(this.txtZoneInUse, "txtZoneInUse");
            this.txtZoneInUse.Name = "txtZoneInUse";
            this.txtZoneInUse.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtZoneInUse, ((bool)(resources.GetObject("txtZoneInUse.ShowHelp"))));
            this.txtZoneInUse.TabStop = false;
            // 
            // cboDeliveryTaxCode
            // 
            resources.ApplyResources(this.cboDeliveryTaxCode, "cboDeliveryTaxCode");
            this.cboDeliveryTaxCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zoneError.SetIconAlignment(this.cboDeliveryTaxCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboDeliveryTaxCode.IconAlignment"))));
            this.cboDeliveryTaxCode.Name = "cboDeliveryTaxCode";
            this.helpProvider1.SetShowHelp(this.cboDeliveryTaxCode, ((bool)(resources.GetObject("cboDeliveryTaxCode.ShowHelp"))));
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.helpProvider1.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
            // 
            // cboDeliveryType
            // 
            resources.ApplyResources(this.cboDeliveryType, "cboDeliveryType");
            this.cboDeliveryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zoneError.SetIconAlignment(this.cboDeliveryType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboDeliveryType.IconAlignment"))));
            this.cboDeliveryType.Name = "cboDeliveryType";
            this.helpProvider1.SetShowHelp(this.cboDeliveryType, ((bool)(resources.GetObject("cboDeliveryType.ShowHelp"))));
            this.cboDeliveryType.SelectedIndexChanged += new System.EventHandler(this.cboDeliveryType_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            // 
            // txtZoneName
            // 
            resources.ApplyResources(this.txtZoneName, "txtZoneName");
            this.zoneError.SetIconAlignment(this.txtZoneName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtZoneName.IconAlignment"))));
            this.txtZoneName.Name = "txtZoneName";
            this.helpProvider1.SetShowHelp(this.txtZoneName, ((bool)(resources.GetObject("txtZoneName.ShowHelp"))));
            this.txtZoneName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtZoneName_MouseDown);
            // 
            // lblZone
            // 
            resources.ApplyResources(this.lblZone, "lblZone");
            this.lblZone.Name = "lblZone";
            this.helpProvider1.SetShowHelp(this.lblZone, ((bool)(resources.GetObject("lblZone.ShowHelp"))));
            // 
            // txtZoneTypeDummy
            // 
            resources.ApplyResources(this.txtZoneTypeDummy, "txtZoneTypeDummy");
            this.txtZoneTypeDummy.Name = "txtZoneTypeDummy";
            this.txtZoneTypeDummy.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtZoneTypeDummy, ((bool)(resources.GetObject("txtZoneTypeDummy.ShowHelp"))));
            this.txtZoneTypeDummy.TabStop = false;
            // 
            // cboZone
            // 
            resources.ApplyResources(this.cboZone, "cboZone");
            this.cboZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zoneError.SetIconAlignment(this.cboZone, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboZone.IconAlignment"))));
            this.cboZone.Name = "cboZone";
            this.helpProvider1.SetShowHelp(this.cboZone, ((bool)(resources.GetObject("cboZone.ShowHelp"))));
            this.cboZone.Leave += new System.EventHandler(this.cboZone_Leave);
            this.cboZone.SelectedIndexChanged += new System.EventHandler(this.cboZone_SelectedIndexChanged);
            // 
            // txtZoneCode
            // 
            resources.ApplyResources(this.txtZoneCode, "txtZoneCode");
            this.txtZoneCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.zoneError.SetIconAlignment(this.txtZoneCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtZoneCode.IconAlignment"))));
            this.txtZoneCode.Name = "txtZoneCode";
            this.helpProvider1.SetShowHelp(this.txtZoneCode, ((bool)(resources.GetObject("txtZoneCode.ShowHelp"))));
            // 
            // cboZoneCreationType
            // 
            resources.ApplyResources(this.cboZoneCreationType, "cboZoneCreationType");
            this.cboZoneCreationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zoneError.SetIconAlignment(this.cboZoneCreationType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cboZoneCreationType.IconAlignment"))));
            this.cboZoneCreationType.Name = "cboZoneCreationType";
            this.helpProvider1.SetShowHelp(this.cboZoneCreationType, ((bool)(resources.GetObject("cboZoneCreationType.ShowHelp"))));
            this.cboZoneCreationType.SelectedIndexChanged += new System.EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
            // 
            // lblZoneCreationType
            // 
            resources.ApplyResources(this.lblZoneCreationType, "lblZoneCreationType");
            this.lblZoneCreationType.Name = "lblZoneCreationType";
            this.helpProvider1.SetShowHelp(this.lblZoneCreationType, ((bool)(resources.GetObject("lblZoneCreationType.ShowHelp"))));
            // 
            // lblZoneName
            // 
            resources.ApplyResources(this.lblZoneName, "lblZoneName");
            this.lblZoneName.Name = "lblZoneName";
            this.helpProvider1.SetShowHelp(this.lblZoneName, ((bool)(resources.GetObject("lblZoneName.ShowHelp"))));
            // 
            // lblDeliveryCharges
            // 
            resources.ApplyResources(this.lblDeliveryCharges, "lblDeliveryCharges");
            this.lblDeliveryCharges.Name = "lblDeliveryCharges";
            this.helpProvider1.SetShowHelp(this.lblDeliveryCharges, ((bool)(resources.GetObject("lblDeliveryCharges.ShowHelp"))));
            // 
            // txtDeliveryCharge
            // 
            resources.ApplyResources(this.txtDeliveryCharge, "txtDeliveryCharge");
            this.zoneError.SetIconAlignment(this.txtDeliveryCharge, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtDeliveryCharge.IconAlignment"))));
            this.txtDeliveryCharge.Name = "txtDeliveryCharge";
            this.helpProvider1.SetShowHelp(this.txtDeliveryCharge, ((bool)(resources.GetObject("txtDeliveryCharge.ShowHelp"))));
            this.txtDeliveryCharge.TextChanged += new System.EventHandler(this.txtDeliveryCharge_TextChanged);
            // 
            // lblZoneCode
            // 
            resources.ApplyResources(this.lblZoneCode, "lblZoneCode");
            this.lblZoneCode.Name = "lblZoneCode";
            this.helpProvider1.SetShowHelp(this.lblZoneCode, ((bool)(resources.GetObject("lblZoneCode.ShowHelp"))));
            // 
            // pnlTab
            // 
            resources.ApplyResources(this.pnlTab, "pnlTab");
            this.pnlTab.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTab.Controls.Add(this.tabZoneInfo);
            this.pnlTab.Name = "pnlTab";
            this.helpProvider1.SetShowHelp(this.pnlTab, ((bool)(resources.GetObject("pnlTab.ShowHelp"))));
            // 
            // tabZoneInfo
            // 
            this.tabZoneInfo.Controls.Add(this.tpgAddress);
            this.tabZoneInfo.Controls.Add(this.tpgZip);
            this.tabZoneInfo.Controls.Add(this.tpgPoolAddress);
            resources.ApplyResources(this.tabZoneInfo, "tabZoneInfo");
            this.tabZoneInfo.Name = "tabZoneInfo";
            this.tabZoneInfo.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.tabZoneInfo, ((bool)(resources.GetObject("tabZoneInfo.ShowHelp"))));
            this.tabZoneInfo.TabStop = false;
            // 
            // tpgAddress
            // 
            this.tpgAddress.Controls.Add(this.txtCountry);
            this.tpgAddress.Controls.Add(this.label1);
            this.tpgAddress.Controls.Add(this.lblPostalCode);
            this.tpgAddress.Controls.Add(this.lblStateProvince);
            this.tpgAddress.Controls.Add(this.lblCity);
            this.tpgAddress.Controls.Add(this.lblStreet);
            this.tpgAddress.Controls.Add(this.txtPostalCode);
            this.tpgAddress.Controls.Add(this.txtStateProvince);
            this.tpgAddress.Controls.Add(this.txtCity);
            this.tpgAddress.Controls.Add(this.txtStreet);
            resources.ApplyResources(this.tpgAddress, "tpgAddress");
            this.tpgAddress.Name = "tpgAddress";
            this.helpProvider1.SetShowHelp(this.tpgAddress, ((bool)(resources.GetObject("tpgAddress.ShowHelp"))));
            // 
            // txtCountry
            // 
            this.zoneError.SetIconAlignment(this.txtCountry, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtCountry.IconAlignment"))));
            resources.ApplyResources(this.txtCountry, "txtCountry");
            this.txtCountry.Name = "txtCountry";
            this.helpProvider1.SetShowHelp(this.txtCountry, ((bool)(resources.GetObject("txtCountry.ShowHelp"))));
            this.txtCountry.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCountry_MouseDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // lblPostalCode
            // 
            resources.ApplyResources(this.lblPostalCode, "lblPostalCode");
            this.lblPostalCode.Name = "lblPostalCode";
            this.helpProvider1.SetShowHelp(this.lblPostalCode, ((bool)(resources.GetObject("lblPostalCode.ShowHelp"))));
            // 
            // lblStateProvince
            // 
            resources.ApplyResources(this.lblStateProvince, "lblStateProvince");
            this.lblStateProvince.Name = "lblStateProvince";
            this.helpProvider1.SetShowHelp(this.lblStateProvince, ((bool)(resources.GetObject("lblStateProvince.ShowHelp"))));
            // 
            // lblCity
            // 
            resources.ApplyResources(this.lblCity, "lblCity");
            this.lblCity.Name = "lblCity";
            this.helpProvider1.SetShowHelp(this.lblCity, ((bool)(resources.GetObject("lblCity.ShowHelp"))));
            // 
            // lblStreet
            // 
            resources.ApplyResources(this.lblStreet, "lblStreet");
            this.lblStreet.Name = "lblStreet";
            this.helpProvider1.SetShowHelp(this.lblStreet, ((bool)(resources.GetObject("lblStreet.ShowHelp"))));
            // 
            // txtPostalCode
            // 
            this.zoneError.SetIconAlignment(this.txtPostalCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPostalCode.IconAlignment"))));
            resources.ApplyResources(this.txtPostalCode, "txtPostalCode");
            this.txtPostalCode.Name = "txtPostalCode";
            this.helpProvider1.SetShowHelp(this.txtPostalCode, ((bool)(resources.GetObject("txtPostalCode.ShowHelp"))));
            this.txtPostalCode.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtPostalCode_MouseDown);
            // 
            // txtStateProvince
            // 
            this.zoneError.SetIconAlignment(this.txtStateProvince, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtStateProvince.IconAlignment"))));
            resources.ApplyResources(this.txtStateProvince, "txtStateProvince");
            this.txtStateProvince.Name = "txtStateProvince";
            this.helpProvider1.SetShowHelp(this.txtStateProvince, ((bool)(resources.GetObject("txtStateProvince.ShowHelp"))));
            this.txtStateProvince.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtStateProvince_MouseDown);
            // 
            // txtCity
            // 
            this.zoneError.SetIconAlignment(this.txtCity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtCity.IconAlignment"))));
            resources.ApplyResources(this.txtCity, "txtCity");
            this.txtCity.Name = "txtCity";
            this.helpProvider1.SetShowHelp(this.txtCity, ((bool)(resources.GetObject("txtCity.ShowHelp"))));
            this.txtCity.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtCity_MouseDown);
            // 
            // txtStreet
            // 
            this.zoneError.SetIconAlignment(this.txtStreet, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtStreet.IconAlignment"))));
            resources.ApplyResources(this.txtStreet, "txtStreet");
            this.txtStreet.Name = "txtStreet";
            this.helpProvider1.SetShowHelp(this.txtStreet, ((bool)(resources.GetObject("txtStreet.ShowHelp"))));
            this.txtStreet.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtStreet_MouseDown);
            // 
            // tpgZip
            // 
            this.tpgZip.Controls.Add(this.lstZipCode);
            this.tpgZip.Controls.Add(this.cmdRemove);
            this.tpgZip.Controls.Add(this.cmdAdd);
            this.tpgZip.Controls.Add(this.txtZipCode);
            this.tpgZip.Controls.Add(this.lblZipCode);
            this.tpgZip.Controls.Add(this.txtZipCodeList);
            resources.ApplyResources(this.tpgZip, "tpgZip");
            this.tpgZip.Name = "tpgZip";
            this.helpProvider1.SetShowHelp(this.tpgZip, ((bool)(resources.GetObject("tpgZip.ShowHelp"))));
            // 
            // lstZipCode
            // 
            this.zoneError.SetIconAlignment(this.lstZipCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lstZipCode.IconAlignment"))));
            resources.ApplyResources(this.lstZipCode, "lstZipCode");
            this.lstZipCode.Name = "lstZipCode";
            this.helpProvider1.SetShowHelp(this.lstZipCode, ((bool)(resources.GetObject("lstZipCode.ShowHelp"))));
            this.lstZipCode.TabStop = false;
            // 
            // cmdRemove
            // 
            resources.ApplyResources(this.cmdRemove, "cmdRemove");
            this.cmdRemove.Name = "cmdRemove";
            this.helpProvider1.SetShowHelp(this.cmdRemove, ((bool)(resources.GetObject("cmdRemove.ShowHelp"))));
            this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
            // 
            // cmdAdd
            // 
            resources.ApplyResources(this.cmdAdd, "cmdAdd");
            this.cmdAdd.Name = "cmdAdd";
            this.helpProvider1.SetShowHelp(this.cmdAdd, ((bool)(resources.GetObject("cmdAdd.ShowHelp"))));
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // txtZipCode
            // 
            this.zoneError.SetIconAlignment(this.txtZipCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtZipCode.IconAlignment"))));
            resources.ApplyResources(this.txtZipCode, "txtZipCode");
            this.txtZipCode.Name = "txtZipCode";
            this.helpProvider1.SetShowHelp(this.txtZipCode, ((bool)(resources.GetObject("txtZipCode.ShowHelp"))));
            // 
            // lblZipCode
            // 
            resources.ApplyResources(this.lblZipCode, "lblZipCode");
            this.lblZipCode.Name = "lblZipCode";
            this.helpProvider1.SetShowHelp(this.lblZipCode, ((bool)(resources.GetObject("lblZipCode.ShowHelp"))));
            // 
            // txtZipCodeList
            // 
            resources.ApplyResources(this.txtZipCodeList, "txtZipCodeList");
            this.txtZipCodeList.Name = "txtZipCodeList";
            this.helpProvider1.SetShowHelp(this.txtZipCodeList, ((bool)(resources.GetObject("txtZipCodeList.ShowHelp"))));
            this.txtZipCodeList.TabStop = false;
            this.txtZipCodeList.TextChanged += new System.EventHandler(this.txtZipCodeList_TextChanged);
            // 
            // tpgPoolAddress
            // 
            this.tpgPoolAddress.Controls.Add(this.txtPoolCountry);
            this.tpgPoolAddress.Controls.Add(this.lblPoolCountry);
            this.tpgPoolAddress.Controls.Add(this.lblPoolPostalCode);
            this.tpgPoolAddress.Controls.Add(this.lblPoolStateProvince);
            this.tpgPoolAddress.Controls.Add(this.lblPoolCity);
            this.tpgPoolAddress.Controls.Add(this.lblPoolStreet);
            this.tpgPoolAddress.Controls.Add(this.txtPoolPostalCode);
            this.tpgPoolAddress.Controls.Add(this.txtPoolStateProvince);
            this.tpgPoolAddress.Controls.Add(this.txtPoolCity);
            this.tpgPoolAddress.Controls.Add(this.txtPoolStreet);
            resources.ApplyResources(this.tpgPoolAddress, "tpgPoolAddress");
            this.tpgPoolAddress.Name = "tpgPoolAddress";
            this.helpProvider1.SetShowHelp(this.tpgPoolAddress, ((bool)(resources.GetObject("tpgPoolAddress.ShowHelp"))));
            // 
            // txtPoolCountry
            // 
            this.zoneError.SetIconAlignment(this.txtPoolCountry, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPoolCountry.IconAlignment"))));
            resources.ApplyResources(this.txtPoolCountry, "txtPoolCountry");
            this.txtPoolCountry.Name = "txtPoolCountry";
            this.helpProvider1.SetShowHelp(this.txtPoolCountry, ((bool)(resources.GetObject("txtPoolCountry.ShowHelp"))));
            // 
            // lblPoolCountry
            // 
            resources.ApplyResources(this.lblPoolCountry, "lblPoolCountry");
            this.lblPoolCountry.Name = "lblPoolCountry";
            this.helpProvider1.SetShowHelp(this.lblPoolCountry, ((bool)(resources.GetObject("lblPoolCountry.ShowHelp"))));
            // 
            // lblPoolPostalCode
            // 
            resources.ApplyResources(this.lblPoolPostalCode, "lblPoolPostalCode");
            this.lblPoolPostalCode.Name = "lblPoolPostalCode";
            this.helpProvider1.SetShowHelp(this.lblPoolPostalCode, ((bool)(resources.GetObject("lblPoolPostalCode.ShowHelp"))));
            // 
            // lblPoolStateProvince
            // 
            resources.ApplyResources(this.lblPoolStateProvince, "lblPoolStateProvince");
            this.lblPoolStateProvince.Name = "lblPoolStateProvince";
            this.helpProvider1.SetShowHelp(this.lblPoolStateProvince, ((bool)(resources.GetObject("lblPoolStateProvince.ShowHelp"))));
            // 
            // lblPoolCity
            // 
            resources.ApplyResources(this.lblPoolCity, "lblPoolCity");
            this.lblPoolCity.Name = "lblPoolCity";
            this.helpProvider1.SetShowHelp(this.lblPoolCity, ((bool)(resources.GetObject("lblPoolCity.ShowHelp"))));
            // 
            // lblPoolStreet
            // 
            resources.ApplyResources(this.lblPoolStreet, "lblPoolStreet");
            this.lblPoolStreet.Name = "lblPoolStreet";
            this.helpProvider1.SetShowHelp(this.lblPoolStreet, ((bool)(resources.GetObject("lblPoolStreet.ShowHelp"))));
            // 
            // txtPoolPostalCode
            // 
            this.zoneError.SetIconAlignment(this.txtPoolPostalCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPoolPostalCode.IconAlignment"))));
            resources.ApplyResources(this.txtPoolPostalCode, "txtPoolPostalCode");
            this.txtPoolPostalCode.Name = "txtPoolPostalCode";
            this.helpProvider1.SetShowHelp(this.txtPoolPostalCode, ((bool)(resources.GetObject("txtPoolPostalCode.ShowHelp"))));
            // 
            // txtPoolStateProvince
            // 
            this.zoneError.SetIconAlignment(this.txtPoolStateProvince, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPoolStateProvince.IconAlignment"))));
            resources.ApplyResources(this.txtPoolStateProvince, "txtPoolStateProvince");
            this.txtPoolStateProvince.Name = "txtPoolStateProvince";
            this.helpProvider1.SetShowHelp(this.txtPoolStateProvince, ((bool)(resources.GetObject("txtPoolStateProvince.ShowHelp"))));
            // 
            // txtPoolCity
            // 
            this.zoneError.SetIconAlignment(this.txtPoolCity, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPoolCity.IconAlignment"))));
            resources.ApplyResources(this.txtPoolCity, "txtPoolCity");
            this.txtPoolCity.Name = "txtPoolCity";
            this.helpProvider1.SetShowHelp(this.txtPoolCity, ((bool)(resources.GetObject("txtPoolCity.ShowHelp"))));
            // 
            // txtPoolStreet
            // 
            this.zoneError.SetIconAlignment(this.txtPoolStreet, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txtPoolStreet.IconAlignment"))));
            resources.ApplyResources(this.txtPoolStreet, "txtPoolStreet");
            this.txtPoolStreet.Name = "txtPoolStreet";
            this.helpProvider1.SetShowHelp(this.txtPoolStreet, ((bool)(resources.GetObject("txtPoolStreet.ShowHelp"))));
            // 
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Controls.Add(this.axMappoint);
            this.pnlTop.Name = "pnlTop";
            this.helpProvider1.SetShowHelp(this.pnlTop, ((bool)(resources.GetObject("pnlTop.ShowHelp"))));
            // 
            // pnlZoneDetailsBottom
            // 
            this.pnlZoneDetailsBottom.Controls.Add(this.cmdClose);
            this.pnlZoneDetailsBottom.Controls.Add(this.cmdCreateZone);
            this.pnlZoneDetailsBottom.Controls.Add(this.cmdDelete);
            this.pnlZoneDetailsBottom.Controls.Add(this.cmdSave);
            resources.ApplyResources(this.pnlZoneDetailsBottom, "pnlZoneDetailsBottom");
            this.pnlZoneDetailsBottom.Name = "pnlZoneDetailsBottom";
            this.helpProvider1.SetShowHelp(this.pnlZoneDetailsBottom, ((bool)(resources.GetObject("pnlZoneDetailsBottom.ShowHelp"))));
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Name = "cmdClose";
            this.helpProvider1.SetShowHelp(this.cmdClose, ((bool)(resources.GetObject("cmdClose.ShowHelp"))));
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdCreateZone
            // 
            resources.ApplyResources(this.cmdCreateZone, "cmdCreateZone");
            this.cmdCreateZone.Name = "cmdCreateZone";
            this.helpProvider1.SetShowHelp(this.cmdCreateZone, ((bool)(resources.GetObject("cmdCreateZone.ShowHelp"))));
            this.cmdCreateZone.Click += new System.EventHandler(this.cmdCreateZone_Click);
            // 
            // cmdDelete
            // 
            resources.ApplyResources(this.cmdDelete, "cmdDelete");
            this.cmdDelete.Name = "cmdDelete";
            this.helpProvider1.SetShowHelp(this.cmdDelete, ((bool)(resources.GetObject("cmdDelete.ShowHelp"))));
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // cmdSave
            // 
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.zoneError.SetIconAlignment(this.cmdSave, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmdSave.IconAlignment"))));
            this.cmdSave.Name = "cmdSave";
            this.helpProvider1.SetShowHelp(this.cmdSave, ((bool)(resources.GetObject("cmdSave.ShowHelp"))));
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // zoneError
            // 
            this.zoneError.ContainerControl = this;
            resources.ApplyResources(this.zoneError, "zoneError");
            // 
            // ZoneCreationUI
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.pnlZoneDetailsBottom);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.grpZoneDetails);
            this.MinimizeBox = false;
            this.Name = "ZoneCreationUI";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.ZoneCreationUI_Shown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ZoneCreationUI_Closing);
            this.Load += new System.EventHandler(this.ZoneCreationUI_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axMappoint)).EndInit();
            this.grpZoneDetails.ResumeLayout(false);
            this.pnlZoneDetailsTop.ResumeLayout(false);
            this.pnlZoneDetails.ResumeLayout(false);
            this.pnlZoneDetails.PerformLayout();
            this.pnlTab.ResumeLayout(false);
            this.tabZoneInfo.ResumeLayout(false);
            this.tpgAddress.ResumeLayout(false);
            this.tpgAddress.PerformLayout();
            this.tpgZip.ResumeLayout(false);
            this.tpgZip.PerformLayout();
            this.tpgPoolAddress.ResumeLayout(false);
            this.tpgPoolAddress.PerformLayout();
            this.pnlTop.ResumeLayout(false);
            this.pnlZoneDetailsBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.zoneError)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components holds zoneError; the map control is not in it and is disposed by the
            // Closing handler instead.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Displays the data in the bound controls
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        void ZoneCreationUI_Load(object sender, System.EventArgs e)
        {
            // Move the zip code list textbox out of sight.
            this.txtZipCodeList.Top = this.txtZipCodeList.Parent.Width;
            this.txtZipCodeList.Left = this.txtZipCodeList.Parent.Height;
            // An empty Tag makes the first differing text assigned by a binding rebuild
            // lstZipCode, since txtZipCodeList_TextChanged rebuilds only when the text differs
            // from the Tag.
            this.txtZipCodeList.Tag = "";

            // Stays hidden until UpdateZoneInfoTabs has added at least one page for the chosen
            // zone type and delivery type.
            this.tabZoneInfo.Visible = false;

            // Without AdvantagePresent the zone code box cannot be typed into, though bindings
            // still fill it.
            if (!Common.Configuration.AdvantagePresent)
            {
                this.txtZoneCode.Enabled = false;
            }

            // Assigning the context here rebinds the group's children to it; the BindingContext
            // lookups made on cboZone and txtZoneCode elsewhere return managers from this same
            // context.
            grpZoneDetails.BindingContext = _zoneDetailsContext;

            // Points the form's help at the zone creation topic through helpProvider1.
            DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.CreateZone);
        }

        /// <summary>
        /// Fires after the form has appeared (i.e. after loading is complete)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoneCreationUI_Shown(object sender,System.EventArgs e)
        {
            // Creates a control only when the field has been set to null, as the Closing handler
            // does after disposing it.
            if(axMappoint == null)
            {
                this.axMappoint = new AxMapPoint.AxMappointControl();
            }
        }

        /// <summary>
        /// Fires before the form closes and prompts the user
        /// to save any changed values before closing
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void ZoneCreationUI_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Set first, so any callback that arrives during or after closing returns without
                // touching the controls.
                _closing = true;
                if (axMappoint != null && axMappoint.ActiveMap != null)
                {
                    // Setting Saved marks the map as having no unsaved changes before the control
                    // is disposed below.
                    axMappoint.ActiveMap.Saved = true;
                }

                // Show the user a message that they need to close the mercury client in order
                // to get up to date zone data.                
                if (_saveUpdateOperationSuccessfull && !Common.Configuration.AdvantagePresent)
                {
                    string message;

                    // Shown only after a save or delete succeeded, and only without
                    // AdvantagePresent.
                    message = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorExitMercuryClient);

                    Common.Log.Write(LogLevel.DEBUG, message);
                    Common.DisplayMessageBox(this, message, Text);
                }
            }
            catch (Exception exc)
            {
                // Errors while closing are logged and shown but do not cancel the close.
                Common.Log.Write(LogLevel.WARN, exc);
                Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.UIUnknown), Text);
            }
            catch
            {
                string s;

                s = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, s);
                Common.DisplayMessageBox(this, s, Text);
            }
            finally
            {
                // Runs on every path; unless a handler cancelled the close, the map control is
                // disposed and the field cleared, which is why Shown and Closing test it for null.
                if (!e.Cancel)
                {
                    axMappoint.Dispose();
                    axMappoint = null;
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Click event of the Close button
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cmdClose_Click(object sender, System.EventArgs e)
        {
            // cmdClose is also the form's CancelButton, so Escape closes the form the same way and
            // raises ZoneCreationUI_Closing.
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the Save button
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            // Records whether the cboZone handler was detached, so the finally block reattaches it
            // only when this method removed it and never subscribes it twice.
            bool cboChangedDisabled = false;

            // Cleared so that SaveZoneCallback words its messages for a save, not a delete.
            _deleteButtonClicked = false;
            ClearDataErrors();

            try
            {
                // AddZipCode builds the list as text plus delimiter plus code, so a list started
                // empty begins with a comma; it is cut here, for example ",60601,60602" becomes
                // "60601,60602".
                if (txtZipCodeList.Text.StartsWith(ZIP_CODE_DELIMITER))
                {
                    txtZipCodeList.Text = 
                        txtZipCodeList.Text.Trim().Substring(ZIP_CODE_DELIMITER.Length);
                }

                ZoneDataset.DeliveryZoneLoadRow currentZone = null;
                bool bDone = false;
                bool isNewlyCreatedZone = false;

                string zoneName = this.txtZoneName.Text.Trim();
                // Unboxing SelectedValue throws when no type is selected; the outer catch then
                // reports the save error and re-enables the form.
                int creationTypeID = (int)this.cboZoneCreationType.SelectedValue;
                string creationTypeDescription = this.cboZoneCreationType.Text;

                // Detached so that rebinding and data changes during the save do not run the zone
                // selection logic; the finally block puts it back.
                cboZone.SelectedIndexChanged -= new EventHandler(this.cboZone_SelectedIndexChanged);
                cboChangedDisabled = true;

                // Disabled until the outcome is known: failure paths below re-enable it, and after
                // a hand-off to the worker SaveZoneCallback does.
                EnableForm(false);

                if (_newZoneRow != null)
                {
                    // A new zone row is being edited
                    isNewlyCreatedZone = true;
                    // _newZoneRow's bindings were made with the row itself as data source, so this
                    // PropertyManager pushes the typed values into the row before it is checked.
                    this.txtZoneCode.BindingContext[_newZoneRow].EndCurrentEdit();

                    try
                    {
                        // IsRowValid reads the controls, not the row, and records any problems on
                        // the row as column errors.
                        if (IsRowValid(_newZoneRow))
                        {
                            // A second Save of the same new row, for example after a refused
                            // verification, finds it already in the table and does not add it
                            // again.
                            if (_newZoneTable.Rows.Find(_newZoneRow.DELIVERY_ZONE_ID) == null)
                            {
                                _newZoneTable.Rows.Add(_newZoneRow);
                            }
                            bDone = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Reports an exception during validation; bDone stays false, so the data
                        // errors are shown further down.
                        string s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorValidateZone);
                        Common.Log.Write(LogLevel.WARN, s, exc);
                        Common.DisplayMessageBox(this, s, Text);
                    }
                }
                else
                {
                    // An existing zone has been selected
                    CurrencyManager currencyManager = 
                        (CurrencyManager)this.cboZone.BindingContext[_zones.DeliveryZoneLoad];
                    // The combo and the detail boxes share this manager, so Current is the row the
                    // user picked and has been editing.
                    DataRowView dataView = (DataRowView)currencyManager.Current;
                    currentZone = (ZoneDataset.DeliveryZoneLoadRow)dataView.Row;

                    // Commits values typed into the bound boxes into that row.
                    currencyManager.EndCurrentEdit();
                    // The zip list box may have been changed by Add and Remove without its binding
                    // writing back, so its text is copied in explicitly for zip zones.
                    if ((int)this.cboZoneCreationType.SelectedValue == ZONE_TYPE_ZIP)
                    {
                        currentZone.ZONE_POSTAL_CODE_LIST = this.txtZipCodeList.Text;
                    }

                    // _newZoneRow is still null here, so IsRowValid's duplicate code check treats
                    // this as an existing row that may match itself once.
                    bDone = IsRowValid(currentZone);

                    // An invalid existing row is parked in _newZoneRow so the error display below
                    // can read its column errors.
                    if (!bDone && currentZone != null)
                    {
                        _newZoneRow = currentZone;
                    }
                }

                if (bDone)
                {
                    // From here on both branches work on _newZoneRow: for an existing zone it now
                    // points at the selected row, and LoadAddress writes verified values into
                    // whatever it points at.
                    if (currentZone != null)
                    {
                        _newZoneRow = currentZone;
                    }

                    // Values captured earlier from the controls are written now; the name comes
                    // from txtZoneName because AddNewZoneRow leaves that box unbound.
                    _newZoneRow.ZONE_TYP_ID = creationTypeID;
                    _newZoneRow.DELIVERY_ZONE_NAME = zoneName;
                    _newZoneRow.ZONE_TYP_DESCRIPTION = creationTypeDescription;

                    // Without automatic verification the row is sent straight away; the form stays
                    // disabled until SaveZoneCallback answers.
                    if (!Common.Configuration.AutoAddressVerification)
                    {
                        // Delivery DB
                        SaveZone(_newZoneRow);

                        // Cleared so the next zone selection neither rebinds the details nor
                        // treats this row as pending.
                        _newZoneRow = null;

                        // Renable controls
                        cboZone.Enabled = true;
                    }
                    else
                    {
                        bool continueOperation = false;

                        // Only address-type zones verify the main address; a refused result brings
                        // the address tab forward so the user can correct it.
                        if (creationTypeID == ZONE_TYPE_ADDRESS)
                        {
                            continueOperation = VerifyAddressUI(false);
                            if (!continueOperation)
                            {
                                tabZoneInfo.SelectedTab = tpgAddress;
                            }
                        }
                        else
                        {
                            continueOperation = true;
                        }

                        // The pool address is checked only after the main address passed; the test
                        // reads the row's DELIVERY_TYP_ID, whose value 5 is DELIVERY_TYPE_POOL.
                        if (continueOperation && _newZoneRow.DELIVERY_TYP_ID == 5)
                        {
                            continueOperation = VerifyAddressUI(true);
                            if (!continueOperation)
                            {
                                tabZoneInfo.SelectedTab = tpgPoolAddress;
                            }
                        }

                        if (continueOperation)
                        {
                            // Delivery DB
                            SaveZone(_newZoneRow);

                            _newZoneRow = null;

                            // Renable controls
                            EnableForm(true);
                            cboZone.Enabled = true;
                        }
                        else
                        {
                            // A new row (RowState Added in _newZoneTable) is kept so Save can be
                            // pressed again; an existing row is let go so the details follow the
                            // combo again.
                            if (_newZoneRow.RowState != DataRowState.Added)
                            {
                                _newZoneRow = null;
                            }
                            EnableForm(true);
                            cmdSave.Focus();
                        }
                    }
                }
                else
                {
                    // Validation failed: the form is re-enabled and the row's column errors are
                    // shown on the controls.
                    EnableForm(true);
                    DisplayDataErrors(_newZoneRow);

                    // A new row stays in _newZoneRow so the user can correct it; an existing one
                    // is released.
                    if (!isNewlyCreatedZone)
                    {
                        _newZoneRow = null;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any unexpected exception, including the failed unboxing of an empty type, ends
                // here with the save error text.
                string s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSaveZone);
                Common.Log.Write(LogLevel.WARN, s, exc);
                Common.DisplayMessageBox(this, s, Text);
                EnableForm(true);
            }
            finally
            {
                // Reattaches the handler only if it was removed above, so a failure before the
                // removal does not subscribe it twice.
                if (cboChangedDisabled)
                {
                    cboZone.SelectedIndexChanged +=
                        new EventHandler(this.cboZone_SelectedIndexChanged);
                }
            }
        }

        /// <summary>
        /// Asynchronous call back method to be used during saving the zone.
        /// </summary>
        /// <param name="success">Defines whether the operation is successfull or not</param>
        /// <param name="error">Error object that is being passed in the case of error. 
        /// This would be null in case of success</param>
        /// <param name="data">Object that contains the dataset returned from the operation</param>
        private void SaveZoneCallback(bool success, AsynchronousError error, params object[] data)
        {
            // Handles the reply for both SaveZone and cmdDelete_Click. It may run off the UI
            // thread, so message boxes and EnableForm go through Invoke whenever InvokeRequired is
            // true.
            string errorMessage = string.Empty;

            try
            {
                // A reply arriving after close is dropped.
                if (!this._closing)
                {
                    // Read before the success test; if no data is passed the index throws and the
                    // generic catch reports it.
                    ZoneDataset newZoneDataset = (ZoneDataset)data[0];

                    // Failure: the message depends on whether a delete or a save was sent, and
                    // RefreshData reloads the zones so local edits, such as a row marked deleted,
                    // give way to the stored state.
                    if (!success)
                    {
                        // Construct the error message based on the operation.
                        if (this._deleteButtonClicked)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDeleteZone);
                        }
                        else
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSaveZone);
                        }

                        RefreshData();
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateModalButtonMessageBox(Common.DisplayMessageBox),
                                new object[] { this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1});
                            this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, errorMessage, Text, MessageBoxButtons.OK,MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            EnableForm(true);
                        }
                    }
                    else if (newZoneDataset != null && newZoneDataset.HasErrors)
                    {
                        // Construct the error message based on the operation.
                        if (this._deleteButtonClicked)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDeleteZone);
                        }
                        else
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSaveZone);
                        }

                        // Here the call came back but the returned dataset carries row errors; it
                        // is handled like a failure, with a stop icon instead of an information
                        // icon.
                        RefreshData();
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateModalButtonMessageBox(Common.DisplayMessageBox),
                                new object[] { this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1 });
                            this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            EnableForm(true);
                        }
                    }
                    else if (newZoneDataset != null)
                    {
                        // Success is remembered for the restart message shown on close.
                        this._saveUpdateOperationSuccessfull = true;

                        // Sort this object before calling to Populate Zones. This set of data will be used 
                        // to show the zone names and codes in the Zone Creation screen.
                        newZoneDataset.DeliveryZoneLoad.DefaultView.Sort = _zones.DeliveryZoneLoad.DELIVERY_ZONE_NAMEColumn.ColumnName;

                        try
                        {
                            if (newZoneDataset == null)
                            {
                                this._zones = newZoneDataset;
                            }
                            else
                            {
                                // Namespaces are aligned because DataSet.Merge matches tables by
                                // name and namespace. Merging the old data into the returned set
                                // with preserveChanges true keeps the returned values and adds
                                // rows that exist only locally; AcceptChanges then marks
                                // everything unchanged unless errors came back.
                                this._zones.Namespace = newZoneDataset.Namespace;
                                newZoneDataset.Merge(this._zones, true);
                                if (!newZoneDataset.HasErrors)
                                {
                                    newZoneDataset.AcceptChanges();
                                }
                                this._zones = newZoneDataset;
                            }

                            // Reload the zones.
                            RefreshData();

                            // Ensures the placeholder row exists, or only resets its name if the
                            // merge brought it back.
                            this.AddEmptyRow(this._zones, ALL_ZONES_ID, ALL_ZONES_NAME, 0);

                            // Sub-routine to Populate datagrid. So calling it here since 
                            // we are calling refresh data with respect to asynchronous operation.
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new PopulateDelegate(this.PopulateZones));
                            }
                            else
                            {
                                this.PopulateZones();
                            }

                            // The delete flag is cleared only here, after a successful delete.
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneSuccessfullySaved);
                            if (this._deleteButtonClicked)
                            {
                                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneSuccessfullyDeleted);
                                this._deleteButtonClicked = false;
                            }

                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateModalButtonMessageBox(Common.DisplayMessageBox),
                                    new object[] { this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1 });
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            }
                        }
                        catch (Exception exc)
                        {
                            // Merging or repopulating failed after a successful server call.
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorPopulateZones);
                            Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                    new object[] { this, errorMessage, Text });
                                this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, errorMessage, Text);
                                EnableForm(true);
                            }
                        }

                    }
                    else
                    {
                        // A success with no dataset is reported as a failed save.
                        errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSaveZone);
                        
                        Common.Log.Write(LogLevel.WARN, errorMessage);

                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), 
                                new object[] { this, errorMessage, Text });
                            this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, errorMessage, Text);
                            EnableForm(true);
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                // Exceptions of this type are reported with the save text; any other exception
                // uses the unknown error text below.
                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSaveZone);
                Common.Log.Write(LogLevel.WARN, errorMessage, mex);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });

                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }

            }
            catch (Exception exc)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, errorMessage, exc);

                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the Delete button
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Event Data</param>
        private void cmdDelete_Click(object sender, System.EventArgs e)
        {
            // Set before the confirmation; if the user answers No it stays set until cmdSave_Click
            // clears it.
            this._deleteButtonClicked = true;

            try
            {
                // Index 0 is the placeholder and -1 is no selection; neither can be deleted.
                if (cboZone.SelectedIndex != NEW_ZONE_ID && cboZone.SelectedIndex != NOT_SELECTED)
                {
                    string s = Common.GetErrorDescription(ClientUIError.CreateZoneConfirmDelete);
                    // The default button is No, so pressing Enter does not delete.
                    DialogResult dr = Common.DisplayMessageBox(this, s, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (dr == DialogResult.Yes)
                    {
                        EnableForm(false);

                        // Reject any "pending" changes in the current zone row before
                        // deleting it and canceling edit
                        _zones.DeliveryZoneLoad.RejectChanges();
                        // The RejectChanges just before drops every pending change in the table,
                        // so only the deletion below goes to the worker; cancelling the bound edit
                        // stops the boxes writing stale text back.
                        CurrencyManager currencyManager = (CurrencyManager)this.cboZone.BindingContext[_zones.DeliveryZoneLoad];
                        currencyManager.CancelCurrentEdit();

                        DataRowView dataView = (DataRowView)currencyManager.Current;
                        ZoneDataset.DeliveryZoneLoadRow currentZone = (ZoneDataset.DeliveryZoneLoadRow)dataView.Row;

                        // Marks the row Deleted rather than removing it, so the whole dataset sent
                        // below carries the deletion.
                        currentZone.Delete();

                        //must remove the initial since we will be putting a new one in when we refresh

                        ZoneDataset.DeliveryZoneLoadRow normalRow = _zones.DeliveryZoneLoad.FindByDELIVERY_ZONE_ID(ALL_ZONES_ID);
                        // The placeholder is not a stored zone; removing it keeps it out of what
                        // the worker receives, and a successful callback adds it back.
                        _zones.DeliveryZoneLoad.RemoveDeliveryZoneLoadRow(normalRow);

                        //In order to be able to delete a recently added row, it must be ACCEPTED, in order for
                        //the db accept changes method to work
                        foreach (DataRow dataRow in _zones.DeliveryZoneLoad.GetErrors())
                            dataRow.ClearErrors();

                        {
                            // Delivery DB
                            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Calling the SaveZone method in Zone Creation Worker...");
                            ZoneCreationWorker w = new ZoneCreationWorker();
                            // The whole _zones dataset is sent; SaveZoneCallback reloads on both
                            // success and failure.
                            w.SaveZone(_zones, false, new AsynchronousCallback(SaveZoneCallback));
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                // Exceptions thrown before the hand-off to the worker are reported here and the
                // form re-enabled.
                string s1;

                s1 = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDeleteZone);
                Common.Log.Write(LogLevel.WARN, s1, mex);
                Common.DisplayMessageBox(this, s1, Text);
                EnableForm(true);
            }
            catch (Exception ex)
            {
                string s1;

                s1 = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, s1, ex);
                Common.DisplayMessageBox(this, s1, Text);
                EnableForm(true);
            }
        }

        /// <summary>
        /// Handles the Click event of the Create Zone button
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cmdCreateZone_Click(object sender, System.EventArgs e)
        {
            // Starts a new zone. It asks first unless the combo shows the placeholder, because the
            // details of the shown zone are about to be replaced.
            DialogResult result = DialogResult.Yes;

            if (!this.cboZone.Text.Equals(ALL_ZONES_NAME))
            {
                String message = Common.GetErrorDescription(ClientUIError.CreateZoneClearDialog);
                result = Common.DisplayMessageBox(this, message, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            }
            else
            {
                result = DialogResult.Yes;
            }

            if (result == DialogResult.Yes)
            {
                // Re-enables the tab pages, which cboZone_SelectedIndexChanged disables for zip
                // zones under AdvantagePresent.
                this.tabZoneInfo.Enabled = true;

                ClearDataErrors();
                this.cboZone.Focus();
                this.cboZone.SelectAll();

                // Clearing the text leaves the combo with no selection, so cboZone_Leave later
                // sees index -1; disabling it keeps entry in the detail boxes.
                this.cboZone.SelectedText = string.Empty;
                this.cboZone.Text = string.Empty;
                this.txtZoneName.Text = string.Empty;
                this.cboZone.Enabled = false;

                // Binds the detail boxes to a fresh row with an empty name; txtZoneName was
                // cleared above because it is not bound to that row.
                AddNewZoneRow(string.Empty);
                EnableOperations(true);
            }
        }

        /// <summary>
        /// Handles the Click event of the Add zipcode button
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cmdAdd_Click(object sender, System.EventArgs e)
        {
            // Adds the typed code to the zone's zip list by one of three routes: Canadian format,
            // online verification, or a plain length check.
            string errorMessage;

            try
            {
                errorMessage = string.Empty;
                // Old icons on the entry box and on the list are cleared first.
                zoneError.SetError(this.txtZipCode, errorMessage);
                zoneError.SetError(this.lstZipCode, errorMessage);

                if (this.txtZipCode.Text.Trim() != string.Empty)
                {
                    // Canadian-format codes skip verification: they are added in upper case with a
                    // warning on the list, for example "k1a 0b1" becomes "K1A 0B1".
                    if (IsCanadianPostalCode(this.txtZipCode.Text))
                    {
                        errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorContinueCanadianZip);
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new SetError(this.SetZipListError), new object[] { errorMessage, string.Empty });
                        }
                        else
                        {
                            this.SetZipListError(errorMessage, string.Empty);
                        }

                        if (this.InvokeRequired)
                        {
                            this.Invoke(new SetError(this.AddZipCode),
                                new object[] { this.txtZipCode.Text.ToUpper(), string.Empty });
                        }
                        else
                        {
                            this.AddZipCode(this.txtZipCode.Text.ToUpper(), string.Empty);
                        }
                    }
                    else if (Common.Configuration.AutoAddressVerification)
                    {
                        // Verification runs asynchronously; the code is added later in
                        // LoadPostalcodes, if at all.
                        VerifyZip();
                    }
                    else
                    {
                        // Offline, a trimmed code shorter than five characters is refused: "6060"
                        // shows an error while "60601" is added.
                        if (this.txtZipCode.Text.Trim().Length < 5)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorZipInvalid);
                            zoneError.SetError(this.txtZipCode, errorMessage);
                        }
                        else
                        {
                            this.AddZipCode(this.txtZipCode.Text, string.Empty);
                        }
                    }
                }
                else
                {
                    // A blank entry box only shows an error.
                    errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorEmptyZip);
                    zoneError.SetError(this.txtZipCode, errorMessage);
                }
            }
            catch (Exception exc)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorAddZip);
                Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                Common.DisplayMessageBox(this, errorMessage, Text);
            }
        }

        /// <summary>
        /// Handles the Click event of the Remove zipcode button
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e">Event Data</param>
        private void cmdRemove_Click(object sender, System.EventArgs e)
        {
            try
            {
                string errorMessage;
                errorMessage = string.Empty;
                zoneError.SetError(this.txtZipCode, errorMessage);
                zoneError.SetError(this.lstZipCode, errorMessage);

                if (lstZipCode.SelectedIndex >= 0)
                {
                    // Wrapping both the list and the entry in delimiters makes only whole entries
                    // match. Example: list "60601,60602,60603" minus "60602" gives
                    // ",60601,60602,60603,", the replace gives ",60601,60603,", and trimming
                    // leaves "60601,60603".
                    string currentText = ZIP_CODE_DELIMITER + this.txtZipCodeList.Text +
                        ZIP_CODE_DELIMITER;
                    string searchText = ZIP_CODE_DELIMITER + this.lstZipCode.Text +
                        ZIP_CODE_DELIMITER;

                    currentText = currentText.Replace(searchText, ZIP_CODE_DELIMITER);
                    currentText = currentText.TrimStart(ZIP_CODE_DELIMITER.ToCharArray());
                    currentText = currentText.TrimEnd(ZIP_CODE_DELIMITER.ToCharArray());
                    // Setting the text raises TextChanged, which rebuilds lstZipCode from it.
                    this.txtZipCodeList.Text = currentText;
                }
            }
            catch (MercuryException mex)
            {
                string s1;

                s1 = Common.GetErrorDescription(ClientUIError.CreateZoneErrorRemoveZip);
                Common.Log.Write(LogLevel.WARN, s1, mex);
                Common.DisplayMessageBox(this, s1, Text);
            }
        }

        /// <summary>
        /// Allows the user to zoom to a particular address using the address data provided
        /// </summary>
        /// <param name="addressRow"></param>
        private void ZoomAddress(ZoneDataset.DeliveryZoneLoadRow addressRow)
        {
            // Null columns are read as empty strings, so the typed row getters are not called on
            // DBNull.
            string city = addressRow.IsCITY_NAMENull() ? string.Empty : addressRow.CITY_NAME.Trim();
            string postalCode = addressRow.IsPOSTAL_CODENull() ? string.Empty : addressRow.POSTAL_CODE.Trim();
            string state = addressRow.IsSTATE_NAMENull() ? string.Empty : addressRow.STATE_NAME.Trim();
            string searchText = string.Empty;

            // The most specific non-empty field wins, in the order postal code, state, city,
            // street; for example an empty postal code with state "IL" zooms to "IL".
            if (postalCode != string.Empty)
            {
                searchText = postalCode;
            }
            else if (state != string.Empty)
            {
                searchText = state;
            }
            else if (city != string.Empty)
            {
                searchText = city;
            }
            else
            {
                searchText = addressRow.IsADDRESSNull() ? string.Empty : addressRow.ADDRESS.Trim();
            }

            this._mapHelper.Zoom(searchText);
        }

        /// <summary>
        /// Handles the Selection Changed event of the combo box control
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cboZone_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Tracks whether the type combo's handler is detached, so the finally block can
            // restore it after an exception mid-update.
            bool cboChangedDisabled = false;
            // Detached because setting SelectedValue below would otherwise rebuild the tabs a
            // second time; UpdateZoneInfoTabs is called once at the end, and the finally block
            // reattaches the handler on every path.
            this.cboDeliveryType.SelectedIndexChanged -= new EventHandler(this.cboDeliveryType_SelectedIndexChanged);

            try
            {
                // Restores the full type list, which a previously selected address or map zone may
                // have filtered.
                if (Common.Configuration.AdvantagePresent)
                {
                    this.cboZoneCreationType.SelectedIndexChanged -= 
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                    cboChangedDisabled = true;

                    this.cboZoneCreationType.DataSource = null;
                    this.cboZoneCreationType.DataSource = _zoneType.DeliveryZoneTypeLoad.Select();
                    this.cboZoneCreationType.DisplayMember = this._zoneType.DeliveryZoneTypeLoad.DESCRIPTIONColumn.ColumnName;
                    this.cboZoneCreationType.ValueMember = this._zoneType.DeliveryZoneTypeLoad.IDColumn.ColumnName;

                    this.cboZoneCreationType.SelectedIndexChanged +=
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                    cboChangedDisabled = false;
                }

                CurrencyManager currencyManager = (CurrencyManager)this.cboZone.BindingContext[_zones.DeliveryZoneLoad];
                DataRowView dataView = null;

                // Leaving a new or pending row: the details are rebound to the zone table so they
                // follow the combo again.
                if (_newZoneRow != null)
                {
                    BindZoneDetails(_zones);
                    _newZoneRow = null;
                }

                // More than one row means at least one real zone besides the placeholder;
                // uncommitted edits on the newly current row are rolled back so it shows its
                // stored values.
                if (currencyManager.Count > 1)
                {
                    dataView = (DataRowView)currencyManager.Current;
                    if (_newZoneRow == null)
                    {
                        if (dataView.IsEdit)
                        {
                            dataView.Row.RejectChanges();
                        }
                    }
                }
                ClearDataErrors();
                // Index 0 is the placeholder, which shows all zones read-only; any other index is
                // a stored zone.
                if (this.cboZone.SelectedIndex != NOT_SELECTED)
                {
                    if (this.cboZone.SelectedIndex != NEW_ZONE_ID)
                    {
                        EnableOperations(true);
                        if (Common.Configuration.AdvantagePresent)
                        {
                            this.cboZoneCreationType.Enabled = true;
                            this.tabZoneInfo.Enabled = true;
                        }

                        // SelectedValue is the DELIVERY_ZONE_ID because BindComboList makes that
                        // column the value member.
                        int zoneID = (int)this.cboZone.SelectedValue;
                        ZoneMIFDataset.DeliveryZoneMIFLoadRow mifRow;

                        // Only zones with a shape in _zoneMIF, that is map zones, are drawn on
                        // their own.
                        if (_zoneMIF != null)
                        {
                            mifRow = _zoneMIF.DeliveryZoneMIFLoad.FindByDELIVERY_ZONE_ID(zoneID);
                            if (mifRow != null)
                            {
                                DrawZone(mifRow);
                            }
                        }

                        ZoneDataset.DeliveryZoneLoadRow currentZone =
                            _zones.DeliveryZoneLoad.FindByDELIVERY_ZONE_ID(zoneID);

                        // Under AdvantagePresent an address or map zone is offered every type
                        // except zip, through the filter "ID <> 3", so it cannot be turned into a
                        // zip zone.
                        if (currentZone.ZONE_TYP_ID == ZONE_TYPE_ADDRESS ||
                            currentZone.ZONE_TYP_ID == ZONE_TYPE_MAP)
                        {
                            if (Common.Configuration.AdvantagePresent)
                            {
                                cboZoneCreationType.SelectedIndexChanged -=
                                    new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                                cboChangedDisabled = true;
                                cboZoneCreationType.DataSource = null;
                                cboZoneCreationType.DataSource = _zoneType.DeliveryZoneTypeLoad.Select("ID <> " + ZONE_TYPE_ZIP);
                                cboZoneCreationType.DisplayMember =
                                    _zoneType.DeliveryZoneTypeLoad.DESCRIPTIONColumn.ColumnName;
                                cboZoneCreationType.ValueMember =
                                    _zoneType.DeliveryZoneTypeLoad.IDColumn.ColumnName;

                                cboZoneCreationType.SelectedIndexChanged +=
                                    new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                                cboChangedDisabled = false;
                            }
                        }

                        if (currentZone.ZONE_TYP_ID == ZONE_TYPE_ADDRESS)
                        {
                            ZoomAddress(currentZone);
                        }
                        else if (currentZone.ZONE_TYP_ID == ZONE_TYPE_MAP)
                        {
                            ZoomAddress(currentZone);
                        }
                        else if (currentZone.ZONE_TYP_ID == ZONE_TYPE_ZIP && Common.Configuration.AdvantagePresent)
                        {
                            // A stored zip zone under AdvantagePresent keeps its type and postal
                            // codes read-only.
                            tabZoneInfo.Enabled = false;
                            cboZoneCreationType.Enabled = false;
                        }

                        // The type is chosen by its description; FindStringExact returns -1 when
                        // the description is not in the list, which leaves the type unselected.
                        int searchResult;
                        searchResult = 
                            cboZoneCreationType.FindStringExact(currentZone.ZONE_TYP_DESCRIPTION);
                        cboZoneCreationType.SelectedIndex = searchResult;
                        // Shows column errors left on the row by an earlier failed save.
                        if (currencyManager.Count > 1)
                        {
                            ZoneDataset.DeliveryZoneLoadRow selectedRow =
                                (ZoneDataset.DeliveryZoneLoadRow)dataView.Row;
                            DisplayDataErrors(selectedRow);
                        }

                        DisplayStoredZone();

                        // A zone in use (ZONE_USED_IND 1) keeps its delivery type;
                        // DisplayStoredZone enabled the combo just before, so this test has the
                        // last word.
                        if (currentZone.ZONE_USED_IND == 1)
                        {
                            this.cboDeliveryType.Enabled = false;
                        }
                        else
                        {
                            this.cboDeliveryType.Enabled = true;
                        }

                        // Set by hand because the handler is detached; the tab pages are then
                        // rebuilt once for the final type and delivery type.
                        this.cboDeliveryType.SelectedValue = currentZone.DELIVERY_TYP_ID;

                        UpdateZoneInfoTabs();
                    }
                    else
                    {
                        // Placeholder: Save and Delete are disabled and the map shows every zone.
                        EnableOperations(false);
                        DisplayAllZones();
                    }
                }
            }
            catch (Exception exc)
            {
                string s;

                // Any failure, such as a zone id not found in _zones, is reported as a selection
                // error.
                s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSelectZone);
                Common.Log.Write(LogLevel.WARN, s, exc);
                Common.DisplayMessageBox(this, s, Text);
            }
            finally
            {
                if (cboChangedDisabled)
                {
                    this.cboZoneCreationType.SelectedIndexChanged +=
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                }
                this.cboDeliveryType.SelectedIndexChanged += new EventHandler(this.cboDeliveryType_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Displays the "All Zones" drawings
        /// </summary>
        private void DisplayAllZones()
        {
            // Read-only view for the placeholder: code and charge locked, delivery and tax combos
            // disabled, tabs hidden.
            this.txtZoneCode.ReadOnly = true;
            this.txtDeliveryCharge.ReadOnly = true;

            this.cboDeliveryType.Enabled = false;
            this.cboDeliveryTaxCode.Enabled = false;

            this.tabZoneInfo.Visible = false;

            this.txtZoneTypeDummy.Top = this.cboZoneCreationType.Top;
            this.txtZoneTypeDummy.Left = this.cboZoneCreationType.Left;
            this.txtZoneTypeDummy.Width = this.cboZoneCreationType.Width;
            this.txtZoneTypeDummy.Height = this.cboZoneCreationType.Height;
            this.txtZoneTypeDummy.Visible = true;
            this.txtZoneTypeDummy.BringToFront();

            // Clears the map and draws every loaded zone shape, then moves focus to Create Zone.
            DrawZone(this._zoneMIF);
            this.cmdCreateZone.Focus();
        }

        /// <summary>
        /// Displays a stored zone in editible mode
        /// </summary>
        private void DisplayStoredZone()
        {
            this.txtDeliveryCharge.ReadOnly = false;
            this.txtZoneTypeDummy.Visible = false;

            this.cboDeliveryType.Enabled = true;
            this.cboDeliveryTaxCode.Enabled = true;

            // Under AdvantagePresent a stored zone's code is fixed; otherwise it may be edited.
            if (Common.Configuration.AdvantagePresent == true)
            {
                this.txtZoneCode.ReadOnly = true;
            }
            else
            {
                this.txtZoneCode.ReadOnly = false;
            }
        }

        /// <summary>
        /// Displays a new zone in editible mode
        /// </summary>
        private void DisplayNewZone()
        {
            // Unlike a stored zone, a new zone always has an editable code and type.
            this.txtDeliveryCharge.ReadOnly = false;
            this.txtZoneTypeDummy.Visible = false;
            this.cboZoneCreationType.Enabled = true;
            this.txtZoneCode.ReadOnly = false;
            this.cboDeliveryTaxCode.Enabled = true;
            this.cboDeliveryType.Enabled = true;
        }

        /// <summary>
        /// Ensures that moving away from the combo box with
        /// no selected value disables all controls
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cboZone_Leave(object sender, System.EventArgs e)
        {
            ClearDataErrors();

            // With an entry selected there is nothing more to do; the rest handles leaving the
            // combo with no selection, as after cmdCreateZone_Click emptied it.
            int selectedIndex = cboZone.SelectedIndex;
            string s = Common.GetErrorDescription(ClientUIError.CreateZoneClearDialog);
            DialogResult dr;
            if (selectedIndex != NOT_SELECTED)
            {
                ClearDataErrors();
                return;
            }

            EnableOperations(true);

            // Confirmation is asked only when there is no new row, or the new row's non-empty name
            // differs from the combo text, and the details are editable (charge box not
            // read-only); otherwise the answer is taken as Yes.
            if (_newZoneRow == null ||
                ((_newZoneRow.DELIVERY_ZONE_NAME != null &&
                    !_newZoneRow.DELIVERY_ZONE_NAME.Equals(string.Empty)) &&
                    !_newZoneRow.DELIVERY_ZONE_NAME.Equals(this.cboZone.Text)))
            {
                if (!txtDeliveryCharge.ReadOnly)
                {
                    dr = Common.DisplayMessageBox(this, s, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    dr = DialogResult.Yes;
                }
            }
            else
            {
                dr = DialogResult.Yes;
            }

            if (dr == DialogResult.Yes)
            {
                ClearDataErrors();
                EnableOperations(true);

                // Yes: a new row is made if none exists, or if the existing one's name differs
                // from txtZoneName and its ACTIVE_IND is not 1; rows from AddNewZoneRow have
                // ACTIVE_IND 1, so they are kept.
                if (_newZoneRow == null)
                {
                    this.tabZoneInfo.Enabled = true;
                    AddNewZoneRow(this.cboZone.Text);
                }
                else if (_newZoneRow.DELIVERY_ZONE_NAME != null &&
                    !_newZoneRow.DELIVERY_ZONE_NAME.Equals(txtZoneName.Text) &&
                    _newZoneRow.ACTIVE_IND != 1)
                {
                    this.tabZoneInfo.Enabled = true;
                    AddNewZoneRow(this.cboZone.Text);
                }
            }
            else
            {
                // No: the combo's current row receives everything typed into the boxes, with the
                // combo text as its name.
                EditZoneRow(this.cboZone.Text);
            }
        }

        /// <summary>
        /// Handles the Selection Changed event of the combo box control
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cboZoneCreationType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A zone type change re-runs the tab layout; code that rebinds this combo detaches the
            // handler first.
            this.UpdateZoneInfoTabs();
        }

        /// <summary>
        /// Handles the Selection Changed event of the combo box control
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void cboDeliveryType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A delivery type change matters because Pool adds the pool address tab.
            this.UpdateZoneInfoTabs();
        }

        /// <summary>
        /// Updates the visibility and location of the Zone info tabs
        /// based on the selected type for new zones
        /// </summary>
        private void UpdateZoneInfoTabs()
        {
            try
            {
                // Pages are removed and re-added from scratch: address zones get the address page,
                // zip zones the zip page, map zones none, and pool delivery appends the pool page.
                // Removing a page that is not present does nothing.
                tabZoneInfo.TabPages.Remove(tpgZip);
                tabZoneInfo.TabPages.Remove(tpgAddress);
                tabZoneInfo.TabPages.Remove(tpgPoolAddress);

                tabZoneInfo.Visible = false;
                if (cboZoneCreationType.SelectedIndex != NOT_SELECTED)
                {
                    switch ((int)cboZoneCreationType.SelectedValue)
                    {
                        case ZONE_TYPE_ADDRESS:
                            tabZoneInfo.TabPages.Add(tpgAddress);
                            break;
                        case ZONE_TYPE_ZIP:
                            tabZoneInfo.TabPages.Add(tpgZip);
                            break;
                    }
                }
                // The is-int test skips null or non-integer values seen while the combo is still
                // being bound; 5 is DELIVERY_TYPE_POOL.
                if (cboDeliveryType.SelectedValue is int && (int)cboDeliveryType.SelectedValue == 5)
                {
                    tabZoneInfo.TabPages.Add(tpgPoolAddress);
                }

                // Example: a map zone with local delivery has no pages, so the tab control stays
                // hidden.
                if (tabZoneInfo.TabPages.Count > 0)
                {
                    tabZoneInfo.Visible = true;
                }
            }
            catch (Exception exc)
            {
                string s;
                // Layout errors are reported as a zone type selection error.
                s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorSelectZoneType);
                Common.Log.Write(LogLevel.WARN, s, exc);
                Common.DisplayMessageBox(this, s, Text);
            }
        }

        /// <summary>
        /// Moves the focus and fires all events so that the combo box handles the value
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void txtStreet_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Moving focus out of cboZone would raise its Leave handler, which may prompt or
            // create a new row; it is detached for this focus change and reattached straight
            // after.
            cboZone.Leave -= new EventHandler(this.cboZone_Leave);
            txtStreet.Focus();
            cboZone.Leave += new EventHandler(this.cboZone_Leave);
        }

        /// <summary>
        /// Moves the focus and fires all events so that the combo box handles the value
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void txtZoneName_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Same detach, focus, reattach pattern for the name box; the remaining MouseDown
            // handlers repeat it for the address boxes.
            cboZone.Leave -= new EventHandler(this.cboZone_Leave);
            txtZoneName.Focus();
            cboZone.Leave += new EventHandler(this.cboZone_Leave);
        }

        /// <summary>
        /// Moves the focus and fires all events so that the combo box handles the value
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void txtCity_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            cboZone.Leave -= new EventHandler(this.cboZone_Leave);
            txtCity.Focus();
            cboZone.Leave += new EventHandler(this.cboZone_Leave);
        }

        /// <summary>
        /// Moves the focus and fires all events so that the combo box handles the value
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void txtStateProvince_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            cboZone.Leave -= new EventHandler(this.cboZone_Leave);
            txtStateProvince.Focus();
            cboZone.Leave += new EventHandler(this.cboZone_Leave);
        }

        /// <summary>
        /// Moves the focus and fires all events so that the combo box handles the value
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void txtPostalCode_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            cboZone.Leave -= new EventHandler(this.cboZone_Leave);
            txtPostalCode.Focus();
            cboZone.Leave += new EventHandler(this.cboZone_Leave);
        }

        /// <summary>
        /// Moves the focus and fires all events so that the combo box handles the value
        /// </summary>
        /// <param name="sender">Object sending the event</param>
        /// <param name="e"></param>
        private void txtCountry_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            cboZone.Leave -= new EventHandler(this.cboZone_Leave);
            txtCountry.Focus();
            cboZone.Leave += new EventHandler(this.cboZone_Leave);
        }

        /// <summary>
        /// Synchronizes the list box with the postal codes when the user
        /// types in the postal code text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtZipCodeList_TextChanged(object sender, EventArgs e)
        {
            char[] delimiter = ",".ToCharArray();

            try
            {
                string[] zipCodes;
                zipCodes = txtZipCodeList.Text.Split(delimiter);

                // Rebuilds only when the trimmed text differs from the text recorded in Tag; a
                // null Tag, before Load sets it, skips the rebuild. Empty pieces are skipped, so
                // "60601,,60602" lists two codes.
                if (txtZipCodeList.Tag != null &&
                    !txtZipCodeList.Tag.ToString().Trim().Equals(txtZipCodeList.Text.Trim()))
                {
                    this.lstZipCode.Items.Clear();
                    foreach (string strZip in zipCodes)
                    {
                        if (strZip != string.Empty)
                        {
                            this.lstZipCode.Items.Add(strZip);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string s;

                s = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, s, exc);
                Common.DisplayMessageBox(this, s, Text);
            }
            finally
            {
                // Records the text on every path, so the next change is compared with what was
                // last processed.
                txtZipCodeList.Tag = txtZipCodeList.Text.Trim();
            }
        }

        #endregion

        #region User Interface Methods

        /// <summary>
        /// Retrieves the data retrieval methods
        /// </summary>
        private void RefreshData()
        {
            // Prevent user interaction
            EnableForm(false);
            // Save and Delete stay off until a zone is chosen after the reload.
            EnableOperations(false);

            // Delivery DB
            ZoneCreationWorker zcw = new ZoneCreationWorker();
            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Calling the LoadZones method in Zone Creation Worker...");
            // The reply goes to LoadZoneCallback, which leads on to PopulateZones.
            zcw.LoadZone(new AsynchronousCallback(LoadZoneCallback));
        }

        /// <summary>
        /// Asynchronous call back method used in LoadZone method.
        /// </summary>
        /// <param name="success">Defines whether the operation is successfull or not</param>
        /// <param name="error">Error object that is being passed in the case of error. 
        /// This would be null in case of success</param>
        /// <param name="data">Object that contains the dataset returned from the operation</param>
        private void LoadZoneCallback(bool success, AsynchronousError error, params object[] data)
        {
            string message;

            try
            {
                if (!this._closing)
                {
                    if (success)
                    {
                        // Set the recieved dataset to the dataset bein user here.
                        this._zones = (ZoneDataset)data[0];
                        // Sort this object before calling to Populate Zones. This set of data will be used 
                        // to show the zone names and codes in the Zone Creation screen.
                        this._zones.DeliveryZoneLoad.DefaultView.Sort = _zones.DeliveryZoneLoad.ZONENAMECODEColumn.ColumnName;

                        try
                        {
                            // Adds the placeholder row at position 0 of the rows, or renames it if
                            // the set already has one.
                            this.AddEmptyRow(this._zones, ALL_ZONES_ID, ALL_ZONES_NAME, 0);

                            // Sub-routine to Populate datagrid. So calling it here since 
                            // we are calling refresh data with respect to asynchronous operation.
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new PopulateDelegate(this.PopulateZones));
                            }
                            else
                            {
                                this.PopulateZones();
                            }
                        }
                        catch (Exception exc)
                        {
                            message = Common.GetErrorDescription(ClientUIError.CreateZoneErrorPopulateZones);
                            Common.Log.Write(LogLevel.WARN, message, exc);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), 
                                    new object[]{this, message, Text});
                                this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, message, Text);
                                EnableForm(true);
                            }
                        }
                    }
                    else
                    {
                        // A failed load leaves the previous data in place and only re-enables the
                        // form.
                        message = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZones);
                        Common.Log.Write(LogLevel.WARN, message);
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), 
                                new object[]{this, message, Text});
                            this.Invoke(new EnableControlsDelegate(EnableForm), new object[]{true});
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, message, Text);
                            EnableForm(true);
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                message = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZones);
                Common.Log.Write(LogLevel.WARN, message, mex);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), 
                        new object[] { this, message, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, message, Text);
                    EnableForm(true);
                }
            }
            catch (Exception exc)
            {
                message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, message, exc);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[]{this, message, Text});
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, message, Text);
                    EnableForm(true);
                }
            }
        }

        /// <summary>
        /// Retrieves the zone list and binds it to the controls
        /// </summary>
        private void PopulateZones()
        {
            // Runs on the UI thread after each zone load; it starts the MIF and zone type requests
            // and places the store pushpin.
            ArrayList mapZoneIDs = new ArrayList(); // zone ids for the MIF call

            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Populating zone list...");
            // A filter such as ZONE_TYP_ID=2 picks the map zones, the only ones with stored
            // shapes.
            DataRow[] mapZoneRows = _zones.DeliveryZoneLoad.Select(this._zones.DeliveryZoneLoad.ZONE_TYP_IDColumn.ColumnName + "=" + ZONE_TYPE_MAP.ToString()); // all map zones
            foreach (DataRow temp in mapZoneRows)
            {
                mapZoneIDs.Add(((ZoneDataset.DeliveryZoneLoadRow)temp).DELIVERY_ZONE_ID);
            }

            // MIF is only needed for the map zones; all of them are loaded in one call.
            if (mapZoneIDs.Count > 0)
            {
                this.LoadMIF(mapZoneIDs);
            }
            else
            {
                // Without map zones there are no shapes: the map is cleared and the old MIF
                // dropped.
                _mapHelper.ClearZones();
                _zoneMIF = null;
            }

            // The zone type reply ends in BindControls, so binding waits for the types even though
            // the zones are already here.
            this.LoadZoneTypes();

            {
                bool showMainStore = true;

                // A map that already holds any data set is taken to have the store pushpin, so it
                // is added only on the first pass.
                if (axMappoint.ActiveMap.DataSets.Count > 0)
				    showMainStore = false;

                // The zones can come back before the main store (both requests are in flight); the
                // store's pushpin then waits for the next refresh.
                if (showMainStore && _mainStoreDetails != null)
                {
                    // Main store location
                    string address = string.Empty;
                    Location center = null;
                    StoreDetailsDataset.DeliveryStoreDetailsLoadRow storeRow = 
                        (StoreDetailsDataset.DeliveryStoreDetailsLoadRow)_mainStoreDetails.DeliveryStoreDetailsLoad.Rows[0];

                    // The search address is built only when street, city and state are all
                    // non-empty, as street, space, city, comma, state, space, postal code.
                    if (!storeRow.ADDRESS.Trim().Equals(string.Empty) && 
                        !storeRow.CITY_NAME.Trim().Equals(string.Empty) &&
                        !storeRow.STATE_NAME.Trim().Equals(string.Empty))
                    {
                        address = storeRow.ADDRESS + " " + storeRow.CITY_NAME + "," + storeRow.STATE_NAME + " " + storeRow.POSTAL_CODE;
                        center = (Location)axMappoint.ActiveMap.Find(address);
                    }

                    // Without a usable address center stays null and no pushpin is placed.
                    if (center != null)
                    {
                        axMappoint.ActiveMap.AddPushpin(center, storeRow.STORE_NAME.ToString());
                        axMappoint.ActiveMap.ZoomIn();

                        MapPoint.GeoBalloonState geoBalloonState = GeoBalloonState.geoDisplayBalloon;
                        // Every pushpin in every data set, the store among them, gets its balloon
                        // shown.
                        foreach (MapPoint.DataSet mapDataSet in axMappoint.ActiveMap.DataSets)
                        {
                            Recordset recordSet = mapDataSet.QueryAllRecords();

                            while (!recordSet.EOF)
                            {
                                recordSet.Pushpin.BalloonState = geoBalloonState;
                                recordSet.MoveNext();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the Map Information File for the particulat postal Code.
        /// </summary>
        /// <param name="zoneIDs"></param>
        private void LoadMIF(ArrayList zoneIDs)
        {
            // One request covers every map zone id; LoadMIFCallback handles the reply.
            ZoneCreationWorker zcw = new ZoneCreationWorker();
            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Calling the LoadMIF method in Zone Creation Worker...");
            zcw.LoadMIF(zoneIDs, new AsynchronousCallback(LoadMIFCallback));
        }

        /// <summary>
        /// Asynchronous call back method to be used in LoadMIF method.
        /// </summary>
        /// <param name="success">Defines whether the operation is successfull or not</param>
        /// <param name="error">Error object that is being passed in the case of error. 
        /// This would be null in case of success</param>
        /// <param name="data">Object that contains the dataset returned from the operation</param>
        private void LoadMIFCallback(bool success, AsynchronousError error, params object[] data)
        {
            string errorMessage;

            try
            {
                if (!this._closing)
                {
                    if (success)
                    {
                        // Populate the MIF dataset 
                        this._zoneMIF = (ZoneMIFDataset)data[0];

                        try
                        {
                            if (this.InvokeRequired)
                            {
                                // This load and the zone type load are in flight together;
                                // DisplayAllZones runs here and again in BindControls, so the map
                                // shows all zones whichever reply comes second.
                                this.Invoke(new PopulateDelegate(this.DisplayAllZones));
                            }
                            else
                            {
                                this.DisplayAllZones();
                            }
                        }
                        catch (Exception exc)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDisplayZonesOnMap);
                            Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                    new object[] { this, errorMessage, Text });
                                this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, errorMessage, Text);
                                EnableForm(true);
                            }
                        }
                    }
                // The failure branch belongs to the success test, as in the other callbacks; it
                // stood after the closing test, so a load ending after close showed this error.
                else
                {
                    errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZoneMIF);
                    Common.Log.Write(LogLevel.WARN, errorMessage);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                            new object[] { this, errorMessage, Text });
                        this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                    }
                    else
                    {
                        Common.DisplayMessageBox(this, errorMessage, Text);
                        EnableForm(true);
                    }
                }
                }
            }
            catch (MercuryException mex)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZoneMIF);
                Common.Log.Write(LogLevel.WARN, errorMessage, mex);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), 
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
            catch (Exception exc)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[]{this, errorMessage, Text});
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[]{true});
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
        }

        /// <summary>
        /// Load the zone types
        /// </summary>
        private void LoadZoneTypes()
        {
            // The reply goes to LoadZoneTypeCallback, the step that finally binds the controls.
            ZoneCreationWorker w = new ZoneCreationWorker();
            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Calling the LoadZoneType method in Zone Creation Worker...");
            w.LoadZoneType(new AsynchronousCallback(LoadZoneTypeCallback));
        }

        /// <summary>
        /// Asynchronous call back method to be used in LoadZoneType method.
        /// </summary>
        /// <param name="success">Defines whether the operation is successfull or not</param>
        /// <param name="error">Error object that is being passed in the case of error. 
        /// This would be null in case of success</param>
        /// <param name="data">Object that contains the dataset returned from the operation</param>
        private void LoadZoneTypeCallback(bool success, AsynchronousError error, params object[] data)
        {
            string errorMessage;

            try
            {
                if (!this._closing)
                {
                    if (success)
                    {
                        // Populate the zone type dataset 
                        this._zoneType = (ZoneTypeDataset)data[0];

                        try
                        {
                            if (this.InvokeRequired)
                            {
                                // PopulateZoneType binds the type combo and then calls
                                // BindControls.
                                this.Invoke(new PopulateDelegate(this.PopulateZoneType));
                            }
                            else
                            {
                                this.PopulateZoneType();
                            }
                        }
                        catch (Exception exc)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorPopulateZoneType);
                            Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                    new object[] { this, errorMessage, Text });
                                this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, errorMessage, Text);
                                EnableForm(true);
                            }
                        }
                    }
                    else
                    {
                        // If the types fail to load, the form is re-enabled without the bindings
                        // being rebuilt.
                        errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZoneType);
                        Common.Log.Write(LogLevel.WARN, errorMessage);
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                new object[] { this, errorMessage, Text });
                            this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, errorMessage, Text);
                            EnableForm(true);
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZoneType);
                Common.Log.Write(LogLevel.WARN, errorMessage, mex);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
            catch (Exception exc)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
        }

        /// <summary>
        /// Requests the tax codes; called from BindComboList on every bind, while
        /// PopulateDeliveryTaxCode uses only the first reply.
        /// </summary>
        private void LoadTaxCodeList()
        {
            ZoneCreationWorker w = new ZoneCreationWorker();
            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Calling LoadTaxCodeList() in Zone Creation Worker...");
            w.LoadTaxCodeList(new AsynchronousCallback(LoadTaxCodeListCallback));
        }

        private void LoadTaxCodeListCallback(bool success, AsynchronousError error, params object[] data)
        {
            string errorMessage;

            try
            {
                if (!this._closing)
                {
                    if (success)
                    {
                        // Set the received dataset to local.
                        System.Data.DataSet aDataSet = (System.Data.DataSet)data[0];
                        // Only the first table of the returned DataSet is used; the combo expects
                        // ID and DESCRIPTION columns in it.
                        _dtTaxCodeList = aDataSet.Tables[0];

                        try
                        {
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new PopulateDelegate(this.PopulateDeliveryTaxCode));
                            }
                            else
                            {
                                this.PopulateDeliveryTaxCode();
                            }
                        }
                        catch (Exception exc)
                        {
                            // This message is a literal rather than a looked-up description.
                            errorMessage = "Error populating Tax Code list.";
                            Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                            if (this.InvokeRequired)
                            {
                                this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                    new object[] { this, errorMessage, Text });
                                this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                            }
                            else
                            {
                                Common.DisplayMessageBox(this, errorMessage, Text);
                                EnableForm(true);
                            }
                        }
                    }
                    else
                    {
                        errorMessage = "Error populating Tax Code list.";
                        Common.Log.Write(LogLevel.WARN, errorMessage);
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                new object[] { this, errorMessage, Text });
                            this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, errorMessage, Text);
                            EnableForm(true);
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorLoadZoneType);
                Common.Log.Write(LogLevel.WARN, errorMessage, mex);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
            catch (Exception exc)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, errorMessage, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, errorMessage, Text);
                    EnableForm(true);
                }
            }
        }

        private void PopulateDeliveryType()
        {
            // Built once, in memory rather than loaded: Local, Wire Out and Pool with their fixed
            // ids.
            if (isDeliveryTypeListLoaded)
                return;

            _dtDeliveryTypeList = new DataTable("DeliveryTypeList");
            _dtDeliveryTypeList.Columns.Add("ID", typeof(int));
            _dtDeliveryTypeList.Columns.Add("DESCRIPTION", typeof(string));

            _dtDeliveryTypeList.Rows.Add(DELIVERY_TYPE_LOCAL, "Local");
            _dtDeliveryTypeList.Rows.Add(DELIVERY_TYPE_WIREOUT, "Wire Out");
            _dtDeliveryTypeList.Rows.Add(DELIVERY_TYPE_POOL, "Pool");

            this.cboDeliveryType.DataSource = this._dtDeliveryTypeList;
            this.cboDeliveryType.ValueMember = "ID";
            this.cboDeliveryType.DisplayMember = "DESCRIPTION";
            this.cboDeliveryTaxCode.Text = "Local";

            isDeliveryTypeListLoaded = true;
        }

        /// <summary>
        /// This method will be used to populate the combo box control with the tax code descriptions.
        /// </summary>
        private void PopulateDeliveryTaxCode()
        {
            // Later replies still replace _dtTaxCodeList, but this guard keeps the combo on the
            // first table.
            if (isTaxCodeListLoaded)
                return;

            this.cboDeliveryTaxCode.DataSource = this._dtTaxCodeList;
            this.cboDeliveryTaxCode.ValueMember = "ID";
            this.cboDeliveryTaxCode.DisplayMember = "DESCRIPTION";

            // The first code is preselected only when the list is not empty.
            if (this.cboDeliveryTaxCode.Items.Count > 0)
            {
                this.cboDeliveryTaxCode.SelectedIndex = 0;
            }

            isTaxCodeListLoaded = true;
        }

        /// <summary>
        /// This method will be used to populate the combo box control with the zone type descriptions.
        /// </summary>
        private void PopulateZoneType()
        {
            // Since we are populating the data using thread, sometimes, events are getting fired and
            // causing additional overhead.
            try
            {
                this.cboZoneCreationType.SelectedIndexChanged -=
                    new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);

                // Sorting the default view orders the combo by description, since a bound
                // DataTable is shown through its DefaultView.
                this._zoneType.DeliveryZoneTypeLoad.DefaultView.Sort = this._zoneType.DeliveryZoneTypeLoad.DESCRIPTIONColumn.ColumnName;
                // Clearing DataSource first drops the old list before the new one is bound.
                this.cboZoneCreationType.DataSource = null;
                this.cboZoneCreationType.DataSource = this._zoneType.DeliveryZoneTypeLoad;
                this.cboZoneCreationType.DisplayMember = this._zoneType.DeliveryZoneTypeLoad.DESCRIPTIONColumn.ColumnName;
                this.cboZoneCreationType.ValueMember = this._zoneType.DeliveryZoneTypeLoad.IDColumn.ColumnName;

                // Last step of the load chain: binds the zone combo and details and re-enables the
                // form.
                this.BindControls();
            }
            finally
            {
                // Reset the event subscriptions for the SelectedIndexChanged event.
                this.cboZoneCreationType.SelectedIndexChanged +=
                    new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Delegates to the MapPoint Helper
        /// </summary>
        /// <param name="mifRow"></param>
        private void DrawZone(ZoneMIFDataset.DeliveryZoneMIFLoadRow mifRow)
        {
            // A zone without a shape row draws nothing.
            if (mifRow != null)
            {
                _mapHelper.DrawZone(mifRow);
            }
        }

        /// <summary>
        /// Delegates to the MapPoint Helper
        /// </summary>
        /// <param name="mif"></param>
        private void DrawZone(ZoneMIFDataset mif)
        {
            Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Drawing all the zones on the map...");
            // The map is cleared first, so passing null leaves it without zone shapes.
            _mapHelper.ClearZones();
            if (mif != null)
            {
                _mapHelper.DrawZone(mif);
            }
        }

        /// <summary>
        /// Binds the zone list to the view
        /// </summary>
        /// <param name="zones"></param>
        private void BindComboList(ZoneDataset zones)
        {
            // Since we are populating the data using thread, sometimes, events are getting fired and
            // causing additional overhead.
            try
            {
                this.cboZone.SelectedIndexChanged -= new EventHandler(this.cboZone_SelectedIndexChanged);

                this.cboZone.DataSource = null;
                // Bound to the table, so the combo lists its default view, sorted in
                // LoadZoneCallback.
                this.cboZone.DataSource = zones.DeliveryZoneLoad;
                this.cboZone.DisplayMember = zones.DeliveryZoneLoad.ZONENAMECODEColumn.ColumnName;
                this.cboZone.ValueMember = zones.DeliveryZoneLoad.DELIVERY_ZONE_IDColumn.ColumnName;

                // Each bind also requests the tax codes and builds the delivery types; both
                // populate their combos at most once.
                LoadTaxCodeList();
                PopulateDeliveryType();
            }
            finally
            {
                // Reset the event subscriptions for the SelectedIndexChanged event.
                this.cboZone.SelectedIndexChanged += new EventHandler(this.cboZone_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Un-binds the current data
        /// </summary>
        private void ClearZoneDetailBindings()
        {
            // Must run before any rebinding: adding a second binding for the same property of a
            // control throws.
            txtZoneName.DataBindings.Clear();
            txtZoneCode.DataBindings.Clear();
            txtDeliveryCharge.DataBindings.Clear();
            txtStreet.DataBindings.Clear();
            txtCity.DataBindings.Clear();
            txtStateProvince.DataBindings.Clear();
            txtPostalCode.DataBindings.Clear();
            txtCountry.DataBindings.Clear();
            cboDeliveryTaxCode.DataBindings.Clear();
            cboDeliveryType.DataBindings.Clear();
            this.txtZipCodeList.DataBindings.Clear();
            txtPoolStreet.DataBindings.Clear();
            txtPoolCity.DataBindings.Clear();
            txtPoolStateProvince.DataBindings.Clear();
            txtPoolPostalCode.DataBindings.Clear();
            txtPoolCountry.DataBindings.Clear();
        }

        /// <summary>
        /// Binds zone details to the specified controls
        /// </summary>
        /// <param name="zones"></param>
        private void BindZoneDetails(ZoneDataset zones)
        {
            ClearZoneDetailBindings();

            // These bindings use the table, so they follow the CurrencyManager that cboZone
            // shares; a row shows as soon as it becomes current.
            txtZoneName.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.DELIVERY_ZONE_NAMEColumn.ColumnName);

            txtZoneCode.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.CODEColumn.ColumnName);

            // The Parse handler turns an empty charge into 0 before it is written to the row.
            txtDeliveryCharge.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.DELIVERY_CHARGESColumn.ColumnName).Parse += new ConvertEventHandler(txtDeliveryCharge_Parse);

            cboDeliveryTaxCode.DataBindings.Add("SelectedValue", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.TAX_CODE_IDColumn.ColumnName);
            
            cboDeliveryType.DataBindings.Add("SelectedValue", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.DELIVERY_TYP_IDColumn.ColumnName);

            txtStreet.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.ADDRESSColumn.ColumnName);

            txtCity.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.CITY_NAMEColumn.ColumnName);

            txtStateProvince.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.STATE_NAMEColumn.ColumnName);

            txtPostalCode.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.POSTAL_CODEColumn.ColumnName);

            txtCountry.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.COUNTRY_NAMEColumn.ColumnName);

            txtZipCodeList.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.ZONE_POSTAL_CODE_LISTColumn.ColumnName);

            txtPoolStreet.DataBindings.Add("Text", zones.DeliveryZoneLoad, 
                zones.DeliveryZoneLoad.POOL_ADDRESSColumn.ColumnName);

            txtPoolCity.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.POOL_CITYColumn.ColumnName);

            txtPoolStateProvince.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.POOL_STATEColumn.ColumnName);

            txtPoolPostalCode.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.POOL_POSTAL_CODEColumn.ColumnName);

            txtPoolCountry.DataBindings.Add("Text", zones.DeliveryZoneLoad,
                zones.DeliveryZoneLoad.POOL_COUNTRYColumn.ColumnName);
        }

        /// <summary>
        /// Add an empty row to populate the the zones, if there are no zones in the zone's tables.
        /// </summary>
        /// <param name="zones">ZoneDataset</param>
        /// <param name="zoneId">Zone Id of the zone, normally -1 to incidate no zone</param>
        /// <param name="zoneName"></param>
        private void AddEmptyRow(ZoneDataset zones, int zoneId, string zoneName, int insertAt)
        {
            ZoneDataset.DeliveryZoneLoadRow selectedZone = null;

            // Looks the id up first, so calling again after a merge or reload does not add a
            // second placeholder.
            selectedZone = zones.DeliveryZoneLoad.FindByDELIVERY_ZONE_ID(zoneId);
            
            if (selectedZone == null)
            {
                selectedZone = zones.DeliveryZoneLoad.NewDeliveryZoneLoadRow();
                selectedZone.DELIVERY_ZONE_ID = zoneId;
                selectedZone.DELIVERY_ZONE_NAME = zoneName;
                // The placeholder gets zone type 0 (NEW_ZONE_ID), which matches no zone type
                // constant, tax code 0 and delivery type 1.
                selectedZone.ZONE_TYP_ID = NEW_ZONE_ID;
                selectedZone.ZONE_TYP_DESCRIPTION = string.Empty;
                selectedZone.TAX_CODE_ID = 0;
                selectedZone.DELIVERY_TYP_ID = 1;
                selectedZone.ZONE_USED_IND = 0;

                //The dummy row must only be inserted in the beginning
                zones.DeliveryZoneLoad.Rows.InsertAt(selectedZone, insertAt);
                // Accepted straight away so the row counts as unchanged rather than as a pending
                // insert.
                selectedZone.AcceptChanges();
            }
            else
            {
                // An existing placeholder only has its name reset and accepted.
                selectedZone.DELIVERY_ZONE_NAME = zoneName;
                selectedZone.AcceptChanges();
            }
        }

        /// <summary>
        /// Adds a new reltionl row and disables deletion
        /// </summary>
        /// <param name="zoneName"></param>
        private void AddNewZoneRow(string zoneName)
        {
            bool reEnable = false;
            
            try
            {
                // Remove any new zone row that exists
                ZoneDataset.DeliveryZoneLoadRow newRow = null;

                // An earlier unsaved row with id 0 is deleted; because that row was only ever
                // added, Delete removes it from the table outright.
                newRow = _newZoneTable.FindByDELIVERY_ZONE_ID(NEW_ZONE_ID);
                if (newRow != null)
                {
                    newRow.Delete();
                }

                // The row starts detached from _newZoneTable. Every column gets a value so typed
                // getters never meet DBNull; defaults are an address zone, local delivery, charge
                // 0, tax code 0 and ACTIVE_IND 1.
                _newZoneRow = _newZoneTable.NewDeliveryZoneLoadRow();
                _newZoneRow.ACTIVE_IND = 1;
                _newZoneRow.DELIVERY_ZONE_ID = NEW_ZONE_ID;
                _newZoneRow.DELIVERY_ZONE_NAME = zoneName;
                _newZoneRow.ZONE_TYP_DESCRIPTION = string.Empty;
                _newZoneRow.CODE = string.Empty;
                _newZoneRow.DELIVERY_CHARGES = DELIVERY_CHARGE_ZERO;
                _newZoneRow.ZONE_TYP_ID = ZONE_TYPE_ADDRESS;
                _newZoneRow.ADDRESS = string.Empty;
                _newZoneRow.CITY_NAME = string.Empty;
                _newZoneRow.STATE_NAME = string.Empty;
                _newZoneRow.POSTAL_CODE = string.Empty;
                _newZoneRow.ZONE_POSTAL_CODE_LIST = string.Empty;
                _newZoneRow.COUNTRY_NAME = string.Empty;
                _newZoneRow.TAX_CODE_ID = 0;
                _newZoneRow.DELIVERY_TYP_ID = DELIVERY_TYPE_LOCAL;
                _newZoneRow.ZONE_USED_IND = 0;
                _newZoneRow.POOL_ADDRESS = string.Empty;
                _newZoneRow.POOL_CITY = string.Empty;
                _newZoneRow.POOL_STATE = string.Empty;
                _newZoneRow.POOL_POSTAL_CODE = string.Empty;
                _newZoneRow.POOL_COUNTRY = string.Empty;

                DisplayNewZone();

                //Re-Bind details with a new row
                ClearZoneDetailBindings();

                // Bindings go to the typed row itself, through its column-named properties, under
                // a PropertyManager; txtZoneName is left unbound and its text is copied in at
                // save.
                txtZoneCode.DataBindings.Add("Text", _newZoneRow, this._zones.DeliveryZoneLoad.CODEColumn.ColumnName);
                txtDeliveryCharge.DataBindings.Add("Text", _newZoneRow, this._zones.DeliveryZoneLoad.DELIVERY_CHARGESColumn.ColumnName).Parse += new ConvertEventHandler(txtDeliveryCharge_Parse);

                cboDeliveryTaxCode.DataBindings.Add("SelectedValue", _newZoneRow,
                    _zones.DeliveryZoneLoad.TAX_CODE_IDColumn.ColumnName);
                
                cboDeliveryType.DataBindings.Add("SelectedValue", _newZoneRow,
                    _zones.DeliveryZoneLoad.DELIVERY_TYP_IDColumn.ColumnName);

                txtStreet.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.ADDRESSColumn.ColumnName);

                txtCity.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.CITY_NAMEColumn.ColumnName);

                txtStateProvince.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.STATE_NAMEColumn.ColumnName);

                txtPostalCode.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.POSTAL_CODEColumn.ColumnName);

                txtCountry.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.COUNTRY_NAMEColumn.ColumnName);

                txtPoolStreet.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.POOL_ADDRESSColumn.ColumnName);

                txtPoolCity.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.POOL_CITYColumn.ColumnName);
                
                txtPoolStateProvince.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.POOL_STATEColumn.ColumnName);
                
                txtPoolPostalCode.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.POOL_POSTAL_CODEColumn.ColumnName);
                
                txtPoolCountry.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.POOL_COUNTRYColumn.ColumnName);

                this.txtZipCodeList.DataBindings.Add("Text", _newZoneRow,
                    _zones.DeliveryZoneLoad.ZONE_POSTAL_CODE_LISTColumn.ColumnName);

                // Mono's EndCurrentEdit throws on a value that does not parse into the row (no tax
                // code chosen, an empty charge) where .NET keeps the row's value; Mono keeps it too
                // when formatting is enabled.
                foreach (Control boundControl in new Control[] { txtDeliveryCharge, cboDeliveryTaxCode, cboDeliveryType })
                {
                    boundControl.DataBindings[0].FormattingEnabled = true;
                }

                // Under AdvantagePresent every zone type is offered again, with the handler
                // detached while the list is replaced.
                if (Common.Configuration.AdvantagePresent)
                {
                    this.cboZoneCreationType.SelectedIndexChanged -=
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                    reEnable = true;
                    this.cboZoneCreationType.DataSource = null;
                    this.cboZoneCreationType.DataSource = this._zoneType.DeliveryZoneTypeLoad.Select();
                    this.cboZoneCreationType.DisplayMember = this._zoneType.DeliveryZoneTypeLoad.DESCRIPTIONColumn.ColumnName;
                    this.cboZoneCreationType.ValueMember = this._zoneType.DeliveryZoneTypeLoad.IDColumn.ColumnName;

                    this.cboZoneCreationType.SelectedIndexChanged +=
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                    reEnable = false;
                }

                //Make sure previous selection, if any, doesn't stick
                this.cboZoneCreationType.SelectedIndex = -1;

                //Make the first zone type the default for new zones
                this.cboZoneCreationType.SelectedIndex = 0;
            }
            catch (Exception exc)
            {
                // A failure is reported; bindings and row state stay as far as they got.
                string s;

                s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorNewZone);
                Common.Log.Write(LogLevel.WARN, s, exc);
                Common.DisplayMessageBox(this, s, Text);
            }
            finally
            {
                if (reEnable)
                {
                    this.cboZoneCreationType.SelectedIndexChanged +=
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                }
            }
        }

        /// <summary>
        /// Edits a new relational row
        /// </summary>
        /// <param name="zoneName"></param>
        private void EditZoneRow(string zoneName)
        {
            try
            {
                // Writes the boxes into cboZone's current row, opening an edit so the values are
                // held as proposed until the edit ends or is cancelled.
                CurrencyManager currencyManager = (CurrencyManager)this.cboZone.BindingContext[_zones.DeliveryZoneLoad];
                DataRowView dataView = (DataRowView)currencyManager.Current;
                ZoneDataset.DeliveryZoneLoadRow newRow = (ZoneDataset.DeliveryZoneLoadRow)dataView.Row;
                newRow.BeginEdit();
                
                newRow.DELIVERY_ZONE_NAME = zoneName;
                newRow.CODE = this.txtZoneCode.Text;
                // An empty charge is stored as 0; other text goes through Convert.ToDecimal, and
                // text it cannot read throws into the outer catch.
                newRow.DELIVERY_CHARGES = ((this.txtDeliveryCharge.Text.Equals(string.Empty)) ?
                    DELIVERY_CHARGE_ZERO : Convert.ToDecimal(this.txtDeliveryCharge.Text));
                // With no type selected the row becomes an address zone.
                newRow.ZONE_TYP_ID = this.cboZoneCreationType.SelectedIndex > NOT_SELECTED ?
                    (int)this.cboZoneCreationType.SelectedValue :
                    ZONE_TYPE_ADDRESS;
                try
                {
                    // Tax code and delivery type are taken only when selected; a failed cast is
                    // written to the console and the remaining fields are still copied.
                    if (this.cboDeliveryTaxCode.SelectedIndex > NOT_SELECTED)
                    {
                        newRow.TAX_CODE_ID = (int)this.cboDeliveryTaxCode.SelectedValue;
                    }
                    if (this.cboDeliveryType.SelectedIndex > NOT_SELECTED)
                    {
                        newRow.DELIVERY_TYP_ID = (int)this.cboDeliveryType.SelectedValue;
                    }

                }
                catch
                {
                    Console.WriteLine("1100, EditZoneRow(), error");
                }

                newRow.ADDRESS = this.txtStreet.Text;
                newRow.CITY_NAME = this.txtCity.Text;
                newRow.STATE_NAME = this.txtStateProvince.Text;
                newRow.POSTAL_CODE = this.txtPostalCode.Text;
                newRow.ZONE_POSTAL_CODE_LIST = this.txtZipCodeList.Text;
                newRow.COUNTRY_NAME = this.txtCountry.Text;
                newRow.POOL_ADDRESS = this.txtPoolStreet.Text;
                newRow.POOL_CITY = this.txtPoolCity.Text;
                newRow.POOL_STATE = this.txtPoolStateProvince.Text;
                newRow.POOL_POSTAL_CODE = this.txtPoolPostalCode.Text;
                newRow.POOL_COUNTRY = this.txtPoolCountry.Text;

                // Cleared so the details follow the combo's current row again.
                _newZoneRow = null;
            }
            catch (Exception exc)
            {
                string s;

                s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorNewZone);
                Common.Log.Write(LogLevel.WARN, s, exc);
                Common.DisplayMessageBox(this, s, Text);
            }
        }

        /// <summary>
        /// Binds a zone list and the zone details to the user controls and displays all zone drawings
        /// </summary>
        private void BindControls()
        {
            try
            {
                // Order matters: old bindings go, the combo is bound, the details are bound to the
                // same table, the type selection is cleared, then the form is enabled and all
                // zones shown.
                ClearZoneDetailBindings();
                BindComboList(_zones);
                BindZoneDetails(_zones);
                // Bind the empty zone creation type.
                this.cboZoneCreationType.SelectedIndex = -1;
                EnableForm(true);
                DisplayAllZones();

                // Save and Delete wait until a zone is chosen.
                EnableOperations(false);
            }
            catch (Exception exc)
            {
                string s;

                // The bind error is logged, but the user sees the display error text.
                s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorBindData);
                Common.Log.Write(LogLevel.WARN, s, exc);
                s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDisplayZones);
                Common.DisplayMessageBox(this, s, Text);
                EnableForm(true);
            }
        }

        /// <summary>
        /// Ensures that a Zone is in the proper format prior to submitting to the 
        /// external system or database
        /// </summary>
        /// <param name="zoneRow"></param>
        /// <returns></returns>
        private bool IsRowValid(ZoneDataset.DeliveryZoneLoadRow zoneRow)
        {
            string errorMessage = string.Empty;
            // Errors left from a previous attempt are cleared so HasErrors reflects only this
            // check.
            zoneRow.ClearErrors();

            // The placeholder row passes without any check.
            if (zoneRow.DELIVERY_ZONE_ID != ALL_ZONES_ID)
            {
                // Validations being done regardless of zone type.
                if (txtZoneName.Text.Trim() == string.Empty)
                {
                    // The name is read from the box rather than the row, so the check works for
                    // new rows whose name is not bound.
                    errorMessage = Common.GetErrorDescription(
                        ClientUIError.CreateZoneErrorInvalidZoneName);
                    zoneRow.SetColumnError(_zones.DeliveryZoneLoad.DELIVERY_ZONE_NAMEColumn.ColumnName, errorMessage);
                }

                if (txtDeliveryCharge.Text.Trim() != string.Empty)
                {
                    decimal deliveryCharge;

                    // Text such as "." cannot be converted and throws into the caller's catch.
                    // Negative amounts cannot be typed, since the TextChanged handler strips the
                    // minus sign.
                    deliveryCharge = Convert.ToDecimal(txtDeliveryCharge.Text.Trim());

                    if (deliveryCharge < DELIVERY_CHARGE_ZERO)
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorDeliveryChargeLessThanZero);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.DELIVERY_CHARGESColumn.ColumnName, errorMessage);
                    }

                    // 1000 and above is rejected; 999.99 passes.
                    if (deliveryCharge >= MAX_DELIVERY_CHARGE)
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorDeliveryChargeExceedMaximum);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.DELIVERY_CHARGESColumn.ColumnName, errorMessage);
                    }
                }
                else
                {
                    errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorDeliveryChargeEmpty);
                    zoneRow.SetColumnError(_zones.DeliveryZoneLoad.DELIVERY_CHARGESColumn.ColumnName, errorMessage);
                }

                // No selected type is recorded as an error on the type description column.
                if (cboZoneCreationType.SelectedIndex == NOT_SELECTED)
                {
                    errorMessage = Common.GetErrorDescription(
                       ClientUIError.CreateZoneErrorInvalidZoneType);
                    zoneRow.SetColumnError(_zones.DeliveryZoneLoad.ZONE_TYP_DESCRIPTIONColumn.ColumnName,errorMessage);
                    cboZoneCreationType.SelectedIndex = NOT_SELECTED;
                }

                // Under AdvantagePresent a zone code is required and must not clash with another
                // zone's code.
                if (Common.Configuration.AdvantagePresent)
                {
                    // New zone and the zone code should not be blank for VIP agents and users.
                    if (txtZoneCode.Text.Trim() == string.Empty)
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidZoneCode);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.CODEColumn.ColumnName, errorMessage);
                    }

                    DataRow[] zoneRows;

                    // For address zones, map zones and zip zones with more than one code, a clash
                    // is any address or map zone, or any zip zone whose list contains a comma,
                    // with the same code; apostrophes are doubled for the filter, so O'HARE
                    // becomes 'O''HARE'.
                    if ((int)cboZoneCreationType.SelectedValue == ZONE_TYPE_ADDRESS ||
                        (int)cboZoneCreationType.SelectedValue == ZONE_TYPE_MAP ||
                        ((int)cboZoneCreationType.SelectedValue == ZONE_TYPE_ZIP &&
                            lstZipCode.Items.Count > 1))
                    {
                        string searchExpression;

                        searchExpression = "{0} = '{1}' AND ({2} = {3} OR {2} = {4} OR ({2} = {5} AND {6} LIKE '%,%'))";

                        searchExpression = string.Format(searchExpression,
                            this._zones.DeliveryZoneLoad.CODEColumn.ColumnName,
                            txtZoneCode.Text.Trim().Replace("'", "''"),
                            this._zones.DeliveryZoneLoad.ZONE_TYP_IDColumn.ColumnName,
                            ZONE_TYPE_ADDRESS, 
                            ZONE_TYPE_MAP,
                            ZONE_TYPE_ZIP,
                            this._zones.DeliveryZoneLoad.ZONE_POSTAL_CODE_LISTColumn.ColumnName);

                        zoneRows = this._zones.DeliveryZoneLoad.Select(searchExpression);

                        // && binds before ||: a new row clashes with one match, while an existing
                        // row is itself in _zones and clashes only from two. Example: saving
                        // existing zone N1 whose code no other zone uses finds one row and passes.
                        if (_newZoneRow != null && zoneRows.Length >= 1 ||
                            zoneRows.Length >= 2)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDuplicateCode);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.CODEColumn.ColumnName, errorMessage);
                        }
                    }
                    else if ((int)cboZoneCreationType.SelectedValue == ZONE_TYPE_ZIP &&
                                lstZipCode.Items.Count == 1)
                    {
                        // A zip zone with one code clashes only with a zip zone that has the same
                        // code and the same single postal code.
                        string searchExpression;

                        searchExpression = "{0} = '{1}' AND {2} = {3} AND {4} = '{5}'";

                        searchExpression = string.Format(searchExpression,
                            this._zones.DeliveryZoneLoad.CODEColumn.ColumnName,
                            txtZoneCode.Text.Trim().Replace("'", "''"),
                            this._zones.DeliveryZoneLoad.ZONE_TYP_IDColumn,
                            ZONE_TYPE_ZIP,
                            this._zones.DeliveryZoneLoad.ZONE_POSTAL_CODE_LISTColumn.ColumnName,
                            this.txtZipCodeList.Text.Trim().Replace("'", "''"));

                        zoneRows = this._zones.DeliveryZoneLoad.Select(searchExpression);

                        if (_newZoneRow != null && zoneRows.Length >= 1 ||
                            zoneRows.Length >= 2)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDuplicateCode);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.CODEColumn.ColumnName, errorMessage);
                        }
                    }
                }

                // Type-specific rules: address fields, a drawn map shape, or at least one zip
                // code.
                switch ((int)cboZoneCreationType.SelectedValue)
                {
                    case ZONE_TYPE_ADDRESS:
                        ValidateAddress(zoneRow);
                        break;

                    case ZONE_TYPE_MAP:
                        ValidateZone(zoneRow);
                        break;

                    case ZONE_TYPE_ZIP:
                        if (lstZipCode.Items.Count == 0)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorNoZipCodes);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.ZONE_POSTAL_CODE_LISTColumn.ColumnName, errorMessage);
                        }
                        break;
                }
                // Pool delivery also needs a usable pool address.
                if ((int)cboDeliveryType.SelectedValue == DELIVERY_TYPE_POOL)
                {
                    ValidatePoolAddress(zoneRow);
                }
            }

            // Errors are shown at once; the result is true only when no column error was set.
            if (zoneRow.HasErrors)
            {
                DisplayDataErrors(zoneRow);
            }
            return (!zoneRow.HasErrors);
        }

        /// <summary>
        /// Provides specific context sensitive data validation
        /// when an address type zone is being saved
        /// </summary>
        /// <param name="zoneRow"></param>
        private void ValidateAddress(ZoneDataset.DeliveryZoneLoadRow zoneRow)
        {
            string errorMessage;
            errorMessage = string.Empty;

            // The street is always required.
            if (txtStreet.Text.Trim() == string.Empty)
            {
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidStreet);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.ADDRESSColumn.ColumnName, errorMessage);
            }

            //Either City/State or PostalCode must be used but both cannot be blank
            if (txtCity.Text.Trim() == string.Empty && 
                txtStateProvince.Text.Trim() == string.Empty &&
                txtPostalCode.Text.Trim() == string.Empty)
            {
                // All of city, state and postal code empty marks all three and stops.
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidCity);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.CITY_NAMEColumn.ColumnName, errorMessage);
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidState);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.STATE_NAMEColumn.ColumnName, errorMessage);
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidPostalCode);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POSTAL_CODEColumn.ColumnName, errorMessage);
                return;
            }

            // Otherwise, when street or postal code is missing and city or state is missing, the
            // postal code is asked for if empty, else city and state. Example: city "Springfield"
            // with state and postal code empty gives a postal code error; empty street and state
            // with a postal code given gives city and state errors.
            if (txtStreet.Text.Trim() == string.Empty || txtPostalCode.Text.Trim() == string.Empty)
            {
                if ((txtCity.Text.Trim() == string.Empty) || (txtStateProvince.Text.Trim() == string.Empty))
                {
                    if (txtPostalCode.Text.Trim() == string.Empty)
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidPostalCode);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POSTAL_CODEColumn.ColumnName, errorMessage);
                    }
                    else
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidCity);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.CITY_NAMEColumn.ColumnName, errorMessage);
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidState);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.STATE_NAMEColumn.ColumnName, errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to validate an address against external web services
        /// Changes the format of the address to match the mailing address standards
        /// </summary>
        /// <returns></returns>
        private bool VerifyAddressUI(bool isPoolAddress)
        {
            // Blocks the UI thread until the verification callback fires or two minutes pass;
            // returns true when the address, verified or accepted as typed, may be saved.
            ManualResetEvent signal;
            object[] data;
            bool success;
            bool returnValue = false;
            AsynchronousCallback callback;
            // Address is a value type filled field by field; latitude and longitude start empty.
            Address address;
            if (isPoolAddress)
            {
                signal = _verifyPoolAddressSignal;
                callback = new AsynchronousCallback(this.VerifyPoolAddressCallback);
                address.Address1 = txtPoolStreet.Text;
                address.City = txtPoolCity.Text;
                address.State = txtPoolStateProvince.Text;
                address.PostalCode = txtPoolPostalCode.Text;
                address.Country = txtPoolCountry.Text;
                address.Latitude = string.Empty;
                address.Longitude = string.Empty;
            }
            else
            {
                signal = _verifyAddressSignal;
                callback = new AsynchronousCallback(this.VerifyAddressCallback);
                address.Address1 = txtStreet.Text;
                address.City = txtCity.Text;
                address.State = txtStateProvince.Text;
                address.PostalCode = txtPostalCode.Text;
                address.Country = txtCountry.Text;
                address.Latitude = string.Empty;
                address.Longitude = string.Empty;
            }  

            // Reset first so a Set left from an earlier verification is not taken as this reply.
            signal.Reset();
            this._addressWorker.VerifyAddress(address, this, callback);

            // When closing, nothing is waited for and false is returned.
            if (!this._closing)
            {
                // Waits up to 120000 ms; a timeout falls to the unknown-error branch and returns
                // false.
                if (signal.WaitOne(120000 /*120 secs*/, true))
                {
                    if (isPoolAddress)
                    {
                        data = this._verifyPoolAddressData;
                        success = this._verifyPoolAddressSuccess;
                    }
                    else
                    {
                        data = this._verifyAddressData;
                        success = this._verifyAddressSuccess;
                    }

                    try
                    {
                        // A failed call passes null, so LoadAddress reports verification as
                        // unavailable; a success with no data passes an empty result, which is
                        // reported as a failed match.
                        if (!success)
                        {
                            returnValue = LoadAddress(null, isPoolAddress);
                        }
                        else if (data != null)
                        {
                            returnValue = LoadAddress(data[0], isPoolAddress);
                        }
                        else
                        {
                            CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult addressResult =
                                new CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult();
                            returnValue = LoadAddress(addressResult, isPoolAddress);
                        }
                    }
                    catch (Exception exc)
                    {
                        string errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                        Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                        Common.DisplayMessageBox(this, errorMessage, Text);
                    }
                }
                else
                {
                    string errorMessage;
                    errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                    Common.Log.Write(LogLevel.WARN, errorMessage);
                    Common.DisplayMessageBox(this, errorMessage, Text);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Applies ValidateAddress's rules to the pool boxes, setting errors on the POOL_ columns.
        /// </summary>
        private void ValidatePoolAddress(ZoneDataset.DeliveryZoneLoadRow zoneRow)
        {
            string errorMessage;
            errorMessage = string.Empty;

            if (txtPoolStreet.Text.Trim() == string.Empty)
            {
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidPoolStreet);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_ADDRESSColumn.ColumnName, errorMessage);
            }

            //Either City/State or PostalCode must be used but both cannot be blank
            if (txtPoolCity.Text.Trim() == string.Empty &&
                    txtPoolStateProvince.Text.Trim() == string.Empty &&
                    txtPoolPostalCode.Text.Trim() == string.Empty)
            {
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidPoolCity);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_CITYColumn.ColumnName, errorMessage);
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidPoolState);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_STATEColumn.ColumnName, errorMessage);
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidPoolPostalCode);
                zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_POSTAL_CODEColumn.ColumnName, errorMessage);
                return;
            }

            if (txtPoolStreet.Text.Trim() == string.Empty || txtPoolPostalCode.Text.Trim() == string.Empty)
            {
                if ((txtPoolCity.Text.Trim() == string.Empty) || (txtPoolStateProvince.Text.Trim() == string.Empty))
                {
                    if (txtPoolPostalCode.Text.Trim() == string.Empty)
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidPoolPostalCode);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_POSTAL_CODEColumn.ColumnName, errorMessage);
                    }
                    else
                    {
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidPoolCity);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_CITYColumn.ColumnName, errorMessage);
                        errorMessage = Common.GetErrorDescription(
                            ClientUIError.CreateZoneErrorInvalidPoolState);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.POOL_STATEColumn.ColumnName, errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Asyncronous callback for loading the postal codes.
        /// </summary>
        /// <param name="data">Array list of Postal Codes.</param>
        private void LoadPostalcodes(object data)
        {
            // Receives the candidate codes for the typed zip, as an ArrayList.
            bool bRet = true;
            string message = string.Empty;
            string strZip = string.Empty;
            ArrayList postalCodeArrayList = (ArrayList)data;
            PostalCodeSelectorUI myPostalCodeSelectorUI = new PostalCodeSelectorUI();

            if (postalCodeArrayList.Count > 0)
            {
                Common.Log.Write(LogLevel.DEBUG, "AddressVerificationWorker: Calling the PopulateListWithPostalCode() method of the Address Verification Worker Class.");
                myPostalCodeSelectorUI.PopulateListWithPostalCode(postalCodeArrayList);
            }

            // The selector dialog is shown only for more than one candidate; with exactly one,
            // SelectedPostalCode is read straight after populating.
            if (postalCodeArrayList.Count > 1)
            {
                myPostalCodeSelectorUI.ShowDialog(this);
            }

            strZip = myPostalCodeSelectorUI.SelectedPostalCode;

            // No code chosen: the user may add the typed code unverified (default No); Yes adds it
            // with a warning on the list and returns, No puts an error on the entry box.
            if (strZip == null || strZip == string.Empty)
            {
                message = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorZipVerificationFailedMsg);
                DialogResult result;
                if (this.InvokeRequired)
                {
                    result = (DialogResult)this.Invoke(new DelegateModalButtonMessageBox(Common.DisplayMessageBox),
                        new object[] { this, message, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 });
                }
                else
                {
                    result = Common.DisplayMessageBox(this, message, Text, MessageBoxButtons.YesNo, 
                         MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                }
                if (result == DialogResult.Yes)
                {
                    message = Common.GetErrorDescription(
                        ClientUIError.CreateZoneErrorContinueUnverifiedZip);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new SetError(this.SetZipListError), new object[] { message, string.Empty });
                    }
                    else
                    {
                        this.SetZipListError(message, string.Empty);
                    }

                    if (this.InvokeRequired)
                    {
                        this.Invoke(new SetError(this.AddZipCode),
                            new object[] { this.txtZipCode.Text, string.Empty });
                    }
                    else
                    {
                        this.AddZipCode(this.txtZipCode.Text, string.Empty);
                    }
                    return;
                }
                else
                {
                    message = Common.GetErrorDescription(
                        ClientUIError.CreateZoneErrorZipVerificationFailed);
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new SetError(this.SetZipError), new object[] { message, string.Empty });
                    }
                    else
                    {
                        this.SetZipError(message, string.Empty);
                    }
                    bRet = false;
                }
            }
            else
            {
                // The chosen code replaces the typed text before it is added.
                this.txtZipCode.Text = strZip;
            }

            // Adding clears the entry box and pushes the list into the bound row.
            if (bRet)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new SetError(this.AddZipCode),
                        new object[] { this.txtZipCode.Text, string.Empty });
                }
                else
                {
                    this.AddZipCode(this.txtZipCode.Text, string.Empty);
                }
            }
        }

        /// <summary>
        /// Loads the Verified Address rtruned from ACS
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private bool LoadAddress(object data, bool isPoolAddress)
        {
            // Turns a verification result into row values, writing into _newZoneRow, so that field
            // must be set.
            bool returnValue = false;

            CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult addressResult =
                new CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult();
            // A new Address has null fields, so with no match the Address1 test below fails.
            Address address = new Address();

            if (data != null)
            {
                addressResult = (CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressResult)data;
            }

            // With matches, the dialog is shown only for Probable and MostProbable; for any other
            // status the selected address is read without showing it.
            if (addressResult.AddressMatched != null)
            {
                AddressVerificationUI addressBox =
                    new AddressVerificationUI(addressResult.AddressMatched[0]);
                addressBox.PopulateGridWithAddress(addressResult);

                if (addressResult.MatchStatus == CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressMatchStatus.Probable ||
                    addressResult.MatchStatus == CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.AddressMatchStatus.MostProbable)
                {
                    addressBox.ShowDialog(this);
                }

                address = addressBox.SelectedAddress;
            }

            // A chosen address is written to the main or pool columns with its verified flag set
            // to 1, and the row's edit is ended.
            if (address.Address1 != null && address.Address1 != string.Empty)
            {
                if (isPoolAddress)
                {
                    _newZoneRow.POOL_ADDRESS = address.Address1;
                    _newZoneRow.POOL_CITY = address.City;
                    _newZoneRow.POOL_STATE = address.State;
                    _newZoneRow.POOL_POSTAL_CODE = address.PostalCode;
                    _newZoneRow.POOL_COUNTRY = address.Country;
                    _newZoneRow.POOL_LATITUDE = address.Latitude;
                    _newZoneRow.POOL_LONGITUDE = address.Longitude;
                    _newZoneRow.POOL_VERIFIED_IND = 1;

                }
                else
                {
                    _newZoneRow.ADDRESS = address.Address1;
                    _newZoneRow.CITY_NAME = address.City;
                    _newZoneRow.STATE_NAME = address.State;
                    _newZoneRow.POSTAL_CODE = address.PostalCode;
                    _newZoneRow.COUNTRY_NAME = address.Country;
                    _newZoneRow.LATITUDE = address.Latitude;
                    _newZoneRow.LONGITUDE = address.Longitude;
                    _newZoneRow.VERIFIED_IND = 1;
                }
                _newZoneRow.EndEdit();
                returnValue = true;
            }
            else
            {
                ClientUIError error;
                // No result at all means verification was unavailable; a result without a chosen
                // address means no match, worded for the pool or the main address.
                if (data == null)
                {
                    error = ClientUIError.AddressVerificationBroken;
                }
                else
                {
                    error = (isPoolAddress ? ClientUIError.CreateZoneErrorPoolAddressVerificationFailedMsg :
                        ClientUIError.CreateZoneErrorAddressVerificationFailedMsg);
                }
                string message = Common.GetErrorDescription(error);

                DialogResult result = Common.DisplayMessageBox(this, message, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                // Yes keeps the address as typed, with its verified flag (VERIFIED_IND or
                // POOL_VERIFIED_IND) 0, and returns true. No returns false, and cmdSave then shows
                // the address tab.
                if (result == DialogResult.Yes)
                {
                    if (_newZoneRow.IsCOUNTRY_NAMENull())
                    {
                        _newZoneRow.COUNTRY_NAME = string.Empty;
                    }
                    
                    if (isPoolAddress)
                        _newZoneRow.POOL_VERIFIED_IND = 0;
                    else
                        _newZoneRow.VERIFIED_IND = 0;
                    returnValue = true;
                    _newZoneRow.EndEdit();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Method to handle the asynchronous call back for VerifyAddress.
        /// </summary>
        /// <param name="success"></param>
        /// <param name="error"></param>
        /// <param name="data"></param>
        private void VerifyAddressCallback(bool success, AsynchronousError error, params object[] data)
        {
            // The results are stored before Set, so the thread waiting in VerifyAddressUI reads
            // complete values once it wakes.
            this._verifyAddressSuccess = success;
            this._verifyAddressData = data;
            this._verifyAddressError = error;
            this._verifyAddressSignal.Set();
        }

        /// <summary>
        /// Pool twin of VerifyAddressCallback, filling the pool result fields and signal.
        /// </summary>
        private void VerifyPoolAddressCallback(bool success, AsynchronousError error, params object[] data)
        {
            this._verifyPoolAddressSuccess = success;
            this._verifyPoolAddressData = data;
            this._verifyPoolAddressError = error;
            this._verifyPoolAddressSignal.Set();
        }

        /// <summary>
        /// Asynchronous call back method for VerifyPostalCode.
        /// </summary>
        /// <param name="success">Defines whether the operation is successfull or not</param>
        /// <param name="error">Error object that is being passed in the case of error. 
        /// This would be null in case of success</param>
        /// <param name="data">System Collection that contains the list of postal codes returned from the operation</param>
        private void VerifyPostalCodeCallback(bool success, AsynchronousError error, params object[] data)
        {
            string strMessage;
            loadDataDelegate d;

            try
            {
                if (!this._closing)
                {
                    if (success)
                    {
                        // Off the UI thread with data, LoadPostalcodes is marshalled with the
                        // first item; otherwise it is called directly, and null data becomes an
                        // empty list, which leads to the unverified-code prompt.
                        if (this.InvokeRequired && data != null)
                        {

                            d = new loadDataDelegate(this.LoadPostalcodes);
                            this.Invoke(d, new object[] { data[0] });
                        }
                        else
                        {
                            if (data == null)
                            {
                                System.Collections.ArrayList postalCodeCollection = new System.Collections.ArrayList();
                                LoadPostalcodes(postalCodeCollection);
                            }
                            else
                            {
                                LoadPostalcodes(data[0]);
                            }
                        }
                    }
                    else
                    {
                        // On failure the error's own description is logged and shown.
                        Common.Log.Write(LogLevel.WARN, error.Description);
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                                new object[]{this, error.Description, Text});
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, error.Description, Text);
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                strMessage = Common.GetErrorDescription(
                    ClientUIError.AddressVerificationErrorVerifyAddress);
                Common.Log.Write(LogLevel.WARN, strMessage, mex);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, strMessage, Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, Text);
                }
            }
            catch (Exception exc)
            {
                strMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, strMessage, exc);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, strMessage, Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, strMessage, Text);
                }
            }
        }

        /// <summary>
        /// Asynchronous call back method for LoadStore.
        /// </summary>
        /// <param name="success">Defines whether the operation is successfull or not</param>
        /// <param name="error">Error object that is being passed in the case of error. 
        /// This would be null in case of success</param>
        /// <param name="data">DataSet that contains the store information returned from the operation.</param>
        private void LoadStoreCallback(bool success, AsynchronousError error, params object[] data)
        {
            string message;
            zoomToStoreDelegate d;

            try
            {
                if (!this._closing)
                {
                    if (success)
                    {
                        // ZoomToStore runs on the UI thread; it caches the store and moves the
                        // map.
                        if (this.InvokeRequired)
                        {
                            d = new zoomToStoreDelegate(this.ZoomToStore);
                            this.Invoke(d, new object[] { (StoreDetailsDataset)data[0] });
                        }
                        else
                        {
                            ZoomToStore((StoreDetailsDataset)data[0]);
                        }
                    }
                    else
                    {
                        // A failed store load shows the store origin error and re-enables the
                        // form; the zone load carries on separately.
                        Common.Log.Write(LogLevel.WARN, error.Description);
                        message = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadStoreOrigin);
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox), 
                                new object[] { this, message, Text });
                            this.Invoke(new EnableControlsDelegate(EnableForm), 
                                new object[] { true });
                        }
                        else
                        {
                            Common.DisplayMessageBox(this, message, Text);
                            EnableForm(true);
                        }
                    }
                }
            }
            catch (MercuryException mex)
            {
                message = Common.GetErrorDescription(ClientUIError.RoutesInProgessErrorLoadStoreOrigin);
                Common.Log.Write(LogLevel.WARN, message, mex);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, message, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), 
                        new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, message, Text);
                    EnableForm(true);
                }
            }
            catch (Exception exc)
            {
                message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, message, exc);
                if (this.InvokeRequired)
                {
                    this.Invoke(new DelegateMessageBox(Common.DisplayMessageBox),
                        new object[] { this, message, Text });
                    this.Invoke(new EnableControlsDelegate(EnableForm), 
                        new object[] { true });
                }
                else
                {
                    Common.DisplayMessageBox(this, message, Text);
                    EnableForm(true);
                }
            }
        }

        /// <summary>
        /// Provides specific context sensitive data validation
        /// when a zone type zone is being saved
        /// </summary>
        /// <param name="zoneRow"></param>
        private void ValidateZone(ZoneDataset.DeliveryZoneLoadRow zoneRow)
        {
            string errorMessage;
            errorMessage = string.Empty;

            // Checks the shapes on the map for a map zone and, for exactly one new freeform shape,
            // stores its MIF and MID text and its color on the row.
            MapPoint.Shape shape = null;
            ArrayList shapes = new ArrayList();
            int nameEmptyCount = 0;
            // Shapes with an empty name are new drawings, since the selection handler blanks the
            // name of any selected shape; other names are read as zone ids.
            foreach (MapPoint.Shape tempShape in axMappoint.ActiveMap.Shapes)
            {
                shape = tempShape;
                if (shape.Name.Trim().Equals(string.Empty))
                {
                    nameEmptyCount++;
                }
                if (shape.Name != "")
                {
                    shapes.Add(System.Convert.ToInt32(shape.Name));
                }
            }
            // Marks whether a shape named with this zone's id is still on the map.
            bool isZoneIdSame = false;
            int currentZoneId = zoneRow.DELIVERY_ZONE_ID;
            foreach (int tempId in shapes)
            {
                if (currentZoneId == tempId)
                {
                    isZoneIdSame = true;
                }
            }

            // No new drawing on the map.
            if (nameEmptyCount == 0)
            {
                // Without a new drawing the zone must already have its shape; a new row has id
                // NEW_ZONE_ID, so it needs a drawing.
                if (!isZoneIdSame)
                {
                    errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMissingDrawing);
                    zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                    MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneErrorMissingDrawing), "Error Saving Zone",
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            else
            {
                StringBuilder tempBuilder = null;
                string tempStr = string.Empty;

                // Exactly one new drawing.
                if (nameEmptyCount == 1)
                {
                    // If the object type is text box show an error.
                    if (shape.Type == GeoShapeType.geoTextBox)
                    {
                        // The type tested is that of the last shape in the loop; a text box is
                        // refused as a zone.
                        errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMapTypeTextBox);
                        zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                        MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneWrongTool), "Error Saving Zone",
                            MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // Lines and auto shapes (rectangle, oval, radius) are not regions.
                    if (shape.Type == GeoShapeType.geoAutoShape ||
                        shape.Type == GeoShapeType.geoLine)
                    {
                        // Lines, ovals, circles and rectangles are not accepted as zone outlines;
                        // each sets an error on MIF_CONTENTS and shows the wrong-tool message.
                        if (shape.Type == GeoShapeType.geoLine)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMapTypeLine);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                            MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneWrongTool), "Error Saving Zone",
                                MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        if (shape.AutoShapeType == GeoAutoShapeType.geoShapeOval)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMapTypeOval);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                            MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneWrongTool), "Error Saving Zone",
                                MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        }

                        if (shape.AutoShapeType == GeoAutoShapeType.geoShapeRadius)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMapTypeCircle);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                            MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneWrongTool), "Error Saving Zone",
                                MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        }                        
                       
                        if (shape.AutoShapeType == GeoAutoShapeType.geoShapeRectangle)
                        {
                            errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMapTypeRectangle);
                            zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                            MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneWrongTool), "Error Saving Zone",
                                MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                    else
                    {
                        int foreColor = 0;

                        // The fill color is taken only when the fill is visible; otherwise 0 is
                        // stored.
                        if (shape.Fill.Visible)
                        {
                            foreColor = shape.Fill.ForeColor;
                        }
                        // Finds the first unnamed shape, which is the new drawing the MIF is
                        // generated from.
                        foreach (MapPoint.Shape tempShape in axMappoint.ActiveMap.Shapes)
                        {
                            shape = tempShape;
                            if (shape.Name.Trim().Equals(string.Empty))
                            {
                                break;
                            }
                        }

                        // The helper returns the MIF text in a builder and the MID text as a
                        // string; both go to the row with the color.
                        this._mapHelper.GenerateMIF(shape, out tempBuilder, out tempStr);

                        zoneRow.MIF_CONTENTS = tempBuilder.ToString();
                        zoneRow.MID_CONTENTS = tempStr;
                        zoneRow.ZONE_COLOR = foreColor;

                        return;
                    }
                }
                else if (nameEmptyCount > 1)
                {
                    // More than one new drawing cannot be resolved to one zone and is refused.
                    errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMultipleDrawing);
                    zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                    MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneErrorMultipleDrawing), "Error Saving Zone",
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }
                else if (nameEmptyCount == 0)
                {
                    errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorMissingDrawing);
                    zoneRow.SetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName, errorMessage);
                    MercuryMessageBox.Show(Common.GetErrorDescription(ClientUIError.CreateZoneErrorMissingDrawing), "Error Saving Zone",
                        MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
        }

        /// <summary>
        /// Validates postal codes prior to adding the user selected postal code to the list
        /// </summary>
        private void VerifyZip()
        {
            string errorMessage = string.Empty;

            // At least three trimmed characters are needed; the country comes from the address
            // tab's country box, and the reply arrives in VerifyPostalCodeCallback.
            if (this.txtZipCode.Text.Trim().Length >= 3)
            {
                try
                {
                    this._addressWorker.VerifyPostalCode(this.txtZipCode.Text, this.txtCountry.Text, 
                        this, new AsynchronousCallback(VerifyPostalCodeCallback));
                }
                catch (Exception exc)
                {
                    string s;

                    s = Common.GetErrorDescription(ClientUIError.CreateZoneErrorValidateZone);
                    Common.Log.Write(LogLevel.WARN, s, exc);
                    Common.DisplayMessageBox(this, s, Text);
                }
            }
            else
            {
                errorMessage = Common.GetErrorDescription(
                    ClientUIError.CreateZoneErrorInvalidZipForVerification);
                this.zoneError.SetError(this.txtZipCode, errorMessage);
            }
        }

        /// <summary>
        /// Displays error messages in the proper fields in the user interface
        /// </summary>
        /// <param name="zoneRow"></param>
        private void DisplayDataErrors(ZoneDataset.DeliveryZoneLoadRow zoneRow)
        {
            // Copies each column error onto its control; an empty error string clears the icon, so
            // controls without errors are reset too.
            this.zoneError.SetError(txtZoneName,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.DELIVERY_ZONE_NAMEColumn.ColumnName));
            this.zoneError.SetError(txtZoneCode,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.CODEColumn.ColumnName));
            this.zoneError.SetError(txtDeliveryCharge,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.DELIVERY_CHARGESColumn.ColumnName));
            this.zoneError.SetError(cboZoneCreationType,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.ZONE_TYP_DESCRIPTIONColumn.ColumnName));
            this.zoneError.SetError(txtStreet,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.ADDRESSColumn.ColumnName));
            this.zoneError.SetError(txtCity,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.CITY_NAMEColumn.ColumnName));
            this.zoneError.SetError(txtStateProvince,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.STATE_NAMEColumn.ColumnName));
            this.zoneError.SetError(txtPostalCode,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.POSTAL_CODEColumn.ColumnName));
            this.zoneError.SetError(txtCountry,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.COUNTRY_NAMEColumn.ColumnName));
            this.zoneError.SetError(lstZipCode,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.ZONE_POSTAL_CODE_LISTColumn.ColumnName));
            this.zoneError.SetError(cmdSave,
                zoneRow.GetColumnError(_zones.DeliveryZoneLoad.MIF_CONTENTSColumn.ColumnName));
            this.zoneError.SetError(this.txtStreet,
                zoneRow.GetColumnError(this._zones.DeliveryZoneLoad.ADDRESSColumn.ColumnName));
            this.zoneError.SetError(this.txtPoolStreet,
                zoneRow.GetColumnError(this._zones.DeliveryZoneLoad.POOL_ADDRESSColumn.ColumnName));
            this.zoneError.SetError(this.txtPoolCity,
                zoneRow.GetColumnError(this._zones.DeliveryZoneLoad.POOL_CITYColumn.ColumnName));
            this.zoneError.SetError(this.txtPoolStateProvince,
                zoneRow.GetColumnError(this._zones.DeliveryZoneLoad.POOL_STATEColumn.ColumnName));
            this.zoneError.SetError(this.txtPoolPostalCode,
                zoneRow.GetColumnError(this._zones.DeliveryZoneLoad.POOL_POSTAL_CODEColumn.ColumnName));
            this.zoneError.SetError(this.txtCountry,
                zoneRow.GetColumnError(this._zones.DeliveryZoneLoad.POOL_COUNTRYColumn.ColumnName));

            // With pool delivery, the tab holding the first error is brought forward, checked in
            // the order address, zip, pool address.
            if (cboDeliveryType.SelectedValue != null && (int)cboDeliveryType.SelectedValue == DELIVERY_TYPE_POOL)
            {
                if (zoneError.GetError(this.txtStreet) != string.Empty ||
                    zoneError.GetError(this.txtCity) != string.Empty ||
                    zoneError.GetError(this.txtStateProvince) != string.Empty ||
                    zoneError.GetError(this.txtPostalCode) != string.Empty ||
                    zoneError.GetError(this.txtCountry) != string.Empty)
                {
                    this.tabZoneInfo.SelectedTab = this.tpgAddress;
                }
                else if (zoneError.GetError(this.lstZipCode) != string.Empty)
                {
                    this.tabZoneInfo.SelectedTab = this.tpgZip;
                }
                else if (zoneError.GetError(this.txtPoolStreet) != string.Empty ||
                    zoneError.GetError(this.txtPoolCity) != string.Empty ||
                    zoneError.GetError(this.txtPoolStateProvince) != string.Empty ||
                    zoneError.GetError(this.txtPoolPostalCode) != string.Empty ||
                    zoneError.GetError(this.txtPoolCountry) != string.Empty)
                {
                    this.tabZoneInfo.SelectedTab = this.tpgPoolAddress;
                }
            }
        }

        /// <summary>
        /// Ensures the error provider does not have any error indicators
        /// set prior to proceding with any operation
        /// </summary>
        private void ClearDataErrors()
        {
            // Also clears the zip entry box and the tax and delivery type combos, which
            // DisplayDataErrors does not set.
            this.zoneError.SetError(txtZoneName, string.Empty);
            this.zoneError.SetError(txtZoneCode, string.Empty);
            this.zoneError.SetError(txtDeliveryCharge, string.Empty);
            this.zoneError.SetError(cboZoneCreationType, string.Empty);
            this.zoneError.SetError(txtStreet, string.Empty);
            this.zoneError.SetError(txtCity, string.Empty);
            this.zoneError.SetError(txtStateProvince, string.Empty);
            this.zoneError.SetError(txtPostalCode, string.Empty);
            this.zoneError.SetError(txtCountry, string.Empty);
            this.zoneError.SetError(lstZipCode, string.Empty);
            this.zoneError.SetError(cmdSave, string.Empty);
            this.zoneError.SetError(this.txtZipCode, string.Empty);
            this.zoneError.SetError(this.cboDeliveryTaxCode, string.Empty);
            this.zoneError.SetError(this.cboDeliveryType, string.Empty);
            this.zoneError.SetError(this.txtPoolStreet, string.Empty);
            this.zoneError.SetError(this.txtPoolCity, string.Empty);
            this.zoneError.SetError(this.txtPoolStateProvince, string.Empty);
            this.zoneError.SetError(this.txtPoolPostalCode, string.Empty);
            this.zoneError.SetError(this.txtPoolCountry, string.Empty);
        }

        /// <summary>
        /// Disables and Enables the form while it is processing
        /// </summary>
        /// <param name="enable"></param>
        private void EnableForm(bool enable)
        {
            // Only the details group and the button panel are switched; the map stays usable while
            // work is in progress.
            this.grpZoneDetails.Enabled = enable;
            this.pnlZoneDetailsBottom.Enabled = enable;

            if (enable)
            {
                this.Cursor = Cursors.Default;
                this.grpZoneDetails.Cursor = Cursors.Default;
                this.pnlZoneDetailsBottom.Cursor = Cursors.Default;
            }
            else
            {
                this.Cursor = Cursors.WaitCursor;
                this.grpZoneDetails.Cursor = Cursors.WaitCursor;
                this.pnlZoneDetailsBottom.Cursor = Cursors.WaitCursor;
            }
        }
        
        /// <summary>
        /// Enables or disables operations such as save and delete based on the zone selection
        /// </summary>
        /// <param name="enable"></param>
        private void EnableOperations(bool enable)
        {
            // Save and Delete always change together.
            this.cmdSave.Enabled = enable;
            this.cmdDelete.Enabled = enable;
        }

        private void SaveZone(ZoneDataset.DeliveryZoneLoadRow currentZone)
        {
            bool reEnable = false;

            try
            {
                // The type handler is detached while the row is copied and reattached in finally
                // only if it was removed.
                this.cboZoneCreationType.SelectedIndexChanged -=
                    new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                reEnable = true;

                ZoneDataset tempDataset = new ZoneDataset();
                // Namespaces are aligned so Merge lands the row in the temp set's zone table;
                // Merge keeps the row's state, Added for a new zone and Modified for an edited
                // one, so the worker gets one insert or update.
                currentZone.Table.Namespace = tempDataset.Namespace;
                tempDataset.Merge(new DataRow[]{currentZone});
                // Errors are cleared on the source row after the copy.
                currentZone.ClearErrors();

                // Delivery DB
                Common.Log.Write(LogLevel.DEBUG, "CreateZoneUI: Calling the SaveZone method in Zone Creation Worker...");
                ZoneCreationWorker w = new ZoneCreationWorker();
                // Asynchronous; SaveZoneCallback re-enables the form.
                w.SaveZone(tempDataset, false, new AsynchronousCallback(SaveZoneCallback));
            }
            finally
            {
                if (reEnable)
                {
                    this.cboZoneCreationType.SelectedIndexChanged +=
                        new EventHandler(this.cboZoneCreationType_SelectedIndexChanged);
                }
            }
        }

        /// <summary>
        /// Sets data errors for a row
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="error"></param>
        private void SetDataError(string columnName, string error)
        {
            // Needs _newZoneRow to be set; the error is shown at once.
            _newZoneRow.SetColumnError(columnName,error);
            DisplayDataErrors(_newZoneRow);
        }

        /// <summary>
        /// Sets the error message in the zip code error provider.
        /// </summary>
        /// <param name="error"></param>
        private void SetZipError(string error, string dummy)
        {
            // The second parameter is unused; it lets this method match the SetError delegate so
            // it can be invoked across threads.
            this.zoneError.SetError(this.txtZipCode, error);
        }

        /// <summary>
        /// Sets the error message in the zip code list error provider.
        /// </summary>
        /// <param name="error"></param>
        private void SetZipListError(string error, string dummy)
        {
            // Same delegate shape as SetZipError, for the list's icon.
            this.zoneError.SetError(this.lstZipCode, error);
        }

        /// <summary>
        /// Adds the zip code to the list
        /// </summary>
        /// <param name="zipCode"></param>
        private void AddZipCode(string zipCode, string dummy)
        {
            // Exact-match duplicate test; for example adding "60602" to "60601,60602" changes
            // nothing, though the entry box is still cleared.
            bool uniqueZipCode = true;
            string[] zips = txtZipCodeList.Text.Split(ZIP_CODE_DELIMITER.ToCharArray());

            foreach (string zip in zips)
            {
                if (zip == zipCode)
                {
                    uniqueZipCode = false;
                    break;
                }
            }

            if (uniqueZipCode)
            {
                if (zipCode.Trim() != string.Empty)
                {
                    // Appends delimiter and code; from an empty list this gives ",60601", whose
                    // leading comma cmdSave_Click removes.
                    this.txtZipCodeList.Text = this.txtZipCodeList.Text + ZIP_CODE_DELIMITER +
                        zipCode;
                }
                else
                {
                    this.txtZipCodeList.Text = zipCode;
                }
            }

            this.txtZipCode.Text = string.Empty;
            // Ends the pending edit so the new list text reaches the bound row: the new row's
            // PropertyManager, or the combo's current row.
            if(_newZoneRow != null)
            {
                this.txtZoneCode.BindingContext[_newZoneRow].EndCurrentEdit();
            }
            else
            {
                CurrencyManager currencyManager = (CurrencyManager)this.cboZone.BindingContext[_zones.DeliveryZoneLoad];
                DataRowView dataView = (DataRowView)currencyManager.Current;
                ZoneDataset.DeliveryZoneLoadRow currentZone = (ZoneDataset.DeliveryZoneLoadRow)dataView.Row;
                this.txtZoneCode.BindingContext[currentZone].EndCurrentEdit();
            }
        }

        /// <summary>
        /// This method will check for the Canadian zip codes.
        /// </summary>
        /// <param name="postalCode"></param>
        /// <returns></returns>
        private bool IsCanadianPostalCode(string postalCode)
        {
            // Canada/US zipcode check.
            bool IsCanadianPostalCodeBool = false;

            int i = 0;
            // Accepts six or seven characters in the pattern non-digit, digit, non-digit, optional
            // space, digit, non-digit, digit. Example: "K1A 0B1" and "K1A0B1" pass; "60601" fails
            // on length; "K1A-0B1" fails because '-' is neither a space nor a digit.
            if (postalCode.Length == 6 || postalCode.Length == 7)
            {
                if (!(postalCode[0] <= '9' && postalCode[0] >= '0'))
                {
                    if (postalCode[1] <= '9' && postalCode[1] >= '0')
                    {
                        if (!(postalCode[2] <= '9' && postalCode[2] >= '0'))
                        {
                            if (postalCode[3] == ' ')
                            {
                                // A space at index 3 shifts the last three checks one place to the
                                // right.
                                i = 1;
                            }

                            if (postalCode[3 + i] <= '9' && postalCode[3 + i] >= '0')
                            {
                                if (!(postalCode[4 + i] <= '9' && postalCode[4 + i] >= '0'))
                                {
                                    if (postalCode[5 + i] <= '9' && postalCode[5 + i] >= '0')
                                    {
                                        IsCanadianPostalCodeBool = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return (IsCanadianPostalCodeBool);
        }

        /// <summary>
        /// An empty charge goes into the row as 0, as in EditZoneRow: Mono's binding keeps the focus in
        /// a box whose text the row cannot take (.NET lets it go), so IsRowValid, which reads the box,
        /// could not report the missing charge. The new zone's typed row refuses DBNull.
        /// </summary>
        private void txtDeliveryCharge_Parse(object sender, ConvertEventArgs e)
        {
            if (e.Value.ToString().Trim() == string.Empty)
                e.Value = DELIVERY_CHARGE_ZERO;
        }

        /// <summary>
        /// Event Handler to check for the input for the Delivery Charge text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDeliveryCharge_TextChanged(object sender, EventArgs e)
        {
            // Filters the typed charge: every assignment to Text raises this handler again, so one
            // bad character is cut per pass until the text is clean.
            char tempChar;
            bool nextCharacterIsDot;
            string tempStr, inputString, amountAfterDecimal;
            int decimalIndex, index;
            string errorMessage;

            try
            {
                nextCharacterIsDot = false;
                tempStr = this.txtDeliveryCharge.Text.Trim();
                inputString = this.txtDeliveryCharge.Text.Trim();
                amountAfterDecimal = string.Empty;
                // Digits after the last dot are measured; more than two cut the final character.
                // Example: "1.234" becomes "1.23".
                decimalIndex = this.txtDeliveryCharge.Text.Trim().IndexOf('.');

                if (decimalIndex > -1)
                {
                    amountAfterDecimal = inputString.Substring(
                        this.txtDeliveryCharge.Text.Trim().LastIndexOf('.') + 1);
                }

                for (index = 0; index <= tempStr.Length - 1; index++)
                {
                    tempChar = tempStr[index];
                    if (tempStr[index].ToString() == ".")
                    {
                        if (nextCharacterIsDot)
                        {
                            tempStr.Remove(index, 1);
                            this.txtDeliveryCharge.Text = tempStr.Remove(index, 1).ToString();
                        }
                        nextCharacterIsDot = true;
                    }
                    else
                    {
                        // Any non-digit other than the first dot is removed, so "-5" becomes "5"
                        // and "1.2.3" loses its second dot.
                        if (!char.IsDigit(tempChar))
                        {
                            tempStr.Remove(index, 1);
                            this.txtDeliveryCharge.Text = tempStr.Remove(index, 1).ToString();
                        }
                    }

                    if (amountAfterDecimal.Length > 2)
                    {
                        this.txtDeliveryCharge.Text = tempStr.Substring(0, tempStr.Length - 1);
                    }
                }
            }
            catch (Exception exc)
            {
                errorMessage = Common.GetErrorDescription(ClientUIError.CreateZoneErrorValidateZone);
                Common.Log.Write(LogLevel.WARN, errorMessage, exc);
                Common.DisplayMessageBox(this,errorMessage, Text);
            }
        }

        /// <summary>
        /// This will be used to clear all the new shapes to empty name.
        /// MapPoint triggeres selection change event when ever a new shape is drawn. Associating this event
        /// to append a name to the shape.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void axMappoint_SelectionChange(object sender, AxMapPoint._IMappointCtrlEvents_SelectionChangeEvent e)
        {
            try
            {
                // Any shape that gets selected, an already drawn zone shape included, loses its
                // name, so ValidateZone then counts it as a new drawing.
                if (e.pNewSelection is Shape)
                {
                    Shape shape = (MapPoint.Shape)e.pNewSelection;
                    shape.Name = "";
                }
            }
            catch (Exception exc)
            {
                Common.Log.Write(LogLevel.WARN, exc);
            }
        }

        /// <summary>
        /// Callback function that will be used to set the value in the delegate zoomToStoreCallback
        /// </summary>
        /// <param name="storeData"></param>
        private void ZoomToStore(StoreDetailsDataset storeData)
        {
            // Default search when the store has no row or no usable location field.
            string searchText = "Chicago";

            if (storeData.DeliveryStoreDetailsLoad.Rows.Count > 0)
            {
                // Cached only when a row exists; PopulateZones needs it for the pushpin.
                _mainStoreDetails = storeData;

                StoreDetailsDataset.DeliveryStoreDetailsLoadRow storeRow = 
                    (StoreDetailsDataset.DeliveryStoreDetailsLoadRow)storeData.DeliveryStoreDetailsLoad.Rows[0];

                // Postal code, then state, then city; for example no postal code and state "IL"
                // searches "IL".
                if (!storeRow.POSTAL_CODE.Trim().Equals(string.Empty))
                {
                    searchText = storeRow.POSTAL_CODE;
                }
                else if (!storeRow.STATE_NAME.Trim().Equals(string.Empty))
                {
                    searchText = storeRow.STATE_NAME;
                }
                else if (!storeRow.CITY_NAME.Trim().Equals(string.Empty))
                {
                    searchText = storeRow.CITY_NAME;
                }
            }

            // Hands the chosen search text to the map helper.
            this._mapHelper.ShowMap(searchText);
        }

        #region Cross Thread Methods

        /// <summary>
        /// Thread-safe version of the EnableControl method
        /// </summary>
        /// <param name="control">Treat as Control</param>
        /// <param name="enable">True or False</param>
        private void EnableControl(Control control, bool enable)
        {
            // A null control is ignored.
            if (control != null)
            {
                control.Enabled = enable;                
            }
        }

        /// <summary>
        /// Thread-safe version of the SetCursor method
        /// </summary>
        /// <param name="control">Treat as Control</param>
        /// <param name="cursor">Treat as Cursor</param>
        private void SetCursor(Control control, Cursor cursor)
        {
            // Nothing happens unless both control and cursor are given.
            if (control != null && cursor != null)
            {
                control.Cursor = cursor;                
            }
        }


        /// <summary>
        /// Thread-safe version of series of Add EventHanlder methods. Uses
        /// delegates to call the appropriate Add EventHandler method.
        /// </summary>
        /// <remarks>
        /// AddEvnetHandler was moved around to make it accessible
        /// to all methods</remarks>
        /// <param name="target"></param>
        /// <param name="eventName"></param>
        /// <param name="method"></param>
        private delegate void AddEventHandlerDelegate(object target, string eventName, System.Delegate method);

        #endregion
        
        /// <summary>
        /// Thread-safe version of AddEventHandler that uses reflection to
        /// set the Add EventHandler method for the specified target, event, and method.
        /// </summary>
        /// <param name="target">Object - object with embedded events</param>
        /// <param name="eventName">String - name of target object's embedded event</param>
        /// <param name="method">Delegeate - method that will execute because of target events</param>
        private void AddEventHandler(object target, string eventName, System.Delegate method)
        {
            try
            {
                if (target != null && eventName != null && method != null)
                {
                    // Looks the event up by name with reflection; an unknown name gives null, and
                    // the call below then throws into the catch, which reports an unknown error.
                    System.Reflection.EventInfo e = target.GetType().GetEvent(eventName);
                    
                    e.AddEventHandler(target,method);
                }
            }
            catch (Exception exc)
            {
                Common.Log.Write(LogLevel.WARN, exc);
                Common.DisplayMessageBox(this, Common.GetErrorDescription(ClientUIError.UIUnknown), Text);
            }
            catch
            {
                // This general catch takes exceptions that do not derive from Exception.
                string s;

                s = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.WARN, s);
                Common.DisplayMessageBox(this, s, Text);
            }
        }

        /// <summary>
        /// Parameterless shape used to Invoke PopulateZones, PopulateZoneType,
        /// PopulateDeliveryTaxCode and DisplayAllZones on the UI thread.
        /// </summary>
        delegate void PopulateDelegate();

        /// <summary>
        /// Two-string shape shared by SetZipError, SetZipListError and AddZipCode, which is why
        /// each takes an unused second argument.
        /// </summary>
        delegate void SetError(string columnName, string error);
        
        /// <summary>
        /// Used to marshal LoadPostalcodes with the candidate list.
        /// </summary>
        delegate void loadDataDelegate(object data);
        
        /// <summary>
        /// Used to marshal ZoomToStore with the store dataset.
        /// </summary>
        delegate void zoomToStoreDelegate(
                 CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.StoreDetailsDataset storeData);
        #endregion
    }
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Timers;
using AxMapPoint;
using MapPoint;
using XCtrls;

using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Allows the entry into the orders (from a zone) to optimize and then build routes from
    /// </summary>
    internal partial class CreateRoutesUI : Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateRoutesUI));
            this.trvOrders = new System.Windows.Forms.TreeView();
            this.imgList = new System.Windows.Forms.ImageList(components);
            this.ctmAddRoute = new System.Windows.Forms.ContextMenu();
            this.mniAddRoute = new System.Windows.Forms.MenuItem();
            this.mniOrderDetails = new System.Windows.Forms.MenuItem();
            this.mniChangeZone = new System.Windows.Forms.MenuItem();
            this.axMappoint = new AxMapPoint.AxMappointControl();
            this.grpRoutingInfo = new System.Windows.Forms.GroupBox();
            this.pnlOrder = new System.Windows.Forms.Panel();
            this.grdOrders = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn5 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn6 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn8 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.dataGridTextBoxColumn9 = new CALBETEC.Mercury.Applications.AppDelivery.CustomDataGridTextBoxColumn();
            this.tabRoute = new System.Windows.Forms.TabControl();
            this.ctmRoute = new System.Windows.Forms.ContextMenu();
            this.mniRename = new System.Windows.Forms.MenuItem();
            this.mniDelete = new System.Windows.Forms.MenuItem();
            this.mniOrigin = new System.Windows.Forms.MenuItem();
            this.pnlOrderControls = new System.Windows.Forms.Panel();
            this.cmdRemoveOrder = new System.Windows.Forms.Button();
            this.cmdStopMoveUp = new System.Windows.Forms.Button();
            this.cmdStopMoveDown = new System.Windows.Forms.Button();
            this.pnlOrderBottom = new System.Windows.Forms.Panel();
            this.cmdOrigin = new System.Windows.Forms.Button();
            this.cmdAddOrder = new System.Windows.Forms.Button();
            this.cmdPrintManifest = new System.Windows.Forms.Button();
            this.cmdCompleteRoute = new System.Windows.Forms.Button();
            this.cmdOptimize = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdAddToRoute = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.splLeftPane = new System.Windows.Forms.Splitter();
            this.pnlLeftPane = new System.Windows.Forms.Panel();
            this.lblOrderZones = new System.Windows.Forms.Label();
            this.lblMsg = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlMiddleControls = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmdPrintMap = new System.Windows.Forms.Button();
            this.cmdShowDetails = new System.Windows.Forms.Button();
            this.cmdAddZones = new System.Windows.Forms.Button();
            this.pnlClose = new System.Windows.Forms.Panel();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdRefresh = new System.Windows.Forms.Button();
            this.splBottomPane = new System.Windows.Forms.Splitter();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.axMappoint)).BeginInit();
            this.grpRoutingInfo.SuspendLayout();
            this.pnlOrder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).BeginInit();
            this.pnlOrderControls.SuspendLayout();
            this.pnlOrderBottom.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlLeftPane.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlMiddleControls.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlClose.SuspendLayout();
            this.SuspendLayout();
            // 
            // trvOrders
            // 
            resources.ApplyResources(this.trvOrders, "trvOrders");
            this.trvOrders.HideSelection = false;
            this.trvOrders.ImageList = this.imgList;
            this.trvOrders.ItemHeight = 16;
            this.trvOrders.Name = "trvOrders";
            this.helpProvider1.SetShowHelp(this.trvOrders, ((bool)(resources.GetObject("trvOrders.ShowHelp"))));
            this.trvOrders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvOrders_AfterSelect);
            this.trvOrders.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trvOrders_MouseUp);
            this.trvOrders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trvOrders_KeyUp);
            this.trvOrders.KeyDown += new System.Windows.Forms.KeyEventHandler(this.trvOrders_KeyDown);
            this.trvOrders.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.trvOrders_ItemDrag);
            this.trvOrders.Click += new System.EventHandler(this.trvOrders_Click);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "");
            this.imgList.Images.SetKeyName(1, "");
            this.imgList.Images.SetKeyName(2, "");
            this.imgList.Images.SetKeyName(3, "");
            this.imgList.Images.SetKeyName(4, "");
            this.imgList.Images.SetKeyName(5, "");
            this.imgList.Images.SetKeyName(6, "");
            this.imgList.Images.SetKeyName(7, "");
            this.imgList.Images.SetKeyName(8, "");
            this.imgList.Images.SetKeyName(9, "");
            this.imgList.Images.SetKeyName(10, "");
            this.imgList.Images.SetKeyName(11, "");
            this.imgList.Images.SetKeyName(12, "");
            this.imgList.Images.SetKeyName(13, "");
            this.imgList.Images.SetKeyName(14, "");
            // 
            // ctmAddRoute
            // 
            this.ctmAddRoute.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mniAddRoute,
            this.mniOrderDetails,
            this.mniChangeZone});
            // 
            // mniAddRoute
            // 
            this.mniAddRoute.Index = 0;
            resources.ApplyResources(this.mniAddRoute, "mniAddRoute");
            this.mniAddRoute.Click += new System.EventHandler(this.mniAddRoute_Click);
            // 
            // mniOrderDetails
            // 
            this.mniOrderDetails.Index = 1;
            resources.ApplyResources(this.mniOrderDetails, "mniOrderDetails");
            this.mniOrderDetails.Click += new System.EventHandler(this.mniOrderDetails_Click);
            // 
            // mniChangeZone
            // 
            this.mniChangeZone.Index = 2;
            resources.ApplyResources(this.mniChangeZone, "mniChangeZone");
            this.mniChangeZone.Click += new System.EventHandler(this.mniChangeZone_Click);
            // 
            // axMappoint
            // 
            resources.ApplyResources(this.axMappoint, "axMappoint");
            this.axMappoint.Name = "axMappoint";
            this.axMappoint.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMappoint.OcxState")));
            this.helpProvider1.SetShowHelp(this.axMappoint, ((bool)(resources.GetObject("axMappoint.ShowHelp"))));
            this.axMappoint.SelectionChange += new AxMapPoint._IMappointCtrlEvents_SelectionChangeEventHandler(this.axMappoint_SelectionChange);
            this.axMappoint.BeforeClick += new AxMapPoint._IMappointCtrlEvents_BeforeClickEventHandler(this.axMappoint_BeforeClick);
            // 
            // grpRoutingInfo
            // 
            this.grpRoutingInfo.Controls.Add(this.pnlOrder);
            this.grpRoutingInfo.Controls.Add(this.pnlOrderControls);
            this.grpRoutingInfo.Controls.Add(this.pnlOrderBottom);
            resources.ApplyResources(this.grpRoutingInfo, "grpRoutingInfo");
            this.grpRoutingInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.grpRoutingInfo.Name = "grpRoutingInfo";
            this.helpProvider1.SetShowHelp(this.grpRoutingInfo, ((bool)(resources.GetObject("grpRoutingInfo.ShowHelp"))));
            this.grpRoutingInfo.TabStop = false;
            // 
            // pnlOrder
            // 
            this.pnlOrder.Controls.Add(this.grdOrders);
            this.pnlOrder.Controls.Add(this.tabRoute);
            resources.ApplyResources(this.pnlOrder, "pnlOrder");
            this.pnlOrder.Name = "pnlOrder";
            this.helpProvider1.SetShowHelp(this.pnlOrder, ((bool)(resources.GetObject("pnlOrder.ShowHelp"))));
            // 
            // grdOrders
            // 
            this.grdOrders.AllowDrop = true;
            this.grdOrders.DataMember = "";
            resources.ApplyResources(this.grdOrders, "grdOrders");
            this.grdOrders.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.grdOrders.Name = "grdOrders";
            this.grdOrders.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.grdOrders, ((bool)(resources.GetObject("grdOrders.ShowHelp"))));
            this.grdOrders.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            this.grdOrders.TabStop = false;
            this.grdOrders.DragEnter += new System.Windows.Forms.DragEventHandler(this.grdOrders_DragEnter);
            this.grdOrders.SizeChanged += new System.EventHandler(this.grdOrders_SizeChanged);
            this.grdOrders.CurrentCellChanged += new System.EventHandler(this.grdOrders_CurrentCellChanged);
            this.grdOrders.DragDrop += new System.Windows.Forms.DragEventHandler(this.grdOrders_DragDrop);
            this.grdOrders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdOrders_MouseDown);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.AllowSorting = false;
            this.dataGridTableStyle1.DataGrid = this.grdOrders;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1,
            this.dataGridTextBoxColumn2,
            this.dataGridTextBoxColumn3,
            this.dataGridTextBoxColumn4,
            this.dataGridTextBoxColumn5,
            this.dataGridTextBoxColumn6,
            this.dataGridTextBoxColumn7,
            this.dataGridTextBoxColumn8,
            this.dataGridTextBoxColumn9});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.ReadOnly = true;
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn1, "dataGridTextBoxColumn1");
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn2, "dataGridTextBoxColumn2");
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn3, "dataGridTextBoxColumn3");
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn4, "dataGridTextBoxColumn4");
            this.dataGridTextBoxColumn4.NullText = CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            // 
            // dataGridTextBoxColumn5
            // 
            this.dataGridTextBoxColumn5.Format = "";
            this.dataGridTextBoxColumn5.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn5, "dataGridTextBoxColumn5");
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn6, "dataGridTextBoxColumn6");
            // 
            // dataGridTextBoxColumn7
            // 
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn7, "dataGridTextBoxColumn7");
            // 
            // dataGridTextBoxColumn8
            // 
            this.dataGridTextBoxColumn8.Format = "";
            this.dataGridTextBoxColumn8.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn8, "dataGridTextBoxColumn8");
            // 
            // dataGridTextBoxColumn9
            // 
            this.dataGridTextBoxColumn9.Format = "";
            this.dataGridTextBoxColumn9.FormatInfo = null;
            resources.ApplyResources(this.dataGridTextBoxColumn9, "dataGridTextBoxColumn9");
            this.dataGridTextBoxColumn9.NullText = CommonStrings.IDLS_TruckStopErrorDeliveryStatusChange;
            // 
            // tabRoute
            // 
            this.tabRoute.ContextMenu = this.ctmRoute;
            resources.ApplyResources(this.tabRoute, "tabRoute");
            this.tabRoute.Name = "tabRoute";
            this.tabRoute.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.tabRoute, ((bool)(resources.GetObject("tabRoute.ShowHelp"))));
            this.tabRoute.SelectedIndexChanged += new System.EventHandler(this.tabRoute_SelectedIndexChanged);
            // 
            // ctmRoute
            // 
            this.ctmRoute.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mniRename,
            this.mniDelete,
            this.mniOrigin});
            // 
            // mniRename
            // 
            this.mniRename.Index = 0;
            resources.ApplyResources(this.mniRename, "mniRename");
            this.mniRename.Click += new System.EventHandler(this.mniRename_Click);
            // 
            // mniDelete
            // 
            this.mniDelete.Index = 1;
            resources.ApplyResources(this.mniDelete, "mniDelete");
            this.mniDelete.Click += new System.EventHandler(this.mniDelete_Click);
            // 
            // mniOrigin
            // 
            this.mniOrigin.Index = 2;
            resources.ApplyResources(this.mniOrigin, "mniOrigin");
            this.mniOrigin.Click += new System.EventHandler(this.mniOrigin_Click);
            // 
            // pnlOrderControls
            // 
            this.pnlOrderControls.Controls.Add(this.cmdRemoveOrder);
            this.pnlOrderControls.Controls.Add(this.cmdStopMoveUp);
            this.pnlOrderControls.Controls.Add(this.cmdStopMoveDown);
            resources.ApplyResources(this.pnlOrderControls, "pnlOrderControls");
            this.pnlOrderControls.Name = "pnlOrderControls";
            this.helpProvider1.SetShowHelp(this.pnlOrderControls, ((bool)(resources.GetObject("pnlOrderControls.ShowHelp"))));
            // 
            // cmdRemoveOrder
            // 
            resources.ApplyResources(this.cmdRemoveOrder, "cmdRemoveOrder");
            this.cmdRemoveOrder.Name = "cmdRemoveOrder";
            this.helpProvider1.SetShowHelp(this.cmdRemoveOrder, ((bool)(resources.GetObject("cmdRemoveOrder.ShowHelp"))));
            this.cmdRemoveOrder.Click += new System.EventHandler(this.cmdRemoveOrder_Click);
            // 
            // cmdStopMoveUp
            // 
            resources.ApplyResources(this.cmdStopMoveUp, "cmdStopMoveUp");
            this.cmdStopMoveUp.Name = "cmdStopMoveUp";
            this.helpProvider1.SetShowHelp(this.cmdStopMoveUp, ((bool)(resources.GetObject("cmdStopMoveUp.ShowHelp"))));
            this.cmdStopMoveUp.Click += new System.EventHandler(this.cmdStopMoveUp_Click);
            // 
            // cmdStopMoveDown
            // 
            resources.ApplyResources(this.cmdStopMoveDown, "cmdStopMoveDown");
            this.cmdStopMoveDown.Name = "cmdStopMoveDown";
            this.helpProvider1.SetShowHelp(this.cmdStopMoveDown, ((bool)(resources.GetObject("cmdStopMoveDown.ShowHelp"))));
            this.cmdStopMoveDown.Click += new System.EventHandler(this.cmdStopMoveDown_Click);
            // 
            // pnlOrderBottom
            // 
            this.pnlOrderBottom.Controls.Add(this.cmdOrigin);
            this.pnlOrderBottom.Controls.Add(this.cmdAddOrder);
            this.pnlOrderBottom.Controls.Add(this.cmdPrintManifest);
            this.pnlOrderBottom.Controls.Add(this.cmdCompleteRoute);
            this.pnlOrderBottom.Controls.Add(this.cmdOptimize);
            resources.ApplyResources(this.pnlOrderBottom, "pnlOrderBottom");
            this.pnlOrderBottom.Name = "pnlOrderBottom";
            this.helpProvider1.SetShowHelp(this.pnlOrderBottom, ((bool)(resources.GetObject("pnlOrderBottom.ShowHelp"))));
            // 
            // cmdOrigin
            // 
            resources.ApplyResources(this.cmdOrigin, "cmdOrigin");
            this.cmdOrigin.Name = "cmdOrigin";
            this.helpProvider1.SetShowHelp(this.cmdOrigin, ((bool)(resources.GetObject("cmdOrigin.ShowHelp"))));
            this.cmdOrigin.Click += new System.EventHandler(this.cmdOrigin_Click);
            // 
            // cmdAddOrder
            // 
            resources.ApplyResources(this.cmdAddOrder, "cmdAddOrder");
            this.cmdAddOrder.Name = "cmdAddOrder";
            this.helpProvider1.SetShowHelp(this.cmdAddOrder, ((bool)(resources.GetObject("cmdAddOrder.ShowHelp"))));
            this.cmdAddOrder.Click += new System.EventHandler(this.cmdAddOrder_Click);
            // 
            // cmdPrintManifest
            // 
            resources.ApplyResources(this.cmdPrintManifest, "cmdPrintManifest");
            this.cmdPrintManifest.Name = "cmdPrintManifest";
            this.helpProvider1.SetShowHelp(this.cmdPrintManifest, ((bool)(resources.GetObject("cmdPrintManifest.ShowHelp"))));
            this.cmdPrintManifest.Click += new System.EventHandler(this.cmdPrintManifest_Click);
            // 
            // cmdCompleteRoute
            // 
            resources.ApplyResources(this.cmdCompleteRoute, "cmdCompleteRoute");
            this.cmdCompleteRoute.Name = "cmdCompleteRoute";
            this.helpProvider1.SetShowHelp(this.cmdCompleteRoute, ((bool)(resources.GetObject("cmdCompleteRoute.ShowHelp"))));
            this.cmdCompleteRoute.Click += new System.EventHandler(this.cmdCompleteRoute_Click);
            // 
            // cmdOptimize
            // 
            resources.ApplyResources(this.cmdOptimize, "cmdOptimize");
            this.cmdOptimize.Name = "cmdOptimize";
            this.helpProvider1.SetShowHelp(this.cmdOptimize, ((bool)(resources.GetObject("cmdOptimize.ShowHelp"))));
            this.cmdOptimize.Click += new System.EventHandler(this.cmdOptimize_Click);
            // 
            // cmdClose
            // 
            resources.ApplyResources(this.cmdClose, "cmdClose");
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Name = "cmdClose";
            this.helpProvider1.SetShowHelp(this.cmdClose, ((bool)(resources.GetObject("cmdClose.ShowHelp"))));
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdAddToRoute
            // 
            resources.ApplyResources(this.cmdAddToRoute, "cmdAddToRoute");
            this.cmdAddToRoute.Name = "cmdAddToRoute";
            this.helpProvider1.SetShowHelp(this.cmdAddToRoute, ((bool)(resources.GetObject("cmdAddToRoute.ShowHelp"))));
            this.cmdAddToRoute.Click += new System.EventHandler(this.cmdAddToRoute_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.axMappoint);
            this.pnlTop.Controls.Add(this.splLeftPane);
            this.pnlTop.Controls.Add(this.pnlLeftPane);
            this.pnlTop.Controls.Add(this.lblMsg);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            this.helpProvider1.SetShowHelp(this.pnlTop, ((bool)(resources.GetObject("pnlTop.ShowHelp"))));
            // 
            // splLeftPane
            // 
            resources.ApplyResources(this.splLeftPane, "splLeftPane");
            this.splLeftPane.Name = "splLeftPane";
            this.helpProvider1.SetShowHelp(this.splLeftPane, ((bool)(resources.GetObject("splLeftPane.ShowHelp"))));
            this.splLeftPane.TabStop = false;
            // 
            // pnlLeftPane
            // 
            this.pnlLeftPane.Controls.Add(this.trvOrders);
            this.pnlLeftPane.Controls.Add(this.lblOrderZones);
            resources.ApplyResources(this.pnlLeftPane, "pnlLeftPane");
            this.pnlLeftPane.Name = "pnlLeftPane";
            this.helpProvider1.SetShowHelp(this.pnlLeftPane, ((bool)(resources.GetObject("pnlLeftPane.ShowHelp"))));
            // 
            // lblOrderZones
            // 
            resources.ApplyResources(this.lblOrderZones, "lblOrderZones");
            this.lblOrderZones.Name = "lblOrderZones";
            this.helpProvider1.SetShowHelp(this.lblOrderZones, ((bool)(resources.GetObject("lblOrderZones.ShowHelp"))));
            // 
            // lblMsg
            // 
            resources.ApplyResources(this.lblMsg, "lblMsg");
            this.lblMsg.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this.lblMsg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblMsg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblMsg.ForeColor = System.Drawing.SystemColors.MenuText;
            this.lblMsg.Name = "lblMsg";
            this.helpProvider1.SetShowHelp(this.lblMsg, ((bool)(resources.GetObject("lblMsg.ShowHelp"))));
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.grpRoutingInfo);
            this.pnlBottom.Controls.Add(this.pnlMiddleControls);
            this.pnlBottom.Controls.Add(this.pnlClose);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            this.helpProvider1.SetShowHelp(this.pnlBottom, ((bool)(resources.GetObject("pnlBottom.ShowHelp"))));
            // 
            // pnlMiddleControls
            // 
            this.pnlMiddleControls.Controls.Add(this.groupBox1);
            this.pnlMiddleControls.Controls.Add(this.cmdAddZones);
            resources.ApplyResources(this.pnlMiddleControls, "pnlMiddleControls");
            this.pnlMiddleControls.Name = "pnlMiddleControls";
            this.helpProvider1.SetShowHelp(this.pnlMiddleControls, ((bool)(resources.GetObject("pnlMiddleControls.ShowHelp"))));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.cmdPrintMap);
            this.groupBox1.Controls.Add(this.cmdShowDetails);
            this.groupBox1.Controls.Add(this.cmdAddToRoute);
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // cmdPrintMap
            // 
            resources.ApplyResources(this.cmdPrintMap, "cmdPrintMap");
            this.cmdPrintMap.Name = "cmdPrintMap";
            this.helpProvider1.SetShowHelp(this.cmdPrintMap, ((bool)(resources.GetObject("cmdPrintMap.ShowHelp"))));
            this.cmdPrintMap.Click += new System.EventHandler(this.cmdPrintMap_Click);
            // 
            // cmdShowDetails
            // 
            resources.ApplyResources(this.cmdShowDetails, "cmdShowDetails");
            this.cmdShowDetails.Name = "cmdShowDetails";
            this.helpProvider1.SetShowHelp(this.cmdShowDetails, ((bool)(resources.GetObject("cmdShowDetails.ShowHelp"))));
            this.cmdShowDetails.Click += new System.EventHandler(this.cmdShowDetails_Click);
            // 
            // cmdAddZones
            // 
            resources.ApplyResources(this.cmdAddZones, "cmdAddZones");
            this.cmdAddZones.Name = "cmdAddZones";
            this.helpProvider1.SetShowHelp(this.cmdAddZones, ((bool)(resources.GetObject("cmdAddZones.ShowHelp"))));
            this.cmdAddZones.Click += new System.EventHandler(this.cmdAddZones_Click);
            // 
            // pnlClose
            // 
            this.pnlClose.Controls.Add(this.cmdSave);
            this.pnlClose.Controls.Add(this.cmdRefresh);
            this.pnlClose.Controls.Add(this.cmdClose);
            resources.ApplyResources(this.pnlClose, "pnlClose");
            this.pnlClose.Name = "pnlClose";
            this.helpProvider1.SetShowHelp(this.pnlClose, ((bool)(resources.GetObject("pnlClose.ShowHelp"))));
            // 
            // cmdSave
            // 
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.cmdSave.Name = "cmdSave";
            this.helpProvider1.SetShowHelp(this.cmdSave, ((bool)(resources.GetObject("cmdSave.ShowHelp"))));
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdRefresh
            // 
            resources.ApplyResources(this.cmdRefresh, "cmdRefresh");
            this.cmdRefresh.Name = "cmdRefresh";
            this.helpProvider1.SetShowHelp(this.cmdRefresh, ((bool)(resources.GetObject("cmdRefresh.ShowHelp"))));
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // splBottomPane
            // 
            this.splBottomPane.Cursor = System.Windows.Forms.Cursors.HSplit;
            resources.ApplyResources(this.splBottomPane, "splBottomPane");
            this.splBottomPane.Name = "splBottomPane";
            this.helpProvider1.SetShowHelp(this.splBottomPane, ((bool)(resources.GetObject("splBottomPane.ShowHelp"))));
            this.splBottomPane.TabStop = false;
            // 
            // CreateRoutesUI
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cmdClose;
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.splBottomPane);
            this.Controls.Add(this.pnlBottom);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "CreateRoutesUI";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Shown += new System.EventHandler(this.CreateRoutesUI_Shown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CreateRoutesUI_Closing);
            this.Load += new System.EventHandler(this.CreateRoutesUI_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axMappoint)).EndInit();
            this.grpRoutingInfo.ResumeLayout(false);
            this.pnlOrder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdOrders)).EndInit();
            this.pnlOrderControls.ResumeLayout(false);
            this.pnlOrderBottom.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlLeftPane.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlMiddleControls.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.pnlClose.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region private fields
        private string _txtOrderNumber = "";
        private string _ordersAdded = String.Empty;
        private string _notAddedToRoute = String.Empty;
        #endregion

        internal CreateRoutesUI()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Create the routes based on mercury orders
        /// </summary>
        internal CreateRoutesUI(ArrayList zoneList, int storeID, DateTime deliveryDate, Boolean designedOnly, String storeName, Boolean includeMap, string priorityIDList)
        {
            try
            {
                InitializeComponent();
                // Controls stay disabled while orders load; on failure the catch blocks re-enable
                // them so the form can still be used.
                EnableControls(false);
                // Marks construction as in progress; both failure paths clear it again so the form
                // is not left in that state.
                this._dialogBeingCreated = true;
                this._includeMap = includeMap;
    
                _workerCommon = new CommonWorker();

                Common.Log.Write(LogLevel.WARNING, "CreateRoutesUI: Calling the Constructor of the MapViewHelper...");
                // Without a map, a no-map helper is wrapped around the same control and the order
                // tree is expanded instead.
                if (!includeMap)
                {
                    _mapHelper = new MapViewHelperNoMap(axMappoint);
                    this.ExpandTreeView();
                }
                else
                {
                    _mapHelper = new MapViewHelper(axMappoint);
                    ((MapViewHelper)_mapHelper).Parent = this;
                }

                Common.Log.Write(LogLevel.WARNING, "CreateRoutesUI: Calling the ShowMap method in the MapViewHelper...");
                // Shows the map without zooming, before any zones or orders are drawn on it.
                _mapHelper.ShowMapNonZoom();

                this._deliveryDate = deliveryDate;
                                
                // Store ID and name
                if (storeID == 0)
                {   // Process All Stores
                    // A store ID of 0 means all stores and is held as -1 in the field; LoadOrders
                    // below still receives the unmapped value.
                    this._storeID = -1;
                }
                else
                {
                    this._storeID = storeID;
                }
                this._storeName = storeName;

                // Zone creation and route worker
                this._zoneWorker = new ZoneCreationWorker();
                
                this._designedOnly = designedOnly;

                this._priorityIDList = priorityIDList;

                // Load the Orders
                // The window exists before the replies come, so that they are handed to it (the local service answers before ShowDialog has made it).
                CreateHandle();
                Common.Log.Write(LogLevel.WARNING, "CreateRoutesUI: Calling the LoadOrders method in the CreateRoutesUI...");
                LoadOrders(zoneList, storeID, deliveryDate, designedOnly);
            }
            catch (MercuryException eMercuryEx)
            {
                // Loading errors from the business layer get their own message; anything else
                // falls to the generic one below.
                string strErrorText = Common.GetErrorDescription(ClientUIError.CreateRouteErrorLoadOrder);
                Common.Log.Write(LogLevel.ERROR, strErrorText, eMercuryEx);
                Common.DisplayMessageBox(this, strErrorText, this.Text);
                EnableControls(true);
                this._dialogBeingCreated = false;
                return;
            }
            catch (Exception eEx)
            {
                string strErrorText = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.ERROR, strErrorText, eEx);
                Common.DisplayMessageBox(this, strErrorText, this.Text);
                EnableControls(true);
                this._dialogBeingCreated = false;
                return;
            }

        }

        /// <summary>
        /// Load the Orders for the routing
        /// </summary>
        protected virtual void LoadOrders(ArrayList zoneList, Int32 storeID, DateTime deliveryDate, Boolean designedOnly)
        {
            this._zoneList = zoneList;
            // Only the IDs of checked zones are collected; an empty list still draws and retrieves
            // with no zones.
            ArrayList zoneIDList = new ArrayList();

            // Iterate over the ArrayList checking for a checked item for each element
            for (int i = 0; i < _zoneList.Count; i++)
            {
                // Each zone entry is a string array: element 0 is the checked flag, read with
                // Convert.ToBoolean, so it must be "True" or "False" (any case) or a
                // FormatException ends the load; element 1 is the zone ID.
                string[] strArray = (string[])zoneList[i];
                if(Convert.ToBoolean(strArray[0]))
                {
                    zoneIDList.Add(strArray[1]);
                }
            }

            // The routing worker is created here, before zones are drawn and orders retrieved.
            this._routeWorker = new RoutingWorker();
            DrawZones(zoneIDList);
            RetrieveOrders(zoneIDList, deliveryDate, storeID, designedOnly);
        }

    }
}

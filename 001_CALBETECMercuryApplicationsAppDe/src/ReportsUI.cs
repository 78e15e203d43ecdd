/*
 * Shows a modal-style dialog where the user picks one of four delivery reports with radio buttons
 * and opens it. The View Report click checks which option is selected and calls the matching
 * handler, which builds a template path under the application folder and asks the shell to open it
 * with a new process. Cancel, or the Escape key through CancelButton, closes the form. Errors in
 * construction, closing and opening are logged as fatal and shown in a message box rather than
 * rethrown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class ReportsUI : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblSelectReport;
		private System.Windows.Forms.GroupBox grpAvailableReports;
		/// <summary>
		/// The four options sit in grpAvailableReports, so checking one clears the others and at
		/// most one report can be selected.
		/// </summary>
		private System.Windows.Forms.RadioButton optDeliveryZone;
		private System.Windows.Forms.RadioButton optDelivery;
		private System.Windows.Forms.RadioButton optDeliveryTripAnalysis;	
		private System.Windows.Forms.RadioButton optDeliveryProblem;
		private System.Windows.Forms.Button cmdViewReport;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Failures in InitializeComponent are caught here, so the caller still gets a form,
		/// possibly only partly built, and sees no exception.
		/// </summary>
		internal ReportsUI()
		{
			try
			{
				InitializeComponent();
			}
			catch(MercuryException me)
			{
				//Log the error
				string errorDesc = Common.GetErrorDescription(ClientUIError.ReportsUIErrorLoadDialog);
				Common.Log.Write(LogLevel.FatalError,errorDesc,me);
				//Display error message
				MercuryMessageBox.Show(errorDesc, "Error");			
			}
			catch(Exception e)
			{
				//Log the error
				string errorDesc = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FatalError,errorDesc,e);
				//Display error message
				MercuryMessageBox.Show(errorDesc, "Error");
			}
		}

		#region HandlerMethods

			public void DeliveryZoneSelected()
			{
				// The fixed relative path is appended directly, so the configured application path
				// must not end with a separator.
				string filePath = LocalConfiguration.GetMercuryApplicationPath();
				filePath = filePath + @"\Office templates\Mercury Forms\DeliveryZoneReport.xlt";
				Common.Log.Write(LogLevel.Debug, "ReportsUI.cs: Triggering Delivery Zone Report.");
				//Trigger report 
				System.Diagnostics.Process dzProcess = new System.Diagnostics.Process();
				dzProcess.StartInfo.FileName = filePath;
				dzProcess.StartInfo.Verb = "Open" ;   
				dzProcess.StartInfo.CreateNoWindow = true ;
				// Start can throw, for example when the template file is missing; the exception
				// passes up to cmdViewReport_Click, which logs it and reports it.
				dzProcess.Start();
			}

			/// <summary>
			/// Same steps as DeliveryZoneSelected, only with a different template file and log
			/// text.
			/// </summary>
			public void DeliverySelected()
			{
				string filePath = LocalConfiguration.GetMercuryApplicationPath();
				filePath = filePath + @"\Office templates\Mercury Forms\DeliveryReport.xlt";
				Common.Log.Write(LogLevel.Debug, "ReportsUI.cs: Triggering Delivery Report.");
				//Trigger report 
				System.Diagnostics.Process dProcess = new System.Diagnostics.Process();
				dProcess.StartInfo.FileName = filePath;
				dProcess.StartInfo.Verb = "Open" ;   
				dProcess.StartInfo.CreateNoWindow = true ;
				dProcess.Start();
			}

			/// <summary>
			/// Same steps as DeliveryZoneSelected, only with a different template file and log
			/// text.
			/// </summary>
			public void DeliveryTripAnalysisSelected()
			{
				string filePath = LocalConfiguration.GetMercuryApplicationPath();
				filePath = filePath + @"\Office templates\Mercury Forms\DeliveryTripAnalysisReport.xlt";
				Common.Log.Write(LogLevel.Debug, "ReportsUI.cs: Triggering DeliveryTripAnalysis Zone Report.");
				//Trigger report 
				System.Diagnostics.Process dtaProcess = new System.Diagnostics.Process();
				dtaProcess.StartInfo.FileName = filePath;
				dtaProcess.StartInfo.Verb = "Open" ;   
				dtaProcess.StartInfo.CreateNoWindow = true ;
				dtaProcess.Start();
			}

			/// <summary>
			/// Opens the non-delivery template for the delivery problem option; otherwise it
			/// matches the other handlers.
			/// </summary>
			public void DeliveryProblemSelected()
			{
				string filePath = LocalConfiguration.GetMercuryApplicationPath();
				filePath = filePath + @"\Office templates\Mercury Forms\NonDeliveryReport.xlt";
				Common.Log.Write(LogLevel.Debug, "ReportsUI.cs: Triggering Delivery Problem Report.");
				//Trigger report 
				System.Diagnostics.Process dpProcess = new System.Diagnostics.Process();
				dpProcess.StartInfo.FileName = filePath;
				dpProcess.StartInfo.Verb = "Open" ;   
				dpProcess.StartInfo.CreateNoWindow = true ;
				dpProcess.Start();
			}
		#endregion

		#region Destructor

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so it stays null here unless other
				// code sets it.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportsUI));
			this.lblSelectReport = new System.Windows.Forms.Label();
			this.grpAvailableReports = new System.Windows.Forms.GroupBox();
			this.optDeliveryProblem = new System.Windows.Forms.RadioButton();
			this.optDeliveryTripAnalysis = new System.Windows.Forms.RadioButton();
			this.optDelivery = new System.Windows.Forms.RadioButton();
			this.optDeliveryZone = new System.Windows.Forms.RadioButton();
			this.cmdViewReport = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.grpAvailableReports.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblSelectReport
			// 
			this.lblSelectReport.AccessibleDescription = resources.GetString("lblSelectReport.AccessibleDescription");
			this.lblSelectReport.AccessibleName = resources.GetString("lblSelectReport.AccessibleName");
			this.lblSelectReport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblSelectReport.Anchor")));
			this.lblSelectReport.AutoSize = ((bool)(resources.GetObject("lblSelectReport.AutoSize")));
			this.lblSelectReport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblSelectReport.Dock")));
			this.lblSelectReport.Enabled = ((bool)(resources.GetObject("lblSelectReport.Enabled")));
			this.lblSelectReport.Font = ((System.Drawing.Font)(resources.GetObject("lblSelectReport.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblSelectReport, resources.GetString("lblSelectReport.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblSelectReport, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblSelectReport.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblSelectReport, resources.GetString("lblSelectReport.HelpString"));
			this.lblSelectReport.Image = ((System.Drawing.Image)(resources.GetObject("lblSelectReport.Image")));
			this.lblSelectReport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSelectReport.ImageAlign")));
			this.lblSelectReport.ImageIndex = ((int)(resources.GetObject("lblSelectReport.ImageIndex")));
			this.lblSelectReport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblSelectReport.ImeMode")));
			this.lblSelectReport.Location = ((System.Drawing.Point)(resources.GetObject("lblSelectReport.Location")));
			this.lblSelectReport.Name = "lblSelectReport";
			this.lblSelectReport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblSelectReport.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblSelectReport, ((bool)(resources.GetObject("lblSelectReport.ShowHelp"))));
			this.lblSelectReport.Size = ((System.Drawing.Size)(resources.GetObject("lblSelectReport.Size")));
			this.lblSelectReport.TabIndex = ((int)(resources.GetObject("lblSelectReport.TabIndex")));
			this.lblSelectReport.Text = resources.GetString("lblSelectReport.Text");
			this.lblSelectReport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblSelectReport.TextAlign")));
			this.lblSelectReport.Visible = ((bool)(resources.GetObject("lblSelectReport.Visible")));
			// 
			// grpAvailableReports
			// 
			this.grpAvailableReports.AccessibleDescription = resources.GetString("grpAvailableReports.AccessibleDescription");
			this.grpAvailableReports.AccessibleName = resources.GetString("grpAvailableReports.AccessibleName");
			this.grpAvailableReports.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpAvailableReports.Anchor")));
			this.grpAvailableReports.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpAvailableReports.BackgroundImage")));
			this.grpAvailableReports.Controls.Add(this.optDeliveryProblem);
			this.grpAvailableReports.Controls.Add(this.optDeliveryTripAnalysis);
			this.grpAvailableReports.Controls.Add(this.optDelivery);
			this.grpAvailableReports.Controls.Add(this.optDeliveryZone);
			this.grpAvailableReports.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpAvailableReports.Dock")));
			this.grpAvailableReports.Enabled = ((bool)(resources.GetObject("grpAvailableReports.Enabled")));
			this.grpAvailableReports.Font = ((System.Drawing.Font)(resources.GetObject("grpAvailableReports.Font")));
			this.helpProvider1.SetHelpKeyword(this.grpAvailableReports, resources.GetString("grpAvailableReports.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.grpAvailableReports, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("grpAvailableReports.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.grpAvailableReports, resources.GetString("grpAvailableReports.HelpString"));
			this.grpAvailableReports.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpAvailableReports.ImeMode")));
			this.grpAvailableReports.Location = ((System.Drawing.Point)(resources.GetObject("grpAvailableReports.Location")));
			this.grpAvailableReports.Name = "grpAvailableReports";
			this.grpAvailableReports.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpAvailableReports.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.grpAvailableReports, ((bool)(resources.GetObject("grpAvailableReports.ShowHelp"))));
			this.grpAvailableReports.Size = ((System.Drawing.Size)(resources.GetObject("grpAvailableReports.Size")));
			this.grpAvailableReports.TabIndex = ((int)(resources.GetObject("grpAvailableReports.TabIndex")));
			this.grpAvailableReports.TabStop = false;
			this.grpAvailableReports.Text = resources.GetString("grpAvailableReports.Text");
			this.grpAvailableReports.Visible = ((bool)(resources.GetObject("grpAvailableReports.Visible")));
			// 
			// optDeliveryProblem
			// 
			this.optDeliveryProblem.AccessibleDescription = resources.GetString("optDeliveryProblem.AccessibleDescription");
			this.optDeliveryProblem.AccessibleName = resources.GetString("optDeliveryProblem.AccessibleName");
			this.optDeliveryProblem.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optDeliveryProblem.Anchor")));
			this.optDeliveryProblem.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optDeliveryProblem.Appearance")));
			this.optDeliveryProblem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optDeliveryProblem.BackgroundImage")));
			this.optDeliveryProblem.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryProblem.CheckAlign")));
			this.optDeliveryProblem.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optDeliveryProblem.Dock")));
			this.optDeliveryProblem.Enabled = ((bool)(resources.GetObject("optDeliveryProblem.Enabled")));
			this.optDeliveryProblem.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optDeliveryProblem.FlatStyle")));
			this.optDeliveryProblem.Font = ((System.Drawing.Font)(resources.GetObject("optDeliveryProblem.Font")));
			this.helpProvider1.SetHelpKeyword(this.optDeliveryProblem, resources.GetString("optDeliveryProblem.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optDeliveryProblem, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optDeliveryProblem.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optDeliveryProblem, resources.GetString("optDeliveryProblem.HelpString"));
			this.optDeliveryProblem.Image = ((System.Drawing.Image)(resources.GetObject("optDeliveryProblem.Image")));
			this.optDeliveryProblem.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryProblem.ImageAlign")));
			this.optDeliveryProblem.ImageIndex = ((int)(resources.GetObject("optDeliveryProblem.ImageIndex")));
			this.optDeliveryProblem.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optDeliveryProblem.ImeMode")));
			this.optDeliveryProblem.Location = ((System.Drawing.Point)(resources.GetObject("optDeliveryProblem.Location")));
			this.optDeliveryProblem.Name = "optDeliveryProblem";
			this.optDeliveryProblem.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optDeliveryProblem.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optDeliveryProblem, ((bool)(resources.GetObject("optDeliveryProblem.ShowHelp"))));
			this.optDeliveryProblem.Size = ((System.Drawing.Size)(resources.GetObject("optDeliveryProblem.Size")));
			this.optDeliveryProblem.TabIndex = ((int)(resources.GetObject("optDeliveryProblem.TabIndex")));
			this.optDeliveryProblem.Text = resources.GetString("optDeliveryProblem.Text");
			this.optDeliveryProblem.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryProblem.TextAlign")));
			this.optDeliveryProblem.Visible = ((bool)(resources.GetObject("optDeliveryProblem.Visible")));
			// 
			// optDeliveryTripAnalysis
			// 
			this.optDeliveryTripAnalysis.AccessibleDescription = resources.GetString("optDeliveryTripAnalysis.AccessibleDescription");
			this.optDeliveryTripAnalysis.AccessibleName = resources.GetString("optDeliveryTripAnalysis.AccessibleName");
			this.optDeliveryTripAnalysis.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optDeliveryTripAnalysis.Anchor")));
			this.optDeliveryTripAnalysis.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optDeliveryTripAnalysis.Appearance")));
			this.optDeliveryTripAnalysis.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optDeliveryTripAnalysis.BackgroundImage")));
			this.optDeliveryTripAnalysis.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryTripAnalysis.CheckAlign")));
			this.optDeliveryTripAnalysis.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optDeliveryTripAnalysis.Dock")));
			this.optDeliveryTripAnalysis.Enabled = ((bool)(resources.GetObject("optDeliveryTripAnalysis.Enabled")));
			this.optDeliveryTripAnalysis.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optDeliveryTripAnalysis.FlatStyle")));
			this.optDeliveryTripAnalysis.Font = ((System.Drawing.Font)(resources.GetObject("optDeliveryTripAnalysis.Font")));
			this.helpProvider1.SetHelpKeyword(this.optDeliveryTripAnalysis, resources.GetString("optDeliveryTripAnalysis.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optDeliveryTripAnalysis, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optDeliveryTripAnalysis.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optDeliveryTripAnalysis, resources.GetString("optDeliveryTripAnalysis.HelpString"));
			this.optDeliveryTripAnalysis.Image = ((System.Drawing.Image)(resources.GetObject("optDeliveryTripAnalysis.Image")));
			this.optDeliveryTripAnalysis.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryTripAnalysis.ImageAlign")));
			this.optDeliveryTripAnalysis.ImageIndex = ((int)(resources.GetObject("optDeliveryTripAnalysis.ImageIndex")));
			this.optDeliveryTripAnalysis.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optDeliveryTripAnalysis.ImeMode")));
			this.optDeliveryTripAnalysis.Location = ((System.Drawing.Point)(resources.GetObject("optDeliveryTripAnalysis.Location")));
			this.optDeliveryTripAnalysis.Name = "optDeliveryTripAnalysis";
			this.optDeliveryTripAnalysis.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optDeliveryTripAnalysis.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optDeliveryTripAnalysis, ((bool)(resources.GetObject("optDeliveryTripAnalysis.ShowHelp"))));
			this.optDeliveryTripAnalysis.Size = ((System.Drawing.Size)(resources.GetObject("optDeliveryTripAnalysis.Size")));
			this.optDeliveryTripAnalysis.TabIndex = ((int)(resources.GetObject("optDeliveryTripAnalysis.TabIndex")));
			this.optDeliveryTripAnalysis.Text = resources.GetString("optDeliveryTripAnalysis.Text");
			this.optDeliveryTripAnalysis.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryTripAnalysis.TextAlign")));
			this.optDeliveryTripAnalysis.Visible = ((bool)(resources.GetObject("optDeliveryTripAnalysis.Visible")));
			// 
			// optDelivery
			// 
			this.optDelivery.AccessibleDescription = resources.GetString("optDelivery.AccessibleDescription");
			this.optDelivery.AccessibleName = resources.GetString("optDelivery.AccessibleName");
			this.optDelivery.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optDelivery.Anchor")));
			this.optDelivery.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optDelivery.Appearance")));
			this.optDelivery.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optDelivery.BackgroundImage")));
			this.optDelivery.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDelivery.CheckAlign")));
			this.optDelivery.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optDelivery.Dock")));
			this.optDelivery.Enabled = ((bool)(resources.GetObject("optDelivery.Enabled")));
			this.optDelivery.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optDelivery.FlatStyle")));
			this.optDelivery.Font = ((System.Drawing.Font)(resources.GetObject("optDelivery.Font")));
			this.helpProvider1.SetHelpKeyword(this.optDelivery, resources.GetString("optDelivery.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optDelivery, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optDelivery.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optDelivery, resources.GetString("optDelivery.HelpString"));
			this.optDelivery.Image = ((System.Drawing.Image)(resources.GetObject("optDelivery.Image")));
			this.optDelivery.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDelivery.ImageAlign")));
			this.optDelivery.ImageIndex = ((int)(resources.GetObject("optDelivery.ImageIndex")));
			this.optDelivery.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optDelivery.ImeMode")));
			this.optDelivery.Location = ((System.Drawing.Point)(resources.GetObject("optDelivery.Location")));
			this.optDelivery.Name = "optDelivery";
			this.optDelivery.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optDelivery.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optDelivery, ((bool)(resources.GetObject("optDelivery.ShowHelp"))));
			this.optDelivery.Size = ((System.Drawing.Size)(resources.GetObject("optDelivery.Size")));
			this.optDelivery.TabIndex = ((int)(resources.GetObject("optDelivery.TabIndex")));
			this.optDelivery.Text = resources.GetString("optDelivery.Text");
			this.optDelivery.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDelivery.TextAlign")));
			this.optDelivery.Visible = ((bool)(resources.GetObject("optDelivery.Visible")));
			// 
			// optDeliveryZone
			// 
			this.optDeliveryZone.AccessibleDescription = resources.GetString("optDeliveryZone.AccessibleDescription");
			this.optDeliveryZone.AccessibleName = resources.GetString("optDeliveryZone.AccessibleName");
			this.optDeliveryZone.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("optDeliveryZone.Anchor")));
			this.optDeliveryZone.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("optDeliveryZone.Appearance")));
			this.optDeliveryZone.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("optDeliveryZone.BackgroundImage")));
			this.optDeliveryZone.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryZone.CheckAlign")));
			this.optDeliveryZone.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("optDeliveryZone.Dock")));
			this.optDeliveryZone.Enabled = ((bool)(resources.GetObject("optDeliveryZone.Enabled")));
			this.optDeliveryZone.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("optDeliveryZone.FlatStyle")));
			this.optDeliveryZone.Font = ((System.Drawing.Font)(resources.GetObject("optDeliveryZone.Font")));
			this.helpProvider1.SetHelpKeyword(this.optDeliveryZone, resources.GetString("optDeliveryZone.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.optDeliveryZone, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("optDeliveryZone.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.optDeliveryZone, resources.GetString("optDeliveryZone.HelpString"));
			this.optDeliveryZone.Image = ((System.Drawing.Image)(resources.GetObject("optDeliveryZone.Image")));
			this.optDeliveryZone.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryZone.ImageAlign")));
			this.optDeliveryZone.ImageIndex = ((int)(resources.GetObject("optDeliveryZone.ImageIndex")));
			this.optDeliveryZone.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("optDeliveryZone.ImeMode")));
			this.optDeliveryZone.Location = ((System.Drawing.Point)(resources.GetObject("optDeliveryZone.Location")));
			this.optDeliveryZone.Name = "optDeliveryZone";
			this.optDeliveryZone.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("optDeliveryZone.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.optDeliveryZone, ((bool)(resources.GetObject("optDeliveryZone.ShowHelp"))));
			this.optDeliveryZone.Size = ((System.Drawing.Size)(resources.GetObject("optDeliveryZone.Size")));
			this.optDeliveryZone.TabIndex = ((int)(resources.GetObject("optDeliveryZone.TabIndex")));
			this.optDeliveryZone.Text = resources.GetString("optDeliveryZone.Text");
			this.optDeliveryZone.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("optDeliveryZone.TextAlign")));
			this.optDeliveryZone.Visible = ((bool)(resources.GetObject("optDeliveryZone.Visible")));
			// 
			// cmdViewReport
			// 
			this.cmdViewReport.AccessibleDescription = resources.GetString("cmdViewReport.AccessibleDescription");
			this.cmdViewReport.AccessibleName = resources.GetString("cmdViewReport.AccessibleName");
			this.cmdViewReport.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdViewReport.Anchor")));
			this.cmdViewReport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdViewReport.BackgroundImage")));
			this.cmdViewReport.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdViewReport.Dock")));
			this.cmdViewReport.Enabled = ((bool)(resources.GetObject("cmdViewReport.Enabled")));
			this.cmdViewReport.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdViewReport.FlatStyle")));
			this.cmdViewReport.Font = ((System.Drawing.Font)(resources.GetObject("cmdViewReport.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdViewReport, resources.GetString("cmdViewReport.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdViewReport, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdViewReport.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdViewReport, resources.GetString("cmdViewReport.HelpString"));
			this.cmdViewReport.Image = ((System.Drawing.Image)(resources.GetObject("cmdViewReport.Image")));
			this.cmdViewReport.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdViewReport.ImageAlign")));
			this.cmdViewReport.ImageIndex = ((int)(resources.GetObject("cmdViewReport.ImageIndex")));
			this.cmdViewReport.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdViewReport.ImeMode")));
			this.cmdViewReport.Location = ((System.Drawing.Point)(resources.GetObject("cmdViewReport.Location")));
			this.cmdViewReport.Name = "cmdViewReport";
			this.cmdViewReport.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdViewReport.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdViewReport, ((bool)(resources.GetObject("cmdViewReport.ShowHelp"))));
			this.cmdViewReport.Size = ((System.Drawing.Size)(resources.GetObject("cmdViewReport.Size")));
			this.cmdViewReport.TabIndex = ((int)(resources.GetObject("cmdViewReport.TabIndex")));
			this.cmdViewReport.Text = resources.GetString("cmdViewReport.Text");
			this.cmdViewReport.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdViewReport.TextAlign")));
			this.cmdViewReport.Visible = ((bool)(resources.GetObject("cmdViewReport.Visible")));
			this.cmdViewReport.Click += new System.EventHandler(this.cmdViewReport_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.AccessibleDescription = resources.GetString("cmdCancel.AccessibleDescription");
			this.cmdCancel.AccessibleName = resources.GetString("cmdCancel.AccessibleName");
			this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdCancel.Anchor")));
			this.cmdCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdCancel.BackgroundImage")));
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdCancel.Dock")));
			this.cmdCancel.Enabled = ((bool)(resources.GetObject("cmdCancel.Enabled")));
			this.cmdCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdCancel.FlatStyle")));
			this.cmdCancel.Font = ((System.Drawing.Font)(resources.GetObject("cmdCancel.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdCancel, resources.GetString("cmdCancel.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdCancel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdCancel, resources.GetString("cmdCancel.HelpString"));
			this.cmdCancel.Image = ((System.Drawing.Image)(resources.GetObject("cmdCancel.Image")));
			this.cmdCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.ImageAlign")));
			this.cmdCancel.ImageIndex = ((int)(resources.GetObject("cmdCancel.ImageIndex")));
			this.cmdCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdCancel.ImeMode")));
			this.cmdCancel.Location = ((System.Drawing.Point)(resources.GetObject("cmdCancel.Location")));
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdCancel.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdCancel, ((bool)(resources.GetObject("cmdCancel.ShowHelp"))));
			this.cmdCancel.Size = ((System.Drawing.Size)(resources.GetObject("cmdCancel.Size")));
			this.cmdCancel.TabIndex = ((int)(resources.GetObject("cmdCancel.TabIndex")));
			this.cmdCancel.Text = resources.GetString("cmdCancel.Text");
			this.cmdCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.TextAlign")));
			this.cmdCancel.Visible = ((bool)(resources.GetObject("cmdCancel.Visible")));
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = resources.GetString("helpProvider1.HelpNamespace");
			// 
			// ReportsUI
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdCancel;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.cmdViewReport);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.grpAvailableReports);
			this.Controls.Add(this.lblSelectReport);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ReportsUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.ReportsUI_Load);
			this.grpAvailableReports.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Help is set on Load rather than in the constructor, so it runs only once the form is
		/// shown.
		/// </summary>
		private void ReportsUI_Load(object sender, System.EventArgs e)
		{
			// set help
			DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.Reports);
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				Common.Log.Write(LogLevel.Debug, "ReportsUI.cs: Closing dialog.");
				Close();	
			}
			catch(MercuryException me)
			{
				//Log the error
				string errorDesc = Common.GetErrorDescription(ClientUIError.ReportsUIErrorCloseDialog);
				Common.Log.Write(LogLevel.FatalError,errorDesc,me);
				//Display error message
				MercuryMessageBox.Show(errorDesc, "Error");			
			}
			catch(Exception ex)
			{
				//Log the error
				string errorDesc = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FatalError,errorDesc,ex);
				//Display error message
				MercuryMessageBox.Show(errorDesc, "Error");
			}

		}

		/// <summary>
		/// Options are tested in a fixed order and only the first checked one runs. If none is
		/// checked, the user sees a message but nothing is logged. Any exception from a handler
		/// leaves the dialog open.
		/// </summary>
		private void cmdViewReport_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if(optDeliveryZone.Checked )
				{
					DeliveryZoneSelected();
				}													 
				else if(optDelivery.Checked )
				{
					DeliverySelected();
				}
				else if(optDeliveryTripAnalysis.Checked )
				{
					DeliveryTripAnalysisSelected();
				}
				else if(optDeliveryProblem.Checked )
				{
					DeliveryProblemSelected();
				}
				else
				{
					string errorDesc = Common.GetErrorDescription(ClientUIError.ReportsUISelectReport);
					MercuryMessageBox.Show(errorDesc, "Error");		
				}
			}
			catch(Exception ex)
			{
				//Log the error
				string errorDesc = Common.GetErrorDescription(ClientUIError.ReportsUIErrorOpenReport);
				Common.Log.Write(LogLevel.FatalError,errorDesc,ex);
				//Display error message
				MercuryMessageBox.Show(errorDesc, "Error");
			}
		}
	}
}

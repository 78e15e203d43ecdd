/*
 * Shows a dialog where the user picks between two route optimization modes, confirms a time
 * warning, and then asks the map helper to optimize the route. The constructor preselects a radio
 * button from the caller's option code. The OK handler confirms with the user, runs the
 * optimization and closes the form. Afterwards, Cancel tells the caller whether the user went
 * ahead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;



namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for OptimizeRouteUI.
	/// </summary>
	internal class OptimizeRouteUI : System.Windows.Forms.Form
	{
		private IMapViewHelper _mapHelper;

		private System.ComponentModel.Container components;
		private System.Windows.Forms.RadioButton radioButtonQuickestPath;
		private System.Windows.Forms.RadioButton radioButtonShortestPath;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.GroupBox groupBoxOptimize;

		private System.Windows.Forms.HelpProvider helpProvider1;

		private int _recordCount;
		/// <summary>
		/// Starts true, so closing the form without answering Yes reports a cancel. Only a Yes
		/// answer in buttonOk_Click clears it.
		/// </summary>
		private bool _cancel = true;

		internal bool Cancel => _cancel;


		internal OptimizeRouteUI(int optimizeOption, MapViewHelper mapHelper, int recordCount)
		{
			try
			{
				// Required for Windows Form Designer support
				InitializeComponent();

				//Set the global variables
				_mapHelper = mapHelper;
				_recordCount = recordCount;

				// Any value other than 1, such as 0 or 2, selects the shortest-path button.
				// Because both buttons share groupBoxOptimize, checking one unchecks the
				// designer's default.
				if (optimizeOption == 1)
				{
					radioButtonQuickestPath.Checked = true;
				}
				else
				{
					radioButtonShortestPath.Checked = true;
				}
			}
			catch( Exception ex )
			{
				string errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write( LogLevel.ERROR, errorMessage, ex );
				Common.DisplayMessageBox(this, errorMessage, Text);
			}
		}


		#region CODE USED BY WINDOWS DESIGNER
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptimizeRouteUI));
			this.radioButtonQuickestPath = new System.Windows.Forms.RadioButton();
			this.radioButtonShortestPath = new System.Windows.Forms.RadioButton();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxOptimize = new System.Windows.Forms.GroupBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.groupBoxOptimize.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButtonQuickestPath
			// 
			this.radioButtonQuickestPath.AccessibleDescription = resources.GetString("radioButtonQuickestPath.AccessibleDescription");
			this.radioButtonQuickestPath.AccessibleName = resources.GetString("radioButtonQuickestPath.AccessibleName");
			this.radioButtonQuickestPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("radioButtonQuickestPath.Anchor")));
			this.radioButtonQuickestPath.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("radioButtonQuickestPath.Appearance")));
			this.radioButtonQuickestPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("radioButtonQuickestPath.BackgroundImage")));
			this.radioButtonQuickestPath.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonQuickestPath.CheckAlign")));
			this.radioButtonQuickestPath.Checked = true;
			this.radioButtonQuickestPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("radioButtonQuickestPath.Dock")));
			this.radioButtonQuickestPath.Enabled = ((bool)(resources.GetObject("radioButtonQuickestPath.Enabled")));
			this.radioButtonQuickestPath.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("radioButtonQuickestPath.FlatStyle")));
			this.radioButtonQuickestPath.Font = ((System.Drawing.Font)(resources.GetObject("radioButtonQuickestPath.Font")));
			this.helpProvider1.SetHelpKeyword(this.radioButtonQuickestPath, resources.GetString("radioButtonQuickestPath.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.radioButtonQuickestPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("radioButtonQuickestPath.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.radioButtonQuickestPath, resources.GetString("radioButtonQuickestPath.HelpString"));
			this.radioButtonQuickestPath.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonQuickestPath.Image")));
			this.radioButtonQuickestPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonQuickestPath.ImageAlign")));
			this.radioButtonQuickestPath.ImageIndex = ((int)(resources.GetObject("radioButtonQuickestPath.ImageIndex")));
			this.radioButtonQuickestPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("radioButtonQuickestPath.ImeMode")));
			this.radioButtonQuickestPath.Location = ((System.Drawing.Point)(resources.GetObject("radioButtonQuickestPath.Location")));
			this.radioButtonQuickestPath.Name = "radioButtonQuickestPath";
			this.radioButtonQuickestPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("radioButtonQuickestPath.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.radioButtonQuickestPath, ((bool)(resources.GetObject("radioButtonQuickestPath.ShowHelp"))));
			this.radioButtonQuickestPath.Size = ((System.Drawing.Size)(resources.GetObject("radioButtonQuickestPath.Size")));
			this.radioButtonQuickestPath.TabIndex = ((int)(resources.GetObject("radioButtonQuickestPath.TabIndex")));
			this.radioButtonQuickestPath.TabStop = true;
			this.radioButtonQuickestPath.Text = resources.GetString("radioButtonQuickestPath.Text");
			this.radioButtonQuickestPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonQuickestPath.TextAlign")));
			this.radioButtonQuickestPath.Visible = ((bool)(resources.GetObject("radioButtonQuickestPath.Visible")));
			// 
			// radioButtonShortestPath
			// 
			this.radioButtonShortestPath.AccessibleDescription = resources.GetString("radioButtonShortestPath.AccessibleDescription");
			this.radioButtonShortestPath.AccessibleName = resources.GetString("radioButtonShortestPath.AccessibleName");
			this.radioButtonShortestPath.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("radioButtonShortestPath.Anchor")));
			this.radioButtonShortestPath.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("radioButtonShortestPath.Appearance")));
			this.radioButtonShortestPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("radioButtonShortestPath.BackgroundImage")));
			this.radioButtonShortestPath.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonShortestPath.CheckAlign")));
			this.radioButtonShortestPath.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("radioButtonShortestPath.Dock")));
			this.radioButtonShortestPath.Enabled = ((bool)(resources.GetObject("radioButtonShortestPath.Enabled")));
			this.radioButtonShortestPath.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("radioButtonShortestPath.FlatStyle")));
			this.radioButtonShortestPath.Font = ((System.Drawing.Font)(resources.GetObject("radioButtonShortestPath.Font")));
			this.helpProvider1.SetHelpKeyword(this.radioButtonShortestPath, resources.GetString("radioButtonShortestPath.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.radioButtonShortestPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("radioButtonShortestPath.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.radioButtonShortestPath, resources.GetString("radioButtonShortestPath.HelpString"));
			this.radioButtonShortestPath.Image = ((System.Drawing.Image)(resources.GetObject("radioButtonShortestPath.Image")));
			this.radioButtonShortestPath.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonShortestPath.ImageAlign")));
			this.radioButtonShortestPath.ImageIndex = ((int)(resources.GetObject("radioButtonShortestPath.ImageIndex")));
			this.radioButtonShortestPath.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("radioButtonShortestPath.ImeMode")));
			this.radioButtonShortestPath.Location = ((System.Drawing.Point)(resources.GetObject("radioButtonShortestPath.Location")));
			this.radioButtonShortestPath.Name = "radioButtonShortestPath";
			this.radioButtonShortestPath.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("radioButtonShortestPath.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.radioButtonShortestPath, ((bool)(resources.GetObject("radioButtonShortestPath.ShowHelp"))));
			this.radioButtonShortestPath.Size = ((System.Drawing.Size)(resources.GetObject("radioButtonShortestPath.Size")));
			this.radioButtonShortestPath.TabIndex = ((int)(resources.GetObject("radioButtonShortestPath.TabIndex")));
			this.radioButtonShortestPath.Text = resources.GetString("radioButtonShortestPath.Text");
			this.radioButtonShortestPath.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("radioButtonShortestPath.TextAlign")));
			this.radioButtonShortestPath.Visible = ((bool)(resources.GetObject("radioButtonShortestPath.Visible")));
			// 
			// buttonOk
			// 
			this.buttonOk.AccessibleDescription = resources.GetString("buttonOk.AccessibleDescription");
			this.buttonOk.AccessibleName = resources.GetString("buttonOk.AccessibleName");
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonOk.Anchor")));
			this.buttonOk.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOk.BackgroundImage")));
			this.buttonOk.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonOk.Dock")));
			this.buttonOk.Enabled = ((bool)(resources.GetObject("buttonOk.Enabled")));
			this.buttonOk.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonOk.FlatStyle")));
			this.buttonOk.Font = ((System.Drawing.Font)(resources.GetObject("buttonOk.Font")));
			this.helpProvider1.SetHelpKeyword(this.buttonOk, resources.GetString("buttonOk.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.buttonOk, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonOk.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.buttonOk, resources.GetString("buttonOk.HelpString"));
			this.buttonOk.Image = ((System.Drawing.Image)(resources.GetObject("buttonOk.Image")));
			this.buttonOk.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOk.ImageAlign")));
			this.buttonOk.ImageIndex = ((int)(resources.GetObject("buttonOk.ImageIndex")));
			this.buttonOk.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonOk.ImeMode")));
			this.buttonOk.Location = ((System.Drawing.Point)(resources.GetObject("buttonOk.Location")));
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonOk.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.buttonOk, ((bool)(resources.GetObject("buttonOk.ShowHelp"))));
			this.buttonOk.Size = ((System.Drawing.Size)(resources.GetObject("buttonOk.Size")));
			this.buttonOk.TabIndex = ((int)(resources.GetObject("buttonOk.TabIndex")));
			this.buttonOk.Text = resources.GetString("buttonOk.Text");
			this.buttonOk.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonOk.TextAlign")));
			this.buttonOk.Visible = ((bool)(resources.GetObject("buttonOk.Visible")));
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// groupBoxOptimize
			// 
			this.groupBoxOptimize.AccessibleDescription = resources.GetString("groupBoxOptimize.AccessibleDescription");
			this.groupBoxOptimize.AccessibleName = resources.GetString("groupBoxOptimize.AccessibleName");
			this.groupBoxOptimize.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxOptimize.Anchor")));
			this.groupBoxOptimize.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxOptimize.BackgroundImage")));
			this.groupBoxOptimize.Controls.Add(this.radioButtonQuickestPath);
			this.groupBoxOptimize.Controls.Add(this.radioButtonShortestPath);
			this.groupBoxOptimize.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxOptimize.Dock")));
			this.groupBoxOptimize.Enabled = ((bool)(resources.GetObject("groupBoxOptimize.Enabled")));
			this.groupBoxOptimize.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxOptimize.Font")));
			this.helpProvider1.SetHelpKeyword(this.groupBoxOptimize, resources.GetString("groupBoxOptimize.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.groupBoxOptimize, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBoxOptimize.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.groupBoxOptimize, resources.GetString("groupBoxOptimize.HelpString"));
			this.groupBoxOptimize.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxOptimize.ImeMode")));
			this.groupBoxOptimize.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxOptimize.Location")));
			this.groupBoxOptimize.Name = "groupBoxOptimize";
			this.groupBoxOptimize.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxOptimize.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.groupBoxOptimize, ((bool)(resources.GetObject("groupBoxOptimize.ShowHelp"))));
			this.groupBoxOptimize.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxOptimize.Size")));
			this.groupBoxOptimize.TabIndex = ((int)(resources.GetObject("groupBoxOptimize.TabIndex")));
			this.groupBoxOptimize.TabStop = false;
			this.groupBoxOptimize.Text = resources.GetString("groupBoxOptimize.Text");
			this.groupBoxOptimize.Visible = ((bool)(resources.GetObject("groupBoxOptimize.Visible")));
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = resources.GetString("helpProvider1.HelpNamespace");
			// 
			// OptimizeRouteUI
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.groupBoxOptimize);
			this.Controls.Add(this.buttonOk);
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
			this.Name = "OptimizeRouteUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.OptimizeRouteUI_Load);
			this.groupBoxOptimize.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				string confirmMessage = string.Empty;
				DialogResult dr = DialogResult.None;

				// Counts up to 50 get the several-minutes warning and larger counts get the
				// ten-minute one. A count of exactly 50 matches this first test.
				if (_recordCount <= 50)
				{
					confirmMessage = Common.GetErrorDescription( ClientUIError.OptimizeOptionsSeveralMinutes );
					dr = Common.DisplayMessageBox(this, confirmMessage, Text, MessageBoxButtons.YesNo,
						MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}
				else if (_recordCount >= 50)
				{
					confirmMessage = Common.GetErrorDescription( ClientUIError.OptimizeOptions10Minutes );
					dr = Common.DisplayMessageBox(this, confirmMessage, Text, MessageBoxButtons.YesNo,
						MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				}
				// Any other answer leaves _cancel true, but the form still closes below.
				if (dr.Equals(DialogResult.Yes))
				{
					_cancel = false;

					// Option codes match the constructor's: 1 for quickest and 2 for shortest.
					if (radioButtonQuickestPath.Checked)
					{
						_mapHelper.OptimizeRoute(1);
					}
					if (radioButtonShortestPath.Checked)
					{
						_mapHelper.OptimizeRoute(2);
					}
				}
				Close();
			}
			catch( Exception ex )
			{
				string errorMessage = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write( LogLevel.ERROR, errorMessage, ex );
				Common.DisplayMessageBox(this, errorMessage, Text);
			}
			finally
			{
				// Resets the cursor even when the optimization or a message box throws.
				Cursor.Current = Cursors.Default;
			}
		}

		private void OptimizeRouteUI_Load(object sender, System.EventArgs e)
		{
			DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.OptimizeRoute);		
		}
	}
}

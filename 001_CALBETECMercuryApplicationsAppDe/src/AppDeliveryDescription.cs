using System.Windows.Forms;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Shown by Main instead of the program when start-up reports that the module is not
	/// licensed: it tells what the delivery module does and that it is not licensed. OK
	/// closes it, and Main then ends the program.
	/// </summary>
	internal class AppDeliveryDescription : Form
	{
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Button cmdOk;

		internal AppDeliveryDescription()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Lays the dialog out in code: the description and an OK button.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDescription = new System.Windows.Forms.Label();
			this.cmdOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(12, 12);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(376, 128);
			this.lblDescription.Text = "Delivery Processing plans and follows the delivery of orders: it draws delivery zones, "
				+ "groups the orders of a day into routes on the map, prints route manifests and directions, "
				+ "follows the routes in progress and records the truck returns and the outcome of each delivery."
				+ "\n\nThe module is not licensed. Please contact your system administrator.";
			// 
			// cmdOk
			// 
			this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOk.Location = new System.Drawing.Point(313, 148);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(75, 23);
			this.cmdOk.TabIndex = 0;
			this.cmdOk.Text = "OK";
			// 
			// AppDeliveryDescription
			// 
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdOk;
			this.ClientSize = new System.Drawing.Size(400, 183);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.cmdOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AppDeliveryDescription";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Delivery Processing";
			this.ResumeLayout(false);
		}
	}
}

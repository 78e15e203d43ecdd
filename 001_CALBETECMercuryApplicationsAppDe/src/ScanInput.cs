using System.Windows.Forms;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// The box the tilde key opens in place of a barcode scanner. A keyboard-wedge scanner sends
	/// the tilde, then the order number, then Enter: the number lands in txtScanInput and Enter
	/// closes the box. The caller reads txtScanInput.Text after ShowDialog returns.
	/// </summary>
	internal class ScanInput : Form
	{
		private System.Windows.Forms.Label lblScanInput;
		internal System.Windows.Forms.TextBox txtScanInput;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdEscape;

		internal ScanInput()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Lays the box out in code: a label, the input box, and OK (Enter) and Cancel (Esc).
		/// </summary>
		private void InitializeComponent()
		{
			this.lblScanInput = new System.Windows.Forms.Label();
			this.txtScanInput = new System.Windows.Forms.TextBox();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblScanInput
			// 
			this.lblScanInput.Location = new System.Drawing.Point(12, 12);
			this.lblScanInput.Name = "lblScanInput";
			this.lblScanInput.Size = new System.Drawing.Size(260, 16);
			this.lblScanInput.Text = "Scan or type the order number:";
			// 
			// txtScanInput
			// 
			this.txtScanInput.Location = new System.Drawing.Point(12, 32);
			this.txtScanInput.Name = "txtScanInput";
			this.txtScanInput.Size = new System.Drawing.Size(260, 20);
			this.txtScanInput.TabIndex = 0;
			// 
			// cmdOk
			// 
			this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOk.Location = new System.Drawing.Point(116, 64);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(75, 23);
			this.cmdOk.TabIndex = 1;
			this.cmdOk.Text = "OK";
			// 
			// cmdEscape
			// 
			this.cmdEscape.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdEscape.Location = new System.Drawing.Point(197, 64);
			this.cmdEscape.Name = "cmdEscape";
			this.cmdEscape.Size = new System.Drawing.Size(75, 23);
			this.cmdEscape.TabIndex = 2;
			this.cmdEscape.Text = "Cancel";
			// 
			// ScanInput
			// 
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdEscape;
			this.ClientSize = new System.Drawing.Size(284, 99);
			this.Controls.Add(this.lblScanInput);
			this.Controls.Add(this.txtScanInput);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.cmdEscape);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScanInput";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Scan Order";
			// The scanner types straight on after the tilde, so the input box must hold the focus
			// from the moment the box opens.
			this.ActiveControl = this.txtScanInput;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

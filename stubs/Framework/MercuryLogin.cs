// Stand-in for the framework's MercuryLogin (the sign-in dialog of the sign-in service), written
// from the program's calls. There is no sign-in service here: every sign-in is refused, so the
// dialog can only be cancelled and grants nothing.

using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Sign-in dialog. After it closes with OK, <see cref="EmployeeID"/> and
	/// <see cref="EmployeePermission"/> describe the signed-in employee.
	/// </summary>
	public class MercuryLogin : Form
	{
		private readonly TextBox txtUserName;
		private readonly TextBox txtPassword;
		private readonly int _employeeID = -1;
		private readonly Permission[] _employeePermission = new Permission[0];

		/// <summary>
		/// Creates the dialog.
		/// </summary>
		public MercuryLogin()
		{
			Label lblUserName = new Label();
			lblUserName.Text = "User name:";
			lblUserName.SetBounds(12, 15, 80, 20);

			txtUserName = new TextBox();
			txtUserName.SetBounds(100, 12, 180, 20);

			Label lblPassword = new Label();
			lblPassword.Text = "Password:";
			lblPassword.SetBounds(12, 43, 80, 20);

			txtPassword = new TextBox();
			txtPassword.PasswordChar = '*';
			txtPassword.SetBounds(100, 40, 180, 20);

			Button cmdOK = new Button();
			cmdOK.Text = "OK";
			cmdOK.SetBounds(124, 74, 75, 23);
			cmdOK.Click += new EventHandler(this.cmdOK_Click);

			Button cmdCancel = new Button();
			cmdCancel.Text = "Cancel";
			cmdCancel.DialogResult = DialogResult.Cancel;
			cmdCancel.SetBounds(205, 74, 75, 23);

			Text = "Sign in";
			ClientSize = new Size(292, 109);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			AcceptButton = cmdOK;
			CancelButton = cmdCancel;
			Controls.AddRange(new Control[] { lblUserName, txtUserName, lblPassword, txtPassword, cmdOK, cmdCancel });
		}

		/// <summary>
		/// Id of the signed-in employee; -1 while nobody is signed in.
		/// </summary>
		public int EmployeeID
		{
			get { return _employeeID; }
		}

		/// <summary>
		/// Permissions of the signed-in employee; empty while nobody is signed in.
		/// </summary>
		public Permission[] EmployeePermission
		{
			get { return _employeePermission; }
		}

		/// <summary>
		/// Tries to sign in. No sign-in service answers here, so the sign-in is refused and the
		/// dialog stays open.
		/// </summary>
		private void cmdOK_Click(object sender, EventArgs e)
		{
			MessageBox.Show(this, "The user name or password is not valid.", Text, MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
			txtPassword.Text = string.Empty;
			txtUserName.Focus();
		}
	}
}

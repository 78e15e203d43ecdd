// Replacement of the framework's MercuryAboutBox, written from the program's calls.

using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// About box: the program's title and version, and a description.
	/// </summary>
	public class MercuryAboutBox : Form
	{
		/// <summary>
		/// Creates the about box of a program.
		/// </summary>
		/// <param name="description">Text describing the program.</param>
		/// <param name="assembly">The program's assembly, for its title and version.</param>
		public MercuryAboutBox(string description, Assembly assembly)
		{
			AssemblyName name = assembly.GetName();
			string title = name.Name;
			AssemblyTitleAttribute titleAttribute =
				(AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
			if (titleAttribute != null && titleAttribute.Title.Length > 0)
				title = titleAttribute.Title;

			Label lblTitle = new Label();
			lblTitle.Text = title + "  " + name.Version;
			lblTitle.Font = new Font(Font, FontStyle.Bold);
			lblTitle.SetBounds(12, 12, 316, 20);

			Label lblDescription = new Label();
			lblDescription.Text = description;
			lblDescription.SetBounds(12, 40, 316, 80);

			Button cmdOK = new Button();
			cmdOK.Text = "OK";
			cmdOK.DialogResult = DialogResult.OK;
			cmdOK.SetBounds(253, 128, 75, 23);

			Text = "About " + title;
			ClientSize = new Size(340, 163);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = cmdOK;
			CancelButton = cmdOK;
			Controls.AddRange(new Control[] { lblTitle, lblDescription, cmdOK });
		}
	}
}

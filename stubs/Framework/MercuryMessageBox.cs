// Replacement of the framework's MercuryMessageBox, written from the program's calls.
// Each overload shows the standard message box with the same arguments.

using System.Windows.Forms;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Shows message boxes for the programs.
	/// </summary>
	public static class MercuryMessageBox
	{
		/// <summary>
		/// Shows a message with an OK button.
		/// </summary>
		/// <param name="text">Message to show.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(string text)
		{
			return MessageBox.Show(text);
		}

		/// <summary>
		/// Shows a message with a caption and an OK button.
		/// </summary>
		/// <param name="text">Message to show.</param>
		/// <param name="caption">Title of the box.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(string text, string caption)
		{
			return MessageBox.Show(text, caption);
		}

		/// <summary>
		/// Shows a message with a caption and the given buttons.
		/// </summary>
		/// <param name="text">Message to show.</param>
		/// <param name="caption">Title of the box.</param>
		/// <param name="buttons">Buttons to offer.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
		{
			return MessageBox.Show(text, caption, buttons);
		}

		/// <summary>
		/// Shows a message with a caption, the given buttons and an icon.
		/// </summary>
		/// <param name="text">Message to show.</param>
		/// <param name="caption">Title of the box.</param>
		/// <param name="buttons">Buttons to offer.</param>
		/// <param name="icon">Icon to show.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}

		/// <summary>
		/// Shows a message with a caption, the given buttons, an icon and a default button.
		/// </summary>
		/// <param name="text">Message to show.</param>
		/// <param name="caption">Title of the box.</param>
		/// <param name="buttons">Buttons to offer.</param>
		/// <param name="icon">Icon to show.</param>
		/// <param name="defaultButton">Button chosen by the Enter key.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
			MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(text, caption, buttons, icon, defaultButton);
		}

		/// <summary>
		/// Shows a message with a caption in front of a window.
		/// </summary>
		/// <param name="owner">Window that owns the box.</param>
		/// <param name="text">Message to show.</param>
		/// <param name="caption">Title of the box.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(IWin32Window owner, string text, string caption)
		{
			return MessageBox.Show(owner, text, caption);
		}

		/// <summary>
		/// Shows a message with a caption, the given buttons, an icon and a default button in front
		/// of a window.
		/// </summary>
		/// <param name="owner">Window that owns the box.</param>
		/// <param name="text">Message to show.</param>
		/// <param name="caption">Title of the box.</param>
		/// <param name="buttons">Buttons to offer.</param>
		/// <param name="icon">Icon to show.</param>
		/// <param name="defaultButton">Button chosen by the Enter key.</param>
		/// <returns>The button the user pressed.</returns>
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
			MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
		}
	}
}

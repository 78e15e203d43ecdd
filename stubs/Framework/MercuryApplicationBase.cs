// Replacement of the framework's MercuryApplicationBase, written from the program's calls.
// The licence check stands in for a licence server that refuses every user: HasUserLicense is
// always false.

using System;
using System.Windows.Forms;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Base of a program's main window: gives it a log and checks the user's licence for the
	/// program.
	/// </summary>
	public abstract class MercuryApplicationBase : Form
	{
		private readonly Log _log;

		/// <summary>
		/// Creates the window and its log, named after <see cref="GetApplicationName"/>.
		/// </summary>
		protected MercuryApplicationBase()
		{
			_log = new Log(GetApplicationName());
			this.Closed += new EventHandler(this.MercuryApplicationBase_Closed);
		}

		/// <summary>
		/// Id of the program's resource in the licence and permission records.
		/// </summary>
		/// <returns>The resource id.</returns>
		protected abstract int GetMercuryResourceID();

		/// <summary>
		/// Name of the program.
		/// </summary>
		/// <returns>The program's name.</returns>
		protected abstract string GetApplicationName();

		/// <summary>
		/// The program's log.
		/// </summary>
		protected Log Log
		{
			get { return _log; }
		}

		/// <summary>
		/// Whether the user holds a licence for the program. There is no licence server here, so
		/// the answer is always no.
		/// </summary>
		protected bool HasUserLicense
		{
			get
			{
				_log.Write(LogLevel.WARN, "The module is not licensed: no licence for {0} (resource {1}).",
					GetApplicationName(), GetMercuryResourceID());
				return false;
			}
		}

		/// <summary>
		/// Ends the program's session when the window closes.
		/// </summary>
		/// <param name="sender">The window.</param>
		/// <param name="e">Event data.</param>
		protected void MercuryApplicationBase_Closed(object sender, EventArgs e)
		{
			_log.Write(LogLevel.INFO, "{0} closed.", GetApplicationName());
		}
	}
}

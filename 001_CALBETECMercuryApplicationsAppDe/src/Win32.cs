namespace CALBETEC.Mercury.Applications.AppDelivery
{
	using System;
	using System.Windows.Forms;
	
	/// <summary>
	/// Holds the native user32 entry points this program calls directly, and the window message
	/// constants it compares with; only SendMessage is declared here.
	/// </summary>
	public class Win32
	{
		/// <summary>
		/// Sent to both applications when activation moves from a window of one to a window of the
		/// other; a non-zero WParam means this application is the one being activated.
		/// </summary>
		public const int WM_ACTIVATEAPP = 0x001C;

		/// <summary>
		/// SendMessage blocks until the target window has processed the message. The handle is
		/// passed as int, so on a 64-bit process a window handle above 32 bits would not fit, and
		/// every argument and the result are 32-bit unsigned values.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll",CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public static extern     UInt32 SendMessage(int hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam); 
	} 
}

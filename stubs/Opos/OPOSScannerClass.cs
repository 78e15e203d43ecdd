// Stand-in for the OPOS 1.9 scanner control (OposScanner_1_9_Lib), written from the program's calls; no
// vendor source was used. There is no scanner device or service here: the control is never opened, so
// it holds no data, never raises a data event, and every method answers with the OPOS result code for
// a closed control.
namespace OposScanner_1_9_Lib
{
	/// <summary>
	/// The scanner control object, always closed.
	/// </summary>
	public class OPOSScannerClass
	{
		/// <summary>OPOS result code: the control is not open.</summary>
		private const int OPOS_E_CLOSED = 101;

		private bool _dataEventEnabled;
		private bool _freezeEvents;
		private bool _decodeData;

		/// <summary>The data of the last scan: none.</summary>
		public string ScanData
		{
			get { return string.Empty; }
		}

		/// <summary>The decoded label of the last scan: none.</summary>
		public string ScanDataLabel
		{
			get { return string.Empty; }
		}

		public bool DataEventEnabled
		{
			get { return _dataEventEnabled; }
			set { _dataEventEnabled = value; }
		}

		/// <summary>
		/// Whether the device is enabled: a closed control cannot be enabled, so it stays false.
		/// </summary>
		public bool DeviceEnabled
		{
			get { return false; }
			set { }
		}

		public bool FreezeEvents
		{
			get { return _freezeEvents; }
			set { _freezeEvents = value; }
		}

		public bool DecodeData
		{
			get { return _decodeData; }
			set { _decodeData = value; }
		}

		public int ClaimDevice(int Timeout)
		{
			return OPOS_E_CLOSED;
		}

		public int ClearInput()
		{
			return OPOS_E_CLOSED;
		}

		public int ReleaseDevice()
		{
			return OPOS_E_CLOSED;
		}

		public int Close()
		{
			return OPOS_E_CLOSED;
		}
	}
}

// Replacement of the framework's GeneralSystemConfiguration, written from the program's calls.
// The system settings are appSettings of the program's .config file: "DeliveryWebServiceURL",
// "AddressVerificationWebServiceURL" and "DeliveryAutoRefreshFlag".

using System.Configuration;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Settings shared by the whole system, read from the program's .config file when the object
	/// is created.
	/// </summary>
	public class GeneralSystemConfiguration
	{
		private const string DeliveryWebServiceURLKey = "DeliveryWebServiceURL";
		private const string AddressVerificationWebServiceURLKey = "AddressVerificationWebServiceURL";
		private const string DeliveryAutoRefreshFlagKey = "DeliveryAutoRefreshFlag";

		private readonly string _deliveryWebServiceURL;
		private readonly string _addressVerificationWebServiceURL;
		private string _deliveryAutoRefreshFlag;

		/// <summary>
		/// Reads the system settings.
		/// </summary>
		public GeneralSystemConfiguration()
		{
			_deliveryWebServiceURL = ProgramSettings.Get(DeliveryWebServiceURLKey);
			_addressVerificationWebServiceURL = ProgramSettings.Get(AddressVerificationWebServiceURLKey);
			_deliveryAutoRefreshFlag = ProgramSettings.Get(DeliveryAutoRefreshFlagKey) ?? "false";
		}

		/// <summary>
		/// Address of the delivery web service.
		/// </summary>
		public string DeliveryWebServiceURL
		{
			get { return _deliveryWebServiceURL; }
		}

		/// <summary>
		/// Address of the address verification web service.
		/// </summary>
		public string AddressVerificationWebServiceURL
		{
			get { return _addressVerificationWebServiceURL; }
		}

		/// <summary>
		/// "true" when the delivery screen refreshes itself; "false" when the setting is missing.
		/// </summary>
		public string DeliveryAutoRefreshFlag
		{
			get { return _deliveryAutoRefreshFlag; }
			set { _deliveryAutoRefreshFlag = value; }
		}

		/// <summary>
		/// Stores <see cref="DeliveryAutoRefreshFlag"/> in the program's .config file.
		/// </summary>
		public void Save()
		{
			Configuration config = ProgramSettings.Open();

			KeyValueConfigurationElement setting = config.AppSettings.Settings[DeliveryAutoRefreshFlagKey];
			if (setting == null)
				config.AppSettings.Settings.Add(DeliveryAutoRefreshFlagKey, _deliveryAutoRefreshFlag);
			else
				setting.Value = _deliveryAutoRefreshFlag;

			config.Save(ConfigurationSaveMode.Modified);
		}
	}
}

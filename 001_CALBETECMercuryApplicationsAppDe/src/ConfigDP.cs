/*
 * Holds the delivery module's settings from three sources: flags queried from the delivery web API
 * service, options read from and written to the local client INI, and a refresh interval read from
 * the DeliveryPlus database settings group. The constructor queries address verification and GPS
 * licensing once, then calls RefreshConfig. Load also calls RefreshConfig, which re-queries the
 * Advantage flag and reloads the database group. The INI-backed properties read through
 * GetMercurySetting on every access and write at once through SetDPIniSetting. Save does nothing,
 * so DeliveryRefreshInterval changes stay in memory.
 */
using System;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Summary description for Configuration.
	/// </summary>
	internal class ConfigDP: CALBETEC.Mercury.Common.LocalConfiguration
	{
		/// <summary>
		/// Database settings group loaded by RefreshConfig; the refresh interval is read from it.
		/// </summary>
		private ConfigDataSet _dpConfig;
		private GeneralSystemConfiguration systemConfig;
		/// <summary>
		/// Taken from Common.DeliveryWebAPI and replaced on each RefreshConfig.
		/// </summary>
		private DPService deliveryService;

		#region Defines and variable declarations

        //True to autoassign destinations to the map
		private bool _autoAddressVerification;
        //True to just assign zoones, and not draw directions
		private bool _zoneAssignmentOnly;
        //True when the Mercury Advantage module is present
		private bool _advantagePresent;
        //True when a device is licensed
        private bool _gpsDeviceLicensed;
		/// <summary>
		/// Filled by RefreshConfig from the DeliveryRefreshInterval database setting, with "3"
		/// passed as the fallback.
		/// </summary>
		private int _deliveryRefreshInterval;

		private const bool _upgradeToMostProbableMatch = false;
		#endregion

		#region Properties
		internal bool AutoAddressVerification
		{
			get { return _autoAddressVerification; }
		}

		internal bool UpgradeToMostProbableMatch
		{
			// Returns the literal false, the same value the _upgradeToMostProbableMatch constant
			// holds.
			get { return false; }
		}
		internal bool ZoneAssignmentOnly
		{
			get {return _zoneAssignmentOnly;}
		}

		internal bool AdvantagePresent
		{
			get {return _advantagePresent;}
			set{}
		}
		internal bool GPSDeviceLicensed
		{
			get { return _gpsDeviceLicensed;}
            set{}
		}

		/// <summary>
		/// Origin Option stored in the client INI
		/// </summary>
		public String OriginOption
		{
			get
			{
				// Passes the name of Origin.None as the fallback value.
				return GetMercurySetting(MercurySettingType.LocalSetting,
										"General",
										"OriginOption",
										Origin.None.ToString());
			}

			set
			{
				SetDPIniSetting("General", "OriginOption", value);
			}
		}

		/// <summary>
		/// Origin Address stored in the client INI
		/// </summary>
		public String OriginAddress
		{
			get
			{
				// Any exception while reading the setting yields an empty address.
				try
				{
					return GetMercurySetting(MercurySettingType.LocalSetting,
											"General",
											"OriginAddress",
											"");
				}
				catch
				{
					return "";
				}
			}

			set
			{
				SetDPIniSetting("General", "OriginAddress", value);
			}
		}

		public bool DrawZoneInCreateRoute
		{
			get
			{
				bool retValue;
				string setting;

				try
				{
					retValue = false;

					// The key DrawZoneInCreateZone is shared with the setter below, so both must
					// change together for values to round-trip.
					setting = GetMercurySetting(MercurySettingType.LocalSetting,
												"General",
												"DrawZoneInCreateZone",
												"");
					// Uppercasing makes the match case-insensitive. For example, "yes" or "On"
					// give true, while any other text, including an empty string, gives false.
					setting = setting.ToUpper();

					switch ( setting )
					{
						case "TRUE":
						case "YES":
						case "ON":
							retValue = true;
							break;

						default:
							break;

					}

					return retValue;
				}
				catch
				{
					// A read failure gives false here, while the print and show-all getters below
					// give true on failure.
					return false;
				}

			}

			set
			{
				string setting;
				// Writes "TRUE" or "FALSE", which the getter's switch accepts after uppercasing.
				setting = value?"TRUE":"FALSE";

				SetDPIniSetting("General",
								"DrawZoneInCreateZone",
								setting);

			}
		}


		/// <summary>
		/// PrintDeliveryDirection tells the driver to print directions also
		/// </summary>
		public bool PrintDeliveryDirection
		{
			get
			{
				bool retValue;
				string setting;

				try
				{
					retValue = false;

					setting = GetMercurySetting(MercurySettingType.LocalSetting,
												"General",
												"PrintDirections",
												"");
					setting = setting.ToUpper();

					switch ( setting )
					{
						case "TRUE":
						case "YES":
						case "ON":
							retValue = true;
							break;

						default:
							break;

					}

					return retValue;
				}
				catch
				{
					// An unset or unrecognized value yields false, but an exception while reading
					// yields true.
					return true;
				}
			}

			set
			{
				string setting;
				setting = value?"TRUE":"FALSE";

				SetDPIniSetting("General",
								"PrintDirections",
								setting);
			}
		}


		/// <summary>
		/// PrintDeliveryManifest tells the driver to print manifest also
		/// </summary>
		public bool PrintDeliveryManifest
		{
			get
			{
				bool retValue;
				string setting;

				try
				{
					retValue = false;

					setting = GetMercurySetting(MercurySettingType.LocalSetting,
												"General",
												"PrintManifest",
												"");
					setting = setting.ToUpper();

					switch ( setting )
					{
						case "TRUE":
						case "YES":
						case "ON":
							retValue = true;
							break;

						default:
							break;

					}

					return retValue;
				}
				catch
				{
					return true;
				}
			}

			set
			{
				string setting;
				setting = value?"TRUE":"FALSE";

				SetDPIniSetting("General",
								"PrintManifest",
								setting);

			}
		}

		/// <summary>
		/// PrintDeliveryBarCodeManifest tells the driver to print the bar code manifest also
		/// </summary>
		public bool PrintDeliveryBarCodeManifest
		{
			get
			{
				bool retValue;
				string setting;

				try
				{
					retValue = false;

					setting = GetMercurySetting(MercurySettingType.LocalSetting,
												"General",
												"PrintBarCodeManifest",
												"");
					setting = setting.ToUpper();

					switch ( setting )
					{
						case "TRUE":
						case "YES":
						case "ON":
							retValue = true;
							break;

						default:
							break;

					}

					return retValue;
				}
				catch
				{
					return true;
				}
			}

			set
			{
				string setting;
				setting = value?"TRUE":"FALSE";

				SetDPIniSetting("General",
								"PrintBarCodeManifest",
								setting);

			}
		}

		/// <summary>
		/// ShowAllEmployeesInDelivery tells the driver to show all employees in Delivery screen
		/// </summary>
		public bool ShowAllEmployeesInDelivery
		{
			get
			{
				bool retValue;
				string setting;

				try
				{
					retValue = false;

					setting = GetMercurySetting(MercurySettingType.LocalSetting,
												"General",
												"ShowAllEmployees",
												"");
					setting = setting.ToUpper();

					switch ( setting )
					{
						case "TRUE":
						case "YES":
						case "ON":
							retValue = true;
							break;

						default:
							break;

					}

					return retValue;
				}
				catch
				{
					return true;
				}
			}

			set
			{
				string setting;
				setting = value?"TRUE":"FALSE";

				SetDPIniSetting("General",
								"ShowAllEmployees",
								setting);

			}
		}

		public int DeliveryRefreshInterval
		{
			get
			{
				return _deliveryRefreshInterval;
			}

			set
			{
				_deliveryRefreshInterval = value;
			}
		}
		#endregion

		private void SetDPIniSetting( string section, string key, string settingValue )
		{
			string sPath;
			sPath = GetMercuryApplicationPath();
			// Appends client.ini with exactly one separating backslash, so both "C:\App" and
			// "C:\App\" give "C:\App\client.ini".
			sPath += (sPath.EndsWith(@"\")?"client.ini":@"\client.ini");

			SetIniSetting(sPath, section, key, settingValue);

		}

		/// <summary>
		/// The service is fetched before RefreshConfig runs. Address verification and GPS licensing
		/// are queried only here, so later calls to RefreshConfig or Load leave them unchanged.
		/// </summary>
		internal ConfigDP()
		{
			systemConfig = new GeneralSystemConfiguration();
			deliveryService = Common.DeliveryWebAPI;
			_autoAddressVerification = deliveryService.DoAutoAddressVerification();
			_gpsDeviceLicensed = deliveryService.IsGPSDeviceLicensed();
			RefreshConfig();
		}

		/// <summary>
		/// Reloading means re-running RefreshConfig, which re-queries the Advantage flag and the
		/// database group but not the two flags set in the constructor.
		/// </summary>
		protected override void Load()
		{
            RefreshConfig();
		}

		/// <summary>
		/// Nothing is persisted here. The INI-backed setters write immediately, and
		/// DeliveryRefreshInterval is kept only in memory.
		/// </summary>
		public override void Save()
		{
		}

		internal void RefreshConfig()
		{
            systemConfig = new GeneralSystemConfiguration();
			deliveryService = Common.DeliveryWebAPI;
			_advantagePresent = deliveryService.IsAdvantagePresent();
			// Must run before the next line, which reads the interval from this group.
			_dpConfig = LoadDatabaseSettings(ConfigGroup.DeliveryPlus);
			// Stored text that is not numeric makes Convert.ToInt32 throw, and the exception
			// leaves the constructor or Load. A null value converts to 0.
			DeliveryRefreshInterval = Convert.ToInt32(GetDatabaseSetting(_dpConfig, "DeliveryRefreshInterval", "3"));
		}
	}
}

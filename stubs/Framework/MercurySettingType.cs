// Replacement of the framework's MercurySettingType, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Where <see cref="LocalConfiguration.GetMercurySetting(MercurySettingType, string, string)"/> reads a setting.
	/// </summary>
	public enum MercurySettingType
	{
		/// <summary>The client INI file (client.ini in the application folder).</summary>
		LocalSetting = 0,
		/// <summary>Same as <see cref="LocalSetting"/>.</summary>
		Client = LocalSetting,

		/// <summary>The program's settings: the appSettings of its .config file, key "section.key".</summary>
		Application = 1,
		/// <summary>Same as <see cref="Application"/>.</summary>
		APPLICATION_SPECIFIC = Application
	}
}

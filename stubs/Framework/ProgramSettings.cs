// Part of the replacement of the framework's configuration classes: reads the appSettings of the
// program's .config file from the file itself each time, so that a value saved by the program
// (or written by anyone else) is seen by the next read.

using System;
using System.Configuration;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// The appSettings of the program's .config file.
	/// </summary>
	internal static class ProgramSettings
	{
		/// <summary>
		/// Opens the program's .config file (the configuration file of the current application domain).
		/// </summary>
		/// <returns>The configuration, empty if the file does not exist.</returns>
		internal static Configuration Open()
		{
			ExeConfigurationFileMap map = new ExeConfigurationFileMap();
			map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
		}

		/// <summary>
		/// Reads one appSetting.
		/// </summary>
		/// <param name="key">Key of the setting.</param>
		/// <returns>Its value, or null if it is not there.</returns>
		internal static string Get(string key)
		{
			KeyValueConfigurationElement setting = Open().AppSettings.Settings[key];
			return setting == null ? null : setting.Value;
		}
	}
}

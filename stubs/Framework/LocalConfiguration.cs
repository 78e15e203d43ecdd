// Replacement of the framework's LocalConfiguration, written from the program's calls.
// The application folder is the appSetting "MercuryApplicationPath" of the program's .config, or the
// folder of the program. Client settings live in client.ini there; program settings and the
// settings of a ConfigGroup are appSettings ("section.key" and "group.key").

using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Base of a program's configuration: reads and writes the settings of the client and of the
	/// program.
	/// </summary>
	public abstract class LocalConfiguration
	{
		/// <summary>Name of the client INI file in the application folder.</summary>
		private const string ClientIniFile = "client.ini";

		/// <summary>
		/// Creates the configuration.
		/// </summary>
		protected LocalConfiguration()
		{
		}

		/// <summary>
		/// Reads the configuration again.
		/// </summary>
		protected abstract void Load();

		/// <summary>
		/// Stores the configuration.
		/// </summary>
		public abstract void Save();

		/// <summary>
		/// Returns the application folder, without a separator at its end: the appSetting
		/// "MercuryApplicationPath", or the folder of the program.
		/// </summary>
		/// <returns>The application folder.</returns>
		public static string GetMercuryApplicationPath()
		{
			string path = ProgramSettings.Get("MercuryApplicationPath");
			if (string.IsNullOrEmpty(path))
				path = AppDomain.CurrentDomain.BaseDirectory;
			return path.TrimEnd('\\', '/');
		}

		/// <summary>
		/// Reads a setting.
		/// </summary>
		/// <param name="settingType">Where the setting is kept.</param>
		/// <param name="section">Section of the setting.</param>
		/// <param name="key">Name of the setting in its section.</param>
		/// <returns>The value, or null if the setting is not there.</returns>
		public static string GetMercurySetting(MercurySettingType settingType, string section, string key)
		{
			return GetMercurySetting(settingType, section, key, null);
		}

		/// <summary>
		/// Reads a setting.
		/// </summary>
		/// <param name="settingType">Where the setting is kept.</param>
		/// <param name="section">Section of the setting.</param>
		/// <param name="key">Name of the setting in its section.</param>
		/// <param name="defaultValue">Value returned if the setting is not there.</param>
		/// <returns>The value, or <paramref name="defaultValue"/>.</returns>
		public static string GetMercurySetting(MercurySettingType settingType, string section, string key, string defaultValue)
		{
			string value;
			if (settingType == MercurySettingType.Application)
				value = ProgramSettings.Get(section + "." + key);
			else
				value = ReadIniSetting(Path.Combine(GetMercuryApplicationPath(), ClientIniFile), section, key);
			return value ?? defaultValue;
		}

		/// <summary>
		/// Writes a setting into an INI file, replacing its old value. The file and the section are
		/// created when missing.
		/// </summary>
		/// <param name="iniFilePath">Path of the INI file (backslashes are taken as folder separators).</param>
		/// <param name="section">Section of the setting.</param>
		/// <param name="key">Name of the setting in its section.</param>
		/// <param name="value">Value to write.</param>
		protected static void SetIniSetting(string iniFilePath, string section, string key, string value)
		{
			string path = LocalPath(iniFilePath);
			List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
			string entry = key + "=" + value;

			int sectionLine = -1;
			for (int i = 0; i < lines.Count; i++)
			{
				string sectionName = SectionName(lines[i]);
				if (sectionName == null)
				{
					if (sectionLine >= 0 && string.Equals(KeyName(lines[i]), key, StringComparison.OrdinalIgnoreCase))
					{
						lines[i] = entry;
						File.WriteAllLines(path, lines.ToArray());
						return;
					}
				}
				else if (sectionLine >= 0)
				{
					// The section ends here without the key: add it at the section's end.
					lines.Insert(i, entry);
					File.WriteAllLines(path, lines.ToArray());
					return;
				}
				else if (string.Equals(sectionName, section, StringComparison.OrdinalIgnoreCase))
				{
					sectionLine = i;
				}
			}

			if (sectionLine < 0)
				lines.Add("[" + section + "]");
			lines.Add(entry);
			File.WriteAllLines(path, lines.ToArray());
		}

		/// <summary>
		/// Loads the settings of a group: the appSettings whose key begins with the group's name and
		/// a dot.
		/// </summary>
		/// <param name="group">The group to load.</param>
		/// <returns>The group's settings, keyed by the rest of the appSetting key.</returns>
		protected ConfigDataSet LoadDatabaseSettings(ConfigGroup group)
		{
			ConfigDataSet settings = new ConfigDataSet();
			System.Data.DataTable table = settings.Tables[ConfigDataSet.SettingTable];
			string prefix = group.ToString() + ".";
			foreach (KeyValueConfigurationElement setting in ProgramSettings.Open().AppSettings.Settings)
			{
				if (setting.Key.StartsWith(prefix, StringComparison.Ordinal))
					table.Rows.Add(setting.Key.Substring(prefix.Length), setting.Value);
			}
			return settings;
		}

		/// <summary>
		/// Reads one setting of a loaded group.
		/// </summary>
		/// <param name="settings">Settings from <see cref="LoadDatabaseSettings"/>.</param>
		/// <param name="key">Name of the setting.</param>
		/// <param name="defaultValue">Value returned if the setting is not there.</param>
		/// <returns>The value, or <paramref name="defaultValue"/>.</returns>
		protected string GetDatabaseSetting(ConfigDataSet settings, string key, string defaultValue)
		{
			System.Data.DataRow row = settings.Tables[ConfigDataSet.SettingTable].Rows.Find(key);
			if (row == null || row.IsNull(ConfigDataSet.ValueColumn))
				return defaultValue;
			return (string)row[ConfigDataSet.ValueColumn];
		}

		/// <summary>
		/// Reads a setting from an INI file; null if the file, the section or the key is missing.
		/// </summary>
		private static string ReadIniSetting(string iniFilePath, string section, string key)
		{
			string path = LocalPath(iniFilePath);
			if (!File.Exists(path))
				return null;

			bool inSection = false;
			foreach (string line in File.ReadAllLines(path))
			{
				string sectionName = SectionName(line);
				if (sectionName != null)
				{
					inSection = string.Equals(sectionName, section, StringComparison.OrdinalIgnoreCase);
				}
				else if (inSection && string.Equals(KeyName(line), key, StringComparison.OrdinalIgnoreCase))
				{
					return line.Substring(line.IndexOf('=') + 1).Trim();
				}
			}
			return null;
		}

		/// <summary>
		/// The name of a "[section]" line, or null for any other line.
		/// </summary>
		private static string SectionName(string line)
		{
			string trimmed = line.Trim();
			if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
				return trimmed.Substring(1, trimmed.Length - 2).Trim();
			return null;
		}

		/// <summary>
		/// The key of a "key=value" line, or null for any other line.
		/// </summary>
		private static string KeyName(string line)
		{
			int equals = line.IndexOf('=');
			if (equals < 0 || line.TrimStart().StartsWith(";"))
				return null;
			return line.Substring(0, equals).Trim();
		}

		/// <summary>
		/// The path with the program's backslashes turned into this system's folder separator.
		/// </summary>
		private static string LocalPath(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}
	}
}

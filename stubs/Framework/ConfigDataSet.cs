// Replacement of the framework's ConfigDataSet, written from the program's calls.

using System.Data;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// The settings of one <see cref="ConfigGroup"/>: table "Setting" with the columns "Name"
	/// (the key) and "Value".
	/// </summary>
	public class ConfigDataSet : DataSet
	{
		/// <summary>Name of the settings table.</summary>
		internal const string SettingTable = "Setting";
		/// <summary>Name of the key column.</summary>
		internal const string NameColumn = "Name";
		/// <summary>Name of the value column.</summary>
		internal const string ValueColumn = "Value";

		/// <summary>
		/// Creates an empty set of settings.
		/// </summary>
		public ConfigDataSet()
		{
			DataSetName = "ConfigDataSet";
			DataTable table = Tables.Add(SettingTable);
			DataColumn name = table.Columns.Add(NameColumn, typeof(string));
			table.Columns.Add(ValueColumn, typeof(string));
			table.PrimaryKey = new DataColumn[] { name };
		}
	}
}

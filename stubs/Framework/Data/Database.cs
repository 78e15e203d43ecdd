// Replacement of the framework's Database, written from the console's calls.
// Each value names one database; the DataAccess stand-in keeps it as the SQLite file "<value>.db".

namespace CALBETEC.Mercury.Common.Data
{
	/// <summary>
	/// The databases a data component can work on.
	/// </summary>
	public enum Database
	{
		/// <summary>The network database (stores, cities, states, order routing).</summary>
		Network,
		/// <summary>The address database (addresses, cities, states and provinces, countries).</summary>
		Addresses
	}
}

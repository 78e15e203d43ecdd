// Replacement of the framework's ConfigGroup, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// A group of system settings loaded by <see cref="LocalConfiguration.LoadDatabaseSettings"/>.
	/// </summary>
	public enum ConfigGroup
	{
		/// <summary>Settings of the delivery program.</summary>
		DeliveryPlus
	}
}

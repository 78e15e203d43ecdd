// Replacement of the framework's PermissionLevel, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Access a user has to a <see cref="MercuryResource"/>.
	/// </summary>
	public enum PermissionLevel
	{
		/// <summary>No access.</summary>
		NONE = 0,
		/// <summary>Full access.</summary>
		FULL
	}
}

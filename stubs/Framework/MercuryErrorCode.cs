// Replacement of the framework's MercuryErrorCode, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Error codes of the framework that have a description (<see cref="MercuryException.GetErrorDescription"/>).
	/// </summary>
	public enum MercuryErrorCode
	{
		/// <summary>An error whose cause is not known.</summary>
		Unknown = 0
	}
}

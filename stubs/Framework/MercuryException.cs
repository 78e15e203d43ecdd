// Replacement of the framework's MercuryException, written from the program's calls.

using System;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// An error raised by the programs or the framework, with a text for the user.
	/// </summary>
	public class MercuryException : Exception
	{
		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		/// <param name="message">Text describing the error.</param>
		public MercuryException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Creates the exception with a message and the exception that caused it.
		/// </summary>
		/// <param name="message">Text describing the error.</param>
		/// <param name="innerException">The exception that caused this one.</param>
		public MercuryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Returns the description of a framework error code.
		/// </summary>
		/// <param name="errorCode">The error code.</param>
		/// <returns>Text for the user.</returns>
		public static string GetErrorDescription(MercuryErrorCode errorCode)
		{
			if (errorCode == MercuryErrorCode.Unknown)
				return "An unknown error has occurred.";
			return "Error " + ((int)errorCode).ToString() + " has occurred.";
		}
	}
}

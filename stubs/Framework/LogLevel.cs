// Replacement of the framework's LogLevel, written from the program's calls.
// The programs spell the levels in several ways; spellings of one level share its value.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Severity of a message given to <see cref="Log.Write(LogLevel, string)"/>.
	/// Lower values are more severe.
	/// </summary>
	public enum LogLevel
	{
		/// <summary>The program cannot go on.</summary>
		FATAL = 0,
		/// <summary>Same as <see cref="FATAL"/>.</summary>
		CRITICAL = FATAL,
		/// <summary>Same as <see cref="FATAL"/>.</summary>
		Fatal = FATAL,
		/// <summary>Same as <see cref="FATAL"/>.</summary>
		FatalError = FATAL,

		/// <summary>An operation failed.</summary>
		ERROR = 1,
		/// <summary>Same as <see cref="ERROR"/>.</summary>
		Error = ERROR,

		/// <summary>Something unexpected that the program gets over.</summary>
		WARN = 2,
		/// <summary>Same as <see cref="WARN"/>.</summary>
		WARNING = WARN,

		/// <summary>A message kept in the log of a production installation.</summary>
		PRODUCTION = 3,
		/// <summary>Same as <see cref="PRODUCTION"/>.</summary>
		basic = PRODUCTION,

		/// <summary>Progress of the program.</summary>
		INFO = 4,
		/// <summary>Same as <see cref="INFO"/>.</summary>
		Info = INFO,
		/// <summary>Same as <see cref="INFO"/>.</summary>
		info = INFO,
		/// <summary>Same as <see cref="INFO"/>.</summary>
		Status = INFO,

		/// <summary>Details for finding faults.</summary>
		DEBUG = 5,
		/// <summary>Same as <see cref="DEBUG"/>.</summary>
		Debug = DEBUG,
		/// <summary>Same as <see cref="DEBUG"/>.</summary>
		debug = DEBUG,

		/// <summary>Step-by-step details.</summary>
		VERBOSE = 6,
		/// <summary>Same as <see cref="VERBOSE"/>.</summary>
		Verbose = VERBOSE,
		/// <summary>Same as <see cref="VERBOSE"/>.</summary>
		TRACE = VERBOSE
	}
}

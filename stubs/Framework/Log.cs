// Replacement of the framework's Log, written from the program's calls.
// Appends each message to a text log file: the appSetting "LogFile" of the program's .config
// if it is set, otherwise "<program name>.log" in the temp folder.

using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Writes messages of one source to the log file.
	/// </summary>
	public class Log
	{
		/// <summary>Guards the log file against writers on other threads.</summary>
		private static readonly object _fileLock = new object();

		private readonly string _source;
		private readonly string _filePath;

		/// <summary>
		/// Creates a log for the given source (a program or component name written with each line).
		/// </summary>
		/// <param name="source">Name of the source of the messages.</param>
		public Log(string source)
		{
			_source = source;
			_filePath = GetLogFilePath();
		}

		/// <summary>
		/// Writes a message.
		/// </summary>
		/// <param name="level">Severity of the message.</param>
		/// <param name="message">Text of the message.</param>
		public void Write(LogLevel level, string message)
		{
			WriteLine(level, message);
		}

		/// <summary>
		/// Writes a message followed by the details of an exception.
		/// </summary>
		/// <param name="level">Severity of the message.</param>
		/// <param name="message">Text of the message.</param>
		/// <param name="ex">Exception to describe; may be null.</param>
		public void Write(LogLevel level, string message, Exception ex)
		{
			if (ex == null)
				WriteLine(level, message);
			else
				WriteLine(level, message + Environment.NewLine + ex.ToString());
		}

		/// <summary>
		/// Writes the details of an exception.
		/// </summary>
		/// <param name="level">Severity of the message.</param>
		/// <param name="ex">Exception to describe; may be null.</param>
		public void Write(LogLevel level, Exception ex)
		{
			WriteLine(level, ex == null ? string.Empty : ex.ToString());
		}

		/// <summary>
		/// Writes a message built from a format string and its arguments. Arguments that the
		/// format has no place for are ignored.
		/// </summary>
		/// <param name="level">Severity of the message.</param>
		/// <param name="format">Composite format string.</param>
		/// <param name="args">Values for the format's placeholders.</param>
		public void Write(LogLevel level, string format, params object[] args)
		{
			string message;
			if (format == null || args == null || args.Length == 0)
				message = format;
			else
				message = string.Format(format, args);
			WriteLine(level, message);
		}

		/// <summary>
		/// Appends one entry to the log file.
		/// </summary>
		private void WriteLine(LogLevel level, string message)
		{
			string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}: {4}{5}",
				DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, LevelName(level), _source, message,
				Environment.NewLine);

			lock (_fileLock)
			{
				File.AppendAllText(_filePath, line, Encoding.UTF8);
			}
		}

		/// <summary>
		/// Name written for a level (one name for all spellings of a level).
		/// </summary>
		private static string LevelName(LogLevel level)
		{
			switch (level)
			{
				case LogLevel.FATAL: return "FATAL";
				case LogLevel.ERROR: return "ERROR";
				case LogLevel.WARN: return "WARN";
				case LogLevel.PRODUCTION: return "PRODUCTION";
				case LogLevel.INFO: return "INFO";
				case LogLevel.DEBUG: return "DEBUG";
				case LogLevel.VERBOSE: return "VERBOSE";
				default: return ((int)level).ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The log file: the "LogFile" appSetting, or "&lt;program name&gt;.log" in the temp folder.
		/// </summary>
		private static string GetLogFilePath()
		{
			string path = ProgramSettings.Get("LogFile");
			if (!string.IsNullOrEmpty(path))
				return Path.GetFullPath(path);

			string name = AppDomain.CurrentDomain.FriendlyName;
			if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
				name = name.Substring(0, name.Length - 4);
			return Path.Combine(Path.GetTempPath(), name + ".log");
		}
	}
}

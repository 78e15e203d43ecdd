// Stand-in for the framework's DataAccess, written from the console's calls.
// Runs the programs' SQL on SQLite through Mono.Data.Sqlite. Each Database value is the file
// "<value>.db" in the database folder (see DatabaseFolder); a missing file is made from the
// script "<value>.sql" beside it. A stored procedure is the SQL file "<value>.<procedure>.sql"
// beside it. The given T-SQL is reduced to names SQLite reads: a name qualified with the schema
// (and database) loses those parts, and an UPDATE names its columns without their table.

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace CALBETEC.Mercury.Common.Data
{
	/// <summary>
	/// Runs statements and stored procedures on a database.
	/// </summary>
	public static class DataAccess
	{
		/// <summary>
		/// The schema the statements name, as in [database].[schema].[table]; SQLite has no schemas.
		/// </summary>
		private const string SchemaName = "CALBETEC";

		private static string _databaseFolder;

		/// <summary>
		/// The folder of the database files. Unless set, the "DatabaseFolder" appSetting of the
		/// program's .config, relative to the program's folder (the program's folder when unset).
		/// </summary>
		public static string DatabaseFolder
		{
			get
			{
				if (_databaseFolder != null)
					return _databaseFolder;
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DatabaseFolder"] ?? string.Empty);
			}
			set { _databaseFolder = value; }
		}

		/// <summary>
		/// Runs a statement or stored procedure and returns its first result set in a new DataSet.
		/// </summary>
		/// <param name="database">The database to run it on.</param>
		/// <param name="commandType">Text for a statement, StoredProcedure for a procedure name.</param>
		/// <param name="commandText">The statement or the procedure name.</param>
		/// <returns>A DataSet holding the first result set, if there is one.</returns>
		public static DataSet ExecuteDataset(Database database, CommandType commandType, string commandText)
		{
			return ExecuteDataset(database, commandType, commandText, new DataSet());
		}

		/// <summary>
		/// Runs a statement or stored procedure and fills the first table of the given DataSet
		/// with its first result set, column by column name. Result columns that the table does
		/// not have are left out; an empty DataSet gets a table of the result's columns.
		/// </summary>
		/// <param name="database">The database to run it on.</param>
		/// <param name="commandType">Text for a statement, StoredProcedure for a procedure name.</param>
		/// <param name="commandText">The statement or the procedure name.</param>
		/// <param name="dataSet">The DataSet to fill.</param>
		/// <returns>The DataSet that was given.</returns>
		public static DataSet ExecuteDataset(Database database, CommandType commandType, string commandText, DataSet dataSet)
		{
			try
			{
				using (SqliteConnection connection = Open(database))
				using (SqliteCommand command = CreateCommand(connection, database, commandType, commandText))
				using (IDataReader reader = command.ExecuteReader())
				{
					bool filled = false;
					do
					{
						if (!filled && reader.FieldCount > 0)
						{
							Fill(dataSet, reader);
							filled = true;
						}
					}
					while (reader.NextResult());
				}
			}
			catch (SqliteException ex)
			{
				throw new MercuryException(string.Format("The command failed on database {0}: {1}", database, commandText), ex);
			}
			return dataSet;
		}

		/// <summary>
		/// Runs a statement or stored procedure and returns the first column of its first row.
		/// </summary>
		/// <param name="database">The database to run it on.</param>
		/// <param name="commandType">Text for a statement, StoredProcedure for a procedure name.</param>
		/// <param name="commandText">The statement or the procedure name.</param>
		/// <returns>The value, or null when there is no row.</returns>
		public static object ExecuteScalar(Database database, CommandType commandType, string commandText)
		{
			try
			{
				using (SqliteConnection connection = Open(database))
				using (SqliteCommand command = CreateCommand(connection, database, commandType, commandText))
				{
					return command.ExecuteScalar();
				}
			}
			catch (SqliteException ex)
			{
				throw new MercuryException(string.Format("The command failed on database {0}: {1}", database, commandText), ex);
			}
		}

		/// <summary>
		/// Opens the database's file, making it from its script first when it does not exist.
		/// </summary>
		private static SqliteConnection Open(Database database)
		{
			string folder = DatabaseFolder;
			string path = Path.Combine(folder, database + ".db");
			bool create = !File.Exists(path);
			string script = null;
			if (create)
			{
				string scriptPath = Path.Combine(folder, database + ".sql");
				if (!File.Exists(scriptPath))
					throw new MercuryException(string.Format("Neither the database file {0} nor its script {1} exists.", path, scriptPath));
				script = File.ReadAllText(scriptPath);
			}

			SqliteConnection connection = new SqliteConnection("Data Source=" + path);
			connection.Open();
			if (create)
			{
				try
				{
					using (SqliteTransaction transaction = connection.BeginTransaction())
					using (SqliteCommand command = new SqliteCommand(script, connection, transaction))
					{
						command.ExecuteNonQuery();
						transaction.Commit();
					}
				}
				catch
				{
					// A half-made file would stop the script from being run again.
					connection.Dispose();
					File.Delete(path);
					throw;
				}
			}
			return connection;
		}

		/// <summary>
		/// Makes the command: a statement reduced for SQLite, or the body of a stored procedure.
		/// </summary>
		private static SqliteCommand CreateCommand(SqliteConnection connection, Database database, CommandType commandType, string commandText)
		{
			string sql;
			if (commandType == CommandType.StoredProcedure)
				sql = File.ReadAllText(Path.Combine(DatabaseFolder, database + "." + commandText + ".sql"));
			else
				sql = ToSqlite(commandText);
			return new SqliteCommand(sql, connection);
		}

		/// <summary>
		/// Fills the first table of the DataSet from the reader's current result set.
		/// </summary>
		private static void Fill(DataSet dataSet, IDataReader reader)
		{
			if (dataSet.Tables.Count == 0)
			{
				DataTable newTable = new DataTable("Table");
				for (int i = 0; i < reader.FieldCount; i++)
					newTable.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
				dataSet.Tables.Add(newTable);
			}

			DataTable table = dataSet.Tables[0];
			// The column lookup is case-insensitive when no column has the exact case.
			DataColumn[] columns = new DataColumn[reader.FieldCount];
			for (int i = 0; i < reader.FieldCount; i++)
				columns[i] = table.Columns[reader.GetName(i)];

			table.BeginLoadData();
			while (reader.Read())
			{
				DataRow row = table.NewRow();
				for (int i = 0; i < columns.Length; i++)
				{
					if (columns[i] == null)
						continue;
					object value = reader.GetValue(i);
					if (!(value is DBNull) && value.GetType() != columns[i].DataType)
						value = Convert.ChangeType(value, columns[i].DataType, CultureInfo.InvariantCulture);
					row[columns[i]] = value;
				}
				table.Rows.Add(row);
			}
			table.EndLoadData();
			table.AcceptChanges();
		}

		/// <summary>
		/// Reduces a T-SQL statement to names SQLite reads. String literals are kept as they are.
		/// In each dotted name ([a].[b].[c], a.b) the schema and every part before it are dropped,
		/// so [db].[CALBETEC].[table] and [CALBETEC].[table].[column] become [table] and
		/// [table].[column]. In an UPDATE a name with its table becomes the bare column name,
		/// because SQLite's SET takes bare names.
		/// </summary>
		private static string ToSqlite(string sql)
		{
			bool isUpdate = sql.TrimStart().StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase);
			StringBuilder result = new StringBuilder(sql.Length);
			int i = 0;
			while (i < sql.Length)
			{
				char c = sql[i];
				if (c == '\'')
				{
					// A string literal; '' inside it is a quote.
					int end = i + 1;
					while (end < sql.Length && !(sql[end] == '\'' && (end + 1 >= sql.Length || sql[end + 1] != '\'')))
						end += sql[end] == '\'' ? 2 : 1;
					end = Math.Min(end + 1, sql.Length);
					result.Append(sql, i, end - i);
					i = end;
				}
				else if (char.IsDigit(c))
				{
					int end = i;
					while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '.' || sql[end] == '_'))
						end++;
					result.Append(sql, i, end - i);
					i = end;
				}
				else if (c == '[' || char.IsLetter(c) || c == '_')
				{
					List<string> parts = new List<string>();
					while (true)
					{
						int end = EndOfName(sql, i);
						parts.Add(sql.Substring(i, end - i));
						i = end;
						if (i + 1 < sql.Length && sql[i] == '.' && (sql[i + 1] == '[' || char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
							i++;
						else
							break;
					}

					int schema = parts.FindLastIndex(part => string.Equals(part.Trim('[', ']'), SchemaName, StringComparison.OrdinalIgnoreCase));
					if (schema >= 0 && schema < parts.Count - 1)
						parts.RemoveRange(0, schema + 1);
					if (isUpdate && parts.Count > 1)
						parts.RemoveRange(0, parts.Count - 1);
					result.Append(string.Join(".", parts));
				}
				else
				{
					result.Append(c);
					i++;
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// The end of the name that starts at index start: a bracketed name or a plain word.
		/// </summary>
		private static int EndOfName(string sql, int start)
		{
			if (sql[start] == '[')
			{
				int close = sql.IndexOf(']', start);
				return close < 0 ? sql.Length : close + 1;
			}
			int end = start;
			while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
				end++;
			return end;
		}
	}
}

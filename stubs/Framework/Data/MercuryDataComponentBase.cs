// Replacement of the framework's MercuryDataComponentBase, written from the console's calls.

namespace CALBETEC.Mercury.Common.Data
{
	/// <summary>
	/// Base of the data components: binds a component to one database and gives it a log.
	/// </summary>
	public abstract class MercuryDataComponentBase
	{
		private readonly Database _database;
		private readonly Log _log;

		/// <summary>
		/// Binds the component to a database.
		/// </summary>
		/// <param name="database">The database the component works on.</param>
		protected MercuryDataComponentBase(Database database)
		{
			_database = database;
			_log = new Log(GetType().FullName);
		}

		/// <summary>
		/// The database the component is bound to.
		/// </summary>
		protected Database Database
		{
			get { return _database; }
		}

		/// <summary>
		/// The log of the component, with the component's type name as its source.
		/// </summary>
		protected Log Log
		{
			get { return _log; }
		}
	}
}

using MobileBanking.Databases;
using SQLite;

namespace MobileBanking.Repositories
{
    /// <summary>
    /// Defines the base repository.
    /// </summary>
	public class BaseRepository
	{
        /// <summary>
        /// The database.
        /// </summary>
		private IDatabase _database;

        /// <summary>
        /// Gets the connection.
        /// </summary>
		protected internal SQLiteConnection Connection
		{
			// Both connections come from the injected database, so every repository shares the
			// same underlying store.
			get
			{
				return _database.Connection;
			}
		}

        /// <summary>
        /// Async counterpart to Connection on the same database, for callers on the UI thread.
        /// </summary>
        protected internal SQLiteAsyncConnection AsyncConnection
        {
            get
            {
                return _database.AsyncConnection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MobileBanking.Repositories.BaseRepository"/> class.
        /// </summary>
        /// <param name="database">Injected database.</param>
		public BaseRepository(IDatabase database)
		{
            _database = database;
		}
	}
}

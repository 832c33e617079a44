/*
 * Holds one synchronous and one asynchronous SQLite connection and makes each subclass build its
 * schema from the constructor.
 */
using SQLite;

namespace MobileBanking.Databases
{
    public abstract class BaseDatabase : IDatabase
    {
        #region Constructors

        public BaseDatabase( SQLiteConnection connection, SQLiteAsyncConnection asyncConnection )
        {
            Connection = connection;
            AsyncConnection = asyncConnection;
            // Runs before any subclass constructor body, so overrides can rely only on the two
            // connections.
            Initialize();
        }

        #endregion

        #region Abstract Methods

        protected abstract void Initialize();

        #endregion

        #region IDatabase Implementation


        public SQLiteConnection Connection { get; }


        public SQLiteAsyncConnection AsyncConnection { get; }

        #endregion
    }
}

/*
 * Builds the app's local SQLite schema, creating one table per stored entity type as soon as the
 * database object is constructed.
 */
using SQLite;
using MobileBanking.Models.Entity;

namespace MobileBanking.Databases
{
    /// <summary>
    /// Database interface to the local device database for the locally stored entity models
    /// </summary>
    public class MobileBankingDatabase : BaseDatabase
    {
        #region Constructors

        public MobileBankingDatabase( SQLiteConnection connection, SQLiteAsyncConnection asyncConnection )
        : base( connection, asyncConnection )
        {
        }

        #endregion

        #region Methods

        protected override void Initialize()
        {
            // The tables are created on the synchronous Connection, so all of them exist before
            // the constructor returns and before any query on either connection.
            Connection.CreateTable<Settings>();
            Connection.CreateTable<KeyedSecurityQuestion>();
            Connection.CreateTable<User>();
            Connection.CreateTable<Position>();
            Connection.CreateTable<Notification>();
            Connection.CreateTable<KeyedHelpfulLink>();
        }

        #endregion
    }
}

using SQLite;

namespace MobileBanking.Databases
{
    /// <summary>
    /// One SQLite database, reached through a synchronous and an asynchronous connection.
    /// </summary>
    public interface IDatabase
    {
        SQLiteConnection Connection { get; }

        SQLiteAsyncConnection AsyncConnection { get; }
    }
}

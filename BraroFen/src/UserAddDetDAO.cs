using System.Threading.Tasks;
using SQLite;

namespace BraroFen
{
    /// <summary>The remembered username ("Remember me"); at most one row is kept.</summary>
    public class UserAdditionDet
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Username { get; set; }
    }

    public class DbUserAddDet
    {
        private readonly SQLiteAsyncConnection UserAddDetDb;

        public DbUserAddDet(string dbPath)
        {
            UserAddDetDb = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);
            UserAddDetDb.CreateTableAsync<UserAdditionDet>().Wait();
        }

        /// <summary>Yields null when no username is remembered.</summary>
        public Task<UserAdditionDet> GetUserAddDetailsAsync() => UserAddDetDb.Table<UserAdditionDet>().FirstOrDefaultAsync();

        public int SaveMemberDetails(UserAdditionDet userAddDet) => UserAddDetDb.InsertAsync(userAddDet).Result;

        public Task<int> DeleteMemberDetails(UserAdditionDet userAddDet) => UserAddDetDb.DeleteAsync(userAddDet);
    }
}

/*
 * Persists user records in the local User table and finds them by username, by id, or as the most
 * recent remembered login.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileBanking.Databases;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public class UserRepository : BaseRepository, IUserRepository
    {
        public UserRepository(IDatabase database)
            : base(database)
        {
        }

        public void AddOrUpdate(User user)
        {
            Connection.InsertOrReplace(user);
        }

        public async Task AddOrUpdateAsync(User user)
        {
            await AsyncConnection.InsertOrReplaceAsync(user);
        }

        public async Task<User> GetByUsernameAsync(string username)
        {
            // Both sides are lower-cased, so "ABC" and "abc" match the same row.
            return await AsyncConnection.Table<User>().Where(user => user.Username.ToLower() == username.ToLower()).FirstOrDefaultAsync();
        }

        public async Task<User> GetByIdAsync(Guid id)
        {
            try
            {
                // Any exception, including the one raised when no row has this key, is turned into
                // null.
                return await AsyncConnection.GetAsync<User>(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public User GetLast()
        {
            var user = Connection.Table<User>().OrderByDescending(u => u.LastLogin).FirstOrDefault();
            // Only the user with the latest LastLogin is checked; if that user did not choose
            // RememberMe, null is returned even when an older user did.
            if (user?.RememberMe == true)
            {
                return user;
            }

            return null;
        }
    }
}

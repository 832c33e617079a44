/*
 * Reads and writes the app settings in the local Settings table. Get treats the first row as the
 * settings, and the login-image update changes all rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileBanking.Databases;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    /// <summary>
    /// Defines the settings repository.
    /// </summary>
	public class SettingsRepository : BaseRepository, ISettingsRepository
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="T:MobileBanking.Repositories.SettingsRepository"/> class.
        /// </summary>
        /// <param name="database">Injected database.</param>
		public SettingsRepository(IDatabase database)
            : base(database)
		{
		}
        
        public bool Exists()
        {
            // True once at least one row exists.
            return Connection.Table<Settings>().Count() > 0;
        }

		public Settings Get()
		{
			// Null when no settings have been stored yet.
			return Connection.Table<Settings>().FirstOrDefault();
		}

        public void Add(Settings settings)
        {
            Connection.Insert(settings);
        }
        
        public async Task AddAsync(Settings settings)
		{
			await AsyncConnection.InsertAsync(settings);
		}

		public void Update(Settings settings)
		{
			Connection.Update(settings);
		}

        public async Task UpdateAsync(Settings settings)
		{
			await AsyncConnection.UpdateAsync(settings);
		}

        public async Task UpdateAsync(byte[] loginImage, DateTime loginImageDate)
        {
            // Sets only the login image and its date and leaves other columns untouched; with no
            // WHERE clause every row changes, and an empty table stays empty.
            await AsyncConnection.ExecuteAsync(@"
				UPDATE Settings
				SET LoginImage = ?, LoginImageDate = ?", loginImage, loginImageDate);
        }

        public async Task AddOrUpdateAsync(Settings settings)
        {
            await AsyncConnection.InsertOrReplaceAsync(settings);
        }
    }
}
